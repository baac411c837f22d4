// The host's builder of the multiplayer map scenes and the prefabs that PhotonNetwork.Instantiate makes.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Registers the multiplayer maps and network prefabs with Engine as builder functions keyed by
/// name. The names passed to RegisterPrefab are the same strings that Map and the prefab builders
/// hand to Resources.Load, so renaming a registration means renaming it there too. Map lays out one
/// arena: ground, an overview camera, team, wave and collectible points, two spawn shields, the
/// in-match canvas from Hud (which also adds the shops), and the vehicle spawns. It then adds three
/// networked objects with fixed view IDs, wired to the canvas's texts. The remaining builders make
/// the player, the bots, their ragdoll, and the vehicles with their shots.
/// </summary>
public static class MultiplayerMaps
{
    /// <summary>The maps as ConnectMenu.allMaps lists them; each name is its scene's.</summary>
    public static readonly string[] Names = { "Empire" };

    public static void Register()
    {
        foreach (string name in Names) Engine.RegisterScene(name, Map);
        Engine.RegisterPrefab("MultiplayerPlayer", Player);
        // Both bots come from one builder; the flag chooses the soldier's gun and longer attack
        // range.
        Engine.RegisterPrefab("MultiplayerZombie", () => Bot(false));
        Engine.RegisterPrefab("MultiplayerSoldier", () => Bot(true));
        Engine.RegisterPrefab("ZombieRagdoll", Ragdoll);
        // The collectible prefab is the singleplayer one.
        Engine.RegisterPrefab("Collectible", SingleplayerMaps.Collectible);
        Engine.RegisterPrefab("Explosion", Explosion);
        Engine.RegisterPrefab("VehicleBullet", VehicleBullet);
        Engine.RegisterPrefab("Rocket", Rocket);
        // Both car kinds share one builder; the argument is the rank needed.
        Engine.RegisterPrefab("Car", () => Car(0));
        Engine.RegisterPrefab("ArmoredCar", () => Car(5));
        Engine.RegisterPrefab("Helicopter", Helicopter);
    }

    /// <summary>
    /// Makes a named object with a BoxCollider of the given size. The position is local, which for
    /// a null parent is the world position.
    /// </summary>
    static GameObject Box(string name, Transform parent, Vector3 position, Vector3 size, string tag = null)
    {
        GameObject go = B.Go(name, parent);
        go.transform.localPosition = position;
        go.Add<BoxCollider>(c => c.size = size);
        if (tag != null) go.tag = tag;
        return go;
    }

    static Transform Point(string name, Transform parent, Vector3 position)
    {
        Transform t = B.Go(name, parent).transform;
        // Unlike Box, this sets the position in world space.
        t.position = position;
        return t;
    }

