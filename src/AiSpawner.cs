using System;
using System.Collections;
using System.Collections.Generic;
using DalvoMex.Utilities.Unity.Singleton;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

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
    public Text waveText;
    public Text waveMessageText;

    [Header("Spawning")]
    public Transform[] spawnPoints;
    /// <summary>
    /// The enemies of "Zombies", and the soldiers of "Humans" and of "ImZombie", where the player
    /// is the zombie.
    /// </summary>
    public GameObject[] zombies;
    public GameObject[] humans;
    /// <summary>
    /// Seconds between two spawns while fewer than MaxAi are alive.
    /// </summary>
    public float spawnInterval = 1f;

    [Header("Waves")]
    public List<Wave> zombieWaves;
    public List<Wave> humanWaves;
    public float timeBetweenWaves = 5f;

    string gameMode;
    string enemyType;
    int maxAi;
    int aiToKill;
    float nextSpawn;
    float elapsed;
    List<Wave> waves;
    List<WaveAi> waveLeft;
    float waveStartsAt;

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
        waves = enemyType == "Zombies" ? zombieWaves : humanWaves;
        currentWave = 1;

        // A restarted level goes on at the wave that SinglePlayerGameManager.Restart saved.
        string saved;
        if (ConnectMenu.instance.isRoomRestarting && ConnectMenu.instance.lastSpMatchDetail.TryGetValue("CurrentWave", out saved))
            currentWave = Mathf.Clamp(int.Parse(saved), 1, Mathf.Max(1, waves.Count));
        ConnectMenu.instance.lastSpMatchDetail.Remove("CurrentWave");
        ConnectMenu.instance.isRoomRestarting = false;

        if (SinglePlayerGameManager.Instance && SinglePlayerGameManager.Instance.timeText)
            SinglePlayerGameManager.Instance.timeText.SetActive(mode == "SpTime");
        if (waveText)
            waveText.gameObject.SetActive(mode == "SpWave");
    }

    static int Setting(Dictionary<string, string> settings, string key)
    {
        int value;
        return settings.ContainsKey(key) && int.TryParse(settings[key], out value) ? value : 0;
    }

    void Update()
    {
        SinglePlayerGameManager gm = SinglePlayerGameManager.Instance;
        if (string.IsNullOrEmpty(gameMode) || !gm || gm.gameOver)
            return;
        aiAlive.RemoveAll(ai => !ai);

        switch (gameMode)
        {
            case "SpFind Object":
                SpawnUpTo(Prefabs(), spawnPoints);
                if (gm.numberOfCollectibleObjectsToSpawn > 0 && gm.collectibleObjectsPickedUp >= gm.numberOfCollectibleObjectsToSpawn)
                    Win();
                break;
            case "SpKill a number of zombies":
                SpawnUpTo(Prefabs(), spawnPoints);
                if (kills >= aiToKill)
                    Win();
                break;
            case "SpTime":
                SpawnUpTo(Prefabs(), spawnPoints);
                elapsed += Time.deltaTime;
                int left = Mathf.Max(0, Mathf.CeilToInt(matchTimeInSeconds - elapsed));
                gm.timeText.GetComponent<Text>().text = string.Format("Time left: {0:00}:{1:00}", left / 60, left % 60);
                if (elapsed >= matchTimeInSeconds)
                    Win();
                break;
            case "SpWave":
                UpdateWaves();
                break;
        }
    }

    GameObject[] Prefabs()
    {
        return enemyType == "Zombies" ? zombies : humans;
    }

    /// <summary>
    /// One enemy every spawnInterval seconds, at a random point, while fewer than MaxAi are alive.
    /// </summary>
    bool SpawnUpTo(GameObject[] prefabs, IList<Transform> points)
    {
        if (aiAlive.Count >= maxAi || Time.time < nextSpawn || prefabs.Length == 0 || points.Count == 0)
            return false;
        nextSpawn = Time.time + spawnInterval;
        Transform point = points[Random.Range(0, points.Count)];
        GameObject ai = Instantiate(prefabs[Random.Range(0, prefabs.Length)], point.position, point.rotation);
        aiAlive.Add(ai);
        aiSpawned++;
        return true;
    }

    /// <summary>
    /// Each wave shows its message, spawns its enemies (at most MaxAi alive at once) and ends when
    /// they are all dead; the next starts timeBetweenWaves later, and the last one wins.
    /// </summary>
    void UpdateWaves()
    {
        if (Time.time < waveStartsAt || waves.Count == 0)
            return;
        Wave wave = waves[currentWave - 1];
        if (waveLeft == null)
        {
            waveLeft = new List<WaveAi>();
            foreach (WaveAi a in wave.Ai)
                waveLeft.Add(new WaveAi(a.prefab, a.numberToSpawn));
            waveText.text = "Wave#: " + currentWave + "/" + waves.Count;
            waveMessageText.text = wave.msg;
            waveMessageText.gameObject.SetActive(true);
            StartCoroutine(WaitForSecondsRealtime(2, () => waveMessageText.gameObject.SetActive(false)));
            if (wave.sound)
                Audio.instance.PlaySound(wave.sound, 1f, transform.position);
        }

        waveLeft.RemoveAll(a => a.numberToSpawn <= 0);
        if (waveLeft.Count > 0)
        {
            WaveAi next = waveLeft[Random.Range(0, waveLeft.Count)];
            IList<Transform> points = wave.spawnPoints != null && wave.spawnPoints.Count > 0 ? (IList<Transform>)wave.spawnPoints : spawnPoints;
            if (SpawnUpTo(new[] { next.prefab }, points))
                next.numberToSpawn--;
        }
        else if (aiAlive.Count == 0)
        {
            if (currentWave >= waves.Count)
            {
                Win();
                return;
            }
            currentWave++;
            waveLeft = null;
            waveStartsAt = Time.time + timeBetweenWaves;
        }
    }

    /// <summary>
    /// The mode's goal is reached: what the next map needs is kept in Save, and the game is won.
    /// </summary>
    void Win()
    {
        Save save = Save.Instance ? Save.Instance : ConnectMenu.instance.gameObject.AddComponent<Save>();
        save.maxAi = maxAi;
        save.aiToKill = aiToKill;
        save.matchTimeInSeconds = matchTimeInSeconds;
        save.numberOfCollectibleObjectsToSpawn = SinglePlayerGameManager.Instance.numberOfCollectibleObjectsToSpawn;
        save.upgradePoints = SinglePlayerGameManager.Instance.upgradePoints;
        SinglePlayerGameManager.Instance.EndGame(true);
    }

    /// <summary>
    /// Run as a coroutine: calls callback after the given real-time seconds, as
    /// SinglePlayerGameManager's does.
    /// </summary>
    public static IEnumerator WaitForSecondsRealtime(float seconds, Action callback)
    {
        return SinglePlayerGameManager.WaitForSecondsRealtime(seconds, callback);
    }
}
