using UnityEngine;

/// <summary>
/// A multiplayer player's health: takes damage from hits and explosions and flashes the screen
/// when the player lands a hit.
/// </summary>
public class PlayerDamage : MonoBehaviour
{
    public int currentHp = 100;
    /// <summary>
    /// Strength of the hit marker; set to 2 on a hit and faded out.
    /// </summary>
    public float fadeValueC;

    public void ICEDoDamage(int damage)
    {
        throw new System.NotImplementedException("issue 8");
    }

    public void TotalDamage(float damage)
    {
        throw new System.NotImplementedException("issue 8");
    }
}