    static void Map()
    {
        B.EventSystem();
        B.Go("Audio").Add<Audio>();
        // The ground is 1 unit thick and centred at -0.5, so its top is at y 0, where the points
        // stand.
        Box("Ground", null, new Vector3(0, -0.5f, 0), new Vector3(200, 1, 200));
        GameObject roomCamera = B.Go("RoomCamera");
        // The MainCamera tag lets Camera.main find this overview camera.
        roomCamera.tag = "MainCamera";
        roomCamera.Add<Camera>();
        roomCamera.transform.position = new Vector3(0, 30, -40);

        Transform spawns = B.Go("Spawns").transform;
        List<Transform> team1 = new List<Transform> { Point("Team1A", spawns, new Vector3(-20, 0, -5)), Point("Team1B", spawns, new Vector3(-20, 0, 5)) };
        List<Transform> team2 = new List<Transform> { Point("Team2A", spawns, new Vector3(20, 0, -5)), Point("Team2B", spawns, new Vector3(20, 0, 5)) };
        // Team 1 stands at x -20 facing +x and team 2 at x 20 facing -x, so each side faces the
        // other.
        foreach (Transform t in team1) t.rotation = Quaternion.Euler(0, 90, 0);
        foreach (Transform t in team2) t.rotation = Quaternion.Euler(0, -90, 0);
        List<Transform> wavePoints = new List<Transform> { Point("Wave1", spawns, new Vector3(-20, 0, 40)), Point("Wave2", spawns, new Vector3(20, 0, 40)), Point("Wave3", spawns, new Vector3(0, 0, 50)) };
        // A point for each of the most objects that the lobby offers, in rows of ten.
        List<Transform> collectPoints = new List<Transform>();
        // Points are named from Object1. For i = 13, x = -18 + 4*3 = -6 and z = 20 + 10*1 = 30.
        // Each row runs from x -18 to 18, the next row is 10 further on, and all points are 0.5
        // above the ground.
        for (int i = 0; i < Lobby.ObjectCounts[Lobby.ObjectCounts.Length - 1]; i++) collectPoints.Add(Point("Object" + (i + 1), spawns, new Vector3(-18 + 4 * (i % 10), 0.5f, 20 + 10 * (i / 10))));
        // Each shield stands 4 units behind its team's spawns on the x axis.
        Protection("ShieldTeam1", new Vector3(-24, 1, 0));
        Protection("ShieldTeam2", new Vector3(24, 1, 0));

        // Hud runs first because the room and the wave manager below take its texts and menus; it
        // also builds the shops, which fill buyMenu and buyGunMenu.
        HudCanvas hud = Hud();
        Vehicles();

        GameObject room = B.Go("Room");
        // View IDs 1, 2 and 3 are fixed for Room, Chat and WaveManager and must stay distinct; the
        // prefabs' PhotonViews get none here.
        room.Add<PhotonView>(v => v.viewID = 1);
        room.Add<RoomMultiplayerMenu>(r =>
        {
            r.team_1.teamName = "Team 1";
            r.team_1.spawnPoints = team1;
            r.team_2.teamName = "Team 2";
            r.team_2.spawnPoints = team2;
            r.team_1_Color = new Color(0.2f, 0.4f, 1f);
            r.team_2_Color = new Color(1f, 0.2f, 0.2f);
            // The prefabs are looked up by the names Register gave them.
            r.playerPrefab = Resources.Load<GameObject>("MultiplayerPlayer");
            r.roomCamera = roomCamera;
            r.botPrefab = Resources.Load<GameObject>("MultiplayerSoldier");
            r.botSpawnPoints = wavePoints;
            r.collectibleObjectPrefab = Resources.Load<GameObject>("Collectible");
            r.collectibleSpawnPoints = collectPoints;
            r.objectsRemainingText = hud.objectsRemaining;
            r.buyMenu = hud.buyMenu;
            r.buyGunMenu = hud.buyGunMenu;
            r.weaponsAvailableGrid = hud.weapons;
            r.ammoText = hud.ammo;
            r.hpText = hud.hp;
            r.rankUpText = hud.rankUp;
        });
        // Both spectator managers share the Room object with RoomMultiplayerMenu.
        room.Add<WaveHumanSpectatorManager>();
        room.Add<WaveZombieSpectatorManager>();

        GameObject chat = B.Go("Chat");
        chat.Add<PhotonView>(v => v.viewID = 2);
        chat.Add<MultiplayerChat>(c =>
        {
            c.chatScrollRect = hud.chatScroll;
            c.chatInputField = hud.chatInput;
            // The chat line prefab is built once through Engine.BuildAsset as a 300 by 30 UI
            // object with an empty Text.
            c.chatMessagePrefab = Engine.BuildAsset(() =>
            {
                GameObject line = B.Ui("Line", null);
                ((RectTransform)line.transform).sizeDelta = new Vector2(300, 30);
                line.Add<Text>();
                return line;
            });
        });

        GameObject waves = B.Go("WaveManager");
        waves.Add<PhotonView>(v => v.viewID = 3);
        waves.Add<AudioSource>();
        // The one zombie prefab is loaded once and used by both waves.
        GameObject zombie = Resources.Load<GameObject>("MultiplayerZombie");
        waves.Add<MultiplayerWaveManager>(w =>
        {
            w.waveSpawnPoints = wavePoints;
            w.timeBetweenWaves = 10;
            w.WaveMultiplayerWinSound = B.Clip("waveWin");
            w.startWaveSound = B.Clip("waveStart");
            w.zombieWaves = new List<Wave> { SingleplayerMaps.Wave("Wave 1: they are coming!", zombie, 2), SingleplayerMaps.Wave("Wave 2: more of them!", zombie, 3) };
            w.timeBetweenWavesCountdownText = hud.waveCountdown;
            w.waveMessagePopupText = hud.waveMessage;
            w.currentWaveText = hud.wave;
            w.aiRemainingText = hud.aiRemaining;
            w.survivorsAliveText = hud.survivors;
            w.spectatorsText = hud.spectators;
            w.killsText = hud.kills;
            // Every wave text comes from the Wave part of the canvas.
            w.popup = hud.masterPopup;
        });
    }

