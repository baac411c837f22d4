// The game's weapons as GameResources.GameWeapons lists them, with the prefab WeaponManager
// instantiates for each.
using UnityEngine;

public static class Weapons
{
    /// <summary>Name, level required, and whether it is in the loadout from the start.</summary>
    public static readonly (string name, int level, bool onStart)[] List =
    {
        ("Knife", 1, true), ("Grenade", 1, true), ("Pistol", 1, true), ("AK47", 1, false),
        ("Shotgun", 2, false), ("Sniper", 4, false), ("ACR", 6, false), ("MPA1", 8, false),
    };

    /// <summary>Where a weapon sits in front of the camera.</summary>
    public static readonly Vector3 Offset = new Vector3(0.2f, -0.25f, 0.4f);

    static GameObject s_Bullet, s_Nade;

    public static void AddTo(GameResources g)
    {
        s_Bullet = Engine.BuildAsset(() => Bullet("Bullet", 0));
        s_Nade = Engine.BuildAsset(Nade);
        foreach (var w in List)
            g.GameWeapons.Add(new Weapon
            {
                Name = w.name, LevelRequired = w.level, AddOnStart = w.onStart, Icon = B.Sprite(w.name),
                Prefab = Engine.BuildAsset(() => Build(w.name)), OffsetFromCamera = Offset
            });
    }

    /// <summary>A bullet: the player's hurt enemies (34, a headshot 100), an enemy's hurt the player by aiDamage.</summary>
    public static GameObject Bullet(string name, int aiDamage)
    {
        GameObject go = B.Go(name);
        go.Add<Bullet>(b =>
        {
            b.aiDamage = 34;
            b.aiHeadshotDamage = 100;
            b.damageIfFiredByAI = aiDamage;
            b.impactHoles = false;
            b.HitSound = B.Clip("hit");
        });
        return go;
    }

    /// <summary>An enemy soldier's gun, in his right hand: its bullets hurt the player by 10.</summary>
    public static WeaponSync EnemyGun(Transform body)
    {
        GameObject gun = B.Go("Gun", body);
        gun.transform.localPosition = new Vector3(0.25f, 1.4f, 0.5f);
        Transform firePoint = B.Go("FirePoint", gun.transform).transform;
        firePoint.localPosition = new Vector3(0, 0, 0.3f);
        return gun.Add<WeaponSync>(w => { w.firePoint = firePoint; w.bullet = Bullet("EnemyBullet", 10); w.fireSound = B.Clip("enemyFire"); });
    }

    /// <summary>A thrown grenade: it explodes two seconds after it leaves the hand.</summary>
    static GameObject Nade()
    {
        GameObject explosion = B.Go("Explosion");
        explosion.Add<ExplosionDamage>(e => { e.explosionRadius = 5; e.explosionDamage = 100; });
        explosion.Add<ParticleSystem>();
        GameObject go = B.Go("ThrownGrenade");
        go.Add<SphereCollider>(c => c.radius = 0.1f);
        go.Add<Projectile>(p => { p.explosion = explosion; p.destroyDelay = 2f; });
        return go;
    }

    /// <summary>The weapon of that name as WeaponManager holds it: WeaponScript with its settings, its
    /// Animation and WeaponAnimation (SniperAnimation and SniperScope for the sniper), a model and a muzzle.</summary>
    public static GameObject Build(string name)
    {
        GameObject go = B.Go(name);
        GameObject model = B.Go("Model", go.transform);
        model.Add<MeshRenderer>();
        Transform muzzle = B.Go("Muzzle", go.transform).transform;
        muzzle.localPosition = new Vector3(0, 0, 0.6f);
        Animation anim = go.Add<Animation>();
        bool sniper = name == "Sniper";
        string[] clips = sniper
            ? new[] { "Idle", "Reload_1_3", "Reload_2_3", "Reload_3_3", "Fire", "TakeIn", "TakeOut", "Run" }
            : new[] { "Idle", "Reload", "Fire", "TakeIn", "TakeOut", "Run" };
        foreach (string c in clips) anim.AddClip(B.Anim(c, c.StartsWith("Reload") ? 1f : 0.3f), c);
        anim.clip = anim["Idle"].clip;

        WeaponScript w = go.Add<WeaponScript>(s => { s.weaponName = name; s.muzzle = muzzle; s.bullet = s_Bullet; s.fireSound = B.Clip(name + "Fire"); });
        if (sniper)
        {
            w.sniperAnimation = go.Add<SniperAnimation>();
            go.Add<SniperScope>(s => { s.scopeTexture = B.Texture("scope"); s.objectsToDeactivate = new[] { model }; });
        }
        else
            w.weaponAnimation = go.Add<WeaponAnimation>(a => a.m_isKnifeOrNade = name == "Knife" || name == "Grenade");

        switch (name)
        {
            case "Knife":
                w.GunType = WeaponScript.gunType.KNIFE;
                w.range = 2.5f;
                w.damage = 50;
                muzzle.localPosition = new Vector3(0, 0, 0.3f);
                return go;
            case "Grenade":
                w.GunType = WeaponScript.gunType.GRENADE_LAUNCHER;
                w.bullet = s_Nade;
                w.grenadeLauncher.ammoCount = w.grenadeLauncherDefaultAmmo = 3;
                return go;
            case "Shotgun":
                w.GunType = WeaponScript.gunType.SHOTGUN;
                w.ShotGun.bulletsLeft = w.ShotGun.bulletsPerClip = 8;
                w.ShotGun.clips = w.defaultShotgunClips = 24;
                w.fireRate = 0.8f;
                w.reloadTime = 2.5f;
                break;
            default:
                w.GunType = WeaponScript.gunType.MACHINE_GUN;
                int perClip = name == "Pistol" ? 12 : name == "Sniper" ? 5 : name == "MPA1" ? 25 : 30;
                w.machineGun.bulletsLeft = w.machineGun.bulletsPerClip = perClip;
                w.machineGun.clips = w.machineGun.machineGunDefaultClips = perClip * 3;
                w.fireRate = name == "Pistol" ? 0.25f : name == "Sniper" ? 1.2f : name == "MPA1" ? 0.07f : 0.1f;
                w.reloadTime = name == "Pistol" ? 1.5f : name == "Sniper" ? 3f : 2f;
                break;
        }
        go.Add<SingleplayerAimPosition>(a => a.AimPosition = new Vector3(0, -0.15f, 0.3f));
        return go;
    }
}
