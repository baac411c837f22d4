/*
 * Keeps a HUD grid of weapon slots and an ammo text in step with the player's WeaponManager. Awake
 * registers the static instance and finds the WeaponManager under the same root. Start then takes
 * the grid and text from RoomMultiplayerMenu.instance and builds the slots, so it relies on Awake
 * having run first. Grid slot k stands for allWeapons[k + 2], because the first two weapons get no
 * slot, and SetGunColor and FixedUpdate both highlight slots on that basis. Update rewrites the
 * ammo text each frame from the current weapon, and every method acts only when mode is Passive.
 */
using UnityEngine;
using UnityEngine.UI;

public class AmmoDisplay : MonoBehaviour {

  /// <summary>
  /// Parent whose children are the weapon slot cells; it is assigned in Start, so it is null before
  /// Start runs.
  /// </summary>
  GameObject weaponsAvailableGrid;
  public GameObject weaponSlotPrefab;

  public Text ammoText;

  // Use this for initialization
  void Start () {
    weaponsAvailableGrid = RoomMultiplayerMenu.instance.weaponsAvailableGrid;
    ammoText = RoomMultiplayerMenu.instance.ammoText;
    SetGuns();
  }
  public static AmmoDisplay instance;
  /// <summary>
  /// ListOfWeapons is just another name for AmmoDisplayMode.Passive, the only mode the methods here
  /// act on.
  /// </summary>
  public static class SwitchMode { public const AmmoDisplayMode ListOfWeapons = AmmoDisplayMode.Passive; }

  public AmmoDisplayMode mode;
  public GameObject CurrentVehicle;
  public GUISkin guiStyle;

  public void SetGuns () {
    if (mode == AmmoDisplayMode.Passive) {
      // destroy slots
      for (int i = 0; i < weaponsAvailableGrid.transform.childCount; i++) {
        // Destroy is deferred to the end of the frame, so childCount stays the same through this
        // loop and every old slot is reached.
        Destroy (weaponsAvailableGrid.transform.GetChild (i).gameObject);
      }
      foreach (var weapon in this.weaponManager.allWeapons) {
        // The first two weapons never get a slot, so slot k maps to allWeapons[k + 2].
        if (weapon == this.weaponManager.allWeapons[0] || weapon == weaponManager.allWeapons[1]) continue;
        var cell = Instantiate (weaponSlotPrefab, weaponsAvailableGrid.transform);

        // Icons are looked up by name; a weapon with no matching GameWeapons entry keeps the
        // prefab's default images.
        foreach (var wp in GameResources.instance.GameWeapons) {
          if (weapon.weaponName == wp.Name) {
            // Child 1 of a cell is the selection marker and child 0 is the weapon icon; only the
            // currently equipped weapon gets the selected marker here.
            if (weapon == this.weaponManager.allWeapons[this.weaponManager.index]) {
              cell.transform.GetChild (1).gameObject.GetComponent<Image> ().sprite = weaponSelectedSprite;
            }

            cell.transform.GetChild (0).gameObject.GetComponent<Image> ().sprite = wp.Icon;
          }
        }

      }
    }
  }

