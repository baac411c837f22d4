/*
 * Single-player pause menu. Show opens it with a free cursor; Continue or Tab resumes at normal
 * time scale with the cursor locked; DisConn leaves for a menu scene. While open, it turns off the
 * weapon crosshair and unlocks the cursor every frame.
 */
using DalvoMex.Utilities.Unity.Singleton;
using ControlFreak2;
using System.Collections;
using UnityEngine;

public class tabmenusp : Singleton<tabmenusp>
{
    // Use this for initialization
    public void Awake()
    {
        // Reading Instance caches this object before it is hidden. FindObjectOfType skips inactive
        // objects, so a first lookup made later would find nothing.
        var singleton = tabmenusp.Instance;
        gameObject.SetActive(false);
    }
    public void OnEnable()
    {
        // Errors are swallowed so a missing weapon manager does not stop the menu from opening or
        // closing.
        try { WeaponManager.instance.GetComponent<WeaponCrosshair>().enabled = false; } catch { }
    }
    public void OnDisable()
    {
        try { WeaponManager.instance.GetComponent<WeaponCrosshair>().enabled = true; } catch { }
    }
    public void Show()
    {
        gameObject.SetActive(true);
        GameResources.instance.CursorLocked = false;
    }
    public void Continue()
    {
        Time.timeScale = 1;
        SinglePlayerGameManager.Instance.weaponsAvailableGrid.SetActive(true);

        //hide menu
        gameObject.SetActive(false);

        GameResources.instance.CursorLocked = true;
    }
    public void Update()
    {
        if (gameObject.activeInHierarchy)
        {
            GameResources.instance.CursorLocked = false;
            if (CF2Input.GetKeyDown(KeyCode.Tab))
            {
                Continue();
            }
        }
    }
    public void DisConn()
    {
        // Runs on the game manager, because a coroutine on this menu would stop if the menu were
        // hidden while it waits.
        SinglePlayerGameManager.Instance.StartCoroutine(_IngameDisconnect());
    }
    public IEnumerator _IngameDisconnect()
    {
        Feedback.ShowPopup("Loading...", 10);
        Feedback.instance.m_loadingObject.SetActive(true);
        try
        {
            if (VehicleDetector.instance != null && VehicleDetector.instance.CurrentVehicle != null)
            {
                if (VehicleDetector.instance.CurrentVehicle.GetComponent<VehicleBehaviour>() != null)
                {
                    VehicleDetector.instance.CurrentVehicle.GetComponent<VehicleBehaviour>().ExitVehicle();
                }
                if (VehicleDetector.instance.CurrentVehicle.GetComponent<HelicopterBehaviour>() != null)
                {
                    VehicleDetector.instance.CurrentVehicle.GetComponent<HelicopterBehaviour>().ExitVehicle();
                }
            }
        }
        catch { }
        // A realtime wait, so it still ends even when the time scale is zero.
        yield return new WaitForSecondsRealtime(1f);
        if (PhotonNetwork.room != null)
        {
            PhotonNetwork.LeaveRoom(true);
        }
        if (SinglePlayerGameManager.Instance)
        {
            // In single player this goes to the LOGIN scene. The lines after LoadLevel still run,
            // since the scene switch happens after the frame.
            Application.LoadLevel("LOGIN");
        }
        else
        {
            Application.LoadLevel("Main");
        }
        Time.timeScale = 1;
        GameResources.instance.CursorLocked = false;
    }
}
