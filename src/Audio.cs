/*
 * Keeps one globally reachable Audio component and plays one-shot clips at world positions on
 * temporary child objects.
 */
using UnityEngine;

public class Audio : MonoBehaviour
{
    public static Audio instance;

    private void Awake()
    {
        // Each Awake overwrites instance, so the last Audio to wake is the one used.
        instance = this;
    }

    public void PlaySound(AudioClip clip, float volume, Vector3 position)
    {
        GameObject SoundPlayer = new GameObject("SOUND_" + clip.name);
        SoundPlayer.transform.position = position;
        SoundPlayer.transform.SetParent(this.transform);

        AudioSource source = SoundPlayer.AddComponent<AudioSource>();
        // Removes the temporary object one second after the clip's length, which lets playback
        // finish first.
        Destroy(source.gameObject, clip.length + 1);
        source.clip = clip;
        source.volume = volume;
        source.Play();
    }
}
