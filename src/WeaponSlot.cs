/*
 * Backs one clickable weapon slot in a loadout or shop grid. Awake shows the price; Start binds
 * the slot to an entry of GameResources.instance.GameWeapons by WeaponId, unlocks it by account
 * level, and marks it selected if ConnectMenu's loadout already holds a weapon of that name.
 * Update keeps the background sprite in step with those flags. OnPointerClick equips or removes
 * the weapon, buying with upgrade points in single player and Survival, or editing the loadout and
 * the PlayerPrefs preset elsewhere. Selection is kept both in each slot's IsSelected and in the
 * shared ConnectMenu.instance.Loadout list, and the two are changed together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Data for one weapon entry. IsUnlocked is rewritten by each bound slot's Start from the account
/// level.
/// </summary>
[Serializable]
public class Weapon
{
    public string Name;
    public int LevelRequired;
    public bool IsUnlocked;
    public Sprite Icon;
    public GameObject Prefab;
    public Vector3 OffsetFromCamera;
    public bool AddOnStart;
}
public class WeaponSlot : MonoBehaviour, IPointerClickHandler
{
    public Text priceText;
    public int price;
    public Sprite selected;
    public Sprite unselected;
    public Sprite locked;
    public Image Ico;
    public GameObject Lock;
    public bool IsSelected;
    /// <summary>
    /// Index into GameResources.instance.GameWeapons, also used in the PlayerPrefs token
    /// "[WEP&lt;id&gt;]" and the key "loadoutslot_&lt;id&gt;".
    /// </summary>
    public int WeaponId;
    Weapon weapon;

    private void Awake()
    {
        // Seeds a default preset the first time, so later appends and replacements have a string
        // to work on.
        if (!PlayerPrefs.HasKey("weaponPreset"))
        {
            PlayerPrefs.SetString("weaponPreset", "[WEP3]");
        }

        // Inside a room the price shows only in Survival mode. Outside any room it shows whenever
        // a price Text is assigned.
        if (PhotonNetwork.room != null)
        {
            if (PhotonNetwork.room.customProperties["GameMode"].ToString() == "Survival")
            {
                priceText.gameObject.SetActive(true);
                priceText.text = "$" + price.ToString();
            }
            else
            {
                priceText.gameObject.SetActive(false);
            }
        }
        else
        {
            if (priceText)
            {
                priceText.gameObject.SetActive(true);
                priceText.text = "$" + price.ToString();
            }

        }
    }

    void Start()
    {
        // Slots bind to a weapon only in Survival rooms or outside a room. In other rooms weapon
        // stays null and the slot hides itself below, and an id outside the list's range also
        // yields null.
        if (PhotonNetwork.room != null && PhotonNetwork.room.customProperties["GameMode"].ToString() == "Survival" || PhotonNetwork.room == null)
        {
            weapon = GameResources.instance.GameWeapons.Find(w => GameResources.instance.GameWeapons.IndexOf(w) == WeaponId);
        }
        if (weapon != null)
        {
            // The slot needs a LevelRequirement component. Its Level decides IsUnlocked, and the
            // lock overlay follows that flag.
            if (AccountUtility.IsEnoughLevel(Authentication.instance.MyAccount, GetComponent<LevelRequirement>().Level))
                weapon.IsUnlocked = true;
            else
                weapon.IsUnlocked = false;

            if (weapon.IsUnlocked)
            {
                Lock.SetActive(false);
            }
            else
            {
                Lock.SetActive(true);
            }
            Ico.sprite = weapon.Icon;

            // Check if it's selected
            Weapon equipped = ConnectMenu.instance.Loadout.Find(w => w.Name == weapon.Name);
            if (equipped != null)
                IsSelected = true;
        }
        else
        {
            // Because the slot is deactivated here, Update only runs for slots that found a
            // weapon.
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Re-evaluated every frame, so a change to IsSelected made by another slot's click shows on
    /// the next frame.
    /// </summary>
    void Update()
    {
        if (weapon.IsUnlocked)
        {
            if (IsSelected)
                GetComponent<Image>().sprite = selected;
            else
                GetComponent<Image>().sprite = unselected;
        }
        else
        {
            GetComponent<Image>().sprite = locked;
        }


    }

    public void OnPointerClick(PointerEventData data)
    {
        // Outside Survival rooms, a click on an unlocked weapon that is not yet equipped, while
        // Loadout.Count exceeds maxLoadout, first clears selected slots. In the Main scene only
        // the slot whose weapon is Loadout[3] is cleared; elsewhere every selected slot is, and
        // each cleared weapon leaves the loadout.
        if (PhotonNetwork.room != null && PhotonNetwork.room.customProperties["GameMode"].ToString() != "Survival")
        {
            if (ConnectMenu.instance.maxLoadout < ConnectMenu.instance.Loadout.Count
           && weapon.IsUnlocked && ConnectMenu.instance.Loadout.Find(w => w.Name == weapon.Name) == null)
            {
                // make selected weapon unequipped
                if (Application.loadedLevelName == "Main")
                {
                    foreach (WeaponSlot w in FindObjectsOfType<WeaponSlot>())
                    {
                        if (w.IsSelected == true && w.weapon == ConnectMenu.instance.Loadout[3])
                        {
                            w.IsSelected = false;
                            ConnectMenu.instance.Loadout.Remove(w.weapon);
                        }
                    }
                }
                else
                {
                    foreach (WeaponSlot w in FindObjectsOfType<WeaponSlot>())
                    {
                        if (w.IsSelected == true)
                        {
                            w.IsSelected = false;
                            ConnectMenu.instance.Loadout.Remove(w.weapon);
                        }
                    }
                }

            }
        }
        // A DemoRequirement on the slot blocks every action and shows its requirement text.
        if (GetComponent<DemoRequirement>() == null)
        {
            if (weapon != null && weapon.IsUnlocked)
            {
                if (!IsSelected)
                {
                    // Equipping is allowed while the loadout count is at most maxLoadout.
                    if (ConnectMenu.instance.maxLoadout >= ConnectMenu.instance.Loadout.Count)
                    {
                        // The paid path covers single player outside the Main scene and Survival
                        // rooms. Everything else, including the Main scene, only edits the loadout
                        // and the saved preset.
                        if (PhotonNetwork.room == null && Application.loadedLevelName != "Main" || PhotonNetwork.room != null && PhotonNetwork.room.customProperties["GameMode"].ToString() == "Survival")
                        {
                            // SINGLEPLAYER
                            if (PhotonNetwork.room == null)
                            {
                                // Buys only when the points cover the price: 300 points and a
                                // price of 250 leave 50, while a price of 350 shows the shortfall
                                // message. After a purchase the weapon manager and ammo display
                                // are rebuilt so the gun is usable at once. The buy menu closes
                                // either way.
                                if (SinglePlayerGameManager.Instance.upgradePoints - price >= 0)
                                {
                                    Debug.Log("Switched to selected");
                                    IsSelected = true;
                                    ConnectMenu.instance.Loadout.Add(weapon);
                                    SinglePlayerGameManager.Instance.upgradePoints -= price;
                                    WeaponManager.instance.ReInit();
                                    AmmoDisplay.instance.SetGuns();
                                    Feedback.ShowPopup("You brought a " + weapon.Name + " for $" + price, 2);
                                    MultiplayerBuyGunMenu.Instance.HideMenu();
                                    Audio.instance.PlaySound(MultiplayerBuyGunMenu.Instance.m_buySound, 1, Vector3.zero);
                                }
                                else
                                {
                                    Feedback.ShowPopup("You need $" + price.ToString() + " to buy a " + weapon.Name, 2);
                                    MultiplayerBuyGunMenu.Instance.HideMenu();
                                }
                            }
                            // MULTIPLAYER
                            else
                            {
                                // Same as the single-player purchase, but the points come from
                                // IngameInterface.
                                if (IngameInterface.instance.upgradePoints - price >= 0)
                                {
                                    Debug.Log("Switched to selected");
                                    IsSelected = true;
                                    ConnectMenu.instance.Loadout.Add(weapon);
                                    IngameInterface.instance.upgradePoints -= price;
                                    WeaponManager.instance.ReInit();
                                    AmmoDisplay.instance.SetGuns();
                                    Feedback.ShowPopup("You brought a " + weapon.Name + " for $" + price, 2);
                                    MultiplayerBuyGunMenu.Instance.HideMenu();
                                    Audio.instance.PlaySound(MultiplayerBuyGunMenu.Instance.m_buySound, 1, Vector3.zero);
                                }
                                else
                                {
                                    Feedback.ShowPopup("You need $" + price.ToString() + " to buy a " + weapon.Name, 2);
                                    MultiplayerBuyGunMenu.Instance.HideMenu();
                                }
                            }
                        }
                        else
                        {
                            //MainMenu
                            Debug.Log("Switched to selected");
                            IsSelected = true;
                            ConnectMenu.instance.Loadout.Add(weapon);
                            // Appends this id's token to the preset. With the default preset and
                            // WeaponId 5 the string becomes "[WEP3][WEP5]", and loadoutslot_5 is
                            // set to 5.
                            PlayerPrefs.SetString("weaponPreset", PlayerPrefs.GetString("weaponPreset") + "[WEP" + WeaponId + "]");
                            PlayerPrefs.SetInt("loadoutslot_" + WeaponId, WeaponId);
                            if (Application.loadedLevelName != "Main")
                            {
                                Feedback.ShowPopup("You brought a " + weapon.Name, 2);
                            }
                        }

                    }
                    else
                    {
                        Feedback.ShowPopup("You cannot equip more than " + (ConnectMenu.instance.maxLoadout - 2) + " weapons", 1);
                    }
                }
                else
                {
                    // Removing is refused while the loadout holds 4 or fewer weapons.
                    if (ConnectMenu.instance.Loadout.Count > 4)
                    {
                        // Outside a room or in Survival the weapon leaves the loadout. The Main
                        // scene also drops its saved token and slot key; other scenes rebuild the
                        // weapon manager and ammo display instead.
                        if (PhotonNetwork.room == null || PhotonNetwork.room != null && PhotonNetwork.room.customProperties["GameMode"].ToString() == "Survival")
                        {
                            IsSelected = false;
                            ConnectMenu.instance.Loadout.Remove(weapon);
                            if (Application.loadedLevelName == "Main")
                            {
                                // Replace removes every occurrence of this id's token, and the
                                // loadoutslot key is set to -1.
                                PlayerPrefs.SetString("weaponPreset", PlayerPrefs.GetString("weaponPreset").Replace("[WEP" + WeaponId + "]", string.Empty));
                                PlayerPrefs.SetInt("loadoutslot_" + WeaponId, -1);
                            }
                            if (Application.loadedLevelName != "Main")
                            {
                                WeaponManager.instance.ReInit();
                                AmmoDisplay.instance.SetGuns();
                                
                            }
                        }
                        else
                        {
                            // In other rooms only the loadout and the saved preset change; the
                            // in-game weapons are not rebuilt.
                            Debug.Log("Switched to unselected");
                            IsSelected = false;
                            ConnectMenu.instance.Loadout.Remove(weapon);
                            PlayerPrefs.SetInt("loadoutslot_" + WeaponId, -1);
                            PlayerPrefs.SetString("weaponPreset", PlayerPrefs.GetString("weaponPreset").Replace("[WEP" + WeaponId + "]", string.Empty));
                        }
                    }
                    else
                    {
                        Feedback.ShowPopup("You must have one weapon equipped at all times!", 1);
                    }
                }
            }
            else
            {
                // For a locked weapon, reports the rank requirement from the LevelRequirement
                // component.
                if (!weapon.IsUnlocked)
                {
                    Feedback.ShowPopup("Requirement:\nRank " + GetComponent<LevelRequirement>().Level, 1);
                }

                Debug.Log("Weapon is null or is locked");
            }
        }
        else
        {
            Feedback.ShowPopup("Requirement:\n" + GetComponent<DemoRequirement>().Requirement, 1);
        }
    }

}
