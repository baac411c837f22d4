using UnityEngine;

/// <summary>
/// Draws the crosshair of the weapon in hand; turned off while the tab menu is open.
/// </summary>
[RequireComponent(typeof(WeaponManager))]
public class WeaponCrosshair : MonoBehaviour
{
    public Texture2D crosshairTexture;
    public float size = 32f;

    WeaponManager manager;

    void Awake()
    {
        manager = GetComponent<WeaponManager>();
    }

    /// <summary>
    /// Hidden while aiming, when the sights take over, and while the knife or a grenade is out.
    /// </summary>
    void OnGUI()
    {
        WeaponScript weapon = manager.SelectedWeapon;
        if (!weapon || !weapon.isActiveAndEnabled || weapon.aimed || manager.UsingKnifeOrNade)
            return;
        GUI.DrawTexture(new Rect(Screen.width / 2 - size / 2, Screen.height / 2 - size / 2, size, size), crosshairTexture);
    }
}
