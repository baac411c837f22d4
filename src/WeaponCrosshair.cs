using UnityEngine;

/// <summary>
/// Draws the crosshair of the weapon in hand; turned off while the tab menu is open.
/// </summary>
public class WeaponCrosshair : MonoBehaviour
{
}
