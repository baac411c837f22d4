// Issue 3's jobs from the host start, against the account-server stand-in started on a free port.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using AccountServer;
using UnityEngine;
using Xunit;

/// <summary>A fresh account service for one test, with the game pointed at it.</summary>
public sealed class AccountSite : IDisposable
{
    /// <summary>
    /// One client serves every site and test; it keeps no per-test state, since each request
    /// carries the full address built from m_Url.
    /// </summary>
    static readonly HttpClient s_Client = new HttpClient();
    readonly AccountService m_Service = new AccountService();
    /// <summary>
    /// m_Before is read by the field initializer, which runs before the constructor points
    /// Assets.AccountServer at this site, so it holds the game's earlier address for Dispose to put
    /// back.
    /// </summary>
    readonly string m_Url, m_Before = Assets.AccountServer;

    public AccountSite()
    {
        // Binding a listener to port 0 makes the system pick a free loopback port; the probe is
        // stopped at once so that the account service can take that port.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        m_Service.Start(port);
        // The address ends with a slash because Post appends page names such as register.php
        // straight after it.
        Assets.AccountServer = m_Url = "http://127.0.0.1:" + port + "/";
    }

    /// <summary>Posts the form (name, value, name, value...) to the page and returns the answer.</summary>
    public string Post(string page, params string[] fields)
    {
        var form = new List<KeyValuePair<string, string>>();
        // Fields are read two at a time as name, value pairs; an odd count makes fields[i + 1] run
        // past the end and throw.
        for (int i = 0; i < fields.Length; i += 2) form.Add(new KeyValuePair<string, string>(fields[i], fields[i + 1]));
        // Both the request and the body read are awaited with Result, so a test has the service's
        // answer before its next step, and a failed request throws here.
        return s_Client.PostAsync(m_Url + page, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
    }

    /// <summary>An account made as the game makes one, with its stats pushed.</summary>
    public void Account(string name, string password, int level = 1, int kills = 0, int played = 0, int won = 0, int zombieKills = 0)
    {
        // Only the Encryption.Encrypt hash is sent, the same value the game keeps and sends, so
        // the game can later log in by typing the plain password.
        string hash = Encryption.Encrypt(password);
        Post("register.php", "username", name, "password", hash);
        // The login answer is split on semicolons, and field 1 is the token that push.php needs.
        string token = Post("login.php", "username", name, "password", hash).Split(';')[1];
        // Exp, deaths and games lost are always pushed as zero; the other stats come from the
        // arguments, which default to a level 1 account with nothing played.
        Post("push.php", "token", token, "level", level.ToString(), "exp", "0", "kills", kills.ToString(), "deaths", "0",
            "gamesPlayed", played.ToString(), "gamesWon", won.ToString(), "gamesLost", "0", "zombieKills", zombieKills.ToString());
    }

    /// <summary>The service's login answer for the account: success;token;name;level;exp;kills;deaths;played;won;...</summary>
    public string[] Stats(string name, string password)
    {
        // With that layout, index 0 is the success word, 3 the level, 5 the kills and 6 the
        // deaths, the indexes the tests read.
        return Post("login.php", "username", name, "password", Encryption.Encrypt(password)).Split(';');
    }

    /// <summary>The leaderboard's rows: name;kills;deaths;level;played;won;lost;zombieKills.</summary>
    public string[] Board(string id)
    {
        // Rows are split on newlines with empty entries dropped, so a trailing newline adds no
        // row; within a row, index 6 is games lost and index 7 zombie kills.
        return Post("leaderboard.php", "id", id).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
    }

    public void Dispose()
    {
        m_Service.Stop();
        Assets.AccountServer = m_Before;
    }
}

public class AccountTests
{
    /// <summary>Boots the game on PlayerPrefs that already hold what set writes, as a device that was played on.</summary>
    internal static Session Device(Action set)
    {
        // set runs while the first session is live, so its PlayerPrefs writes are in place when
        // Restart boots the game again; the using block then disposes the first session, and the
        // caller owns the restarted one.
        using (Session first = new Session())
        {
            set();
            return first.Restart();
        }
    }

    /// <summary>
    /// The login screen's feedback line, where the register and login flows write their results.
    /// </summary>
    static string Feedback { get { return LoginInterface.instance.Feedback.text; } }

    static void Register(Session s, string email, string password, string confirm)
    {
        // Opens the register panel, fills in email, password and confirmation, submits, and lets
        // 0.1 s pass so that the answer reaches the feedback line before the caller reads it.
        s.Run("click Canvas/Login/Main/ShowRegister", "type Canvas/Login/Register/Form/Email " + email,
            "type Canvas/Login/Register/Form/Password " + password, "type Canvas/Login/Register/Form/Confirm " + confirm,
            "click Canvas/Login/Register/Form/Register", "wait 0.1");
    }

