using UnityEngine;

/// <summary>
/// The free-for-all scoreboard: one list of player rows.
/// </summary>
public class ScoreboardDM : MonoBehaviour
{
    public Transform ScrollContent;

    public void AddPlayerSlot(string team, int level, string name, string kills, string deaths, string ping)
    {
        throw new System.NotImplementedException("issue 8");
    }
}
