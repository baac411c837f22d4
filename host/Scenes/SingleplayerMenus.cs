// The host's builder of the "Singleplayer menu" and "CampaignMenu" scenes.
using UnityEngine;
using UnityEngine.UI;

public static class SingleplayerMenus
{
    /// <summary>
    /// Binds each scene name to the method that builds it; the Campaign button below and the
    /// campaign's Back button load these same names through ConnectMenu, so the strings must stay
    /// identical in both places.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene("Singleplayer menu", Menu);
        Engine.RegisterScene("CampaignMenu", Campaign);
    }

    /// <summary>
    /// Both scenes share these arrays, and each stepper shows numbers[start] at first:
    /// ObjectsToFind with start 2 shows 5 in this menu, and with start 1 shows 3 in the campaign
    /// settings.
    /// </summary>
    static readonly int[] ObjectsToFind = { 1, 3, 5, 7, 10 };
    static readonly int[] ZombiesToKill = { 10, 20, 30, 50, 100 };
    static readonly int[] MatchTime = { 1, 3, 5, 10, 15 };
    static readonly int[] MaxAi = { 5, 10, 15, 20, 30 };

    /// <summary>
    /// SingleplayerCreateMenu on the canvas: child 1 ("Screens") holds Main and Maps, and Maps (its
    /// child 1) holds the map slots' ScrollRect, as Awake reads it.
    /// </summary>
    static void Menu()
    {
        B.EventSystem();
        B.Go("MenuButtonHandler").Add<MenuButtonHandler>();
        GameObject canvas = B.Canvas("Canvas");
        SingleplayerCreateMenu menu = canvas.Add<SingleplayerCreateMenu>();
        // Title is added before Screens so that Screens is the canvas's child 1, and Main before
        // Maps so that Maps is child 1 of Screens, as the summary describes; adding another child
        // earlier shifts these indexes.
        B.Text(canvas.transform, "Title", "Singleplayer");
        Transform screens = B.Ui("Screens", canvas.transform).transform;
        Transform main = B.Ui("Main", screens).transform;
        Transform maps = B.Ui("Maps", screens).transform;
        menu.Main = main.gameObject;
        menu.Maps = maps.gameObject;

        Transform enemies = B.Ui("Enemies", main).transform;
        B.Text(enemies, "Title", "Enemy type");
        // The last argument of each Choice becomes the entry's name and may differ from the label:
        // the Soldiers button is labelled "Soldiers" but its entry is named "Humans".
        menu.singlePlayerEnemys = new[]
        {
            Choice(enemies, "Zombies", ButtonAction.FightAgainstZombies, "Zombies", "spEnemy", "Zombies"),
            Choice(enemies, "Soldiers", ButtonAction.FightAgainstSoldiers, "Soldiers", "spEnemy", "Humans"),
            Choice(enemies, "ImZombie", ButtonAction.ImZombie, "I'm zombie", "spEnemy", "ImZombie"),
        };

        Transform modes = B.Ui("Modes", main).transform;
        B.Text(modes, "Title", "Game mode");
        menu.singleplayerGameModes = new[]
        {
            Choice(modes, "FindObject", ButtonAction.FindObject, "Find Object", "spMode", "SpFind Object"),
            Choice(modes, "Kills", ButtonAction.KillANumberOfZombies, "Kill a number", "spMode", "SpKill a number of zombies"),
            Choice(modes, "Time", ButtonAction.TimeToSurvive, "Time", "spMode", "SpTime"),
            Choice(modes, "Waves", ButtonAction.WaveSystem, "Waves", "spMode", "SpWave"),
        };
        // These four fields are read by index from the array just built, so reordering the modes
        // above changes which button each field gets; swapping Kills and Time would put the Time
        // button in spKillsButton.
        menu.spObjectButton = menu.singleplayerGameModes[0].button.GetComponent<MenuButton>();
        menu.spKillsButton = menu.singleplayerGameModes[1].button.GetComponent<MenuButton>();
        menu.spTimeButton = menu.singleplayerGameModes[2].button.GetComponent<MenuButton>();
        menu.spWaveButton = menu.singleplayerGameModes[3].button.GetComponent<MenuButton>();

        Transform descriptions = B.Ui("Descriptions", main).transform;
        // One description per mode, kept in the same order as the mode buttons and stored in the
        // menu's matching fields.
        menu.FindObjectModText = B.Text(descriptions, "FindObject", "Find the objects hidden in the map to complete the mission.", false).gameObject;
        menu.GetNumberOfKillsModText = B.Text(descriptions, "Kills", "Kill the number of enemies set below to win.", false).gameObject;
        menu.TimeModText = B.Text(descriptions, "Time", "Stay alive until the match time runs out.", false).gameObject;
        menu.WaveModText = B.Text(descriptions, "Waves", "Stay alive through wave after wave of enemies.", false).gameObject;

        Transform values = B.Ui("Values", main).transform;
        // Start indexes in this menu give 5 objects, 20 enemies, 5 minutes and 10 max enemies; the
        // campaign settings use different indexes for objects and max enemies.
        menu.objectsToFindText = Stepper(values, "ObjectsToFind", "Objects to find", ObjectsToFind, 2, ListHandler.MatchValue.ObjectsToFind);
        menu.zombiesToKillText = Stepper(values, "ZombiesToKill", "Enemies to kill", ZombiesToKill, 1, ListHandler.MatchValue.ZombiesToKill);
        menu.matchTimeText = Stepper(values, "MatchTime", "Match time (minutes)", MatchTime, 2, ListHandler.MatchValue.MatchTime);
        menu.maxAiPerPlayerText = MaxAiStepper(values, MaxAi, 1);

        // SetScreen is given 1 to show the map list and 0 to return to Main, which are the
        // positions of Maps and Main under Screens.
        B.UiButton(main, "ChooseMap", "Choose map", () => menu.SetScreen(1));
        B.UiButton(main, "Campaign", "Campaign", () => ConnectMenu.instance.LoadScene("CampaignMenu"));

        // The title is added first so that the scroll view becomes Maps' child 1, where Awake
        // looks for the map slots' ScrollRect.
        B.Text(maps, "Title", "Choose a map");
        Transform content = Scroll(maps);
        MapSlots(content, false);
        B.Button(maps, "Play", ButtonAction.LoadMapSp, "Play");
        B.UiButton(maps, "Back", "Back", () => menu.SetScreen(0));
    }

    /// <summary>
    /// The campaign map: Mission nodes chained by next mission id, the reset and back buttons, and a
    /// SingleplayerCreateMenuSP whose Awake (outside the singleplayer menu) only primes its list
    /// handlers, so each mission starts with these match values, and hides itself.
    /// </summary>
    static void Campaign()
    {
        B.EventSystem();
        B.Go("MenuButtonHandler").Add<MenuButtonHandler>();
        GameObject canvas = B.Canvas("Canvas");
        B.Text(canvas.transform, "Title", "Campaign");
        Transform map = B.Ui("Map", canvas.transform).transform;
        Sprite unlocked = B.Sprite("missionUnlocked"), locked = B.Sprite("missionLocked"), completed = B.Sprite("missionCompleted");
        // Only mission 1 is default and starts Unlocked; the others start Locked. The ids chain 1
        // to 2 to 3 to 4, and mission 4 has an empty next id.
        Mission first =
        Node(map, "1", "2", Mission.PrincipleModNames.SpFind, Mission.EnemyTypes.Zombies, "SpEmpire", true, unlocked, locked, completed);
        Node(map, "2", "3", Mission.PrincipleModNames.SpKill, Mission.EnemyTypes.Zombies, "SpCity", false, unlocked, locked, completed);
        Node(map, "3", "4", Mission.PrincipleModNames.SpTime, Mission.EnemyTypes.Humans, "SpEmpire", false, unlocked, locked, completed);
        Node(map, "4", "", Mission.PrincipleModNames.SpWave, Mission.EnemyTypes.ImZombie, "SpCity", false, unlocked, locked, completed);
        // Only the first node is kept, so the Reset button calls ResetAllMissions on mission 1.
        B.UiButton(canvas.transform, "Reset", "Reset campaign", () => first.ResetAllMissions());
        B.UiButton(canvas.transform, "Back", "Back", () => ConnectMenu.instance.LoadScene("Singleplayer menu"));

        // Laid out as its Awake reads it in the singleplayer menu: the map slots are at
        // child 1 / 2 / 0 / 0 / 1.
        GameObject settings = B.Ui("MatchSettings", canvas.transform);
        SingleplayerCreateMenuSP sp = settings.Add<SingleplayerCreateMenuSP>();
        Transform main = B.Ui("Main", settings.transform).transform;
        Transform maps = B.Ui("Maps", settings.transform).transform;
        sp.Main = main.gameObject;
        sp.Maps = maps.gameObject;
        // Campaign start indexes give 3 objects, 20 enemies, 5 minutes and 15 max enemies.
        sp.objectsToFindText = Stepper(main, "ObjectsToFind", "Objects to find", ObjectsToFind, 1, ListHandler.MatchValue.ObjectsToFind);
        sp.zombiesToKillText = Stepper(main, "ZombiesToKill", "Enemies to kill", ZombiesToKill, 1, ListHandler.MatchValue.ZombiesToKill);
        sp.matchTimeText = Stepper(main, "MatchTime", "Match time (minutes)", MatchTime, 2, ListHandler.MatchValue.MatchTime);
        sp.maxAiPerPlayerText = MaxAiStepper(main, MaxAi, 2);
        // Title and Play come before Scroll so that Scroll is Maps' child 2. The "Maps" title
        // comes before Slots so that Slots is Content's child 1; reordering these breaks the child
        // path given above.
        B.Text(maps, "Title", "Choose a map");
        B.Button(maps, "Play", ButtonAction.LoadMapSp, "Play");
        Transform content = Scroll(maps);
        B.Text(content, "Title", "Maps");
        Transform slots = B.Ui("Slots", content).transform;
        MapSlots(slots, true);
    }

    /// <summary>A mode or enemy button with its check mark and padlock.</summary>
    static SingleplayerCreateMenu.SingleplayerGameMode Choice(Transform parent, string name, ButtonAction action, string label, string kind, string value)
    {
        // The kind string goes only to the button, and the value string only to the returned
        // entry's name. Check and padlock are children of the button itself.
        MenuButton b = B.Button(parent, name, action, label, kind);
        return new SingleplayerCreateMenu.SingleplayerGameMode
        {
            name = value,
            button = b.gameObject,
            check = B.Image(b.transform, "Check", false).gameObject,
            padlock = B.Image(b.transform, "Padlock", false).gameObject,
        };
    }

    /// <summary>A value stepper; the value text starts with the number shown, as the menu's Start parses it.</summary>
    static GameObject Stepper(Transform parent, string name, string label, int[] numbers, int start, ListHandler.MatchValue value)
    {
        GameObject go = B.Ui(name, parent);
        B.Text(go.transform, "Label", label);
        // The value text shows numbers[start], for example "20" for ZombiesToKill with start 1. A
        // start outside the array throws here, before any handler is added.
        Text text = B.Text(go.transform, "Value", numbers[start].ToString());
        // The handler gets the same array and start index as the text, so the number shown at
        // first and the handler's position agree. The arrow buttons are wired to this handler's
        // Previous and Next.
        ListHandler h = go.Add<ListHandler>(l => { l.text = text; l.numbers = numbers; l.startIndex = start; l.value = value; });
        B.UiButton(go.transform, "Previous", "<", h.Previous);
        B.UiButton(go.transform, "Next", ">", h.Next);
        return text.gameObject;
    }

    /// <summary>
    /// Works like Stepper, but uses ListHandlerMaxAiSP with no MatchValue, and its object name and
    /// label are fixed.
    /// </summary>
    static GameObject MaxAiStepper(Transform parent, int[] numbers, int start)
    {
        GameObject go = B.Ui("MaxAi", parent);
        B.Text(go.transform, "Label", "Max enemies");
        Text text = B.Text(go.transform, "Value", numbers[start].ToString());
        ListHandlerMaxAiSP h = go.Add<ListHandlerMaxAiSP>(l => { l.text = text; l.numbers = numbers; l.startIndex = start; });
        B.UiButton(go.transform, "Previous", "<", h.Previous);
        B.UiButton(go.transform, "Next", ">", h.Next);
        return text.gameObject;
    }

    /// <summary>A ScrollRect ("Scroll/Viewport/Content"); returns the content.</summary>
    static Transform Scroll(Transform parent)
    {
        GameObject scroll = B.Ui("Scroll", parent);
        GameObject content = B.Ui("Content", B.Ui("Viewport", scroll.transform).transform);
        // The cast throws InvalidCastException unless the content object carries a RectTransform.
        scroll.Add<ScrollRect>(s => s.content = (RectTransform)content.transform);
        return content.transform;
    }

    /// <summary>A slot for each map, the first selected on start: SingleplayerMapSlot in the menu, SingleplayerMapSlotSP in the campaign's settings.</summary>
    static void MapSlots(Transform parent, bool campaign)
    {
        // The map list is fixed at two entries. Each scene name serves as the object name, the
        // sprite name and the slot's mapName.
        foreach (var (scene, label) in new[] { ("SpEmpire", "Empire"), ("SpCity", "City") })
        {
            GameObject go = B.Ui(scene, parent);
            go.Add<Image>(i => i.sprite = B.Sprite(scene));
            B.Text(go.transform, "Label", label);
            GameObject lockIcon = B.Image(go.transform, "Lock", false).gameObject, tick = B.Image(go.transform, "Tick", false).gameObject;
            // Only SpEmpire gets true, so exactly one slot starts selected in either scene.
            bool first = scene == "SpEmpire";
            // The campaign flag only chooses which slot component is added; both get the same four
            // fields.
            if (campaign) go.Add<SingleplayerMapSlotSP>(s => { s.mapName = scene; s.setSelectedOnStart = first; s.lockIcon = lockIcon; s.tickIcon = tick; });
            else go.Add<SingleplayerMapSlot>(s => { s.mapName = scene; s.setSelectedOnStart = first; s.lockIcon = lockIcon; s.tickIcon = tick; });
        }
    }

    /// <summary>
    /// Returns the Mission so the caller can keep the first node for the Reset button.
    /// </summary>
    static Mission Node(Transform parent, string id, string next, Mission.PrincipleModNames mode, Mission.EnemyTypes enemy, string scene, bool isDefault,
        Sprite unlocked, Sprite locked, Sprite completed)
    {
        GameObject go = B.Ui("Mission" + id, parent);
        go.Add<Image>();
        Image icon = B.Image(go.transform, "Icon");
        B.Text(go.transform, "Label", "Mission " + id);
        GameObject rotate = B.Image(go.transform, "RotateCircle", false).gameObject;
        GameObject white = B.Image(go.transform, "WhiteCircle", false).gameObject;
        return go.Add<Mission>(m =>
        {
            m.m_id = id;
            m.m_nextMissionID = next;
            m.PrincipleMod = mode;
            m.EnemyType = enemy;
            m.m_sceneToLoad = scene;
            m.isDefault = isDefault;
            // The state comes only from isDefault. Nodes built here are never created Completed.
            m.m_state = isDefault ? Mission.State.Unlocked : Mission.State.Locked;
            m.m_icon = icon;
            m.rotateCircle = rotate;
            m.m_whiteCircle = white;
            m.m_unlockedIcon = unlocked;
            m.m_lockedIcon = locked;
            m.m_completedIcon = completed;
        });
    }
}
