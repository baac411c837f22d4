using System;
using System.Collections;
using ControlFreak2;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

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
        /// <summary>
        /// Pellets a shell fires, spread up to this many degrees off the muzzle's aim.
        /// </summary>
        public int pellets = 6;
        public float spread = 3f;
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
    /// A gun's Bullet prefab, fired from the muzzle; the grenade's is the Projectile it throws.
    /// </summary>
    [Header("Firing")]
    public GameObject bullet;
    public Transform muzzle;
    /// <summary>
    /// Seconds between two shots.
    /// </summary>
    public float fireRate = 0.1f;
    public float reloadTime = 2f;
    /// <summary>
    /// The knife's reach and the damage of its stab.
    /// </summary>
    public float range = 2f;
    public int damage = 50;
    /// <summary>
    /// The speed a grenade leaves the hand with.
    /// </summary>
    public float throwSpeed = 15f;
    public AudioClip fireSound;
    public AudioClip reloadSound;

    float nextFire;
    Vector3 hipPosition;
    WeaponManager manager;

    WeaponManager Manager
    {
        get
        {
            if (!manager)
                manager = GetComponentInParent<WeaponManager>();
            return manager;
        }
    }

    void Start()
    {
        hipPosition = transform.localPosition;
    }

    void OnDisable()
    {
        // A reload cut short by putting the weapon away leaves the magazine as it was.
        isReload = false;
        fire = false;
    }

    /// <summary>
    /// Only the weapon in hand runs this; the knife and the grenade are taken out by the gun in
    /// hand and act through Stab and Throw.
    /// </summary>
    void Update()
    {
        fire = false;
        if (GunType == gunType.KNIFE || GunType == gunType.GRENADE_LAUNCHER || !Manager || Time.timeScale < 0.01f)
            return;
        if (SinglePlayerGameManager.Instance && SinglePlayerGameManager.Instance.grenadeCountText)
            SinglePlayerGameManager.Instance.grenadeCountText.text = Manager.allWeapons[1].grenadeLauncher.ammoCount.ToString();
        noBullets = Loaded() == 0;
        if (isReload)
            return;

        if (!Manager.UsingKnifeOrNade && Manager.canSwitch)
        {
            // F is the pick-up key while a weapon item is offered.
            WeaponPickUp pickUp = transform.root.GetComponent<WeaponPickUp>();
            if (CF2Input.GetKeyDown(KeyCode.F) && !(pickUp && pickUp.WeaponToPick))
            {
                Manager.StartCoroutine(UseKnifeOrNade(Manager.allWeapons[0], Manager.showKnifeTime));
                return;
            }
            if (CF2Input.GetKeyDown(KeyCode.G) && Manager.allWeapons[1].grenadeLauncher.ammoCount > 0)
            {
                Manager.StartCoroutine(UseKnifeOrNade(Manager.allWeapons[1], Manager.showNadeTime));
                return;
            }
        }

        if (CF2Input.GetKeyDown(KeyCode.Mouse1) && (canFire || aimed))
            SetAimed(!aimed);

        if (CF2Input.GetKeyDown(KeyCode.R) && Loaded() < PerClip() && Reserve() > 0)
        {
            StartCoroutine(Reload());
            return;
        }

        bool trigger = autoFire ? CF2Input.GetKey(KeyCode.Mouse0) : CF2Input.GetKeyDown(KeyCode.Mouse0);
        if (trigger && canFire && Time.time >= nextFire && Loaded() > 0)
            Shoot();
        // An empty magazine reloads by itself while there is ammo in reserve.
        if (Loaded() == 0 && Reserve() > 0)
            StartCoroutine(Reload());
    }

    int Loaded()
    {
        return GunType == gunType.SHOTGUN ? ShotGun.bulletsLeft : machineGun.bulletsLeft;
    }

    int Reserve()
    {
        return GunType == gunType.SHOTGUN ? ShotGun.clips : machineGun.clips;
    }

    int PerClip()
    {
        return GunType == gunType.SHOTGUN ? ShotGun.bulletsPerClip : machineGun.bulletsPerClip;
    }

    void SetAimed(bool value)
    {
        aimed = value;
        transform.localPosition = aimed ? Aim.aimPosition : hipPosition;
    }

    void Shoot()
    {
        nextFire = Time.time + fireRate;
        fire = true;
        Quaternion aim = ViewAim();
        if (GunType == gunType.SHOTGUN)
        {
            ShotGun.bulletsLeft--;
            for (int i = 0; i < ShotGun.pellets; i++)
                SpawnBullet(aim * Quaternion.Euler(Random.Range(-ShotGun.spread, ShotGun.spread), Random.Range(-ShotGun.spread, ShotGun.spread), 0));
        }
        else
        {
            machineGun.bulletsLeft--;
            SpawnBullet(aim);
        }
        PlayFire();
    }

    /// <summary>
    /// The player's camera, which the weapon hangs under.
    /// </summary>
    Transform View()
    {
        Camera view = GetComponentInParent<Camera>();
        return view ? view.transform : muzzle;
    }

    /// <summary>
    /// From the muzzle toward what the camera looks at: bullets and grenades leave along it.
    /// </summary>
    Quaternion ViewAim()
    {
        return Quaternion.LookRotation(ViewHit(1000f, out RaycastHit hit) ? hit.point - muzzle.position : View().forward);
    }

    bool ViewHit(float distance, out RaycastHit hit)
    {
        Transform view = View();
        return Physics.Raycast(view.position, view.forward, out hit, distance);
    }

    void SpawnBullet(Quaternion rotation)
    {
        Bullet b = Instantiate(bullet, muzzle.position, rotation).GetComponent<Bullet>();
        b.doDamage = true;
        b.firedByAi = false;
        b.shooter = transform.root.gameObject;
    }

    void PlayFire()
    {
        if (weaponAnimation)
            weaponAnimation.Fire();
        else if (sniperAnimation)
            sniperAnimation.Fire();
        if (fireSound && Audio.instance)
            Audio.instance.PlaySound(fireSound, 1f, transform.position);
    }

    IEnumerator Reload()
    {
        isReload = true;
        SetAimed(false);
        if (weaponAnimation)
            weaponAnimation.Reloading(reloadTime);
        else if (sniperAnimation)
            sniperAnimation.Reloading(reloadTime);
        if (reloadSound && Audio.instance)
            Audio.instance.PlaySound(reloadSound, 1f, transform.position);
        Image sprite = SinglePlayerGameManager.Instance ? SinglePlayerGameManager.Instance.ReloadingSprite : null;
        if (sprite)
            sprite.gameObject.SetActive(true);
        yield return new WaitForSeconds(reloadTime);
        // The reserve is counted in bullets: the magazine takes what it lacks, as far as the
        // reserve goes.
        if (GunType == gunType.SHOTGUN)
        {
            int take = Mathf.Min(ShotGun.bulletsPerClip - ShotGun.bulletsLeft, ShotGun.clips);
            ShotGun.bulletsLeft += take;
            ShotGun.clips -= take;
        }
        else
        {
            int take = Mathf.Min(machineGun.bulletsPerClip - machineGun.bulletsLeft, machineGun.clips);
            machineGun.bulletsLeft += take;
            machineGun.clips -= take;
        }
        if (sprite)
            sprite.gameObject.SetActive(false);
        isReload = false;
    }

    /// <summary>
    /// Runs on the WeaponManager: puts this gun away, shows the knife or the grenade while it stabs
    /// or throws, then takes this gun out again.
    /// </summary>
    IEnumerator UseKnifeOrNade(WeaponScript tool, float showTime)
    {
        WeaponManager wm = Manager;
        wm.UsingKnifeOrNade = true;
        wm.canSwitch = false;
        SetAimed(false);
        if (weaponAnimation)
            weaponAnimation.takeOut();
        else if (sniperAnimation)
            sniperAnimation.takeOut();
        gameObject.SetActive(false);
        tool.gameObject.SetActive(true);
        tool.isStabbingOrThrowingNade = true;
        if (tool.GunType == gunType.KNIFE)
            tool.Stab();
        else
            tool.Throw();
        yield return new WaitForSeconds(showTime);
        tool.isStabbingOrThrowingNade = false;
        // Left alone when another weapon was taken out meanwhile.
        if (tool && tool.gameObject.activeSelf)
        {
            tool.gameObject.SetActive(false);
            if (this && wm.allWeapons.Contains(this))
            {
                gameObject.SetActive(true);
                SendMessage("selectWeapon");
            }
        }
        wm.canSwitch = true;
        wm.UsingKnifeOrNade = false;
    }

    /// <summary>
    /// The knife hurts what the player looks at within range.
    /// </summary>
    void Stab()
    {
        PlayFire();
        RaycastHit hit;
        if (!ViewHit(range, out hit))
            return;
        AI ai = hit.transform.root.GetComponent<AI>();
        if (ai)
        {
            if (ai.health <= 0)
                return;
            // Rewards as for a grenade: the kill pays KillReward, a wound pays its damage.
            if (ai.health - damage <= 0)
            {
                ai.ApplyDamage(damage);
                SinglePlayerGameManager.Instance.upgradePoints += ai.KillReward;
            }
            else
            {
                ai.ApplyDamage(damage);
                ai.React();
                SinglePlayerGameManager.Instance._upgradePoints += damage;
            }
        }
        else
            hit.transform.SendMessageUpwards("ApplyDamage", damage, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Throws one grenade: a Projectile that explodes by itself.
    /// </summary>
    void Throw()
    {
        PlayFire();
        grenadeLauncher.ammoCount--;
        firedNadeOnce = true;
        Quaternion aim = ViewAim();
        GameObject nade = Instantiate(bullet, muzzle.position, aim);
        nade.GetComponent<Rigidbody>().velocity = aim * Vector3.forward * throwSpeed;
        nade.GetComponent<Projectile>().isRemote = false;
    }

    /// <summary>
    /// Fills the clip and the reserve back to their defaults.
    /// </summary>
    public void RefillAmmo()
    {
        switch (GunType)
        {
            case gunType.MACHINE_GUN:
                machineGun.bulletsLeft = machineGun.bulletsPerClip;
                machineGun.clips = machineGun.machineGunDefaultClips;
                break;
            case gunType.SHOTGUN:
                ShotGun.bulletsLeft = ShotGun.bulletsPerClip;
                ShotGun.clips = defaultShotgunClips;
                break;
            case gunType.GRENADE_LAUNCHER:
                grenadeLauncher.ammoCount = grenadeLauncherDefaultAmmo;
                break;
        }
        noBullets = false;
    }

    /// <summary>
    /// Sent by WeaponManager when this weapon is taken out. A weapon marked reset comes out with
    /// its default ammo.
    /// </summary>
    void selectWeapon()
    {
        if (reset)
        {
            RefillAmmo();
            reset = false;
        }
        aimed = false;
        isReload = false;
        if (weaponAnimation)
            weaponAnimation.takeIn();
        else if (sniperAnimation)
            sniperAnimation.takeIn();
    }

    /// <summary>
    /// Sent by WeaponManager when this weapon is put away.
    /// </summary>
    void deselectWeapon()
    {
        StopAllCoroutines();
        SetAimed(false);
        isReload = false;
        if (weaponAnimation)
            weaponAnimation.takeOut();
        else if (sniperAnimation)
            sniperAnimation.takeOut();
    }
}
