/*
 * Drives a character's legacy Animation component from the FPScontroller's posture and movement
 * flags and the WeaponManager's weapon state. Awake caches both components and Start sets clip
 * wrap modes, playback speeds and the starting timers. Each frame Update picks which weapon name
 * to show in activeWeapon. LateUpdate then picks a hand animation (reload, fire or idle) from
 * input and weapon flags, and cross-fades a body clip chosen from posture and WASD keys. The
 * strings animationForHands and lastHandAnim carry hand state between the two methods, and the
 * Delay coroutine pauses Update for 0.4 seconds after a knife or grenade action.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ControlFreak2;

public class CharacterAnimation : MonoBehaviour
{
	private FPScontroller fpsController;
	/// <summary>
	/// Name of the body clip most recently cross-faded by LateUpdate.
	/// </summary>
	public string animationSyncHelper;
	/// <summary>
	/// Hand state compared as a string: LateUpdate writes "Reload", the fire clip's name or
	/// "Pistol_Idle", and "KnifeHit" or "ThrowNade" block reload and fire.
	/// </summary>
	public string animationForHands;
	public string activeWeapon;
	public string animationType;
	public WeaponManager weaponManager;
	/// <summary>
	/// Set in each LateUpdate to Stand, Crouch or Prone only, and read by
	/// ThirdPersonWeaponControl1.
	/// </summary>
	private CharacterAnimation.Action action;
	public CharacterAnimation.animations Animations;

	private UnityEngine.Animation m_Animation;

	public bool delay;

	/// <summary>
	/// Seconds since the last reload or fire start; each one gates both the reload and the fire
	/// branch in LateUpdate.
	/// </summary>
	private float timeSinceLastReload;
	private float timeSinceLastFire;

	public List<WeaponScript> twoHandedWeapons = new List<WeaponScript>();
	public List<WeaponScript> pistols = new List<WeaponScript>();
	public List<WeaponScript> knivesNades = new List<WeaponScript>();

	/// <summary>
	/// Value of animationForHands at the end of the previous Update, used to spot the first frame
	/// after a knife or grenade action.
	/// </summary>
	public string lastHandAnim = string.Empty;

	public float reloadTime = 3f;
	public float fireTime = 1f;

	public float fireSpeed = 1f;
	public float reloadSpeed = 1f;


	private void Awake()
	{
		// Local caching
		fpsController = transform.root.GetComponent<FPScontroller>();
		m_Animation = GetComponent<Animation>();
	}

	private void Start()
	{
		// setting up the character animations
		configureAnimations();
		if (weaponManager)
		{
			ThirdPersonWeaponControl1();
		}
		// Starts both timers just past their limits so the first reload or shot is not blocked;
		// with reloadTime 3, the timer starts at 3.1, which is at least 3.
		timeSinceLastReload = this.reloadTime + 0.1f;
		timeSinceLastFire = this.fireTime + 0.1f;

		m_Animation[Animations.fireStill.name].speed = this.fireSpeed;

		// These look up states by fixed names, so the component must hold clips named "Reload",
		// "KnifeHit" and "ThrowNade" or the indexer yields no state.
		m_Animation["Reload"].speed = this.reloadSpeed;

		m_Animation["KnifeHit"].speed = weaponManager.fireKnifeSpeed;
		m_Animation["ThrowNade"].speed = weaponManager.throwNadeSpeed;
	}

	private void Update ()
	{
		// While Delay runs, activeWeapon keeps its previous value.
		if (delay) return;

		// Slot 0 of allWeapons is treated as the knife and slot 1 as the grenade.
		if(animationForHands == "KnifeHit")
		{
			activeWeapon = weaponManager.allWeapons[0].weaponName;
		}
		else if(animationForHands == "ThrowNade")
		{
			activeWeapon = weaponManager.allWeapons[1].weaponName;
		}
		else if (weaponManager.SelectedWeapon != null && weaponManager.SelectedWeapon.isActiveAndEnabled)
		{
			// Leaving a knife or grenade action waits 0.4 seconds before switching to the selected
			// weapon's name.
			if (lastHandAnim == "KnifeHit" || lastHandAnim == "ThrowNade")
				StartCoroutine(Delay());
			else 
				activeWeapon = weaponManager.SelectedWeapon.weaponName;			
		}
		lastHandAnim = animationForHands;
	}

	IEnumerator Delay()
	{
		delay = true;
		yield return new  WaitForSeconds(0.4f);
		delay = false;
	}

	void LateUpdate()
	{
		// Timers advance before the null check, so they keep counting with no weapon selected.
		timeSinceLastReload += Time.deltaTime;
		timeSinceLastFire += Time.deltaTime;
		if(weaponManager.SelectedWeapon == null) return;


		// Play reload animation
		if (CF2Input.GetKey(KeyCode.R) &&
		    weaponManager.SelectedWeapon.isReload &&
		    !weaponManager.allWeapons[0].isStabbingOrThrowingNade &&
		    !weaponManager.allWeapons[1].isStabbingOrThrowingNade &&
		    timeSinceLastReload >= reloadTime && animationForHands != "ThrowNade" && animationForHands != "KnifeHit" && timeSinceLastFire >= fireTime)
		{
			// Resetting the reload timer blocks both reload and fire for reloadTime seconds.
			m_Animation.CrossFade(Animations.reload.name, 0.2f);
			animationForHands = "Reload";
			timeSinceLastReload = 0f;
		}

		// Play fire-still animation
		else if (CF2Input.GetKey(KeyCode.Mouse0) && PhotonNetwork.player.customProperties["TeamName"].ToString() != "Zombies" &&
		         !weaponManager.allWeapons[0].isStabbingOrThrowingNade &&
		         !weaponManager.allWeapons[1].isStabbingOrThrowingNade &&
		         weaponManager.SelectedWeapon.canFire && !weaponManager.SelectedWeapon.isReload &&
		         reloadTime <= timeSinceLastReload && animationForHands != "ThrowNade" && animationForHands != "KnifeHit" && timeSinceLastFire >= fireTime)
		{
			// An empty weapon turns a fire press into a reload, which also resets the reload
			// timer.
			if (weaponManager.SelectedWeapon.noBullets)
			{
				m_Animation.CrossFade(Animations.reload.name, 0.2f);
				animationForHands = "Reload";
				timeSinceLastReload = 0f;
			}
			else
			{
				m_Animation.CrossFade(Animations.fireStill.name, 0.2f);
				animationForHands = Animations.fireStill.name;
				// With fireTime 1, the next fire or reload can start once a full second has
				// passed.
				timeSinceLastFire = 0f;

			}
		}

		// Play idle-fire animation
		else if (PhotonNetwork.player.customProperties["TeamName"].ToString() != "Zombies" &&
		         !weaponManager.SelectedWeapon.isReload && !weaponManager.SelectedWeapon.fire &&
		         !weaponManager.allWeapons[0].isStabbingOrThrowingNade &&
		         !weaponManager.allWeapons[1].isStabbingOrThrowingNade &&
		         reloadTime <= timeSinceLastReload && animationForHands != "ThrowNade" && animationForHands != "KnifeHit" && timeSinceLastFire >= fireTime)
		{
			// This only renames the hand state and plays no clip.
			animationForHands = "Pistol_Idle";
		}


		// Play character animations
		// This script also controls of what will
		// be played according to the weapon that is used
		try
		{
			// Resolves posture: crouch wins when both crouch and prone are set, and neither flag
			// means Stand.
			if (m_Animation != null && Animations != null)
			{
				// Find the action
				if (!fpsController.crouch && !fpsController.prone)
				{
					action = Action.Stand;
				}
				else
				{
					if (fpsController.crouch && !fpsController.prone)
					{
						action = Action.Crouch;
					}

					if (!fpsController.crouch && fpsController.prone)
					{
						action = Action.Prone;
					}

					if (fpsController.crouch && fpsController.prone)
					{
						action = Action.Crouch;
					}
				}

				// Standing picks idle, walk or run clips when grounded, and jumpPose when
				// airborne.
				if (action == Action.Stand)
				{
					if (fpsController.grounded)
					{
						if (fpsController.Walking)
						{
							if (!fpsController.Running)
							{
								animationType = "Walking";
								// W takes priority over every other key, and A or D only count
								// while S is not held, so A plus S plays walkBack.
								if (CF2Input.GetKey(KeyCode.W))
								{
									m_Animation.CrossFade(Animations.walkFront.name, 0.2f);
									animationSyncHelper = Animations.walkFront.name;
								}
								else if (CF2Input.GetKey(KeyCode.A) && !CF2Input.GetKey(KeyCode.S))
								{
									m_Animation.CrossFade(Animations.walkLeft.name, 0.2f);
									animationSyncHelper = Animations.walkLeft.name;
								}
								else if (CF2Input.GetKey(KeyCode.D) && !CF2Input.GetKey(KeyCode.S))
								{
									m_Animation.CrossFade(Animations.walkRight.name, 0.2f);
									animationSyncHelper = Animations.walkRight.name;
								}
								else if (CF2Input.GetKey(KeyCode.R))
								{
									m_Animation.CrossFade(Animations.reload.name, 0.2f);
									animationSyncHelper = Animations.reload.name;
								}
								else if (CF2Input.GetKey(KeyCode.S))
								{
									m_Animation.CrossFade(Animations.walkBack.name, 0.2f);
									animationSyncHelper = Animations.walkBack.name;
								}
							}
							else
							{
								animationType = "Running";
								// While running only W plays a clip, so other keys leave the
								// current clip playing.
								if (CF2Input.GetKey(KeyCode.W))
								{
									m_Animation.CrossFade(Animations.runFront.name, 0.2f);
									animationSyncHelper = Animations.runFront.name;
								}
							}
						}
						else {
							m_Animation.CrossFade(Animations.stayIdle.name, 0.2f);
							animationSyncHelper = Animations.stayIdle.name;
						}
					}
					else
					{
						// jump pose
						m_Animation.CrossFade(Animations.jumpPose.name, 0.2f);
						animationSyncHelper = Animations.jumpPose.name;
					}
				}

				if (action == Action.Crouch)
				{
					animationType = "Crouch";
					// Crouching has no run case, and the key order matches the standing walk
					// order.
					if (fpsController.Walking)
					{
						if (CF2Input.GetKey(KeyCode.W))
						{
							m_Animation.CrossFade(Animations.crouchFront.name, 0.2f);
							animationSyncHelper = Animations.crouchFront.name;
						}
						else if (CF2Input.GetKey(KeyCode.A) && !CF2Input.GetKey(KeyCode.S))
						{
							m_Animation.CrossFade(Animations.crouchLeft.name, 0.2f);
							animationSyncHelper = Animations.crouchLeft.name;
						}
						else if (CF2Input.GetKey(KeyCode.D) && !CF2Input.GetKey(KeyCode.S))
						{
							m_Animation.CrossFade(Animations.crouchRight.name, 0.2f);
							animationSyncHelper = Animations.crouchRight.name;
						}
						else if (CF2Input.GetKey(KeyCode.S))
						{
							m_Animation.CrossFade(Animations.crouchBack.name, 0.2f);
							animationSyncHelper = Animations.crouchBack.name;
						}
					}
					else {
						m_Animation.CrossFade(Animations.crouchIdle.name, 0.2f);
						animationSyncHelper = Animations.crouchIdle.name;
					}

				}

				if (action == Action.Prone)
				{
					animationType = "Prone";
					// A still prone character plays the reload clip, and moving while prone starts
					// no new clip.
					if (!fpsController.Walking)
					{
						m_Animation.CrossFade(Animations.reload.name, 0.2f);
						animationSyncHelper = Animations.reload.name;
					}
				}
			}
		}
		catch (Exception e)
		{
			// An exception is logged rather than thrown, so LateUpdate runs again on the next
			// frame.
			Debug.LogError(e);
		}
	}


	/// <summary>
	/// Fire and Reload are never assigned to action.
	/// </summary>
	public enum Action
	{
			Stand,
			Crouch,
			Prone,
			Fire,
			Reload
	}

	[System.Serializable]
	public class animations
	{
		public AnimationClip reload;
		public AnimationClip fireStill;
		public AnimationClip knifeHit;
		public AnimationClip throwNade;
		public AnimationClip jumpPose;
		public AnimationClip stayIdle;
		public AnimationClip crouchIdle;
		public AnimationClip walkFront;
		public AnimationClip walkBack;
		public AnimationClip walkLeft;
		public AnimationClip walkRight;
		public AnimationClip runFront;
		public AnimationClip crouchFront;
		public AnimationClip crouchLeft;
		public AnimationClip crouchRight;
		public AnimationClip crouchBack;
		public AnimationClip gunIdle;
	}

   

	/// <summary>
	/// Start calls this once, while action still holds its default Stand; a prone state sets
	/// "Null", otherwise gunIdle is used only for weapons listed in twoHandedWeapons.
	/// </summary>
	public void ThirdPersonWeaponControl1()
	{
		if (action != Action.Prone)
		{
			if (twoHandedWeapons.Contains(weaponManager.SelectedWeapon))
			{
				animationForHands = Animations.gunIdle.name;
			}
		}
		else
		{
			animationForHands = "Null";
		}
	}

	/// <summary>
	/// Each clip is configured only if assigned. Reload, fire, knife and grenade clips play once and
	/// stop; idle and locomotion clips loop while LateUpdate keeps cross-fading them. jumpPose and
	/// gunIdle are left out.
	/// </summary>
	private void configureAnimations()
	{
		if (Animations.reload)
			m_Animation[Animations.reload.name].wrapMode = WrapMode.Once;
		if (Animations.fireStill)
			m_Animation[Animations.fireStill.name].wrapMode = WrapMode.Once;
		if (Animations.knifeHit)
			m_Animation[Animations.knifeHit.name].wrapMode = WrapMode.Once;
		if (Animations.throwNade)
			m_Animation[Animations.throwNade.name].wrapMode = WrapMode.Once;
		if (Animations.stayIdle)
			m_Animation[Animations.stayIdle.name].wrapMode = WrapMode.Loop;
		if (Animations.crouchIdle)
			m_Animation[Animations.crouchIdle.name].wrapMode = WrapMode.Loop;
		if (Animations.walkFront)
			m_Animation[Animations.walkFront.name].wrapMode = WrapMode.Loop;
		if (Animations.walkBack)
			m_Animation[Animations.walkBack.name].wrapMode = WrapMode.Loop;
		if (Animations.walkLeft)
			m_Animation[Animations.walkLeft.name].wrapMode = WrapMode.Loop;
		if (Animations.walkRight)
			m_Animation[Animations.walkRight.name].wrapMode = WrapMode.Loop;
		if (Animations.runFront)
			m_Animation[Animations.runFront.name].wrapMode = WrapMode.Loop;
		if (Animations.crouchFront)
			m_Animation[Animations.crouchFront.name].wrapMode = WrapMode.Loop;
		if (Animations.crouchLeft)
			m_Animation[Animations.crouchLeft.name].wrapMode = WrapMode.Loop;
		if (Animations.crouchRight)
			m_Animation[Animations.crouchRight.name].wrapMode = WrapMode.Loop;
		if (Animations.crouchBack)
			m_Animation[Animations.crouchBack.name].wrapMode = WrapMode.Loop;
	}
}
