/*
 * Exposes itself through a static instance and holds a version number, default 1, plus a popup
 * object.
 */
using UnityEngine;
using DalvoMex.Utilities.Unity.Singleton;

public class VersionChecker : MonoBehaviour
{
    public static VersionChecker instance;
    public GameObject popup;
    public int currentVersion = 1;
    // Use this for initialization
    void Awake()
    {
        instance = this;
    }
}
