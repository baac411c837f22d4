// Issue 5's jobs from the host start: the single-player menu (enemy type, game mode, maps, match
// values, play) and the campaign map.
using System.Linq;
using DalvoMex.Utilities.Unity.Singleton;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test drives the single-player menu through Session click and wait commands, then checks the
/// active scene, the ticks and padlocks under the menu canvas, ConnectMenu's values and the
/// PlayerPrefs keys the menu writes. Tests that edit PlayerPrefs and need the menu to read them
/// again open a fresh Session with Restart.
/// </summary>
public class SingleplayerMenuTests
{
    /// <summary>
    /// Path prefixes for the menu's main screen and for the map list's content; both end in a slash
    /// so a child name can be appended directly, as in Menu + "Enemies/Zombies/Check".
    /// </summary>
    const string Menu = "Canvas/Screens/Main/", Maps = "Canvas/Screens/Maps/Scroll/Viewport/Content/";

    /// <summary>Guest, then the user-info panel's Singleplayer button.</summary>
    static void OpenMenu(Session s)
    {
        // The half-second wait gives the scene change time before callers look up menu objects;
        // every test here starts with this sequence.
        s.Run("click Canvas/Login/Guest", "click Canvas/UserInfo/Singleplayer", "wait 0.5");
    }

    /// <summary>
    /// Reads the popup text at the moment of the call, so locked-item clicks are checked right
    /// after the click, with no wait.
    /// </summary>
    static string Popup { get { return Session.Find<Text>("Feedback/Popup/Text").text; } }

    /// <summary>
    /// On a fresh start the menu opens with Zombies and Find Object selected, the other enemy types
    /// and modes padlocked, and only Find Object listed as unlocked for Zombies.
    /// </summary>
    [Fact]
    public void LobbyButtonOpensTheMenuWithZombiesAndFindObject()
    {
        using (Session s = new Session())
        {
            OpenMenu(s);
            Assert.Equal("Singleplayer menu", Engine.ActiveSceneName);
            // The entry pairs an object's path with its shown text after a colon.
            Assert.Contains("Canvas/Screens/Main/Descriptions/FindObject: Find the objects hidden", s.Screen);
            Assert.Equal("Zombies", ConnectMenu.instance.enemyType);
            // The mode value carries an "Sp" prefix before the mode's name, the same form stored
            // in the PlayerPrefs lists.
            Assert.Equal("SpFind Object", ConnectMenu.instance.gameMode);
            Assert.True(Session.Active(Menu + "Enemies/Zombies/Check") && Session.Active(Menu + "Modes/FindObject/Check"));
            Assert.True(Session.Active(Menu + "Enemies/Soldiers/Padlock") && Session.Active(Menu + "Modes/Waves/Padlock"));
            // Unlocked modes are kept as one string with each name followed by a semicolon, so
            // even a single mode ends in ";".
            Assert.Equal("SpFind Object;", PlayerPrefs.GetString("ZombiesUnlockedGameModes"));
        }
    }

    /// <summary>
    /// Locked enemies only show the popup and leave LastSpEnemy at Zombies; once UnlockedEnemys
    /// lists them, a click saves the choice, reloads the menu and ticks the new type, and the
    /// choice survives another restart.
    /// </summary>
    [Fact]
    public void LockedEnemiesSayHowToUnlockAndAnUnlockedOneIsSavedAndSelectedAfterTheReload()
    {
        using (Session s = new Session())
        {
            OpenMenu(s);
            foreach (string enemy in new[] { "Soldiers", "ImZombie" })
            {
                s.Run("click " + Menu + "Enemies/" + enemy);
                Assert.Equal("To unlock this enemy type you need to complete all maps for all modes", Popup);
                Assert.Equal("Zombies", PlayerPrefs.GetString("LastSpEnemy"));
            }

            // The list holds Humans, and the test expects the Soldiers button to stand for that
            // value.
            PlayerPrefs.SetString("UnlockedEnemys", "Zombies;Humans;ImZombie;");
            // Restart gives a new Session so the menu reads the edited PlayerPrefs; the outer
            // using still disposes the first one.
            using (Session next = s.Restart())
            {
                OpenMenu(next);
                // Kept so the test can tell afterwards whether the click replaced the menu object.
                SingleplayerCreateMenu before = Singleton<SingleplayerCreateMenu>.Instance;
                next.Run("click " + Menu + "Enemies/Soldiers", "wait 0.1");
                // Unity's == reports a destroyed object as null, so this passes only when the menu
                // from before the click has been destroyed.
                Assert.True(before == null, "the menu was not reloaded");
                Assert.Equal("Humans", PlayerPrefs.GetString("LastSpEnemy"));
                Assert.Equal("Humans", ConnectMenu.instance.enemyType);
                Assert.True(Session.Active(Menu + "Enemies/Soldiers/Check"));
                Assert.False(Session.Active(Menu + "Enemies/Zombies/Check") || Session.Active(Menu + "Enemies/Soldiers/Padlock"));
                // A newly selected enemy starts with Find Object as its only unlocked mode, in the
                // same semicolon-ended form.
                Assert.Equal("SpFind Object;", PlayerPrefs.GetString("HumansUnlockedGameModes"));

                next.Run("click " + Menu + "Enemies/ImZombie", "wait 0.1");
                Assert.Equal("ImZombie", PlayerPrefs.GetString("LastSpEnemy"));
                AssertImZombieTicked();
                // The third session checks that the saved LastSpEnemy alone brings ImZombie back
                // as the ticked choice when the menu opens.
                using (Session third = next.Restart())
                {
                    OpenMenu(third);
                    AssertImZombieTicked();
                }
            }
        }
    }