    /// <summary>The ammo and health shop (not in GunGame and FindObject) and the gun shop (Survival), with their menus on the canvas.</summary>
    static void Shops(HudCanvas hud, Transform canvas)
    {
        GameObject ammo = Box("AmmoShop", null, new Vector3(-27, 1, -12), new Vector3(2, 2, 2), "BuyHealthAndAmmoObject");
        MultiplayerBuyAmmoAndHp shop = ammo.Add<MultiplayerBuyAmmoAndHp>(m =>
        {
            m.m_costOfHp = 200;
            m.m_costOfAmmo = 150;
            m.m_costOfNades = 100;
            m.m_buySound = B.Clip("buy");
        });
        ammo.Add<DisableIfNewMod>();
        // The buy menu is made on the in-match canvas, and its Close button calls the shop's
        // HideMenu. The menu is also stored in the HudCanvas, from where Map passes it to the
        // room.
        hud.buyMenu = SingleplayerMaps.BuyMenu(canvas, shop);
        B.UiButton(hud.buyMenu.transform, "Close", "Close", shop.HideMenu);

        GameObject guns = Box("GunShop", null, new Vector3(-27, 1, 12), new Vector3(2, 2, 2), "BuyGunObject");
        MultiplayerBuyGunMenu gunShop = guns.Add<MultiplayerBuyGunMenu>(m => m.m_buySound = B.Clip("buyGun"));
        guns.Add<GameObjectModeBasedEnabler>();
        // BuyGunMenu builds the gun shop's menu on the canvas; its Close button calls the gun
        // shop's HideMenu.
        hud.buyGunMenu = SingleplayerMaps.BuyGunMenu(canvas, 3, 300, 400, 600, 800, 1000);
        B.UiButton(hud.buyGunMenu.transform, "Close", "Close", gunShop.HideMenu);
    }

    /// <summary>The vehicles' spawn points (the armored car needs rank 5) and a tank of the full game.</summary>
    static void Vehicles()
    {
        VehicleHandler handler = B.Go("VehicleHandler").Add<VehicleHandler>();
        string[] vehicles = { "Car", "Helicopter", "ArmoredCar" };
        for (int i = 0; i < vehicles.Length; i++)
        {
            // Spawns sit 10 apart along z -20: Car at x -10, Helicopter at 0, ArmoredCar at 10.
            Transform point = Point(vehicles[i] + "Spawn", handler.transform, new Vector3(-10 + 10 * i, 0, -20));
            string name = vehicles[i];
            // Each spawn loads the prefab registered under its vehicle's name.
            point.gameObject.Add<VehicleSpawn>(v => v.VehicleToSpawn = Resources.Load<GameObject>(name));
            // The handler's SpawnPoints list gets the same point, in the same order as the names.
            handler.SpawnPoints.Add(new VehicleSpawnPoint { point = point });
        }
        // The tank is a box with a renderer and a DemoRequirement message; it has no vehicle
        // behaviour and no registered prefab.
        GameObject tank = Box("Tank", null, new Vector3(20, 1, -20), new Vector3(3, 2, 5));
        tank.Add<MeshRenderer>();
        tank.Add<DemoRequirement>(d => d.Requirement = "Tanks are in the full game");
    }

