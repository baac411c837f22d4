using UnityEngine;

/// <summary>
/// One player's row on a scoreboard.
/// </summary>
public class ScorePlayerSlot : MonoBehaviour
{
}
