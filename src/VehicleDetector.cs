/*
 * Lets the local player interact with whatever the camera faces, and follows a vehicle while
 * driving. In CameraMode.Normal, Update casts a ray forward each frame. Depending on what it hits,
 * it shows a prompt through IngameFeedback, opens a shop menu, collects a pickup, or enters a car
 * or helicopter when E is pressed through CF2Input. Entering requires Photon ownership; it then
 * tells other clients by a buffered RPC and disables the CharacterController. In any other mode
 * the on-foot objects are hidden and the camera sits behind CurrentVehicle.
 */
using System.Collections.Generic;
using UnityEngine;
using ControlFreak2;

public class VehicleDetector : MonoBehaviour
{
    /// <summary>
    /// Static handle set in Awake, even when the component then disables itself.
    /// </summary>
    public static VehicleDetector instance;
    [HideInInspector]
    public Vector3 OriginalPos;
    /// <summary>
    /// World rotation saved when the player enters a vehicle.
    /// </summary>
    [HideInInspector]
    public Quaternion OriginalRot;
    CameraBob camBob;
    [HideInInspector]
    public CharacterController controller;
    /// <summary>
    /// Activated in Normal mode and deactivated otherwise. Each object is toggled only when its
    /// state differs, so SetActive isn't repeated every frame.
    /// </summary>
    public List<GameObject> ObjectsToDisableWhenUsingVehicle;
    /// <summary>
    /// Update only reads this. Whatever switches to a chase mode must also set CurrentVehicle,
    /// which the chase branches dereference.
    /// </summary>
    public CameraMode mode;
    public Transform CurrentVehicle;
    public float maxInteractDistance = 5f;
    /// <summary>
    /// Height of the chase camera above the vehicle. ChaseDistance is how far behind the vehicle it
    /// sits.
    /// </summary>
    public float VerticalOffset = 7f;
    public float ChaseDistance = 5f;

    void Awake()
    {
        OriginalPos = transform.localPosition;
        camBob = GetComponentInChildren<CameraBob>();
        controller = GetComponentInParent<CharacterController>();
        instance = this;
        // Outside a Photon room the component turns itself off, so Update never runs there. The
        // fields above are still filled first.
        if (PhotonNetwork.room == null)
        {
            enabled = false;
            return;
        }
    }

