/*
 * Runs a single-player match in Unity. On start it reads the chosen mode, enemy type and limits
 * from ConnectMenu and passes them to AiSpawner. Each frame it keeps one collectible object on the
 * map, refreshes the object counter and opens the tab menu on Tab. Money shown in the HUD goes
 * through the upgradePoints property, which pops a reward text on each increase and hides it after
 * a real-time delay. When a match ends, EndGame runs a coroutine whose main work is guarded by
 * gameOver: it records the win or loss, unlocks further maps, modes or enemy types in PlayerPrefs,
 * stores a best time and fills the win screen. Instance is set only outside a Photon room, and
 * most steps read other singletons such as ConnectMenu, AiSpawner and SingleplayerWinScreen, which
 * must exist in the scene.
 */
using System.Collections;
using System.Collections.Generic;
using DalvoMex.Utilities.Unity.Singleton;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Most scene references below are dereferenced without null checks, so they must be assigned in
/// the inspector.
/// </summary>
public class SinglePlayerGameManager : MonoBehaviour
{
    /// <summary>
    /// Map name written as the only unlocked map when a new game mode is unlocked, so with the
    /// default the new mode's map list becomes ";SpEmpire;".
    /// </summary>
    public string firstMapName = "SpEmpire";
    public Text unlockedMessage;
    public GameObject buttonContinue;
    public GameObject buttonExit;
    public GameObject buttonRestart;
    /// <summary>
    /// True while _SpawnCollectibleObjects is choosing a point, so the per-frame call from Update
    /// does not start a second coroutine.
    /// </summary>
    private bool isSpawningObject;

    /// <summary>
    /// Map unlocked after a free-play win; Start replaces it with the next mission id when a
    /// mission is running. Empty means the current map was the last of its mode, which starts the
    /// mode and enemy unlock chain in IeEndGame.
    /// </summary>
    public string nextMap;

    /// <summary>
    /// Result of the latest IeEndGame call. It is written before the gameOver check, so a later
    /// call can change it even though the end-of-match work runs only once.
    /// </summary>
    public bool wonGame;

    public GameObject healthRegenCountdown;

    public GameObject floatingDamageTextPrefab;

    public GameObject canvas;
    public Camera roomCam;
    public AudioListener roomAL;

    public GameObject settingsMenu;
    public GameObject buyMenu;
    public GameObject buyGunMenu;
    public GameObject weaponsAvailableGrid;

    public Text interactionText;
    public Text hpText;
    public Text grenadeCountText;
    public Text ammoText;

    /// <summary>
    /// Backing value of the money; 2500 applies only until Start copies Save.Instance.upgradePoints
    /// over it.
    /// </summary>
    public int _upgradePoints = 2500;

    /// <summary>
    /// Every assignment refreshes upgradePointsText, but only an increase shows the gain popup. For
    /// example, going from 2500 to 2650 shows "+$150", with a red headshot tag added and the
    /// headshot flag cleared if it was set. Decreases and equal values update the total silently.
    /// </summary>
    public int upgradePoints
    {
        get { return _upgradePoints; }
        set
        {
            if (value > _upgradePoints)
            {
                if (headshot)
                {
                    expForKillText.text = "+$" + (value - _upgradePoints) + "<color=red> HEADSHOT !!!</color>";
                    headshot = false;
                }
                else
                    expForKillText.text = "+$" + (value - _upgradePoints);
                expForKillText.gameObject.SetActive(true);
                // The popup is hidden after two seconds of real time, so a changed Time.timeScale
                // neither stretches nor freezes it.
                StartCoroutine(WaitForSecondsRealtime(2f, () => { HideExpForKillPopup(); }));
            }


            upgradePointsText.text = "$ " + value;
            _upgradePoints = value;
        }
    }

    public int killstreak = 0;
    public double timeLastKill = 0;
    /// <summary>
    /// Read and cleared by the upgradePoints setter on the next increase, so it must be set before
    /// the kill money is added.
    /// </summary>
    [HideInInspector] public bool headshot = false;

    public AudioClip winSound;
    public AudioClip looseSound;