    /// <summary>
    /// Checks that ImZombie is the selected enemy in ConnectMenu and that its tick is the only one
    /// shown among the three enemy buttons.
    /// </summary>
    static void AssertImZombieTicked()
    {
        Assert.Equal("ImZombie", ConnectMenu.instance.enemyType);
        Assert.True(Session.Active(Menu + "Enemies/ImZombie/Check"));
        Assert.False(Session.Active(Menu + "Enemies/Zombies/Check") || Session.Active(Menu + "Enemies/Soldiers/Check"));
    }

    /// <summary>
    /// Each locked mode names the mode before it in the chain Find Object, Kills, Time survival,
    /// Waves; once Kills is listed as unlocked for Zombies, clicking it saves it, sets ConnectMenu
    /// and swaps the shown description and tick.
    /// </summary>
    [Fact]
    public void LockedModesNameTheModeToFinishAndAnUnlockedOneIsSavedWithItsDescription()
    {
        using (Session s = new Session())
        {
            OpenMenu(s);
            s.Run("click " + Menu + "Modes/Kills");
            Assert.Equal("You must complete every map for the find object game mode before you unlock this game mode.", Popup);
            s.Run("click " + Menu + "Modes/Time");
            Assert.Equal("You must complete every map for the kills game mode before you unlock this game mode.", Popup);
            s.Run("click " + Menu + "Modes/Waves");
            Assert.Equal("You must complete every map for the time survival game mode before you unlock this game mode.", Popup);
            // None of the three refused clicks changed the saved mode.
            Assert.Equal("SpFind Object", PlayerPrefs.GetString("LastSpMode"));

            // The key is the enemy type followed by UnlockedGameModes.
            PlayerPrefs.SetString("ZombiesUnlockedGameModes", "SpFind Object;SpKill a number of zombies;");
            using (Session next = s.Restart())
            {
                OpenMenu(next);
                next.Run("click " + Menu + "Modes/Kills", "wait 0.1");
                Assert.Equal("SpKill a number of zombies", PlayerPrefs.GetString("LastSpMode"));
                Assert.Equal("SpKill a number of zombies", ConnectMenu.instance.gameMode);
                Assert.Contains("Descriptions/Kills: Kill the number of enemies", next.Screen);
                Assert.False(Session.Active(Menu + "Descriptions/FindObject") || Session.Active(Menu + "Modes/FindObject/Check"));
                Assert.True(Session.Active(Menu + "Modes/Kills/Check"));
            }
        }
    }

