/*
 * Sells full health, a full ammo refill and a fixed stack of grenades from the in-game buy menu,
 * both in online rooms and in single player. Each Buy method branches on whether a Photon room
 * exists. In a room it charges IngameInterface upgrade points and works on the networked player's
 * PlayerDamage; otherwise it charges SinglePlayerGameManager points and works on the
 * SinglePlayerDamage in the scene. Every outcome, bought or refused, shows a feedback popup and
 * then closes the menu through HideMenu. HideMenu re-enables firing and locks the cursor that
 * ShowMenu released.
 */
using UnityEngine;
using ControlFreak2;
using UnityEngine.UI;

public class MultiplayerBuyAmmoAndHp : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and overwritten by any later instance, so other scripts always reach the
    /// component that woke last.
    /// </summary>
    public static MultiplayerBuyAmmoAndHp Instance;

    /// <summary>
    /// Assigned in Start from RoomMultiplayerMenu, so it is null until Start has run.
    /// </summary>
    [HideInInspector]
    public GameObject buyMenu;

    /// <summary>
    /// Found by child path in Start rather than assigned in the inspector, unlike nadePriceText.
    /// </summary>
    GameObject ammoPriceText;
    GameObject healthPriceText;

    public GameObject nadePriceText;

    /// <summary>
    /// Prices in upgrade points; the same value is charged and shown after a "$" in the menu.
    /// </summary>
    public int m_costOfHp;
    public int m_costOfAmmo;
    public int m_costOfNades;

    public AudioClip m_buySound;


    /// <summary>
    /// The grenade count a purchase sets, not adds, and also the count at which a further purchase
    /// can be refused.
    /// </summary>
    public int maxNades = 6;

    public void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    public void Start()
    {
        // Reads RoomMultiplayerMenu.instance, so that object must be alive with its instance set
        // before this Start runs.
        buyMenu = RoomMultiplayerMenu.instance.buyMenu;
        // These paths depend on the child order of the buy menu: health is child 0/0/0/1 and ammo
        // is 0/0/1/1. Reordering those children makes these lines write another object's Text, or
        // fail.
        healthPriceText = buyMenu.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(1).gameObject;
        ammoPriceText = buyMenu.transform.GetChild(0).GetChild(0).GetChild(1).GetChild(1).gameObject;
        ammoPriceText.GetComponent<Text>().text = "$" + m_costOfAmmo;
        healthPriceText.GetComponent<Text>().text = "$" + m_costOfHp;
        nadePriceText.GetComponent<Text>().text = "$" + m_costOfNades;
    }

    // Update is called once per frame
    public void Update()
    {
        // Only in single player: Tab or E closes the menu unless the game is over. HideMenu is
        // called on the key press even when the menu is already hidden, which sets the same state
        // again.
        if (PhotonNetwork.room == null)
            if (CF2Input.GetKeyDown(KeyCode.Tab) || CF2Input.GetKeyDown(KeyCode.E))
                if (!SinglePlayerGameManager.Instance.gameOver)
                    HideMenu();

    }

    /// <summary>
    /// AmmoDisplay, its weapon manager and a selected weapon must all exist here, since none of
    /// them is checked before use.
    /// </summary>
    public void ShowMenu()
    {
        buyMenu.SetActive(true);

        WeaponManager wm = AmmoDisplay.instance.weaponManager;
        wm.SelectedWeapon.canFire = false;

        GameResources.instance.CursorLocked = false;
    }

    /// <summary>
    /// Each reference is checked before firing is re-enabled, so the menu can still be closed and
    /// the cursor locked when no weapon is selected.
    /// </summary>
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

    /// <summary>
    /// Sets health to 100 only when the player can pay and is not already at 100; otherwise it
    /// explains the refusal. On a refusal no points are taken.
    /// </summary>
    public void BuyHp()
    {
        if (PhotonNetwork.room != null)
        {
            PlayerDamage playerDamage = RoomMultiplayerMenu.instance.Player.GetComponent<PlayerDamage>();

            // A purchase is refused only when points minus cost drops below -0.1, so an exact
            // balance is allowed. With 50 points and a cost of 50 the result is 0, which passes;
            // with 40 points the result is -10, which is refused.
            if (IngameInterface.instance.upgradePoints - m_costOfHp < -0.1f)
            {
                Feedback.ShowPopup("You need $" + m_costOfHp + " to buy full hp.", 3);
                HideMenu();
            }
            else if (playerDamage.currentHp != 100)
            {
                Feedback.ShowPopup("You have brought full hp for $" + m_costOfHp, 2);
                // 100 is treated as full health; any other value, higher or lower, counts as not
                // full and is charged for.
                playerDamage.currentHp = 100;
                IngameInterface.instance.upgradePoints -= m_costOfHp;
                Audio.instance.PlaySound(m_buySound, 1, transform.position);
                HideMenu();
            }
            else
            {
                Feedback.ShowPopup("You already have full hp", 2);
                HideMenu();
            }
        }
        else
        {
            // Requires a SinglePlayerDamage in the scene, because FindObjectOfType returns null
            // when there is none.
            SinglePlayerDamage singlePlayerDamage = FindObjectOfType<SinglePlayerDamage>();

            if (SinglePlayerGameManager.Instance.upgradePoints - m_costOfHp < -0.1f)
            {
                Feedback.ShowPopup("You need $" + m_costOfHp + " to buy full hp.", 3);
                HideMenu();
            }
            else if (singlePlayerDamage.hp != 100)
            {
                Feedback.ShowPopup("You have brought full hp for $" + m_costOfHp, 2);
                HideMenu();
                singlePlayerDamage.hp = 100;
                SinglePlayerGameManager.Instance.upgradePoints -= m_costOfHp;
                Audio.instance.PlaySound(m_buySound, 1, transform.position);
            }
            else
            {
                Feedback.ShowPopup("You already have full hp", 2);
                HideMenu();
            }
        }
    }

    /// <summary>
    /// Charges once and refills every weapon if at least one checked weapon is below full. When all
    /// are full it refuses without charging.
    /// </summary>
    public void BuyAmmo()
    {
        if (PhotonNetwork.room != null)
        {
            WeaponManager wm = AmmoDisplay.instance.weaponManager;

            if (IngameInterface.instance.upgradePoints - m_costOfAmmo < -0.1f)
            {
                Feedback.ShowPopup("You need $" + m_costOfAmmo + " to buy full ammo.", 3);
                HideMenu();
            }
            else
            {
                // Starts true and is cleared by any weapon that is short, so a single partly used
                // gun is enough to allow the purchase.
                bool ammoFull = true;

                foreach (WeaponScript w in wm.allWeapons)
                {
                    switch (w.GunType)
                    {
                        case WeaponScript.gunType.MACHINE_GUN:
                            // A machine gun counts as full only when its spare clips equal the
                            // default and its current clip is complete. For example, with a
                            // default of 4 clips, holding 4 clips but only 20 of 30 bullets is not
                            // full.
                            if (w.machineGun.clips != w.machineGun.machineGunDefaultClips)
                            {
                                ammoFull = false;
                            }
                            else
                            {
                                if (w.machineGun.bulletsLeft != w.machineGun.bulletsPerClip)
                                {
                                    ammoFull = false;
                                }
                            }
                            break;

                        case WeaponScript.gunType.SHOTGUN:
                            if (w.ShotGun.clips != w.defaultShotgunClips)
                            {
                                ammoFull = false;
                            }
                            else
                            {
                                if (w.ShotGun.bulletsLeft != w.ShotGun.bulletsPerClip)
                                {
                                    ammoFull = false;
                                }
                            }
                            break;

                        // Only the weapon object named "Grenade" is checked in this case; other
                        // grenade launchers never clear ammoFull.
                        case WeaponScript.gunType.GRENADE_LAUNCHER:
                            if (w.name == "Grenade")
                                if (w.grenadeLauncher.ammoCount != w.grenadeLauncherDefaultAmmo)
                                    ammoFull = false;
                            break;
                    }
                }

                if (ammoFull == false)
                {
                    Audio.instance.PlaySound(m_buySound, 1, transform.position);
                    Feedback.ShowPopup("You have brought full ammo for $" + m_costOfAmmo, 2);
                    HideMenu();

                    // The refill takes every WeaponScript under the manager, inactive ones
                    // included. This set is found separately from the allWeapons list checked
                    // above.
                    WeaponScript[] w = wm.GetComponentsInChildren<WeaponScript>(true);
                    foreach (WeaponScript ww in w)
                    {
                        ww.RefillAmmo();
                    }

                    IngameInterface.instance.upgradePoints -= m_costOfAmmo;
                }
                else
                {
                    Feedback.ShowPopup("Ammo full!", 2);
                    HideMenu();
                }
            }
        }
        else
        {
            // Same affordability test, fullness check and messages as the room branch. Here points
            // come from SinglePlayerGameManager and the refill walks allWeapons itself.
            WeaponManager wm = AmmoDisplay.instance.weaponManager;

            if (SinglePlayerGameManager.Instance.upgradePoints - m_costOfAmmo < -0.1f)
            {
                Feedback.ShowPopup("You need $" + m_costOfAmmo + " to buy full ammo.", 3);
                HideMenu();
            }
            else
            {
                bool ammoFull = true;

                foreach (WeaponScript w in wm.allWeapons)
                {
                    switch (w.GunType)
                    {
                        case WeaponScript.gunType.MACHINE_GUN:
                            if (w.machineGun.clips != w.machineGun.machineGunDefaultClips)
                            {
                                ammoFull = false;
                            }
                            else
                            {
                                if (w.machineGun.bulletsLeft != w.machineGun.bulletsPerClip)
                                {
                                    ammoFull = false;
                                }
                            }
                            break;

                        case WeaponScript.gunType.SHOTGUN:
                            if (w.ShotGun.clips != w.defaultShotgunClips)
                            {
                                ammoFull = false;
                            }
                            else
                            {
                                if (w.ShotGun.bulletsLeft != w.ShotGun.bulletsPerClip)
                                {
                                    ammoFull = false;
                                }
                            }
                            break;

                        case WeaponScript.gunType.GRENADE_LAUNCHER:
                            if (w.name == "Grenade")
                                if (w.grenadeLauncher.ammoCount != w.grenadeLauncherDefaultAmmo)
                                    ammoFull = false;
                            break;
                    }
                }

                if (ammoFull == false)
                {
                    Audio.instance.PlaySound(m_buySound, 1, transform.position);
                    Feedback.ShowPopup("You have brought full ammo for $" + m_costOfAmmo, 2);
                    HideMenu();

                    foreach (WeaponScript w in wm.allWeapons)
                    {
                        w.RefillAmmo();
                    }

                    SinglePlayerGameManager.Instance.upgradePoints -= m_costOfAmmo;
                }
                else
                {
                    Feedback.ShowPopup("Ammo full!", 2);
                    HideMenu();
                }
            }
        }
    }


    /// <summary>
    /// Sets the grenade weapon to maxNades whenever it can be paid for, unless it already holds
    /// exactly maxNades with firedNadeOnce set. While firedNadeOnce is false, a purchase goes
    /// through even at a full count.
    /// </summary>
    public void BuyNades()
    {
        if (PhotonNetwork.room != null)
        {
            // Slot 1 of allWeapons is taken to be the grenade weapon in every read and write
            // below. The list must therefore have at least two entries, with a grenadeLauncher in
            // slot 1.
            WeaponManager wm = AmmoDisplay.instance.weaponManager;

            if (IngameInterface.instance.upgradePoints - m_costOfNades < -0.1f)
            {
                Feedback.ShowPopup("You need $" + m_costOfNades + " to buy " + maxNades + " nades.", 3);
                HideMenu();
            }
            else if ((wm.allWeapons[1].grenadeLauncher.ammoCount == maxNades) && (wm.allWeapons[1].firedNadeOnce == true))
            {
                Feedback.ShowPopup("You already have " + maxNades + " nades!", 2);
                HideMenu();
            }
            else
            {
                Audio.instance.PlaySound(m_buySound, 1, transform.position);
                Feedback.ShowPopup("You brought " + maxNades + " nades for $" + m_costOfNades, 2);
                HideMenu();
                // Assigns rather than adds: holding 2 grenades and buying with the default
                // maxNades gives 6, not 8.
                wm.allWeapons[1].grenadeLauncher.ammoCount = maxNades;
                // Setting this flag arms the already-full refusal above for the next purchase.
                wm.allWeapons[1].firedNadeOnce = true;
                IngameInterface.instance.upgradePoints -= m_costOfNades;
            }
            // Runs on every outcome, including refusals, so the display shows the grenades held.
            IngameInterface.instance.nadeCount.text = wm.allWeapons[1].grenadeLauncher.ammoCount.ToString();
        }
        else
        {
            // Same rules and slot 1 weapon as the room branch, charged to SinglePlayerGameManager
            // points.
            WeaponManager wm = AmmoDisplay.instance.weaponManager;

            if (SinglePlayerGameManager.Instance.upgradePoints - m_costOfNades < -0.1f)
            {
                Feedback.ShowPopup("You need $" + m_costOfNades + " to buy " + maxNades + " nades.", 3);
                HideMenu();
            }
            else if ((wm.allWeapons[1].grenadeLauncher.ammoCount == maxNades) && (wm.allWeapons[1].firedNadeOnce == true))
            {
                Feedback.ShowPopup("You already have " + maxNades + " nades!", 2);
                HideMenu();
            }
            else
            {
                Audio.instance.PlaySound(m_buySound, 1, transform.position);
                Feedback.ShowPopup("You brought " + maxNades + " nades for $" + m_costOfNades, 2);
                HideMenu();
                wm.allWeapons[1].grenadeLauncher.ammoCount = maxNades;
                wm.allWeapons[1].firedNadeOnce = true;
                SinglePlayerGameManager.Instance.upgradePoints -= m_costOfNades;
            }
            IngameInterface.instance.nadeCount.text = wm.allWeapons[1].grenadeLauncher.ammoCount.ToString();
        }
    }
}
