/*
 * Serializable record of the signed-in player's account, plus a smaller row type for leaderboard
 * entries. Account keeps each stat in a public underscore field and exposes most of them through
 * properties whose setters also write the value to a PlayerPrefs key, so a change such as
 * gamesPlayed++ is saved locally at once. Code that assigns an underscore field directly, as
 * Authentication does when merging server data, changes the value without touching PlayerPrefs.
 */
using UnityEngine;
using DalvoMex.Utilities.Unity.Singleton;
using UnityEngine.Networking;
using System;

[Serializable]
public class Account
{
    /// <summary>
    /// Session token. Authentication sends it as the token field when pushing progress, and
    /// ResubmitEmailField sends it when changing the email.
    /// </summary>
    public string token;
    /// <summary>
    /// Login name; registration accepts only an email address here.
    /// </summary>
    public string username;
    public int _gamesPlayed;
    public int _gamesWon;
    public int _gamesLost;
    /// <summary>
    /// Starts at 1, so a fresh account reads as level 1 before any stats are loaded.
    /// </summary>
    public int _level = 1;
    public float _experience;
    public int _kills;
    public int _deaths;
    public int _zombieKills;
    public int _gameLost;
    public int _gameWin;
    public int _botKills;
    public int _spbotKills;
    public int _spWin;
    public int _spLose;
    public int _gamesPlayedsP;
    /// <summary>
    /// PushProgress and _GetPositionInRanking both return without a request when this is set, so
    /// neither sends a guest's stats.
    /// </summary>
    public bool IsGuest;
    /// <summary>
    /// Filled from the plain integer reply of _GetPositionInRanking.
    /// </summary>
    public int PositionInRanking;
    public int gamesPlayed
    {
        get { return _gamesPlayed; }
        set
        {
            _gamesPlayed = value;
            PlayerPrefs.SetInt("GamesPlayed", _gamesPlayed);
        }
    }
    public int gamesWon
    {
        get { return _gamesWon; }
        set
        {
            _gamesWon = value;
            PlayerPrefs.SetInt("GamesWon", _gamesWon);
        }
    }
    /// <summary>
    /// After a merge, Authentication sets _gamesLost to games played minus games won; for example,
    /// 10 played and 4 won gives 6.
    /// </summary>
    public int gamesLost
    {
        get { return _gamesLost; }
        set
        {
            _gamesLost = value;
        }
    }
    /// <summary>
    /// Writes the Level key. When Authentication merges an older login, it compares the server's
    /// stats against these keys.
    /// </summary>
    public int level
    {
        get { return _level; }
        set
        {
            _level = value;
            PlayerPrefs.SetInt("Level", _level);
        }
    }
    public float experience
    {
        get { return _experience; }
        set
        {
            _experience = value;
            PlayerPrefs.SetFloat("Experience", _experience);
        }
    }
    public int kills
    {
        get { return _kills; }
        set
        {
            _kills = value;
            PlayerPrefs.SetInt("Kills", _kills);
        }
    }
    public int deaths
    {
        get { return _deaths; }
        set
        {
            _deaths = value;
            PlayerPrefs.SetInt("Deaths", _deaths);
        }
    }
    public int zombieKills
    {
        get { return _zombieKills; }
        set
        {
            _zombieKills = value;
            PlayerPrefs.SetInt("ZombieKills", _zombieKills);
        }
    }
    public int gameLost
    {
        get { return _gameLost; }
        set
        {
            _gameLost = value;
            PlayerPrefs.SetInt("GameLost", _gameLost);
        }
    }
    public int gameWin
    {
        get { return _gameWin; }
        set
        {
            _gameWin = value;
            PlayerPrefs.SetInt("GameWin", _gameWin);
        }
    }
    public int botKills
    {
        get { return _botKills; }
        set
        {
            _botKills = value;
            PlayerPrefs.SetInt("BotKills", _botKills);
        }
    }
    public int spbotKills
    {
        get { return _spbotKills; }
        set
        {
            _spbotKills = value;
            PlayerPrefs.SetInt("SpBotKills", _spbotKills);
        }
    }
    public int spWin
    {
        get { return _spWin; }
        set
        {
            _spWin = value;
            PlayerPrefs.SetInt("SpWin", _spWin);
        }
    }
    public int spLose
    {
        get { return _spLose; }
        set
        {
            _spLose = value;
            PlayerPrefs.SetInt("SpLose", _spLose);
        }
    }
    public int gamesPlayedsP
    {
        get { return _gamesPlayedsP; }
        set
        {
            _gamesPlayedsP = value;
            PlayerPrefs.SetInt("GamesPlayedsP", _gamesPlayedsP);
        }
    }
}

/// <summary>
/// One leaderboard row. Authentication fills one per reply line through
/// AccountUtility.ParseRankingData and passes the array to LobbyInterface.FeedRanking; writing
/// these fields has no PlayerPrefs side effects.
/// </summary>
[Serializable]
public class LeaderboardAccount
{
    public string username;
    public int gamesPlayed;
    public int gamesWon;
    public int gamesLost;
    public int level;
    public float experience;
    public int kills;
    public int deaths;
    public int zombieKills;
    public int PositionInRanking;
    public int gameLost;
    public int gameWin;
    public int botKills;
}
