/*
 * Passes each hit on to PlayerDamage, with this box's maxDamage added.
 */
using UnityEngine;
using ControlFreak2;

public class HitBox : MonoBehaviour {

	public float maxDamage;

	public PlayerDamage playerDamage;

	void ApplyDamage(float damage)
	{
		playerDamage.TotalDamage(damage + maxDamage);
	}
}