    void Update()
    {
        if (mode == CameraMode.Normal)
        {
            camBob.enabled = true;
            for (int i = 0; i < ObjectsToDisableWhenUsingVehicle.Count; i++)
            {
                if (!ObjectsToDisableWhenUsingVehicle[i].activeInHierarchy)
                    ObjectsToDisableWhenUsingVehicle[i].SetActive(true);
            }
            RaycastHit hit;
            // Only the first collider within maxInteractDistance along the camera's forward axis
            // is considered. A miss makes no IngameFeedback call, so any earlier prompt is left as
            // it was.
            if (Physics.Raycast(transform.position, transform.forward, out hit, maxInteractDistance))
            {
                // A DemoRequirement anywhere up the hit's hierarchy overrides everything else: its
                // text is shown and handling ends for this frame.
                DemoRequirement dReq = hit.collider.GetComponentInParent<DemoRequirement>();
                if (dReq != null)
                {
                    IngameFeedback.instance.ShowFeedback(dReq.Requirement, 1);
                    return;
                }
                // Without a LevelRequirement the object is usable by anyone. With one, the branch
                // below checks the account's level first.
                LevelRequirement lvlReq = hit.collider.GetComponentInParent<LevelRequirement>();
                if (lvlReq == null)
                {
                    // Both lookups run before the tag checks. An object that is both tagged and
                    // part of a vehicle therefore gets the tag handling and then the vehicle
                    // handling in the same frame.
                    VehicleBehaviour vehicle = hit.collider.GetComponentInParent<VehicleBehaviour>();
                    HelicopterBehaviour heli = hit.collider.GetComponentInParent<HelicopterBehaviour>();

                    if(hit.transform.CompareTag("BuyHealthAndAmmoObject"))
                    {
                        // The prompt appears only while the buy menu is hidden and no other
                        // feedback is open, so it doesn't overwrite a message already on screen.
                        if (!hit.transform.GetComponent<MultiplayerBuyAmmoAndHp>().buyMenu.activeInHierarchy)
                        {
                            if (IngameFeedback.instance.IsOpened == false)
                            {
                                IngameFeedback.instance.ShowFeedback("Press E to buy HP and ammo", 1);
                            }
                                   
                            if (CF2Input.GetKeyDown(KeyCode.E))
                            {
                                // Frees the cursor and switches IngameInterface to screen -1
                                // before opening the menu. The gun shop below sets
                                // RoomMultiplayerMenu's isPaused instead of touching the cursor.
                                GameResources.instance.CursorLocked = false;

                                IngameInterface.instance.SetScreen(-1);
                                hit.transform.GetComponent<MultiplayerBuyAmmoAndHp>().ShowMenu();
                            }
                        }
                    }
                    else if (hit.transform.CompareTag("BuyGunObject"))
                    {
                        if (!hit.transform.GetComponent<MultiplayerBuyGunMenu>().buyMenu.activeInHierarchy)
                        {
                            if (IngameFeedback.instance.IsOpened == false)
                            {
                                IngameFeedback.instance.ShowFeedback("Press E to buy a weapon", 1);
                            }
                            if (CF2Input.GetKeyDown(KeyCode.E))
                            {
                                RoomMultiplayerMenu.instance.isPaused = true;
                                IngameInterface.instance.SetScreen(-1);
                                hit.transform.GetComponent<MultiplayerBuyGunMenu>().ShowMenu();
                            }
                        }
                    }
                    else if (hit.transform.CompareTag("PickUpObject"))
                    {
                        // Pickups have no menu, so the prompt depends only on whether feedback is
                        // already open.
                        if (IngameFeedback.instance.IsOpened == false)
                        {
                            IngameFeedback.instance.ShowFeedback("Press E to pickup", 1);
                        }

                        if (CF2Input.GetKeyDown(KeyCode.E))
                        {
                            // Collecting removes the object from the active list and counts it. It
                            // then hides the mesh and collider at once but keeps the object alive
                            // until its sound ends: a 2.5 s clip means it is destroyed after 3.5
                            // s. The object needs a MeshRenderer, a Collider and an AudioSource
                            // with a clip.
                            GameObject picked = hit.transform.gameObject;

                            RoomMultiplayerMenu.instance.activeCollectibleObjects.Remove(picked);
                            RoomMultiplayerMenu.instance.collectibleObjectsPickedup++;
                            Feedback.ShowPopup("You pickedup collectible object " + RoomMultiplayerMenu.instance.collectibleObjectsPickedup + "/" + RoomMultiplayerMenu.instance.numberOfCollectibleObjectsToSpawn, 1);
                            picked.GetComponent<MeshRenderer>().enabled = false;
                            picked.GetComponent<Collider>().enabled = false;
                            AudioSource aSource = picked.GetComponent<AudioSource>();
                            aSource.Play();
                            Destroy(picked, aSource.clip.length + 1f);

                            // The game ends on an exact match of count and target, for example the
                            // fifth pickup of 5.
                            if (RoomMultiplayerMenu.instance.collectibleObjectsPickedup == RoomMultiplayerMenu.instance.numberOfCollectibleObjectsToSpawn)
                            {
                                RoomMultiplayerMenu.instance.GameOverFindObject();
                            }
                            // Skips the vehicle and close-prompt checks for this frame.
                            return;
                        }
                    }

                    if (vehicle != null)
                    {
                        IngameFeedback.instance.ShowFeedback("[E] To Enter", 1);
                        if (CF2Input.GetKeyDown(KeyCode.E))
                        {
                            // Only the owner of the vehicle's PhotonView may enter. Otherwise
                            // ownership is requested and nothing else happens, so the player must
                            // press E again once ownership has passed.
                            if (vehicle.photonView.isMine)
                            {
                                Debug.Log("Entering Vehicle");
                                vehicle.EnterVehicle();
                                // OthersBuffered also delivers the RPC to players who join later.
                                // The CharacterController is disabled so the on-foot body stops
                                // moving while the player drives.
                                GetComponentInParent<PlayerNetworkController>().photonView.RPC("SetOnVehicle", PhotonTargets.OthersBuffered);
                                vehicle.PlayerInside = transform.root.gameObject;
                                controller.enabled = false;
                                OriginalRot = transform.rotation;

                            }
                            else
                            {
                                vehicle.photonView.RequestOwnership();
                            }
                        }
                    }
                    else if (heli != null && !heli.IsBeingDriven)
                    {
                        IngameFeedback.instance.ShowFeedback("[E] To Enter", 1);

                        if (CF2Input.GetKeyDown(KeyCode.E))
                        {
                            if (heli.photonView.isMine)
                            {
                                Debug.Log("Entering Vehicle");
                                hit.collider.GetComponentInParent<HelicopterBehaviour>().EnterVehicle();
                                GetComponentInParent<PlayerNetworkController>().photonView.RPC("SetOnVehicle", PhotonTargets.OthersBuffered);
                                heli.PlayerInside = transform.root.gameObject;
                                controller.enabled = false;
                                OriginalRot = transform.rotation;

                            }
                            else
                            {
                                heli.photonView.RequestOwnership();
                            }
                        }
                    }
                    // Any other object closes the prompt, but not the shop's or pickup's shown above.
                    else if (!hit.transform.CompareTag("BuyHealthAndAmmoObject") && !hit.transform.CompareTag("BuyGunObject") && !hit.transform.CompareTag("PickUpObject"))
                    {
                        IngameFeedback.instance.CloseFeedback();
                    }

                }
                else
                {
                    // Past the level check the entry flow matches the one above. Shop and pickup
                    // tags are not handled here, and any other object closes the prompt.
                    if (AccountUtility.IsEnoughLevel(Authentication.instance.MyAccount, lvlReq.Level))
                    {
                        VehicleBehaviour vehicle = hit.collider.GetComponentInParent<VehicleBehaviour>();
                        HelicopterBehaviour heli = hit.collider.GetComponentInParent<HelicopterBehaviour>();
                        if (vehicle != null)
                        {
                            IngameFeedback.instance.ShowFeedback("[E] To Enter", 1);
                            if (CF2Input.GetKeyDown(KeyCode.E))
                            {
                                if (vehicle.photonView.isMine)
                                {
                                    Debug.Log("Entering Vehicle");
                                    vehicle.EnterVehicle();
                                    GetComponentInParent<PlayerNetworkController>().photonView.RPC("SetOnVehicle", PhotonTargets.OthersBuffered);
                                    vehicle.PlayerInside = transform.root.gameObject;
                                    controller.enabled = false;
                                    OriginalRot = transform.rotation;

                                }
                                else
                                {
                                    vehicle.photonView.RequestOwnership();
                                }
                            }
                        }
                        else if (heli != null && !heli.IsBeingDriven)
                        {
                            IngameFeedback.instance.ShowFeedback("[E] To Enter", 1);

                            if (CF2Input.GetKeyDown(KeyCode.E))
                            {
                                if (heli.photonView.isMine)
                                {
                                    Debug.Log("Entering Vehicle");
                                    hit.collider.GetComponentInParent<HelicopterBehaviour>().EnterVehicle();
                                    GetComponentInParent<PlayerNetworkController>().photonView.RPC("SetOnVehicle", PhotonTargets.OthersBuffered);
                                    heli.PlayerInside = transform.root.gameObject;
                                    controller.enabled = false;
                                    OriginalRot = transform.rotation;

                                }
                                else
                                {
                                    heli.photonView.RequestOwnership();
                                }
                            }
                        }
                        else
                        {
                            IngameFeedback.instance.CloseFeedback();
                        }
                    }
                    else
                    {
                        // Below the required level, the prompt names the rank instead of offering
                        // entry.
                        IngameFeedback.instance.ShowFeedback("Cannot use until Rank " + lvlReq.Level, 1);
                    }
                }
            }
        }
        else
        {
            // While driving, the camera bob and the on-foot objects are switched off.
            camBob.enabled = false;
            for (int i = 0; i < ObjectsToDisableWhenUsingVehicle.Count; i++)
            {
                if (ObjectsToDisableWhenUsingVehicle[i].activeInHierarchy)
                    ObjectsToDisableWhenUsingVehicle[i].SetActive(false);
            }
            if (mode == CameraMode.VehicleChase)
            {
                // Places the camera ChaseDistance behind and VerticalOffset above the vehicle,
                // aimed at a point 5 ahead and 5 up. With the defaults and a vehicle at the origin
                // facing +Z, the camera sits at (0,7,-5) and looks at (0,5,5).
                transform.position = CurrentVehicle.transform.position - CurrentVehicle.transform.forward * ChaseDistance + Vector3.up * VerticalOffset;
                transform.rotation = Quaternion.LookRotation((CurrentVehicle.transform.position + CurrentVehicle.transform.forward * 5 + Vector3.up * 5) - transform.position);
            }
            else if (mode == CameraMode.HelicopterChase)
            {
                // Helicopter chase also keeps the cursor unlocked every frame. The camera
                // placement is the same as for cars.
                GameResources.instance.CursorLocked = false;
                transform.position = CurrentVehicle.transform.position - CurrentVehicle.transform.forward * ChaseDistance + Vector3.up * VerticalOffset;
                transform.rotation = Quaternion.LookRotation((CurrentVehicle.transform.position + CurrentVehicle.transform.forward * 5 + Vector3.up * 5) - transform.position);
            }
        }
       
    }
}
