using System;
using System.Collections;
using System.Collections.Generic;
using DalvoMex.Utilities.Unity.Singleton;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Spawns the single-player enemies for the chosen mode (find object, kill a number, survive a
/// time, waves) and counts them.
/// </summary>
public class AiSpawner : Singleton<AiSpawner>
{
    /// <summary>
    /// Enemies now alive; each one removes itself when it dies.
    /// </summary>
    public List<GameObject> aiAlive;
    public int aiSpawned;
    public int kills;
    public int currentWave;
    public int matchTimeInSeconds;
    /// <summary>
    /// When the match started, in seconds since DateTime.MinValue.
    /// </summary>
    public double refTime;

    [Header("UI")]
    public GameObject findObjectModeUI;
    public Text objectsRemainingText;

    /// <summary>
    /// mode is "SpFind Object", "SpKill a number of zombies", "SpTime" or "SpWave"; settings may
    /// hold "MaxAi", "EnemyType", "AiToKill" and "Match time".
    /// </summary>
    public void SetGameMode(string mode, Dictionary<string, string> settings)
    {
        gameMode = mode;
        maxAi = Setting(settings, "MaxAi");
        enemyType = settings.ContainsKey("EnemyType") ? settings["EnemyType"] : "";
        aiToKill = Setting(settings, "AiToKill");
        matchTimeInSeconds = Setting(settings, "Match time");
        refTime = DateTime.Now.Subtract(DateTime.MinValue).TotalSeconds;
    }

    string gameMode;
    string enemyType;
    int maxAi;
    int aiToKill;

    static int Setting(Dictionary<string, string> settings, string key)
    {
        int value;
        return settings.ContainsKey(key) && int.TryParse(settings[key], out value) ? value : 0;
    }

    /// <summary>
    /// Run as a coroutine: calls callback after the given real-time seconds.
    /// </summary>
    public static IEnumerator WaitForSecondsRealtime(float seconds, Action callback)
    {
        // Whole real-time seconds, as SinglePlayerGameManager's: 2.5 waits three seconds.
        for (int i = 0; i < seconds; i++)
            yield return new UnityEngine.WaitForSecondsRealtime(1f);
        callback();
    }
}
