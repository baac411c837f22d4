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

    Vector3 remotePos;
    Quaternion remoteRot;

    void Update()
    {
        // A remote copy eases toward where its owner's player is.
        if (!photonView.isMine && !onVehicle)
        {
            transform.position = Vector3.Lerp(transform.position, remotePos, 10f * Time.deltaTime);
            transform.rotation = Quaternion.Lerp(transform.rotation, remoteRot, 10f * Time.deltaTime);
        }
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        PlayerDamage damage = GetComponent<PlayerDamage>();
        if (stream.isWriting)
        {
            stream.SendNext(transform.position);
            stream.SendNext(transform.rotation);
            stream.SendNext(damage.currentHp);
            return;
        }
        remotePos = (Vector3)stream.ReceiveNext();
        remoteRot = (Quaternion)stream.ReceiveNext();
        damage.currentHp = (int)stream.ReceiveNext();
    }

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
