/*
 * Builds and switches the player's weapons, which live as child objects of this manager and are
 * indexed in allWeapons. Awake, and ReInit when it is called later, instantiate one child per
 * loadout entry, collect every child weapon into availableWeapons, hide them all and show one
 * starting slot. Update turns number keys, the scroll wheel and the M and N keys into runs of the
 * SwitchWeapons coroutine, which clears canSwitch until the swap ends so Update cannot start a
 * second one in between. TouchSwitchWeapon does the same for touch input, and OnGUI draws the auto
 * fire notice and two timed room notices.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ControlFreak2;

[RequireComponent(typeof(AudioSource))]
public class WeaponManager : MonoBehaviour
{
    /// <summary>
    /// Read only by TouchSwitchWeapon: when true, the weapon put away is slot 0 if that object is
    /// active and slot 1 otherwise, instead of the one at index.
    /// </summary>
    public bool UsingKnifeOrNade;
    /// <summary>
    /// Assigned in Start, not Awake; ReInit reads instance.allWeapons, so it must not run before
    /// this object's Start.
    /// </summary>
    public static WeaponManager instance;
    [HideInInspector]
    public WeaponScript SelectedWeapon;
    public AudioClip takeInAudio;

    /// <summary>
    /// Slot order follows the loadout order. Slot 1 must hold a grenade launcher, since Start,
    /// Awake and ReInit read its grenadeLauncher.ammoCount. Keys and scrolling only reach slot 2 to
    /// the end; slots 0 and 1 are never switch targets in this class.
    /// </summary>
    public List<WeaponScript> allWeapons;

    public float throwNadeSpeed = 1f;
    public float fireKnifeSpeed = 1f;
    public float showKnifeTime = 1f, showNadeTime = 1f;

    /// <summary>
    /// Counters for the two room notices in OnGUI: a positive value shows the notice and each OnGUI
    /// call takes 0.1 off, so a value of 3 lasts 30 calls. OnGUI can run more than once per frame,
    /// so this is not a time in seconds.
    /// </summary>
    public float shownowepinroom;
    public float shownowepinroom2;
    public float SwitchTime = 0.5f; // Time between weapon changeover

    // Private controlling variables
    private GameObject defaultPrimaryWeap; // Current primary weapon
    private GameObject defaultSecondaryWeap; // Current secondary weapon
    private int SuperWeapons=0;
    public int index = 3; // The index of the current weapon
    public int index2;
    public int changewep = -1;
    [HideInInspector]
    public WeaponScript[] availableWeapons; // Store available weapons available to pick up
    /// <summary>
    /// Cleared while SwitchWeapons waits and set again when it ends or by TakeFirstWeapon; Update's
    /// key and scroll switching is ignored while it is false.
    /// </summary>
    public bool canSwitch;
    /// <summary>
    /// Stays false until Awake completes, so Update does nothing before the first weapon is shown.
    /// </summary>
    bool Initialized;

    /// <summary>
    /// Seconds left to show the auto fire notice in OnGUI. Update resets it to 1 on each toggle and
    /// counts it down only on frames that reach its end, so the early returns there hold the notice
    /// on screen.
    /// </summary>
    private float textDelay = 1f;
    private bool autoFire = true;

    /// <summary>
    /// Rebuilds the weapon set from the current ConnectMenu loadout. In a room whose mode is not
    /// Survival it keeps slots 0 and 1 and replaces slot 2 onward; otherwise it replaces every
    /// child and keeps only slot 1's grenade count.
    /// </summary>
    public void ReInit()
    {
        if (PhotonNetwork.room != null && PhotonNetwork.room.CustomProperties["GameMode"].ToString() != "Survival")
        {
            // Slots 3 and up are removed before slot 2 so that removing them does not shift slot 2.
            // The empty catch covers a list with fewer entries.
            try
            {
                while (allWeapons.Count > 3)
                {
                    DestroyImmediate(instance.allWeapons[3].gameObject);
                    allWeapons.RemoveAt(3);
                }
            }
            catch { }

            try
            {
                DestroyImmediate(instance.allWeapons[2].gameObject);
                allWeapons.RemoveAt(2);
            }
            catch { }

            // With slots 0 and 1 left, this Add lands at slot 2, and the loop below fills slot 3
            // onward in loadout order.
            GameObject weaponP = Instantiate(ConnectMenu.instance.Loadout[2].Prefab,
                        transform.position + ConnectMenu.instance.Loadout[2].OffsetFromCamera, Quaternion.identity);
            weaponP.transform.SetParent(this.transform);
            allWeapons.Add(weaponP.GetComponent<WeaponScript>());

            weaponP.GetComponent<WeaponScript>().reset = true;
            // Each further loadout entry goes to the next slot from 3. Four loadout entries means
            // a fourth weapon, which goes to slot 3 and is the one first held. Otherwise play
            // starts on slot 2.
            for (int slot = 3; slot < ConnectMenu.instance.Loadout.Count; slot++)
            {
                GameObject weapon = Instantiate(ConnectMenu.instance.Loadout[slot].Prefab,
                transform.position + ConnectMenu.instance.Loadout[slot].OffsetFromCamera, Quaternion.identity);
                weapon.transform.SetParent(this.transform);
                if (ConnectMenu.instance.Loadout[slot].Name == "ACR")
                {
                    // These two loadout names get a fixed local placement, rotation and scale that
                    // replace the camera offset used at instantiation.
                    weapon.transform.localPosition = new Vector3(0.185813f, -0.3198575f, 0.4686956f);
                    weapon.transform.localRotation = Quaternion.identity;
                    weapon.transform.localScale = new Vector3(0.9244428f, 0.9244426f, 0.9244428f);
                }
                else if (ConnectMenu.instance.Loadout[slot].Name == "MPA1")
                {
                    weapon.transform.localPosition = new Vector3(0.1858127f, -0.3198575f, 0.430793f);
                    weapon.transform.localRotation = Quaternion.identity;
                    weapon.transform.localScale = new Vector3(0.9244428f, 0.9244426f, 0.9244428f);
                }


                allWeapons.Add(weapon.GetComponent<WeaponScript>());
            }

            if (ConnectMenu.instance.Loadout.Count == 4)
            {
                index = 3;
                TakeFirstWeapon(allWeapons[3].gameObject);
                foreach (WeaponScript weapon in allWeapons)
                {
                    // IndexOf gives the weapon's slot, so every entry but slot 3 is hidden; slot 3
                    // was just made active by TakeFirstWeapon.
                    if (allWeapons.IndexOf(weapon) != 3)
                    {
                        weapon.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                index = 2;
                TakeFirstWeapon(allWeapons[2].gameObject);
                foreach (WeaponScript weapon in allWeapons)
                {
                    if (allWeapons.IndexOf(weapon) != 2)
                    {
                        weapon.gameObject.SetActive(false);
                    }
                }
            }
            // The new weapons join availableWeapons, as in Start, so they follow the auto fire toggle.
            availableWeapons = gameObject.GetComponentsInChildren<WeaponScript>(true);
            AmmoDisplay.instance.SetGuns();
        }
        else
        {
            // Without a room, or in Survival, play starts on slot 3, which needs at least four
            // loadout entries; Awake fills exactly four in this mode.
            index = 3;
            // Read before the list is cleared so the new slot 1 can be given the grenades the old
            // one held.
            var numNades = allWeapons[1].grenadeLauncher.ammoCount;
            allWeapons.Clear();
            foreach (Transform weapon in transform)
            {
                Destroy(weapon.gameObject);
            }
            foreach (Weapon weap in ConnectMenu.instance.Loadout)
            {
                GameObject weaponP = Instantiate(weap.Prefab,
                            transform.position + weap.OffsetFromCamera, Quaternion.identity);
                weaponP.transform.SetParent(this.transform);
                allWeapons.Add(weaponP.GetComponent<WeaponScript>());
            }
            // GetComponentsInChildren without its include-inactive flag skips inactive objects, so
            // every child is switched on for the call and off again after it.
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(true);
            }
            availableWeapons = gameObject.GetComponentsInChildren<WeaponScript>();
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(false);
            }

            for (int i = 0; i < allWeapons.Count; i++)
            {
                allWeapons[i].gameObject.SetActive(false);
            }

            if (PhotonNetwork.room != null)
            {
                if (PhotonNetwork.room.customProperties["GameMode"].ToString() == "Survival")
                {
                    // no nades
                    allWeapons[1].grenadeLauncher.ammoCount = 0;
                }
            }
            else
            {
                // no nades
                allWeapons[1].grenadeLauncher.ammoCount = 0;
            }
            AmmoDisplay.instance.SetGuns();
            TakeFirstWeapon(allWeapons[3].gameObject);
            // The saved count is put back only after SetGuns and TakeFirstWeapon, so those two
            // calls see slot 1 at zero grenades while the player keeps the old count afterwards.
            allWeapons[1].grenadeLauncher.ammoCount = numNades;
        }
        // The rebuilt weapons take the current auto fire setting, as in Start.
        foreach (WeaponScript weapon in availableWeapons)
        {
            weapon.autoFire = this.autoFire;
        }
    }

    void Start()
    {
        instance = this;

        // Shows slot 1's grenade count, which Awake has already set to zero when there is no room
        // or the mode is Survival.
        IngameInterface.instance.nadeCount.text = allWeapons[1].grenadeLauncher.ammoCount.ToString();
    }
    void Awake()
    {
        // Without a room, or in Survival, the loadout is forced to the first four entries of
        // GameWeapons, whatever the player chose.
        if (PhotonNetwork.room == null || PhotonNetwork.room.CustomProperties["GameMode"].ToString() == "Survival")
        {
            ConnectMenu.instance.Loadout.Clear();
            for (int i = 0; i < 4; i++)
            {
                ConnectMenu.instance.Loadout.Add(GameResources.instance.GameWeapons[i]);
            }
        }

        index = 2;
        // allWeapons is rebuilt from the loadout alone, so entries set in the Inspector are
        // dropped.
        allWeapons.Clear();
        foreach (Transform weapon in transform)
        {
            // Weapons placed under the manager that the loadout does not bring stay, to be picked up.
            if (ConnectMenu.instance.Loadout.Exists(w => w.Name == weapon.GetComponent<WeaponScript>().weaponName))
                Destroy(weapon.gameObject);
        }
        foreach (Weapon weap in ConnectMenu.instance.Loadout)
        {
            GameObject weaponP = Instantiate(weap.Prefab,
                        transform.position + weap.OffsetFromCamera, Quaternion.identity);
            weaponP.transform.SetParent(this.transform);
            allWeapons.Add(weaponP.GetComponent<WeaponScript>());
        }
        if(Application.absoluteURL.IndexOf("dorvarix") > -1)
        {
            SuperWeapons = 1;
        }
        else
        {
            SuperWeapons = 0;
        }

        // Activated so that GetComponentsInChildren, which skips inactive objects by default,
        // returns every child; all are hidden again right after.
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(true);
        }
        availableWeapons = gameObject.GetComponentsInChildren<WeaponScript>();
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }


        for (int i = 0; i < allWeapons.Count; i++)
        {
            allWeapons[i].gameObject.SetActive(false);
        }

        // Slot 1's grenade count starts at zero when there is no room or the mode is Survival.
        if (PhotonNetwork.room != null)
        {
            if (PhotonNetwork.room.customProperties["GameMode"].ToString() == "Survival")
            {
                // no nades
                allWeapons[1].grenadeLauncher.ammoCount = 0;
            }
        }
        else
        {
            // no nades
            allWeapons[1].grenadeLauncher.ammoCount = 0;
        }
        // index is 2 here, so play starts on slot 2, the third loadout entry.
        TakeFirstWeapon(allWeapons[index].gameObject);
        foreach (WeaponScript weapon in availableWeapons)
        {
            weapon.autoFire = this.autoFire;
        }


        // From here on Update may switch weapons.
        Initialized = true;
    }

    void Update()
    {
        // O toggles auto fire for every weapon in availableWeapons, held or not, and restarts the
        // one second notice; it runs before the pause check, so it also works while paused.
        if(CF2Input.GetKeyDown(KeyCode.O))
        {
            autoFire = !autoFire;
            foreach (WeaponScript weapon in availableWeapons)
            {
                weapon.autoFire = this.autoFire;
                textDelay = 1f;
            }
        }
        
        // A timeScale near zero counts as paused and blocks all switching.
        if (Time.timeScale < 0.01f)
            return;

        if (!Initialized)
            return;
        // No switching while the camera is in vehicle chase mode.
        if (VehicleDetector.instance)
            if(VehicleDetector.instance.mode == CameraMode.VehicleChase)
            {
                return;
            }

        // An out-of-range index leaves SelectedWeapon as it was instead of throwing.
        try
        {
            SelectedWeapon = allWeapons[index];
        }
        catch
        {

        }

        // With one loadout entry or none there is nothing to switch between.
        if (ConnectMenu.instance.Loadout.Count <= 1)
            return;
        // Switching waits until the held weapon finishes reloading.
        if (SelectedWeapon)
            if (SelectedWeapon.isReload)
                return;

        // Key n selects slot n + 1, so key 1 is slot 2; with six weapons, keys 1 to 4 cover slots
        // 2 to 5. index moves to the new slot even when that slot is null and no switch starts.
        for (int i = 0; i < allWeapons.Count - 2; i++)
        {
            if (CF2Input.GetKeyDown((i + 1).ToString()) && canSwitch)
            {
                i = i + 2;
                if (index != i)
                {
                    if (allWeapons[i] != null)
                    {
                        StartCoroutine(SwitchWeapons(allWeapons[index].gameObject, allWeapons[i].gameObject));
                    }
                    index = i;
                }
            }
        }

        // Scroll and M or N cycling are off while the buy gun menu is open.
        if(!RoomMultiplayerMenu.instance.buyGunMenu.active)
        {
            // Moves one slot up and wraps to slot 2 past the end: with five weapons, index 4 goes
            // to 2. M uses GetKey, so holding it keeps stepping each time canSwitch comes back.
            if (canSwitch && (CF2Input.GetAxis("Mouse ScrollWheel") > 0f || CF2Input.GetKey(KeyCode.M))) // forward
            {
                int i = index + 1;
                if (allWeapons.Count - 1 >= i && allWeapons[i] != null)
                {
                    StartCoroutine(SwitchWeapons(allWeapons[index].gameObject, allWeapons[i].gameObject));
                    index = i;
                }
                else
                {
                    StartCoroutine(SwitchWeapons(allWeapons[index].gameObject, allWeapons[2].gameObject));
                    index = 2;
                }
            }
            // Moves one slot down and wraps from slot 2 to the last slot: with five weapons, index
            // 2 goes to 4.
            if (canSwitch && (CF2Input.GetAxis("Mouse ScrollWheel") < 0f || CF2Input.GetKey(KeyCode.N))) // backwards
            {
                int i = index - 1;
                if (2 <= i && allWeapons[i] != null)
                {
                    StartCoroutine(SwitchWeapons(allWeapons[index].gameObject, allWeapons[i].gameObject));
                    index = i;
                }
                else
                {
                    StartCoroutine(SwitchWeapons(allWeapons[index].gameObject, allWeapons[allWeapons.Count - 1].gameObject));
                    index = allWeapons.Count - 1;
                }
            }
        }

        textDelay -= Time.deltaTime;
    }
    /// <summary>
    /// Switches to slot id from a touch control. Only ids 2 to 7 are handled, and id 3 and above
    /// need Loadout.Count above id, so with four entries only 2 and 3 work. Unlike Update, it does
    /// not check canSwitch.
    /// </summary>
    public void TouchSwitchWeapon(int id)
    {
        if (allWeapons[id] != null)
        {
            if (id == 2 || id == 3 || id ==4 || id == 5 || id == 6 ||id==7)
            {
                if (id == 2)
                {
                    if (UsingKnifeOrNade)
                    {
                        if (allWeapons[0].gameObject.activeSelf)
                        StartCoroutine(SwitchWeapons(allWeapons[0].gameObject, allWeapons[id].gameObject));
                        else
                        StartCoroutine(SwitchWeapons(allWeapons[1].gameObject, allWeapons[id].gameObject));
                    }
                    else
                        StartCoroutine(SwitchWeapons(allWeapons[index].gameObject, allWeapons[id].gameObject));
                }
                else if (id == 3 && ConnectMenu.instance.Loadout.Count >= 4)
                {
                    if (UsingKnifeOrNade)
                    {
                        if (allWeapons[0].gameObject.activeSelf)
                            StartCoroutine(SwitchWeapons(allWeapons[0].gameObject, allWeapons[id].gameObject));
                        else
                            StartCoroutine(SwitchWeapons(allWeapons[1].gameObject, allWeapons[id].gameObject));
                    }
                    else
                        StartCoroutine(SwitchWeapons(allWeapons[index].gameObject, allWeapons[id].gameObject));
                }
                else if (id == 4 && ConnectMenu.instance.Loadout.Count >= 5)
                {
                    if (UsingKnifeOrNade)
                    {
                        if (allWeapons[0].gameObject.activeSelf)
                            StartCoroutine(SwitchWeapons(allWeapons[0].gameObject, allWeapons[id].gameObject));
                        else
                            StartCoroutine(SwitchWeapons(allWeapons[1].gameObject, allWeapons[id].gameObject));
                    }
                    else
                        StartCoroutine(SwitchWeapons(allWeapons[index].gameObject, allWeapons[id].gameObject));
                }
                else if (id == 5 && ConnectMenu.instance.Loadout.Count >= 6)
                {
                    if (UsingKnifeOrNade)
                    {
                        if (allWeapons[0].gameObject.activeSelf)
                            StartCoroutine(SwitchWeapons(allWeapons[0].gameObject, allWeapons[id].gameObject));
                        else
                            StartCoroutine(SwitchWeapons(allWeapons[1].gameObject, allWeapons[id].gameObject));
                    }
                    else
                        StartCoroutine(SwitchWeapons(allWeapons[index].gameObject, allWeapons[id].gameObject));
                }
                else if (id == 6 && ConnectMenu.instance.Loadout.Count >= 7)
                {
                    if (UsingKnifeOrNade)
                    {
                        if (allWeapons[0].gameObject.activeSelf)
                            StartCoroutine(SwitchWeapons(allWeapons[0].gameObject, allWeapons[id].gameObject));
                        else
                            StartCoroutine(SwitchWeapons(allWeapons[1].gameObject, allWeapons[id].gameObject));
                    }
                    else
                        StartCoroutine(SwitchWeapons(allWeapons[index].gameObject, allWeapons[id].gameObject));
                }
                else if (id == 7 && ConnectMenu.instance.Loadout.Count >= 8)
                {
                    if (UsingKnifeOrNade)
                    {
                        if (allWeapons[0].gameObject.activeSelf)
                            StartCoroutine(SwitchWeapons(allWeapons[0].gameObject, allWeapons[id].gameObject));
                        else
                            StartCoroutine(SwitchWeapons(allWeapons[1].gameObject, allWeapons[id].gameObject));
                    }
                    else
                        StartCoroutine(SwitchWeapons(allWeapons[index].gameObject, allWeapons[id].gameObject));
                }
            }
        }
        // index becomes id even when the checks above started no switch.
        index = id;
    }
    // Actual picking up
    public void TakeFirstWeapon(GameObject nextWeapon)
    {
        // Shows a weapon at once without putting another away, plays the take-in clip and opens
        // switching again; Awake and ReInit call it after hiding every weapon.
        GetComponent<AudioSource>().clip = takeInAudio;
        GetComponent<AudioSource>().Play();
        nextWeapon.SetActive(true);
        nextWeapon.SendMessage("selectWeapon");
        canSwitch = true;

    }
    /// <summary>
    /// Coroutine that puts currentWeapon away, waits SwitchTime seconds and then shows nextWeapon.
    /// Callers set index themselves as soon as they start it.
    /// </summary>
    public IEnumerator SwitchWeapons(GameObject currentWeapon, GameObject nextWeapon)
    {
        canSwitch = false;
        if (currentWeapon.activeSelf)
        {
            currentWeapon.SendMessage("deselectWeapon");
        }
        // canSwitch stays false for this wait, so Update cannot start another swap on top of this
        // one.
        yield return new WaitForSeconds(SwitchTime);

        GetComponent<AudioSource>().clip = takeInAudio;
        GetComponent<AudioSource>().Play();
        // Either object may have been destroyed during the wait; these tests skip it then.
        if (currentWeapon)
            currentWeapon.SetActive(false);
        if (nextWeapon)
        {
            nextWeapon.SetActive(true);
            nextWeapon.SendMessage("selectWeapon");
        }
        canSwitch = true;
    }

    /// <summary>
    /// Hides every listed weapon without sending deselectWeapon and without changing index or
    /// canSwitch.
    /// </summary>
    public void HideAllWeapons()
    {
        foreach (WeaponScript weapon in allWeapons)
        {
            weapon.gameObject.SetActive(false);
        }
    }

    void OnGUI()
    {
       
        if (textDelay > 0f)
        {
            if (autoFire)
            {
                GUI.color = Color.yellow;
                // A copy of the shared skin style, so these settings stay off every later Label.
                GUIStyle Text = new GUIStyle(GUI.skin.GetStyle("Label"));
                Text.fontSize = 30;
                Text.alignment = TextAnchor.UpperCenter;
                GUI.Label(new Rect(Screen.width / 2 - 150, Screen.height / 3 - 25, 300, 50), "Auto fire on", Text);
            }
            else
            {
                GUI.color = Color.yellow;
                GUIStyle Text = new GUIStyle(GUI.skin.GetStyle("Label"));
                Text.fontSize = 30;
                Text.alignment = TextAnchor.UpperCenter;
                GUI.Label(new Rect(Screen.width / 2 - 150, Screen.height / 3 - 25, 300, 50), "Auto fire off", Text);

            }
        }

        // Each notice spans the full screen width: x is Screen.width / 2 minus half of
        // Screen.width, which is 0.
        if (shownowepinroom2 > 0f)
        {
            shownowepinroom2 -= 0.1f;
            GUI.color = Color.green;
            // The font size is set on the shared skin, so it goes back to 12 after the Box call
            // for every later box.
            GUI.skin.box.fontSize = 35 ;
            GUI.Box(new Rect(Screen.width / 2 - (Screen.width / 1f) / 2, 140, Screen.width / 1f, 50), "This Weapon Is Available Only At FULL Game !!!");
            GUI.skin.box.fontSize = 12;
        }
        if (shownowepinroom > 0f)
        {
            shownowepinroom -= 0.1f;
            GUI.color = Color.yellow;
            GUI.skin.box.fontSize = 38;
            GUI.Box(new Rect(Screen.width / 2 - (Screen.width / 1f) / 2, 150, Screen.width / 1f, 50), "This Weapon Is Disabled In This Room !!!");
            GUI.skin.box.fontSize = 12;
        }
    }
}
