using UnityEngine;

/// <summary>
/// The free-for-all scoreboard: one list of player rows.
/// </summary>
public class ScoreboardDM : MonoBehaviour
{
    public Transform ScrollContent;
    public ScorePlayerSlot slotPrefab;

    public void AddPlayerSlot(string team, int level, string name, string kills, string deaths, string ping)
    {
        Instantiate(slotPrefab, ScrollContent).Set(level, name, kills, deaths, ping);
    }
}
