using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main menu's lobby panel: its screens (loadout, create, find, players, settings, region,
/// how to play, credits), the account's stats, the ranking and the match list.
/// </summary>
public class LobbyInterface : MonoBehaviour
{
    public static LobbyInterface instance;

    /// <summary>
    /// The lobby's panel: the account, the menu and the screens.
    /// </summary>
    public GameObject Panel;
    /// <summary>
    /// The screens' objects at index screen + 1 (see SetScreen); a scene may leave some out.
    /// </summary>
    public GameObject[] Screens;

    [Header("Account")]
    public Text PlayerNameField;
    public Slider ExperienceBar;
    public Text Level;
    public Text Rank;
    public Image RankSprite;
    /// <summary>
    /// The players screen: child 0 is the ranking and child 1 the other panel.
    /// </summary>
    public GameObject Players;
    /// <summary>
    /// The ranking's rows go under RankingList, one copy of RankingRow each.
    /// </summary>
    public Transform RankingList;
    public Text RankingRow;

    [Header("Create match")]
    public Text MapName;
    public RawImage MapPreview;
    public InputField MatchPassword;
    public GameObject MaxAiOption;
    public GameObject MaxAiOption2;
    public GameObject MaxAiOption3;
    public GameObject RoundTime;
    public GameObject ObjectFind;
    public GameObject TdmKillNumber;
    public GameObject DmKilNumber;
    public GameObject BotKillNumber;

    /// <summary>
    /// The match list's rows go under MatchList, one copy of MatchRow each.
    /// </summary>
    [Header("Find match")]
    public Transform MatchList;
    public Text MatchRow;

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
        Account account = Authentication.instance.MyAccount;
        PlayerNameField.text = account.username.Split('@')[0];
        ExperienceBar.maxValue = GameResources.instance.baseExp * account.level;
        ExperienceBar.value = account.experience;
        Level.text = account.level.ToString();
        RankSprite.sprite = GameResources.instance.GetRankSpriteByLevel(account.level);
        Rank.text = "Rank: #" + account.PositionInRanking;
        StartCoroutine(FeedPosition());
    }

    IEnumerator FeedPosition()
    {
        yield return StartCoroutine(Authentication.instance._GetPositionInRanking());
        Rank.text = "Rank: #" + Authentication.instance.MyAccount.PositionInRanking;
    }

    /// <summary>
    /// Shows one screen: -1 loadout, 0 create, 1 find, 2 players, 3 settings, 4 change region,
    /// 5 how to play, 6 credits.
    /// </summary>
    public void SetScreen(int screen)
    {
        // In LOGIN the login panel lies over the lobby, which shows once that panel is gone.
        Panel.SetActive(!LoginInterface.instance || !LoginInterface.instance.gameObject.activeInHierarchy);
        for (int i = 0; i < Screens.Length; i++)
        {
            if (Screens[i])
            {
                Screens[i].SetActive(i == screen + 1);
            }
        }
    }

    /// <summary>
    /// One row per account, in the order given.
    /// </summary>
    public void FeedRanking(LeaderboardAccount[] accounts)
    {
        foreach (Transform row in RankingList)
        {
            Destroy(row.gameObject);
        }
        for (int i = 0; i < accounts.Length; i++)
        {
            LeaderboardAccount a = accounts[i];
            Text row = Instantiate(RankingRow, RankingList);
            row.text = (i + 1) + ". " + a.username.Split('@')[0] + " - Level " + a.level + " - Kills " + a.kills + " - Played " + a.gamesPlayed;
        }
    }

    /// <summary>
    /// One row per open room: its name (with the mode), map, players and whether it has a password.
    /// </summary>
    public void FeedMatchList()
    {
        foreach (Transform row in MatchList)
        {
            Destroy(row.gameObject);
        }
        foreach (RoomInfo room in PhotonNetwork.GetRoomList())
        {
            Text row = Instantiate(MatchRow, MatchList);
            row.text = room.name + " - " + room.CustomProperties["MapName"] + " - " + room.playerCount + "/" + room.maxPlayers
                + (string.IsNullOrEmpty((string)room.CustomProperties["Password"]) ? "" : " - password");
        }
    }

    /// <summary>
    /// Shows the selected map's name and preview.
    /// </summary>
    public void UpdateMapPreview()
    {
        ConnectMenu.AllMaps map = ConnectMenu.instance.allMaps[ConnectMenu.instance.selectedMap];
        MapName.text = map.mapName;
        MapPreview.texture = map.mapPreview;
    }
}
