using UnityEngine;

/// <summary>
/// The countdown shown before a finished round restarts.
/// </summary>
public class eztimer : MonoBehaviour
{
}
