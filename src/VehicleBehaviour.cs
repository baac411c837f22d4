/*
 * Networked wheeled vehicle built on Photon. On the owning client, Local runs each frame for speed
 * capping, wheel torque and steering, turret aiming, weapon switching and firing. On other
 * clients, Remote freezes the rigidbody and eases the transform toward the state received in
 * OnPhotonSerializeView. EnterVehicle and ExitVehicle move the camera mode, ammo display, cursor
 * lock and mouse sensitivity between the player and the vehicle; they should be paired, since exit
 * restores Sensitivity from OriginalSensitivity. Both ends of the serialized stream must agree on
 * field order and on the number of wheels.
 */
using System.Collections.Generic;
using ControlFreak2;
using UnityEngine;

/// <summary>
/// Traction wheels get motor and brake torque, the others get steering. Every wheel's Model is
/// moved to its collider pose while driven.
/// </summary>
[System.Serializable]
public class Wheel
{
	public WheelCollider collider;

	public GameObject Model;

	public bool HasTraction;
}
public class VehicleBehaviour : Photon.MonoBehaviour
{
	public List<Wheel> Wheels = new List<Wheel>();

	/// <summary>
	/// Filled in Start with the initial wheel model rotations. On remote copies its entries are
	/// overwritten by received rotations, and its count sets how many are written and read.
	/// </summary>
	private List<Quaternion> WheelQuaternions = new List<Quaternion>();

	public float mAccelerationTorque = 25f;

	public float mSteerForce = 10f;

	/// <summary>
	/// Applied to traction wheels when there is no vertical input and on exit, so an idle or parked
	/// vehicle is held by its brakes.
	/// </summary>
	private float mBrakeForce = 500f;

	public float mMaxSpeed = 10f;

	public bool RestrictSpeed = true;

	private Rigidbody r;

	public List<VehicleWeaponSet> Weapons = new List<VehicleWeaponSet>();

	[HideInInspector]
	public VehicleSpawn origin;

	public bool IsBeingDriven;

	public Transform turret;

	public Vector3 CenterOfMass = new Vector3(0f, 0f, 0f);

	public VehicleWeaponSet CurWeapon;

	public GameObject PlayerInside;

	/// <summary>
	/// True only in frames where the aim ray hits a collider, and firing requires it.
	/// </summary>
	private bool CanShoot;

	/// <summary>
	/// Seconds of held fire since the last shot. Local and Remote both use it, each only on its own
	/// client.
	/// </summary>
	private float timer;

	/// <summary>
	/// Reset to 0 on entry; pressing E exits only once it reaches 0.5 seconds, so an E press right
	/// after entering is ignored.
	/// </summary>
	private float EnterTimer;

	private Vector3 lastHitPoint;

	private bool IsShooting;

	private int CurrentWeaponIndex;

	private Vector3 remotePos;

	private Vector3 remoteVel;

	private Quaternion remoteRot;

	private Quaternion turretRot;

	private void Awake()
	{
		r = GetComponent<Rigidbody>();
	}

	private void Start()
	{
		foreach (Wheel wheel in Wheels)
		{
			WheelQuaternions.Add(wheel.Model.transform.rotation);
		}
		// Weapons must have at least one entry, or this indexing throws.
		CurWeapon = Weapons[0];
	}

	private void Update()
	{
		if (photonView.isMine)
		{
			Local();
		}
		else
		{
			Remote();
		}
	}

