/*
 * Keeps one persistent popup canvas that other code opens through the static ShowPopup with a
 * message and a duration in seconds. ShowPopup resets timer, and Update counts it up each frame
 * while the popup is active, hiding the popup once timer reaches hideAt.
 */
using UnityEngine;
using UnityEngine.UI;

public class Feedback : MonoBehaviour
{
    public static Feedback instance;
    public GameObject FeedbackObj;
    public GameObject m_loadingObject;
    public Text FeedbackText;

    [HideInInspector]
    public float timer;
    [HideInInspector]
    public float hideAt;

	private void Awake()
	{
        instance = this;
        DontDestroyOnLoad(gameObject);
	}

	void Update () 
	{
        GetComponent<Canvas>().sortingOrder = 2;
        if(FeedbackObj.activeInHierarchy)
        {
            timer += Time.deltaTime;
            if(timer>=hideAt)
            {
                FeedbackObj.SetActive(false);
            }
        }
	}
    public static void ShowPopup(string msg,float duration)
    {
        instance.FeedbackObj.SetActive(true);
        instance.FeedbackText.text = msg;
        instance.timer = 0;
        instance.hideAt = duration;
    }
    public static void ClosePopup()
    {
        instance.FeedbackObj.SetActive(false);
        // ClosePopup also hides the loading object, which ShowPopup never shows.
        instance.m_loadingObject.SetActive(false);
    }
}
