// The lobby's panels, as LOGIN (shown after a log-in) and Main hold them: the account, the menu and
// the screens of LobbyInterface, on the scene's canvas.
using UnityEngine;
using UnityEngine.UI;

public static class Lobby
{
    /// <summary>The numbers of objects to find that the create screen offers.</summary>
    public static readonly int[] ObjectCounts = { 5, 10, 15, 20 };

    /// <summary>
    /// Builds the lobby on the canvas. LOGIN's is hidden until a screen is set with the login panel
    /// gone, and leaves out what needs a region (and its own settings panel stands for the lobby's).
    /// </summary>
    public static LobbyInterface Build(Transform canvas, bool main)
    {
        LobbyInterface lobby = canvas.gameObject.Add<LobbyInterface>();
        Transform panel = B.Ui("Lobby", canvas, main).transform;
        lobby.Panel = panel.gameObject;
        lobby.Screens = new GameObject[8];

        Transform account = B.Ui("Account", panel).transform;
        lobby.PlayerNameField = B.Text(account, "PlayerName");
        lobby.ExperienceBar = B.Slider(account, "Experience", 0f, 1f, 0f);
        lobby.Level = B.Text(account, "Level");
        lobby.Rank = B.Text(account, "Rank");
        lobby.RankSprite = B.Image(account, "RankIcon");

        Transform menu = B.Ui("Menu", panel).transform;
        if (main)
        {
            B.Button(menu, "Loadout", ButtonAction.ShowLoadout, "Loadout", "lobby");
            B.Button(menu, "Create", ButtonAction.ShowCreate, "Create match", "lobby");
            B.Button(menu, "Find", ButtonAction.ShowFind, "Find match", "lobby");
        }
        B.Button(menu, "Players", ButtonAction.ShowPlayers, "Players", "lobby");
        if (main) B.Button(menu, "Settings", ButtonAction.OpenMenuSettings, "Settings", "lobby");
        B.Button(menu, "Region", ButtonAction.OpenChangeRegion, "Change region", "lobby");
        B.Button(menu, "HowToPlay", ButtonAction.HowToPlay, "How to play", "lobby");
        B.Button(menu, "Credits", ButtonAction.Credits, "Credits", "lobby");
        B.Button(menu, "LogOut", ButtonAction.LogOut, "Log out");

        if (main)
        {
            Loadout(Screen(lobby, panel, "Loadout", -1));
            Create(lobby, Screen(lobby, panel, "Create", 0));
            Transform find = Screen(lobby, panel, "Find", 1);
            B.Text(find, "Title", "Open matches");
            lobby.MatchList = B.Ui("Matches", find).transform;
            lobby.MatchRow = Row();
            B.Button(find, "Refresh", ButtonAction.RefreshServerList, "Refresh");
        }

        // 2: players; child 0 is the ranking, child 1 what a guest sees instead.
        Transform players = Screen(lobby, panel, "Players", 2);
        lobby.Players = players.gameObject;
        lobby.RankingList = B.Ui("Ranking", players, false).transform;
        lobby.RankingRow = Row();
        B.Text(B.Ui("Guest", players).transform, "Text", "Log in with an account to be ranked.");

        // 3: settings.
        if (main) lobby.Sensitivity = QualityAndSensitivity(Screen(lobby, panel, "Settings", 3), out lobby.QualityLevel);

        // 4: change region.
        Transform region = Screen(lobby, panel, "Region", 4);
        B.Button(region, "US", ButtonAction.JoinRegionUS, "USA");
        B.Button(region, "EU", ButtonAction.JoinRegionEU, "Europe");
        B.Button(region, "Asia", ButtonAction.JoinRegionAS, "Asia");

        B.Text(Screen(lobby, panel, "HowToPlay", 5), "Text",
            "Pick a region, choose your loadout, then create a match or find one to join.");
        B.Text(Screen(lobby, panel, "Credits", 6), "Text", "Made by the game's team.");
        return lobby;
    }

    static Text Row() { return Engine.BuildAsset(() => B.Text(null, "Row").gameObject).GetComponent<Text>(); }

    /// <summary>A slot for each of GameResources' weapons, locked below its level; the last is for the full game only.</summary>
    static void Loadout(Transform screen)
    {
        for (int i = 0; i < Weapons.List.Length; i++)
        {
            var w = Weapons.List[i];
            GameObject go = B.Ui(w.name, screen);
            go.Add<Image>();
            WeaponSlot slot = go.Add<WeaponSlot>(s =>
            {
                s.WeaponId = i;
                s.selected = B.Sprite("slotSelected");
                s.unselected = B.Sprite("slotUnselected");
                s.locked = B.Sprite("slotLocked");
                s.Ico = B.Image(go.transform, "Icon");
                s.Lock = B.Text(go.transform, "Lock", "Rank " + w.level).gameObject;
            });
            go.Add<LevelRequirement>(r => r.Level = w.level);
            if (i == Weapons.List.Length - 1) go.Add<DemoRequirement>(d => d.Requirement = "Full game only");
            B.Text(go.transform, "Label", w.name);
        }
    }

