using UnityEngine;
using DalvoMex.Utilities.Unity.Singleton;
using System.Collections;

/// <summary>
/// Shown at the end of a single-player round; enabling it records the result on the account.
/// </summary>
public class SingleplayerWinScreen : Singleton<SingleplayerWinScreen>
{
    public GameObject winIcon;
    public GameObject looseIcon;
    public GameObject killsText;
    public GameObject bestTimeText;
    public GameObject submitScoreLoginObj;
    public GameObject submittedPopup;

    bool started;

    /// <summary>
    /// Starts hidden; OnEnable later records the result, but not the OnEnable of the scene's load,
    /// which comes before this hides it.
    /// </summary>
    private void Start()
    {
        if (Instance)
        {
            gameObject.SetActive(false);

        }
        started = true;
    }

    void OnEnable()
    {
        if (started)
            SubmitScore();
    }

    /// <summary>
    /// The round's zombie kills, the spawned count minus those still alive, are added to the
    /// account's. Every call adds a game played, so showing the screen twice counts twice.
    /// </summary>
    public void SubmitScore()
    {
        Authentication.instance.MyAccount.zombieKills += AiSpawner.Instance.aiSpawned - AiSpawner.Instance.aiAlive.Count;
        // A missing game manager counts as a win.
        if (SinglePlayerGameManager.Instance && !SinglePlayerGameManager.Instance.wonGame)
        {
            Authentication.instance.MyAccount.gamesPlayed++;
            Authentication.instance.MyAccount.deaths++;
        }
        else
        {
            Authentication.instance.MyAccount.gamesPlayed++;
            Authentication.instance.MyAccount.gamesWon++;
        }
    }

    public void DisConn()
    {
        StartCoroutine(_IngameDisconnect());
    }

    /// <summary>
    /// Runs on real time, so it still works while timeScale is 0.
    /// </summary>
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
        // Waits one real-time second so the vehicle exit can take effect before the scene changes.
        yield return new WaitForSecondsRealtime(1f);
        if (PhotonNetwork.room != null)
        {
            PhotonNetwork.LeaveRoom(true);
        }
		if (SinglePlayerGameManager.Instance)
		{
			Application.LoadLevel("Singleplayer menu");
		}
		else
		{
			Application.LoadLevel("Main");
		}
		// Time scale is restored after the load request, so the next scene doesn't start paused.
		Time.timeScale = 1;
    }
}
