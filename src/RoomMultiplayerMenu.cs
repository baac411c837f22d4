using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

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
    public GameObject roomCamera;
    public bool roundEnded;
    public bool isPaused;

    [Header("Find object")]
    public int numberOfCollectibleObjectsToSpawn;
    public int collectibleObjectsPickedup;
    public List<GameObject> activeCollectibleObjects;
    public Text objectsRemainingText;

    [Header("HUD")]
    public GameObject buyMenu;
    public GameObject buyGunMenu;
    public GameObject weaponsAvailableGrid;
    public Text ammoText;
    public GameObject rankUpText;

    void Awake()
    {
        instance = this;
    }

    public int Team1Count()
    {
        throw new NotImplementedException("issue 8");
    }

    public int Team2Count()
    {
        throw new NotImplementedException("issue 8");
    }

    /// <summary>
    /// True when joining teamName would leave the teams unbalanced.
    /// </summary>
    public bool IsDisbalanced(string teamName)
    {
        throw new NotImplementedException("issue 8");
    }

    public void SpawnPlayer(string teamName)
    {
        throw new NotImplementedException("issue 8");
    }

    public void SwapTeams(string teamName)
    {
        throw new NotImplementedException("issue 8");
    }

    /// <summary>
    /// Run as a coroutine: restarts the match after the given seconds.
    /// </summary>
    public IEnumerator Restart(int seconds)
    {
        throw new NotImplementedException("issue 8");
    }

    public void GameOver()
    {
        throw new NotImplementedException("issue 8");
    }

    public void GameOverFindObject()
    {
        throw new NotImplementedException("issue 8");
    }
}
