// The LOGIN scene: the login panel (log in, register, recover, the guest button), the user-info
// panel, the settings, the e-mail popup, the lobby shown after a log-in, and the objects that live
// on across scenes.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the login scene in code, in dependency order. Input and handler objects come first, then
/// one canvas holding the settings panel, the user-info panel and the login panel. UIHandler is
/// then given both panels, and the e-mail popup is hooked to the LoginInterface that LoginPanel
/// added. Lobby.Build adds the lobby onto the same canvas. The settings panel gets its style
/// buttons and volume slider last, after Lobby.QualityAndSensitivity has filled it.
/// </summary>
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
        // The sensitivity slider comes back as the result and QualityLevel is filled through the
        // out parameter, so both Settings fields are wired in one call.
        settings.SensitivitySider = Lobby.QualityAndSensitivity(settingsPanel, out settings.QualityLevel);

        // The user-info panel is up from the start, so its Start makes the guest account from this
        // device's progress; the login panel lies over it until a log-in or "play as guest".
        GameObject info = B.Ui("UserInfo", canvas.transform);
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
            w.mpExperience = B.Text(mp, "Experience");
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
        // The region and singleplayer choices are MenuButtons carrying a ButtonAction, not click
        // listeners.
        B.Button(info.transform, "US", ButtonAction.JoinRegionUS, "USA");
        B.Button(info.transform, "EU", ButtonAction.JoinRegionEU, "Europe");
        B.Button(info.transform, "Asia", ButtonAction.JoinRegionAS, "Asia");
        B.Button(info.transform, "Singleplayer", ButtonAction.Singleplayer, "Singleplayer");
        GameObject login = B.Ui("Login", canvas.transform);
        // The guest button goes into Login before LoginPanel runs, so it is not one of the four
        // screens listed in Screens.
        B.Button(login.transform, "Guest", ButtonAction.PlayAsGuest, "Play as guest");
        LoginPanel(login);

        canvas.Add<UIHandler>(u => { u.LoginInterface = login; u.UserInfoAndRegionSelect = info; });
        // GetComponent finds the LoginInterface only because LoginPanel has already added it.
        EmailPopup(canvas.transform, login.GetComponent<LoginInterface>());
        Lobby.Build(canvas.transform, false);

        // Both style buttons share the kind "style" and ButtonAction.None; the SettingsModifier on
        // each carries what it sets.
        B.Button(settingsPanel, "WASD", ButtonAction.None, "WASD", "style").gameObject
            .Add<SettingsModifier>(m => m.type = SettingsModifierType.SetStyleWASD);
        B.Button(settingsPanel, "ZQSD", ButtonAction.None, "ZQSD", "style").gameObject
            .Add<SettingsModifier>(m => m.type = SettingsModifierType.SetStyleZQSD);
        Slider volume = B.Slider(settingsPanel, "Volume", 0f, 1f, 1f);
        AudioSetting audio = volume.gameObject.Add<AudioSetting>();
        // The changed value is ignored: each change just calls SetVolume.
        volume.onValueChanged.AddListener(v => audio.SetVolume());
    }

    static void LoginPanel(GameObject login)
    {
        // The panel's texts and input fields are handed to LoginInterface as they are made.
        LoginInterface li = login.Add<LoginInterface>();
        Transform t = login.transform;
        li.Feedback = B.Text(t, "Feedback");

        Transform main = B.Ui("Main", t).transform;
        li.Username = B.Field(main, "Username");
        li.Password = B.Field(main, "Password");
        B.Button(main, "Login", ButtonAction.Login, "Log in");
        B.Button(main, "ShowRegister", ButtonAction.ShowRegister, "Create an account");
        // Forgot is a plain UI Button whose listener calls SetScreen directly, unlike the
        // MenuButtons around it.
        B.UiButton(main, "Forgot", "Forgot your password?", () => li.SetScreen(LoginInterface.Screen.Recover));

        Transform register = B.Ui("Register", t, false).transform;
        // Register holds only the form; the progress question and its Keep, Reset and Back buttons
        // are siblings of the form inside the register screen.
        li.Register = B.Ui("Form", register);
        li.RegisterUsername = B.Field(li.Register.transform, "Email");
        li.RegisterPassword = B.Field(li.Register.transform, "Password");
        li.RegisterPasswordConfirm = B.Field(li.Register.transform, "Confirm");
        B.Button(li.Register.transform, "Register", ButtonAction.Register, "Register");
        // Behind the form: what to do with this device's progress once the account exists.
        B.Text(register, "Progress", "Keep the progress saved on this device, or start again?");
        B.Button(register, "Keep", ButtonAction.Keep, "Keep progress");
        B.Button(register, "Reset", ButtonAction.Reset, "Reset progress");
        B.Button(register, "Back", ButtonAction.GoLoginMain, "Back");

        // Every screen except Main is built inactive.
        Transform authenticating = B.Ui("Authenticating", t, false).transform;
        B.Button(authenticating, "Back", ButtonAction.GoLoginMain, "Back");

        Transform recover = B.Ui("Recover", t, false).transform;
        li.RecoverField = B.Field(recover, "Email");
        B.Button(recover, "Recover", ButtonAction.Recover, "Send recovery email");
        B.Button(recover, "Back", ButtonAction.GoLoginMain, "Back");

        // Screens holds the screen objects themselves, not the Register form one level below them.
        li.Screens = new[] { main.gameObject, register.gameObject, authenticating.gameObject, recover.gameObject };
    }

    /// <summary>Asks an account whose username is no e-mail for one.</summary>
    static void EmailPopup(Transform canvas, LoginInterface li)
    {
        GameObject popup = B.Ui("EmailPopup", canvas, false);
        // The popup starts inactive, and only its reference goes to LoginInterface.
        li.m_emailIsALiePopup = popup;
        B.Text(popup.transform, "Text", "Your account needs a valid email. Please enter it:");
        ResubmitEmailField resubmit = popup.Add<ResubmitEmailField>();
        resubmit.m_inputField = B.Field(popup.transform, "Email");
        resubmit.feedback = B.Text(popup.transform, "Feedback");
        B.UiButton(popup.transform, "Submit", "Submit", resubmit.Resubmit);
    }
}
