using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// In-match banner for kill streak messages such as "Double Kill!".
/// </summary>
public class PopupInfoMessage : MonoBehaviour
{
    public static PopupInfoMessage instance;
    public Text text;
    public float duration = 2;

    void Awake()
    {
        instance = this;
    }

    public void ShowMessage(string text, Color color)
    {
        this.text.text = text;
        this.text.color = color;
        this.text.gameObject.SetActive(true);
        CancelInvoke("Hide");
        Invoke("Hide", duration);
    }

    void Hide()
    {
        text.gameObject.SetActive(false);
    }
}
