using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The LOGIN scene's account panel: the login, register and recover fields, the feedback line, and
/// which of its screens is shown.
/// </summary>
public class LoginInterface : MonoBehaviour
{
    public static LoginInterface instance;

    /// <summary>
    /// The panel's screens; SetScreen(int) takes the same numbers.
    /// </summary>
    public enum Screen
    {
        Login,
        Register,
        Authenticating,
        Recover
    }

    /// <summary>
    /// The screens' objects, in the order of Screen.
    /// </summary>
    public GameObject[] Screens;

    [Header("Login")]
    public InputField Username;
    public InputField Password;

    [Header("Register")]
    public GameObject Register;
    public InputField RegisterUsername;
    public InputField RegisterPassword;
    public InputField RegisterPasswordConfirm;

    [Header("Recover")]
    public InputField RecoverField;

    [Header("Feedback")]
    public Text Feedback;
    public GameObject m_emailIsALiePopup;

    void Awake()
    {
        instance = this;
    }

    public void SetScreen(Screen screen)
    {
        SetScreen((int)screen);
    }

    /// <summary>
    /// 0 is the login screen and 1 the register screen.
    /// </summary>
    public void SetScreen(int screen)
    {
        for (int i = 0; i < Screens.Length; i++)
        {
            Screens[i].SetActive(i == screen);
        }
    }
}
