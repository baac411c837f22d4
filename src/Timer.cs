/*
 * Counts down on its Text component, one second at a time, each time the object is enabled, then
 * deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Timer : MonoBehaviour
{

    private Text text;
    public int timeToStartAt = 10;
    void Awake()
    {
        text = GetComponent<Text>();
    }

    protected void OnEnable()
    {
        StartCoroutine(timerBegin(timeToStartAt));
    }

    protected void OnDisable()
    {
        StopAllCoroutines();
    }

    /// <summary>
    /// With time 10 it shows 10 down to 1. With time 0 it hides at once.
    /// </summary>
    IEnumerator timerBegin(int time)
    {
        for (int i = 0; i < time; i++)
        {
            int secondsRemaining = time - i;
            text.text = secondsRemaining.ToString();
            yield return new WaitForSeconds(1f);
        }

        gameObject.SetActive(false);
    }
}
