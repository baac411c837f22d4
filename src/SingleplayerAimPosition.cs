/*
 * Outside a Photon room, copies AimPosition into the WeaponScript's aim position at start.
 */
using UnityEngine;

public class SingleplayerAimPosition : MonoBehaviour
{
    public Vector3 AimPosition;

	void Start ()
    {
	    if(PhotonNetwork.room == null)
        {
            GetComponent<WeaponScript>().Aim.aimPosition = AimPosition;
        }
	}
}