    public Text killingSpreeText;
    public Text expForKillText;
    public Text upgradePointsText;

    public GameObject winScreen;
    public GameObject timeText;

    /// <summary>
    /// Collectibles spawned by this class. Spawning starts only when this list is empty, so entries
    /// must be removed elsewhere for the next object to appear.
    /// </summary>
    public List<GameObject> activeCollectibleObjects;
    public GameObject[] collectibleObjects;
    /// <summary>
    /// Target count shown in the objects counter. Start sets it from ConnectMenu only in "SpFind
    /// Object" mode; otherwise the inspector value stays.
    /// </summary>
    public int numberOfCollectibleObjectsToSpawn;
    public Transform[] collectibleObjectsSpawnPoints;

    /// <summary>
    /// Left number of the "Object#: x/y" counter written each frame; this class only reads it.
    /// </summary>
    public int collectibleObjectsPickedUp;

    /// <summary>
    /// Index of the last used spawn point. -1 matches no index, so the first pick is accepted
    /// whatever it is.
    /// </summary>
    private int lastSpawnPoint = -1;

    /// <summary>
    /// Set once the end-of-match work has started; it blocks repeat runs of IeEndGame and stops Tab
    /// from opening the tab menu.
    /// </summary>
    public bool gameOver = false;

    public Image VehicleCrosshair;

    public Image ReloadingSprite;

    // Singleton
    public static SinglePlayerGameManager Instance;

    /// <summary>
    /// The image is used without a check here, unlike in HideCrosshair.
    /// </summary>
    public void ShowCrosshair(Sprite crosshairSprite)
    {
        VehicleCrosshair.sprite = crosshairSprite;
        VehicleCrosshair.enabled = true;
    }

    public void HideCrosshair()
    {
        // Unity's bool test on the image is false when it is unassigned or destroyed, so hiding is
        // skipped rather than throwing.
        if (VehicleCrosshair)
            VehicleCrosshair.enabled = false;
    }

    void Awake()
    {
        // Outside a Photon room this object becomes the shared Instance. Inside one it disables
        // itself, which stops Start and Update from running, and it does not set Instance.
        if (PhotonNetwork.room == null)
            Instance = this;
        else
            this.enabled = false; // so we don't spawn ai on multiplayer room
    }

    // Start is called before the first frame update
    void Start()
    {
        // A non-empty mission id means a campaign mission spawned this scene, so the mission chain
        // decides the next map instead of the inspector value.
        if (!string.IsNullOrEmpty(MissionHandler.m_curMissionID))
        {
            nextMap = MissionHandler.m_nextMissionID; // in case previous mission spawned this game
        }
        // Saved money replaces the default only when a Save instance exists.
        if (Save.Instance)
            _upgradePoints = Save.Instance.upgradePoints;
        // Game mode selection
        GameResources.instance.CursorLocked = true;
        // Assigning the same value through the property refreshes the money text without a popup,
        // because the popup needs an increase.
        upgradePoints = _upgradePoints;
        // Each mode passes its settings to AiSpawner as string pairs. A mode name with no case
        // leaves AiSpawner unconfigured by this method.
        switch (ConnectMenu.instance.gameMode)
        {
            case "SpFind Object":
                AiSpawner.Instance.SetGameMode("SpFind Object", new Dictionary<string, string>()
                {
                    {"MaxAi", ConnectMenu.instance.maxAi.ToString()},
                    {"EnemyType", ConnectMenu.instance.enemyType}
                });
                // Only this mode sets the target count and shows the find-object UI, whose second
                // child holds the instruction text.
                numberOfCollectibleObjectsToSpawn = ConnectMenu.instance.objectsToFind;
                AiSpawner.Instance.findObjectModeUI.SetActive(true);
                AiSpawner.Instance.findObjectModeUI.transform.GetChild(1).GetComponent<Text>().text =
                    "Find " + numberOfCollectibleObjectsToSpawn + " Objects Hidded In Map To Complete Mission.";
                AiSpawner.Instance.objectsRemainingText.text =
                    "Object#: 0/" + numberOfCollectibleObjectsToSpawn;
                break;
            case "SpKill a number of zombies":
                AiSpawner.Instance.SetGameMode("SpKill a number of zombies", new Dictionary<string, string>()
                {
                    {"MaxAi", ConnectMenu.instance.maxAi.ToString()},
                    {"EnemyType", ConnectMenu.instance.enemyType},
                    {"AiToKill", ConnectMenu.instance.zombiesToKill.ToString()}
                });
                break;
            case "SpTime":
                // MatchTime is multiplied by 60 before it is passed, so a MatchTime of 5 is sent
                // as "300".
                AiSpawner.Instance.SetGameMode("SpTime", new Dictionary<string, string>()
                {
                    {"MaxAi", ConnectMenu.instance.maxAi.ToString()},
                    {"EnemyType", ConnectMenu.instance.enemyType},
                    {"Match time", (ConnectMenu.instance.MatchTime * 60).ToString()}
                });
                break;
            case "SpWave":
                AiSpawner.Instance.SetGameMode("SpWave", new Dictionary<string, string>()
                {
                    {"MaxAi", ConnectMenu.instance.maxAi.ToString()},
                    {"EnemyType", ConnectMenu.instance.enemyType}
                });
                break;
        }
    }

