/*
 * Runs a Photon-synchronised helicopter. The owning client drives and aims it, picks a weapon and
 * fires, while every other client eases its copy toward the streamed state. Update sends owners to
 * Local and everyone else to Remote. OnPhotonSerializeView carries driver, transform, velocity,
 * shooting flag, weapon index and aim point between them. EnterVehicle and ExitVehicle switch the
 * shared camera, HUD, cursor and sensitivity between player and vehicle.
 */
using UnityEngine;
using System.Collections.Generic;

public class HelicopterBehaviour : Photon.MonoBehaviour
{
    private Rigidbody r;
    [HideInInspector]
    public VehicleSpawn origin;
    public bool IsBeingDriven;

    private float timer;
    public float ShootingCooldown = 1;
    /// <summary>
    /// Seconds since EnterVehicle. The E key only exits after 0.5 seconds, so the press that
    /// entered cannot also exit at once.
    /// </summary>
    private float EnterTimer;

    public Transform[] ShootingPoints;
    public GameObject Projectile;

    public List<VehicleWeaponSet> Weapons = new List<VehicleWeaponSet>();
    public VehicleWeaponSet CurWeapon;

    public GameObject PlayerInside;
    private float CreationTime;

    private bool IsShooting;

    private int CurrentWeaponIndex;
    private Vector3 lastMousePos;

    private Vector3 remotePos;
    private Vector3 remoteVel;
    private Quaternion remoteRot;

    void Awake()
    {
        r = GetComponent<Rigidbody>();
    }

	void Start()
	{
		// Weapons must hold at least one entry, or this throws.
		CurWeapon = Weapons[0];
	}

    void Update()
    {
        CreationTime += Time.deltaTime;
        // Photon ownership decides the role: only the owner simulates input and physics, and
        // others only replay received state.
        if (photonView.isMine)
        {
            Local();
        }
        else
        {
            Remote();
        }

    }

    //---------------------------------------------------
    //--------------------Local -------------------------
    //---------------------------------------------------

    public void Local()
    {
        r.constraints = RigidbodyConstraints.None;
        if (IsBeingDriven)
        {
            r.constraints = RigidbodyConstraints.None;
            if (!GetComponent<AudioSource>().isPlaying)
            {
                GetComponent<AudioSource>().Play();
            }
            EnterTimer += Time.deltaTime;

            if (ControlFreak2.CF2Input.GetKeyDown(KeyCode.E) && EnterTimer >= 0.5f)
            {
                ExitVehicle();
            }

            for(int i = 0;i<Weapons.Count;i++)
            {
                // Number key i+1 selects Weapons[i], so key "1" picks the first weapon; pressing
                // the current weapon's key changes nothing.
                if(ControlFreak2.CF2Input.GetKeyDown((i+1).ToString()) && CurrentWeaponIndex != i && Weapons[i]!=null)
                {
                    CurWeapon = Weapons[i];
                    CurrentWeaponIndex = i;
                }
            }

            if (ControlFreak2.CF2Input.GetMouseButton(0))
            {
                IsShooting = true;
                // Aims at whatever the mouse ray hits. When the ray hits nothing, lastMousePos
                // keeps its last value, so shots reuse the previous aim point.
                Ray ray = Camera.main.ScreenPointToRay(ControlFreak2.CF2Input.mousePosition);
                RaycastHit info;
                if (Physics.Raycast(ray, out info, Mathf.Infinity))
                {
                    lastMousePos = info.point;
                }

                // The cooldown timer only advances while the button is held, and it resets after
                // each volley.
                timer += Time.deltaTime;
                if (timer >= CurWeapon.Cooldown)
                {
                    // Local projectiles exist only on this client, so IsShooting is streamed as
                    // true and Remote spawns look-alike copies elsewhere. Only these owner copies
                    // get doDamage set, so damage is dealt once. Networked projectiles are already
                    // replicated by PhotonNetwork.Instantiate, so IsShooting is sent as false to
                    // avoid duplicates.
                    if (!CurWeapon.InstantiateOverNetwork)
                    {
                        IsShooting = true;
                        for (int i = 0; i < CurWeapon.ShootPos.Length; i++)
                        {
                            GameObject proj = Instantiate(CurWeapon.Projectile, CurWeapon.ShootPos[i].position, Quaternion.LookRotation(lastMousePos - CurWeapon.ShootPos[i].position));
                            Audio.instance.PlaySound(CurWeapon.clip, 0.5f, CurWeapon.ShootPos[i].position);
                            if (proj.GetComponent<Bullet>() != null)
                            {
                                proj.GetComponent<Bullet>().doDamage = true;
                            }
                        }
                    }
                    else
                    {
                        IsShooting = false;
                        for (int i = 0; i < CurWeapon.ShootPos.Length; i++)
                        {
                            PhotonNetwork.Instantiate(CurWeapon.Projectile.name, CurWeapon.ShootPos[i].position, Quaternion.LookRotation(lastMousePos - CurWeapon.ShootPos[i].position), 0);
                        }
                    }
                    timer = 0;
                }

            }
            else
            {
                IsShooting = false;
            }


        }
        else
        {
            GetComponent<AudioSource>().Stop();
            // An empty helicopter resting on the ground is frozen in rotation and height so it
            // stays parked; once airborne it falls freely.
            if (IsOnGround())
            {
                r.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;
            }
            else
            {
                r.constraints = RigidbodyConstraints.None;
            }
        }
    }