    static void LogIn(Session s, string name, string password)
    {
        // Fills in both fields and clicks Login without waiting; each caller adds its own wait for
        // the answer.
        s.Run("type Canvas/Login/Main/Username " + name, "type Canvas/Login/Main/Password " + password, "click Canvas/Login/Main/Login");
    }

    [Fact]
    public void RegisterThenKeepLogsInWithTheDevicesProgress()
    {
        using (AccountSite site = new AccountSite())
        using (Session s = Device(() => { PlayerPrefs.SetInt("Kills", 7); PlayerPrefs.SetInt("Level", 3); }))
        {
            Register(s, "ann@example.com", "pw", "pw");
            Assert.Equal("Account created!\nLogging in automatically...", Feedback);
            Assert.False(LoginInterface.instance.Register.activeSelf);
            // Keep pushes the device's progress to the new account, so the service's login answer
            // holds 7 at index 5 (kills) and 3 at index 3 (level), and the lobby shows level 3.
            s.Run("click Canvas/Login/Register/Keep", "wait 1");
            Assert.Equal(7, Authentication.instance.MyAccount.kills);
            Assert.Equal("7", site.Stats("ann@example.com", "pw")[5]);
            Assert.Equal("3", site.Stats("ann@example.com", "pw")[3]);
            Assert.Contains("Canvas/Lobby/Account/Level: 3", s.Screen);
        }
    }

    [Fact]
    public void RegisterThenResetClearsTheDevicesProgressFirst()
    {
        using (AccountSite site = new AccountSite())
        using (Session s = Device(() => PlayerPrefs.SetInt("Kills", 7)))
        {
            Register(s, "ann@example.com", "pw", "pw");
            // Reset zeroes the device's 7 kills before the push, so both the game and the service
            // hold 0 for the new account.
            s.Run("click Canvas/Login/Register/Reset", "wait 1");
            Assert.Equal(0, Authentication.instance.MyAccount.kills);
            Assert.Equal("0", site.Stats("ann@example.com", "pw")[5]);
        }
    }

    [Fact]
    public void RegisterWithASavedAccountMovesTheDevicesProgressToItAndLogsInTheNewOne()
    {
        using (AccountSite site = new AccountSite())
        using (Session s = Device(() =>
        {
            PlayerPrefs.SetString("username", "old@example.com");
            PlayerPrefs.SetString("password", Encryption.Encrypt("old"));
            PlayerPrefs.SetInt("Kills", 4);
        }))
        {
            site.Account("old@example.com", "old", kills: 1);
            Register(s, "new@example.com", "pw", "pw");
            s.Run("wait 2");
            Assert.Equal("new@example.com", Authentication.instance.MyAccount.username);
            Assert.Equal("new@example.com", PlayerPrefs.GetString("username"));
            Assert.Equal("4", site.Stats("old@example.com", "old")[5]);
            Assert.Equal("0", site.Stats("new@example.com", "pw")[5]);
        }
    }

    [Fact]
    public void RegisterRefusesBadInputAndAUsedEmail()
    {
        using (AccountSite site = new AccountSite())
        using (Session s = new Session())
        {
            site.Account("ann@example.com", "pw");
            Register(s, "ann", "pw", "pw");
            Assert.Equal("Invalid Email.\nPlease enter a valid Email.", Feedback);
            Register(s, "bob@example.com", "", "pw");
            Assert.Equal("Invalid Password.", Feedback);
            Register(s, "bob@example.com", "pw", "");
            Assert.Equal("Invalid Password Confirmation.", Feedback);
            Register(s, "bob@example.com", "pw", "px");
            Assert.Equal("Passwords doesn't match!", Feedback);
            Register(s, "ann@example.com", "pw", "pw");
            Assert.Equal("An account with that Username already exists.", Feedback);
            // Only ann's row is on the board, so none of the refused attempts made an account.
            Assert.Single(site.Board("Kills"));
        }
    }