    /// <summary>
    /// The first call does all the end-of-match work and sets gameOver; any later call skips that
    /// block and only reactivates the win screen at the end. On a win SingleplayerWinScreen is
    /// shown at once. On a loss it appears only after the four second wait and the result setup.
    /// </summary>
    IEnumerator IeEndGame(bool Won)
    {
        
        wonGame = Won;
        
        if (wonGame)
        {
            SingleplayerWinScreen.Instance.gameObject.SetActive(true);
        }
        // The weapons grid is hidden on every call, before the gameOver check.
        weaponsAvailableGrid.SetActive(false);

        if (!gameOver)
        {
            if (Won)
            {
                Audio.instance.PlaySound(winSound, 1f, transform.position);
                Authentication.instance.MyAccount.spWin += 1;
                
                // Leaving a vehicle is attempted inside a try, so a missing detector or vehicle
                // does not stop the win handling.
                try
                {
                    if (VehicleDetector.instance.CurrentVehicle)
                    {
                        VehicleDetector.instance.CurrentVehicle.SendMessage("ExitVehicle");
                    }
                }
                catch
                {
                    // Null ref...
                }

                // Free play (no mission id) unlocks content in PlayerPrefs; a campaign mission is
                // handled in the else branch.
                if (string.IsNullOrEmpty(MissionHandler.m_curMissionID))
                {
                    if (!string.IsNullOrEmpty(nextMap))
                    {
                        // Maps are kept as one string per enemy type and mode, each name wrapped
                        // in semicolons. Appending ";B;" to ";A;" gives ";A;;B;", and splitting on
                        // ';' then leaves empty entries that the Contains checks ignore.
                        PlayerPrefs.SetString(ConnectMenu.instance.enemyType + ConnectMenu.instance.gameMode +
                                              "UnlockedMaps",
                            PlayerPrefs.GetString(ConnectMenu.instance.enemyType + ConnectMenu.instance.gameMode +
                                                  "UnlockedMaps") + ";" + nextMap + ";");
                    }
                    else
                    {
                        // Winning the last map of a mode unlocks the next mode in the order find
                        // object, kill count, time, wave. Winning the last wave map unlocks the
                        // next enemy type instead.
                        string newMode = string.Empty;
                        switch (ConnectMenu.instance.gameMode)
                        {
                            case "SpFind Object":
                                var gameModes =
                                    new List<string>(
                                        PlayerPrefs.GetString(ConnectMenu.instance.enemyType + "UnlockedGameModes")
                                            .Split(";".ToCharArray()));
                                // The message and unlock happen only the first time; once the next
                                // mode is in the list, this win unlocks nothing.
                                if (!gameModes.Contains("SpKill a number of zombies"))
                                {
                                    newMode = "SpKill a number of zombies";
                                    unlockedMessage.gameObject.SetActive(true);
                                    unlockedMessage.text =
                                        "Congratulations you have completed every map for find object mode and have unlocked the number survival mode!";
                                }

                                break;
                            case "SpKill a number of zombies":
                                gameModes =
                                    new List<string>(
                                        PlayerPrefs.GetString(ConnectMenu.instance.enemyType + "UnlockedGameModes")
                                            .Split(";".ToCharArray()));
                                if (!gameModes.Contains("SpTime"))
                                {
                                    newMode = "SpTime";
                                    unlockedMessage.gameObject.SetActive(true);
                                    unlockedMessage.text =
                                        "Congratulations you have completed every map for the number survival mode and have unlocked the time survival mode!";
                                }

                                break;
                            case "SpTime":
                                gameModes =
                                    new List<string>(
                                        PlayerPrefs.GetString(ConnectMenu.instance.enemyType + "UnlockedGameModes")
                                            .Split(";".ToCharArray()));
                                if (!gameModes.Contains("SpWave"))
                                {
                                    newMode = "SpWave";
                                    unlockedMessage.gameObject.SetActive(true);
                                    unlockedMessage.text =
                                        "Congratulations you have completed every map for the time survival mode and have unlocked the wave survival mode!";
                                }

                                break;
                            case "SpWave":
                                // Enemy types unlock in the order Zombies, Humans, ImZombie.
                                // Finishing ImZombie only shows the final message, since nothing
                                // is left to unlock.
                                switch (ConnectMenu.instance.enemyType)
                                {
                                    case "Zombies":
                                        var enemyTypes =
                                            new List<string>(PlayerPrefs.GetString("UnlockedEnemys").Split(";"
                                                .ToCharArray()));
                                        if (!enemyTypes.Contains("Humans"))
                                        {
                                            PlayerPrefs.SetString("UnlockedEnemys",
                                                PlayerPrefs.GetString("UnlockedEnemys") + "Humans;");
                                            unlockedMessage.gameObject.SetActive(true);
                                            unlockedMessage.text =
                                                "Congratulations you have completed every map for every mode of the zombies enemy type!";
                                        }

                                        break;
                                    case "Humans":
                                        enemyTypes =
                                            new List<string>(PlayerPrefs.GetString("UnlockedEnemys").Split(";"
                                                .ToCharArray()));
                                        if (!enemyTypes.Contains("ImZombie"))
                                        {
                                            PlayerPrefs.SetString("UnlockedEnemys",
                                                PlayerPrefs.GetString("UnlockedEnemys") + "ImZombie;");
                                            unlockedMessage.gameObject.SetActive(true);
                                            unlockedMessage.text =
                                                "Congratulations you have completed every map for every mode of the zombie vs human enemy type!";
                                        }

                                        break;
                                    case "ImZombie":
                                        unlockedMessage.gameObject.SetActive(true);
                                        unlockedMessage.text =
                                            "Congratulations you have completed every map for every game mode!";
                                        break;
                                }

                                break;
                        }

                        // The new mode is appended once to the enemy type's mode list; the re-read
                        // of that list keeps it from being added twice. Its map list is then
                        // overwritten so that only firstMapName is open.
                        if (!string.IsNullOrEmpty(newMode))
                        {
                            if (!new List<string>(PlayerPrefs.GetString(ConnectMenu.instance.enemyType + "UnlockedGameModes")
                                .Split(";".ToCharArray())).Contains(newMode))
                            {
                                Debug.Log("Enemy type: " + ConnectMenu.instance.enemyType);
                                Debug.Log("Next mod: " + newMode);
                                Debug.Log("String to set: " + PlayerPrefs.GetString(ConnectMenu.instance.enemyType + "UnlockedGameModes") + newMode + ";");
                                
                                PlayerPrefs.SetString(ConnectMenu.instance.enemyType + "UnlockedGameModes",
                                    PlayerPrefs.GetString(ConnectMenu.instance.enemyType + "UnlockedGameModes") +
                                    newMode + ";");

                                PlayerPrefs.SetString(ConnectMenu.instance.enemyType + newMode + "UnlockedMaps",
                                    ";" + firstMapName + ";");
                            }
                        }
                    }
                }
                else // Campaign mode
                {
                    // With no next mission the campaign is over, so the continue, exit and restart
                    // buttons are hidden and only the completion message remains.
                    if (string.IsNullOrEmpty(MissionHandler.m_nextMissionID))
                    {
                        unlockedMessage.gameObject.SetActive(true);
                        buttonContinue.gameObject.SetActive(false);
                        buttonExit.gameObject.SetActive(false);
                        buttonRestart.gameObject.SetActive(false);
                        unlockedMessage.text = "Congratulations you have completed the campagin!";
                    }
                }
            }
            else // Loosing game
            {
                // A loss hides any vehicle crosshair, plays the losing sound and counts a loss on
                // the account.
                HideCrosshair();
                Audio.instance.PlaySound(looseSound, 1f, this.transform.position);
                Authentication.instance.MyAccount.spLose += 1;
            }

            // gameOver is set before the first yield, so a call arriving during the waits below
            // skips this block.
            gameOver = true;

            if (!wonGame)
            {
                // The wait uses scaled time, so a Time.timeScale of 0 would hold the room camera
                // off.
                yield return new WaitForSeconds(4f);
                roomCam.enabled = true;
            }
            else
            {
                // On a win the whole hierarchy holding AmmoDisplay is removed at once, the room
                // camera takes over and each AI still listed as alive is destroyed. Destroy is
                // deferred to the end of the frame, so it does not disturb the loop over aiAlive.
                Object.DestroyImmediate(AmmoDisplay.instance.transform.root.gameObject);
                RoomMultiplayerMenu.instance.roomCamera.SetActive(true);

                foreach (var ai in AiSpawner.Instance.aiAlive)
                {
                    Destroy(ai);
                }
            }

            // For both outcomes the results screen is shown and the tab menu hidden.
            winScreen.SetActive(true);
            tabmenusp.Instance.gameObject.SetActive(false);

            // Elapsed time is now minus refTime, both in seconds since DateTime.MinValue, rounded
            // to whole seconds. A lower value is better, so the stored best is replaced only by a
            // win in a smaller time. "SpTime" has no case and keeps time at 0.
            var time = 0;
            // Each case follows one pattern. With a stored best, a faster win replaces it and any
            // other result shows the stored best. Without one, only a win stores and shows its
            // time.
            switch (ConnectMenu.instance.gameMode)
            {
                case "SpFind Object":
                    if (PlayerPrefs.HasKey("SpFind Object best time"))
                    {
                        // A loss only shows the stored best time; it sets none.
                        if (Won && PlayerPrefs.GetInt("SpFind Object best time") >
                            Mathf.CeilToInt((float) (int) (System.DateTime.Now.Subtract(System.DateTime.MinValue)
                                .TotalSeconds - AiSpawner.Instance.refTime)))
                        {
                            PlayerPrefs.SetInt("SpFind Object best time",
                                Mathf.CeilToInt(
                                    (float) (int) (System.DateTime.Now.Subtract(System.DateTime.MinValue).TotalSeconds -
                                             AiSpawner.Instance.refTime)));
                            time = Mathf.CeilToInt(
                                (float) (int) (System.DateTime.Now.Subtract(System.DateTime.MinValue).TotalSeconds -
                                         AiSpawner.Instance.refTime));
                        }
                        else
                        {
                            time = PlayerPrefs.GetInt("SpFind Object best time");
                        }
                    }
                    else if (Won)
                    {
                        time = Mathf.CeilToInt(
                            (float) (int) (System.DateTime.Now.Subtract(System.DateTime.MinValue).TotalSeconds -
                                     AiSpawner.Instance.refTime));
                        PlayerPrefs.SetInt("SpFind Object best time",
                            Mathf.CeilToInt(
                                (float) (int) (System.DateTime.Now.Subtract(System.DateTime.MinValue).TotalSeconds -
                                         AiSpawner.Instance.refTime)));
                    }

                    break;
                case "SpKill a number of zombies":
                    if (PlayerPrefs.HasKey("SpKill a number of zombies best time"))
                    {
                        if (Won && PlayerPrefs.GetInt("SpKill a number of zombies best time") >
                            Mathf.CeilToInt((float) (int) (System.DateTime.Now.Subtract(System.DateTime.MinValue)
                                .TotalSeconds - AiSpawner.Instance.refTime)))
                        {
                            time = Mathf.CeilToInt(
                                (float) (int) (System.DateTime.Now.Subtract(System.DateTime.MinValue).TotalSeconds -
                                         AiSpawner.Instance.refTime));
                            PlayerPrefs.SetInt("SpKill a number of zombies best time",
                                Mathf.CeilToInt(
                                    (float) (int) (System.DateTime.Now.Subtract(System.DateTime.MinValue).TotalSeconds -
                                             AiSpawner.Instance.refTime)));
                        }
                        else
                        {
                            time = PlayerPrefs.GetInt("SpKill a number of zombies best time");
                        }
                    }
                    else if (Won)
                    {
                        time = Mathf.CeilToInt(
                            (float) (int) (System.DateTime.Now.Subtract(System.DateTime.MinValue).TotalSeconds -
                                     AiSpawner.Instance.refTime));
                        PlayerPrefs.SetInt("SpKill a number of zombies best time",
                            Mathf.CeilToInt(
                                (float) (int) (System.DateTime.Now.Subtract(System.DateTime.MinValue).TotalSeconds -
                                         AiSpawner.Instance.refTime)));
                    }

                    break;
                case "SpWave":
                    if (PlayerPrefs.HasKey("SpWave best time"))
                    {
                        if (Won && PlayerPrefs.GetInt("SpWave best time") >
                            Mathf.CeilToInt((float) (int) (System.DateTime.Now.Subtract(System.DateTime.MinValue)
                                .TotalSeconds - AiSpawner.Instance.refTime)))
                        {
                            time = Mathf.CeilToInt(
                                (float) (int) (System.DateTime.Now.Subtract(System.DateTime.MinValue).TotalSeconds -
                                         AiSpawner.Instance.refTime));
                            PlayerPrefs.SetInt("SpWave best time",
                                Mathf.CeilToInt(
                                    (float) (int) (System.DateTime.Now.Subtract(System.DateTime.MinValue).TotalSeconds -
                                             AiSpawner.Instance.refTime)));
                        }
                        else
                        {
                            time = PlayerPrefs.GetInt("SpWave best time");
                        }
                    }
                    else if (Won)
                    {
                        time = Mathf.CeilToInt(
                            (float) (int) (System.DateTime.Now.Subtract(System.DateTime.MinValue).TotalSeconds -
                                     AiSpawner.Instance.refTime));
                        PlayerPrefs.SetInt("SpWave best time",
                            Mathf.CeilToInt(
                                (float) (int) (System.DateTime.Now.Subtract(System.DateTime.MinValue).TotalSeconds -
                                         AiSpawner.Instance.refTime)));
                    }

                    break;
            }

            // A time of 0 hides the best time line; this happens for "SpTime", for a loss before
            // any best time and for a run that ends within the first second.
            if (time == 0)
            {
                SingleplayerWinScreen.Instance.bestTimeText.SetActive(false);
            }
            else
            {
                // Integer division splits the total, so 125 becomes 02:05. Minutes wrap at 60, so
                // 3725 also shows 02:05.
                int seconds = Mathf.FloorToInt (time % 60);
                int minutes = Mathf.FloorToInt (time / 60 % 60);
                SingleplayerWinScreen.Instance.bestTimeText.GetComponent<Text>().text = "Your best time: " + string.Format("{0:00}:{1:00}",minutes,seconds);
            }
            // Kills are AI spawned minus the entries still in aiAlive.
            SingleplayerWinScreen.Instance.killsText.GetComponent<Text>().text =
                "Kills: " + (AiSpawner.Instance.aiSpawned - AiSpawner.Instance.aiAlive.Count);
            // Disabling AiSpawner stops its Unity update calls, and the cursor is unlocked for the
            // results screen.
            AiSpawner.Instance.enabled = false;
            GameResources.instance.CursorLocked = false;

            if (Won)
            {
                SingleplayerWinScreen.Instance.winIcon.SetActive(true);
                SingleplayerWinScreen.Instance.looseIcon.SetActive(false);
                // On a win the current mission is marked completed and the next one unlocked. The
                // keys are built by concatenation, so an empty id gives the key "MissionState".
                // PlayerPrefs.Save then writes every change made above to storage.
                PlayerPrefs.SetInt("Mission" + MissionHandler.m_curMissionID + "State",
                    (int)Mission.State.Completed); // set the mission state to completed
                PlayerPrefs.SetInt("Mission" + MissionHandler.m_nextMissionID + "State",
                    (int)Mission.State.Unlocked); // set the next mission state to known
                PlayerPrefs.Save();
            }
            else
            {
                SingleplayerWinScreen.Instance.winIcon.SetActive(false);
                SingleplayerWinScreen.Instance.looseIcon.SetActive(true);
            }

            // After a win with no next map, the results stay for ten seconds of scaled time and
            // then the tab menu's in-game disconnect coroutine runs.
            if (string.IsNullOrEmpty(nextMap) && Won)
            {
                yield return new WaitForSeconds(10f);
                StartCoroutine(tabmenusp.Instance._IngameDisconnect());
            }

            yield return new WaitForEndOfFrame();
        }

        SingleplayerWinScreen.Instance.gameObject.SetActive(true);
    }

