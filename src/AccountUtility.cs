/*
 * Builds the player's Account in two ways and publishes it through
 * Authentication.instance.MyAccount or into the caller's object. A guest account is filled from
 * PlayerPrefs, while a signed-in account is parsed from a ';'-separated server record and merged
 * with the locally stored stats. Leaderboard rows are parsed from the same kind of ';'-separated
 * text into a LeaderboardAccount. A level check compares an account's level against a threshold.
 */
using UnityEngine;

public static class AccountUtility
{
    /// <summary>
    /// Picks a guest name, then copies every stored stat that has a PlayerPrefs key onto a new
    /// guest Account, assigning it as MyAccount. Authentication.instance must exist, and
    /// possibleGuestNames must be non-empty if the random-name branch runs, since Random.Range(0,
    /// Count) returns an index from 0 to Count - 1.
    /// </summary>
    public static void GenerateGuest()
    {
        Account newAccount = new Account();
        newAccount.IsGuest = true;
        //See if guest needs a new name, or uses old one
        if (PlayerPrefs.GetInt("SWAT_LastTime") == 1)
        {
            //Check if user has a saved username
            if (PlayerPrefs.HasKey("CustomName") && !string.IsNullOrEmpty(PlayerPrefs.GetString("CustomName")))
            {
                //Yes, we have a username, load it
                newAccount.username = PlayerPrefs.GetString("CustomName");
            }
            else if (PlayerPrefs.HasKey("username") && !string.IsNullOrEmpty(PlayerPrefs.GetString("username")))
            {
                //Yes, we have a username, load it
                newAccount.username = PlayerPrefs.GetString("username").Split('@')[0];
            }
            else
            {
                //No username, use random guest name
                newAccount.username = Authentication.instance.possibleGuestNames[UnityEngine.Random.Range(0, Authentication.instance.possibleGuestNames.Count)];
            }
        }
        //Check if current guest is logged out
        else if (PlayerPrefs.HasKey("username") && !string.IsNullOrEmpty(PlayerPrefs.GetString("username")) && !PlayerPrefs.HasKey("CustomName"))
        {
            //Yes, we have a username, load it
            newAccount.username = PlayerPrefs.GetString("username").Split('@')[0];
        }
        else if (PlayerPrefs.HasKey("CustomName") && !string.IsNullOrEmpty(PlayerPrefs.GetString("CustomName")))
        {
            //Yes, we have an username, load it
            newAccount.username = PlayerPrefs.GetString("CustomName");
        }
        else
        {
            //No username, use random guest name
            newAccount.username = Authentication.instance.possibleGuestNames[UnityEngine.Random.Range(0, Authentication.instance.possibleGuestNames.Count)];
        }
        // Set after the name is chosen, so every later call takes the first branch, where
        // CustomName outranks the stored username.
        PlayerPrefs.SetInt("SWAT_LastTime", 1);

        // Stats are copied only when their key exists, so missing keys leave the Account's own
        // defaults in place.
        if (PlayerPrefs.HasKey("GamesPlayed"))
        {
            newAccount.gamesPlayed = PlayerPrefs.GetInt("GamesPlayed");
        }

        if (PlayerPrefs.HasKey("GameWin"))
        {
            newAccount._gameWin = PlayerPrefs.GetInt("GameWin");
        }

        if (PlayerPrefs.HasKey("GameLost"))
        {
            newAccount._gameLost = PlayerPrefs.GetInt("GameLost");
        }

        if (PlayerPrefs.HasKey("BotKills"))
        {
            newAccount._botKills = PlayerPrefs.GetInt("BotKills");
        }

        if (PlayerPrefs.HasKey("SpBotKills"))
        {
            newAccount._spbotKills = PlayerPrefs.GetInt("SpBotKills");
        }

        if (PlayerPrefs.HasKey("SpWin"))
        {
            newAccount._spWin = PlayerPrefs.GetInt("SpWin");
        }

        if (PlayerPrefs.HasKey("SpLose"))
        {
            newAccount._spLose = PlayerPrefs.GetInt("SpLose");
        }

        if (PlayerPrefs.HasKey("GamesWon"))
        {
            newAccount._gamesWon = PlayerPrefs.GetInt("GamesWon");
        }

        if (PlayerPrefs.HasKey("GamesLost"))
        {
            newAccount._gamesLost = PlayerPrefs.GetInt("GamesLost");
        }

        if (PlayerPrefs.HasKey("ZombieKills"))
        {
            newAccount._zombieKills = PlayerPrefs.GetInt("ZombieKills");
        }

        // MyAccount is assigned here and again at the end of the method, each time with the same
        // newAccount.
        Authentication.instance.MyAccount = newAccount;

        //Guest Last time
        newAccount.IsGuest = true;
        // This second pass also loads kills, deaths, level, experience (read as a float) and
        // GamesPlayedsP through the underscore members, and records GuestLastTime.
        PlayerPrefs.SetInt("GuestLastTime", 1);
        if (PlayerPrefs.HasKey("GamesPlayed"))
        {
            newAccount._gamesPlayed = PlayerPrefs.GetInt("GamesPlayed");
        }
        if (PlayerPrefs.HasKey("GamesPlayedsP"))
        {
            newAccount._gamesPlayedsP = PlayerPrefs.GetInt("GamesPlayedsP");
        }

        if (PlayerPrefs.HasKey("GameWin"))
        {
            newAccount._gameWin = PlayerPrefs.GetInt("GameWin");
        }

        if (PlayerPrefs.HasKey("GameLost"))
        {
            newAccount._gameLost = PlayerPrefs.GetInt("GameLost");
        }

        if (PlayerPrefs.HasKey("BotKills"))
        {
            newAccount._botKills = PlayerPrefs.GetInt("BotKills");
        }

        if (PlayerPrefs.HasKey("SpBotKills"))
        {
            newAccount._spbotKills = PlayerPrefs.GetInt("SpBotKills");
        }

        if (PlayerPrefs.HasKey("Spwin"))
        {
            newAccount._spWin = PlayerPrefs.GetInt("Spwin");
        }

        if (PlayerPrefs.HasKey("SpLose"))
        {
            newAccount._spLose = PlayerPrefs.GetInt("SpLose");
        }

        if (PlayerPrefs.HasKey("GamesWon"))
        {
            newAccount._gamesWon = PlayerPrefs.GetInt("GamesWon");
        }

        if (PlayerPrefs.HasKey("Kills"))
        {
            newAccount._kills = PlayerPrefs.GetInt("Kills");
        }

        if (PlayerPrefs.HasKey("Deaths"))
        {
            newAccount._deaths = PlayerPrefs.GetInt("Deaths");
        }

        if (PlayerPrefs.HasKey("Level"))
        {
            newAccount._level = PlayerPrefs.GetInt("Level");
        }

        if (PlayerPrefs.HasKey("Experience"))
        {
            newAccount._experience = PlayerPrefs.GetFloat("Experience");
        }

        if (PlayerPrefs.HasKey("ZombieKills"))
        {
            newAccount._zombieKills = PlayerPrefs.GetInt("ZombieKills");
        }

        Authentication.instance.MyAccount = newAccount;
    }

