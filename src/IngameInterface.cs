/*
 * Drives the in-match HUD and menus for a networked room. It keeps the player's upgrade-point
 * balance with a short gain popup, switches between the HUD, pause menu, scoreboard, settings and
 * match-result panels, and rebuilds the scoreboard from Photon player properties. The room's
 * "GameMode" property chooses the panel set: a two-team board for TDM and a single list for the
 * other listed modes. Awake publishes the static instance and disables the component when there is
 * no room. Start then spawns the local player and fills the boards, Update handles Tab, and
 * SetScreen's code, kept in curScreen, decides what is visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class IngameInterface : MonoBehaviour
{
	public Text bestTeamTDMText;
	public Text TDMBestTeamKills;
	public eztimer restartTimer;

	public Text deathUIText;
	public Text expForKillText;
	
	public Text leadingPlayerScore;

	public Text upgradePointsText;
	
	/// <summary>
	/// Starting balance. Because this is a public field, a value saved in Unity's inspector
	/// replaces this initializer. Write through upgradePoints rather than this field so the label
	/// and popup stay in step with the balance.
	/// </summary>
	public int _upgradePoints  = 1000;

	/// <summary>
	/// Read and cleared by the next upgradePoints increase, so it tags only one gain popup with the
	/// headshot text.
	/// </summary>
	public bool headshot;
	public Text ffaJoinButtonText;

	/// <summary>
	/// Every assignment rewrites upgradePointsText. An assignment larger than the current balance
	/// also shows the gain in expForKillText. Example: a balance of 1000 set to 1150 shows the
	/// popup "+$150", with the red headshot suffix if headshot was set, and the label "+$ 1150".
	/// Setting 900 afterwards changes only the label, and no popup appears.
	/// </summary>
	public int upgradePoints
	{
		get{
			return _upgradePoints;
		}

		set{
			// The difference is computed here, before _upgradePoints is overwritten at the end, so
			// the popup shows only the amount gained.
			if( value > _upgradePoints ) //has gained ups
			{
				if( headshot )
				{
					expForKillText.text = "+$" + (value - _upgradePoints).ToString() + "<color=red> HEADSHOT !!!</color>";
					headshot = false;
				}
				else
				{
					expForKillText.text = "+$" + (value - _upgradePoints).ToString();
				}
				expForKillText.gameObject.SetActive(true);
				// The hide is run through a coroutine started on this component, so it does not
				// fire if this GameObject is deactivated or destroyed first.
				StartCoroutine(SinglePlayerGameManager.WaitForSecondsRealtime(2, HideExpForKillPopup));
			}
			upgradePointsText.text = "+$ " + value.ToString();
			_upgradePoints = value;
		}
	}

	/// <summary>
	/// Callback passed to the timer that the upgradePoints setter starts on each gain.
	/// </summary>
	void HideExpForKillPopup()
	{
		expForKillText.gameObject.SetActive(false);
	}

    /// <summary>
    /// Assigned in Awake before the room check, so other scripts can reach this component even
    /// after it has disabled itself.
    /// </summary>
    public static IngameInterface instance;

    /// <summary>
    /// Panels switched by SetScreen. Scores is used for TDM in the scoreboard view and ScoresDM for
    /// the other modes. TimeAndScoresTDM and TimeAndScoresDM are the matching HUD strips that
    /// SetScreen(-1) restores.
    /// </summary>
    public GameObject Menu, Scores, ScoresDM, Settings, TimeAndScoresTDM, TimeAndScoresDM, WinMatch, LoseMatch, DrawMatch, WinScreen;
    public ScoreBoard ScoreBoard;
    public ScoreboardDM DMBoard;
    public Text Time, TeamAScore, TeamBScore, TimeDM, BestPlayerScore, BestPlayerKills;
    public Text QualityLevel;
    public Slider Sensitivity;
    public Text nadeCount;
    public Text WinText;
    
    public AudioClip WinSound, LoseSound, DrawSound;

    public GameObject waveModeUiParent;

    void Awake()
    {
        instance = this;
        // Start, Update and SetScreen all read PhotonNetwork.room.customProperties, which would
        // throw with no room. Disabling the component here stops Unity from calling Start and
        // Update on it.
        if (PhotonNetwork.room == null)
        {
            enabled = false;
            return;
        }

        if (PhotonNetwork.room.customProperties["GameMode"].ToString() == "Survival")
        {
        	ffaJoinButtonText.text = "Survival - Join";
        }
        
        
    }
    
    /// <summary>
    /// Writes each team's name and head count into the TDM board headers. For example, if team_1 is
    /// named Alpha and Team1Count returns 4, the header reads "Alpha: 4".
    /// </summary>
    void UpdatePlayerCount()
    {
    	ScoreBoard.TeamAName.text = RoomMultiplayerMenu.instance.team_1.teamName + ": " + RoomMultiplayerMenu.instance.Team1Count();
    	ScoreBoard.TeamBName.text = RoomMultiplayerMenu.instance.team_2.teamName + ": " + RoomMultiplayerMenu.instance.Team2Count();
    }
    
    /// <summary>
    /// Holds the last code passed to SetScreen: -1 HUD, 0 pause menu, 1 scoreboard, 2 settings, 3
    /// all panels hidden, 4 match result. It starts at -1, so the first Tab press opens the
    /// scoreboard.
    /// </summary>
    private int curScreen = -1;

    void Start()
    {
    	if ((string)PhotonNetwork.room.customProperties["GameMode"] == "Survival" || (string)PhotonNetwork.room.customProperties["GameMode"] == "YouVsBots" || (string)PhotonNetwork.room.customProperties["GameMode"] == "TDM" || (string)PhotonNetwork.room.customProperties["GameMode"] == "DM" || RoomMultiplayerMenu.instance.gameMode != "GunGame" || RoomMultiplayerMenu.instance.gameMode != "FindObject")
    	{
    		
    		// The local player joins team_1 unless IsDisbalanced reports true for team_1's name.
    		// In that case the player is spawned on team_2.
    		if(!RoomMultiplayerMenu.instance.IsDisbalanced(RoomMultiplayerMenu.instance.team_1.teamName))
    		{
		    	RoomMultiplayerMenu.instance.SpawnPlayer(RoomMultiplayerMenu.instance.team_1.teamName);
    		}
    		else
    		{
    			RoomMultiplayerMenu.instance.SpawnPlayer(RoomMultiplayerMenu.instance.team_2.teamName);
    		}
    	}
    	else
    	{
            SetScreen(1);
    	}
        
    	// Fills the boards at once so the first scoreboard opened shows rows.
    	FeedScoreboard();
    }

    /// <summary>
    /// Records whether either buy menu was active at the end of the previous Update. It is written
    /// after the Tab handling, so a buy menu that became active earlier in this same frame is not
    /// closed by the same key press.
    /// </summary>
    private bool buyOpenLastFrame;
    void Update()
    {
        // Tab is ignored once roundEnded is set, so the scoreboard cannot be toggled over the
        // end-of-round view.
        if (ControlFreak2.CF2Input.GetKeyDown(KeyCode.Tab) && !RoomMultiplayerMenu.instance.roundEnded)
        {
            
            if (!RoomMultiplayerMenu.instance.buyMenu.activeInHierarchy && !RoomMultiplayerMenu.instance.buyGunMenu.activeInHierarchy)
            {
                // Tab toggles between the scoreboard (1) and the HUD (-1). Opening refreshes the
                // rows and pauses; closing unpauses and locks the cursor again.
                if (curScreen != 1)
                {
                    // Rebuilt on every open, because the rows are a snapshot of player properties
                    // taken when FeedScoreboard runs.
                    FeedScoreboard();
                    RoomMultiplayerMenu.instance.isPaused = true;
                    SetScreen(1);
                    
                    
                }
                else
                {
                    RoomMultiplayerMenu.instance.isPaused = false;
                    GameResources.instance.CursorLocked = true;
                    SetScreen(-1);
                }

            }
            else if (ControlFreak2.CF2Input.GetKeyDown(KeyCode.Tab) && buyOpenLastFrame)
            {
            	// Either buy menu singleton may be absent, so each is checked before HideMenu is
            	// called.
            	if(MultiplayerBuyGunMenu.Instance)
            	{
                	MultiplayerBuyGunMenu.Instance.HideMenu();	
            	}
            	if(MultiplayerBuyAmmoAndHp.Instance)
            	{
                	MultiplayerBuyAmmoAndHp.Instance.HideMenu();	
            	}
            }
        }

        // Re-applied every frame, so the weapons grid is shown only while
        // RoomMultiplayerMenu.instance.Player evaluates true.
        RoomMultiplayerMenu.instance.weaponsAvailableGrid.SetActive(RoomMultiplayerMenu.instance.Player);

        {
            if (RoomMultiplayerMenu.instance.buyMenu.activeInHierarchy || RoomMultiplayerMenu.instance.buyGunMenu.activeInHierarchy)
            {
                
                buyOpenLastFrame = true;
            }
            else
            {
                buyOpenLastFrame = false;
            }
        }
    }

    /// <summary>
    /// Clears both boards, then adds one row per remote player and finally the local player. Rows
    /// go to ScoreBoard for TDM and to DMBoard for DM, Survival, YouVsBots, GunGame and FindObject.
    /// A player gets a row only when TeamName matches team_1 or team_2, the name is non-empty, and
    /// level, Kills, Deaths and Ping are all set. The level property must be stored as an int, or
    /// the cast throws.
    /// </summary>
    public void FeedScoreboard()
    {
        // Unity's Destroy removes these old rows at the end of the frame, so the new rows briefly
        // sit beside them.
        foreach (Transform child in ScoreBoard.TeamAContent) Destroy(child.gameObject);
        foreach (Transform child in ScoreBoard.TeamBContent) Destroy(child.gameObject);
        foreach (Transform child in DMBoard.ScrollContent) Destroy(child.gameObject);

        // PhotonNetwork.otherPlayers does not include the local player, who is added after this
        // loop under the same checks.
        for (int i = 0; i < PhotonNetwork.otherPlayers.Length; i++)
        {
            if ((string)PhotonNetwork.room.customProperties["GameMode"] == "TDM")
            {
                if (!string.IsNullOrEmpty(PhotonNetwork.otherPlayers[i].name) && PhotonNetwork.otherPlayers[i].customProperties["TeamName"] != null)
                {
                    if (PhotonNetwork.otherPlayers[i].customProperties["TeamName"].ToString() == RoomMultiplayerMenu.instance.team_1.teamName || PhotonNetwork.otherPlayers[i].customProperties["TeamName"].ToString() == RoomMultiplayerMenu.instance.team_2.teamName)
                    {
                        if (PhotonNetwork.otherPlayers[i].customProperties["level"] != null && !string.IsNullOrEmpty(PhotonNetwork.otherPlayers[i].name) && PhotonNetwork.otherPlayers[i].customProperties["Kills"] != null && PhotonNetwork.otherPlayers[i].customProperties["Deaths"] != null && PhotonNetwork.otherPlayers[i].customProperties["Ping"] != null)
                        {
                            ScoreBoard.AddPlayerSlot(PhotonNetwork.otherPlayers[i].customProperties["TeamName"].ToString()
                                , (int)PhotonNetwork.otherPlayers[i].customProperties["level"]
                                , PhotonNetwork.otherPlayers[i].name
                                , PhotonNetwork.otherPlayers[i].customProperties["Kills"].ToString()
                                , PhotonNetwork.otherPlayers[i].customProperties["Deaths"].ToString()
                                , PhotonNetwork.otherPlayers[i].customProperties["Ping"].ToString());
                        }

                    }
                }
            }
            else if (!string.IsNullOrEmpty(PhotonNetwork.otherPlayers[i].name) && (string)PhotonNetwork.room.customProperties["GameMode"] == "DM" ||
                     ((string)PhotonNetwork.room.customProperties["GameMode"] == "Survival" || (string)PhotonNetwork.room.customProperties["GameMode"] == "YouVsBots" || (string)PhotonNetwork.room.customProperties["GameMode"] == "GunGame" || (string)PhotonNetwork.room.customProperties["GameMode"] == "FindObject"))
            {
                if (PhotonNetwork.otherPlayers[i].customProperties["TeamName"] != null)
                {
                    if (PhotonNetwork.otherPlayers[i].customProperties["TeamName"].ToString() == RoomMultiplayerMenu.instance.team_1.teamName || PhotonNetwork.otherPlayers[i].customProperties["TeamName"].ToString() == RoomMultiplayerMenu.instance.team_2.teamName)
                    {
                        if (PhotonNetwork.otherPlayers[i].customProperties["level"] != null && !string.IsNullOrEmpty(PhotonNetwork.otherPlayers[i].name) && PhotonNetwork.otherPlayers[i].customProperties["Kills"] != null && PhotonNetwork.otherPlayers[i].customProperties["Deaths"] != null && PhotonNetwork.otherPlayers[i].customProperties["Ping"] != null)
                        {
                            DMBoard.AddPlayerSlot(PhotonNetwork.otherPlayers[i].customProperties["TeamName"].ToString()
                                , (int)PhotonNetwork.otherPlayers[i].customProperties["level"]
                                , PhotonNetwork.otherPlayers[i].name
                                , PhotonNetwork.otherPlayers[i].customProperties["Kills"].ToString()
                                , PhotonNetwork.otherPlayers[i].customProperties["Deaths"].ToString()
                                , PhotonNetwork.otherPlayers[i].customProperties["Ping"].ToString());
                        }

                    }
                }
            }
        }

        if ((string)PhotonNetwork.room.customProperties["GameMode"] == "TDM")
        {
            if (PhotonNetwork.player.customProperties["TeamName"] != null)
            {
                if (PhotonNetwork.player.customProperties["TeamName"].ToString() == RoomMultiplayerMenu.instance.team_1.teamName || PhotonNetwork.player.customProperties["TeamName"].ToString() == RoomMultiplayerMenu.instance.team_2.teamName)
                {
                    if (PhotonNetwork.player.customProperties["level"] != null && !string.IsNullOrEmpty(PhotonNetwork.player.name) && PhotonNetwork.player.customProperties["Kills"] != null && PhotonNetwork.player.customProperties["Deaths"] != null && PhotonNetwork.player.customProperties["Ping"] != null)
                    {
                        ScoreBoard.AddPlayerSlot(PhotonNetwork.player.customProperties["TeamName"].ToString()
                            , (int)PhotonNetwork.player.customProperties["level"]
                            , PhotonNetwork.player.name
                            , PhotonNetwork.player.customProperties["Kills"].ToString()
                            , PhotonNetwork.player.customProperties["Deaths"].ToString()
                            , PhotonNetwork.player.customProperties["Ping"].ToString());
                    }
                }
            }
        }
        else if ((string)PhotonNetwork.room.customProperties["GameMode"] == "DM" ||
                 (string)PhotonNetwork.room.customProperties["GameMode"] == "Survival" || (string)PhotonNetwork.room.customProperties["GameMode"] == "YouVsBots" || (string)PhotonNetwork.room.customProperties["GameMode"] == "GunGame" || (string)PhotonNetwork.room.customProperties["GameMode"] == "FindObject")
        {
            if (PhotonNetwork.player.customProperties["TeamName"] != null)
            {
                if (PhotonNetwork.player.customProperties["TeamName"].ToString() == RoomMultiplayerMenu.instance.team_1.teamName || PhotonNetwork.player.customProperties["TeamName"].ToString() == RoomMultiplayerMenu.instance.team_2.teamName)
                {
                    if (PhotonNetwork.player.customProperties["level"] != null && !string.IsNullOrEmpty(PhotonNetwork.player.name) && PhotonNetwork.player.customProperties["Kills"] != null && PhotonNetwork.player.customProperties["Deaths"] != null && PhotonNetwork.player.customProperties["Ping"] != null)
                    {
                        DMBoard.AddPlayerSlot(PhotonNetwork.player.customProperties["TeamName"].ToString()
                            , (int)PhotonNetwork.player.customProperties["level"]
                            , PhotonNetwork.player.name
                            , PhotonNetwork.player.customProperties["Kills"].ToString()
                            , PhotonNetwork.player.customProperties["Deaths"].ToString()
                            , PhotonNetwork.player.customProperties["Ping"].ToString());
                    }
                }
            }

        }

        // The team headers are refreshed together with the rows so the counts match the lists.
        UpdatePlayerCount();
    }


    /// <summary>
    /// Stores i in curScreen and shows the matching panels. -1 restores the mode's HUD strip,
    /// unpauses and locks the cursor; 0 opens the pause menu; 1 the scoreboard; 2 settings; 3 hides
    /// all; 4 shows the match result. WinScreen is set active in every listed case. A mode string
    /// outside the listed ones skips the per-mode toggles, and codes outside -1..4 only update
    /// curScreen.
    /// </summary>
    public void SetScreen(int i)
    {
      
        curScreen = i;

        switch (i)
        {
            case -1:
                Menu.SetActive(false);
                Settings.SetActive(false);
                if ((string) PhotonNetwork.room.customProperties["GameMode"] == "TDM")
                {
                    Scores.SetActive(false);
                    ScoresDM.SetActive(false);
                    TimeAndScoresTDM.SetActive(true);
                    TimeAndScoresDM.SetActive(false);
                }
                else if ((string)PhotonNetwork.room.customProperties["GameMode"] == "DM" ||
					(string)PhotonNetwork.room.customProperties["GameMode"] == "Survival" || (string)PhotonNetwork.room.customProperties["GameMode"] == "YouVsBots" || (string)PhotonNetwork.room.customProperties["GameMode"] == "GunGame" || (string)PhotonNetwork.room.customProperties["GameMode"] == "FindObject")
                {
                    Scores.SetActive(false);
                    ScoresDM.SetActive(false);
                    TimeAndScoresTDM.SetActive(false);
                    TimeAndScoresDM.SetActive(true);
                }

                WinScreen.SetActive(true);
                RoomMultiplayerMenu.instance.isPaused = false;
                GameResources.instance.CursorLocked = true;
                break;

            case 0:
                // Frees the cursor for menu clicks and pauses the game; SetScreen(-1) reverses
                // both.
                GameResources.instance.CursorLocked = false;
                Menu.SetActive(true);
                Scores.SetActive(false);
                Settings.SetActive(false);
                if ((string)PhotonNetwork.room.customProperties["GameMode"] == "TDM")
                {
                    Scores.SetActive(false);
                    ScoresDM.SetActive(false);
                    TimeAndScoresTDM.SetActive(false);
                    TimeAndScoresDM.SetActive(false);
                }
                else if ((string)PhotonNetwork.room.customProperties["GameMode"] == "DM" ||
					(string)PhotonNetwork.room.customProperties["GameMode"] == "Survival" || (string)PhotonNetwork.room.customProperties["GameMode"] == "YouVsBots" || (string)PhotonNetwork.room.customProperties["GameMode"] == "GunGame" || (string)PhotonNetwork.room.customProperties["GameMode"] == "FindObject")
                {
                    Scores.SetActive(false);
                    ScoresDM.SetActive(false);
                    TimeAndScoresTDM.SetActive(false);
                    TimeAndScoresDM.SetActive(false);
                }
                WinScreen.SetActive(true);
                RoomMultiplayerMenu.instance.isPaused = true;
                break;
            case 1:
                Menu.SetActive(true);
                Scores.SetActive(true);
                Settings.SetActive(false);
                GameResources.instance.CursorLocked = false;
                if ((string)PhotonNetwork.room.customProperties["GameMode"] == "TDM")
                {
                    Scores.SetActive(true);
                    ScoresDM.SetActive(false);
                    TimeAndScoresTDM.SetActive(false);
                    TimeAndScoresDM.SetActive(false);
                }
                else if ((string)PhotonNetwork.room.customProperties["GameMode"] == "DM" ||
					(string)PhotonNetwork.room.customProperties["GameMode"] == "Survival" || (string)PhotonNetwork.room.customProperties["GameMode"] == "YouVsBots" || (string)PhotonNetwork.room.customProperties["GameMode"] == "GunGame" || (string)PhotonNetwork.room.customProperties["GameMode"] == "FindObject")
                {
                    Scores.SetActive(false);
                    ScoresDM.SetActive(true);
                    TimeAndScoresTDM.SetActive(false);
                    TimeAndScoresDM.SetActive(false);
                }
                WinScreen.SetActive(true);
                break;
            case 2:
                Menu.SetActive(false);
                Scores.SetActive(false);
                Settings.SetActive(true);
                if ((string)PhotonNetwork.room.customProperties["GameMode"] == "TDM")
                {
                    Scores.SetActive(false);
                    ScoresDM.SetActive(false);
                    TimeAndScoresTDM.SetActive(false);
                    TimeAndScoresDM.SetActive(false);
                }
                else if ((string)PhotonNetwork.room.customProperties["GameMode"] == "DM" ||
					(string)PhotonNetwork.room.customProperties["GameMode"] == "Survival" || (string)PhotonNetwork.room.customProperties["GameMode"] == "YouVsBots" || (string)PhotonNetwork.room.customProperties["GameMode"] == "GunGame" || (string)PhotonNetwork.room.customProperties["GameMode"] == "FindObject")
                {
                    Scores.SetActive(false);
                    ScoresDM.SetActive(false);
                    TimeAndScoresTDM.SetActive(false);
                    TimeAndScoresDM.SetActive(false);
                }
                WinScreen.SetActive(true);
                break;
            case 3:
                Menu.SetActive(false);
                Scores.SetActive(false);
                Settings.SetActive(false);
                if ((string)PhotonNetwork.room.customProperties["GameMode"] == "TDM")
                {
                    Scores.SetActive(false);
                    ScoresDM.SetActive(false);
                    TimeAndScoresTDM.SetActive(false);
                    TimeAndScoresDM.SetActive(false);
                }
                else if ((string)PhotonNetwork.room.customProperties["GameMode"] == "DM" ||
					(string)PhotonNetwork.room.customProperties["GameMode"] == "Survival" || (string)PhotonNetwork.room.customProperties["GameMode"] == "YouVsBots" || (string)PhotonNetwork.room.customProperties["GameMode"] == "GunGame" || (string)PhotonNetwork.room.customProperties["GameMode"] == "FindObject")
                {
                    Scores.SetActive(false);
                    ScoresDM.SetActive(false);
                    TimeAndScoresTDM.SetActive(false);
                    TimeAndScoresDM.SetActive(false);
                }
                WinScreen.SetActive(true);
                break;
            case 4:
                Menu.SetActive(false);
                Scores.SetActive(false);
                Settings.SetActive(false);
                WinScreen.SetActive(true);

                // All three result panels are cleared first, so only the outcome chosen below
                // remains visible.
                WinMatch.SetActive(false);
                LoseMatch.SetActive(false);
                DrawMatch.SetActive(false);
                if ((string)PhotonNetwork.room.customProperties["GameMode"] == "TDM")
                {
                    Scores.SetActive(false);
                    ScoresDM.SetActive(false);
                    TimeAndScoresTDM.SetActive(false);
                    TimeAndScoresDM.SetActive(false);
                    // Equal scores fall through to the draw branch. Example: team1Score 30 and
                    // team2Score 25, with a local TeamName equal to team_1's name, gives "Your
                    // Team Won!". Any other TeamName gives "Your Team Lost".
                    if (RoomMultiplayerMenu.instance.team1Score > RoomMultiplayerMenu.instance.team2Score)
                    {
                        if (PhotonNetwork.player.customProperties["TeamName"].ToString() == RoomMultiplayerMenu.instance.team_1.teamName)
                        {
                            WinText.text = "Your Team Won!";
                            WinMatch.SetActive(true);
                            WinScreen.SetActive(true);
                            RoomMultiplayerMenu.instance.roomCamera.SetActive(true);
                        }
                        else
                        {
                            WinText.text = "Your Team Lost";
                            LoseMatch.SetActive(true);
                            RoomMultiplayerMenu.instance.roomCamera.SetActive(true);
                        }
                    }
                    else if (RoomMultiplayerMenu.instance.team2Score > RoomMultiplayerMenu.instance.team1Score)
                    {
                        if (PhotonNetwork.player.customProperties["TeamName"].ToString() == RoomMultiplayerMenu.instance.team_2.teamName)
                        {
                            WinText.text = "Your Team Won!";
                            WinMatch.SetActive(true);
                            WinScreen.SetActive(true);
                            RoomMultiplayerMenu.instance.roomCamera.SetActive(true);
                        }
                        else
                        {
                            WinText.text = "Your Team Lost";
                            LoseMatch.SetActive(true);
                            RoomMultiplayerMenu.instance.roomCamera.SetActive(true);
                        }
                    }
                    else
                    {
                        WinText.text = "Draw!";
                        DrawMatch.SetActive(true);
                        RoomMultiplayerMenu.instance.roomCamera.SetActive(true);
                    }

                }
                else if ((string)PhotonNetwork.room.customProperties["GameMode"] == "DM" || (string) PhotonNetwork.room.customProperties["GameMode"] == "YouVsBots")
                {
                    Scores.SetActive(false);
                    ScoresDM.SetActive(false);
                    TimeAndScoresTDM.SetActive(false);
                    TimeAndScoresDM.SetActive(false);
                    

                    // The winner is found by comparing the local name with leadingPlayer. Both
                    // outcomes show "<leadingPlayer> won!", and only the Win or Lose panel
                    // differs.
                    if (PhotonNetwork.player.name == RoomMultiplayerMenu.instance.leadingPlayer)
                    {
                        WinMatch.SetActive(true);
                        WinText.text = RoomMultiplayerMenu.instance.leadingPlayer + " won!";
                        WinScreen.SetActive(true);
                        RoomMultiplayerMenu.instance.roomCamera.SetActive(true);
                    }
                    else
                    {
                        LoseMatch.SetActive(true);
                        WinText.text = RoomMultiplayerMenu.instance.leadingPlayer + " won!";
                        RoomMultiplayerMenu.instance.roomCamera.SetActive(true);
                    }
                    
                    
                }
                else if ((string) PhotonNetwork.room.customProperties["GameMode"] == "Survival")
                {
                    Scores.SetActive(false);
                    ScoresDM.SetActive(false);
                    TimeAndScoresTDM.SetActive(false);
                    TimeAndScoresDM.SetActive(false);

                    // Survival counts as won while WaveHumanSpectatorManager's players list is
                    // non-empty. Only this branch increments the account's gameWin count.
                    if (WaveHumanSpectatorManager.instance.players.Count == 0)
                    {
                        WinText.text = "Your Team Lost";
                        LoseMatch.SetActive(true);
                    }
                    else
                    {
                        WinText.text = "Your Team Won!";
                        WinMatch.SetActive(true);
                        WinScreen.SetActive(true);
                        Authentication.instance.MyAccount.gameWin++;
                    }

                }
                break;
        }
    }
}
