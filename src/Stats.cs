/*
 * Shows the signed-in account's profile and statistics in the lobby. Start calls Feed once, which
 * fills the lobby header (name, level, experience bar and rank) and this component's stat texts.
 * LateUpdate then rewrites the same values every frame, except the name, and adds the live room
 * and player counts from PhotonNetwork. All values come from Authentication.instance.MyAccount and
 * are scaled with GameResources.instance.baseExp.
 */
using UnityEngine;
using UnityEngine.UI;

public class Stats : MonoBehaviour
{
    public Slider experianceBar;
    public Image rankImage;
    public Text level;
    public Text rank;
    public Text kills;
    public Text deaths;
    public Text openRooms;
    public Text playersPlaying;

    public Text experiance;
    public Text gamesPlayed;
    public Text botKills;
    public Text gameLost;
    public Text gameWin;

    /// <summary>
    /// Static handle set in Awake. With several Stats objects it points at the last one to wake.
    /// </summary>
    public static Stats i;

    void Awake()
    {
        i = this;
    }

    void Start()
    {
        Feed();
    }
    public void Feed()
    {
        // Shows only the part of the username before the first '@'. For "abc@def" that is "abc",
        // and a name without '@' is shown whole.
        LobbyInterface.instance.PlayerNameField.text = Authentication.instance.MyAccount.username.Split('@')[0];
        // The bar's range grows with level. With baseExp 100 at level 3 the bar fills at 300
        // experience, and level 0 gives a range of 0.
        LobbyInterface.instance.ExperienceBar.maxValue = GameResources.instance.baseExp * Authentication.instance.MyAccount.level;
        LobbyInterface.instance.ExperienceBar.value = Authentication.instance.MyAccount.experience;
        LobbyInterface.instance.Level.text = Authentication.instance.MyAccount.level.ToString();

        LobbyInterface.instance.Rank.text = "Rank: #" + Authentication.instance.MyAccount.PositionInRanking;
        LobbyInterface.instance.RankSprite.sprite = GameResources.instance.GetRankSpriteByLevel(Authentication.instance.MyAccount.level);

        gamesPlayed.text = "Games played: " + Authentication.instance.MyAccount.gamesPlayed.ToString();
        kills.text = "Kills: " + Authentication.instance.MyAccount.kills.ToString();
        deaths.text = "Deaths: " + Authentication.instance.MyAccount.deaths.ToString();
        // The shown experience adds the level's threshold to the current points: baseExp 100,
        // level 3 and 50 experience display 350.
        experiance.text = "Experiance: " +( GameResources.instance.baseExp * Authentication.instance.MyAccount.level +
            Authentication.instance.MyAccount.experience);
        gameLost.text = "Game Lost: " + Authentication.instance.MyAccount.gameLost.ToString();
        gameWin.text = "Game Win: " + Authentication.instance.MyAccount.gameWin.ToString();
        botKills.text = "Bot Kills: " + Authentication.instance.MyAccount.botKills.ToString();
    }
    /// <summary>
    /// Runs after every Update each frame, so values changed during the frame are on screen that
    /// same frame. It also sets CursorLocked to false every frame, which keeps the cursor free in
    /// the lobby.
    /// </summary>
    void LateUpdate()
    {
        GameResources.instance.CursorLocked = false;
        // The counts are wrapped in rich-text color tags.
        openRooms.text = "<color=yellow>" + PhotonNetwork.countOfRooms + "</color> Open Rooms";
        playersPlaying.text = "<color=yellow>" + PhotonNetwork.countOfPlayers + "</color> Online Players";

        LobbyInterface.instance.ExperienceBar.maxValue = GameResources.instance.baseExp * Authentication.instance.MyAccount.level;
        LobbyInterface.instance.ExperienceBar.value = Authentication.instance.MyAccount.experience;
        LobbyInterface.instance.Level.text = Authentication.instance.MyAccount.level.ToString();

        LobbyInterface.instance.Rank.text = "Rank: #" + Authentication.instance.MyAccount.PositionInRanking;
        LobbyInterface.instance.RankSprite.sprite = GameResources.instance.GetRankSpriteByLevel(Authentication.instance.MyAccount.level);
        gamesPlayed.text = "Games played: " + Authentication.instance.MyAccount.gamesPlayed.ToString();
        kills.text = "Kills: " + Authentication.instance.MyAccount.kills.ToString();
        deaths.text = "Deaths: " + Authentication.instance.MyAccount.deaths.ToString();

        experiance.text = "Experiance: " + (GameResources.instance.baseExp * Authentication.instance.MyAccount.level +
            Authentication.instance.MyAccount.experience);

        gameLost.text = "Game Lose: " + Authentication.instance.MyAccount.gameLost.ToString();
        gameWin.text = "Game Win: " + Authentication.instance.MyAccount.gameWin.ToString();
        botKills.text = "Bot Kills: " + Authentication.instance.MyAccount.botKills.ToString();
    }
}
