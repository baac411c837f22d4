// The LOGIN scene: the login screen with the guest button, the user-info panel and the settings,
// and the objects that live on across scenes.
using UnityEngine;
using UnityEngine.UI;

public static class Login
{
    public static void Build()
    {
        B.EventSystem();
        B.Go("MenuButtonHandler").Add<MenuButtonHandler>();
        Assets.Persistent();

        Settings settings = B.Go("Settings").Add<Settings>();
        B.Go("AudioManager").Add<AudioManager>();
        GameObject canvas = B.Canvas("Canvas");
        Transform settingsPanel = B.Ui("Settings", canvas.transform).transform;
        settings.QualityLevel = B.Text(settingsPanel, "Quality");
        Slider sensitivity = settings.SensitivitySider = B.Slider(settingsPanel, "Sensitivity", 0f, 20f, 2f);

        GameObject login = B.Ui("Login", canvas.transform);
        B.Button(login.transform, "Guest", ButtonAction.PlayAsGuest, "Play as guest");

        GameObject info = B.Ui("UserInfo", canvas.transform, false);
        info.Add<WelcomeWindowBehaviour>(w =>
        {
            Transform t = info.transform;
            w.Welcome = B.Text(t, "Welcome");
            w.Username = B.Text(t, "Username");
            w.experience = B.Slider(t, "Experience", 0f, 1f, 0f);
            w.Level = B.Text(t, "Level");
            w.Statistics = B.Text(t, "Statistics");
            w.Rank = B.Image(t, "Rank");
            Transform mp = B.Ui("MpStats", t).transform, sp = B.Ui("SpStats", t).transform;
            w.experiance = B.Text(mp, "Experience");
            w.kills = B.Text(mp, "Kills");
            w.deaths = B.Text(mp, "Deaths");
            w.gamesPlayed = B.Text(mp, "GamesPlayed");
            w.botKills = B.Text(mp, "BotKills");
            w.gameLost = B.Text(mp, "GameLost");
            w.gameWin = B.Text(mp, "GameWin");
            w.spPlayed = B.Text(sp, "Played");
            w.spWin = B.Text(sp, "Win");
            w.spLose = B.Text(sp, "Lose");
            w.spBotKills = B.Text(sp, "BotKills");
            w.spDeath = B.Text(sp, "Deaths");
        });
        B.Button(info.transform, "US", ButtonAction.JoinRegionUS, "USA");
        B.Button(info.transform, "EU", ButtonAction.JoinRegionEU, "Europe");
        B.Button(info.transform, "Asia", ButtonAction.JoinRegionAS, "Asia");
        B.Button(info.transform, "Singleplayer", ButtonAction.Singleplayer, "Singleplayer");
        canvas.Add<UIHandler>(u => { u.LoginInterface = login; u.UserInfoAndRegionSelect = info; });

        B.Ui("PrevQuality", settingsPanel).Add<Image>().gameObject.Add<SettingsModifier>(m => m.type = SettingsModifierType.PrevQual);
        B.Ui("NextQuality", settingsPanel).Add<Image>().gameObject.Add<SettingsModifier>(m => m.type = SettingsModifierType.NextQual);
        sensitivity.gameObject.Add<SettingsModifier>(m => m.type = SettingsModifierType.SetSensitivity);
        B.Button(settingsPanel, "WASD", ButtonAction.None, "WASD", "style").gameObject
            .Add<SettingsModifier>(m => m.type = SettingsModifierType.SetStyleWASD);
        B.Button(settingsPanel, "ZQSD", ButtonAction.None, "ZQSD", "style").gameObject
            .Add<SettingsModifier>(m => m.type = SettingsModifierType.SetStyleZQSD);
        Slider volume = B.Slider(settingsPanel, "Volume", 0f, 1f, 1f);
        AudioSetting audio = volume.gameObject.Add<AudioSetting>();
        volume.onValueChanged.AddListener(v => audio.SetVolume());
    }
}
