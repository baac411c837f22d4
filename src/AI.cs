/*
 * Drives a single-player enemy on a NavMesh with a state machine run from Update: Idle wanders
 * between random patrol points, and Attack chases objectToAttack. Idle becomes Attack when the
 * player is within AggroRadius and a linecast reaches a Player-tagged collider, or when
 * ApplyDamage hits an enemy with no target. Inside the agent's stopping distance, Attack starts
 * DoAttack, which either fires bursts through a child WeaponSync or lands a timed melee hit. The
 * isAttacking flag, shared by DoAttack, Fire, ToggleAttack and Escape, keeps one attack running at
 * a time. On death, ApplyDamage updates kill counters and the kill-streak banner, and the enemy is
 * replaced by a ragdoll.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Xml.Serialization;
using DalvoMex.Utilities.Unity.Singleton;

[RequireComponent(typeof(UnityEngine.AI.NavMeshAgent))]
[RequireComponent(typeof(Animation))]
public class AI : MonoBehaviour
{
	public List<GameObject> floaters = new List<GameObject>();
    public bool isBoss = false;

    public float soundVolume;
    /// <summary>
    /// nul matches no case in Update, so while React sets it neither branch runs until WaitForReact
    /// returns the state to Idle.
    /// </summary>
    public enum States
    {
        Idle,
        Attack, nul
    }

    public int bulletsPerSpree = 3;
    public bool usesGuns = false;
    public bool run;
    /// <summary>
    /// Set only when GetClip picks an attack clip; it is the melee wind-up DoAttack waits before
    /// checking range, and the span Escape polls over.
    /// </summary>
    private float secondsToDoAttack;
    /// <summary>
    /// In Attack, a remaining path longer than this, with run set, plays Run at runSpeed; a shorter
    /// path plays Walk at defaultSpeed.
    /// </summary>
    public float distanceToWalk = 10;
    public GameObject ragdoll;
    public int health;
    public int damage;

    Animation animation;
    public Clip[] clips;

    public bool patrol = true;
    public int AggroRadius;
    /// <summary>
    /// Radius passed to RandomPointOnNavMesh when Idle reaches its current patrol point.
    /// </summary>
    public int distanceToNextPatrolPoint;

    public AudioClip[] aggroSounds;
    private AudioClip aggroSound;
    public AudioClip[] attackSounds;
    private AudioClip attackSound;

    public int HeadshotReward = 130;

    public int KillReward = 100;

    UnityEngine.AI.NavMeshAgent navMeshAgent;

    public States state;

    /// <summary>
    /// Set when DoAttack starts an attack. Fire clears it after the reload pause, ToggleAttack
    /// after the attack clip, and Escape or DoAttack when the target leaves range. OnUpdateAttack
    /// starts DoAttack every frame in range, and this flag turns those calls into no-ops.
    /// </summary>
    bool isAttacking;

    public GameObject objectToAttack;

    /// <summary>
    /// Limits the non-patrol aggro sound in OnUpdateAttack to one play per enemy, since nothing
    /// shown resets it.
    /// </summary>
    bool once;

    public float runSpeed = 5;

    /// <summary>
    /// React runs at most once per enemy.
    /// </summary>
    bool reactedOnce;
    public AudioClip hitReactSound;

    States prevStat;

    public WalkClip[] walkClips;
    public AttackClip[] attackClips;

    WalkClip walkClip;
    AttackClip attackClip;

    /// <summary>
    /// Zero until GetClip first picks a walk clip; after that it restores the walk speed whenever
    /// Attack stops running.
    /// </summary>
    float defaultSpeed;

    GameObject player;

    SinglePlayerDamage spd;

    /// <summary>
    /// Stopping distance from Awake, written back each time an attack starts.
    /// </summary>
    float orignStopDist;

    void Awake()
	{
        // With a Photon room present, only this component is removed, so the enemy is not driven
        // by this local AI; the return skips the lookups below.
        if (PhotonNetwork.room != null)
        {
            GameObject.Destroy(this);
            return;
        }
        
        navMeshAgent = GetComponentInChildren<UnityEngine.AI.NavMeshAgent>();
		animation = GetComponentInChildren<Animation>();

        // Random.Range with int arguments excludes the upper bound, so the pick ranges over
        // indices 0 to Length - 1.
        aggroSound = aggroSounds[UnityEngine.Random.Range(0, aggroSounds.Length)];
        attackSound = attackSounds[UnityEngine.Random.Range(0, attackSounds.Length)];

        orignStopDist = navMeshAgent.stoppingDistance;

	}

    void Start()
    {
        // SpTime and SpWave turn patrol off and widen aggro to 99999, so any player in line of
        // sight triggers an attack. Without a ConnectMenu, patrol is forced on.
        if (ConnectMenu.instance)
        {
            if(ConnectMenu.instance.gameMode == "SpTime" || ConnectMenu.instance.gameMode == "SpWave")
                patrol = false;
            if (patrol == false)
                AggroRadius = 99999;
        }
        else
            patrol = true;
    }

	// Update is called once per frame
	void Update ()
    {
        // Dead enemies skip all AI until the death coroutine destroys them at the end of the
        // frame.
        if(this.health <= 0)
        {
            return;
        }

        // With a RoomMultiplayerMenu present, the AI waits until a Player-tagged object whose root
        // has a CharacterController is found. It caches that root and its SinglePlayerDamage. The
        // frame that finds them still returns, so AI starts on the next frame.
        if (RoomMultiplayerMenu.instance)
        {
            if (!player || !player.GetComponent<CharacterController>())
            {
                GameObject p = GameObject.FindGameObjectWithTag("Player");
                if(p)
                {
                    player = p.transform.root.gameObject;
                    spd = player.GetComponent<SinglePlayerDamage>();
                }
                return;
            }
        }
        
        // remainingDistance is not final while a path is pending, and SetDestination needs the
        // agent on the NavMesh, so the frame is skipped.
        if (navMeshAgent.pathPending || !navMeshAgent.isOnNavMesh)
            return;


        switch (state)
        {
            case States.Idle:
                OnUpdateIdle();
                break;

            case States.Attack:
                OnUpdateAttack();
                break;
        }

    }

    void OnUpdateIdle()
    {
        // The guard avoids LookRotation with a zero vector. Zeroing x and z leaves only the y and
        // w components, a turn about the vertical axis. Slerp clamps t to 1, so with angularSpeed
        // 120 at 60 fps (t about 2) the body snaps to the heading.
        if ((navMeshAgent.steeringTarget - transform.position) != Vector3.zero)
        {
            Quaternion look = Quaternion.LookRotation(navMeshAgent.steeringTarget - transform.position);
            look.x = 0;
            look.z = 0;
            transform.rotation = Quaternion.Slerp(transform.rotation, look, navMeshAgent.angularSpeed * Time.deltaTime);

        }

        // While still short of the patrol point, play the move animation. Once within stopping
        // distance, pick the next random point around the current position.
        if (navMeshAgent.remainingDistance > navMeshAgent.stoppingDistance)
        {
            if (run)
            {
                CrossFade("Run");
                navMeshAgent.speed = runSpeed;
            }
            else
                CrossFade("Walk");
        }
        else
        {
            Vector3 newpos;
            RandomPointOnNavMesh(this.transform.position, distanceToNextPatrolPoint, out newpos);
            navMeshAgent.SetDestination(newpos);
        }



        // Aggro is checked only on foot (WeaponOnly). The first collider on the line to the player
        // must be Player-tagged, so walls block it.
        if (RoomMultiplayerMenu.instance && AmmoDisplay.instance.mode == AmmoDisplayMode.WeaponOnly && Vector3.Distance(player.transform.position, this.transform.position) <= AggroRadius)
        {
            RaycastHit hit2;
            Physics.Linecast(this.transform.position, player.transform.position, out hit2);
            if(hit2.collider && hit2.collider.gameObject.CompareTag("Player"))
            {
                state = States.Attack;
                objectToAttack = player;
                OnStartAttack();
                navMeshAgent.stoppingDistance = orignStopDist;
            }
        }
    }

    /// <summary>
    /// Also called by ApplyDamage. In patrol mode the aggro sound plays unless an AudioSource
    /// within 10 units already holds the same clip, so a group does not stack one shout; non-patrol
    /// modes play it from OnUpdateAttack instead.
    /// </summary>
    public void OnStartAttack()
    {
        navMeshAgent.SetDestination(objectToAttack.transform.position);
        navMeshAgent.Resume();

        if (patrol == true)
        {
            bool playingNearby = false;
            // Scans every active AudioSource in the scene on each call.
            var audios = FindObjectsOfType<AudioSource>();

            foreach (var item in audios)
            {
                if(item.clip == aggroSound)
                {
                    if ((item.gameObject.transform.position - this.transform.position).magnitude < 10)
                        playingNearby = true;
                }
            }
            if(playingNearby == false)
                Audio.instance.PlaySound(aggroSound, soundVolume, this.transform.position);
        
        }
    }

    void OnUpdateAttack()
    {
        // Unlike Idle, there is no zero-vector guard before LookRotation here.
        Quaternion look = Quaternion.LookRotation(navMeshAgent.steeringTarget - transform.position);
        look.x = 0;
        look.z = 0;
        transform.rotation = Quaternion.Slerp(transform.rotation, look, navMeshAgent.angularSpeed * Time.deltaTime);


        // A destroyed target sends the enemy back to Idle, where the aggro check can pick the
        // player again.
        if (!objectToAttack)
        {
            state = States.Idle;
            return;
        }

        // In a vehicle, only the current vehicle stays a valid target; on foot, only a
        // Player-tagged object does. Any other target is dropped.
        if (AmmoDisplay.instance.mode == AmmoDisplayMode.Vehicle && AmmoDisplay.instance.CurrentVehicle != objectToAttack)
        {
            objectToAttack = null;
            state = States.Idle;
            return;
        }

        if (AmmoDisplay.instance.mode == AmmoDisplayMode.WeaponOnly && !objectToAttack.CompareTag("Player"))
        {
            objectToAttack = null;
            state = States.Idle;
            return;
        }

        // Repaths toward the target every frame it has moved from the agent's position.
        if (objectToAttack.transform.position != navMeshAgent.transform.position)
        {
            // remainingDistance here still comes from the previous path, read before the new
            // SetDestination.
            if(patrol == false && navMeshAgent.remainingDistance <= 10 && once == false)
            {
                once = true;
                bool playingNearby = false;
                var audios = FindObjectsOfType<AudioSource>();

                foreach (var item in audios)
                {
                    if (item.clip == aggroSound)
                    {
                        if ((item.gameObject.transform.position - this.transform.position).magnitude < 10)
                            playingNearby = true;
                    }
                }
                if (playingNearby == false)
                    Audio.instance.PlaySound(aggroSound, soundVolume, this.transform.position);
            }
            navMeshAgent.SetDestination(objectToAttack.transform.position);
            navMeshAgent.Resume();
        }

        // SetDestination above can make the path pending again, and then the range test waits for
        // a later frame.
        if (!navMeshAgent.pathPending)
        {

            if (navMeshAgent.remainingDistance > navMeshAgent.stoppingDistance)
            {
                navMeshAgent.Resume();

                if (navMeshAgent.remainingDistance > distanceToWalk && run == true)
                {
                    CrossFade("Run");
                    navMeshAgent.speed = runSpeed;

                }
                else
                {
                    CrossFade("Walk");
                    navMeshAgent.speed = defaultSpeed;
                }
            }
            else
            {

                // Melee stops the agent and starts DoAttack each frame in range; isAttacking makes
                // the repeats do nothing.
                if (usesGuns == false)
                {
                    navMeshAgent.Stop();

                    StartCoroutine(DoAttack());
                }
                else
                {
                    // A gunner faces the target and casts from the fire point along its forward
                    // axis, up to stoppingDistance + 1 (9 units for a stopping distance of 8). It
                    // fires only if the ray hits something with a Player-tagged root, or hits
                    // anything while the target is the current vehicle.
                    this.transform.LookAt(objectToAttack.transform.position);
                    WeaponSync gun = this.gameObject.transform.GetComponentInChildren<WeaponSync>();

                    RaycastHit hit;
                    Physics.Raycast(gun.firePoint.transform.position, gun.firePoint.transform.forward, out hit, navMeshAgent.stoppingDistance+1);

                    // With no hit, the RaycastHit keeps its default and transform is null.
                    if(hit.transform)
                    {
                        if (hit.transform.root.gameObject.CompareTag("Player") || AmmoDisplay.instance.CurrentVehicle == objectToAttack)
                        {
                            navMeshAgent.Stop();

                            StartCoroutine(DoAttack());
                        }

                    }
                }
            }
        }
    }

    /// <summary>
    /// CrossFade("Attack") must run before ToggleAttack and Escape start, because GetClip picks the
    /// attack clip there and sets attackClip and secondsToDoAttack, which they read.
    /// </summary>
    IEnumerator DoAttack()
    {
        if(!objectToAttack)
        {
            yield break;
        }

        if (isAttacking == false)
        {
            isAttacking = true;

            if (usesGuns)
            {
                CrossFade("Attack");
                StartCoroutine(Fire());
            }

            else
            {
                CrossFade("Attack");
                StartCoroutine(ToggleAttack());
                StartCoroutine(Escape());
                
                // After the wind-up, the hit lands only if the state is still Attack and the path
                // is within stopping distance. Escape must not have cleared isAttacking, and the
                // straight-line distance must also be within stopping distance. If it lands,
                // isAttacking stays true until ToggleAttack clears it.
                yield return new WaitForSeconds(secondsToDoAttack);

                  
                if (navMeshAgent.isOnNavMesh)
                {
                
                    if (state == States.Attack && navMeshAgent.remainingDistance < navMeshAgent.stoppingDistance && isAttacking == true)
                    {
                        Audio.instance.PlaySound(attackSound, soundVolume, this.transform.position);

                        if ((objectToAttack) && Vector3.Distance(transform.position, objectToAttack.transform.position) < navMeshAgent.stoppingDistance)
                            objectToAttack.GetComponent<SinglePlayerDamage>().DoDamage(damage);
                    }
                    else
                        isAttacking = false;
                }

            }
            
        }
    }

    /// <summary>
    /// With 3 bullets and a reload clip 1.5 s long at speed 1.5, a spree takes 0.3 s of shots, then
    /// 1 s of reload, then 2 s of pause. isAttacking clears after about 3.3 s.
    /// </summary>
    IEnumerator Fire()
    {
        WeaponSync ws = this.gameObject.transform.GetComponentInChildren<WeaponSync>();

        for (int i = 0; i < bulletsPerSpree; i++)
        {
            
            ws.Fire(false);

            yield return new WaitForSeconds(0.1f);
        }

        CrossFade("Reload");

        yield return new WaitForSeconds(GetClip("Reload").animationClip.length / GetClip("Reload").speed);

        yield return new WaitForSeconds(2f);

        isAttacking = false;
    }
    /// <summary>
    /// Polls about 30 times across the wind-up (every 0.02 s for 0.6 s). It clears isAttacking as
    /// soon as the state changes or the target leaves stopping distance, which cancels DoAttack's
    /// pending hit. With a zero wind-up the loop body never runs.
    /// </summary>
    IEnumerator Escape()
    {

        float secs = secondsToDoAttack;
        for (float i = 0; i < secs; i += (secs / 30.0f))
        {
            yield return new WaitForSeconds(secs / 30.0f);

            if (navMeshAgent.isOnNavMesh)
            {
            
                if (state == States.Attack && navMeshAgent.remainingDistance < navMeshAgent.stoppingDistance)
                {

                }
                else
                    isAttacking = false;
            }

        }
    }

    /// <summary>
    /// Frees the next melee attack 0.1 s after the attack clip's raw length; clip speed is not
    /// applied here.
    /// </summary>
    IEnumerator ToggleAttack()
    {
        yield return new WaitForSeconds(attackClip.animationClip.length + 0.1f);

        isAttacking = false;


        yield break;
    }

    public static void RandomPointOnNavMesh(Vector3 center, float range, out Vector3 result)
    {
        UnityEngine.AI.NavMeshHit hit;

        // A point at exactly range distance in a random 3D direction, snapped to the NavMesh
        // within 1 unit; if no mesh is that close, the result is the center, so a new point is
        // picked on the next update.
        Vector3 randomPoint = center + UnityEngine.Random.onUnitSphere.normalized * range;
        if (UnityEngine.AI.NavMesh.SamplePosition(randomPoint, out hit, 1.0f, UnityEngine.AI.NavMesh.AllAreas))
            result = hit.position;
        else
            result = center;

    }



    /// <summary>
    /// Attack picks a new random variant on every call. Walk picks one variant on first use and
    /// keeps it. Other ids are looked up by name in clips. An unknown id is logged and throws.
    /// </summary>
    private Clip GetClip(string id)
    {
        if(id == "Attack")
        {
            // Reading secondsToDoAttack here ties the wind-up delay used by DoAttack and Escape to
            // the attack clip picked, which is kept for ToggleAttack.
            attackClip = attackClips[UnityEngine.Random.Range(0, attackClips.Length)];
            secondsToDoAttack = attackClip.secondsToDoAttack;
            return attackClip;
        }
        if(id == "Walk")
        {
            if(walkClip == null)
            {
                walkClip = walkClips[UnityEngine.Random.Range(0, walkClips.Length)];
                defaultSpeed = walkClip.walkSpeed;
            }
            return walkClip;
        }
        foreach (var item in clips)
        {
            if (item.name == id)
                return item;
        }

        Debug.Log(id);
        throw new IndexOutOfRangeException();
    }



    /// <summary>
    /// Copies the Clip's wrap mode and speed onto the Animation state named after its
    /// AnimationClip, then crossfades to it, so the clip must be registered on the Animation
    /// component.
    /// </summary>
    private void CrossFade(string clipName)
    {
        Clip clip = GetClip(clipName);
        animation[clip.animationClip.name].wrapMode = clip.wrapMode;
        animation[clip.animationClip.name].speed = clip.speed;

        animation.CrossFade(clip.animationClip.name);
    }



    /// <summary>
    /// A hit on an enemy with no target makes it target the root of AmmoDisplay's object. This
    /// happens before the health check, so it runs even on an already dead enemy.
    /// </summary>
    public void ApplyDamage(int dmg)
    {
        if (!objectToAttack)
        {
            objectToAttack = AmmoDisplay.instance.transform.root.gameObject;

            state = States.Attack;
            OnStartAttack();
            navMeshAgent.stoppingDistance = orignStopDist;
        }

        if (health <= 0)
            return;

        if (spd)
            spd.fadeValue = 1;

        this.health -= dmg;

        if (this.health <= 0)
        {

            // Kill bookkeeping runs once, on the hit that takes health to zero or below; later
            // calls return at the check above.
            AiSpawner.Instance.kills++;

            Authentication.instance.MyAccount.spbotKills++;

            StartCoroutine(FuckingDieMotherfucker());

            // Times are seconds since DateTime.MinValue. A gap over 40 s restarts the streak at 1
            // with the first clip. Kills at t = 100 and t = 130 give a 30 s gap, so the streak
            // becomes 2 and plays KillSpreeClips[1]. Streaks 2 to 10 use clips 1 to 9.
            if ((DateTime.Now.Subtract(DateTime.MinValue).TotalSeconds - SinglePlayerGameManager.Instance.timeLastKill) > 40)
            {
                SinglePlayerGameManager.Instance.killstreak = 1;
                SinglePlayerGameManager.Instance.killingSpreeText.gameObject.SetActive(false);
                Audio.instance.PlaySound(GameResources.instance.KillSpreeClips[0], 1, Vector3.zero);
                SinglePlayerGameManager.Instance.killingSpreeText.text = GameResources.instance.KillSpreeClips[0].name;
                SinglePlayerGameManager.Instance.killingSpreeText.gameObject.SetActive(true);
            }
            else
            {
                SinglePlayerGameManager.Instance.killstreak++;
                switch (SinglePlayerGameManager.Instance.killstreak)
                {
                    case 2:
                        Audio.instance.PlaySound(GameResources.instance.KillSpreeClips[1], 1, Vector3.zero);
                        SinglePlayerGameManager.Instance.killingSpreeText.text = GameResources.instance.KillSpreeClips[1].name;
                        SinglePlayerGameManager.Instance.killingSpreeText.gameObject.SetActive(true);
                        break;
                    case 3:
                        Audio.instance.PlaySound(GameResources.instance.KillSpreeClips[2], 1, Vector3.zero);
                        SinglePlayerGameManager.Instance.killingSpreeText.text = GameResources.instance.KillSpreeClips[2].name;
                        SinglePlayerGameManager.Instance.killingSpreeText.gameObject.SetActive(true);
                        break;
                    case 4:
                        Audio.instance.PlaySound(GameResources.instance.KillSpreeClips[3], 1, Vector3.zero);
                        SinglePlayerGameManager.Instance.killingSpreeText.text = GameResources.instance.KillSpreeClips[3].name;
                        SinglePlayerGameManager.Instance.killingSpreeText.gameObject.SetActive(true);
                        break;
                    case 5:
                        Audio.instance.PlaySound(GameResources.instance.KillSpreeClips[4], 1, Vector3.zero);
                        SinglePlayerGameManager.Instance.killingSpreeText.text = GameResources.instance.KillSpreeClips[4].name;
                        SinglePlayerGameManager.Instance.killingSpreeText.gameObject.SetActive(true);
                        break;
                    case 6:
                        Audio.instance.PlaySound(GameResources.instance.KillSpreeClips[5], 1, Vector3.zero);
                        SinglePlayerGameManager.Instance.killingSpreeText.text = GameResources.instance.KillSpreeClips[5].name;
                        SinglePlayerGameManager.Instance.killingSpreeText.gameObject.SetActive(true);
                        break;
                    case 7:
                        Audio.instance.PlaySound(GameResources.instance.KillSpreeClips[6], 1, Vector3.zero);
                        SinglePlayerGameManager.Instance.killingSpreeText.text = GameResources.instance.KillSpreeClips[6].name;
                        SinglePlayerGameManager.Instance.killingSpreeText.gameObject.SetActive(true);
                        break;
                    case 8:
                        Audio.instance.PlaySound(GameResources.instance.KillSpreeClips[7], 1, Vector3.zero);
                        SinglePlayerGameManager.Instance.killingSpreeText.text = GameResources.instance.KillSpreeClips[7].name;
                        SinglePlayerGameManager.Instance.killingSpreeText.gameObject.SetActive(true);
                        break;
                    case 9:
                        Audio.instance.PlaySound(GameResources.instance.KillSpreeClips[8], 1, Vector3.zero);
                        SinglePlayerGameManager.Instance.killingSpreeText.text = GameResources.instance.KillSpreeClips[8].name;
                        SinglePlayerGameManager.Instance.killingSpreeText.gameObject.SetActive(true);
                        break;
                    case 10:
                        Audio.instance.PlaySound(GameResources.instance.KillSpreeClips[9], 1, Vector3.zero);
                        SinglePlayerGameManager.Instance.killingSpreeText.text = GameResources.instance.KillSpreeClips[9].name;
                        SinglePlayerGameManager.Instance.killingSpreeText.gameObject.SetActive(true);
                        break;
                }
            }
            // Past 10 kills no case matches, and the banner is hidden.
            if (SinglePlayerGameManager.Instance.killstreak > 10)
                SinglePlayerGameManager.Instance.killingSpreeText.gameObject.SetActive(false);
            // Updated on every kill, so the 40 s window is measured from the previous kill.
            SinglePlayerGameManager.Instance.timeLastKill = DateTime.Now.Subtract(DateTime.MinValue).TotalSeconds;
        }
    }

    /// <summary>
    /// Ignored for dead enemies and after the first reaction. The nul state halts both update
    /// branches and the agent stops. WaitForReact resumes after the React clip's real duration: a
    /// 1.2 s clip at speed 2 takes 0.6 s.
    /// </summary>
    public void React()
    {
        if (health <= 0.1f || reactedOnce)
            return;

        state = States.nul;

        animation.Stop();
        navMeshAgent.Stop();

        CrossFade("React");

        if (player)
            transform.LookAt(player.transform);

        Audio.instance.PlaySound(hitReactSound, soundVolume, transform.position);

        reactedOnce = true;

        StartCoroutine(WaitForReact());

    }

    IEnumerator WaitForReact()
    {
        yield return new WaitForSeconds(GetClip("React").animationClip.length / GetClip("React").speed);

        state = States.Idle;
        navMeshAgent.Resume();
    }

    /// <summary>
    /// The texture index is read before destruction so the ragdoll can match it. Destroy is
    /// deferred to the end of the frame, so transform and GetComponent still work for the ragdoll
    /// spawn after it. The enemy is removed from aiAlive first so the spawner stops counting it.
    /// </summary>
    IEnumerator FuckingDieMotherfucker()
    {
        int textureID = 0;
        if (GetComponent<randomTexture>())
            textureID = this.gameObject.GetComponent<randomTexture>().activeTexture;

        yield return new WaitForEndOfFrame();
        AiSpawner.Instance.aiAlive.Remove(this.gameObject);
        GameObject.Destroy(gameObject);

        GameObject go = GameObject.Instantiate(ragdoll, this.transform.position, transform.rotation);

        if(GetComponent<randomTexture>())
            go.GetComponent<randomTexture>().applyNewTexture(textureID);
    }
}
