using UnityEngine;

/// <summary>
/// The networked part of a multiplayer player: its team, and the RPCs that move its remote copies.
/// </summary>
public class PlayerNetworkController : Photon.MonoBehaviour
{
    public string playerTeam;
    /// <summary>
    /// True while a remote copy's player drives a vehicle; its body is hidden meanwhile.
    /// </summary>
    public bool onVehicle;

    /// <summary>
    /// RPC from RoomMultiplayerMenu when the player spawns in a team.
    /// </summary>
    [PunRPC]
    void SetTeam(string teamName)
    {
        playerTeam = teamName;
    }

    /// <summary>
    /// RPC from VehicleDetector: the player got into a vehicle.
    /// </summary>
    [PunRPC]
    void SetOnVehicle()
    {
        ShowBody(false);
    }

    /// <summary>
    /// RPC from the vehicles: the player left one and is put down at position.
    /// </summary>
    [PunRPC]
    void TeleportPosition(Vector3 position)
    {
        transform.position = position;
        ShowBody(true);
    }

    void ShowBody(bool shown)
    {
        onVehicle = !shown;
        foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
        {
            r.enabled = shown;
        }
        foreach (Collider c in GetComponentsInChildren<Collider>(true))
        {
            c.enabled = shown;
        }
    }
}
