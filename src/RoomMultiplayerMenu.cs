using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// The room's match controller: the two teams and their scores, the local player's spawn, the
/// game mode, the end of the round, and the HUD objects the player's scripts pick up from it.
/// </summary>
public class RoomMultiplayerMenu : Photon.MonoBehaviour
{
    public static RoomMultiplayerMenu instance;

    /// <summary>
    /// A team of the room; its name is what players store in their "TeamName" property.
    /// </summary>
    [Serializable]
    public class Team
    {
        public string teamName;
        /// <summary>
        /// Where the team's players spawn; one is picked at random.
        /// </summary>
        public List<Transform> spawnPoints;
    }

    [Header("Teams")]
    public Team team_1;
    public Team team_2;
    public Color team_1_Color;
    public Color team_2_Color;
    public int team1Score;
    public int team2Score;
    /// <summary>
    /// Kept by PlayerData as players join and leave a team.
    /// </summary>
    public int team1Count;
    public int team2Count;
    public List<PlayerData> playerData;
    public string leadingPlayer;

    [Header("Match")]
    public string gameMode;
    /// <summary>
    /// The local player's object while it is alive; null before spawning and after dying.
    /// </summary>
    public GameObject Player;
    /// <summary>
    /// The network player, instantiated through PhotonNetwork by its name.
    /// </summary>
    public GameObject playerPrefab;
    public float respawnTime = 5;
    public int restartSeconds = 10;
    public GameObject roomCamera;
    public bool roundEnded;
    public bool isPaused;

    [Header("YouVsBots")]
    public GameObject botPrefab;
    public List<Transform> botSpawnPoints;
    public List<GameObject> bots;

    [Header("Find object")]
    public int numberOfCollectibleObjectsToSpawn;
    public int collectibleObjectsPickedup;
    public List<GameObject> activeCollectibleObjects;
    public Text objectsRemainingText;
    public GameObject collectibleObjectPrefab;
    public List<Transform> collectibleSpawnPoints;

    [Header("HUD")]
    public GameObject buyMenu;
    public GameObject buyGunMenu;
    public GameObject weaponsAvailableGrid;
    public Text ammoText;
    public Text hpText;
    public GameObject rankUpText;

    int roundSeconds;
    int maxKills;
    int maxBots;

    void Awake()
    {
        instance = this;
        if (PhotonNetwork.room == null)
        {
            enabled = false;
            return;
        }

        Hashtable room = PhotonNetwork.room.customProperties;
        gameMode = (string)room["GameMode"];
        roundSeconds = room["RoundDuration"] != null ? (int)room["RoundDuration"] * 60 : 0;
        maxKills = room["MaxKills"] != null ? (int)room["MaxKills"] : 0;
        maxBots = room["MaxAiPerPlayer"] != null ? (int)room["MaxAiPerPlayer"] : 0;
        numberOfCollectibleObjectsToSpawn = room["ObjectsToSpawn"] != null ? (int)room["ObjectsToSpawn"] : 0;

        // The master starts the round clock and the team scores when the room is made and on
        // every restart.
        if (PhotonNetwork.isMasterClient && (room["StartTime"] == null || ConnectMenu.instance.isRoomRestarting))
        {
            PhotonNetwork.room.SetCustomProperties(new Hashtable { { "StartTime", PhotonNetwork.time }, { "Team1Score", 0 }, { "Team2Score", 0 } });
        }
        ConnectMenu.instance.isRoomRestarting = false;

        // Every map load starts the player's own score afresh; TeamName is set on spawn.
        Hashtable props = new Hashtable { { "Kills", 0 }, { "Deaths", 0 }, { "level", Authentication.instance.MyAccount.level }, { "Ping", PhotonNetwork.GetPing() }, { "TeamName", null } };
        PhotonNetwork.player.SetCustomProperties(props);
    }

