// Issue 4's jobs from the host start, as a guest: regions, game modes, options, loadout, creating a
// room and the lobby's screens.
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LobbyTests
{
    /// <summary>Goes to Main as a guest through US, from a new start or the given one (a device played on, a next start).</summary>
    internal static Session InMain(Session s = null)
    {
        // With no session passed, a new one is made. Either way the caller owns the returned
        // session and disposes it, as every test here does with using.
        s = s ?? new Session();
        // The 0.1 s wait lets the region connection finish.
        // ARegionConnectsToMainWithTheLobbyStatsAndNews shows the feedback text before the wait
        // and the Main scene after it.
        s.Run("click Canvas/Login/Guest", "click Canvas/UserInfo/US", "wait 0.1");
        return s;
    }

    static string[] News()
    {
        // Where(t => t) uses Unity's object truth test, so children that are destroyed but not yet
        // removed are dropped. The texts come back in child order.
        return Session.Find<Transform>("Canvas/Lobby/News").Cast<Transform>().Where(t => t)
            .Select(t => t.GetComponent<Text>().text).ToArray();
    }

    [Fact]
    public void ARegionConnectsToMainWithTheLobbyStatsAndNews()
    {
        using (Session s = new Session())
        {
            // No wait follows these clicks, so the feedback text is read while the region
            // connection is still under way.
            s.Run("click Canvas/Login/Guest", "click Canvas/UserInfo/US");
            Assert.Equal("Connecting to region", global::Feedback.instance.FeedbackText.text);
            s.Run("wait 0.1");
            Assert.Equal("Main", Engine.ActiveSceneName);
            Assert.Equal("USA", ConnectMenu.instance.regionConnected);
            Assert.False(Session.Active("Feedback/Popup"));
            Assert.True(Session.Active("Canvas/Lobby/Find"));
            string screen = s.Screen;
            // With no rooms and only this guest online, the counters read 0 and 1 inside their
            // yellow colour tags.
            Assert.Contains("Canvas/Lobby/Stats/OpenRooms: <color=yellow>0</color> Open Rooms", screen);
            Assert.Contains("Canvas/Lobby/Stats/Online: <color=yellow>1</color> Online Players", screen);
            Assert.Contains("Canvas/Lobby/Account/PlayerName: " + Authentication.instance.MyAccount.username, screen);
            // The reel's own news array is the reference. Two items show at once, and after 5.6 s
            // the window has moved on by one item, from items 0 and 1 to items 1 and 2.
            string[] news = Session.Find<BBCNewsReel>("Canvas/Lobby/News").news;
            Assert.Equal(new[] { news[0], news[1] }, News());
            s.Run("wait 5.6");
            Assert.Equal(new[] { news[1], news[2] }, News());
        }
    }

    [Fact]
    public void ChangeRegionDisconnectsAndConnectsToTheChosenOne()
    {
        using (Session s = InMain())
        {
            // Opening the Region screen drops the Photon connection before any region is chosen.
            // Picking one reconnects within 0.1 s.
            s.Run("click Canvas/Lobby/Menu/Region");
            Assert.False(PhotonNetwork.connected);
            Assert.True(Session.Active("Canvas/Lobby/Region"));
            s.Run("click Canvas/Lobby/Region/EU", "wait 0.1");
            Assert.True(PhotonNetwork.connected);
            Assert.Equal("Europe", ConnectMenu.instance.regionConnected);
            // A second change, made from an already switched region, must also work, and the scene
            // stays Main throughout.
            s.Run("click Canvas/Lobby/Menu/Region", "click Canvas/Lobby/Region/Asia", "wait 0.1");
            Assert.Equal("Asia", ConnectMenu.instance.regionConnected);
            Assert.Equal("Main", Engine.ActiveSceneName);
        }
    }

    /// <summary>
    /// These are all the option panels the Create screen can show. Shown returns the active ones in
    /// this fixed order, so every expected array must list them in the same order.
    /// </summary>
    static readonly string[] Panels = { "MaxAiOption", "MaxAiOption2", "MaxAiOption3", "RoundTime", "ObjectFind", "TdmKillNumber", "DmKilNumber", "BotKillNumber" };

    static string[] Shown() { return Panels.Where(p => Session.Active("Canvas/Lobby/Create/" + p)).ToArray(); }

    [Fact]
    public void EachGameModeShowsItsOptionsAndTheLastOneComesUpSelected()
    {
        using (Session s = InMain())
        {
            // TDM is the mode a fresh guest starts with.
            Assert.Equal("TDM", ConnectMenu.instance.gameMode);
            // Each pair is a mode button and the exact panels it must leave active. GunGame shows
            // none. DM is clicked last, so it is the mode that must be remembered afterwards.
            var modes = new[]
            {
                ("TDM", new[] { "MaxAiOption2", "TdmKillNumber" }), ("DM", new[] { "MaxAiOption2", "DmKilNumber" }),
                ("Survival", new[] { "MaxAiOption" }), ("YouVsBots", new[] { "MaxAiOption3", "BotKillNumber" }),
                ("GunGame", new string[0]), ("FindObject", new[] { "MaxAiOption2", "ObjectFind" }), ("DM", new[] { "MaxAiOption2", "DmKilNumber" }),
            };
            s.Run("click Canvas/Lobby/Menu/Create");
            foreach (var m in modes)
            {
                s.Run("click Canvas/Lobby/Create/Modes/" + m.Item1);
                Assert.Equal(m.Item1, ConnectMenu.instance.gameMode);
                Assert.Equal(m.Item2, Shown());
            }
            // After a round trip through the Region screen, the 0.5 s wait before the checks lets
            // Create come up again. It must come back with DM, the last mode clicked, as read from
            // LastMpMode.
            s.Run("click Canvas/Lobby/Menu/Region", "click Canvas/Lobby/Region/EU", "wait 0.1", "click Canvas/Lobby/Menu/Create", "wait 0.5");
            Assert.Equal("DM", PlayerPrefs.GetString("LastMpMode"));
            Assert.Equal(new[] { "MaxAiOption2", "DmKilNumber" }, Shown());
            // Selection shows in the button colour: the chosen mode's red channel is above 0.9 and
            // an unchosen one's is below 0.3.
            Assert.True(Session.Find<Image>("Canvas/Lobby/Create/Modes/DM").color.r > 0.9f);
            Assert.True(Session.Find<Image>("Canvas/Lobby/Create/Modes/TDM").color.r < 0.3f);
        }
    }

    [Fact]
    public void OptionsStepWithinTheirBoundsIntoConnectMenu()
    {
        using (Session s = InMain())
        {
            ConnectMenu c = ConnectMenu.instance;
            // RoundTime is driven by calling its IntegerSettingController methods directly, not by
            // clicks. Eight Next calls end on an option of 60. Eight Previous calls end on index
            // 0, which is shown as 1.
            const string time = "call Canvas/Lobby/Create/RoundTime IntegerSettingController.";
            s.Run(Enumerable.Repeat(time + "Next", 8).ToArray());
            Assert.Equal(60, c.timeOptions[c.roundDurationIndex]);
            s.Run(Enumerable.Repeat(time + "Previous", 8).ToArray());
            Assert.Equal(0, c.roundDurationIndex);
            Assert.Equal("1", Session.Find<Text>("Canvas/Lobby/Create/RoundTime/Value").text);

            const string players = "Canvas/Lobby/Create/MaxPlayers/";
            // MaxPlayers starts at 8, and four Next clicks show 12. Seven Previous clicks then end
            // at index 0.
            s.Run("click Canvas/Lobby/Menu/Create");
            Assert.Equal("8", Session.Find<Text>(players + "Value").text);
            s.Run(Enumerable.Repeat("click " + players + "Next", 4).ToArray());
            Assert.Equal("12", Session.Find<Text>(players + "Value").text);
            s.Run(Enumerable.Repeat("click " + players + "Previous", 7).ToArray());
            Assert.Equal(0, c.maxPlayersIndex);
            // After switching to Survival, the same control reads 4.
            s.Run("click Canvas/Lobby/Create/Modes/Survival", "wait 0.1");
            Assert.Equal("4", Session.Find<Text>(players + "Value").text);
            // Three Next clicks in Survival, a switch to YouVsBots and one more Next leave 6
            // players, both stored and shown.
            s.Run("click " + players + "Next", "click " + players + "Next", "click " + players + "Next", "click Canvas/Lobby/Create/Modes/YouVsBots", "click " + players + "Next");
            Assert.Equal(6, c.maxPlayersOptions[c.maxPlayersIndex]);
            Assert.Equal("6", Session.Find<Text>(players + "Value").text);

            s.Run("click Canvas/Lobby/Create/Modes/TDM");
            // TDM's kill target starts at 25, and five Next clicks take it to 100. Each mode's own
            // panel then sets its field: DM's Previous gives 10, Survival's MaxAi Next gives 4,
            // YouVsBots' gives 2 and FindObject's Next gives 10.
            Assert.Equal(25, c.maxKills);
            s.Run(Enumerable.Repeat("click Canvas/Lobby/Create/TdmKillNumber/Next", 5).ToArray());
            Assert.Equal(100, c.maxKills);
            s.Run("click Canvas/Lobby/Create/Modes/DM", "click Canvas/Lobby/Create/DmKilNumber/Previous");
            Assert.Equal(10, c.maxKills);
            s.Run("click Canvas/Lobby/Create/Modes/Survival", "click Canvas/Lobby/Create/MaxAiOption/Next");
            Assert.Equal(4, c.maxAi);
            s.Run("click Canvas/Lobby/Create/Modes/YouVsBots", "click Canvas/Lobby/Create/MaxAiOption3/Next");
            Assert.Equal(2, c.maxAi);
            s.Run("click Canvas/Lobby/Create/Modes/FindObject", "click Canvas/Lobby/Create/ObjectFind/Next");
            Assert.Equal(10, c.objectsToSpawn);
            Assert.Equal("10", Session.Find<Text>("Canvas/Lobby/Create/ObjectFind/Value").text);
        }
    }

    /// <summary>
    /// The names come back in list order, so the assertions check order as well as content.
    /// </summary>
    static string[] Loadout() { return ConnectMenu.instance.Loadout.Select(w => w.Name).ToArray(); }

    [Fact]
    public void LoadoutEquipsAndUnequipsAndItsPresetComesBackOnTheNextStart()
    {
        using (Session s = InMain(AccountTests.Device(() => PlayerPrefs.SetInt("Level", 8))))
        {
            Assert.Equal(new[] { "Knife", "Grenade", "Pistol", "AK47" }, Loadout());
            // Shotgun is equipped before AK47 is taken off. In the default loadout, taking AK47
            // off alone is refused, as the next test shows, so this order matters.
            s.Run("click Canvas/Lobby/Menu/Loadout", "click Canvas/Lobby/Loadout/Shotgun", "click Canvas/Lobby/Loadout/AK47");
            Assert.Equal(new[] { "Knife", "Grenade", "Pistol", "Shotgun" }, Loadout());
            // The preset is written to PlayerPrefs at once, before any restart.
            Assert.Equal("[WEP4]", PlayerPrefs.GetString("weaponPreset"));
            Assert.False(Session.Find<WeaponSlot>("Canvas/Lobby/Loadout/AK47").IsSelected);
            // The next start must read the saved preset back. It must rebuild the same loadout and
            // mark Shotgun's slot once the Loadout screen is opened.
            using (Session next = InMain(s.Restart()))
            {
                Assert.Equal(new[] { "Knife", "Grenade", "Pistol", "Shotgun" }, Loadout());
                next.Run("click Canvas/Lobby/Menu/Loadout", "wait 0.1");
                Assert.True(Session.Find<WeaponSlot>("Canvas/Lobby/Loadout/Shotgun").IsSelected);
                // The selected state also shows as the slot's sprite, named slotSelected.
                Assert.Equal("slotSelected", Session.Find<Image>("Canvas/Lobby/Loadout/Shotgun").sprite.name);
            }
        }
    }

    [Fact]
    public void LoadoutRefusesLockedAndDemoWeaponsAndKeepsItsCountLimits()
    {
        using (Session s = InMain())
        {
            // A fresh guest is refused Sniper with a rank requirement, and the slot keeps its Lock
            // shown. MPA1 is refused as a full-game-only weapon.
            s.Run("click Canvas/Lobby/Menu/Loadout", "click Canvas/Lobby/Loadout/Sniper");
            Assert.Contains("Feedback/Popup/Text: Requirement: / Rank 4", s.Screen);
            Assert.True(Session.Active("Canvas/Lobby/Loadout/Sniper/Lock"));
            s.Run("click Canvas/Lobby/Loadout/MPA1");
            Assert.Contains("Feedback/Popup/Text: Requirement: / Full game only", s.Screen);
            // Taking AK47 off the default four is refused, and the count stays 4.
            s.Run("click Canvas/Lobby/Loadout/AK47");
            Assert.Contains("Feedback/Popup/Text: You must have one weapon equipped at all times!", s.Screen);
            Assert.Equal(4, ConnectMenu.instance.Loadout.Count);
        }
        // This second session starts from Level 6 and a preset of six tags. The loadout then holds
        // 9 entries, yet adding ACR is refused with a cap of 6 and the count stays 9.
        using (Session s = InMain(AccountTests.Device(() => { PlayerPrefs.SetInt("Level", 6); PlayerPrefs.SetString("weaponPreset", "[WEP0][WEP1][WEP2][WEP3][WEP4][WEP5]"); })))
        {
            s.Run("click Canvas/Lobby/Menu/Loadout", "click Canvas/Lobby/Loadout/ACR");
            Assert.Contains("Feedback/Popup/Text: You cannot equip more than 6 weapons", s.Screen);
            Assert.Equal(9, ConnectMenu.instance.Loadout.Count);
        }
    }

    [Fact]
    public void ACreatedRoomHoldsItsPropertiesAndLoadsItsMap()
    {
        using (Session s = InMain())
        {
            // The chain picks DM, raises its kill target once, steps the round time once through
            // the controller, types a password and creates the room.
            s.Run("click Canvas/Lobby/Menu/Create", "click Canvas/Lobby/Create/Modes/DM", "click Canvas/Lobby/Create/DmKilNumber/Next",
                "call Canvas/Lobby/Create/RoundTime IntegerSettingController.Next", "type Canvas/Lobby/Create/Password secret",
                "click Canvas/Lobby/Create/CreateRoom");
            Room room = PhotonNetwork.room;
            // The room name is newRoomName followed by the mode, and the player cap keeps its
            // default of 8.
            Assert.Equal(ConnectMenu.instance.newRoomName + ": DM", room.name);
            Assert.Equal(8, room.maxPlayers);
            Hashtable p = room.CustomProperties;
            // The properties are read in key order. One DM Next gives MaxKills 20, and one
            // RoundTime Next gives 5. ObjectsToSpawn and MaxAiPerPlayer stay 0 for this room.
            Assert.Equal(new object[] { "Empire", 5, "DM", "secret", 1, 0, 0, 20 },
                new[] { "MapName", "RoundDuration", "GameMode", "Password", "Version", "ObjectsToSpawn", "MaxAiPerPlayer", "MaxKills" }.Select(k => p[k]).ToArray());
            // LOADING shows at once, and about a second later the Empire scene is active with the
            // player counted as in game.
            Assert.Contains("Feedback/Popup/Text: LOADING", s.Screen);
            s.Run("wait 1.1");
            Assert.Equal("Empire", Engine.ActiveSceneName);
            Assert.True(Settings.instance.IsInGame);
        }
    }

    [Fact]
    public void CreateRoomRefusesANameInUseAndAnEmptyLoadout()
    {
        using (Session s = InMain())
        {
            // The second click reuses the name of the room the first click made, so it is refused.
            s.Run("click Canvas/Lobby/Menu/Create", "click Canvas/Lobby/Create/CreateRoom", "click Canvas/Lobby/Create/CreateRoom");
            Assert.Contains("Feedback/Popup/Text: Room name in use please choose another :(", s.Screen);
            // Clearing the list directly empties the loadout without going through the Loadout
            // screen.
            ConnectMenu.instance.Loadout.Clear();
            s.Run("click Canvas/Lobby/Create/CreateRoom");
            Assert.Contains("Feedback/Popup/Text: Select at least one weapon on your loadout before creating a match!", s.Screen);
            // Only the first room exists, so neither refused attempt made another.
            Assert.Single(PhotonNetwork.GetRoomList());
        }
    }

    [Fact]
    public void SurvivalSwapsTheLoadoutForTheMatchAndTheMenuRestoresIt()
    {
        using (Session s = InMain(AccountTests.Device(() => PlayerPrefs.SetString("weaponPreset", "[WEP3][WEP4]"))))
        {
            s.Run("click Canvas/Lobby/Menu/Create", "click Canvas/Lobby/Create/Modes/Survival", "click Canvas/Lobby/Create/CreateRoom");
            // Right after CreateRoom, the loadout is the four weapons asserted here, not the five
            // built from the seeded preset.
            Assert.Equal(new[] { "Knife", "Grenade", "Pistol", "AK47" }, Loadout());
            s.Run("wait 1.1");
            Assert.Equal("Empire", Engine.ActiveSceneName);
            // Escape and the menu's Disconnect bring the game back to Main, where the loadout from
            // the saved preset is in place again.
            s.Run("key Escape", "click Canvas/Menu/Disconnect", "wait 0.1");
            Assert.Equal("Main", Engine.ActiveSceneName);
            Assert.Equal(new[] { "Knife", "Grenade", "Pistol", "AK47", "Shotgun" }, Loadout());
        }
    }

    [Fact]
    public void EachLobbyScreenShowsAlone()
    {
        using (Session s = InMain())
        {
            // Each pair is a menu button and the screen it must open. After each click exactly
            // that screen, and none of the other seven, is active.
            var screens = new[] { ("Loadout", "Loadout"), ("Create", "Create"), ("Find", "Find"), ("Players", "Players"), ("Settings", "Settings"), ("HowToPlay", "HowToPlay"), ("Credits", "Credits"), ("Region", "Region") };
            foreach (var (button, screen) in screens)
            {
                s.Run("click Canvas/Lobby/Menu/" + button);
                Assert.Equal(new[] { screen }, screens.Select(x => x.Item2).Where(x => Session.Active("Canvas/Lobby/" + x)).ToArray());
            }
            s.Run("click Canvas/Lobby/Menu/Create");
            // Create shows allMaps[0], named Empire, and uses the very same preview texture
            // object.
            Assert.Equal("Empire", Session.Find<Text>("Canvas/Lobby/Create/MapName").text);
            Assert.Same(ConnectMenu.instance.allMaps[0].mapPreview, Session.Find<RawImage>("Canvas/Lobby/Create/MapPreview").texture);
            s.Run("click Canvas/Lobby/Menu/Players");
            // A guest's Players screen shows the prompt to log in for ranking.
            Assert.Contains("Canvas/Lobby/Players/Guest/Text: Log in with an account to be ranked.", s.Screen);
            s.Run("click Canvas/Lobby/Menu/Settings", "click Canvas/Lobby/Settings/NextQuality");
            Assert.Contains("Canvas/Lobby/Settings/Quality: Very High", s.Screen);
            // One step up from the lobby's starting quality gives Very High, saved as 4.
            Assert.Equal(4, PlayerPrefs.GetInt("quality"));
            // The slide is finished with a leave before the setting and PlayerPrefs are both read.
            s.Run("slide Canvas/Lobby/Settings/Sensitivity 5", "leave Canvas/Lobby/Settings/Sensitivity");
            Assert.Equal(5f, Settings.instance.Sensitivity);
            Assert.Equal(5f, PlayerPrefs.GetFloat("sensitivity"));
        }
    }

    [Fact]
    public void FindListsTheOpenRoomsAndRefreshes()
    {
        using (Session s = InMain())
        {
            s.Run("click Canvas/Lobby/Menu/Find");
            // No rows are listed when Find first opens.
            Assert.Equal(0, Session.Find<Transform>("Canvas/Lobby/Find/Matches").childCount);
            s.Run("type Canvas/Lobby/Create/Password pw");
            // The password is typed into the Create screen's field while Find is showing. The room
            // is then made by calling CreateRoom directly.
            ConnectMenu.instance.CreateRoom();
            s.Run("wait 0.1");
            // The list does not change by itself; only Refresh adds the row.
            Assert.Equal(0, Session.Find<Transform>("Canvas/Lobby/Find/Matches").childCount);
            s.Run("click Canvas/Lobby/Find/Refresh");
            // A row reads the name, mode, map, players out of the cap and a password marker, and
            // the open-room counter rises to 1.
            Assert.Contains("Canvas/Lobby/Find/Matches/Row(Clone): " + ConnectMenu.instance.newRoomName + ": TDM - Empire - 1/8 - password", s.Screen);
            Assert.Contains("Canvas/Lobby/Stats/OpenRooms: <color=yellow>1</color> Open Rooms", s.Screen);
        }
    }
}
