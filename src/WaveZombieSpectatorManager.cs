/*
 * Keeps a list of living zombie objects, added by PhotonView id and removed by object.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaveZombieSpectatorManager : MonoBehaviour
{
    public List<GameObject> zombies = new List<GameObject>(0);
    public GameObject HUD;
    private GameObject curCam;
    public int curPlayer = 0;
    public static WaveZombieSpectatorManager instance;

    // Use this for initialization
    void Awake()
    {
        instance = this;
    }

    public void ZombieSpawned(int id)
    {
        try
        {
            // If no view has that id, the failure is swallowed and nothing is added.
            zombies.Add(PhotonView.Find(id).gameObject);
        }
        catch { }
    }
    public void ZombieDied(GameObject g)
    {
        zombies.Remove(g);
    }
}
