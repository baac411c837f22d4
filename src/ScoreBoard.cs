using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The team match scoreboard: a header and a list of player rows for each team.
/// </summary>
public class ScoreBoard : MonoBehaviour
{
    public Text TeamAName;
    public Text TeamBName;
    public Transform TeamAContent;
    public Transform TeamBContent;
    public ScorePlayerSlot slotPrefab;

    /// <summary>
    /// Adds a row under the team's list.
    /// </summary>
    public void AddPlayerSlot(string team, int level, string name, string kills, string deaths, string ping)
    {
        Transform list = team == RoomMultiplayerMenu.instance.team_1.teamName ? TeamAContent : TeamBContent;
        Instantiate(slotPrefab, list).Set(level, name, kills, deaths, ping);
    }
}