    static void Protection(string name, Vector3 position)
    {
        // Raised to y 1, the 3-unit-tall box runs from y -0.5 to 2.5 and is 6 units long on z.
        GameObject shield = Box(name, null, position, new Vector3(1, 3, 6), "Shield");
        shield.Add<MeshRenderer>();
        shield.Add<SpawnProtection>(p => p.HitClip = B.Clip("shieldHit"));
    }

    /// <summary>The in-match canvas and the objects the room's scripts are wired to.</summary>
    class HudCanvas
    {
        public Text objectsRemaining, ammo, hp, waveCountdown, waveMessage, wave, aiRemaining, survivors, spectators, kills;
        public GameObject buyMenu, buyGunMenu, weapons, rankUp, masterPopup;
        public ScrollRect chatScroll;
        public InputField chatInput;
    }

    static HudCanvas Hud()
    {
        HudCanvas h = new HudCanvas();
        GameObject canvas = B.Canvas("Canvas");
        Transform c = canvas.transform;
        // IngameInterface sits on the canvas itself and gets its fields set as each part is made.
        IngameInterface ui = canvas.Add<IngameInterface>();

        Transform hud = B.Ui("Hud", c).transform;
        h.hp = B.Text(hud, "Hp");
        h.ammo = B.Text(hud, "Ammo");
        h.weapons = B.Ui("Weapons", hud);
        ui.nadeCount = B.Text(hud, "Nades");
        ui.upgradePointsText = B.Text(hud, "UpgradePoints", "+$ 1000");
        // Texts built with active false start hidden.
        ui.expForKillText = B.Text(hud, "ExpForKill", "", false);
        ui.deathUIText = B.Text(hud, "Death", "", false);
        h.rankUp = B.Text(hud, "RankUp", "Rank up!", false).gameObject;
        // The rank-up text is hidden at first, and DisableAfterXSeconds gets a lifeTime of 2.
        h.rankUp.Add<DisableAfterXSeconds>(d => d.lifeTime = 2);
        GameObject popup = B.Ui("Popup", hud);
        Text popupText = B.Text(popup.transform, "Text", "", false);
        popup.Add<PopupInfoMessage>(p => p.text = popupText);
        h.objectsRemaining = B.Text(hud, "ObjectsRemaining");

        // The team and free-for-all score panels both start hidden.
        GameObject tdm = B.Ui("TimeAndScoresTDM", c, false);
        ui.TimeAndScoresTDM = tdm;
        ui.Time = B.Text(tdm.transform, "Time");
        ui.TeamAScore = B.Text(tdm.transform, "TeamAScore");
        ui.TeamBScore = B.Text(tdm.transform, "TeamBScore");
        GameObject dm = B.Ui("TimeAndScoresDM", c, false);
        ui.TimeAndScoresDM = dm;
        ui.TimeDM = B.Text(dm.transform, "Time");
        ui.BestPlayerScore = B.Text(dm.transform, "BestPlayer");
        ui.BestPlayerKills = B.Text(dm.transform, "BestKills");

        GameObject menu = B.Ui("Menu", c, false);
        ui.Menu = menu;
        B.Button(menu.transform, "Resume", ButtonAction.IngameResume, "Resume");
        B.Button(menu.transform, "ChangeTeam", ButtonAction.IngameChangeTeam, "Change team");
        B.Button(menu.transform, "Settings", ButtonAction.IngameSettings, "Settings");
        B.Button(menu.transform, "Disconnect", ButtonAction.IngameDisconnect, "Disconnect");

        GameObject scores = B.Ui("Scores", c, false);
        ui.Scores = scores;
        ui.ScoreBoard = scores.Add<ScoreBoard>(s =>
        {
            s.TeamAName = B.Text(scores.transform, "TeamA");
            s.TeamBName = B.Text(scores.transform, "TeamB");
            s.TeamAContent = B.Ui("TeamAList", scores.transform).transform;
            s.TeamBContent = B.Ui("TeamBList", scores.transform).transform;
            s.slotPrefab = SlotPrefab();
        });
        // The two join buttons carry TeamPicker IDs 0 and 1; the free-for-all join below uses 0.
        B.Button(scores.transform, "JoinA", ButtonAction.JoinTeam, "Join Team 1").gameObject.Add<TeamPicker>(t => t.TeamID = 0);
        B.Button(scores.transform, "JoinB", ButtonAction.JoinTeam, "Join Team 2").gameObject.Add<TeamPicker>(t => t.TeamID = 1);
        GameObject scoresDM = B.Ui("ScoresDM", c, false);
        ui.ScoresDM = scoresDM;
        ui.DMBoard = scoresDM.Add<ScoreboardDM>(s =>
        {
            s.ScrollContent = B.Ui("List", scoresDM.transform).transform;
            s.slotPrefab = SlotPrefab();
        });
        // This button is built without a label, so the one Text child made next is both its label
        // and ffaJoinButtonText.
        MenuButton join = B.Button(scoresDM.transform, "Join", ButtonAction.JoinTeam);
        join.gameObject.Add<TeamPicker>(t => t.TeamID = 0);
        ui.ffaJoinButtonText = B.Text(join.transform, "Label", "Join");

        GameObject settings = B.Ui("Settings", c, false);
        ui.Settings = settings;
        // These are the same settings controls as the login scene's, here filling Sensitivity and
        // QualityLevel.
        ui.Sensitivity = Lobby.QualityAndSensitivity(settings.transform, out ui.QualityLevel);
        B.Button(settings.transform, "Back", ButtonAction.IngameResume, "Back");

        GameObject win = B.Ui("WinScreen", c);
        ui.WinScreen = win;
        ui.WinMatch = B.Image(win.transform, "WinMatch", false).gameObject;
        ui.LoseMatch = B.Image(win.transform, "LoseMatch", false).gameObject;
        ui.DrawMatch = B.Image(win.transform, "DrawMatch", false).gameObject;
        ui.WinText = B.Text(win.transform, "WinText");
        // The restart timer starts hidden; its eztimer is given the Text made just before it.
        GameObject timer = B.Ui("RestartTimer", win.transform, false);
        Text timerText = B.Text(timer.transform, "Text");
        ui.restartTimer = timer.Add<eztimer>(t => t.text = timerText);
        ui.WinSound = B.Clip("win");
        ui.LoseSound = B.Clip("lose");
        ui.DrawSound = B.Clip("draw");

        GameObject wave = B.Ui("Wave", c);
        ui.waveModeUiParent = wave;
        h.waveCountdown = B.Text(wave.transform, "Countdown", "", false);
        h.waveMessage = B.Text(wave.transform, "Message", "", false);
        h.wave = B.Text(wave.transform, "Wave");
        h.aiRemaining = B.Text(wave.transform, "AiRemaining");
        h.survivors = B.Text(wave.transform, "Survivors");
        h.spectators = B.Text(wave.transform, "Spectators");
        h.kills = B.Text(wave.transform, "Kills");
        // The host-left notice becomes the wave manager's popup and is built hidden.
        h.masterPopup = B.Text(wave.transform, "MasterLeft", "The host left: you are the host now.", false).gameObject;

        GameObject chat = B.Ui("Chat", c);
        h.chatScroll = chat.Add<ScrollRect>();
        GameObject content = B.Ui("Content", chat.transform);
        ((RectTransform)content.transform).sizeDelta = new Vector2(300, 150);
        h.chatScroll.content = (RectTransform)content.transform;
        h.chatInput = B.Field(chat.transform, "Input");
        // The chat input is switched off only after it is made, so its components are added while
        // it is still active.
        h.chatInput.gameObject.SetActive(false);

        // Shops runs after the canvas exists and fills h.buyMenu and h.buyGunMenu before Hud
        // returns.
        Shops(h, c);

        GameObject interact = B.Ui("Interact", c);
        interact.Add<IngameFeedback>(f =>
        {
            f.image = B.Image(interact.transform, "Image");
            f.text = B.Text(interact.transform, "Text");
            f.count = B.Text(interact.transform, "Count");
        });
        return h;
    }

