/*
 * Plays one clip picked at random from audioClips when the object starts, using the AudioSource
 * cached in Awake.
 */
using UnityEngine;

public class PlayRandomSound : MonoBehaviour
{
    public AudioClip[] audioClips;
    private AudioSource audioSource;

	void Awake () 
        {
            audioSource = GetComponent<AudioSource>();
	    }
	
	void Start ()
        {
            audioSource.clip = audioClips[Random.Range(0, audioClips.Length)];
            audioSource.Play();
        }
}
