using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The countdown shown before a finished round restarts.
/// </summary>
public class eztimer : MonoBehaviour
{
    public Text text;
    public string format = "Restarting in {0}";
    float left;

    public void StartCountdown(float seconds)
    {
        left = seconds;
        gameObject.SetActive(true);
    }

    void Update()
    {
        left = Mathf.Max(0, left - Time.deltaTime);
        text.text = string.Format(format, Mathf.CeilToInt(left));
    }
}
