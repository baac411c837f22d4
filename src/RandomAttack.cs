using UnityEngine;

public class RandomAttack : MonoBehaviour
{

    public Animation anim;
    public AnimationClip[] deathClips;

    // Use this for initialization
    void Awake()
    {
        // Picks a death clip at random on spawn; Random.Range's upper bound is exclusive, so every
        // index is valid. Needs at least one clip.
        anim.clip = deathClips[Random.Range(0, deathClips.Length)];
        anim.Play();
    }
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}