    public void EndGame(bool Won)
    {
        // The work runs as a coroutine on this object, so it stops if the object is deactivated or
        // destroyed before it finishes.
        StartCoroutine(IeEndGame(Won));
    }

    /// <summary>
    /// Reloads the current scene to replay the match. Before loading it flags the room as
    /// restarting, records the current wave in the last match details, shows a loading popup and
    /// counts a game played.
    /// </summary>
    public void Restart()
    {
        Feedback.ClosePopup();
        ConnectMenu.instance.isRoomRestarting = true;
        ConnectMenu.instance.lastSpMatchDetail.Add("CurrentWave",
            AiSpawner.Instance.currentWave.ToString());
        Feedback.ShowPopup("Loading...", 10f);
        Authentication.instance.MyAccount.gamesPlayedsP += 1;
        Application.LoadLevel(Application.loadedLevelName);
        // Time.timeScale is static and survives a scene load, so it is reset to 1 for the reloaded
        // match.
        Time.timeScale = 1f;
    }

    /// <summary>
    /// Update calls this every frame. A new object is requested only when none is being placed and
    /// the active list is empty, so this path keeps at most one collectible on the map.
    /// </summary>
    public void SpawnCollectibleObjects()
    {
        if (!isSpawningObject)
        {
            if (activeCollectibleObjects.Count == 0)
            {
                isSpawningObject = true;
                StartCoroutine(_SpawnCollectibleObjects());
            }
        }
    }
    