    /// <summary>
    /// Casts 0.5 units straight down from 0.25 units along the helicopter's up axis, so it reports
    /// ground within about 0.25 units below the pivot when level.
    /// </summary>
    private bool IsOnGround()
    {
        RaycastHit info;
        if (Physics.Raycast(transform.position + transform.up * 0.25f, -Vector3.up, out info, 0.5f))
        {
            Debug.DrawLine(transform.position, info.point, Color.red);
            return true;
        }
        return false;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.cyan;
        // Draws the same segment IsOnGround casts, for checking it in the editor.
        Gizmos.DrawLine(transform.position + transform.up * 0.25f, transform.position + transform.up * 0.25f - Vector3.up * 0.5f);
    }

    //---------------------------------------------------
    //--------------------Remote -------------------------
    //---------------------------------------------------


    public void Remote()
    {
        // Remote copies are placed by interpolation, not physics, so rotation and height are
        // frozen on their Rigidbody.
        r.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;
        // The weapon follows the index streamed by the owner.
        CurWeapon = Weapons[CurrentWeaponIndex];
        if (IsBeingDriven)
        {
            if (!GetComponent<AudioSource>().isPlaying)
            {
                GetComponent<AudioSource>().Play();
            }
            // Each frame covers 5·deltaTime of the remaining gap: at 60 fps about 8% of the
            // distance to remotePos.
            transform.position = Vector3.Lerp(transform.position, remotePos, 5f * Time.deltaTime);
            transform.rotation = Quaternion.Lerp(transform.rotation, remoteRot, 5f * Time.deltaTime);
        }
        else
        {
            GetComponent<AudioSource>().Stop();

            transform.position = Vector3.Lerp(transform.position, remotePos, 5f * Time.deltaTime);
            // Streamed velocity is applied only while nobody drives, so a free-falling or parked
            // copy keeps moving between updates.
            r.velocity = remoteVel;
            transform.rotation = Quaternion.Lerp(transform.rotation, remoteRot, 5f * Time.deltaTime);

        }

        // Replays the owner's locally spawned volleys as visual copies on the same cooldown; these
        // never set doDamage.
        if (IsShooting && !CurWeapon.InstantiateOverNetwork)
        {
            timer += Time.deltaTime;
            if (timer >= CurWeapon.Cooldown)
            {
                for (int i = 0; i < CurWeapon.ShootPos.Length; i++)
                {
                    Instantiate(CurWeapon.Projectile, CurWeapon.ShootPos[i].position, Quaternion.LookRotation(lastMousePos - CurWeapon.ShootPos[i].position));
                    Audio.instance.PlaySound(CurWeapon.clip, 0.5f, CurWeapon.ShootPos[i].position);
                }
                timer = 0;
            }
        }
    }

    /// <summary>
    /// Hands the shared camera and ammo HUD to this vehicle, frees the cursor and sets sensitivity
    /// to 0 for the vehicle's controls. EnterTimer restarts the exit delay.
    /// </summary>
    public void EnterVehicle()
    {
        VehicleDetector.instance.CurrentVehicle = transform;
        VehicleDetector.instance.mode = CameraMode.HelicopterChase;
        IsBeingDriven = true;
        AmmoDisplay.instance.CurrentVehicle = this.gameObject;
        AmmoDisplay.instance.mode = AmmoDisplayMode.Vehicle;
        EnterTimer = 0;
        GameResources.instance.CursorLocked = false;
        Settings.instance.Sensitivity = 0;
        GetComponent<AudioSource>().pitch = 0;
    }

    /// <summary>
    /// Only the owner can exit; it restores the FPS camera, cursor, HUD and sensitivity.
    /// </summary>
    public void ExitVehicle()
    {
        if (photonView.isMine)
        {
            GameResources.instance.CursorLocked = true;
            VehicleDetector.instance.mode = CameraMode.FPS;
            VehicleDetector.instance.transform.localPosition = VehicleDetector.instance.OriginalPos;
            VehicleDetector.instance.controller.enabled = true;
            // The player reappears 2 units above and 5 units to the left of the helicopter.
            VehicleDetector.instance.controller.gameObject.transform.position = transform.position + Vector3.up * 2 - transform.right * 5;
            VehicleDetector.instance.transform.rotation = VehicleDetector.instance.controller.transform.rotation;
            IsBeingDriven = false;
            // OthersBuffered stores the RPC, so players joining later also get the exit position.
            VehicleDetector.instance.transform.GetComponentInParent<PlayerNetworkController>().photonView.RPC("TeleportPosition", PhotonTargets.OthersBuffered, transform.position + Vector3.up * 2 - transform.right * 5);
            GameResources.instance.CursorLocked = true;
            PlayerInside = null;
            AmmoDisplay.instance.CurrentVehicle = null;
            AmmoDisplay.instance.mode = AmmoDisplayMode.Player;
            Settings.instance.Sensitivity = Settings.instance.OriginalSensitivity;

        }
    }


    /// <summary>
    /// Values must be read in the same order and with the same types as they are sent, or the casts
    /// fail.
    /// </summary>
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            //We own this vehicle: send the others our data
            stream.SendNext(IsBeingDriven);
            stream.SendNext(transform.position);
            stream.SendNext(r.velocity);
            stream.SendNext(transform.rotation);
            stream.SendNext(IsShooting);
            stream.SendNext(CurrentWeaponIndex);
            stream.SendNext(lastMousePos);
        }
        else
        {
            //Network vehicle, receive data
            this.IsBeingDriven = (bool)stream.ReceiveNext();
            this.remotePos = (Vector3)stream.ReceiveNext();
            this.remoteVel = (Vector3)stream.ReceiveNext();
            this.remoteRot = (Quaternion)stream.ReceiveNext();
            this.IsShooting = (bool)stream.ReceiveNext();
            this.CurrentWeaponIndex = (int)stream.ReceiveNext();
            this.lastMousePos = (Vector3)stream.ReceiveNext();
        }
    }

}
