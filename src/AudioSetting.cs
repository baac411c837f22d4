/*
 * Volume slider that shows the listener's current volume when enabled; SetVolume copies the slider
 * value into AudioManager, the Volume pref and AudioListener.
 */
using UnityEngine;

[RequireComponent(typeof(UnityEngine.UI.Slider))]
public class AudioSetting : MonoBehaviour
{

    UnityEngine.UI.Slider slider;

    public void Awake()
    {
        slider = GetComponent<UnityEngine.UI.Slider>();
    }

    public void OnEnable()
    {
        slider.value = AudioListener.volume;
    }

    public void SetVolume()
    {
        AudioManager.volume = slider.value;
        PlayerPrefs.SetFloat("Volume", slider.value);
        AudioListener.volume = slider.value;
    }
}