    /// <summary>
    /// Picks a random spawn point, waiting one frame per attempt, until it finds one that no active
    /// collectible sits on and that differs from the last one used. The array must be non-empty,
    /// and after the first spawn it needs at least two points, or no index other than
    /// lastSpawnPoint exists and the loop keeps going.
    /// </summary>
    IEnumerator _SpawnCollectibleObjects()
    {
        bool spawnPointOccupied = false;
        Transform spawnPoint = null;
        // Random.Range with ints excludes the upper bound, so indices run from 0 to Length - 1.
        // This first pick is replaced inside the loop.
        int spawnPointIndex = Random.Range(0, collectibleObjectsSpawnPoints.Length);
        do
        {
            spawnPointIndex = Random.Range(0, collectibleObjectsSpawnPoints.Length);
            spawnPoint = collectibleObjectsSpawnPoints[spawnPointIndex];
            if (activeCollectibleObjects.Count == 0)
                spawnPointOccupied = false;
            else
            {
                // The flag ends true if any active object is at the spawn point's position: a
                // match breaks out of the loop, and a miss resets the flag for the next object.
                foreach (var obj in activeCollectibleObjects)
                {
                    if (obj.transform.position == spawnPoint.transform.position)
                    {
                        spawnPointOccupied = true;
                        break;
                    }
                    else
                    {
                        spawnPointOccupied = false;
                    }
                }
            }

            yield return null;
        } while (spawnPointOccupied || spawnPointIndex == lastSpawnPoint);

        lastSpawnPoint = spawnPointIndex;
        // A random prefab from collectibleObjects is placed at the chosen point. Adding it to the
        // list and clearing the flag let the next request through once the list is empty again.
        var go = Instantiate(collectibleObjects[Random.Range(0, collectibleObjects.Length)], spawnPoint.position,
            Quaternion.identity);
        activeCollectibleObjects.Add(go);
        isSpawningObject = false;
    }

