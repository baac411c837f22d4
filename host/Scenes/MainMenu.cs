// The host's builder of the Main scene (the multiplayer lobby): the lobby's panels with the loadout,
// the match options and the match list, the stats, the news reel and the version.
using UnityEngine;
using UnityEngine.UI;

public static class MainMenu
{
    public static void Register()
    {
        Engine.RegisterScene("Main", Build);
    }

    static void Build()
    {
        B.EventSystem();
        B.Go("MenuButtonHandler").Add<MenuButtonHandler>();
        B.Go("Settings").Add<Settings>();
        B.Go("VersionChecker").Add<VersionChecker>();
        GameObject canvas = B.Canvas("Canvas");
        LobbyInterface lobby = Lobby.Build(canvas.transform, true);

        Transform stats = B.Ui("Stats", lobby.Panel.transform).transform;
        stats.gameObject.Add<Stats>(st =>
        {
            st.openRooms = B.Text(stats, "OpenRooms");
            st.playersPlaying = B.Text(stats, "Online");
            st.kills = B.Text(stats, "Kills");
            st.deaths = B.Text(stats, "Deaths");
            st.experiance = B.Text(stats, "Experience");
            st.gamesPlayed = B.Text(stats, "GamesPlayed");
            st.botKills = B.Text(stats, "BotKills");
            st.gameLost = B.Text(stats, "GameLost");
            st.gameWin = B.Text(stats, "GameWin");
        });

        GameObject news = B.Ui("News", lobby.Panel.transform);
        news.Add<GridLayoutGroup>();
        news.Add<BBCNewsReel>(n =>
        {
            n.lifeTime = 5f;
            n.news = new[] { "Welcome to the lobby!", "Create a match or find one to join.", "Rank up to unlock more weapons." };
            n.prefab = Engine.BuildAsset(() => B.Text(null, "Line").gameObject);
        });
    }
}