    static ScorePlayerSlot SlotPrefab()
    {
        // Each call builds a new asset, so the team board and the free-for-all board get separate
        // slot prefabs; the caller gets the ScorePlayerSlot, not the row.
        return Engine.BuildAsset(() =>
        {
            GameObject row = B.Ui("Row", null);
            row.Add<ScorePlayerSlot>(s =>
            {
                s.rank = B.Image(row.transform, "Rank");
                s.levelText = B.Text(row.transform, "Level");
                s.nameText = B.Text(row.transform, "Name");
                s.killsText = B.Text(row.transform, "Kills");
                s.deathsText = B.Text(row.transform, "Deaths");
                s.pingText = B.Text(row.transform, "Ping");
            });
            return row;
        }).GetComponent<ScorePlayerSlot>();
    }

    // ---- network prefabs ------------------------------------------------------------------------

    /// <summary>The network player: the player's common parts, PhotonView, PlayerNetworkController, PlayerDamage and a hit box.</summary>
    static GameObject Player()
    {
        // The last lines need the child MainCamera with a VehicleDetector and its child
        // WeaponHolder under this root. Transform.Find returns null for an absent child, so both
        // must exist.
        GameObject root = SingleplayerMaps.PlayerParts("Player");
        root.Add<PhotonView>();
        root.Add<PlayerNetworkController>();
        PlayerDamage damage = root.Add<PlayerDamage>(d => { d.bloodyScreen = B.Texture("bloodyScreen"); d.hitMarkTexture = B.Texture("hitMark"); });
        // The hit box wraps the CharacterController, so shots meet it first; the bots' shots hit it by its
        // tag. It is a trigger: shots find it, bodies pass.
        GameObject body = Box("HitBox", root.transform, Vector3.zero, new Vector3(1, 2.1f, 1), "Capsule");
        // Centred at 0.95 with a height of 2.1, the box reaches from y -0.1 to 2.0 above the root.
        body.GetComponent<BoxCollider>().center = new Vector3(0, 0.95f, 0);
        body.GetComponent<BoxCollider>().isTrigger = true;
        body.Add<HitBox>(h => h.playerDamage = damage);
        Transform cam = root.transform.Find("MainCamera");
        cam.GetComponent<VehicleDetector>().ObjectsToDisableWhenUsingVehicle.Add(cam.Find("WeaponHolder").gameObject);
        return root;
    }

