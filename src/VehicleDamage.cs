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
			VehicleBehaviour component = GetComponent<VehicleBehaviour>();
			HelicopterBehaviour component2 = GetComponent<HelicopterBehaviour>();
			if (component != null)
			{
				if (component.PlayerInside != null)
				{
					component.PlayerInside.GetComponent<PlayerDamage>().TotalDamage(10000f);
				}
				component.origin.NotifyVehicleDestroyed();
			}
			if (component2 != null)
			{
				if (component2.PlayerInside != null)
				{
					component2.PlayerInside.GetComponent<PlayerDamage>().TotalDamage(10000f);
				}
				if (component2.origin != null)
				{
					component2.origin.NotifyVehicleDestroyed();
				}
			}
			PhotonNetwork.Destroy(base.gameObject);
		}
	}
}
