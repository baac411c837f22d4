/*
 * Network-instantiates one vehicle at this object's position and rotation, and respawns it a set
 * time after it is reported destroyed.
 */
using UnityEngine;

public class VehicleSpawn : MonoBehaviour
{
    public GameObject VehicleToSpawn;
    private float timer;
    private bool Destroyed;
    public float TimeToRespawnAfterDestroy = 10f;

    /// <summary>
    /// Does nothing in GunGame and FindObject modes. Photon creates the prefab by its name, and the
    /// new car or helicopter gets this spawner as its origin.
    /// </summary>
    public void Spawn()
    {
        if(RoomMultiplayerMenu.instance.gameMode == "GunGame" || RoomMultiplayerMenu.instance.gameMode == "FindObject")
        {
            return;
        }

        GameObject VehicleSpawned = PhotonNetwork.Instantiate(VehicleToSpawn.name, transform.position, transform.rotation, 0);
        VehicleBehaviour behaviour = VehicleSpawned.GetComponent<VehicleBehaviour>();
        HelicopterBehaviour heli = VehicleSpawned.GetComponent<HelicopterBehaviour>();
        if (behaviour != null)
            behaviour.origin = GetComponent<VehicleSpawn>();
        if (heli != null)
            heli.origin = GetComponent<VehicleSpawn>();
    }
    private void Update()
    {
        if (Destroyed)
        {
            timer += Time.deltaTime;
            if (timer >= TimeToRespawnAfterDestroy)
            {
                Spawn();
                Destroyed = false;
                timer = 0;
            }
        }
    }
    /// <summary>
    /// Only the master client starts the respawn countdown. With TimeToRespawnAfterDestroy at 10,
    /// the replacement appears about 10 s after the report.
    /// </summary>
    public void NotifyVehicleDestroyed()
    {
        if (PhotonNetwork.isMasterClient)
        {
            Debug.Log("A vehicle was destroyed");
            timer = 0;
            Destroyed = true;
        }
    }
}
