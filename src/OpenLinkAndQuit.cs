/*
 * Opens the given URL with the system handler, then quits the application.
 */
using UnityEngine;

public class OpenLinkAndQuit : MonoBehaviour
{
    public void Open(string url)
    {
        Application.OpenURL(url);
        Application.Quit();
    }
}