    /// <summary>The room's enemies: a zombie that hunts the players and hits them, or a soldier who shoots them.</summary>
    static GameObject Bot(bool soldier)
    {
        GameObject root = B.Go("Bot");
        // The body box spans y 0 to 1.8, and the separate Head box sits on top of it, from 1.8 to
        // 2.2.
        root.Add<BoxCollider>(c => { c.center = new Vector3(0, 0.9f, 0); c.size = new Vector3(0.8f, 1.8f, 0.8f); });
        Box("Head", root.transform, new Vector3(0, 2f, 0), new Vector3(0.4f, 0.4f, 0.4f));
        root.Add<PhotonView>();
        root.Add<UnityEngine.AI.NavMeshAgent>(a => { a.speed = 3f; a.stoppingDistance = 1f; });
        root.Add<MultiplayerAi>(a =>
        {
            a.health = 100;
            a.killMoneyReward = 100;
            a.killHeadshotMoneyReward = 150;
            a.killXpReward = 20;
            a.killHeadshotXpReward = 30;
            // A soldier attacks from 12 units away, a zombie only from 1.5.
            a.attackDistance = soldier ? 12 : 1.5f;
            a.attackDamage = 10;
            a.ragdoll = Resources.Load<GameObject>("ZombieRagdoll");
        });
        // The gun is set after the MultiplayerAi initializer, from Weapons.EnemyGun under the
        // bot's root.
        if (soldier) root.GetComponent<MultiplayerAi>().weapon = Weapons.EnemyGun(root.transform);
        // BodyParts gives six renderers, read here as head, body, two hands and two legs; the
        // ragdoll reads them the same way.
        SkinnedMeshRenderer[] m = SingleplayerMaps.BodyParts(root);
        root.Add<randomTexture>(t =>
        {
            t.headMesh = m[0]; t.bodyMesh = m[1]; t.hand01Mesh = m[2]; t.hand02Mesh = m[3]; t.leg01Mesh = m[4]; t.leg02Mesh = m[5];
            t.possibleTextures = SingleplayerMaps.Looks();
        });
        return root;
    }

