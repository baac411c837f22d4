/*
 * Lets the player take or restock weapons from pickup objects. AssignWeapon is given a pickup and
 * matches its object name against the weapons copied from the WeaponManager in Start; a weapon
 * already in allWeapons gets ammo at once, and any other match waits for F in Update. On F the
 * matched child weapon either takes over the current slot, with a copy of the held weapon's prefab
 * thrown out, or is added as a new slot, and WeaponManager.SwitchWeapons shows it. Picks go to a
 * short message log that Update times out and OnGUI draws with the pick prompt.
 */
using System.Collections.Generic;
using UnityEngine;
using ControlFreak2;

[AddComponentMenu("FPS system/Weapon System/WeaponPickUp")] 
public class WeaponPickUp : MonoBehaviour
{
    public GUISkin guiStyle;

    public PickUpStyle pickUpStyle;
    public Transform spawnObject;
    public WeaponManager weapManager;

    /// <summary>
    /// A weapon that already exists as a child of the manager, matched by name in AssignWeapon;
    /// picking it up shows that child, and the pickup object itself is destroyed. Null when nothing
    /// matched.
    /// </summary>
    [HideInInspector]
    public WeaponScript newWeapon;
    private string weapName;
    [HideInInspector]
    public GameObject WeaponToPick;
    /// <summary>
    /// Prefabs thrown out on a Replace pick, found by matching their object name to the held
    /// weapon's weaponName.
    /// </summary>
    public List<GameObject> weapons = new List<GameObject>();
    /// <summary>
    /// Copy of WeaponManager.availableWeapons taken in Start, after the manager's Awake has filled
    /// it.
    /// </summary>
    private List<WeaponScript> playerWeapons = new List<WeaponScript>();
    private GameObject weaponToThrow;
    /// <summary>
    /// Alpha of the pick prompt, eased toward 0.9 or 0 in OnGUI.
    /// </summary>
    private float color = 0;

    public enum PickUpStyle
    {
        Replace = 0,
        Add = 1
    }

    /// <summary>
    /// actionsList and timer are parallel: timer entry i holds the seconds left for message i, so
    /// the two are always added and removed together.
    /// </summary>
    [HideInInspector]
    public List<string> actionsList = new List<string>();
    [HideInInspector]
    public List<float> timer = new List<float>();
    private int actionsToDisplay = 5;
    private float messageTimeOut = 5f;

    private string text;

    public int pickAmmoMultiply = 1; //how many reserved clips does management add to gun
    public int reserveAmmoLimit = 3; //how many times can you pickup ammo

    public float throwForce = 500f;

    void Start()
    {
        playerWeapons.Clear();
        foreach (WeaponScript w in weapManager.availableWeapons)
        {
            playerWeapons.Add(w);
        }
    }

    void Update()
    {
        if (WeaponToPick)
        {
            if (CF2Input.GetKeyDown(KeyCode.F))
            {
                // An owned weapon is only restocked, in AssignWeapon. F does nothing more for it,
                // nor for an item that matches no weapon.
                if (!newWeapon || weapManager.allWeapons.Contains(newWeapon))
                {
                    return;
                }
                // Replace spawns a copy of the held weapon's prefab, pushes it along spawnObject's
                // down direction, and lets the matched child take over the current slot.
                if (pickUpStyle == PickUpStyle.Replace)
                {
                    GameObject nWeapon = Instantiate(weaponToThrow, spawnObject.position, spawnObject.rotation);
                    nWeapon.name = weaponToThrow.name;
                    nWeapon.GetComponent<Rigidbody>().AddForce(-spawnObject.transform.up * throwForce);
                    StartCoroutine(weapManager.SwitchWeapons(weapManager.allWeapons[weapManager.index].gameObject, newWeapon.gameObject));
                    weapManager.allWeapons[weapManager.index] = newWeapon;
                    Destroy(WeaponToPick);
                    actionsList.Add("Picked | " + "" + newWeapon.weaponName);
                    timer.Add(messageTimeOut);
                }
                // Add puts the matched child in a new last slot and switches to it from
                // SelectedWeapon.
                if (pickUpStyle == PickUpStyle.Add)
                {
                    weapManager.allWeapons.Add(newWeapon);
                    weapManager.index = weapManager.allWeapons.Count - 1;
                    StartCoroutine(weapManager.SwitchWeapons(weapManager.SelectedWeapon.gameObject, weapManager.allWeapons[weapManager.index].gameObject));
                    Destroy(WeaponToPick);
                    actionsList.Add("Picked | " + "" + newWeapon.weaponName);
                    timer.Add(messageTimeOut);
                }
            }
        }
        // limit
        if (timer.Count > 0)
        {
            // Counting down from the end lets RemoveAt run inside the loop without skipping an
            // entry.
            for (int i = timer.Count - 1; i >= 0; i--)
            {
                timer[i] -= Time.deltaTime;
                if (timer[i] < 0)
                {
                    timer.RemoveAt(i);
                    actionsList.RemoveAt(i);
                }
            }
            // Past five entries the oldest message is dropped, one per frame.
            if (timer.Count > actionsToDisplay && actionsList.Count > actionsToDisplay)
            {
                timer.Remove(timer[0]);
                actionsList.Remove(actionsList[0]);
            }
        }
    }

