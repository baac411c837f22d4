/*
 * When the master client starts the scene, calls Spawn on the VehicleSpawn of every listed point,
 * and draws those points in the editor.
 */
using System.Collections.Generic;
using UnityEngine;

public class VehicleHandler : MonoBehaviour
{
    public static VehicleHandler instance;
    public List<VehicleSpawnPoint> SpawnPoints = new List<VehicleSpawnPoint>();

    private void Awake()
    {
        instance = this;
    }
    void Start()
    {
        if (PhotonNetwork.isMasterClient)
        {
            InitializeSpawner();
        }
    }

    /// <summary>
    /// Each point's Transform needs a VehicleSpawn component. The point is marked IsBusy after its
    /// Spawn call, even when that call spawned nothing.
    /// </summary>
    public void InitializeSpawner()
    {
        foreach (VehicleSpawnPoint point in SpawnPoints)
        {
            point.point.GetComponent<VehicleSpawn>().Spawn();
            point.IsBusy = true;
        }
    }


    /// <summary>
    /// Draws a yellow sphere and a 5-unit upward line at each point.
    /// </summary>
    void OnDrawGizmos()
    {
        for (int i = 0; i < SpawnPoints.Count; i++)
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireSphere(SpawnPoints[i].point.position, 1f);
            Gizmos.DrawLine(SpawnPoints[i].point.position, SpawnPoints[i].point.position + Vector3.up * 5);
        }
    }
}

[System.Serializable]
public class VehicleSpawnPoint
{
    public Transform point;
    public bool IsBusy;
}
