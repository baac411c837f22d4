/*
 * On the master client in a WaveZombies room, moves obj to a randomly chosen entry of spawns when
 * it wakes; other clients and modes leave it in place.
 */
using System.Collections.Generic;
using UnityEngine;

public class MultiplayerObjectMover : MonoBehaviour
{
    public GameObject obj;
    public List<Transform> spawns = new List<Transform>();

    private void Awake()
    {
        if (PhotonNetwork.isMasterClient)
        {
            if (PhotonNetwork.room.customProperties["GameMode"].ToString() == "WaveZombies")
            {
                obj.transform.position = spawns[Random.Range(0, spawns.Count)].position;
            }
        }
    }
}
