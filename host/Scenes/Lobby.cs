// The lobby's panels, as LOGIN (shown after a log-in) and Main hold them: the account, the menu and
// the screens of LobbyInterface, on the scene's canvas.
using UnityEngine;
using UnityEngine.UI;

public static class Lobby
{
    /// <summary>
    /// Builds the lobby on the canvas. LOGIN's is hidden until a screen is set, and leaves out what
    /// needs a region (and its own settings panel stands for the lobby's).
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
        B.Button(menu, "Players", ButtonAction.ShowPlayers, "Players", "lobby");
        if (main) B.Button(menu, "Settings", ButtonAction.OpenMenuSettings, "Settings", "lobby");
        B.Button(menu, "Region", ButtonAction.OpenChangeRegion, "Change region", "lobby");
        B.Button(menu, "LogOut", ButtonAction.LogOut, "Log out");

        // 2: players; child 0 is the ranking, child 1 what a guest sees instead.
        Transform players = Screen(lobby, panel, "Players", 2);
        lobby.Players = players.gameObject;
        lobby.RankingList = B.Ui("Ranking", players, false).transform;
        lobby.RankingRow = Engine.BuildAsset(() => B.Text(null, "Row").gameObject).GetComponent<Text>();
        B.Text(B.Ui("Guest", players).transform, "Text", "Log in with an account to be ranked.");

        // 3: settings.
        if (main) SettingsScreen(lobby, Screen(lobby, panel, "Settings", 3));

        // 4: change region.
        Transform region = Screen(lobby, panel, "Region", 4);
        B.Button(region, "US", ButtonAction.JoinRegionUS, "USA");
        B.Button(region, "EU", ButtonAction.JoinRegionEU, "Europe");
        B.Button(region, "Asia", ButtonAction.JoinRegionAS, "Asia");
        return lobby;
    }

    static void SettingsScreen(LobbyInterface lobby, Transform settings)
    {
        lobby.QualityLevel = B.Text(settings, "Quality");
        B.Ui("PrevQuality", settings).Add<Image>().gameObject.Add<SettingsModifier>(m => m.type = SettingsModifierType.PrevQual);
        B.Ui("NextQuality", settings).Add<Image>().gameObject.Add<SettingsModifier>(m => m.type = SettingsModifierType.NextQual);
        lobby.Sensitivity = B.Slider(settings, "Sensitivity", 0f, 20f, 2f);
        lobby.Sensitivity.gameObject.Add<SettingsModifier>(m => m.type = SettingsModifierType.SetSensitivity);
    }

    static Transform Screen(LobbyInterface lobby, Transform panel, string name, int screen)
    {
        GameObject go = B.Ui(name, panel, false);
        lobby.Screens[screen + 1] = go;
        return go.transform;
    }
}
