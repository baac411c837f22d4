using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main menu's lobby panel: its screens (loadout, create, find, players, settings, region,
/// how to play, credits), the account's stats, the ranking and the match list.
/// </summary>
public class LobbyInterface : MonoBehaviour
{
    public static LobbyInterface instance;

    [Header("Account")]
    public InputField PlayerNameField;
    public Slider ExperienceBar;
    public Text Level;
    public Text Rank;
    public Image RankSprite;
    /// <summary>
    /// The players screen: child 0 is the ranking and child 1 the other panel.
    /// </summary>
    public GameObject Players;

    [Header("Create match")]
    public InputField MatchPassword;
    public GameObject MaxAiOption;
    public GameObject MaxAiOption2;
    public GameObject MaxAiOption3;
    public GameObject RoundTime;
    public GameObject ObjectFind;
    public GameObject TdmKillNumber;
    public GameObject DmKilNumber;
    public GameObject BotKillNumber;

    [Header("Settings")]
    public Slider Sensitivity;
    public Text QualityLevel;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Refreshes the lobby with the logged-in account.
    /// </summary>
    public void Feed()
    {
        throw new System.NotImplementedException("issue 3");
    }

    /// <summary>
    /// Shows one screen: -1 loadout, 0 create, 1 find, 2 players, 3 settings, 4 change region,
    /// 5 how to play, 6 credits.
    /// </summary>
    public void SetScreen(int screen)
    {
        throw new System.NotImplementedException("issue 3");
    }

    public void FeedRanking(LeaderboardAccount[] accounts)
    {
        throw new System.NotImplementedException("issue 3");
    }

    public void FeedMatchList()
    {
        throw new System.NotImplementedException("issue 4");
    }

    public void UpdateMapPreview()
    {
        throw new System.NotImplementedException("issue 4");
    }
}
