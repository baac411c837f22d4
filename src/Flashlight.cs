/*
 * Toggles a Light with the G key, read through ControlFreak2 input, and plays the on/off clip on
 * each switch. The light's starting state follows turnOn.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class Flashlight : MonoBehaviour
{

    public bool turnOn = false;
    public Light flashLight;
    public AudioClip OnOffAudio;

    // Use this for initialization
    void Start()
    {
        // The startup state is set silently; only key toggles play the sound.
        if (turnOn)
        {
            flashLight.enabled = true;
        }
        else
        {
            flashLight.enabled = false;
        }

    }

    // Update is called once per frame
    void Update()
    {
        if (ControlFreak2.CF2Input.GetKeyDown(KeyCode.G))
        {
            turnOn = !turnOn;
            flashLightOnOff();
        }

    }

    void flashLightOnOff()
    {
        // The clip is assigned on every toggle, so the shared AudioSource always plays the switch
        // sound.
        GetComponent<AudioSource>().clip = OnOffAudio;
        GetComponent<AudioSource>().Play();
        if (turnOn)
        {
            flashLight.enabled = true;
        }
        else
        {
            flashLight.enabled = false;
        }

    }



}
