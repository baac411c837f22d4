/*
 * Shows a single on-screen message that hides itself after a set number of seconds. It can also
 * show a whole-second countdown. Update lowers timer each frame, hides image, text and count at
 * zero, and refreshes the count only when the whole-second value drops.
 */
using UnityEngine;
using UnityEngine.UI;

public class IngameFeedback : MonoBehaviour {
    public static IngameFeedback instance;
	public Image image;
	public Text text;

    private bool withCount;
    private int lastCountValue;
	public Text count;

	//Duration
    private float timer;
    public bool IsOpened = true;

	void Awake()
	{
		instance = this;
	}

	void Update () {
        if (IsOpened)
		{
			timer -= Time.deltaTime;
			if (timer <= 0)
			{
				image.enabled = false;
				text.enabled = false;
				count.enabled = false;
				timer = 0;
                IsOpened = false;
			}
            else
            {
                if (withCount)
                {
                    // With a duration of 3.5 the count starts at 3 and changes to 2 when the timer
                    // drops below 3, so the text is rewritten once per second.
                    if (Mathf.FloorToInt(timer) < lastCountValue)
                    {
                        SetCountText();
                    }
                }
            }
		}
	}

	public void ShowFeedback(string msg,float duration)
	{
        withCount = false;
		timer = duration;
        IsOpened = true;
		text.text = msg;
		image.enabled = true;
		text.enabled = true;
		count.enabled = false;
	}
    public void ShowFeedbackWithCounting(string msg, float duration)
    {
        withCount = true;
        timer = duration;
        IsOpened = true;
        text.text = msg;
        image.enabled = true;
        text.enabled = true;
        count.enabled = true;

        SetCountText();
    }
	/// <summary>
	/// Setting timer to 0 lets the next Update hide everything, but only while IsOpened is true.
	/// </summary>
	public void CloseFeedback()
	{
		timer = 0;
	}

    private void SetCountText()
    {
        lastCountValue = Mathf.FloorToInt(timer);
        count.text = string.Format("{0}", lastCountValue);
    }

}