    [Fact]
    public void DefaultMapIsTickedALockedOneGivesItsPopupAndAnUnlockedOneIsSelected()
    {
        using (Session s = new Session())
        {
            // The map list key joins the enemy type, the mode value and UnlockedMaps, here Zombies
            // and SpFind Object, and unlocks SpEmpire and SpCity.
            PlayerPrefs.SetString("ZombiesSpFind ObjectUnlockedMaps", "SpEmpire;SpCity;");
            OpenMenu(s);
            SingleplayerCreateMenu menu = Singleton<SingleplayerCreateMenu>.Instance;
            // SpEmpire is the default selection, shown ticked and without a lock.
            Assert.Equal("SpEmpire", menu.selectedMap);
            Assert.True(Session.Active(Maps + "SpEmpire/Tick"));
            Assert.False(Session.Active(Maps + "SpEmpire/Lock"));
            // Entered from the lobby, ConnectMenu still holds the lobby's mode, whose list has
            // only the default map.
            s.Run("click " + Maps + "SpCity");
            Assert.Equal("You need to unlock the maps before this one for this game mode before you can play this one!", Popup);
            // The refused click keeps the earlier selection.
            Assert.Equal("SpEmpire", menu.selectedMap);

            // Choosing the mode reloads the menu with that mode's list.
            s.Run("click " + Menu + "Modes/FindObject", "wait 0.1");
            // After the reload ConnectMenu holds Find Object, so the key set above applies and
            // SpCity loses its lock.
            Assert.False(Session.Active(Maps + "SpCity/Lock"));
            s.Run("click " + Maps + "SpCity");
            // The instance is fetched again because the mode click replaced the menu held in the
            // local variable.
            Assert.Equal("SpCity", Singleton<SingleplayerCreateMenu>.Instance.selectedMap);
            Assert.True(Session.Active(Maps + "SpCity/Tick"));
            Assert.False(Session.Active(Maps + "SpEmpire/Tick"));
        }
    }

    [Fact]
    public void MatchValuesReachConnectMenuFromTheMenuAndFromTheCampaignsHiddenSettings()
    {
        using (Session s = new Session())
        {
            OpenMenu(s);
            ConnectMenu c = ConnectMenu.instance;
            // Defaults in the order objects to find, zombies to kill, match time, max AI.
            Assert.Equal(new[] { 5, 20, 5, 10 }, new[] { c.objectsToFind, c.zombiesToKill, c.MatchTime, c.maxAi });
            s.Run("click " + Menu + "Values/ObjectsToFind/Next", "click " + Menu + "Values/ZombiesToKill/Next",
                "click " + Menu + "Values/MatchTime/Previous", "click " + Menu + "Values/MaxAi/Next");
            // One click each moves 5 to 7, 20 to 30, 5 to 3 and 10 to 15.
            Assert.Equal(new[] { 7, 30, 3, 15 }, new[] { c.objectsToFind, c.zombiesToKill, c.MatchTime, c.maxAi });
            Assert.Contains(Menu + "Values/ObjectsToFind/Value: 7", s.Screen);
            // The lists stop at their ends.
            s.Run("click " + Menu + "Values/MatchTime/Previous", "click " + Menu + "Values/MatchTime/Previous");
            // Two more Previous clicks from 3 reach 1 and stay there instead of going lower.
            Assert.Equal(1, c.MatchTime);

            s.Run("click Canvas/Screens/Main/Campaign", "wait 0.5");
            Assert.Equal("CampaignMenu", Engine.ActiveSceneName);
            // The campaign keeps its MatchSettings object inactive, yet opening it sets
            // ConnectMenu to 3, 20, 5 and 15, replacing the values chosen in the menu.
            Assert.False(Session.Find<Transform>("Canvas/MatchSettings").gameObject.activeSelf);
            Assert.Equal(new[] { 3, 20, 5, 15 }, new[] { c.objectsToFind, c.zombiesToKill, c.MatchTime, c.maxAi });
        }
    }

    [Fact]
    public void PlayLoadsTheSelectedMapAndCountsAGamePlayed()
    {
        using (Session s = new Session())
        {
            OpenMenu(s);
            // Play with untouched choices loads the default map scene, SpEmpire.
            s.Run("click Canvas/Screens/Maps/Play", "wait 0.2");
            Assert.Equal("SpEmpire", Engine.ActiveSceneName);
            // The games-played count goes to 1 both on the account and in the GamesPlayedsP key.
            Assert.Equal(1, Authentication.instance.MyAccount.gamesPlayedsP);
            Assert.Equal(1, PlayerPrefs.GetInt("GamesPlayedsP"));
        }
    }

    /// <summary>
    /// Reads a campaign node's state and also checks its visuals: the spinning circle shows only
    /// when Unlocked, and the icon sprite is the one for the state.
    /// </summary>
    static Mission.State State(string node)
    {
        Mission m = Session.Find<Mission>("Canvas/Map/" + node);
        Sprite icon = m.m_icon.sprite;
        Assert.Equal(m.m_state == Mission.State.Unlocked, m.rotateCircle.activeSelf);
        // The completed icon is expected for any state other than Unlocked and Locked.
        Assert.Same(m.m_state == Mission.State.Unlocked ? m.m_unlockedIcon : m.m_state == Mission.State.Locked ? m.m_lockedIcon : m.m_completedIcon, icon);
        return m.m_state;
    }

