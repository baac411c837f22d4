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
        throw new NotImplementedException("issue 7");
    }

    /// <summary>
    /// Run as a coroutine: calls callback after the given real-time seconds.
    /// </summary>
    public static IEnumerator WaitForSecondsRealtime(float seconds, Action callback)
    {
        throw new NotImplementedException("issue 7");
    }
}
