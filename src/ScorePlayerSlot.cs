/*
 * Fills one scoreboard row: Set takes a level, a name and already formatted kills, deaths and ping
 * strings, writes them to the row's texts, and looks up the rank sprite from the level.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One player's row on a scoreboard.
/// </summary>
public class ScorePlayerSlot : MonoBehaviour
{
    public Image rank;
    public Text levelText;
    public Text nameText;
    public Text killsText;
    public Text deathsText;
    public Text pingText;

    public void Set(int level, string playerName, string kills, string deaths, string ping)
    {
        rank.sprite = GameResources.instance.GetRankSpriteByLevel(level);
        levelText.text = level.ToString();
        nameText.text = playerName;
        killsText.text = kills;
        deathsText.text = deaths;
        pingText.text = ping;
    }
}
