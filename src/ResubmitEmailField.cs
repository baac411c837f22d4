/*
 * Lets the player submit an email for the current account. After a local format check it posts the
 * account token and the address to pushemail. On success it updates MyAccount and the stored
 * username, then opens lobby screen 2 with the Kills leaderboard.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ResubmitEmailField : MonoBehaviour
{
    public InputField m_inputField;
    public Text feedback;

    public void Resubmit()
    {
        if (Authentication.IsValidEmail(m_inputField.text))
        {
            StartCoroutine(Submit());
        }
        else
        {
            feedback.text = "The email you entered is invalid.";
        }
    }

    IEnumerator Submit()
    {
        var form = new WWWForm();
        form.AddField("token", Authentication.instance.MyAccount.token);
        form.AddField("email", m_inputField.text);
        var www = new WWW(Authentication.instance.NameServer + "pushemail.php", form);

        yield return www;
        // Only the exact reply "success" counts. Any other reply that comes without a transport
        // error is treated as the address already being in use.
        if (string.IsNullOrEmpty(www.error) && www.text == "success")
        {
            Authentication.instance.MyAccount.username = m_inputField.text;
            PlayerPrefs.SetString("username", Authentication.instance.MyAccount.username);
            gameObject.SetActive(false);
            LoginInterface.instance.gameObject.SetActive(false);
            LobbyInterface.instance.SetScreen(2);
            LobbyInterface.instance.Players.transform.GetChild(0).gameObject.SetActive(true);
            LobbyInterface.instance.Players.transform.GetChild(1).gameObject.SetActive(false);
            Authentication.instance.GetLeaderboard("Kills");
        }
        else if (string.IsNullOrEmpty(www.error))
        {
            Feedback.ShowPopup("The email you entered is already in use.", 2);
        }
        else
        {
            Debug.LogError(www.error);
        }
    }
}