    /// <summary>
    /// Marks the account as signed in and fills its token, name and stats from a server record.
    /// Index 0 is never read, and fields 1 to 13 must all be present and numeric from 3 on.
    /// Otherwise Split and int.Parse throw, and the fields assigned before the failure are kept.
    /// </summary>
    public static void ParseAccountData(Account account, string data)
    {
        account.IsGuest = false;

        string[] data_split = data.Split(';');

        account.token = data_split[1];
        // Layout: 1 token, 2 username, 3 level, 4 experience, 5 kills, 6 deaths, 7 games played, 8
        // games won, 9 zombie kills, 10 SP bot kills, 11 SP wins, 12 SP losses, 13 SP games
        // played.
        account.username = data_split[2];

        //If auth servers data it's bigger than local data store serverside data as account data or vice versa
        if (int.Parse(data_split[3]) >= PlayerPrefs.GetInt("Level"))
        {
            // A missing PlayerPrefs key reads as 0, so the server value always wins then. If the
            // server says 7 and the local level is 5, the level becomes 7. If the server says 5
            // and local is 7, the account's current level is left untouched.
            account.level = int.Parse(data_split[3]);
        }

        // Experience is parsed as an int but compared with the float stored locally, so a
        // fractional server value fails int.Parse.
        if (int.Parse(data_split[4]) >= PlayerPrefs.GetFloat("Experience"))
        {
            account.experience = int.Parse(data_split[4]);
        }

        if (int.Parse(data_split[5]) >= PlayerPrefs.GetInt("Kills"))
        {
            account.kills = int.Parse(data_split[5]);
        }

        if (int.Parse(data_split[6]) >= PlayerPrefs.GetInt("Deaths"))
        {
            account.deaths = int.Parse(data_split[6]);
        }

        if (int.Parse(data_split[7]) >= PlayerPrefs.GetInt("GamesPlayed"))
        {
            account.gamesPlayed = int.Parse(data_split[7]);
        }

        if (int.Parse(data_split[8]) >= PlayerPrefs.GetInt("GamesWon"))
        {
            account.gamesWon = int.Parse(data_split[8]);
        }

        if (int.Parse(data_split[9]) >= PlayerPrefs.GetInt("ZombieKills"))
        {
            account.zombieKills = int.Parse(data_split[9]);
        }

        if (int.Parse(data_split[10]) >= PlayerPrefs.GetInt("SpBotKills"))
        {
            account.spbotKills = int.Parse(data_split[10]);
        }

        if (int.Parse(data_split[11]) >= PlayerPrefs.GetInt("SpWin"))
        {
            account.spWin = int.Parse(data_split[11]);
        }

        if (int.Parse(data_split[12]) >= PlayerPrefs.GetInt("SpLose"))
        {
            account.spLose = int.Parse(data_split[12]);
        }

        if (int.Parse(data_split[13]) >= PlayerPrefs.GetInt("GamesPlayedsP"))
        {
            account.gamesPlayedsP = int.Parse(data_split[13]);
        }
    }