    [Fact]
    public void LogInGivesTheAccountsDataAndTheLobbysRanking()
    {
        using (AccountSite site = new AccountSite())
        using (Session s = new Session())
        {
            // The lobby shows the part of the email before the @ as the name, and the ranking row
            // is built from the pushed level 3, 12 kills and 4 games played.
            site.Account("ann@example.com", "pw", level: 3, kills: 12, played: 4);
            LogIn(s, "ann@example.com", "pw");
            s.Run("wait 0.1");
            Assert.Equal("Success!", Feedback);
            s.Run("wait 1");
            Account a = Authentication.instance.MyAccount;
            Assert.False(a.IsGuest);
            Assert.Equal(new[] { 3, 12, 4 }, new[] { a.level, a.kills, a.gamesPlayed });
            string screen = s.Screen;
            Assert.False(Session.Find<Transform>("Canvas/Login").gameObject.activeSelf);
            Assert.Contains("Canvas/Lobby/Account/PlayerName: ann", screen);
            Assert.Contains("Canvas/Lobby/Account/Level: 3", screen);
            Assert.Contains("Canvas/Lobby/Players/Ranking/Row(Clone): 1. ann - Level 3 - Kills 12 - Played 4", screen);
            Assert.DoesNotContain("Canvas/Lobby/Players/Guest", screen);
            // The device keeps the password's hash, which the service takes, and never the password.
            Assert.Equal(Encryption.Encrypt("pw"), PlayerPrefs.GetString("password"));
        }
    }

    [Fact]
    public void LogInRefusesAWrongPasswordAndAnEmptyName()
    {
        using (AccountSite site = new AccountSite())
        using (Session s = new Session())
        {
            site.Account("ann@example.com", "pw");
            LogIn(s, "ann@example.com", "nope");
            s.Run("wait 0.1");
            Assert.Equal("Incorrect Credentials", Feedback);
            // A refused login leaves the Authenticating panel open; its Back button returns to the
            // main form, where nothing follows the path in the type command, so the name field is
            // left empty.
            Assert.True(Session.Find<Transform>("Canvas/Login/Authenticating").gameObject.activeSelf);
            s.Run("click Canvas/Login/Authenticating/Back", "type Canvas/Login/Main/Username ", "click Canvas/Login/Main/Login");
            Assert.Equal("Invalid Username.", Feedback);
            Assert.True(Authentication.instance.MyAccount.IsGuest);
        }
    }

    [Fact]
    public void LogInToAnotherAccountFirstPushesThePreviousOnesProgress()
    {
        using (AccountSite site = new AccountSite())
        using (Session s = Device(() => { PlayerPrefs.SetString("username", "ann@example.com"); PlayerPrefs.SetString("password", Encryption.Encrypt("pw")); }))
        {
            site.Account("ann@example.com", "pw", played: 5, won: 1, zombieKills: 3);
            site.Account("bob@example.com", "pw2");
            LogIn(s, "bob@example.com", "pw2");
            s.Run("wait 1");
            Assert.Equal("bob@example.com", Authentication.instance.MyAccount.username);
            // The push carries the games lost worked out from ann's played and won games, and keeps
            // her zombie kills.
            string[] ann = site.Board("Kills").Single(r => r.StartsWith("ann@")).Split(';');
            // Games lost: 5 played minus 1 won gives 4, at index 6 of the row; index 7 keeps the 3
            // zombie kills.
            Assert.Equal("4", ann[6]);
            Assert.Equal("3", ann[7]);
        }
    }

    [Fact]
    public void ProgressIsPushedOnSpaceAndOnEachReturnToTheMenu()
    {
        using (AccountSite site = new AccountSite())
        using (Session s = new Session())
        {
            site.Account("ann@example.com", "pw");
            LogIn(s, "ann@example.com", "pw");
            s.Run("wait 1");
            // The kills are changed only in the game's memory, so reading 7 back from the service
            // shows that the Space key pushed them.
            Authentication.instance.MyAccount.kills = 7;
            s.Run("key Space");
            Assert.Equal("7", site.Stats("ann@example.com", "pw")[5]);
            // Deaths are changed without pressing Space; picking a region loads the Main scene,
            // and reading 2 at index 6 shows that this move pushed them.
            Authentication.instance.MyAccount.deaths = 2;
            s.Run("click Canvas/Lobby/Menu/Region", "click Canvas/Lobby/Region/EU", "wait 0.1");
            Assert.Equal("Main", Engine.ActiveSceneName);
            Assert.Equal("2", site.Stats("ann@example.com", "pw")[6]);
        }
    }

    [Fact]
    public void LeaderboardsListEveryAccountInTheServicesOrderAndTheRankPosition()
    {
        using (AccountSite site = new AccountSite())
        using (Session s = new Session())
        {
            // Ann has fewer kills but more games than bob: the lobby list puts ann first, her rank
            // of #2 matches her place by kills, and the Players page lists bob first.
            site.Account("ann@example.com", "pw", kills: 1, played: 9);
            site.Account("bob@example.com", "pw", kills: 5, played: 2);
            LogIn(s, "ann@example.com", "pw");
            s.Run("wait 1");
            Assert.Equal(new[] { "1. ann - Level 1 - Kills 1 - Played 9", "2. bob - Level 1 - Kills 5 - Played 2" }, Rows());
            Assert.Contains("Canvas/Lobby/Account/Rank: Rank: #2", s.Screen);
            s.Run("click Canvas/Lobby/Menu/Players", "wait 0.1");
            Assert.Equal(new[] { "1. bob - Level 1 - Kills 5 - Played 2", "2. ann - Level 1 - Kills 1 - Played 9" }, Rows());
        }
    }

