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
    /// A behaviour with the client's callbacks as virtual methods; the game overrides only OnMasterClientSwitched.
    /// Callbacks arrive by name, as for any behaviour; this one never comes, as the local player stays its
    /// room's master client.
    /// </summary>
    public class PunBehaviour : MonoBehaviour
    {
        public virtual void OnMasterClientSwitched(PhotonPlayer newMasterClient) { }
    }
}