  int bulletsLeft;
  float clips;
  WeaponScript weaponscript;
  public WeaponManager weaponManager;
  WeaponScript currentWeapon;
  float color;
  private void Awake () {
    instance = this;
    // The search starts at the root object, so the WeaponManager can sit anywhere in the same
    // hierarchy as this HUD.
    weaponManager = gameObject.transform.root.GetComponentInChildren<WeaponManager> ();
  }
  /// <summary>
  /// i is a slot index from 0 to 5. Each branch first resets all slots to the same tint and the
  /// not-selected marker, then marks slot i as selected if the grid has that many children. Any
  /// other i leaves the grid unchanged.
  /// </summary>
  public void SetGunColor (int i) {
    if (mode == AmmoDisplayMode.Passive) {

      if (i == 0) {
        foreach (var a in weaponsAvailableGrid.transform) {
          ((Transform) a).GetComponent<Image> ().color = new Color32 (17, 17, 17, 101);
          ((Transform) a).GetChild (1).GetComponent<Image> ().sprite = weaponNotSelectedSprite;
        }
        // The count checks skip the highlight when the slot doesn't exist; for example, i = 3 with
        // three slots resets them all and highlights none.
        if (weaponsAvailableGrid.transform.childCount >= 1) {
          weaponsAvailableGrid.transform.GetChild (0).GetComponent<Image> ().color = new Color32 (17, 17, 17, 101);
          weaponsAvailableGrid.transform.GetChild (0).GetChild (1).GetComponent<Image> ().sprite = weaponSelectedSprite;
        }

      } else if (i == 1) {
        foreach (var a in weaponsAvailableGrid.transform) {
          ((Transform) a).GetComponent<Image> ().color = new Color32 (17, 17, 17, 101);
          ((Transform) a).GetChild (1).GetComponent<Image> ().sprite = weaponNotSelectedSprite;
        }
        if (weaponsAvailableGrid.transform.childCount > 1) {
          weaponsAvailableGrid.transform.GetChild (1).GetComponent<Image> ().color = new Color32 (17, 17, 17, 101);
          weaponsAvailableGrid.transform.GetChild (1).GetChild (1).GetComponent<Image> ().sprite = weaponSelectedSprite;
        }
      } else if (i == 2) {
        foreach (var a in weaponsAvailableGrid.transform) {
          ((Transform) a).GetComponent<Image> ().color = new Color32 (17, 17, 17, 101);
          ((Transform) a).GetChild (1).GetComponent<Image> ().sprite = weaponNotSelectedSprite;
        }
        if (weaponsAvailableGrid.transform.childCount > 2) {
          weaponsAvailableGrid.transform.GetChild (2).GetComponent<Image> ().color = new Color32 (17, 17, 17, 101);
          weaponsAvailableGrid.transform.GetChild (2).GetChild (1).GetComponent<Image> ().sprite = weaponSelectedSprite;
        }
      } else if (i == 3) {
        foreach (var a in weaponsAvailableGrid.transform) {
          ((Transform) a).GetComponent<Image> ().color = new Color32 (17, 17, 17, 101);
          ((Transform) a).GetChild (1).GetComponent<Image> ().sprite = weaponNotSelectedSprite;
        }
        if (weaponsAvailableGrid.transform.childCount > 3) {
          weaponsAvailableGrid.transform.GetChild (3).GetComponent<Image> ().color = new Color32 (17, 17, 17, 101);
          weaponsAvailableGrid.transform.GetChild (3).GetChild (1).GetComponent<Image> ().sprite = weaponSelectedSprite;
        }
      } else if (i == 4) {
        foreach (var a in weaponsAvailableGrid.transform) {
          ((Transform) a).GetComponent<Image> ().color = new Color32 (17, 17, 17, 101);
          ((Transform) a).GetChild (1).GetComponent<Image> ().sprite = weaponNotSelectedSprite;
        }
        if (weaponsAvailableGrid.transform.childCount > 4) {
          weaponsAvailableGrid.transform.GetChild (4).GetComponent<Image> ().color = new Color32 (17, 17, 17, 101);
          weaponsAvailableGrid.transform.GetChild (4).GetChild (1).GetComponent<Image> ().sprite = weaponSelectedSprite;
        }
      } else if (i == 5) {
        foreach (var a in weaponsAvailableGrid.transform) {
          ((Transform) a).GetComponent<Image> ().color = new Color32 (17, 17, 17, 101);
          ((Transform) a).GetChild (1).GetComponent<Image> ().sprite = weaponNotSelectedSprite;
        }
        if (weaponsAvailableGrid.transform.childCount > 5) {
          weaponsAvailableGrid.transform.GetChild (5).GetComponent<Image> ().color = new Color32 (17, 17, 17, 101);
          weaponsAvailableGrid.transform.GetChild (5).GetChild (1).GetComponent<Image> ().sprite = weaponSelectedSprite;
        }
      }
    }
  }
  public Sprite weaponSelectedSprite;
  public Sprite weaponNotSelectedSprite;
  void Update () {
    if (mode == AmmoDisplayMode.Passive) {
      // Unity's overloaded bool is false for a destroyed object, so the cached script is refreshed
      // when the weapon is gone or no longer active in the hierarchy.
      if (!weaponscript || !weaponscript.gameObject.activeInHierarchy) {
        weaponscript = weaponManager.allWeapons[weaponManager.index];
      }
      // Gun types not listed leave the previous text in place.
      switch (weaponscript.GunType) {
        case WeaponScript.gunType.KNIFE:
          ammoText.text = "∞";
          break;
        case WeaponScript.gunType.GRENADE_LAUNCHER:
          ammoText.text = weaponscript.grenadeLauncher.ammoCount.ToString ();
          break;
        case WeaponScript.gunType.MACHINE_GUN:
          // Shows bullets left, then clips; for example, 30 bullets and 4 clips give "30 | 4".
          ammoText.text = weaponscript.machineGun.bulletsLeft + " | " + weaponscript.machineGun.clips;
          break;
        case WeaponScript.gunType.SHOTGUN:
          ammoText.text = weaponscript.ShotGun.bulletsLeft + " | " + weaponscript.ShotGun.clips;
          break;
      }
    }
  }
  bool once;
  public bool display = true;
  void FixedUpdate () {

    // Slot highlighting here only runs while the room menu is not active and enabled.
    if (!RoomMultiplayerMenu.instance.isActiveAndEnabled) {

      if (mode == AmmoDisplayMode.Passive) {
        // Converts the weapon index to a slot index, so index 3 gives slot 1. Only slots 0 and 1
        // are handled; other indices leave the grid as it is.
        int i = weaponManager.index - 2;
        if (i == 0) {
          weaponsAvailableGrid.transform.GetChild (0).GetComponent<Image> ().color = new Color32 (17, 17, 17, 101);
          weaponsAvailableGrid.transform.GetChild (0).GetChild (1).GetComponent<Image> ().sprite = weaponSelectedSprite;
          if (weaponsAvailableGrid.transform.childCount > 1) {
            weaponsAvailableGrid.transform.GetChild (1).GetComponent<Image> ().color = new Color32 (17, 17, 17, 101);
            weaponsAvailableGrid.transform.GetChild (1).GetChild (1).GetComponent<Image> ().sprite = weaponNotSelectedSprite;
          }
        } else if (i == 1) {
          weaponsAvailableGrid.transform.GetChild (0).GetComponent<Image> ().color = new Color32 (17, 17, 17, 101);
          weaponsAvailableGrid.transform.GetChild (0).GetChild (1).GetComponent<Image> ().sprite = weaponNotSelectedSprite;

          weaponsAvailableGrid.transform.GetChild (1).GetComponent<Image> ().color = new Color32 (17, 17, 17, 101);
          weaponsAvailableGrid.transform.GetChild (1).GetChild (1).GetComponent<Image> ().sprite = weaponSelectedSprite;
        }
      }
    }
  }
}
