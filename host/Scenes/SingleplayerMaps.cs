// The host's builder of the single-player maps (SpEmpire, SpCity) and their prefabs: the player, the
// weapons, the enemies.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class SingleplayerMaps
{
    public static void Register()
    {
        Engine.RegisterPrefab("SpPlayer", Player);
        Engine.RegisterPrefab("SpZombie", () => Enemy("SpZombie", false));
        Engine.RegisterPrefab("SpSoldier", () => Enemy("SpSoldier", true));
        Engine.RegisterScene("SpEmpire", () => Map("SpCity", -1));
        Engine.RegisterScene("SpCity", () => Map("", 1));
    }

    /// <summary>A map; side puts the ladder, the weapon item and the shops on one side or the other.</summary>
    static void Map(string nextMap, int side)
    {
        B.EventSystem();
        B.Go("MenuButtonHandler").Add<MenuButtonHandler>();
        B.Go("Audio").Add<Audio>();
        Solid("Ground", new Vector3(0, -0.5f, 0), new Vector3(200, 1, 200));
        Solid("WallNorth", new Vector3(0, 2, 40), new Vector3(80, 4, 1));
        Solid("WallSouth", new Vector3(0, 2, -40), new Vector3(80, 4, 1));
        Solid("WallEast", new Vector3(40, 2, 0), new Vector3(1, 4, 80));
        Solid("WallWest", new Vector3(-40, 2, 0), new Vector3(1, 4, 80));
        Ladder(new Vector3(8 * side, 0, 14));
        WeaponItem("Shotgun").transform.position = new Vector3(-6 * side, 0.1f, 2);
        // The first map also holds a gun the player starts with, so that its ammo can be picked up.
        if (side < 0) WeaponItem("AK47").transform.position = new Vector3(0, 0.1f, -6);

        GameObject roomCamera = B.Go("RoomCamera");
        roomCamera.transform.position = new Vector3(0, 20, -30);
        Camera roomCam = roomCamera.Add<Camera>(c => c.enabled = false);
        AudioListener roomAL = roomCamera.Add<AudioListener>(l => l.enabled = false);

        Transform c = B.Canvas("Canvas").transform;
        // The pause menu comes before the game manager, so that the Tab press that opens it is not
        // also read by its own Update in that frame.
        GameObject pause = B.Ui("Pause", c);
        B.Text(pause.transform, "Title", "Paused");
        tabmenusp tab = pause.Add<tabmenusp>();
        B.UiButton(pause.transform, "Continue", "Continue", tab.Continue);
        B.UiButton(pause.transform, "Disconnect", "Disconnect", tab.DisConn);
        GameObject settings = B.Ui("Settings", c, false);
        B.Text(settings.transform, "Title", "Settings");

        Transform hud = B.Ui("HUD", c).transform;
        GameObject grid = B.Ui("Weapons", hud);
        Text ammo = B.Text(hud, "Ammo");
        Text grenades = B.Text(hud, "Grenades");
        GameObject rankUp = B.Text(hud, "RankUp", "Rank up!", false).gameObject;

        RoomMultiplayerMenu room = B.Go("RoomMultiplayerMenu").Add<RoomMultiplayerMenu>(r =>
        {
            r.enabled = false;
            r.weaponsAvailableGrid = grid;
            r.ammoText = ammo;
            r.roomCamera = roomCamera;
            r.rankUpText = rankUp;
        });
        // The settings panel's quality and sensitivity, which Settings reaches through IngameInterface in a game.
        B.Go("IngameInterface").Add<IngameInterface>(i =>
        {
            i.nadeCount = grenades;
            i.QualityLevel = B.Text(settings.transform, "Quality");
            i.Sensitivity = B.Slider(settings.transform, "Sensitivity", 0.1f, 10f, 2f);
        });

        GameObject findObject = B.Ui("FindObject", hud, false);
        B.Text(findObject.transform, "Title", "Find Object");
        B.Text(findObject.transform, "Description");
        Text remaining = B.Text(findObject.transform, "Remaining");
        GameObject zombie = Resources.Load<GameObject>("SpZombie"), soldier = Resources.Load<GameObject>("SpSoldier");
        Transform[] aiSpawns = Points("AiSpawns", new Vector3(0, 0, 30), new Vector3(25, 0, 25), new Vector3(-25, 0, 25), new Vector3(0, 0, -30));
        B.Go("AiSpawner").Add<AiSpawner>(a =>
        {
            a.findObjectModeUI = findObject;
            a.objectsRemainingText = remaining;
            a.waveText = B.Text(hud, "Wave", "", false);
            a.waveMessageText = B.Text(hud, "WaveMessage", "", false);
            a.spawnPoints = aiSpawns;
            a.zombies = new[] { zombie };
            a.humans = new[] { soldier };
            a.zombieWaves = new List<Wave> { Wave("Wave 1: the dead walk", zombie, 2), Wave("Wave 2: they keep coming", zombie, 3) };
            a.humanWaves = new List<Wave> { Wave("Wave 1: a patrol is coming", soldier, 2), Wave("Wave 2: the squad is here", soldier, 3) };
        });

        GameObject manager = B.Go("GameManager");
        SinglePlayerGameManager gm = manager.Add<SinglePlayerGameManager>(m =>
        {
            m.firstMapName = "SpEmpire";
            m.nextMap = nextMap;
            m.roomCam = roomCam;
            m.roomAL = roomAL;
            m.settingsMenu = settings;
            m.weaponsAvailableGrid = grid;
            m.ammoText = ammo;
            m.grenadeCountText = grenades;
            m.hpText = B.Text(hud, "HP");
            m.upgradePointsText = B.Text(hud, "Money");
            m.expForKillText = B.Text(hud, "MoneyGain", "", false);
            m.killingSpreeText = B.Text(hud, "KillStreak", "", false);
            m.interactionText = B.Text(hud, "Interaction", "", false);
            m.timeText = B.Text(hud, "Time", "", false).gameObject;
            m.healthRegenCountdown = B.Text(hud, "Regen", "", false).gameObject;
            m.healthRegenCountdown.Add<Timer>(t => t.timeToStartAt = 5);
            m.VehicleCrosshair = B.Image(hud, "VehicleCrosshair");
            m.VehicleCrosshair.enabled = false;
            m.ReloadingSprite = B.Image(hud, "Reloading", false);
            m.ReloadingSprite.gameObject.Add<ReloadingSpriteBehaviour>();
            m.winSound = B.Clip("win");
            m.looseSound = B.Clip("lose");
            m.collectibleObjects = new[] { Engine.BuildAsset(Collectible) };
            m.collectibleObjectsSpawnPoints = Points("CollectibleSpawns", new Vector3(5, 0.3f, 15), new Vector3(-5, 0.3f, 15),
                new Vector3(15, 0.3f, -10), new Vector3(-15, 0.3f, -10));
        });

        Shops(c, gm, room, side);
        WinScreen(c, gm);

        B.Go("PlayerSpawn").Add<SingleplayerPlayerSpawner>(s => s.m_prefab = Resources.Load<GameObject>("SpPlayer"))
            .transform.position = new Vector3(0, 0.1f, 0);
    }

    static GameObject Solid(string name, Vector3 position, Vector3 size)
    {
        GameObject go = B.Go(name);
        go.transform.position = position;
        go.Add<BoxCollider>(b => b.size = size);
        go.Add<MeshRenderer>();
        return go;
    }

    static Transform[] Points(string name, params Vector3[] positions)
    {
        Transform parent = B.Go(name).transform;
        Transform[] points = new Transform[positions.Length];
        for (int i = 0; i < positions.Length; i++)
        {
            points[i] = B.Go("Point" + (i + 1), parent).transform;
            points[i].localPosition = positions[i];
        }
        return points;
    }

    /// <summary>A ladder 8 high facing -Z: its body, and in front of it the trigger that latches the player.</summary>
    static void Ladder(Vector3 position)
    {
        GameObject ladder = Solid("Ladder", position, new Vector3(1.2f, 8, 0.3f));
        ladder.GetComponent<BoxCollider>().center = new Vector3(0, 4, 0);
        GameObject climb = B.Go("Climb", ladder.transform);
        climb.Add<BoxCollider>(b => { b.isTrigger = true; b.center = new Vector3(0, 4, -0.3f); b.size = new Vector3(1.2f, 8, 0.3f); });
        Transform bottom = B.Go("Bottom", ladder.transform).transform, top = B.Go("Top", ladder.transform).transform;
        top.localPosition = new Vector3(0, 8, 0);
        climb.Add<global::Ladder>(l => { l.ladderBottom = bottom.gameObject; l.ladderTop = top.gameObject; });
    }

    /// <summary>A weapon lying in the map, named as the weapon it gives; its trigger offers it to the player.</summary>
    static GameObject WeaponItem(string name)
    {
        GameObject go = B.Go(name);
        go.Add<Rigidbody>(r => r.drag = 2);
        go.Add<BoxCollider>(b => b.size = new Vector3(0.8f, 0.2f, 0.3f));
        go.Add<BoxCollider>(b => { b.isTrigger = true; b.size = new Vector3(1.2f, 1.2f, 1.2f); });
        go.Add<MeshRenderer>();
        go.Add<global::WeaponItem>();
        return go;
    }

    /// <summary>An object to find; its sound plays when it is picked up.</summary>
    public static GameObject Collectible()
    {
        GameObject go = B.Go("Collectible");
        go.tag = "PickUpObject";
        go.Add<BoxCollider>(b => b.size = new Vector3(0.5f, 0.5f, 0.5f));
        go.Add<MeshRenderer>();
        go.Add<AudioSource>(a => { a.clip = B.Clip("pickup"); a.playOnAwake = false; });
        return go;
    }

    /// <summary>The two shops in the map and their menus; there are none when the player is the zombie.</summary>
    static void Shops(Transform canvas, SinglePlayerGameManager gm, RoomMultiplayerMenu room, int side)
    {
        GameObject hpShop = Solid("HealthShop", new Vector3(12 * side, 1, 0), new Vector3(2, 2, 2));
        hpShop.tag = "BuyHealthAndAmmoObject";
        GameObject gunShop = Solid("GunShop", new Vector3(-12 * side, 1, 0), new Vector3(2, 2, 2));
        gunShop.tag = "BuyGunObject";

        MultiplayerBuyAmmoAndHp shop = hpShop.Add<MultiplayerBuyAmmoAndHp>(s =>
        {
            s.m_costOfHp = 500;
            s.m_costOfAmmo = 300;
            s.m_costOfNades = 400;
            s.m_buySound = B.Clip("buy");
        });
        gunShop.Add<MultiplayerBuyGunMenu>(s => s.m_buySound = B.Clip("buy"));
        room.buyMenu = gm.buyMenu = BuyMenu(canvas, shop);
        room.buyGunMenu = gm.buyGunMenu = BuyGunMenu(canvas, 4, 1000, 1500, 2000, 2500);
        hpShop.Add<GameObjectModeBasedEnabler>();
        gunShop.Add<GameObjectModeBasedEnabler>();
    }

    /// <summary>
    /// The hp and ammo shop's menu (RoomMultiplayerMenu.buyMenu), laid out as the shop reads it: child
    /// 0/0 holds the rows, each row's child 1 its price.
    /// </summary>
    public static GameObject BuyMenu(Transform canvas, MultiplayerBuyAmmoAndHp shop)
    {
        GameObject menu = B.Ui("BuyMenu", canvas, false);
        Transform items = B.Ui("Items", B.Ui("Panel", menu.transform).transform).transform;
        Func<string, string, Action, Text> row = (name, label, buy) =>
        {
            Transform r = B.Ui(name, items).transform;
            B.Text(r, "Label", label);
            Text price = B.Text(r, "Price");
            B.UiButton(r, "Buy", "Buy", buy);
            return price;
        };
        row("Health", "Full health", shop.BuyHp);
        row("Ammo", "Full ammo", shop.BuyAmmo);
        shop.nadePriceText = row("Grenades", "Grenades", shop.BuyNades).gameObject;
        return menu;
    }

    /// <summary>The gun shop's menu: a slot for each weapon from the first one on, at its price, locked below its level.</summary>
    public static GameObject BuyGunMenu(Transform canvas, int first, params int[] prices)
    {
        GameObject menu = B.Ui("BuyGunMenu", canvas, false);
        for (int i = 0; i < prices.Length; i++)
        {
            int id = first + i, price = prices[i];
            GameObject slot = B.Ui(Weapons.List[id].name, menu.transform);
            slot.Add<Image>();
            slot.Add<LevelRequirement>(l => l.Level = Weapons.List[id].level);
            slot.Add<WeaponSlot>(w =>
            {
                w.WeaponId = id;
                w.price = price;
                w.priceText = B.Text(slot.transform, "Price");
                w.Ico = B.Image(slot.transform, "Icon");
                w.Lock = B.Image(slot.transform, "Lock").gameObject;
                w.selected = B.Sprite("slotSelected");
                w.unselected = B.Sprite("slotUnselected");
                w.locked = B.Sprite("slotLocked");
            });
        }
        return menu;
    }

    /// <summary>The end-of-game screen: win or lose, kills, best time, and where to go next.</summary>
    static void WinScreen(Transform canvas, SinglePlayerGameManager gm)
    {
        GameObject screen = B.Ui("WinScreen", canvas);
        SingleplayerWinScreen win = screen.Add<SingleplayerWinScreen>(w =>
        {
            Transform t = screen.transform;
            w.winIcon = B.Text(t, "Won", "You won!").gameObject;
            w.looseIcon = B.Text(t, "Lost", "You lost!").gameObject;
            w.killsText = B.Text(t, "Kills").gameObject;
            w.bestTimeText = B.Text(t, "BestTime").gameObject;
        });
        gm.winScreen = screen;
        gm.unlockedMessage = B.Text(screen.transform, "Unlocked", "", false);
        gm.buttonContinue = B.Button(screen.transform, "Continue", ButtonAction.ContinueToNextMap, "Continue").gameObject;
        gm.buttonRestart = B.UiButton(screen.transform, "Restart", "Restart", gm.Restart).gameObject;
        gm.buttonExit = B.UiButton(screen.transform, "Exit", "Exit", win.DisConn).gameObject;
    }

    /// <summary>A wave of count enemies of the prefab, announced by the message.</summary>
    public static Wave Wave(string msg, GameObject prefab, int count)
    {
        return new Wave(msg, new List<WaveAi> { new WaveAi(prefab, count) }, B.Clip("wave"), new List<Transform>());
    }

    // ---- the enemies --------------------------------------------------------------------------------
    /// <summary>
    /// A zombie, or a soldier with a gun: AI with the clips it asks for (Walk, Run, Attack, React, and
    /// Reload for the gun), NavMeshAgent, Animation, a body collider with a "Head" above it, the body
    /// parts that randomTexture dresses, a PhotonView (randomTexture asks it who owns the enemy), and
    /// the ragdoll it turns into.
    /// </summary>
    static GameObject Enemy(string name, bool soldier)
    {
        GameObject go = B.Go(name);
        go.Add<PhotonView>();
        // The box reaches a little below the feet, so that AI's line of sight from its feet leaves it.
        go.Add<BoxCollider>(b => { b.center = new Vector3(0, 0.85f, 0); b.size = new Vector3(0.6f, 1.8f, 0.6f); });
        GameObject head = B.Go("Head", go.transform);
        head.transform.localPosition = new Vector3(0, 1.95f, 0);
        head.Add<BoxCollider>(b => b.size = Vector3.one * 0.4f);
        go.Add<randomTexture>(r => Dress(go));

        Animation anim = go.Add<Animation>();
        Func<string, float, WrapMode, AnimationClip> clip = (n, length, wrap) =>
        {
            AnimationClip c = B.Anim(n, length, wrap);
            anim.AddClip(c, n);
            return c;
        };
        List<Clip> clips = new List<Clip>
        {
            new Clip { name = "Run", animationClip = clip("Run", 0.8f, WrapMode.Loop), wrapMode = WrapMode.Loop },
            new Clip { name = "React", animationClip = clip("React", 0.5f, WrapMode.Once), wrapMode = WrapMode.Once },
        };
        if (soldier)
            clips.Add(new Clip { name = "Reload", animationClip = clip("Reload", 1f, WrapMode.Once), wrapMode = WrapMode.Once });
        WalkClip walk = new WalkClip { name = "Walk", animationClip = clip("Walk", 1f, WrapMode.Loop), wrapMode = WrapMode.Loop, walkSpeed = 1.5f };
        AttackClip attack = new AttackClip { name = "Attack", animationClip = clip("Attack", 1f, WrapMode.Once), wrapMode = WrapMode.Once, secondsToDoAttack = 0.4f };

        go.Add<AI>(ai =>
        {
            ai.clips = clips.ToArray();
            ai.walkClips = new[] { walk };
            ai.attackClips = new[] { attack };
            ai.health = 100;
            ai.damage = 15;
            ai.AggroRadius = soldier ? 25 : 20;
            ai.distanceToNextPatrolPoint = 8;
            ai.run = true;
            ai.runSpeed = 4.5f;
            ai.distanceToWalk = 4;
            ai.soundVolume = 1;
            ai.aggroSounds = new[] { B.Clip(name + "Aggro") };
            ai.attackSounds = new[] { B.Clip(name + "Attack") };
            ai.hitReactSound = B.Clip(name + "Hit");
            ai.usesGuns = soldier;
            ai.ragdoll = Ragdoll(name + "Ragdoll", Dress);
        });
        go.GetComponent<UnityEngine.AI.NavMeshAgent>().speed = 1.5f;
        go.GetComponent<UnityEngine.AI.NavMeshAgent>().angularSpeed = 360;
        go.GetComponent<UnityEngine.AI.NavMeshAgent>().stoppingDistance = soldier ? 10 : 1.5f;
        if (soldier) Weapons.EnemyGun(go.transform);
        return go;
    }

    /// <summary>The body parts and looks that randomTexture picks from; a ragdoll wears the look its enemy had.</summary>
    static void Dress(GameObject go)
    {
        SkinnedMeshRenderer[] m = BodyParts(go);
        randomTexture r = go.GetComponent<randomTexture>() ?? go.Add<randomTexture>(t => t.isRagdoll = true);
        r.headMesh = m[0]; r.bodyMesh = m[1]; r.hand01Mesh = m[2]; r.hand02Mesh = m[3]; r.leg01Mesh = m[4]; r.leg02Mesh = m[5];
        r.possibleTextures = Looks();
    }

    /// <summary>An enemy's six body parts, as randomTexture and ZombieRagdollTexturizer dress them: head, body, hands, legs.</summary>
    public static SkinnedMeshRenderer[] BodyParts(GameObject go)
    {
        string[] names = { "HeadMesh", "BodyMesh", "Hand01", "Hand02", "Leg01", "Leg02" };
        Vector3[] at = { new Vector3(0, 1.95f, 0), new Vector3(0, 1.2f, 0), new Vector3(-0.4f, 1.2f, 0), new Vector3(0.4f, 1.2f, 0), new Vector3(-0.15f, 0.45f, 0), new Vector3(0.15f, 0.45f, 0) };
        SkinnedMeshRenderer[] parts = new SkinnedMeshRenderer[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            GameObject p = B.Go(names[i], go.transform);
            p.transform.localPosition = at[i];
            parts[i] = p.Add<SkinnedMeshRenderer>();
        }
        return parts;
    }

    /// <summary>The two looks an enemy is dressed in.</summary>
    public static TextureGroup[] Looks()
    {
        TextureGroup[] looks = new TextureGroup[2];
        for (int i = 0; i < looks.Length; i++)
            looks[i] = new TextureGroup { head = B.Texture("head" + i), body = B.Texture("body" + i), hands = B.Texture("hands" + i), legs = B.Texture("legs" + i) };
        return looks;
    }

    // ---- the player ---------------------------------------------------------------------------------
    /// <summary>The single-player player: the common parts, with health that ends the game and the
    /// interaction with shops and pick-ups.</summary>
    static GameObject Player()
    {
        GameObject root = PlayerParts("Player");
        root.Add<SinglePlayerDamage>(d =>
        {
            d.guiSKin = new GUISkin();
            d.ragdoll = Ragdoll("PlayerRagdoll", null);
            d.bloodyScreen = B.Texture("bloodyScreen");
            d.hitMarkTexture = B.Texture("hitMark");
            d.regenAfterSecondsIfZombie = 5;
        });
        root.transform.Find("MainCamera").gameObject.Add<SingleplayerInteractor>();
        return root;
    }

    /// <summary>
    /// The parts every player body shares, to be reused by other player prefabs: the root (tagged
    /// Player) with its CharacterController, FPScontroller, FPSinput, LadderPlayer, WeaponPickUp and
    /// AmmoDisplay; MainCamera with VehicleDetector, CameraBob and the Flashlight, holding
    /// WeaponHolder/WeaponManager; an inactive third-person Body with CharacterAnimation.
    /// </summary>
    public static GameObject PlayerParts(string name)
    {
        GameObject root = B.Go(name);
        root.tag = "Player";
        // The root stands at the feet; the box reaches a little below them.
        root.Add<CharacterController>(cc => { cc.center = new Vector3(0, 0.95f, 0); cc.height = 2f; cc.radius = 0.4f; });
        root.Add<FPScontroller>();

        GameObject cam = B.Go("MainCamera", root.transform);
        cam.tag = "MainCamera";
        cam.transform.localPosition = new Vector3(0, 1.7f, 0);
        cam.Add<Camera>();
        cam.Add<AudioListener>();
        cam.Add<VehicleDetector>();
        cam.Add<CameraBob>();
        GameObject light = B.Go("Flashlight", cam.transform);
        light.Add<Flashlight>(f => { f.flashLight = light.Add<Light>(); f.OnOffAudio = B.Clip("flashlight"); });

        GameObject wmObject = B.Go("WeaponManager", B.Go("WeaponHolder", cam.transform).transform);
        WeaponManager wm = wmObject.Add<WeaponManager>(m => { m.takeInAudio = B.Clip("takeIn"); m.showKnifeTime = 0.8f; m.showNadeTime = 0.8f; });
        wmObject.Add<WeaponCrosshair>(w => w.crosshairTexture = B.Texture("crosshair"));
        // Weapons the loadout does not bring, kept under the manager to be picked up.
        foreach (string extra in new[] { "Shotgun", "Sniper", "ACR", "MPA1" })
        {
            GameObject weapon = Weapons.Build(extra);
            weapon.transform.SetParent(wmObject.transform, false);
            weapon.transform.localPosition = Weapons.Offset;
        }
        Transform throwPoint = B.Go("ThrowPoint", cam.transform).transform;
        throwPoint.localPosition = new Vector3(0, 0, 1.6f);
        throwPoint.localRotation = Quaternion.Euler(-90, 0, 0);

        root.Add<FPSinput>();
        root.Add<LadderPlayer>();
        root.Add<WeaponPickUp>(p =>
        {
            p.guiStyle = new GUISkin();
            p.weapManager = wm;
            p.spawnObject = throwPoint;
            for (int i = 2; i < Weapons.List.Length; i++) p.weapons.Add(WeaponItem(Weapons.List[i].name));
        });
        root.Add<AmmoDisplay>(a =>
        {
            a.weaponSlotPrefab = GridCell();
            a.weaponSelectedSprite = B.Sprite("weaponSelected");
            a.weaponNotSelectedSprite = B.Sprite("weaponNotSelected");
        });

        GameObject body = B.Go("Body", root.transform, false);
        Animation anim = body.Add<Animation>();
        CharacterAnimation.animations clips = new CharacterAnimation.animations();
        foreach (var f in typeof(CharacterAnimation.animations).GetFields())
        {
            string clip = char.ToUpper(f.Name[0]) + f.Name.Substring(1);
            AnimationClip a = B.Anim(clip);
            anim.AddClip(a, clip);
            f.SetValue(clips, a);
        }
        body.Add<CharacterAnimation>(ca => { ca.weaponManager = wm; ca.Animations = clips; });
        return root;
    }

    /// <summary>A cell of the weapons grid: child 0 the weapon's icon, child 1 the selection marker.</summary>
    static GameObject GridCell()
    {
        GameObject cell = B.Ui("Cell", null);
        cell.Add<Image>();
        B.Image(cell.transform, "Icon");
        B.Image(cell.transform, "Marker");
        cell.Add<MenuButton>(m => { m.action = ButtonAction.SwapWeaponUiButton; m.kind = "weaponCell"; });
        return cell;
    }

    static GameObject Ragdoll(string name, Action<GameObject> dress)
    {
        GameObject go = B.Go(name);
        go.Add<Rigidbody>();
        go.Add<BoxCollider>(b => { b.center = new Vector3(0, 0.2f, 0); b.size = new Vector3(0.6f, 0.4f, 1.8f); });
        go.Add<DestroyAfter>(d => d.destroyAfter = 15);
        if (dress != null) dress(go);
        return go;
    }
}
