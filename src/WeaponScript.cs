using System;
using UnityEngine;

/// <summary>
/// A carried weapon: its kind, its ammo and its firing, reloading and aiming state, which the
/// input, animation, HUD and shop scripts read and set.
/// </summary>
public class WeaponScript : MonoBehaviour
{
    /// <summary>
    /// MACHINEGUN is another name for MACHINE_GUN.
    /// </summary>
    public enum gunType
    {
        MACHINE_GUN,
        SHOTGUN,
        GRENADE_LAUNCHER,
        KNIFE,
        MACHINEGUN = MACHINE_GUN
    }

    /// <summary>
    /// Ammo of a machine gun: the bullets in the clip and the reserve, counted in bullets.
    /// </summary>
    [Serializable]
    public class MachineGunSettings
    {
        public int bulletsLeft;
        public int clips;
        public int bulletsPerClip;
        public int machineGunDefaultClips;
    }

    /// <summary>
    /// Ammo of a shotgun: the shells loaded and the reserve.
    /// </summary>
    [Serializable]
    public class ShotGunSettings
    {
        public int bulletsLeft;
        public int clips;
        public int bulletsPerClip;
    }

    /// <summary>
    /// Grenades left.
    /// </summary>
    [Serializable]
    public class GrenadeLauncherSettings
    {
        public int ammoCount;
    }

    /// <summary>
    /// Where the weapon sits while aimed.
    /// </summary>
    [Serializable]
    public class AimSettings
    {
        public Vector3 aimPosition;
    }

    public gunType GunType;
    public string weaponName;

    public MachineGunSettings machineGun = new MachineGunSettings();
    public ShotGunSettings ShotGun = new ShotGunSettings();
    public GrenadeLauncherSettings grenadeLauncher = new GrenadeLauncherSettings();
    public AimSettings Aim = new AimSettings();
    public int defaultShotgunClips;
    public int grenadeLauncherDefaultAmmo;

    public WeaponAnimation weaponAnimation;
    public SniperAnimation sniperAnimation;

    [Header("State")]
    public bool aimed;
    public bool canFire;
    public bool fire;
    public bool autoFire;
    public bool isReload;
    public bool isStabbingOrThrowingNade;
    public bool noBullets;
    public bool reset;
    public bool firedNadeOnce;

    /// <summary>
    /// Fills the clip and the reserve back to their defaults.
    /// </summary>
    public void RefillAmmo()
    {
        throw new NotImplementedException("issue 6");
    }

    /// <summary>
    /// Sent by WeaponManager when this weapon is taken out.
    /// </summary>
    void selectWeapon()
    {
        throw new NotImplementedException("issue 6");
    }

    /// <summary>
    /// Sent by WeaponManager when this weapon is put away.
    /// </summary>
    void deselectWeapon()
    {
        throw new NotImplementedException("issue 6");
    }
}