    static GameObject Ragdoll()
    {
        GameObject root = B.Go("Ragdoll");
        SkinnedMeshRenderer[] m = SingleplayerMaps.BodyParts(root);
        root.Add<ZombieRagdollTexturizer>(t =>
        {
            t.headMesh = m[0]; t.bodyMesh = m[1]; t.hand01Mesh = m[2]; t.hand02Mesh = m[3]; t.leg01Mesh = m[4]; t.leg02Mesh = m[5];
            t.possibleTextures = SingleplayerMaps.Looks();
        });
        // DestroyAfter keeps its own defaults.
        root.Add<DestroyAfter>();
        return root;
    }

    /// <summary>A blast: grenades and vehicle rockets leave one where they explode.</summary>
    static GameObject Explosion()
    {
        GameObject go = B.Go("Explosion");
        go.Add<ExplosionDamage>(e => { e.explosionRadius = 5; e.explosionDamage = 100; });
        return go;
    }

    static VehicleWeaponSet WeaponSet(string name, Transform[] muzzles, string projectile, float cooldown, bool network)
    {
        // The clip and image are placeholders named after the weapon set, and the projectile
        // prefab is loaded by its registered name.
        return new VehicleWeaponSet
        {
            Name = name, ShootPos = muzzles, Projectile = Resources.Load<GameObject>(projectile), Cooldown = cooldown,
            InstantiateOverNetwork = network, clip = B.Clip(name), image = B.Sprite(name),
        };
    }

    /// <summary>A car with four wheels (the rear ones drive, the front ones steer), a turret and two weapon sets.</summary>
    static GameObject Car(int level)
    {
        GameObject root = B.Go("Car");
        root.Add<Rigidbody>(r => { r.mass = 10; r.drag = 1; });
        root.Add<BoxCollider>(c => { c.center = new Vector3(0, 0.9f, 0); c.size = new Vector3(2, 0.8f, 4); });
        root.Add<PhotonView>();
        root.Add<VehicleDamage>(d => d.Health = 100);
        // Only a level above 0 adds LevelRequirement, so the plain car has none.
        if (level > 0) root.Add<LevelRequirement>(l => l.Level = level);
        GameObject turret = B.Go("Turret", root.transform);
        turret.transform.localPosition = new Vector3(0, 1f, 0);
        // Two barrels for the machine gun; one launcher, as rockets aimed at one point would meet.
        Transform left = B.Go("GunLeft", turret.transform).transform, right = B.Go("GunRight", turret.transform).transform;
        // The barrels sit 0.3 to each side and 2.5 ahead of the turret; the launcher is centred
        // and 0.4 higher.
        left.localPosition = new Vector3(-0.3f, 0, 2.5f);
        right.localPosition = new Vector3(0.3f, 0, 2.5f);
        Transform launcher = B.Go("Launcher", turret.transform).transform;
        launcher.localPosition = new Vector3(0, 0.4f, 2.5f);
        VehicleBehaviour car = root.Add<VehicleBehaviour>(v =>
        {
            v.turret = turret.transform;
            v.mMaxSpeed = 10;
            v.mSteerForce = 30;
            // The machine gun has a 0.2 cooldown and is not instantiated over the network; the
            // rockets have a cooldown of 1 and are instantiated over the network.
            v.Weapons.Add(WeaponSet("Machine gun", new[] { left, right }, "VehicleBullet", 0.2f, false));
            v.Weapons.Add(WeaponSet("Rockets", new[] { launcher }, "Rocket", 1f, true));
        });
        foreach (Vector3 at in new[] { new Vector3(-1, 0.4f, 1.5f), new Vector3(1, 0.4f, 1.5f), new Vector3(-1, 0.4f, -1.5f), new Vector3(1, 0.4f, -1.5f) })
        {
            // Wheels at z 1.5 are named front and those at z -1.5 rear. Only the rear ones get
            // HasTraction, and no wheel has z 0, so each is one or the other.
            GameObject wheel = B.Go(at.z > 0 ? "FrontWheel" : "RearWheel", root.transform);
            wheel.transform.localPosition = at;
            WheelCollider collider = wheel.Add<WheelCollider>(w => w.radius = 0.4f);
            car.Wheels.Add(new Wheel { collider = collider, Model = B.Go("Model", wheel.transform), HasTraction = at.z < 0 });
        }
        return root;
    }

