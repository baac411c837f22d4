/*
 * Drives a weapon's legacy Animation clips for idle, fire, reload, take in/out and run, called
 * from outside this class. Run moves the weapon holder, two parents up, to a run pose, and
 * PlayIdle or SetIdlePos restore both the weapon and the holder to the values saved in Start.
 * Firing can eject a shell rigidbody, and knife or grenade weapons skip reload and take in/out.
 */
using UnityEngine;
using System.Collections;

public class WeaponAnimation : MonoBehaviour {

    public string Idle 		= "Idle";
    public string Reload 	= "Reload";
    public string Shoot 	= "Fire";
    public string TakeIn	= "TakeIn";
    public string TakeOut	= "TakeOut";

    public float FireAnimationSpeed = 1;
    public float TakeInOutSpeed 	= 1;

    [Header("Shell ejection")]
    public bool canEject = false;
    public Transform ejectionPort;
    public Rigidbody shellPrefab;

    private Vector3 idlepos, runpos;
    private Quaternion idleRot;
    private Vector3 idleScale;
    private string PlayThis;

    private FPScontroller motor;
    private GameObject player;

    public Animation m_Animation;
    /// <summary>
    /// When set, reload and take in/out calls do nothing.
    /// </summary>
    public bool m_isKnifeOrNade;


    private bool runOnce = false;

    private Vector3 holderIdlePos;

    //run 
    public string run               = "Run";
    /// <summary>
    /// Run pose for the holder two parents up, applied only when a run clip exists.
    /// </summary>
    public Vector3 runPos           = Vector3.zero;
    public Quaternion runRot        = Quaternion.identity;


    void Awake() 
    {
        m_Animation = GetComponent<Animation>();
        // Loop is the component-wide wrap mode, for Idle and Run. Reload, Fire and take in/out
        // play once, and rewind so each call starts from the beginning.
        m_Animation.wrapMode = WrapMode.Loop;
        foreach (string clip in new[] { Reload, Shoot, TakeIn, TakeOut })
            if (m_Animation[clip]) m_Animation[clip].wrapMode = WrapMode.Once;
    }

    void Start()
    {

        idlepos = transform.localPosition;
        idleRot = transform.localRotation;
        idleScale = transform.localScale;
        // Needs the weapon to have at least two parents; this is the holder's rest position,
        // restored together with an identity rotation.
        holderIdlePos = transform.parent.parent.localPosition;
    }



    public void Fire() 
    {
        m_Animation.Rewind(Shoot);
        m_Animation[Shoot].speed = FireAnimationSpeed;
        m_Animation.Play(Shoot);
        //eject shell
        if (canEject) 
        {
            Rigidbody shell = Instantiate(shellPrefab, ejectionPort.position, ejectionPort.rotation);
            // Applied once with the default force mode, along the weapon's own right and up axes.
            shell.AddForce(transform.right * 50f + transform.up * 100f);
        }
    }

    public void Reloading(float reloadTime) 
    {
        if (!m_isKnifeOrNade)
        {
            m_Animation.Stop(Reload);
            // Speed stretches the clip to reloadTime. Example: a 2 s clip with reloadTime 1 plays
            // at speed 2. reloadTime must be above zero.
            m_Animation[Reload].speed = m_Animation[Reload].clip.length / reloadTime;
            // Stop and Rewind make a repeated reload restart from the first frame.
            m_Animation.Rewind(Reload);
            m_Animation.Play(Reload);
        }
    }

    public void takeIn() 
    {
        if (!m_isKnifeOrNade)
        {
            m_Animation.Rewind(TakeIn);
            m_Animation[TakeIn].speed = TakeInOutSpeed;
            m_Animation[TakeIn].time = 0;
            m_Animation.Play(TakeIn);
        }
    }

    public void takeOut() {
        if (!m_isKnifeOrNade)
        {
            m_Animation.Rewind(TakeOut);
            m_Animation[TakeOut].speed = TakeInOutSpeed;
            m_Animation[TakeOut].time = 0;
            m_Animation.Play(TakeOut);
            // The flag reset runs on the WeaponManager, so the timer keeps going even if this
            // weapon is deactivated after taking out.
            if (WeaponManager.instance.UsingKnifeOrNade)
            {
                WeaponManager.instance.StartCoroutine(Wait());
            }
        }
    }

    IEnumerator Wait()
    {
        // After 1.5 s the knife-or-nade flag is cleared.
        yield return new WaitForSeconds(1.5f);
        WeaponManager.instance.UsingKnifeOrNade = false;
    }

    public void Run() {

        // A missing run clip leaves the pose and animation unchanged.
        if(m_Animation [run]) {

            transform.parent.parent.localPosition   = runPos;
            transform.parent.parent.localRotation   = runRot;

            m_Animation.Play(run);

        }
    }


    public void PlayIdle() {
        // The same resets as SetIdlePos, plus restarting the Idle clip.
        m_Animation.Play(Idle);
        transform.localPosition = idlepos;
        transform.localRotation = idleRot;
        transform.localScale = idleScale;

        transform.parent.parent.localPosition = holderIdlePos;
        transform.parent.parent.localRotation = Quaternion.identity;
    }

    public void SetIdlePos() {
        transform.localPosition = idlepos;
        transform.localRotation = idleRot;
        transform.localScale = idleScale;
        transform.parent.parent.localPosition = holderIdlePos;
        transform.parent.parent.localRotation = Quaternion.identity;
    }

}