    [Fact]
    public void CampaignNodesFollowTheSavedStatesAndAnUnlockedOneStartsItsMission()
    {
        // MissionHandler's mission IDs are static, so disposing the Session does not reset them;
        // the finally clears them for later tests.
        try
        {
            using (Session s = new Session())
            {
                // Saved state 2 shows as Completed and 0 as Unlocked; nodes with no saved state
                // show Locked here.
                PlayerPrefs.SetInt("Mission1State", 2);
                PlayerPrefs.SetInt("Mission2State", 0);
                OpenMenu(s);
                s.Run("click Canvas/Screens/Main/Campaign", "wait 0.5");
                Assert.Equal(new[] { Mission.State.Completed, Mission.State.Unlocked, Mission.State.Locked, Mission.State.Locked },
                    new[] { State("Mission1"), State("Mission2"), State("Mission3"), State("Mission4") });
                // Mission IDs are the strings "1" to "4" in node order.
                Assert.Equal(new[] { "1", "2", "3", "4" }, MissionHandler.m_missions.Select(m => m.m_id));

                s.Run("click Canvas/Map/Mission3", "wait 0.2");
                Assert.Equal("CampaignMenu", Engine.ActiveSceneName);
                // Clicking a locked node keeps the scene and sets no current mission.
                Assert.True(string.IsNullOrEmpty(MissionHandler.m_curMissionID));

                s.Run("click Canvas/Map/Mission2", "wait 0.2");
                // Mission2 loads SpCity as a kills match against zombies and records 3 as the next
                // mission.
                Assert.Equal("SpCity", Engine.ActiveSceneName);
                Assert.Equal("SpKill a number of zombies", ConnectMenu.instance.gameMode);
                Assert.Equal("Zombies", ConnectMenu.instance.enemyType);
                Assert.Equal("2", MissionHandler.m_curMissionID);
                Assert.Equal("3", MissionHandler.m_nextMissionID);
            }
        }
        finally
        {
            MissionHandler.m_curMissionID = MissionHandler.m_nextMissionID = null;
        }
    }

    [Fact]
    public void AfterAMissionAgainstSoldiersTheMenuShowsZombiesUnlocked()
    {
        try
        {
            using (Session s = new Session())
            {
                // Mission3 is marked unlocked so its node can be clicked.
                PlayerPrefs.SetInt("Mission3State", 0);
                OpenMenu(s);
                s.Run("click Canvas/Screens/Main/Campaign", "wait 0.5", "click Canvas/Map/Mission3", "wait 0.5");
                // The player takes 200 damage, then the test waits 4.2 s before clicking the win
                // screen's Exit, which returns to the single-player menu.
                PlayerTests.Player.GetComponent<SinglePlayerDamage>().DoDamage(200);
                s.Run("wait 4.2", "click Canvas/WinScreen/Exit", "wait 1.2");
                Assert.Equal("Singleplayer menu", Engine.ActiveSceneName);
                Assert.True(Session.Active(Menu + "Enemies/Zombies/Check"));
                // Zombies shows ticked and without a padlock after the return.
                Assert.False(Session.Active(Menu + "Enemies/Zombies/Padlock"));
            }
        }
        finally
        {
            MissionHandler.m_curMissionID = MissionHandler.m_nextMissionID = null;
        }
    }

    [Fact]
    public void ResetRestoresTheDefaultStates()
    {
        using (Session s = new Session())
        {
            PlayerPrefs.SetInt("Mission1State", 2);
            PlayerPrefs.SetInt("Mission2State", 2);
            PlayerPrefs.SetInt("Mission3State", 0);
            OpenMenu(s);
            s.Run("click Canvas/Screens/Main/Campaign", "wait 0.5", "click Canvas/Reset", "wait 0.2");
            Assert.Equal("CampaignMenu", Engine.ActiveSceneName);
            Assert.Equal(new[] { Mission.State.Unlocked, Mission.State.Locked, Mission.State.Locked, Mission.State.Locked },
                new[] { State("Mission1"), State("Mission2"), State("Mission3"), State("Mission4") });
            // Reset writes 0 for Mission1 and 1 for the other three, which read back as Unlocked
            // and then Locked.
            Assert.Equal(new[] { 0, 1, 1, 1 }, new[] { 1, 2, 3, 4 }.Select(i => PlayerPrefs.GetInt("Mission" + i + "State")));
        }
    }
}
