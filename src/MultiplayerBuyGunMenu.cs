/*
 * Shows and hides the gun buy menu taken from RoomMultiplayerMenu, stopping the selected weapon
 * from firing and freeing the cursor while the menu is open. In single player, Tab or E closes it
 * unless the game is over.
 */
using UnityEngine;
using ControlFreak2;

public class MultiplayerBuyGunMenu : MonoBehaviour
{
    public static MultiplayerBuyGunMenu Instance;

    [HideInInspector]
    public GameObject buyMenu;

    public AudioClip m_buySound;

    public void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    public void Start()
    {
        buyMenu = RoomMultiplayerMenu.instance.buyGunMenu;
    }

    public void ShowMenu()
    {
        // Finds the weapon manager by scene search, while HideMenu reaches it through AmmoDisplay;
        // both must lead to the same manager for firing to be turned back on.
        WeaponManager wm = FindObjectOfType<WeaponManager>();
        wm.SelectedWeapon.canFire = false;

        buyMenu.SetActive(true);
        GameResources.instance.CursorLocked = false;
    }

    public void HideMenu()
    {
        if (AmmoDisplay.instance)
            if (AmmoDisplay.instance.weaponManager)
            {
                WeaponManager wm = AmmoDisplay.instance.weaponManager;
                if (wm)
                    if (wm.SelectedWeapon != null)
                        wm.SelectedWeapon.canFire = true;
            }

        buyMenu.SetActive(false);

        GameResources.instance.CursorLocked = true;
    }


    // Update is called once per frame
    public void Update()
    {
        if(PhotonNetwork.room == null)
            if (CF2Input.GetKeyDown(KeyCode.Tab) || CF2Input.GetKeyDown(KeyCode.E))
                if (!SinglePlayerGameManager.Instance.gameOver)
                    HideMenu();
    }
}
