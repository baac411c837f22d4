using UnityEngine;
using ControlFreak2;
using ControlFreak2.Demos;

/// <summary>
/// Reads input every frame. Drives the controller's run flag and the selected weapon's fire
/// permission, run and idle animations, and aim state.
/// </summary>
public class FPSinput : MonoBehaviour
{
    #region Fields
    //Character controller component 
    FPScontroller motor;

    //Weapon manager reference
    private WeaponManager wm;

    //Can hold for
    public float timeHoldWForRun = 1f;

    //First time running once
    public bool once = true;

    //Gets if you hold W while aimed
    private bool wIsDown;

    //Gets how much time the player holds W
    private float timeWDown;

    //wait for 1 frame to aim
    private bool aimNextFrame;

    //gets amount of frames that happened the moment we called "aim next frame"
    private int framesPast;
    #endregion

    #region Unity Functions
    //Start the moment the game starts
    void Awake () {
        //get fps controller class inside the same object
        motor = GetComponent<FPScontroller>();
        //get weapon manager inside the player
        wm = gameObject.GetComponentInChildren<WeaponManager>();
    }

    //Update each frame
    void Update ()
    {
        // Any exception thrown below ends this frame's input handling without a report. The next
        // frame starts over.
        try
        {
            #region Canswitch
            //If the weapon manager disallow the player to switch, don't let him sprint and aim
            if (CF2Input.GetKey(KeyCode.Mouse0) 
                || !WeaponManager.instance.canSwitch 
                || WeaponManager.instance.UsingKnifeOrNade 
                || (CF2Input.GetKeyDown(KeyCode.Mouse1) && !wm.SelectedWeapon.aimed)
                || CF2Input.GetKeyDown(KeyCode.F)
                || (CF2Input.GetKeyDown(KeyCode.G) && wm.allWeapons[1].grenadeLauncher.ammoCount != 0)
                || wm.SelectedWeapon.isReload
                || (!CF2Input.GetKeyDown(KeyCode.Mouse1) && wm.SelectedWeapon.aimed && motor.crouch)
                || (motor.crouch && !wm.SelectedWeapon.aimed)
                )
            {
                //Make the player not sprint anymore
                if (CF2Input.GetKeyDown(KeyCode.Mouse1))
                {
                    // An aim press while sprinting is blocked is applied one frame later.
                    // framesPast starts counting from this frame.
                    aimNextFrame = true;
                    framesPast = 0;
                }
                // Zeroing the hold time ends any sprint. The next sprint needs a full hold again.
                timeWDown = 0;
            }
            #endregion

            #region Hold W
            //If the player just pressed w and its not aimed make it run
            if (CF2Input.GetKeyDown(KeyCode.W) && !wm.SelectedWeapon.aimed)
            {
                wIsDown = true;
            }
            //Hold down W , get time
            else if (CF2Input.GetKey(KeyCode.W) && !wm.SelectedWeapon.aimed)
            {
                // Time adds up only while W stays held and the weapon is not aimed. For example, a
                // 1 s threshold at 60 fps needs about 61 held frames.
                timeWDown += Time.deltaTime;
            }
            //Once you stop holding down W , make it false and reset time
            else if (CF2Input.GetKeyUp(KeyCode.W) )
            {
                wIsDown = false;
                timeWDown = 0;
            }
            #endregion

            //Run
            if (timeWDown > timeHoldWForRun)
            {
                // While reloading, the run flag and animation are left as they were.
                if(!wm.SelectedWeapon.isReload)
                {
                    motor.inputRun = true;
                    // Firing stays blocked for as long as the sprint lasts.
                    wm.SelectedWeapon.canFire = false;
                    // Marks that a run animation was played, so the idle animation is restored
                    // once when the sprint ends.
                    once = false;
                    // A weapon without weaponAnimation is driven through its sniperAnimation
                    // instead.
                    if (wm.SelectedWeapon.weaponAnimation)
                    {
                        wm.SelectedWeapon.weaponAnimation.Run();
                    }
                    else
                    {
                        wm.SelectedWeapon.sniperAnimation.Run();
                    }
                }
            }
            else
            {
                motor.inputRun = false;
                wm.SelectedWeapon.canFire = true;
                if (!once)
                {
                    if(!wm.SelectedWeapon.isReload)
                    {
                        if (wm.SelectedWeapon.weaponAnimation)
                        {
                            wm.SelectedWeapon.weaponAnimation.PlayIdle();
                        }
                        else
                        {
                            wm.SelectedWeapon.sniperAnimation.PlayIdle();
                        }
                        // once is reset only after the idle animation plays. During a reload only
                        // the idle pose is set, and this branch repeats every frame until the
                        // reload ends.
                        once = true;
                    }
                    else
                    {
                        if (wm.SelectedWeapon.weaponAnimation)
                        {
                            wm.SelectedWeapon.weaponAnimation.SetIdlePos();
                        }
                        else
                        {
                            wm.SelectedWeapon.sniperAnimation.SetIdlePos();
                        }
                    }
                }
            }

            if(aimNextFrame)
            {
                // framesPast was zeroed on the press frame and raised at the end of that frame, so
                // it is 1 on the next frame.
                if (framesPast == 1 && !wm.SelectedWeapon.aimed)
                {
                    wm.SelectedWeapon.aimed = true;
                    aimNextFrame = false;
                }
            }
            // Counts every frame. Only its value one frame after a reset is read.
            framesPast++;
        }
        catch
        {

        }
    }

    void LateUpdate () {
        // Get the input vector from kayboard or analog stick				
        Vector3 directionVector = new Vector3(CF2Input.GetAxis("Horizontal"), 0, CF2Input.GetAxis("Vertical"));

        // Skipping a zero vector avoids dividing by a zero length. The squared length softens
        // small inputs: half tilt gives 0.5, which becomes 0.25, so the speed is a quarter.
        if (directionVector != Vector3.zero)
        {
            // Get the length of the directon vector and then normalize it
            // Dividing by the length is cheaper than normalizing when we already have the length anyway
            float directionLength = directionVector.magnitude;
            directionVector = directionVector / directionLength;

            // Make sure the length is no bigger than 1
            directionLength = Mathf.Min(1, directionLength);

            // Make the input vector more sensitive towards the extremes and less sensitive in the middle
            // This makes it easier to control slow speeds when using analog sticks
            directionLength = directionLength * directionLength;

            // Multiply the normalized direction vector by the modified length
            directionVector = directionVector * directionLength;
        }

        // Apply the direction to the CharacterMotor
        motor.inputMoveDirection =  transform.rotation * directionVector;

		// GetKeyDown is true only on the press frame, so jump and crouch are one-frame pulses.
		motor.inputJump = CF2Input.GetKeyDown(KeyCode.Space);
		motor.inputCrouch = CF2Input.GetKeyDown(KeyCode.C);
    }
    #endregion
}