    static string[] Rows()
    {
        // Only rows active in the hierarchy are read, so a list on a hidden panel is not counted;
        // each row's line comes from its Text component.
        return Engine.SceneObjects().Where(g => g.name == "Row(Clone)" && g.activeInHierarchy)
            .Select(g => g.GetComponent<UnityEngine.UI.Text>().text).ToArray();
    }

    [Fact]
    public void RecoverAsksForAValidEmailAndAnswersAKnownOne()
    {
        using (AccountSite site = new AccountSite())
        using (Session s = new Session())
        {
            site.Account("ann@example.com", "pw");
            s.Run("click Canvas/Login/Main/Forgot", "type Canvas/Login/Recover/Email ann", "click Canvas/Login/Recover/Recover");
            Assert.Contains("Feedback/Popup/Text: Please enter a valid email address!", s.Screen);
            s.Run("type Canvas/Login/Recover/Email ann@example.com", "click Canvas/Login/Recover/Recover", "wait 0.1");
            Assert.Contains("Feedback/Popup/Text: We have sent you a recovery email please check your inbox/spam folders.", s.Screen);
        }
    }

    [Fact]
    public void AnAccountWithoutAnEmailResubmitsOne()
    {
        using (AccountSite site = new AccountSite())
        using (Session s = new Session())
        {
            // ann is registered with a plain name rather than an email, which is what opens the
            // email popup after login; bob's address is there to be refused as already in use.
            site.Account("ann", "pw");
            site.Account("bob@example.com", "pw");
            LogIn(s, "ann", "pw");
            s.Run("wait 1");
            Assert.True(Session.Find<Transform>("Canvas/EmailPopup").gameObject.activeSelf);
            // call runs ResubmitEmailField.Resubmit on the popup directly instead of clicking
            // Submit; an address with no @ is refused in the popup's own feedback line.
            s.Run("type Canvas/EmailPopup/Email ann.at.example", "call Canvas/EmailPopup ResubmitEmailField.Resubmit");
            Assert.Contains("Canvas/EmailPopup/Feedback: The email you entered is invalid.", s.Screen);
            s.Run("type Canvas/EmailPopup/Email bob@example.com", "click Canvas/EmailPopup/Submit", "wait 0.1");
            Assert.Contains("Feedback/Popup/Text: The email you entered is already in use.", s.Screen);
            s.Run("type Canvas/EmailPopup/Email ann@example.com", "click Canvas/EmailPopup/Submit", "wait 0.1");
            Assert.False(Session.Find<Transform>("Canvas/EmailPopup").gameObject.activeSelf);
            // The new email replaces the saved username on the device and becomes the account's
            // login name, so logging in with it succeeds, and the lobby lists two rows, one for
            // ann and one for bob.
            Assert.Equal("ann@example.com", PlayerPrefs.GetString("username"));
            Assert.Equal("success", site.Stats("ann@example.com", "pw")[0]);
            Assert.Equal(2, Rows().Length);
        }
    }

    [Fact]
    public void LogOutGoesBackToLoginWithNoAccount()
    {
        using (AccountSite site = new AccountSite())
        using (Session s = new Session())
        {
            site.Account("ann@example.com", "pw");
            LogIn(s, "ann@example.com", "pw");
            // Logout is done from the Main scene, which picking a region loads, so the test also
            // covers the switch back to the LOGIN scene.
            s.Run("wait 1", "click Canvas/Lobby/Menu/Region", "click Canvas/Lobby/Region/US", "wait 0.1");
            Assert.Equal("Main", Engine.ActiveSceneName);
            s.Run("click Canvas/Lobby/Menu/LogOut", "wait 0.1");
            Assert.Equal("LOGIN", Engine.ActiveSceneName);
            Assert.True(Session.Find<Transform>("Canvas/Login/Main").gameObject.activeInHierarchy);
            Assert.False(Session.Find<Transform>("Canvas/Lobby").gameObject.activeSelf);
            Assert.True(Authentication.instance.MyAccount.IsGuest);
            Assert.True(string.IsNullOrEmpty(Authentication.instance.MyAccount.token));
            Assert.DoesNotContain("LOADING", s.Screen);
        }
    }
}
