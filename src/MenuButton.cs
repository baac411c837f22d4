/*
 * Runs menu buttons across many screens from one component. A click shrinks the button and
 * registers it with MenuButtonHandler. It then switches on the `action` field to handle
 * single-player enemy and mode choice, login calls, region connection, lobby and in-game screens,
 * team joining and mission progression. Each frame, Update eases the Image color toward `curColor`
 * and the scale back to the value captured in Awake. Start can replay the last saved single-player
 * choice by sending a synthetic click, whose zero click time stops the handler from reloading the
 * scene. Choices persist through PlayerPrefs keys such as LastSpEnemy and LastSpMode, which Start
 * reads back.
 */
using System;
using DalvoMex.Utilities.Unity.Singleton;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MenuButton : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// Selects which branch of the OnPointerClick switch this button runs.
    /// </summary>
    public ButtonAction action;
    /// <summary>
    /// Captured from the Image in Awake; the color the button eases back to when unselected.
    /// </summary>
    Color NormalColor;
    /// <summary>
    /// A fully transparent value, as an unassigned inspector color is, is replaced by white in
    /// Awake.
    /// </summary>
    public Color SelectedColor;

    /// <summary>
    /// Target color that Update lerps the Image toward; only SetButtonSelected and
    /// SetButtonUnSelected change it.
    /// </summary>
    Color curColor;
    /// <summary>
    /// "spEnemy" marks enemy-choice buttons, whose start-up selection depends on the saved
    /// LastSpEnemy value; any other value selects unconditionally in Start.
    /// </summary>
    public string kind;
    public bool SetSelectedOnStart;
    /// <summary>
    /// Rest scale that Update pulls the transform back to after a click shrinks it.
    /// </summary>
    Vector3 originalScale;

    void Awake()
    {
        // Both captures happen in Awake, so they see the inspector values before Start or a click
        // changes scale or color.
        originalScale = transform.localScale;
        NormalColor = transform.GetComponent<Image>().color;

        if (SelectedColor.a <= 0)
        {
            SelectedColor = Color.white;
        }
    }

    /// <summary>
    /// Per-instance flag; once the JoinTeam branch sets it, the find-object UI setup there does not
    /// run again for this button.
    /// </summary>
    bool joinedTeamOnce = false;
    void Start()
    {
        // Every button starts at its normal color; a button picked below is then reselected
        // through the click path.
        SetButtonUnSelected();

        // Enemy buttons auto-select only when their action matches the saved enemy, so at most one
        // of the three is replayed. Example: LastSpEnemy "Humans" replays only the
        // FightAgainstSoldiers button.
        if (SetSelectedOnStart && kind == "spEnemy")
        {
            // Auto-selection is limited to these three scenes; in any other scene
            // SetSelectedOnStart has no effect.
            if (Application.loadedLevelName == "Singleplayer menu" || Application.loadedLevelName == "Main" || Application.loadedLevelName == "LOGIN")
            {
                if (PlayerPrefs.GetString("LastSpEnemy") == "Zombies" && action == ButtonAction.FightAgainstZombies)
                {
                    // The fresh PointerEventData has clickTime 0, so the replayed click updates
                    // selection and saved settings but skips the LoadLevel calls that a real click
                    // triggers.
                    MenuButtonHandler.instance.SetButton(this);
                    OnPointerClick(new PointerEventData(FindObjectOfType<EventSystem>()));
                }
                else if (PlayerPrefs.GetString("LastSpEnemy") == "Humans" && action == ButtonAction.FightAgainstSoldiers)
                {
                    MenuButtonHandler.instance.SetButton(this);
                    OnPointerClick(new PointerEventData(FindObjectOfType<EventSystem>()));
                }
                else if (PlayerPrefs.GetString("LastSpEnemy") == "ImZombie" && action == ButtonAction.ImZombie)
                {
                    MenuButtonHandler.instance.SetButton(this);
                    OnPointerClick(new PointerEventData(FindObjectOfType<EventSystem>()));
                }
            }
        }
        else if (SetSelectedOnStart && kind != "spEnemy")
        {
            if (Application.loadedLevelName == "Singleplayer menu" || Application.loadedLevelName == "Main" || Application.loadedLevelName == "LOGIN")
            {
                MenuButtonHandler.instance.SetButton(this);
                OnPointerClick(new PointerEventData(FindObjectOfType<EventSystem>()));
            }
        }
    }

    void Update()
    {
        // Closes a fraction 25 × deltaTime of the remaining color gap per frame; at 60 fps that is
        // about 0.42, so the color is visually settled within a few frames.
        GetComponent<Image>().color = Color.Lerp(GetComponent<Image>().color, curColor, 25f * Time.deltaTime);
        // Same easing for scale at 15 × deltaTime: at 60 fps about 0.25 of the gap, so a button
        // shrunk from 1 to 0.5 is back at 0.625 after one frame.
        transform.localScale = Vector3.Lerp(transform.localScale, originalScale, 15f * Time.deltaTime);
    }

    /// <summary>
    /// Only sets the target; the visible color reaches it gradually over the following frames in
    /// Update.
    /// </summary>
    public void SetButtonSelected()
    {
        curColor = SelectedColor;
    }

    public void SetButtonUnSelected()
    {
        curColor = NormalColor;
    }

    public void OnPointerClick(PointerEventData data)
    {
        // Subtracts 0.5 on each axis from the current scale rather than from originalScale, so
        // rapid clicks stack: 1 → 0.5, one 60 fps frame → 0.625, a second click → 0.125.
        transform.localScale += new Vector3(-0.5f, -0.5f, -0.5f);

        // Runs before the switch, so every action registers this button with MenuButtonHandler,
        // including locked choices that only show a popup.
        MenuButtonHandler.instance.SetButton(this);

        switch (action)
        {
            case ButtonAction.FightAgainstZombies:
                {
                    // Reselecting the current enemy does nothing. On a change the enemy is set,
                    // the saved mode resets to find-object, and a default unlocked-modes entry is
                    // written if none exists.
                    if (ConnectMenu.instance.enemyType != "Zombies")
                    {
                        Singleton<SingleplayerCreateMenu>.Instance.SetEnemy("Zombies");
                        PlayerPrefs.SetString("LastSpEnemy", "Zombies");
                        PlayerPrefs.SetString("LastSpMode", "SpFind Object");

                        // The key is built from ConnectMenu.instance.enemyType as read after
                        // SetEnemy, and only a missing key is seeded, so existing unlock lists are
                        // kept. Example: "Zombies" gives key "ZombiesUnlockedGameModes" with value
                        // "SpFind Object;".
                        if (!PlayerPrefs.HasKey(ConnectMenu.instance.enemyType + "UnlockedGameModes"))
                        {
                            PlayerPrefs.SetString(ConnectMenu.instance.enemyType + "UnlockedGameModes", "SpFind Object;");
                        }

                        // Only a real pointer click reloads the menu scene; the synthetic click
                        // from Start has clickTime 0.
                        if (data.clickTime != 0)
                        {
                            Application.LoadLevel("Singleplayer menu");
                        }
                    }
                }
                break;
            case ButtonAction.FightAgainstSoldiers:
                {
                    // Soldiers need "Humans" in unlockedEnemys; without it only a popup appears
                    // and nothing is saved or reloaded.
                    if (Singleton<SingleplayerCreateMenu>.Instance.unlockedEnemys.Contains("Humans"))
                    {
                        if (ConnectMenu.instance.enemyType != "Humans")
                        {
                            Singleton<SingleplayerCreateMenu>.Instance.SetEnemy("Humans");
                            PlayerPrefs.SetString("LastSpEnemy", "Humans");
                            PlayerPrefs.SetString("LastSpMode", "SpFind Object");

                            if (!PlayerPrefs.HasKey(ConnectMenu.instance.enemyType + "UnlockedGameModes"))
                            {
                                PlayerPrefs.SetString(ConnectMenu.instance.enemyType + "UnlockedGameModes", "SpFind Object;");
                            }

                            if (data.clickTime != 0)
                            {
                                Application.LoadLevel("Singleplayer menu");
                            }
                        }
                    }
                    else
                    {
                        Feedback.ShowPopup("To unlock this enemy type you need to complete all maps for all modes", 4);
                    }
                }
                break;
            case ButtonAction.ImZombie:
                {
                    // Same flow as the soldiers case, keyed on "ImZombie" for the unlock check,
                    // enemy, saved value and popup.
                    if (Singleton<SingleplayerCreateMenu>.Instance.unlockedEnemys.Contains("ImZombie"))
                    {
                        if (ConnectMenu.instance.enemyType != "ImZombie")
                        {
                            Singleton<SingleplayerCreateMenu>.Instance.SetEnemy("ImZombie");
                            PlayerPrefs.SetString("LastSpEnemy", "ImZombie");
                            PlayerPrefs.SetString("LastSpMode", "SpFind Object");

                            if (!PlayerPrefs.HasKey(ConnectMenu.instance.enemyType + "UnlockedGameModes"))
                            {
                                PlayerPrefs.SetString(ConnectMenu.instance.enemyType + "UnlockedGameModes", "SpFind Object;");
                            }

                            if (data.clickTime != 0)
                            {
                                Application.LoadLevel("Singleplayer menu");
                            }
                        }
                    }
                    else
                    {
                        Feedback.ShowPopup("To unlock this enemy type you need to complete all maps for all modes", 4);
                    }
                }
                break;
            case ButtonAction.FindObject:
                // Find-object is set and saved without checking unlockedGameModes.
                Singleton<SingleplayerCreateMenu>.Instance.SetGameMode("SpFind Object");

                PlayerPrefs.SetString("LastSpMode", "SpFind Object");

                if (data.clickTime != 0)
                {
                    Application.LoadLevel("Singleplayer menu");
                }
                break;
            case ButtonAction.KillANumberOfZombies:
                // Each later mode needs its exact name string in unlockedGameModes. The same
                // string is passed to SetGameMode and saved as LastSpMode, and it matches what
                // Mission.Awake derives for PrincipleMod.
                if (Singleton<SingleplayerCreateMenu>.Instance.unlockedGameModes.Contains("SpKill a number of zombies"))
                {
                    Singleton<SingleplayerCreateMenu>.Instance.SetGameMode("SpKill a number of zombies");

                    PlayerPrefs.SetString("LastSpMode", "SpKill a number of zombies");

                    if (data.clickTime != 0)
                    {
                        Application.LoadLevel("Singleplayer menu");
                    }
                }
                else
                {
                    Feedback.ShowPopup("You must complete every map for the find object game mode before you unlock this game mode.", 4);
                }
                break;
            case ButtonAction.TimeToSurvive:
                if (Singleton<SingleplayerCreateMenu>.Instance.unlockedGameModes.Contains("SpTime"))
                {
                    Singleton<SingleplayerCreateMenu>.Instance.SetGameMode("SpTime");

                    PlayerPrefs.SetString("LastSpMode", "SpTime");

                    if (data.clickTime != 0)
                    {
                        Application.LoadLevel("Singleplayer menu");
                    }
                }
                else
                {
                    Feedback.ShowPopup("You must complete every map for the kills game mode before you unlock this game mode.", 4);
                }
                break;
            case ButtonAction.WaveSystem:
                if (Singleton<SingleplayerCreateMenu>.Instance.unlockedGameModes.Contains("SpWave"))
                {
                    Singleton<SingleplayerCreateMenu>.Instance.SetGameMode("SpWave");

                    PlayerPrefs.SetString("LastSpMode", "SpWave");

                    if (data.clickTime != 0)
                    {
                        Application.LoadLevel("Singleplayer menu");
                    }
                }
                else
                {
                    Feedback.ShowPopup("You must complete every map for the time survival game mode before you unlock this game mode.", 4);
                }
                break;
            // Login interface
            case ButtonAction.Keep:
                Authentication.instance.Keep();
                break;
            case ButtonAction.Reset:
                Authentication.instance.Reset();
                break;

            case ButtonAction.Recover:
                // Passes the recovery field's current text straight to Authentication.Recover;
                // this branch does no checking of its own.
                Authentication.instance.Recover(LoginInterface.instance.RecoverField.text);
                break;
            case ButtonAction.GoLoginMain:
                LoginInterface.instance.SetScreen(LoginInterface.Screen.Login);
                break;
            case ButtonAction.ShowRegister:
                LoginInterface.instance.SetScreen(LoginInterface.Screen.Register);
                break;
            case ButtonAction.Register:
                // Passes username, password and confirmation exactly as typed; this branch
                // compares none of them.
                Authentication.instance.Register(LoginInterface.instance.RegisterUsername.text, LoginInterface.instance.RegisterPassword.text, LoginInterface.instance.RegisterPasswordConfirm.text);
                break;
            case ButtonAction.Login:
                Authentication.instance.Login(LoginInterface.instance.Username.text, LoginInterface.instance.Password.text);
                break;
            case ButtonAction.PlayAsGuest:
                // Creates the guest account first, then hides the login panel, shows the user-info
                // and region panel, and fills the welcome window from
                // Authentication.instance.MyAccount.
                AccountUtility.GenerateGuest();
                UIHandler.instance.LoginInterface.SetActive(false);
                UIHandler.instance.UserInfoAndRegionSelect.SetActive(true);
                WelcomeWindowBehaviour.instance.SetUserInfo(Authentication.instance.MyAccount.username,
                    Authentication.instance.MyAccount.experience, Authentication.instance.MyAccount.level);
                break;

            // Main Menu Interface
            case ButtonAction.Singleplayer:
                // Shows the loading indicator, then leaves the scene change to
                // ConnectMenu.LoadScene.
                Feedback.instance.m_loadingObject.SetActive(true);
                ConnectMenu.instance.LoadScene("Singleplayer Menu");
                break;
            case ButtonAction.JoinRegionUS:
                Feedback.instance.m_loadingObject.SetActive(true);
                Feedback.ShowPopup("Connecting to region", 1000);
                // Any existing Photon connection is dropped first. regionConnected then records
                // the chosen region's label, and ConnectToRegion starts a new connection with
                // ConnectMenu's GameVersion; the EU and Asia cases differ only in code and label.
                if (PhotonNetwork.connected)
                {
                    PhotonNetwork.Disconnect();
                }
                ConnectMenu.instance.regionConnected = "USA";
                PhotonNetwork.ConnectToRegion(CloudRegionCode.us, ConnectMenu.instance.GameVersion);
                break;
            case ButtonAction.JoinRegionEU:
                Feedback.instance.m_loadingObject.SetActive(true);
                Feedback.ShowPopup("Connecting to region", 1000);
                if (PhotonNetwork.connected)
                {
                    PhotonNetwork.Disconnect();
                }
                ConnectMenu.instance.regionConnected = "Europe";
                PhotonNetwork.ConnectToRegion(CloudRegionCode.eu, ConnectMenu.instance.GameVersion);
                break;
            case ButtonAction.JoinRegionAS:
                // Start connecting
                Feedback.instance.m_loadingObject.SetActive(true);
                Feedback.ShowPopup("Connecting to region", 1000);
                if (PhotonNetwork.connected)
                {
                    PhotonNetwork.Disconnect();
                }
                ConnectMenu.instance.regionConnected = "Asia";
                PhotonNetwork.ConnectToRegion(CloudRegionCode.asia, ConnectMenu.instance.GameVersion);
                break;

            // Lobby Interface
            case ButtonAction.ShowLoadout:
                // LobbyInterface screens are numbered; the actions below use -1 loadout, 0 create,
                // 1 find, 2 players, 3 settings, 4 change region, 5 how to play, 6 credits.
                LobbyInterface.instance.SetScreen(-1);
                break;
            case ButtonAction.ShowCreate:
                LobbyInterface.instance.SetScreen(0);
                // Create refreshes the map preview and Find refreshes the match list each time the
                // screen opens.
                LobbyInterface.instance.UpdateMapPreview();
                break;
            case ButtonAction.ShowFind:
                LobbyInterface.instance.SetScreen(1);
                LobbyInterface.instance.FeedMatchList();
                break;
            case ButtonAction.ShowPlayers:
                // Guests get only the players screen. Signed-in accounts also have its first child
                // shown and its second hidden, and a "Kills" leaderboard is requested.
                if (Authentication.instance.MyAccount.IsGuest)
                {
                    LobbyInterface.instance.SetScreen(2);
                }
                else
                {
                    LobbyInterface.instance.SetScreen(2);
                    LobbyInterface.instance.Players.transform.GetChild(0).gameObject.SetActive(true);
                    LobbyInterface.instance.Players.transform.GetChild(1).gameObject.SetActive(false);
                    Authentication.instance.GetLeaderboard("Kills");
                }
                break;
            case ButtonAction.CreateRoom:
                // The loading indicator is shown before room creation begins.
                Feedback.instance.m_loadingObject.SetActive(true);
                ConnectMenu.instance.CreateRoom();
                break;
            case ButtonAction.OpenMenuSettings:
                LobbyInterface.instance.SetScreen(3);
                break;
            case ButtonAction.OpenChangeRegion:
                LobbyInterface.instance.SetScreen(4);
                // Opening the region screen drops the current Photon connection, so a region
                // button can then start a new one.
                PhotonNetwork.Disconnect();
                break;
            case ButtonAction.IngameResume:
                IngameInterface.instance.SetScreen(-1);
                break;
            case ButtonAction.LogOut:
                // Disconnects and destroys the Authentication object, so the LOGIN scene loads
                // without it.
                PhotonNetwork.Disconnect();
                Destroy(Authentication.instance.gameObject);
                Feedback.ShowPopup("LOADING", 10000);
                Application.LoadLevel("LOGIN");
                break;
            case ButtonAction.IngameChangeTeam:
                // Players on team_1 are moved to team_2; any other TeamName value sends them to
                // team_1.
                if ((string)PhotonNetwork.player.customProperties["TeamName"] ==
                    RoomMultiplayerMenu.instance.team_1.teamName)
                {
                    RoomMultiplayerMenu.instance.SwapTeams(RoomMultiplayerMenu.instance.team_2.teamName);
                }
                else
                {
                    RoomMultiplayerMenu.instance.SwapTeams(RoomMultiplayerMenu.instance.team_1.teamName);
                }
                break;
            case ButtonAction.IngameSettings:
                IngameInterface.instance.SetScreen(2);
                break;
            case ButtonAction.IngameDisconnect:
                // Being in a Photon room takes priority: leave it and load Main. Otherwise a
                // single-player game goes back by mission state, and anything else loads Main.
                if(PhotonNetwork.room != null)
                {
                    PhotonNetwork.LeaveRoom(true);
                    Application.LoadLevel("Main");
                }
                else if(SinglePlayerGameManager.Instance)
                {
                    // Without a current mission id the single-player menu loads. With one, set by
                    // Mission.OnPointerClick or ContinueToNextMap, ConnectMenu's object is
                    // destroyed and LOGIN loads.
                    if (string.IsNullOrEmpty(MissionHandler.m_curMissionID))
                    {
                        Application.LoadLevel("Singleplayer menu");
                    }
                    else
                    {
                        Destroy(ConnectMenu.instance.gameObject);
                        Application.LoadLevel("LOGIN");
                    }
                }
                else
                {
                    Application.LoadLevel("Main");
                }
                break;
            case ButtonAction.JoinTeam:
                // TeamID 0 selects team_1; any other value selects team_2.
                if (GetComponent<TeamPicker>().TeamID == 0)
                {
                    Debug.Log("Trying to enter team: " + RoomMultiplayerMenu.instance.team_1.teamName);
                    // Spawning happens only when IsDisbalanced reports false for the target team;
                    // otherwise only a log line is written.
                    if (!RoomMultiplayerMenu.instance.IsDisbalanced(RoomMultiplayerMenu.instance.team_1.teamName))
                    {
                        RoomMultiplayerMenu.instance.SpawnPlayer(RoomMultiplayerMenu.instance.team_1.teamName);
                        // DontRequireReceiver lets the message go out without error when no
                        // component on that object has PlayerJoinedTeam.
                        RoomMultiplayerMenu.instance.gameObject.SendMessage("PlayerJoinedTeam",
                            RoomMultiplayerMenu.instance.team_1.teamName, SendMessageOptions.DontRequireReceiver);

                        // If no Player exists after spawning, SwapTeams is called with the same
                        // team name.
                        if (!RoomMultiplayerMenu.instance.Player)
                            RoomMultiplayerMenu.instance.SwapTeams(RoomMultiplayerMenu.instance.team_1.teamName);
                    }
                    else
                    {
                        Debug.Log("Disbalanced!");
                    }
                }
                else
                {
                    Debug.Log("Trying to enter team: " + RoomMultiplayerMenu.instance.team_2.teamName);
                    if (!RoomMultiplayerMenu.instance.IsDisbalanced(RoomMultiplayerMenu.instance.team_2.teamName))
                    {
                        RoomMultiplayerMenu.instance.SpawnPlayer(RoomMultiplayerMenu.instance.team_2.teamName);
                        RoomMultiplayerMenu.instance.gameObject.SendMessage("PlayerJoinedTeam",
                            RoomMultiplayerMenu.instance.team_2.teamName, SendMessageOptions.DontRequireReceiver);

                        if (!RoomMultiplayerMenu.instance.Player)
                            RoomMultiplayerMenu.instance.SwapTeams(RoomMultiplayerMenu.instance.team_2.teamName);
                    }
                    else
                    {
                        Debug.Log("Disbalanced!");
                    }

                    // This setup sits only in the team_2 branch. It enables the objects-remaining
                    // text and find-object UI, hides the UI's first child and writes the target
                    // count into the second, e.g. 5 gives "Find 5 Objects Hidded In Map To
                    // Complete Mission.".
                    if (!joinedTeamOnce && RoomMultiplayerMenu.instance.gameMode == "FindObject")
                    {
                        joinedTeamOnce = true;
                        RoomMultiplayerMenu.instance.objectsRemainingText.gameObject.SetActive(true);
                        Singleton<AiSpawner>.Instance.findObjectModeUI.SetActive(true);
                        Singleton<AiSpawner>.Instance.findObjectModeUI.transform.GetChild(0).gameObject.SetActive(false);
                        Singleton<AiSpawner>.Instance.findObjectModeUI.transform.GetChild(1).GetComponent<Text>().text = "Find " + RoomMultiplayerMenu.instance.numberOfCollectibleObjectsToSpawn + " Objects Hidded In Map To Complete Mission.";
                    }
                }
                break;
            case ButtonAction.HowToPlay:
                LobbyInterface.instance.SetScreen(5);
                break;
            case ButtonAction.Credits:
                LobbyInterface.instance.SetScreen(6);
                break;
            case ButtonAction.RefreshServerList:
                LobbyInterface.instance.FeedMatchList();
                break;
            case ButtonAction.SwapWeaponUiButton:
                // Acts only in ListOfWeapons mode. The button's sibling index under its parent
                // plus 2 is passed on, e.g. the third child (index 2) switches to weapon 4.
                if(AmmoDisplay.instance.mode == AmmoDisplay.SwitchMode.ListOfWeapons)
                {
                    for (int i = 0; i < transform.parent.childCount; i++)
                    {
                        if (transform.parent.GetChild(i).gameObject == gameObject)
                        {
                            i += 2;
                            WeaponManager.instance.TouchSwitchWeapon(i);
                            break;
                        }
                    }
                }
                break;
            case ButtonAction.ContinueToNextMap:
                // Advances by mission id when a next mission is recorded. The return on a match
                // skips the fallback below, which runs when there is no next id or no mission
                // matches it.
                if(!string.IsNullOrEmpty(MissionHandler.m_nextMissionID))
                {
                    for (int i = 0; i < MissionHandler.m_missions.Count; i++)
                    {
                        if(MissionHandler.m_missions[i].m_id == MissionHandler.m_nextMissionID)
                        {
                            // The current and next mission ids, mode and enemy type all move one
                            // step along the chain before Save.Instance is destroyed and the
                            // mission scene loads.
                            MissionHandler.m_curMissionID = MissionHandler.m_missions[i].m_id;
                            MissionHandler.m_nextMissionID = MissionHandler.m_missions[i].m_nextMissionId;
                            ConnectMenu.instance.gameMode = MissionHandler.m_missions[i].m_principleMod;
                            ConnectMenu.instance.enemyType = MissionHandler.m_missions[i].m_enemyType;

                            if(Save.Instance)
                            {
                                Destroy(Save.Instance);
                            }

                            Application.LoadLevel(MissionHandler.m_missions[i].m_sceneName);
                            return;
                        }
                    }
                }
        
                // Fallback: settings held by Save.Instance are copied to ConnectMenu and AiSpawner
                // before it is destroyed; MatchTime is in minutes, e.g. 300 seconds gives 5.
                if(Save.Instance)
                {
                    ConnectMenu.instance.zombiesToKill = Save.Instance.aiToKill;
                    ConnectMenu.instance.MatchTime = Save.Instance.matchTimeInSeconds / 60;
                    Singleton<AiSpawner>.Instance.matchTimeInSeconds = Save.Instance.matchTimeInSeconds;
                    ConnectMenu.instance.maxAi = Save.Instance.maxAi;
                    ConnectMenu.instance.objectsToFind = Save.Instance.numberOfCollectibleObjectsToSpawn;

                    Destroy(Save.Instance);
                }

                // If nextMap is empty nothing loads, and the click only applies the copied
                // settings.
                if(!string.IsNullOrEmpty(SinglePlayerGameManager.Instance.nextMap))
                {
                    Application.LoadLevel(SinglePlayerGameManager.Instance.nextMap);
                }
                break;
            case ButtonAction.LoadMapSp:
                Feedback.ShowPopup("LOADING", 1000);
                Feedback.instance.m_loadingObject.SetActive(true);
                // The games-played count rises when loading starts, not when the map finishes; the
                // selected map then loads asynchronously.
                Authentication.instance.MyAccount.gamesPlayedsP++;
                UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(Singleton<SingleplayerCreateMenu>.Instance.selectedMap);
                break;
        }
    }
}