    private bool blockMe = false;

    public void Update()
    {
        // Update runs the spawner check, keeps the counter text current and handles Tab.
        SpawnCollectibleObjects();
        AiSpawner.Instance.objectsRemainingText.text =
            "Object#: " + collectibleObjectsPickedUp + "/" + numberOfCollectibleObjectsToSpawn;
        // blockMe is worked out at the end of each frame, so an open buy menu blocks Tab from the
        // following frame on.
        if (!blockMe)
        {
            // Tab opens the tab menu only while settings and the results screen are closed and the
            // match is not over. With any enemy type other than ImZombie, both buy menus must be
            // closed too.
            if ((ControlFreak2.CF2Input.GetKeyDown(KeyCode.Tab) && !settingsMenu.activeInHierarchy &&
                 !winScreen.activeInHierarchy && !Instance.gameOver))
            {
                if (ConnectMenu.instance.enemyType != "ImZombie")
                {
                    if (!MultiplayerBuyGunMenu.Instance.buyMenu.activeInHierarchy &&
                        !MultiplayerBuyAmmoAndHp.Instance.buyMenu.activeInHierarchy)
                    {
                        weaponsAvailableGrid.SetActive(false);
                        tabmenusp.Instance.Show();
                    }
                }
                else
                {
                    weaponsAvailableGrid.SetActive(false);
                    tabmenusp.Instance.Show();
                }
            }
            else if (ControlFreak2.CF2Input.GetKeyDown(KeyCode.Tab) && settingsMenu.activeInHierarchy)
            {
                // Tab while settings are open goes back from settings to the tab menu.
                tabmenusp.Instance.gameObject.SetActive(true);
                settingsMenu.gameObject.SetActive(false);
            }
        }

        AiSpawner.Instance.objectsRemainingText.text =
            "Object#: " + collectibleObjectsPickedUp + "/" + numberOfCollectibleObjectsToSpawn;

        // Each singleton and its menu are null-checked before use, so a missing buy menu counts as
        // closed.
        if ((MultiplayerBuyGunMenu.Instance && MultiplayerBuyGunMenu.Instance.buyMenu &&
             MultiplayerBuyGunMenu.Instance.buyMenu.activeInHierarchy) || 
            (MultiplayerBuyAmmoAndHp.Instance && MultiplayerBuyAmmoAndHp.Instance.buyMenu &&
             MultiplayerBuyAmmoAndHp.Instance.buyMenu.activeInHierarchy))
        {
            blockMe = true;
        }
        else
        {
            blockMe = false;
        }
    }

    void HideExpForKillPopup()
    {
        expForKillText.gameObject.SetActive(false);
    }

    /// <summary>
    /// Waits in whole real-time seconds, unaffected by Time.timeScale, then calls the callback. The
    /// loop runs once per started second, so 2 waits two seconds and 2.5 waits three. Zero or less
    /// calls back on the first step.
    /// </summary>
    public static IEnumerator WaitForSecondsRealtime(float seconds, System.Action callback)
    {
        for (int i = 0; i < seconds; i++)
        {
            yield return new WaitForSecondsRealtime(1f);
        }

        callback();
    }
}
