using UnityEngine;

/// <summary>
/// The networked part of a multiplayer player: its team, and the RPCs that move its remote copies.
/// </summary>
public class PlayerNetworkController : Photon.MonoBehaviour
{
    public string playerTeam;

    /// <summary>
    /// RPC from VehicleDetector: the player got into a vehicle.
    /// </summary>
    [PunRPC]
    void SetOnVehicle()
    {
        throw new System.NotImplementedException("issue 9");
    }

    /// <summary>
    /// RPC from the vehicles: the player left one and is put down at position.
    /// </summary>
    [PunRPC]
    void TeleportPosition(Vector3 position)
    {
        throw new System.NotImplementedException("issue 9");
    }
}
