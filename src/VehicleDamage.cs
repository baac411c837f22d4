/*
 * Vehicle health kept in step by a buffered RPC. ApplyDamage sends the damage to every client, the
 * sender included, and each one subtracts it. When health reaches 0, the occupant of a
 * VehicleBehaviour or HelicopterBehaviour takes 10000 damage, the vehicle's spawn is told of the
 * loss, and the object is destroyed over the network. Because the RPC is buffered, clients that
 * join later replay every hit.
 */
using UnityEngine;

public class VehicleDamage : Photon.MonoBehaviour
{
	public float Health = 100f;

	public void ApplyDamage(float damage)
	{
		photonView.RPC("GetVehicleDamage", PhotonTargets.AllBuffered, damage);
	}

	[PunRPC]
	public void GetVehicleDamage(float damage)
	{
		Health -= damage;
		if (Health <= 0f)
		{
			VehicleBehaviour vehicle = GetComponent<VehicleBehaviour>();
			HelicopterBehaviour heli = GetComponent<HelicopterBehaviour>();
			if (vehicle != null)
			{
				if (vehicle.PlayerInside != null)
				{
					vehicle.PlayerInside.GetComponent<PlayerDamage>().TotalDamage(10000f);
				}
				vehicle.origin.NotifyVehicleDestroyed();
			}
			if (heli != null)
			{
				if (heli.PlayerInside != null)
				{
					heli.PlayerInside.GetComponent<PlayerDamage>().TotalDamage(10000f);
				}
				if (heli.origin != null)
				{
					heli.origin.NotifyVehicleDestroyed();
				}
			}
			PhotonNetwork.Destroy(base.gameObject);
		}
	}
}