    /// <summary>
    /// Called with a pickup object. An owned weapon is restocked here at once; for an unowned match
    /// it only records WeaponToPick and newWeapon for the F key in Update.
    /// </summary>
    public void AssignWeapon(GameObject weapon)
    {
        WeaponToPick = weapon;
        newWeapon = null;
        // If several weapons share the name, the last one wins.
        for (int j = 0; j < playerWeapons.Count; j++)
        {
            if (playerWeapons[j].weaponName == WeaponToPick.name)
            {
                newWeapon = playerWeapons[j];
            }
        }
        for (int i = 0; i < weapons.Count; i++)
        {
            if (weapons[i].name == weapManager.SelectedWeapon.weaponName)
            {
                weaponToThrow = weapons[i];
            }
        }
        if (!newWeapon)
            return;
        if (weapManager.allWeapons.Contains(newWeapon))
        {
            if (newWeapon.GunType == WeaponScript.gunType.MACHINEGUN)
            {
                // Example: 30 bullets per clip, a limit of 3 and a multiplier of 1 give a cap of
                // 90; clips at 80 grow to 110 and the pickup is destroyed, while at 90 or more the
                // pickup stays.
                if (newWeapon.machineGun.clips < newWeapon.machineGun.bulletsPerClip * reserveAmmoLimit)
                {
                    newWeapon.machineGun.clips += newWeapon.machineGun.bulletsPerClip * pickAmmoMultiply;
                    Destroy(WeaponToPick);
                    actionsList.Add("Picked ammo for | " + "" + newWeapon.weaponName);
                    timer.Add(messageTimeOut);
                }
                else
                    text = "Full Ammo    ";
            }
            if (newWeapon.GunType == WeaponScript.gunType.GRENADE_LAUNCHER)
            {
                // Grenades count singly: with the default limit of 3 and multiplier of 1, a count
                // below 3 gains one grenade.
                if (newWeapon.grenadeLauncher.ammoCount < reserveAmmoLimit)
                {
                    newWeapon.grenadeLauncher.ammoCount += pickAmmoMultiply;
                    Destroy(WeaponToPick);
                    actionsList.Add("Picked ammo for | " + "" + newWeapon.weaponName);
                    timer.Add(messageTimeOut);
                }
                else
                    text = "Full Ammo    ";
            }
            if(newWeapon.GunType == WeaponScript.gunType.SHOTGUN)
            {
                if (newWeapon.ShotGun.clips < newWeapon.ShotGun.bulletsPerClip * reserveAmmoLimit)
                {
                    newWeapon.ShotGun.clips += newWeapon.ShotGun.bulletsPerClip * pickAmmoMultiply;
                    Destroy(WeaponToPick);
                    actionsList.Add("Picked ammo for | " + "" + newWeapon.weaponName);
                    timer.Add(messageTimeOut);
                }
                else
                    text = "Full Ammo    ";
            }
        }
    }

    void OnGUI()
    {
        GUI.skin = guiStyle;
        if (WeaponToPick)
        {
            weapName = WeaponToPick.name;

            // Easing by Time.deltaTime * 10 on each call fades the prompt in or out quickly;
            // weapName keeps the last name so the fading prompt still reads.
            color = Mathf.Lerp(color, 0.9f, Time.deltaTime * 10f);
        }
        else
        {
            color = Mathf.Lerp(color, 0f, Time.deltaTime * 10f);
        }

        GUI.color = new Color(1, 1, 1, color);
        // The prompt shows only for weapons not yet in allWeapons, since owned ones are restocked
        // in AssignWeapon.
        if (weapManager && !weapManager.allWeapons.Contains(newWeapon))
        {
            text = "Press `Action` to pick  |  " + weapName;
            // The box is sized at 10 pixels per character and centred: a 40 character text gives a
            // box 400 wide that starts 200 left of the middle.
            Rect areaBox = new Rect((Screen.width / 2) - (text.Length * 10 / 2), Screen.height - 205, text.Length * 10, 45);
            GUI.Box(areaBox, text);
        }

        GUI.color = new Color(1, 1, 1, 0.6f);
        // The log grows upward from the bottom left: each 30 pixel box takes 33 pixels, so three
        // messages place the area's top 109 pixels above the bottom.
        GUILayout.BeginArea(new Rect(10, Screen.height - ((actionsList.Count * 33) + 10), 300, Screen.height));
        GUILayout.BeginVertical();
        for (int i = 0; i < actionsList.Count; i++)
        {
            GUILayout.Box(actionsList[i], GUILayout.Width(300), GUILayout.Height(30));
        }
        GUILayout.EndVertical();
        GUILayout.EndArea();
    }
}
