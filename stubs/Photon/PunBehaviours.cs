// Stand-in for the networking client (PUN classic) and its cloud: one local room in this process. This file: the client's behaviour bases.
using UnityEngine;

namespace Photon
{
    /// <summary>A behaviour with a photonView: PhotonView.Get(this), the PhotonView on its own object.</summary>
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView { get { return PhotonView.Get(this); } }
    }

    /// <summary>
    /// A behaviour with the client's callbacks as virtual methods. They arrive by name, as for any behaviour;
    /// OnMasterClientSwitched never comes here, as the local player stays its room's master client.
    /// </summary>
    public class PunBehaviour : MonoBehaviour
    {
        public virtual void OnConnectedToPhoton() { }
        public virtual void OnJoinedLobby() { }
        public virtual void OnCreatedRoom() { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnLeftRoom() { }
        public virtual void OnDisconnectedFromPhoton() { }
        public virtual void OnPhotonCreateRoomFailed(object[] codeAndMsg) { }
        public virtual void OnMasterClientSwitched(PhotonPlayer newMasterClient) { }
    }
}
