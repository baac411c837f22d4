/*
 * Loads the saved master volume on Start, storing 1 if none exists, and reapplies the static value
 * to AudioListener on every physics step.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static float volume = 1;

    void Start()
    {
        if (PlayerPrefs.HasKey("Volume"))
        {
            volume = PlayerPrefs.GetFloat("Volume");
        }
        else
        {
            PlayerPrefs.SetFloat("Volume", 1);
        }
    }

    void FixedUpdate()
    {
        AudioListener.volume = volume;
    }
}
