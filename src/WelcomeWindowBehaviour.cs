/*
 * Fills the welcome window with the current account's name, level, experience bar, rank sprite and
 * statistics. Start, which also runs after every scene load, makes sure a guest account exists
 * before reading Authentication.instance.MyAccount. The statistics are written only after the
 * ranking request coroutine finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WelcomeWindowBehaviour : MonoBehaviour
{
    public static WelcomeWindowBehaviour instance;
    public Text Welcome;
    public Text Username;
    public Slider experience;
    public Text Level;
    public Text Statistics;
    public Image Rank;

    public Text spBotKills, kills, deaths, mpExperience, gamesPlayed, botKills, gameLost, gameWin, spLose, spWin, spPlayed, spDeath;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Reruns Start so the window refreshes whenever a new scene is loaded.
    /// </summary>
    private void OnLevelWasLoaded()
    {
        Start();
    }

    void Start()
    {
        AccountUtility.GenerateGuest();
        instance.SetUserInfo(Authentication.instance.MyAccount.username, Authentication.instance.MyAccount.experience, Authentication.instance.MyAccount.level);

    }

    /// <summary>
    /// The experience bar's range is baseExp times level, so baseExp 100 at level 2 fills at 200.
    /// The Statistics text is cleared here.
    /// </summary>
    public void SetUserInfo(string username, float experience, int level)
    {
        Welcome.text = "Welcome back, " + username + "!";
        Username.text = username;
        this.experience.maxValue = GameResources.instance.baseExp * level;
        this.experience.value = experience;
        Level.text = level.ToString();
        Statistics.text = string.Empty;
        Rank.sprite = GameResources.instance.GetRankSpriteByLevel(level);
        StartCoroutine(GetPositionInRanking());
    }

    /// <summary>
    /// Waits for Authentication's ranking coroutine before writing the texts, so they show the
    /// account as it stands after that request. Multiplayer and single-player figures go to
    /// separate fields.
    /// </summary>
    IEnumerator GetPositionInRanking()
    {
        yield return StartCoroutine(Authentication.instance._GetPositionInRanking());
        mpExperience.text = "Rank: " + Authentication.instance.MyAccount.level;
        gameLost.text = "GameS Lost: "+Authentication.instance.MyAccount.gameLost.ToString();
        gameWin.text = "GameS Win: " + Authentication.instance.MyAccount.gameWin.ToString();
        botKills.text = "Bot Kills: " + Authentication.instance.MyAccount.botKills.ToString();
        gamesPlayed.text = "Games played: " + Authentication.instance.MyAccount.gamesPlayed.ToString();
        kills.text = "Kills: " + Authentication.instance.MyAccount.kills.ToString();
        deaths.text = "Deaths: " + Authentication.instance.MyAccount.deaths.ToString();
        spPlayed.text = "Games Played: " + Authentication.instance.MyAccount.gamesPlayedsP;
        spWin.text = "Level Completed: " + Authentication.instance.MyAccount.spWin;
        spLose.text = "Level Failed: " + Authentication.instance.MyAccount.spLose;
        spBotKills.text = "Bot Kills: " + Authentication.instance.MyAccount.spbotKills;
        spDeath.text = "Your Death: " + Authentication.instance.MyAccount.spLose;
    }
}