    /// <summary>A helicopter with a gun and rockets under its nose.</summary>
    static GameObject Helicopter()
    {
        GameObject root = B.Go("Helicopter");
        root.Add<Rigidbody>(r => r.mass = 10);
        root.Add<BoxCollider>(c => { c.center = new Vector3(0, 1.25f, 0); c.size = new Vector3(2.5f, 2.5f, 6); });
        root.Add<AudioSource>(a => a.clip = B.Clip("rotor"));
        root.Add<PhotonView>();
        // The helicopter has 150 health, the cars 100.
        root.Add<VehicleDamage>(d => d.Health = 150);
        Transform gun = B.Go("Gun", root.transform).transform, rockets = B.Go("Rockets", root.transform).transform;
        gun.localPosition = new Vector3(0, 0.5f, 3.5f);
        // Both muzzles are 3.5 ahead at the nose, with the rockets 0.3 below the gun.
        rockets.localPosition = new Vector3(0, 0.2f, 3.5f);
        root.Add<HelicopterBehaviour>(h =>
        {
            h.Weapons.Add(WeaponSet("Chain gun", new[] { gun }, "VehicleBullet", 0.2f, false));
            h.Weapons.Add(WeaponSet("Heli rockets", new[] { rockets }, "Rocket", 1f, true));
        });
        return root;
    }

    /// <summary>The vehicles' machine gun shot.</summary>
    static GameObject VehicleBullet()
    {
        GameObject go = B.Go("VehicleBullet");
        // The bot headshot damage is 40 against 20 otherwise, and impactHoles is off for this
        // shot.
        go.Add<Bullet>(b => { b.damage = 20; b.aiDamage = 20; b.aiHeadshotDamage = 40; b.impactForce = 2; b.impactHoles = false; b.HitSound = B.Clip("bulletHit"); });
        return go;
    }

    /// <summary>A rocket: it speeds up along its nose and explodes where it hits.</summary>
    static GameObject Rocket()
    {
        GameObject go = B.Go("Rocket");
        // Gravity is off and ApplyProjectileForceOnStart is set; the explosion prefab is loaded by
        // its registered name.
        go.Add<Rigidbody>(r => r.useGravity = false);
        go.Add<BoxCollider>(c => c.size = new Vector3(0.2f, 0.2f, 0.6f));
        go.Add<PhotonView>();
        go.Add<Projectile>(p => { p.explosion = Resources.Load<GameObject>("Explosion"); p.isRemote = false; p.ApplyProjectileForceOnStart = true; });
        return go;
    }
}
