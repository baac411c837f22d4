using UnityEngine;

/// <summary>
/// Drives a bolt-action weapon's clips. The reload is split into begin, a repeated middle and end.
/// </summary>
public class SniperAnimation : MonoBehaviour {
					
    public string Idle 			= "Idle";
    public string ReloadBegin	= "Reload_1_3";
    public string ReloadMiddle	= "Reload_2_3";
    public string ReloadEnd		= "Reload_3_3";
    public string Shoot			= "Fire";
    public string TakeIn		= "TakeIn";
    public string TakeOut		= "TakeOut";

    public float FireAnimationSpeed = 1;
    public float TakeInOutSpeed 	= 1;
    public float ReloadMiddleRepeat = 4;
    private string PlayThis;

    private FPScontroller motor;
    private GameObject player;

    private Vector3 idlepos;
    private Quaternion idleRot;
    private Vector3 idleScale;


    //run 
    public string run               = "Run";


    void Awake()
    {

        // Every clip name must exist on the Animation, or the indexer returns null and this
        // throws. Only Idle loops; the others play once, so each queued reload stage starts when
        // the one before it ends, and Fire and take in/out rewind to restart.
        GetComponent<Animation>().Play(Idle);
        GetComponent<Animation>()[Idle].wrapMode 		= WrapMode.Loop;
        GetComponent<Animation>()[ReloadBegin].wrapMode = WrapMode.Once;
        GetComponent<Animation>()[ReloadMiddle].wrapMode= WrapMode.Once;
        GetComponent<Animation>()[ReloadEnd].wrapMode 	= WrapMode.Once;
        GetComponent<Animation>()[Shoot].wrapMode		= WrapMode.Once;
        GetComponent<Animation>()[TakeIn].wrapMode 		= WrapMode.Once;
        GetComponent<Animation>()[TakeOut].wrapMode		= WrapMode.Once;

    }

    void Start()
    {

        // The rest transform is captured once and restored by PlayIdle and SetIdlePos.
        idlepos = transform.localPosition;
        idleRot = transform.localRotation;
        idleScale = transform.localScale;

    }




    public void Fire()
    {
        GetComponent<Animation>().Rewind(Shoot);
        GetComponent<Animation>()[Shoot].speed = FireAnimationSpeed;
        GetComponent<Animation>().Play(Shoot);
    }

	
    public void Reloading(float reloadTime)
    {
        // Example: begin 1 s, middle 0.5 s, end 1 s, repeat 4 gives a total of 4 s. With
        // reloadTime 2 the ratio is 2, so every stage plays at speed 2 and the queue runs 2 s.
        float totalTime = GetComponent<Animation>()[ReloadBegin].clip.length + GetComponent<Animation>()[ReloadMiddle].clip.length * ReloadMiddleRepeat + GetComponent<Animation>()[ReloadEnd].clip.length;

        AnimationState FullReloadBegin = GetComponent<Animation>().CrossFadeQueued(ReloadBegin);
        FullReloadBegin.speed = totalTime / reloadTime;

        // The counter is compared as a float, so a fractional repeat rounds up: 2.5 gives 3
        // middles.
        for (int i = 0; i < ReloadMiddleRepeat; i++)
        {
            AnimationState FullReloadMiddle = GetComponent<Animation>().CrossFadeQueued(ReloadMiddle);
            FullReloadMiddle.speed = totalTime / reloadTime;
        }

        AnimationState FullReloadEnd = GetComponent<Animation>().CrossFadeQueued(ReloadEnd);
        FullReloadEnd.speed = totalTime / reloadTime;
    }

    public void takeIn()
    {
        GetComponent<Animation>().Rewind(TakeIn);
        GetComponent<Animation>()[TakeIn].speed = TakeInOutSpeed;
        GetComponent<Animation>()[TakeIn].time = 0;
        GetComponent<Animation>().Play(TakeIn);
    }

    public void takeOut()
    {
        GetComponent<Animation>().Rewind(TakeOut);
        GetComponent<Animation>()[TakeOut].speed = TakeInOutSpeed;
        GetComponent<Animation>()[TakeOut].time = 0;
        GetComponent<Animation>().Play(TakeOut);
    }

    public void PlayIdle() {
        GetComponent<Animation>().Play(Idle);

        transform.localPosition = idlepos;
        transform.localRotation = idleRot;
        transform.localScale = idleScale;
    }

    public void SetIdlePos() {
        transform.localPosition = idlepos;
        transform.localRotation = idleRot;
        transform.localScale = idleScale;
    }



    public void Run() {

        // A missing run clip is skipped silently.
        if(GetComponent<Animation>() [run]) {

            GetComponent<Animation>().Play(run);
        }
    }

}
