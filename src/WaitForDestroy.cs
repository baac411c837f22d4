using UnityEngine;
using System.Collections;

public class WaitForDestroy : MonoBehaviour {

    /// <summary>
    /// Seconds before the object is removed.
    /// </summary>
    public float lifeTime = 2;

    private IEnumerator Start()
    {
        // In a room, the master client network-destroys networked objects. Offline or view-less
        // objects are destroyed locally, and other clients leave it to the master.
        if (PhotonNetwork.room != null && gameObject.GetPhotonView() && PhotonNetwork.isMasterClient)
        {
            yield return new WaitForSeconds(lifeTime);
            PhotonNetwork.Destroy(gameObject.GetPhotonView());
        }
        else if(PhotonNetwork.room == null || !gameObject.GetPhotonView())
        {
            Destroy(gameObject, lifeTime);
        }
    }
}