    /// <summary>
    /// Reads one leaderboard row laid out as
    /// username;kills;deaths;level;gamesPlayed;gamesWon;gamesLost;zombieKills.
    /// </summary>
    public static void ParseRankingData(LeaderboardAccount account, string data)
    {
        string[] dataSplit = data.Split(';');

        // Split runs outside the try, so null data throws to the caller. Inside, a short row or a
        // non-numeric field is caught.
        try
        {
            account.username = dataSplit[0].ToString();
            account.kills = int.Parse(dataSplit[1]);
            account.deaths = int.Parse(dataSplit[2]);
            account.level = int.Parse(dataSplit[3]);
            account.gamesPlayed = int.Parse(dataSplit[4]);
            account.gamesWon = int.Parse(dataSplit[5]);
            account.gamesLost = int.Parse(dataSplit[6]);
            account.zombieKills = int.Parse(dataSplit[7]);
        }
        catch
        {
            // An empty username marks a row that failed to parse. Fields assigned before the
            // failure keep their parsed values.
            account.username = string.Empty;
        }
    }

    /// <summary>
    /// Inclusive check: level 5 against required 5 returns true, and level 4 returns false.
    /// </summary>
    public static bool IsEnoughLevel(Account account, int requiredLevel)
    {
        if (account.level >= requiredLevel)
        {
            return true;
        }

        return false;
    }
}