	public void Local()
	{
		// The owner gets full physics. Remote freezes all axes, so copies move only through
		// interpolation.
		r.constraints = RigidbodyConstraints.None;
		GetComponent<Rigidbody>().centerOfMass = CenterOfMass;
		// The cap keeps direction: a velocity of magnitude 15 with mMaxSpeed 10 is scaled to
		// magnitude 10 along the same heading.
		if (RestrictSpeed && GetComponent<Rigidbody>().velocity.magnitude > mMaxSpeed)
		{
			GetComponent<Rigidbody>().velocity = GetComponent<Rigidbody>().velocity.normalized * mMaxSpeed;
		}
		// An owned vehicle with no driver still has its speed capped but reads no input.
		if (!IsBeingDriven)
		{
			return;
		}
		EnterTimer += Time.deltaTime;
		GameResources.instance.CursorLocked = false;
		for (int i = 0; i < Wheels.Count; i++)
		{
			if (Wheels[i].HasTraction)
			{
				// Any raw vertical input enables the motor, which is scaled by the smoothed axis:
				// an axis of 0.4 with torque 25 gives 10.
				if (CF2Input.GetAxisRaw("Vertical") != 0f)
				{
					Wheels[i].collider.motorTorque = CF2Input.GetAxis("Vertical") * mAccelerationTorque;
					Wheels[i].collider.brakeTorque = 0f;
				}
				else
				{
					Wheels[i].collider.motorTorque = 0f;
					Wheels[i].collider.brakeTorque = mBrakeForce;
				}
			}
			else
			{
				Wheels[i].collider.steerAngle = CF2Input.GetAxis("Horizontal") * mSteerForce;
			}
			Quaternion rotation = Quaternion.identity;
			Vector3 position = Vector3.zero;
			Wheels[i].collider.GetWorldPose(out position, out rotation);
			Wheels[i].Model.transform.position = position;
			Wheels[i].Model.transform.rotation = rotation;
		}
		if (CF2Input.GetKeyDown(KeyCode.E) && EnterTimer >= 0.5f)
		{
			ExitVehicle();
		}
		Ray ray = Camera.main.ScreenPointToRay(CF2Input.mousePosition);
		RaycastHit hitInfo;
		if (Physics.Raycast(ray, out hitInfo, float.PositiveInfinity))
		{
			Quaternion look = Quaternion.LookRotation(hitInfo.point - turret.transform.position);
			// Zeroing the x euler angle keeps the turret from pitching; it turns toward the hit
			// point at a rate of 5 times the frame time.
			look.eulerAngles = new Vector3(0f, look.eulerAngles.y, look.eulerAngles.z);
			turret.transform.rotation = Quaternion.Lerp(turret.transform.rotation, look, 5f * Time.deltaTime);
			lastHitPoint = hitInfo.point;
			CanShoot = true;
		}
		else
		{
			CanShoot = false;
		}
		for (int j = 0; j < Weapons.Count; j++)
		{
			// Number keys 1 to N select Weapons[0] to Weapons[N-1]; null slots and the current
			// weapon are skipped.
			if (CF2Input.GetKeyDown((j + 1).ToString()) && CurrentWeaponIndex != j && Weapons[j] != null)
			{
				CurWeapon = Weapons[j];
				CurrentWeaponIndex = j;
			}
		}
		if (CanShoot && CF2Input.GetMouseButton(0))
		{
			timer += Time.deltaTime;
			// With Cooldown 0.2, the first shot comes once 0.2 seconds of held fire have built up,
			// and then the timer restarts.
			if (timer >= CurWeapon.Cooldown)
			{
				// Local-only projectiles fly along each ShootPos rotation, and IsShooting is sent
				// so remote copies spawn their own. Networked projectiles aim at lastHitPoint and
				// PhotonNetwork replicates them, so IsShooting stays false and remotes do not
				// spawn a second set.
				if (!CurWeapon.InstantiateOverNetwork)
				{
					IsShooting = true;
					for (int k = 0; k < CurWeapon.ShootPos.Length; k++)
					{
						GameObject proj = Object.Instantiate(CurWeapon.Projectile, CurWeapon.ShootPos[k].position, CurWeapon.ShootPos[k].rotation);
						Audio.instance.PlaySound(CurWeapon.clip, 0.5f, CurWeapon.ShootPos[k].position);
						if (proj.GetComponent<Bullet>() != null)
						{
							// Only projectiles spawned here get doDamage. The copies Remote spawns
							// leave it unset.
							proj.GetComponent<Bullet>().doDamage = true;
						}
					}
				}
				else
				{
					IsShooting = false;
					for (int l = 0; l < CurWeapon.ShootPos.Length; l++)
					{
						GameObject proj = PhotonNetwork.Instantiate(CurWeapon.Projectile.name, CurWeapon.ShootPos[l].position, Quaternion.LookRotation(lastHitPoint - CurWeapon.ShootPos[l].position), 0);
						if (proj.GetComponent<Bullet>() != null)
						{
							proj.GetComponent<Bullet>().doDamage = true;
						}
					}
				}
				timer = 0f;
			}
		}
		else
		{
			IsShooting = false;
		}
	}

