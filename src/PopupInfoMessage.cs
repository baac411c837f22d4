using UnityEngine;

/// <summary>
/// In-match banner for kill streak messages such as "Double Kill!".
/// </summary>
public class PopupInfoMessage : MonoBehaviour
{
    public static PopupInfoMessage instance;

    void Awake()
    {
        instance = this;
    }

    public void ShowMessage(string text, Color color)
    {
        throw new System.NotImplementedException("issue 8");
    }
}
