/*
 * Tracks living human players in wave modes and ends the game once everyone who spawned is gone.
 * Spawns add players to the list locally. Deaths are sent by object name as an RPC named _pd to
 * all clients on RoomMultiplayerMenu's view, and _pd removes the matching entry. Update reacts
 * when the list empties.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaveHumanSpectatorManager : MonoBehaviour
{
    public bool happendAtleastOnce;
    public List<GameObject> players = new List<GameObject>(0);
    public GameObject HUD;
    private GameObject curCam;
    public int curPlayer = 0;
    public static WaveHumanSpectatorManager instance;

    // Use this for initialization
    void Awake()
    {
        instance = this;
    }

    public void PlayerSpawned(GameObject player)
    {
        // Re-enables Update in case an earlier empty list switched it off.
        enabled = true;
        happendAtleastOnce = true;
        if (!players.Contains(player))
        {
            players.Add(player);
        }
    }

    public void PlayerDied(GameObject g)
    {
        RoomMultiplayerMenu.instance.photonView.RPC("_pd", PhotonTargets.All, g.name);
    }

    [PunRPC]
    void _pd(string objectName)
    {
        // Every removal is followed by break, so the list never changes while the foreach is still
        // running. A destroyed entry is removed by index, and the scan restarts through recursion.
        int i = 0;
        foreach (GameObject player in players)
        {
            if (player && objectName == player.name)
            {
                players.Remove(player);
                break;
            }
            else if (!player)
            {
                players.RemoveAt(i);
                _pd(objectName);
                break;
            }
            i++;
        }
    }

    void Update()
    {
        if (PhotonNetwork.room != null)
        {
            if (PhotonNetwork.room.CustomProperties["GameMode"].ToString() == "TDM" || PhotonNetwork.room.CustomProperties["GameMode"].ToString() == "DM" || ((string)PhotonNetwork.room.customProperties["GameMode"]) == "YouVsBots")
            {
                return;
            }
        }
        // The component disables itself first, so this runs once. In a room only the master client
        // calls GameOver, and not in GunGame or FindObject.
        if (players.Count == 0 && happendAtleastOnce)
        {
            enabled = false;
            IngameInterface.instance.SetScreen(-1);
            GameResources.instance.CursorLocked = false;
            RoomMultiplayerMenu.instance.roomCamera.SetActive(true);
            if (PhotonNetwork.room != null)
            {
                if (PhotonNetwork.isMasterClient && RoomMultiplayerMenu.instance.gameMode != "GunGame" && RoomMultiplayerMenu.instance.gameMode != "FindObject")
                    RoomMultiplayerMenu.instance.GameOver();
            }
            else
            {
                RoomMultiplayerMenu.instance.GameOver();
            }
        }
    }
}
