/*
 * Runs the Survival wave mode over Photon. Only the master client spawns zombies, and it drops
 * each finished wave from the head of zombieWaves so its current wave sits at index 0. Other
 * clients keep the full list and index it by currentWave - 1. Wave timing comes from
 * PhotonNetwork.time measured against lastTimeWaveEnded, which the master sets for everyone
 * through buffered RPCs so that late joiners see the same countdown. Awake shares maxAi, backs up
 * the waves for Reset and points every wave at the shared spawn points, then waits for network
 * time before starting wave one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class MultiplayerWaveManager : Photon.PunBehaviour
{
    public List<Transform> waveSpawnPoints;
    public AudioClip WaveMultiplayerWinSound;

    public static MultiplayerWaveManager instance;

    /// <summary>
    /// Number of zombies allowed alive at once; the master recomputes it every FixedUpdate from the
    /// per-player setting.
    /// </summary>
    public int maxAi = 1;
    //Time between waves
    public int timeBetweenWaves;

    public Text timeBetweenWavesCountdownText;
    public Text waveMessagePopupText;

    //Zombie list
    public List<GameObject> aiAlive;

    //Wave list
    public List<Wave> zombieWaves;
    /// <summary>
    /// Copy of the waves holding each wave's own spawn points, taken in Awake before those lists
    /// are replaced; Reset rebuilds zombieWaves from it.
    /// </summary>
    public List<Wave> BackUpListZombie = new List<Wave>();

    public AudioClip startWaveSound;
    public AudioClip endWaveSound;

    int aiSpawned;

    [HideInInspector]
    public double lastTimeWaveEnded;

    //Private values
    int currentWave = 1;
    /// <summary>
    /// Alive plus unspawned zombies of the current wave, as last sent by the master; non-master
    /// clients only display it.
    /// </summary>
    int aiRemaining;

    public Text currentWaveText;
    public Text aiRemainingText;
    public Text survivorsAliveText;
    public Text spectatorsText;
    public Text killsText;

    public int maxAILimit = 25;

    /// <summary>
    /// Limits the wave-start sound and the WaveStarted RPC to one firing while the rounded elapsed
    /// time equals timeBetweenWaves, since FixedUpdate runs many times within that second.
    /// </summary>
    bool firedOnce;

    public GameObject popup;

    void Awake()
    {
        instance = this;

        // Buffered via the server so that clients joining later also receive the master's maxAi.
        if (PhotonNetwork.room != null)
            if (PhotonNetwork.isMasterClient)
                photonView.RPC("SetMaxAi", PhotonTargets.AllBufferedViaServer, ConnectMenu.instance.maxAi);

        // Outside a room, or in any mode but Survival, the component turns itself off and does
        // nothing more.
        if (PhotonNetwork.room == null || PhotonNetwork.room.customProperties["GameMode"].ToString() != "Survival")
        {
            enabled = false;
            return;
        }

        // The spawn point lists are copied into new lists, so clearing the live lists below leaves
        // the backup intact.
        foreach (Wave w in zombieWaves)
        {
            List<Transform> newList = new List<Transform>();

            foreach (Transform t in w.spawnPoints)
                newList.Add(t);

            BackUpListZombie.Add(new Wave(w.msg, w.Ai, w.sound, newList));
        }

        //Replace alll spawnpoints with the magement spawnpoints
        foreach (Wave w in zombieWaves)
        {
            w.spawnPoints.Clear();

            foreach (Transform t in waveSpawnPoints)
            {
                w.spawnPoints.Add(t);
            }
        }

        // The coroutine waits for Photon's clock before the master starts wave one.
        StartCoroutine(InitWhenNetworkTimeIsSet());
    }

    /// <summary>
    /// Stores the master's value here and in ConnectMenu; FixedUpdate multiplies the ConnectMenu
    /// value by the player count.
    /// </summary>
    [PunRPC]
    public void SetMaxAi(int max)
    {
        maxAi = max;
        ConnectMenu.instance.maxAi = max;
    }

    /// <summary>
    /// Called whenever the master client switches
    /// </summary>
    /// <param name="newMasterClient"></param>
    public override void OnMasterClientSwitched(PhotonPlayer newMasterClient)
    {
        //If the zombie game mode was chosen enable the popup
        if (RoomMultiplayerMenu.instance.gameMode == "Survival")
        {
            popup.SetActive(true);
        }

        //If this is the new master client remove the waves already done
        if (PhotonNetwork.isMasterClient)
        {
            //Remove all waves already done
            for (int i = 0; i < currentWave - 1; i++)
                zombieWaves.RemoveAt(0);

            // After finished waves are dropped above (currentWave 3 removes two, leaving the
            // current wave at index 0), this restarts the between-wave countdown from now for
            // everyone, buffered for late joiners.
            PhotonView.Get(gameObject).RPC("SetCurrentWave", PhotonTargets.AllBuffered, currentWave, System.Math.Round(PhotonNetwork.time));
        }
    }

    /// <summary>
    /// A rounded time of 0 is treated as not yet set, so the loop polls once a second until it
    /// changes.
    /// </summary>
    IEnumerator InitWhenNetworkTimeIsSet()
    {
        //Wait for photon to  have a value
        while (System.Math.Round(PhotonNetwork.time) == 0)
            yield return new WaitForSeconds(1);

        if (PhotonNetwork.room.customProperties["GameMode"].ToString() != "Survival")
            enabled = false;
        else
        {
            GameResources.instance.CursorLocked = false;

            //Set some values
            if (PhotonNetwork.isMasterClient)
                gameObject.GetPhotonView().RPC("init", PhotonTargets.AllBuffered, System.Math.Round(PhotonNetwork.time));
        }
    }

    /// <summary>
    /// Reset the zombie mode
    /// </summary>
    public void Reset()
    {
        // The rebuilt waves keep each wave's own spawn points from the backup, not
        // waveSpawnPoints. The spawn counter is then cleared and init is sent, buffered, to
        // restart wave one everywhere.
        zombieWaves.Clear();
        foreach (Wave w in BackUpListZombie)
        {
            List<Transform> newList = new List<Transform>();

            foreach (Transform t in w.spawnPoints)
                newList.Add(t);

            zombieWaves.Add(new Wave(w.msg, w.Ai, w.sound, newList));
        }
        aiSpawned = 0;


        gameObject.GetPhotonView().RPC("init", PhotonTargets.AllBuffered, System.Math.Round(PhotonNetwork.time));
    }

    /// <summary>
    /// Puts the receiving client on wave 1 and starts the countdown from the given network time.
    /// </summary>
    [PunRPC]
    void init(double t)
    {
        currentWave = 1;

        lastTimeWaveEnded = t;
    }

    [PunRPC]
    void Respawn()
    {
        // Only spawns a local player who has none, always onto team_1, and then announces the join
        // to RoomMultiplayerMenu.
        if (!RoomMultiplayerMenu.instance.Player)
        {
            RoomMultiplayerMenu.instance.SpawnPlayer(RoomMultiplayerMenu.instance.team_1.teamName);
            RoomMultiplayerMenu.instance.gameObject.SendMessage("PlayerJoinedTeam", RoomMultiplayerMenu.instance.team_1.teamName, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Moves the receiving client to wave i and restarts the countdown from time, stopping the wave
    /// music that WaveStarted began.
    /// </summary>
    [PunRPC]
    void SetCurrentWave(int i, double time)
    {
        currentWave = i;
        lastTimeWaveEnded = time;
        GetComponent<AudioSource>().Stop();
    }

    [PunRPC]
    void GameOver()
    {
        GetComponent<AudioSource>().Stop();
        // Setting roundEnded stops the master's spawning block in FixedUpdate.
        RoomMultiplayerMenu.instance.roundEnded = true;
        Audio.instance.PlaySound(WaveMultiplayerWinSound, 1f, transform.position);
        IngameInterface.instance.WinScreen.SetActive(true);
        IngameInterface.instance.WinText.text = "Your Team Won!";
        IngameInterface.instance.WinMatch.SetActive(true);
        RoomMultiplayerMenu.instance.StartCoroutine(RoomMultiplayerMenu.instance.Restart(RoomMultiplayerMenu.instance.restartSeconds));
        // Each receiving client credits its own account with the win.
        Authentication.instance.MyAccount.gamesWon++;
        Authentication.instance.MyAccount.gameWin++;
    }

    [PunRPC]
    void SetAiRemaining(int i)
    {
        aiRemaining = i;
    }

    [PunRPC]
    void AiSpawned(int id)
    {
        WaveZombieSpectatorManager.instance.ZombieSpawned(id);
    }

    [PunRPC]
    void WaveStarted(int i)
    {
        // The master drops finished waves, so its current wave is at index 0.
        int w = PhotonNetwork.isMasterClient ? 0 : currentWave - 1;
        // Plays nothing when no wave exists at that index.
        if (zombieWaves.Count > w)
        {
            GetComponent<AudioSource>().clip = zombieWaves[w].sound;
            GetComponent<AudioSource>().Play();
        }
    }

    void FixedUpdate()
    {
        //All clients

        //Update ui
        survivorsAliveText.text = "Survivors alive: " + WaveHumanSpectatorManager.instance.players.Count.ToString();
        // Spectators are room players without an entry in playerData.
        spectatorsText.text = "Spectators alive: " + (PhotonNetwork.room.playerCount - RoomMultiplayerMenu.instance.playerData.Count).ToString();
        // Requires the local player's Kills custom property to be set.
        killsText.text = "Kills: " + PhotonNetwork.player.CustomProperties["Kills"].ToString();

        // Whole seconds elapsed since the last wave ended select one of three phases: the
        // countdown, the one-second wave start, or the running wave. With timeBetweenWaves at 30
        // and 12 seconds elapsed, the text reads 18 seconds.
        if (System.Math.Round(PhotonNetwork.time - lastTimeWaveEnded) < timeBetweenWaves)
        {
            timeBetweenWavesCountdownText.gameObject.SetActive(true);
            timeBetweenWavesCountdownText.text = "The next wave begins in " + (timeBetweenWaves - System.Math.Round(PhotonNetwork.time - lastTimeWaveEnded)).ToString() + " seconds.";

            if (PhotonNetwork.isMasterClient)
            {
                // The master's list holds only unfinished waves, so the total is currentWave plus
                // the waves after it: wave 2 with 4 waves left shows 2/5. The master then returns,
                // so no zombie spawns during the countdown.
                currentWaveText.text = "Wave#: " + currentWave.ToString() + "/" + (currentWave + zombieWaves.Count - 1).ToString();
                return;
            }
        }
        else if (System.Math.Round(PhotonNetwork.time - lastTimeWaveEnded) == timeBetweenWaves)
        {
            //If this is the first wave respawn the players
            if (currentWave == 1 && PhotonNetwork.isMasterClient)
                gameObject.GetPhotonView().RPC("Respawn", PhotonTargets.All);

            timeBetweenWavesCountdownText.gameObject.SetActive(false);
            currentWaveText.text = "Wave#: " + currentWave.ToString() + "/" + (currentWave + zombieWaves.Count - 1).ToString();

            waveMessagePopupText.gameObject.SetActive(true);
            if (PhotonNetwork.isMasterClient)
                waveMessagePopupText.text = zombieWaves[0].msg;
            else
                waveMessagePopupText.text = zombieWaves[currentWave - 1].msg;

            // Hides the popup after two real-time seconds through AiSpawner's helper.
            StartCoroutine(AiSpawner.WaitForSecondsRealtime(2, HideWavePopupMessage));


            if (PhotonNetwork.isMasterClient && !firedOnce)
                gameObject.GetPhotonView().RPC("WaveStarted", PhotonTargets.AllBufferedViaServer, currentWave);


            if (!firedOnce)
            {
                Audio.instance.PlaySound(startWaveSound, 1f, transform.position);
                firedOnce = true;
            }
        }
        else if (System.Math.Round(PhotonNetwork.time - lastTimeWaveEnded) > timeBetweenWaves)
            firedOnce = false;

        //Only the Masterclient
        if (PhotonNetwork.isMasterClient && !RoomMultiplayerMenu.instance.roundEnded)
        {
            // The per-player allowance times the room size, capped: 4 per player with 8 players
            // gives 32, which is cut to a maxAILimit of 25.
            maxAi = ConnectMenu.instance.maxAi * PhotonNetwork.room.playerCount;
            if (maxAi > maxAILimit)
                maxAi = maxAILimit;
            //If alive ai are not max ai
            if (aiAlive.Count != maxAi)
                if (aiAlive.Count < maxAi)
                {
                    //Get ai remaining
                    int unspawnedAi = 0;
                    // With no waves left there is nothing to count or spawn, so the method stops
                    // here.
                    if (zombieWaves.Count == 0)
                        return;

                    foreach (WaveAi a in zombieWaves[0].Ai)
                        unspawnedAi += a.numberToSpawn;

                    // Remaining is alive plus unspawned: 3 alive with types still owing 5 and 2
                    // gives 10. It is only re-sent when that sum changes.
                    if (unspawnedAi + aiAlive.Count != aiRemaining)
                    {
                        aiRemainingText.text = "Ai remaining: " + (unspawnedAi + aiAlive.Count).ToString();
                        gameObject.GetPhotonView().RPC("SetAiRemaining", PhotonTargets.AllBuffered, unspawnedAi + aiAlive.Count);
                    }

                    //If wave ai are dead
                    if (zombieWaves[0].Ai.Count + aiAlive.Count == 0)
                    {
                        //Remove the first wave 
                        zombieWaves.RemoveAt(0);

                        //If there are no waves left: win
                        if (zombieWaves.Count == 0)
                        {
                            // A wave is finished once every AI type has been removed for reaching
                            // zero and no zombie is alive. Clearing the last wave ends the game
                            // for every client.
                            gameObject.GetPhotonView().RPC("GameOver", PhotonTargets.AllBuffered);
                            return;
                        }

                        //Update everything
                        gameObject.GetPhotonView().RPC("SetCurrentWave", PhotonTargets.AllBuffered, currentWave + 1, System.Math.Round(PhotonNetwork.time));
                        // Players without a character respawn at the start of every countdown, not
                        // only before wave one.
                        gameObject.GetPhotonView().RPC("Respawn", PhotonTargets.AllViaServer);

                        //Fire sounds
                        Audio.instance.PlaySound(startWaveSound, 1, transform.position);
                    }
                    else if (zombieWaves[0].Ai.Count != 0)
                    {
                        //If there are no spawnpoints left reset
                        if (zombieWaves[0].spawnPoints.Count == 0)
                        {
                            // Spawn points are used without replacement and refilled from
                            // waveSpawnPoints once all are used, so each point takes one zombie
                            // before any point takes a second.
                            foreach (Transform t in waveSpawnPoints)
                                zombieWaves[0].spawnPoints.Add(t);
                        }

                        //How many different types
                        int spawnPointIndex = Random.Range(0, zombieWaves[0].spawnPoints.Count);
                        // The type index comes from a System.Random seeded with the current
                        // millisecond, separate from Unity's Random used for the spawn point.
                        int ai = new System.Random(System.DateTime.Now.Millisecond).Next(0, zombieWaves[0].Ai.Count);

                        //Spawn
                        GameObject newAi = PhotonNetwork.Instantiate(zombieWaves[0].Ai[ai].prefab.name, zombieWaves[0].spawnPoints[spawnPointIndex].position, Quaternion.identity, 0);
                        // Spawned by prefab name through PhotonNetwork.Instantiate, so the prefab
                        // must be loadable by that name. At most one zombie spawns per
                        // FixedUpdate.
                        aiAlive.Add(newAi);
                        aiSpawned++;

                        //Remove from current spawn
                        zombieWaves[0].Ai[ai].numberToSpawn--;
                        // A type is dropped once its count reaches 0, which is how the
                        // wave-finished test sees an empty Ai list.
                        zombieWaves[0].spawnPoints.RemoveAt(spawnPointIndex);

                        //If this is the last of this type remove from list
                        if (zombieWaves[0].Ai[ai].numberToSpawn == 0)
                            zombieWaves[0].Ai.RemoveAt(ai);

                        gameObject.GetPhotonView().RPC("AiSpawned", PhotonTargets.AllBuffered, newAi.GetPhotonView().viewID);
                    }
                }
        }
        else
        {
            // Non-master clients, and the master after the round ends, show the synced remaining
            // count, with the length of the full wave list as the total.
            aiRemainingText.text = "Ai remaining: " + aiRemaining;
            currentWaveText.text = "Wave#: " + currentWave + "/" + zombieWaves.Count;
        }
    }

    //To hide the wave popup message after x time
    void HideWavePopupMessage()
    {
        waveMessagePopupText.gameObject.SetActive(false);
    }

    /// <summary>
    /// Waits in whole one-second real-time steps, so a fractional time rounds up: 2.5 waits three
    /// seconds, and 0 calls back at once.
    /// </summary>
    public static IEnumerator WaitForSecondsRealtime(float seconds, System.Action callback)
    {
        for (int i = 0; i < seconds; i++)
            yield return new WaitForSecondsRealtime(1);
        callback();
    }
}
