/*
 * Talks to the account servers through form POSTs run as coroutines, and drives the login screen
 * from the replies. Each public method starts a coroutine that validates input, posts to a page
 * appended to NameServer or DatabaseServer, and looks for marker substrings in the reply text. On
 * login, progress saved in PlayerPrefs under a previously used account is first merged into that
 * account on the server. Then the new account's data is parsed into MyAccount and the lobby opens.
 * MyAccount, the static instance and LoginInterface.instance are shared by all these steps, and
 * the stored username and password prefs link one session to the next.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ControlFreak2;
using UnityEngine;
using UnityEngine.UI;

public class Authentication : MonoBehaviour
{
    public List<string> possibleGuestNames;
    /// <summary>
    /// Set in Awake. Other scripts reach this component, and through it MyAccount, by this field.
    /// </summary>
    public static Authentication instance;
    public Account MyAccount;
    /// <summary>
    /// Base for the register, login, push, getposition and pushemail pages. The page name is
    /// appended directly, so this value must end with a slash.
    /// </summary>
    public string NameServer = "https://auth.solvilia.com/mentol/";
    /// <summary>
    /// Base for the leaderboard and recover pages, joined the same way.
    /// </summary>
    public string DatabaseServer = "https://www.ralvevik.com/database/blockycombatswat/";

    private void Awake()
    {
        instance = this;
        // Kept across scene loads so that MyAccount and any running request coroutines survive the
        // move from login to lobby and game.
        DontDestroyOnLoad(this.gameObject);
    }

    private void Update()
    {
        // Pressing Space pushes current progress at once; PushProgress itself skips guests.
        if (CF2Input.GetKeyDown(KeyCode.Space))
        {
            PushProgress();
        }
    }

    /// <summary>
    /// Each public entry point only starts the matching coroutine. It returns before any request
    /// finishes, and results appear later through the LoginInterface feedback text.
    /// </summary>
    public void Register(string username, string password, string confirmPassword)
    {
        StartCoroutine(_Register(username, password, confirmPassword));
    }

    public void Login(string username, string password)
    {
        StartCoroutine(_Login(username, password));
    }

    /// <summary>
    /// Guest progress is never sent from here.
    /// </summary>
    public void PushProgress()
    {
        if (!MyAccount.IsGuest)
        {
            StartCoroutine(_PushProgress());
        }
    }

    public static bool IsValidEmail(string email)
    {
        return Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
    }

    /// <summary>
    /// Saves the register field as the stored username, then logs in with that field and the
    /// confirmation password, the same pair Reset uses.
    /// </summary>
    public void Keep()
    {
        PlayerPrefs.SetString("username", LoginInterface.instance.RegisterUsername.text);
        StartCoroutine(_Login(LoginInterface.instance.RegisterUsername.text, LoginInterface.instance.RegisterPasswordConfirm.text));
    }

    /// <summary>
    /// Zeroes and then deletes each local stat key, so later reads fall back to their defaults,
    /// then logs in with the register fields.
    /// </summary>
    public void Reset()
    {
        PlayerPrefs.SetInt("Level", 0);
        PlayerPrefs.DeleteKey("Level");
        PlayerPrefs.SetFloat("Experience", 0);
        PlayerPrefs.DeleteKey("Experience");
        PlayerPrefs.SetInt("Kills", 0);
        PlayerPrefs.DeleteKey("Kills");
        PlayerPrefs.SetInt("Deaths", 0);
        PlayerPrefs.DeleteKey("Deaths");
        PlayerPrefs.SetInt("GamesPlayed", 0);
        PlayerPrefs.DeleteKey("GamesPlayed");
        PlayerPrefs.SetInt("GamesWon", 0);
        PlayerPrefs.DeleteKey("GamesWon");
        PlayerPrefs.SetInt("ZombieKills", 0);
        PlayerPrefs.DeleteKey("ZombieKills");

        StartCoroutine(_Login(LoginInterface.instance.RegisterUsername.text, LoginInterface.instance.RegisterPasswordConfirm.text));
    }

    #region Auth Server Communication
    /// <summary>
    /// Validates the registration form and posts it. On success it may merge local progress into
    /// the previously stored account before logging in as the new one.
    /// </summary>
    private IEnumerator _Register(string username, string password, string confirmPassword)
    {
        // The password is encrypted before any check, and only the encrypted form is posted.
        string encryptedPass = Encryption.Encrypt(password);

        // Checks run in this order: email format, empty password, empty confirmation, then
        // equality. The first failure shows a red message and stops.
        if (!IsValidEmail(username))
        {
            LoginInterface.instance.Feedback.color = Color.red;
            LoginInterface.instance.Feedback.text = "Invalid Email.\nPlease enter a valid Email.";
            yield break;
        }

        if (string.IsNullOrEmpty(password))
        {
            LoginInterface.instance.Feedback.color = Color.red;
            LoginInterface.instance.Feedback.text = "Invalid Password.";
            yield break;
        }

        if (string.IsNullOrEmpty(confirmPassword))
        {
            LoginInterface.instance.Feedback.color = Color.red;
            LoginInterface.instance.Feedback.text = "Invalid Password Confirmation.";
            yield break;
        }

        if (password == confirmPassword)
        {
            WWWForm form = new WWWForm();
            form.AddField("username", username);
            form.AddField("password", encryptedPass);

            WWW www = new WWW(NameServer + "register.php", form);
            yield return www;

            if (!string.IsNullOrEmpty(www.error))
            {
                LoginInterface.instance.Feedback.color = Color.red;
                LoginInterface.instance.Feedback.text = "Error:\n" + www.error;
                yield break;
            }

            string result = www.text;

            // Markers are matched with Contains, so order matters: any reply containing Error is
            // shown verbatim before "used" or "Registered Successfully" is looked for.
            if (result.Contains("Error"))
            {
                LoginInterface.instance.Feedback.color = Color.red;
                LoginInterface.instance.Feedback.text = result;
            }
            else
            {
                if (result.Contains("used"))
                {
                    LoginInterface.instance.Feedback.color = Color.red;
                    LoginInterface.instance.Feedback.text = "An account with that Username already exists.";
                }
                else if (result.Contains("Registered Successfully"))
                {
                    LoginInterface.instance.Feedback.color = Color.cyan;
                    LoginInterface.instance.Feedback.text = "Account created!\nLogging in automatically...";
                    
                    // With no stored username there is no earlier account to merge into, so the
                    // form is hidden and no automatic login follows.
                    if (!PlayerPrefs.HasKey("username"))
                    {
                        LoginInterface.instance.Register.SetActive(false);
                        yield break;
                    }

                    WWWForm loginForm = new WWWForm();
                    loginForm.AddField("username", PlayerPrefs.GetString("username"));
                    // The password pref already holds the encrypted value written by _Login, so it
                    // is posted as it is.
                    loginForm.AddField("password", PlayerPrefs.GetString("password"));

                    WWW wwwLogin = new WWW(NameServer + "login.php", loginForm);
                    yield return wwwLogin;

                    // Only a reply with no transport error that contains "success" is split.
                    // Fields are separated by semicolons; index 1 is sent back as the push token,
                    // and indexes 3 to 9 are the server's stats.
                    if (string.IsNullOrEmpty(wwwLogin.error) && wwwLogin.text.Contains("success"))
                    {
                        string[] split = wwwLogin.text.Split(';');
                        // Merge rule: a server value replaces the account's only when it exceeds
                        // the locally saved one. With server level 5 and Level pref 3, level
                        // becomes 5 and the pref is rewritten; with server level 2, the account
                        // keeps its current value.
                        if (int.Parse(split[3]) > PlayerPrefs.GetInt("Level"))
                        {
                            instance.MyAccount.level = int.Parse(split[3]);
                        }
                        if (int.Parse(split[4]) > PlayerPrefs.GetFloat("Experience"))
                        {
                            instance.MyAccount.experience = int.Parse(split[4]);
                        }
                        if (int.Parse(split[5]) > PlayerPrefs.GetInt("Kills"))
                        {
                            instance.MyAccount.kills = int.Parse(split[5]);
                        }
                        if (int.Parse(split[6]) > PlayerPrefs.GetInt("Deaths"))
                        {
                            instance.MyAccount.deaths = int.Parse(split[6]);
                        }
                        if (int.Parse(split[7]) > PlayerPrefs.GetInt("GamesPlayed"))
                        {
                            // Writing the backing fields skips the prefs write; those keys are
                            // deleted below in any case.
                            instance.MyAccount._gamesPlayed = int.Parse(split[7]);
                        }
                        if (int.Parse(split[8]) > PlayerPrefs.GetInt("GamesWon"))
                        {
                            instance.MyAccount._gamesWon = int.Parse(split[8]);
                        }
                        // Zombie kills also take the server value on a tie, unlike the strict
                        // comparisons above.
                        if (int.Parse(split[9]) >= PlayerPrefs.GetInt("ZombieKills"))
                        {
                            instance.MyAccount.zombieKills = int.Parse(split[9]);
                        }

                        // Losses are derived, not read from the reply; for example, 12 played and
                        // 5 won gives 7.
                        instance.MyAccount._gamesLost = instance.MyAccount._gamesPlayed - instance.MyAccount._gamesWon;

                        //Update server info after parsing

                        WWWForm pushForm = new WWWForm();
                        // The push is authorized by the old account's token from this login reply,
                        // not by MyAccount.token.
                        pushForm.AddField("token", split[1]);
                        pushForm.AddField("level", MyAccount.level);
                        pushForm.AddField("exp", MyAccount.experience.ToString());
                        pushForm.AddField("kills", MyAccount.kills);
                        pushForm.AddField("deaths", MyAccount.deaths);
                        pushForm.AddField("gamesPlayed", MyAccount.gamesPlayed);
                        pushForm.AddField("gamesWon", MyAccount.gamesWon);
                        pushForm.AddField("gamesLost", MyAccount.gamesLost);
                        pushForm.AddField("zombieKills", MyAccount.zombieKills);

                        WWW wwwPush = new WWW(NameServer + "push.php", pushForm);
                        yield return wwwPush;

                        // A failed push is only logged; the prefs are cleared below either way.
                        if (!string.IsNullOrEmpty(wwwPush.error))
                        {
                            Debug.Log("Error while pushing progress:\n" + wwwPush.error);
                        }
                        else
                        {
                            Debug.Log("Push Output:\n" + wwwPush.text);
                        }

                        //Prefs reset
                        PlayerPrefs.SetInt("Level", 0);
                        // After the keys are cleared, any later merge compares the server's values
                        // against zero.
                        PlayerPrefs.DeleteKey("Level");
                        PlayerPrefs.SetFloat("Experience", 0);
                        PlayerPrefs.DeleteKey("Experience");
                        PlayerPrefs.SetInt("Kills", 0);
                        PlayerPrefs.DeleteKey("Kills");
                        PlayerPrefs.SetInt("Deaths", 0);
                        PlayerPrefs.DeleteKey("Deaths");
                        PlayerPrefs.SetInt("GamesPlayed", 0);
                        PlayerPrefs.DeleteKey("GamesPlayed");
                        PlayerPrefs.SetInt("GamesWon", 0);
                        PlayerPrefs.DeleteKey("GamesWon");
                        PlayerPrefs.SetInt("ZombieKills", 0);
                        PlayerPrefs.DeleteKey("ZombieKills");
                    }
                    else if (!string.IsNullOrEmpty(wwwLogin.error))
                    {
                        Debug.LogError(wwwLogin.error);
                    }
                    else
                    {
                        Debug.LogError(wwwLogin.text);
                    }

                    // A short pause keeps the success message readable before _Login switches to
                    // the Authenticating screen.
                    yield return new WaitForSeconds(1f);

                    // Started as a separate coroutine, so this one ends while the login runs. The
                    // plain password is passed because _Login encrypts it itself.
                    StartCoroutine(_Login(username, password));
                }
            }
        }
        else
        {
            LoginInterface.instance.Feedback.color = Color.red;
            LoginInterface.instance.Feedback.text = "Passwords doesn't match!";
        }
    }

    /// <summary>
    /// Logs in and merges any progress left under a different stored account. It then loads the new
    /// account into MyAccount and moves to either the lobby or the email popup.
    /// </summary>
    private IEnumerator _Login(string username, string password)
    {
        // The screen switches before validation, so an empty field shows its error on the
        // Authenticating screen.
        LoginInterface.instance.SetScreen(LoginInterface.Screen.Authenticating);
        LoginInterface.instance.Feedback.color = Color.white;
        LoginInterface.instance.Feedback.text = "Authenticating...";

        if (string.IsNullOrEmpty(username))
        {
            LoginInterface.instance.Feedback.color = Color.red;
            LoginInterface.instance.Feedback.text = "Invalid Username.";
            yield break;
        }

        if (string.IsNullOrEmpty(password))
        {
            LoginInterface.instance.Feedback.color = Color.red;
            LoginInterface.instance.Feedback.text = "Invalid Password";
            yield break;
        }

        WWWForm form = new WWWForm();
        form.AddField("username", username);
        form.AddField("password", Encryption.Encrypt(password));

        WWW www = new WWW(NameServer + "login.php", form);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            LoginInterface.instance.Feedback.color = Color.red;
            LoginInterface.instance.Feedback.text = "Error:\n" + www.error;
            yield break;
        }

        string result = www.text;

        // "incorrect" is tested before "success", and any other reply is shown verbatim in red.
        if (result.Contains("incorrect"))
        {
            LoginInterface.instance.Feedback.color = Color.red;
            LoginInterface.instance.Feedback.text = "Incorrect Credentials";
        }
        else if (result.Contains("success"))
        {
            LoginInterface.instance.Feedback.color = Color.white;
            LoginInterface.instance.Feedback.text = "Success!";

            yield return new WaitForSeconds(0.2f);
            LoginInterface.instance.Feedback.text = "Gathering User Data";

            //Check if currently logged in account is different from current account then show pushing progress
            if (PlayerPrefs.HasKey("username") && PlayerPrefs.GetString("username") != username)
            {
                // Reached only when the device last logged in as a different user. This merge
                // mirrors the one in _Register and posts the stored encrypted password.
                WWWForm loginForm = new WWWForm();
                loginForm.AddField("username", PlayerPrefs.GetString("username"));
                loginForm.AddField("password", PlayerPrefs.GetString("password"));

                WWW wwwLogin = new WWW(NameServer + "login.php", loginForm);
                yield return wwwLogin;

                if (string.IsNullOrEmpty(wwwLogin.error) && wwwLogin.text.Contains("success"))
                {
                    string[] split = wwwLogin.text.Split(';');
                    if (int.Parse(split[3]) > PlayerPrefs.GetInt("Level"))
                    {
                        instance.MyAccount.level = int.Parse(split[3]);
                    }
                    if (int.Parse(split[4]) > PlayerPrefs.GetFloat("Experience"))
                    {
                        instance.MyAccount.experience = int.Parse(split[4]);
                    }
                    if (int.Parse(split[5]) > PlayerPrefs.GetInt("Kills"))
                    {
                        instance.MyAccount.kills = int.Parse(split[5]);
                    }
                    if (int.Parse(split[6]) > PlayerPrefs.GetInt("Deaths"))
                    {
                        instance.MyAccount.deaths = int.Parse(split[6]);
                    }
                    if (int.Parse(split[7]) > PlayerPrefs.GetInt("GamesPlayed"))
                    {
                        instance.MyAccount._gamesPlayed = int.Parse(split[7]);
                    }
                    if (int.Parse(split[8]) > PlayerPrefs.GetInt("GamesWon"))
                    {
                        instance.MyAccount._gamesWon = int.Parse(split[8]);
                    }
                    if (int.Parse(split[9]) >= PlayerPrefs.GetInt("ZombieKills"))
                    {
                        instance.MyAccount.zombieKills = int.Parse(split[9]);
                    }

                    instance.MyAccount._gamesLost = instance.MyAccount._gamesPlayed - instance.MyAccount._gamesWon;

                    //Update server info after parsing
                    WWWForm pushForm = new WWWForm();
                    pushForm.AddField("token", split[1]);
                    pushForm.AddField("level", MyAccount.level);
                    pushForm.AddField("exp", MyAccount.experience.ToString());
                    pushForm.AddField("kills", MyAccount.kills);
                    pushForm.AddField("deaths", MyAccount.deaths);
                    pushForm.AddField("gamesPlayed", MyAccount.gamesPlayed);
                    pushForm.AddField("gamesWon", MyAccount.gamesWon);
                    //Add update for games lost
                    pushForm.AddField("gamesLost", MyAccount.gamesLost);
                    pushForm.AddField("zombieKills", MyAccount.zombieKills);

                    WWW wwwPush = new WWW(NameServer + "push.php", pushForm);
                    yield return wwwPush;

                    if (!string.IsNullOrEmpty(wwwPush.error))
                    {
                        Debug.Log("Error while pushing progress:\n" + wwwPush.error);
                    }
                    else
                    {
                        Debug.Log("Push Output:\n" + wwwPush.text);
                    }

                    //Prefs reset
                    PlayerPrefs.SetInt("Level", 0);
                    PlayerPrefs.DeleteKey("Level");
                    PlayerPrefs.SetFloat("Experience", 0);
                    PlayerPrefs.DeleteKey("Experience");
                    PlayerPrefs.SetInt("Kills", 0);
                    PlayerPrefs.DeleteKey("Kills");
                    PlayerPrefs.SetInt("Deaths", 0);
                    PlayerPrefs.DeleteKey("Deaths");
                    PlayerPrefs.SetInt("GamesPlayed", 0);
                    PlayerPrefs.DeleteKey("GamesPlayed");
                    PlayerPrefs.SetInt("GamesWon", 0);
                    PlayerPrefs.DeleteKey("GamesWon");
                    PlayerPrefs.SetInt("ZombieKills", 0);
                    PlayerPrefs.DeleteKey("ZombieKills");
                }
            }

            // Parses the new account's full login reply into MyAccount.
            AccountUtility.ParseAccountData(MyAccount, result);

            // Pushes the freshly loaded account right away; guests are skipped.
            PushProgress();
            //Check if local username equal to name in account registered if not equal clear data
            if (PlayerPrefs.HasKey("username") && MyAccount.username != PlayerPrefs.GetString("username") || PlayerPrefs.GetInt("GuestLastTime") == 1)
            {
                // Reached when the stored username differs from the new account's, or whenever the
                // last session was a guest. Because && binds tighter than ||, the guest flag alone
                // is enough.
                PlayerPrefs.SetString("CustomName", string.Empty);
                PlayerPrefs.DeleteKey("CustomName");
            }
            // The new credentials become the stored pair that the next login compares against; the
            // password is stored encrypted.
            PlayerPrefs.SetInt("GuestLastTime", 0);
            PlayerPrefs.SetString("username", MyAccount.username);
            PlayerPrefs.SetString("password", Encryption.Encrypt(password));

            yield return new WaitForSeconds(0.2f);

            // An account whose login name is not an email address gets the popup instead of the
            // lobby.
            if (!Authentication.IsValidEmail(username))
            {
                LoginInterface.instance.gameObject.SetActive(false);
                LoginInterface.instance.m_emailIsALiePopup.SetActive(true);
            }
            else
            {
                // The lobby opens on screen 2, with the first child of Players shown and the
                // second hidden, and the Played leaderboard is requested.
                LobbyInterface.instance.Feed();
                LoginInterface.instance.gameObject.SetActive(false);
                LobbyInterface.instance.SetScreen(2);
                LobbyInterface.instance.Players.transform.GetChild(0).gameObject.SetActive(true);
                LobbyInterface.instance.Players.transform.GetChild(1).gameObject.SetActive(false);
                GetLeaderboard("Played");
            }
        }
        else
        {
            LoginInterface.instance.Feedback.color = Color.red;
            LoginInterface.instance.Feedback.text = result;
        }
    }

    public void GetLeaderboard(string leaderboardId)
    {
        StartCoroutine(_GetLeaderboard(leaderboardId));
    }

    /// <summary>
    /// Posts the board id, splits the reply into lines and parses each line into a
    /// LeaderboardAccount for the lobby. Errors are only logged.
    /// </summary>
    private IEnumerator _GetLeaderboard(string leaderboardId)
    {
        WWWForm form = new WWWForm();
        form.AddField("id", leaderboardId);

        WWW www = new WWW(DatabaseServer + "leaderboard.php", form);
        yield return www;


        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError(www.error);
        }
        else
        {
            Debug.Log(www.text);

            // "\n".ToCharArray()[0] is simply the newline character.
            string[] data = www.text.Split("\n".ToCharArray()[0]);
            List<LeaderboardAccount> accounts = new List<LeaderboardAccount>();

            // The last piece is skipped because a reply ending in a newline leaves an empty string
            // there. For example, two lines that each end in a newline split into three pieces,
            // the last one empty, which gives two rows.
            for (int i = 0; i < data.Length - 1; i++)
            {
                LeaderboardAccount account = new LeaderboardAccount();
                AccountUtility.ParseRankingData(account, data[i]);
                
                accounts.Add(account);
            }

            LobbyInterface.instance.FeedRanking(accounts.ToArray());
        }
    }

    /// <summary>
    /// Sends MyAccount's current stats with its token. Success is silent, and errors are only
    /// logged.
    /// </summary>
    private IEnumerator _PushProgress()
    {
        WWWForm form = new WWWForm();
        form.AddField("token", MyAccount.token);
        form.AddField("level", MyAccount.level);
        // Experience is a float, so it is sent as text; the other stats use the int overload.
        form.AddField("exp", MyAccount.experience.ToString());
        form.AddField("kills", MyAccount.kills);
        form.AddField("deaths", MyAccount.deaths);
        form.AddField("gamesPlayed", MyAccount.gamesPlayed);
        form.AddField("gamesWon", MyAccount.gamesWon);
        //Add update for games lost
        form.AddField("gamesLost", MyAccount.gamesLost);
        form.AddField("zombieKills", MyAccount.zombieKills);

        WWW www = new WWW(NameServer + "push.php", form);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("Error while pushing progress:\n" + www.error);
        }
    }

    /// <summary>
    /// A public iterator, not a wrapper, so callers must run it with StartCoroutine. For guests it
    /// ends at once.
    /// </summary>
    public IEnumerator _GetPositionInRanking()
    {
        if (!MyAccount.IsGuest)
        {
            WWWForm form = new WWWForm();
            form.AddField("username", MyAccount.username);

            WWW www = new WWW(NameServer + "getposition.php", form);
            yield return www;

            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.Log("Error while getting position in ranking:\n" + www.error);
            }
            else
            {
                // int.Parse throws if the reply is not a plain integer, which ends the coroutine.
                MyAccount.PositionInRanking = int.Parse(www.text);
            }
        }
    }
    #endregion

    public void Recover(string s)
    {
        StartCoroutine(_Recover(s));
    }

    /// <summary>
    /// Asks the database server to send a recovery email; only a valid address is posted.
    /// </summary>
    private IEnumerator _Recover(string username)
    {
        if (!IsValidEmail(username))
        {
            Feedback.ShowPopup("Please enter a valid email address!", 2f);
            yield break;
        }

        WWWForm w = new WWWForm();
        w.AddField("email", username);

        WWW www = new WWW(DatabaseServer + "recover.php", w);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Feedback.ShowPopup("Error:\n" + www.error, 2f);
            yield break;
        }

        // Any reply other than exactly "Unsuccessful." counts as sent; for that exact reply no
        // message is shown.
        if (www.text != "Unsuccessful.")
        {
            Feedback.ShowPopup("We have sent you a recovery email please check your inbox/spam folders.", 2f);
        }
    }
}
