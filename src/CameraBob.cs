using UnityEngine;

/// <summary>
/// Bobs the first-person camera while the player walks; turned off in a vehicle.
/// </summary>
public class CameraBob : MonoBehaviour
{
}