    static void Create(LobbyInterface lobby, Transform screen)
    {
        Transform modes = B.Ui("Modes", screen).transform;
        foreach (string mode in new[] { "TDM", "DM", "Survival", "YouVsBots", "GunGame", "FindObject" })
        {
            GameObject go = B.Ui(mode, modes);
            go.Add<Image>(i => i.color = new Color(0.2f, 0.2f, 0.2f, 1f));
            // Before the MenuButton, so that its Start sees SetSelectedOnStart.
            go.Add<SetGameModeButton>(m => m.ModeToSet = mode);
            go.Add<MenuButton>(m => { m.kind = "gameMode"; m.action = ButtonAction.None; m.SelectedColor = new Color(1f, 0.6f, 0f, 1f); });
            B.Text(go.transform, "Label", mode);
        }
        lobby.MapName = B.Text(screen, "MapName");
        lobby.MapPreview = B.Ui("MapPreview", screen).Add<RawImage>();
        lobby.MatchPassword = B.Field(screen, "Password");

        Transform time = Option(screen, "RoundTime", "Round time (minutes)", true);
        IntegerSettingController t = time.gameObject.Add<IntegerSettingController>(c => { c.type = SettingType.Time; c.text = time.Find("Value").GetComponent<Text>(); c.text.text = "1"; });
        Steps(time, t.Previous, t.Next);
        lobby.RoundTime = time.gameObject;
        Transform players = Option(screen, "MaxPlayers", "Max players", true);
        IntegerSettingController p = players.gameObject.Add<IntegerSettingController>(c => { c.type = SettingType.MaxPlayers; c.text = players.Find("Value").GetComponent<Text>(); });
        Steps(players, p.Previous, p.Next);

        // Survival's and YouVsBots' panels step the number of AI (ConnectMenu.maxAi); the other modes' only names it.
        lobby.MaxAiOption = MaxAi(screen, "MaxAiOption", 2, 4, 6, 8, 10);
        lobby.MaxAiOption2 = Option(screen, "MaxAiOption2", "Max AI", false).gameObject;
        lobby.MaxAiOption3 = MaxAi(screen, "MaxAiOption3", 1, 2, 3, 4, 5);

        lobby.TdmKillNumber = Kills(screen, "TdmKillNumber", 25, 50, 75, 100);
        lobby.DmKilNumber = Kills(screen, "DmKilNumber", 10, 20, 30, 50);
        lobby.BotKillNumber = Kills(screen, "BotKillNumber", 50, 100, 150);
        Transform find = Option(screen, "ObjectFind", "Objects to find", false);
        ListHandlerMaxObject o = find.gameObject.Add<ListHandlerMaxObject>(h => { h.text = find.Find("Value").GetComponent<Text>(); h.numbers = ObjectCounts; });
        Steps(find, o.Previous, o.Next);
        lobby.ObjectFind = find.gameObject;

        B.Button(screen, "CreateRoom", ButtonAction.CreateRoom, "Create");
    }

    static GameObject Kills(Transform screen, string name, params int[] numbers)
    {
        Transform panel = Option(screen, name, "Kills to win", false);
        ListHandlerMaxKills k = panel.gameObject.Add<ListHandlerMaxKills>(h => { h.text = panel.Find("Value").GetComponent<Text>(); h.numbers = numbers; });
        Steps(panel, k.Previous, k.Next);
        return panel.gameObject;
    }

    /// <summary>The enemies per player of Survival and YouVsBots: the stepper that sets ConnectMenu.maxAi.</summary>
    static GameObject MaxAi(Transform screen, string name, params int[] numbers)
    {
        Transform panel = Option(screen, name, "Max AI", false);
        ListHandlerMaxAiSP m = panel.gameObject.Add<ListHandlerMaxAiSP>(h => { h.text = panel.Find("Value").GetComponent<Text>(); h.numbers = numbers; });
        Steps(panel, m.Previous, m.Next);
        return panel.gameObject;
    }

    /// <summary>An option's panel: its label and the value that its steppers show.</summary>
    static Transform Option(Transform screen, string name, string label, bool active)
    {
        Transform t = B.Ui(name, screen, active).transform;
        B.Text(t, "Label", label);
        B.Text(t, "Value");
        return t;
    }

    /// <summary>The option's previous and next buttons.</summary>
    static void Steps(Transform option, System.Action previous, System.Action next)
    {
        B.UiButton(option, "Previous", "<", previous);
        B.UiButton(option, "Next", ">", next);
    }

    /// <summary>A settings panel's quality, with its steppers, and its sensitivity slider, as SettingsModifier works them.</summary>
    public static Slider QualityAndSensitivity(Transform settings, out Text quality)
    {
        quality = B.Text(settings, "Quality");
        B.Ui("PrevQuality", settings).Add<Image>().gameObject.Add<SettingsModifier>(m => m.type = SettingsModifierType.PrevQual);
        B.Ui("NextQuality", settings).Add<Image>().gameObject.Add<SettingsModifier>(m => m.type = SettingsModifierType.NextQual);
        Slider sensitivity = B.Slider(settings, "Sensitivity", 0f, 20f, 2f);
        sensitivity.gameObject.Add<SettingsModifier>(m => m.type = SettingsModifierType.SetSensitivity);
        return sensitivity;
    }

    static Transform Screen(LobbyInterface lobby, Transform panel, string name, int screen)
    {
        GameObject go = B.Ui(name, panel, false);
        lobby.Screens[screen + 1] = go;
        return go.transform;
    }
}
