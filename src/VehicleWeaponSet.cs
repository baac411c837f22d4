/*
 * Holds the Inspector-editable settings of one vehicle weapon as a plain serializable class.
 */
using UnityEngine;
using System;

[Serializable]
public class VehicleWeaponSet {
	public string Name;
	public Transform[] ShootPos;
	public GameObject Projectile;
	public float Cooldown;
	public bool InstantiateOverNetwork;
	public AudioClip clip;
	public Sprite image;
}