	public void Remote()
	{
		r.constraints = RigidbodyConstraints.FreezeAll;
		// The index comes from the stream, where it is range-checked before being accepted.
		CurWeapon = Weapons[CurrentWeaponIndex];
		if (IsBeingDriven)
		{
			base.transform.position = Vector3.Lerp(base.transform.position, remotePos, 5f * Time.deltaTime);
			base.transform.rotation = Quaternion.Lerp(base.transform.rotation, remoteRot, 5f * Time.deltaTime);
			turret.rotation = Quaternion.Lerp(turret.rotation, turretRot, 5f * Time.deltaTime);
		}
		else
		{
			// An empty vehicle also takes the sent velocity, and its turret is not interpolated.
			base.transform.position = Vector3.Lerp(base.transform.position, remotePos, 5f * Time.deltaTime);
			r.velocity = remoteVel;
			base.transform.rotation = Quaternion.Lerp(base.transform.rotation, remoteRot, 5f * Time.deltaTime);
		}
		for (int i = 0; i < WheelQuaternions.Count; i++)
		{
			Wheels[i].Model.transform.rotation = WheelQuaternions[i];
		}
		// Remote copies replay local-only fire from IsShooting using their own timer and the same
		// cooldown.
		if (IsShooting && !CurWeapon.InstantiateOverNetwork)
		{
			timer += Time.deltaTime;
			if (timer >= CurWeapon.Cooldown)
			{
				for (int j = 0; j < CurWeapon.ShootPos.Length; j++)
				{
					Object.Instantiate(CurWeapon.Projectile, CurWeapon.ShootPos[j].position, CurWeapon.ShootPos[j].rotation);
					Audio.instance.PlaySound(CurWeapon.clip, 0.5f, CurWeapon.ShootPos[j].position);
					timer = 0f;
				}
			}
		}
	}

	public void EnterVehicle()
	{
		VehicleDetector.instance.CurrentVehicle = base.transform;
		VehicleDetector.instance.mode = CameraMode.VehicleChase;
		IsBeingDriven = true;
		GameResources.instance.CursorLocked = false;
		AmmoDisplay.instance.CurrentVehicle = base.gameObject;
		AmmoDisplay.instance.mode = AmmoDisplayMode.Vehicle;
		EnterTimer = 0f;
		// Zeroed while driving; ExitVehicle puts back OriginalSensitivity.
		Settings.instance.Sensitivity = 0f;
	}

	public void ExitVehicle()
	{
		// Only the owning client performs an exit.
		if (photonView.isMine)
		{
			VehicleDetector.instance.mode = CameraMode.FPS;
			VehicleDetector.instance.transform.localPosition = VehicleDetector.instance.OriginalPos;
			VehicleDetector.instance.controller.enabled = true;
			// The player is placed 2 units up and 5 to the vehicle's left, and the RPC below sends
			// the same point.
			VehicleDetector.instance.controller.gameObject.transform.position = base.transform.position + Vector3.up * 2f - base.transform.right * 5f;
			VehicleDetector.instance.transform.rotation = VehicleDetector.instance.controller.transform.rotation;
			IsBeingDriven = false;
			for (int i = 0; i < Wheels.Count; i++)
			{
				if (Wheels[i].HasTraction)
				{
					Wheels[i].collider.motorTorque = 0f;
					Wheels[i].collider.brakeTorque = mBrakeForce;
				}
			}
			// OthersBuffered also delivers the teleport to clients that join later.
			VehicleDetector.instance.transform.GetComponentInParent<PlayerNetworkController>().photonView.RPC("TeleportPosition", PhotonTargets.OthersBuffered, base.transform.position + Vector3.up * 2f - base.transform.right * 5f);
			GameResources.instance.CursorLocked = true;
			PlayerInside = null;
			AmmoDisplay.instance.CurrentVehicle = null;
			AmmoDisplay.instance.mode = AmmoDisplayMode.Player;
			Debug.Log("Exitted Vehicle");
			Settings.instance.Sensitivity = Settings.instance.OriginalSensitivity;
		}
	}

	private void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(base.transform.position + CenterOfMass, 1f);
	}

	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		// Reads below must take values in this exact order and count.
		if (stream.isWriting)
		{
			stream.SendNext(IsBeingDriven);
			stream.SendNext(base.transform.position);
			stream.SendNext(r.velocity);
			stream.SendNext(base.transform.rotation);
			stream.SendNext(turret.transform.rotation);
			for (int i = 0; i < WheelQuaternions.Count; i++)
			{
				stream.SendNext(Wheels[i].Model.transform.rotation);
			}
			stream.SendNext(IsShooting);
			stream.SendNext(CurrentWeaponIndex);
			return;
		}
		IsBeingDriven = (bool)stream.ReceiveNext();
		remotePos = (Vector3)stream.ReceiveNext();
		remoteVel = (Vector3)stream.ReceiveNext();
		remoteRot = (Quaternion)stream.ReceiveNext();
		turretRot = (Quaternion)stream.ReceiveNext();
		for (int j = 0; j < WheelQuaternions.Count; j++)
		{
			WheelQuaternions[j] = (Quaternion)stream.ReceiveNext();
		}
		IsShooting = (bool)stream.ReceiveNext();
		int weaponIndex = (int)stream.ReceiveNext();
		// An out-of-range index, or one pointing to a null slot, is ignored and the previous
		// weapon is kept.
		if (weaponIndex >= 0 && weaponIndex < Weapons.Count && Weapons[weaponIndex] != null)
		{
			CurrentWeaponIndex = weaponIndex;
		}
	}
}
