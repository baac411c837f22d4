/*
 * Per-player scoreboard data for a room. Its team assignment also keeps RoomMultiplayerMenu's two
 * team head counts in step.
 */
using UnityEngine;
using System;

[Serializable]
public class PlayerData
{
    private PhotonPlayer myPhotonPlayer;
    public string name;
    private string _teamName;
    private int _kills;
    private int _deaths;
    public int level;
    public int ping;
    public ScorePlayerSlot scorePlayerSlot;

    public PlayerData(string name, string teamName, int kills, int deaths, int level, int ping)
    {
        this.name = name;
        _kills = kills;
        _deaths = deaths;
        this.level = level;
        this.ping = ping;
        // Set last and through the property, so creating a PlayerData already counts the player in
        // its team.
        this.teamName = teamName;
    }

    public string teamName
    {
        get
        {
            return _teamName;
        }
        // Takes one from the old team's count and adds one to the new team's. Reassigning the same
        // team nets zero, and a name matching neither team changes no count.
        // RoomMultiplayerMenu.instance must exist.
        set
        {
            if (_teamName == RoomMultiplayerMenu.instance.team_1.teamName)
            {
                RoomMultiplayerMenu.instance.team1Count--;
            }
            else if(_teamName == RoomMultiplayerMenu.instance.team_2.teamName)
            {
                RoomMultiplayerMenu.instance.team2Count--;
            }

            if (value == RoomMultiplayerMenu.instance.team_1.teamName)
            {
                RoomMultiplayerMenu.instance.team1Count++;

            }
            else if (value == RoomMultiplayerMenu.instance.team_2.teamName)
            {
                RoomMultiplayerMenu.instance.team2Count++;
            }
            _teamName = value;
        }
    }

    public int kills
    {
        get
        {
            return _kills;
        }
        set
        {
            _kills = value;
        }
    }

    public int deaths
    {
        get
        {
            return _deaths;
        }
        set
        {
            _deaths = value;
        }
    }

}