    void Start()
    {
        IngameInterface.instance.waveModeUiParent.SetActive(gameMode == "Survival");
        if (gameMode == "FindObject")
        {
            // Each player looks for his own objects, at different spawn points.
            List<Transform> points = new List<Transform>(collectibleSpawnPoints);
            for (int i = 0; i < numberOfCollectibleObjectsToSpawn && points.Count > 0; i++)
            {
                int p = UnityEngine.Random.Range(0, points.Count);
                activeCollectibleObjects.Add(Instantiate(collectibleObjectPrefab, points[p].position, points[p].rotation));
                points.RemoveAt(p);
            }
        }
        else
        {
            objectsRemainingText.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        RefreshPlayerData();
        Hashtable room = PhotonNetwork.room.customProperties;
        team1Score = room["Team1Score"] != null ? (int)room["Team1Score"] : 0;
        team2Score = room["Team2Score"] != null ? (int)room["Team2Score"] : 0;

        int bestKills = -1;
        foreach (PhotonPlayer p in PhotonNetwork.playerList)
        {
            if (p.customProperties["TeamName"] != null && IntOf(p, "Kills") > bestKills)
            {
                bestKills = IntOf(p, "Kills");
                leadingPlayer = p.NickName;
            }
        }

        IngameInterface hud = IngameInterface.instance;
        int left = SecondsLeft();
        if (gameMode != "Survival")
        {
            hud.Time.text = hud.TimeDM.text = (left / 60).ToString("00") + ":" + (left % 60).ToString("00");
        }
        hud.TeamAScore.text = team1Score.ToString();
        hud.TeamBScore.text = team2Score.ToString();
        hud.BestPlayerScore.text = leadingPlayer;
        hud.BestPlayerKills.text = Mathf.Max(bestKills, 0).ToString();
        if (gameMode == "FindObject")
        {
            objectsRemainingText.text = "Objects remaining: " + (numberOfCollectibleObjectsToSpawn - collectibleObjectsPickedup);
        }

        if (ControlFreak2.CF2Input.GetKeyDown(KeyCode.Escape) && !roundEnded)
        {
            hud.SetScreen(hud.Menu.activeSelf ? -1 : 0);
        }

        if (!PhotonNetwork.isMasterClient || roundEnded)
        {
            return;
        }
        if (gameMode == "YouVsBots")
        {
            KeepBots();
        }
        if (gameMode == "Survival")
        {
            return;
        }
        // The round ends when its time is up or, with a kill limit, when a team or the best
        // player reaches it.
        bool teamLimit = gameMode == "TDM" || gameMode == "YouVsBots";
        bool limitReached = maxKills > 0 && (teamLimit ? Mathf.Max(team1Score, team2Score) >= maxKills : gameMode != "FindObject" && bestKills >= maxKills);
        if (left <= 0 || limitReached)
        {
            photonView.RPC("EndRound", PhotonTargets.All);
        }
    }

    /// <summary>
    /// Out of the room there is no match to run until the next scene.
    /// </summary>
    void OnLeftRoom()
    {
        enabled = false;
    }

    int SecondsLeft()
    {
        object start = PhotonNetwork.room.customProperties["StartTime"];
        if (start == null || gameMode == "Survival")
        {
            return roundSeconds;
        }
        return Mathf.Max(0, Mathf.CeilToInt((float)(roundSeconds - (PhotonNetwork.time - (double)start))));
    }

    static int IntOf(PhotonPlayer p, string key)
    {
        return p.customProperties[key] != null ? (int)p.customProperties[key] : 0;
    }

    /// <summary>
    /// Keeps one PlayerData for each player in a team, so the team counts follow the players'
    /// TeamName properties.
    /// </summary>
    void RefreshPlayerData()
    {
        PhotonPlayer[] players = PhotonNetwork.playerList;
        foreach (PhotonPlayer p in players)
        {
            string team = p.customProperties["TeamName"] as string;
            PlayerData data = playerData.Find(d => d.name == p.NickName);
            if (data == null && team != null)
            {
                playerData.Add(new PlayerData(p.NickName, team, IntOf(p, "Kills"), IntOf(p, "Deaths"), IntOf(p, "level"), IntOf(p, "Ping")));
            }
            else if (data != null)
            {
                if (data.teamName != team)
                {
                    data.teamName = team;
                }
                data.kills = IntOf(p, "Kills");
                data.deaths = IntOf(p, "Deaths");
                data.level = IntOf(p, "level");
                data.ping = IntOf(p, "Ping");
            }
        }
        playerData.RemoveAll(d =>
        {
            if (d.teamName != null && Array.Exists(players, p => p.NickName == d.name))
            {
                return false;
            }
            d.teamName = null;
            return true;
        });
    }

    public int Team1Count()
    {
        return team1Count;
    }

    public int Team2Count()
    {
        return team2Count;
    }

    /// <summary>
    /// True when joining teamName would leave the teams unbalanced.
    /// </summary>
    public bool IsDisbalanced(string teamName)
    {
        // Only the team match balances its teams; the other modes put every player in team 1.
        if (gameMode != "TDM")
        {
            return false;
        }
        string mine = PhotonNetwork.player.customProperties["TeamName"] as string;
        int t1 = team1Count - (mine == team_1.teamName ? 1 : 0);
        int t2 = team2Count - (mine == team_2.teamName ? 1 : 0);
        return teamName == team_1.teamName ? t1 + 1 - t2 > 1 : t2 + 1 - t1 > 1;
    }

    public void SpawnPlayer(string teamName)
    {
        if (Player || roundEnded)
        {
            return;
        }
        Team team = teamName == team_2.teamName ? team_2 : team_1;
        PhotonNetwork.player.SetCustomProperties(new Hashtable { { "TeamName", team.teamName } });

        Transform point = team.spawnPoints[UnityEngine.Random.Range(0, team.spawnPoints.Count)];
        Player = PhotonNetwork.Instantiate(playerPrefab.name, point.position, point.rotation, 0);
        Player.GetComponent<PlayerNetworkController>().photonView.RPC("SetTeam", PhotonTargets.AllBuffered, team.teamName);
        roomCamera.SetActive(false);
        IngameInterface.instance.deathUIText.gameObject.SetActive(false);
        IngameInterface.instance.SetScreen(-1);
        WaveHumanSpectatorManager.instance.PlayerSpawned(Player);
    }

    /// <summary>
    /// Moves the local player to teamName: a living player is taken out and spawns again there.
    /// </summary>
    public void SwapTeams(string teamName)
    {
        PhotonNetwork.player.SetCustomProperties(new Hashtable { { "TeamName", teamName } });
        if (Player)
        {
            PhotonNetwork.Destroy(Player);
            Player = null;
        }
        SpawnPlayer(teamName);
    }

    /// <summary>
    /// Sent by the join buttons and the waves' respawn once the local player joined a team.
    /// </summary>
    void PlayerJoinedTeam(string teamName)
    {
        PopupInfoMessage.instance.ShowMessage("You joined " + teamName, teamName == team_1.teamName ? team_1_Color : team_2_Color);
    }

    /// <summary>
    /// Run as a coroutine by PlayerDamage once the local player has died: the death text counts
    /// down to the new spawn.
    /// </summary>
    public IEnumerator Respawn(string deathText, int seconds)
    {
        for (int left = seconds; left > 0; left--)
        {
            IngameInterface.instance.deathUIText.text = deathText + "\nRespawning in " + left;
            yield return new WaitForSeconds(1);
        }
        SpawnPlayer(PhotonNetwork.player.customProperties["TeamName"] as string);
    }

    /// <summary>
    /// RPC from PlayerDamage to everyone: a player died, killed by killer (null when no other
    /// player killed him).
    /// </summary>
    [PunRPC]
    void PlayerKilled(string victimTeam, PhotonPlayer killer)
    {
        if (killer == PhotonNetwork.player)
        {
            int kills = IntOf(PhotonNetwork.player, "Kills") + 1;
            PhotonNetwork.player.SetCustomProperties(new Hashtable { { "Kills", kills } });
            Authentication.instance.MyAccount.kills++;
            GameResources.instance.GetExp(GameResources.instance.ExpForKill);
        }
        // In the team match each death is a point for the other team.
        if (PhotonNetwork.isMasterClient && gameMode == "TDM")
        {
            string key = victimTeam == team_1.teamName ? "Team2Score" : "Team1Score";
            int score = (int)PhotonNetwork.room.customProperties[key] + 1;
            PhotonNetwork.room.SetCustomProperties(new Hashtable { { key, score } });
        }
    }

    /// <summary>
    /// The master keeps the bots' number at MaxAiPerPlayer for each player in the room.
    /// </summary>
    void KeepBots()
    {
        bots.RemoveAll(b => !b);
        if (bots.Count < maxBots * PhotonNetwork.room.playerCount && botSpawnPoints.Count > 0)
        {
            Transform point = botSpawnPoints[UnityEngine.Random.Range(0, botSpawnPoints.Count)];
            bots.Add(PhotonNetwork.Instantiate(botPrefab.name, point.position, point.rotation, 0));
        }
    }

    /// <summary>
    /// Run as a coroutine: restarts the match after the given seconds.
    /// </summary>
    public IEnumerator Restart(int seconds)
    {
        IngameInterface.instance.restartTimer.StartCountdown(seconds);
        yield return new WaitForSeconds(seconds);
        if (PhotonNetwork.isMasterClient)
        {
            photonView.RPC("RestartRoom", PhotonTargets.All);
        }
    }

    /// <summary>
    /// Loads the map again: the round starts over with fresh scores and spawns.
    /// </summary>
    [PunRPC]
    void RestartRoom()
    {
        if (Player)
        {
            PhotonNetwork.Destroy(Player);
        }
        ConnectMenu.instance.isRoomRestarting = true;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// RPC from the master to everyone: the round is over; the result screen shows and the room
    /// restarts after the countdown.
    /// </summary>
    [PunRPC]
    void EndRound()
    {
        if (gameMode == "FindObject")
        {
            Finish("Time is up!", null);
        }
        else
        {
            Finish(leadingPlayer + " won!", leadingPlayer);
        }
    }

    /// <summary>
    /// resultText and winner are the result of the modes the result screen has no case for.
    /// </summary>
    void Finish(string resultText, string winner)
    {
        if (roundEnded)
        {
            return;
        }
        roundEnded = true;
        IngameInterface hud = IngameInterface.instance;
        hud.SetScreen(4);
        if (gameMode == "GunGame" || gameMode == "FindObject")
        {
            ShowResult(PhotonNetwork.player.NickName == winner, resultText);
        }
        roomCamera.SetActive(true);
        GameResources.instance.CursorLocked = false;

        Account account = Authentication.instance.MyAccount;
        account.gamesPlayed++;
        if (hud.WinMatch.activeSelf)
        {
            Audio.instance.PlaySound(hud.WinSound, 1f, transform.position);
            if (gameMode != "Survival")
            {
                account.gameWin++;
            }
        }
        else if (hud.LoseMatch.activeSelf)
        {
            Audio.instance.PlaySound(hud.LoseSound, 1f, transform.position);
            account.gameLost++;
        }
        else
        {
            Audio.instance.PlaySound(hud.DrawSound, 1f, transform.position);
        }
        StartCoroutine(Restart(restartSeconds));
    }

    void ShowResult(bool won, string text)
    {
        IngameInterface hud = IngameInterface.instance;
        hud.WinMatch.SetActive(won);
        hud.LoseMatch.SetActive(!won);
        hud.DrawMatch.SetActive(false);
        hud.WinText.text = text;
    }

    /// <summary>
    /// Every survivor is dead: the master ends the round for everyone.
    /// </summary>
    public void GameOver()
    {
        photonView.RPC("EndRound", PhotonTargets.All);
    }

    /// <summary>
    /// The local player picked up the last collectible: he wins the round.
    /// </summary>
    public void GameOverFindObject()
    {
        photonView.RPC("ObjectsFound", PhotonTargets.All, PhotonNetwork.player.NickName);
    }

    [PunRPC]
    void ObjectsFound(string finder)
    {
        Finish(finder + " found all the objects!", finder);
    }
}
