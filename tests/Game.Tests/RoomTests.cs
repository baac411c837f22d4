// Issue 8's jobs: the multiplayer match in the room stand-in, from the host start through the
// lobby's create room.
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RoomTests
{
    /// <summary>Goes to the lobby as a guest and creates a room of the mode with the lobby's Create button.</summary>
    internal static Session Room(string mode, Action<ConnectMenu> setup = null)
    {
        Session s = LobbyTests.InMain();
        s.Run("click Canvas/Lobby/Menu/Create", "click Canvas/Lobby/Create/Modes/" + mode);
        // A value away from where the lobby's steppers start, or below what they offer.
        if (setup != null) setup(ConnectMenu.instance);
        // The 1.1 second wait comes before the scene check, which expects the room to open on the
        // first of MultiplayerMaps.Names whatever the mode.
        s.Run("click Canvas/Lobby/Create/CreateRoom", "wait 1.1");
        Assert.Equal(MultiplayerMaps.Names[0], Engine.ActiveSceneName);
        return s;
    }

    /// <summary>A blast: remote, as another player's grenade, or the local player's own.</summary>
    internal static void Blast(Vector3 at, bool remote)
    {
        // The flag is set on the loaded prefab and not on the clone, so the instance made below
        // starts with it. Every call sets it again, so one call's value never leaks into the next.
        GameObject prefab = Resources.Load<GameObject>("Explosion");
        prefab.GetComponent<ExplosionDamage>().isRemote = remote;
        UnityEngine.Object.Instantiate(prefab, at, Quaternion.identity);
    }

    /// <summary>What a remote player's client sends when the local player killed him.</summary>
    static void KilledByMe(string victimTeam)
    {
        // The RPC goes to every client, the local one included, with the victim's team and the
        // local player as the killer. The kill then reaches the local scoring the same way a real
        // remote death would.
        RoomMultiplayerMenu.instance.photonView.RPC("PlayerKilled", PhotonTargets.All, victimTeam, PhotonNetwork.player);
    }

    /// <summary>Turns to the enemy and shoots until it is dead.</summary>
    static void ShootDead(Session s, GameObject enemy)
    {
        // Each round aims at the enemy, fires once and waits 0.3 seconds, for at most 20 rounds or
        // about 6 seconds. The loop ends early once the enemy is destroyed, because a destroyed
        // GameObject counts as false.
        for (int i = 0; i < 20 && enemy; i++) s.Run("look " + Engine.PathOf(enemy), "key Mouse0", "wait 0.3");
    }

    /// <summary>Shoots the first zombie dead; false when there is none.</summary>
    static bool ShootAZombie(Session s)
    {
        // Only the first zombie that Find returns is shot. The Survival tests call this again for
        // each kill they need.
        GameObject zombie = GameObject.Find("MultiplayerZombie(Clone)");
        if (!zombie) return false;
        ShootDead(s, zombie);
        return true;
    }

    /// <summary>
    /// Reads the team from the local player's Photon custom properties, so it shows what the room
    /// has stored and not what the player's components say.
    /// </summary>
    static string Team { get { return (string)PhotonNetwork.player.CustomProperties["TeamName"]; } }

    [Fact]
    public void JoinSpawnsInTeam1AndChangeTeamMovesToTeam2()
    {
        using (Session s = Room("TDM"))
        {
            GameObject first = RoomMultiplayerMenu.instance.Player;
            // Both the stored team and the spawned player's playerTeam must say Team 1. Team 1
            // spawns at negative x and Team 2 at positive x, which is how the positions are told
            // apart.
            Assert.Equal("Team 1", Team);
            Assert.Equal("Team 1", first.GetComponent<PlayerNetworkController>().playerTeam);
            Assert.True(first.transform.position.x < 0);
            s.Run("key Escape", "click Canvas/Menu/ChangeTeam");
            GameObject second = RoomMultiplayerMenu.instance.Player;
            // Changing team destroys the old player object and spawns a new one, so the first
            // reference must now be null.
            Assert.True(first == null && second != null);
            Assert.Equal("Team 2", Team);
            Assert.True(second.transform.position.x > 0);
            // After the move the counts are 0 in Team 1 and 1 in Team 2, with the local player
            // counted only once.
            Assert.Equal(new[] { 0, 1 }, new[] { RoomMultiplayerMenu.instance.team1Count, RoomMultiplayerMenu.instance.team2Count });
        }
    }

    [Fact]
    public void ADeadPlayerJoinsTheTeamHeClicksUnlessItUnbalancesTheTeams()
    {
        using (Session s = Room("TDM"))
        {
            // A remote blast at the player's own position kills him. Tab then opens the board he
            // uses to pick a team.
            Blast(RoomMultiplayerMenu.instance.Player.transform.position, true);
            s.Run("wait 0.1", "key Tab");
            Assert.Null(RoomMultiplayerMenu.instance.Player);
            // Two players in team 2 already: joining it would make 3 against 0.
            RoomMultiplayerMenu.instance.team2Count = 2;
            // With team2Count forced to 2, the JoinB click must spawn nobody. The JoinA click
            // after it must spawn the player in Team 1 and close the scoreboard.
            s.Run("click Canvas/Scores/JoinB");
            Assert.Null(RoomMultiplayerMenu.instance.Player);
            s.Run("click Canvas/Scores/JoinA");
            Assert.NotNull(RoomMultiplayerMenu.instance.Player);
            Assert.Equal("Team 1", Team);
            Assert.Contains("Canvas/Hud/Popup/Text: You joined Team 1", s.Screen);
            Assert.False(Session.Find<Transform>("Canvas/Scores").gameObject.activeSelf);
        }
    }

    [Fact]
    public void TabShowsTheScoreboardWithTheLocalPlayersRow()
    {
        using (Session s = Room("TDM"))
        {
            // Tab opens the board and pauses the game. The second Tab closes it and destroys the
            // rows, so no Row(Clone) is left on the screen.
            s.Run("key Tab");
            string screen = s.Screen;
            string name = PhotonNetwork.player.NickName;
            // A single player gives Team 1 a count of 1 and one row of fresh stats: level 1, no
            // kills or deaths, and a ping of 0.
            Assert.Contains("Canvas/Scores/TeamA: Team 1: 1", screen);
            Assert.Contains("Canvas/Scores/TeamAList/Row(Clone)/Name: " + name, screen);
            Assert.Contains("Canvas/Scores/TeamAList/Row(Clone)/Level: 1", screen);
            Assert.Contains("Canvas/Scores/TeamAList/Row(Clone)/Kills: 0", screen);
            Assert.Contains("Canvas/Scores/TeamAList/Row(Clone)/Deaths: 0", screen);
            Assert.Contains("Canvas/Scores/TeamAList/Row(Clone)/Ping: 0", screen);
            Assert.True(RoomMultiplayerMenu.instance.isPaused);
            s.Run("key Tab");
            Assert.False(Session.Find<Transform>("Canvas/Scores").gameObject.activeSelf);
            Assert.DoesNotContain("Row(Clone)", s.Screen);
        }
    }

    [Fact]
    public void DeathMatchBoardListsThePlayer()
    {
        using (Session s = Room("DM"))
        {
            s.Run("key Tab");
            // Deathmatch uses its own board, ScoresDM, with one list in place of the two team
            // lists.
            Assert.Contains("Canvas/ScoresDM/List/Row(Clone)/Name: " + PhotonNetwork.player.NickName, s.Screen);
        }
    }

    [Fact]
    public void PauseMenuSettingsAndResume()
    {
        using (Session s = Room("TDM"))
        {
            s.Run("key Escape");
            Assert.True(RoomMultiplayerMenu.instance.isPaused);
            Assert.Contains("Canvas/Menu/Resume/Label: Resume", s.Screen);
            // One NextQuality click must show Very High. Back from Settings ends the pause, and
            // the TDM clock still reads 01:00.
            s.Run("click Canvas/Menu/Settings", "click Canvas/Settings/NextQuality");
            Assert.Contains("Canvas/Settings/Quality: Very High", s.Screen);
            s.Run("click Canvas/Settings/Back");
            Assert.False(RoomMultiplayerMenu.instance.isPaused);
            Assert.False(Session.Find<Transform>("Canvas/Settings").gameObject.activeSelf);
            Assert.Contains("Canvas/TimeAndScoresTDM/Time: 01:00", s.Screen);
            // Resume is the other way out of the pause menu. Here it only has to hide the menu.
            s.Run("key Escape", "click Canvas/Menu/Resume");
            Assert.False(Session.Find<Transform>("Canvas/Menu").gameObject.activeSelf);
        }
    }

    [Fact]
    public void ChatSendsTheLineInTheTeamColourEscapedAndRollsOffTheOldest()
    {
        using (Session s = Room("TDM"))
        {
            string name = PhotonNetwork.player.NickName;
            s.Run("key Return");
            // Return first focuses the input. A second Return sends the line and hides the input.
            Assert.True(Session.Find<InputField>("Canvas/Chat/Input").isFocused);
            s.Run("type Canvas/Chat/Input hi <b>all</b>", "key Return", "wait 0.1");
            Assert.False(Session.Find<Transform>("Canvas/Chat/Input").gameObject.activeSelf);
            // The name is drawn in #3366FF, Team 1's colour, and the text in white. A zero-width
            // space after each '<' of the typed tags keeps them from being read as rich text.
            Assert.Contains("Canvas/Chat/Content/Line(Clone): <color=#3366FF>  " + name + ": </color><color=white> hi <\u200Bb>all<\u200B/b></color>", s.Screen);
            // Five more lines make six sent in all. The content keeps 5, so the first line, with
            // its escaped tags, has rolled off and line6 is shown.
            for (int i = 2; i <= 6; i++) s.Run("key Return", "type Canvas/Chat/Input line" + i, "key Return", "wait 0.1");
            Transform content = Session.Find<Transform>("Canvas/Chat/Content");
            Assert.Equal(5, content.childCount);
            Assert.DoesNotContain("hi <", s.Screen);
            Assert.Contains("line6", s.Screen);
        }
    }

    [Fact]
    public void TeamMatchEndsAtTheKillLimitWithTheResultAndRestarts()
    {
        // The kill limit is 2, so two deaths of the local Team 1 player give Team 2 the match.
        using (Session s = Room("TDM", m => m.maxKills = 2))
        {
            Blast(RoomMultiplayerMenu.instance.Player.transform.position, true);
            s.Run("wait 0.1");
            // Each remote kill adds 1 to team2Score and to the player's Deaths, and a 5 second
            // respawn countdown follows.
            Assert.Contains("Canvas/Hud/Death: You died / Respawning in 5", s.Screen);
            Assert.Equal(1, RoomMultiplayerMenu.instance.team2Score);
            Assert.Equal(1, PhotonNetwork.player.CustomProperties["Deaths"]);
            // 5.1 seconds is just past the countdown. The player is back and the round, at 1 to 0,
            // is still running.
            s.Run("wait 5.1");
            Assert.NotNull(RoomMultiplayerMenu.instance.Player);
            Assert.False(RoomMultiplayerMenu.instance.roundEnded);
            Blast(RoomMultiplayerMenu.instance.Player.transform.position, true);
            s.Run("wait 0.1");
            // The second death brings team2Score to 2, which ends the round with a loss, shows the
            // LoseMatch panel and records one lost game on the account.
            Assert.True(RoomMultiplayerMenu.instance.roundEnded);
            Assert.Contains("Canvas/WinScreen/WinText: Your Team Lost", s.Screen);
            Assert.True(Session.Find<Transform>("Canvas/WinScreen/LoseMatch").gameObject.activeSelf);
            Assert.Contains("Canvas/WinScreen/RestartTimer/Text: Restarting in 10", s.Screen);
            Assert.Equal(1, Authentication.instance.MyAccount.gameLost);
            // Five seconds into the 10 second restart timer the player is already gone. After 5.1
            // more seconds a new round begins with the scores, Deaths and the 01:00 clock reset.
            s.Run("wait 5");
            Assert.Null(RoomMultiplayerMenu.instance.Player);
            s.Run("wait 5.1");
            Assert.False(RoomMultiplayerMenu.instance.roundEnded);
            Assert.NotNull(RoomMultiplayerMenu.instance.Player);
            Assert.Equal(0, RoomMultiplayerMenu.instance.team2Score);
            Assert.Equal(0, PhotonNetwork.player.CustomProperties["Deaths"]);
            Assert.Contains("Canvas/TimeAndScoresTDM/Time: 01:00", s.Screen);
        }
    }

    [Fact]
    public void TeamMatchWithEqualScoresIsADrawWhenTheTimeIsUp()
    {
        using (Session s = Room("TDM"))
        {
            // A round lasts 60 seconds: the clock starts at 01:00 and shows 00:30 after 30
            // seconds. When it runs out at 0 to 0, the result is a draw.
            s.Run("wait 30");
            Assert.Contains("Canvas/TimeAndScoresTDM/Time: 00:30", s.Screen);
            s.Run("wait 30");
            Assert.Contains("Canvas/WinScreen/WinText: Draw!", s.Screen);
            Assert.True(Session.Find<Transform>("Canvas/WinScreen/DrawMatch").gameObject.activeSelf);
        }
    }

    [Fact]
    public void DeathMatchShowsTheLeadingPlayerAsTheWinner()
    {
        using (Session s = Room("DM"))
        {
            string name = PhotonNetwork.player.NickName;
            // The only player in a deathmatch is the best player from the start. When the 60
            // seconds run out he wins, and the account counts one won game.
            Assert.Contains("Canvas/TimeAndScoresDM/BestPlayer: " + name, s.Screen);
            s.Run("wait 60");
            Assert.Contains("Canvas/WinScreen/WinText: " + name + " won!", s.Screen);
            Assert.True(Session.Find<Transform>("Canvas/WinScreen/WinMatch").gameObject.activeSelf);
            Assert.Equal(1, Authentication.instance.MyAccount.gameWin);
        }
    }

    [Fact]
    public void FindObjectCountsThePickupsAndTheLastOneWins()
    {
        using (Session s = Room("FindObject"))
        {
            // The mode starts with 5 objects to find.
            Assert.Contains("Canvas/Hud/ObjectsRemaining: Objects remaining: 5", s.Screen);
            // The loop walks a copy of the list, so picking objects up cannot disturb it.
            foreach (GameObject o in RoomMultiplayerMenu.instance.activeCollectibleObjects.ToArray())
            {
                // The player is put 3 units behind each object along z and half a unit below it.
                // The 2.1 second wait comes before the look and the check for the pickup prompt.
                RoomMultiplayerMenu.instance.Player.transform.position = o.transform.position + new Vector3(0, -0.5f, -3);
                s.Run("wait 2.1", "look " + Engine.PathOf(o));
                Assert.Contains("Canvas/Interact/Text: Press E to pickup", s.Screen);
                s.Run("key E");
            }
            // The fifth pickup brings the count to 0, ends the round and makes the local player
            // the winner.
            Assert.Contains("Feedback/Popup/Text: You pickedup collectible object 5/5", s.Screen);
            Assert.Contains("Canvas/Hud/ObjectsRemaining: Objects remaining: 0", s.Screen);
            Assert.Contains("Canvas/WinScreen/WinText: " + PhotonNetwork.player.NickName + " found all the objects!", s.Screen);
            Assert.True(Session.Find<Transform>("Canvas/WinScreen/WinMatch").gameObject.activeSelf);
            Assert.True(RoomMultiplayerMenu.instance.roundEnded);
        }
    }

    [Fact]
    public void GunGameAndFindObjectHaveNoShops()
    {
        // Each mode gets its own room. The AmmoShop must be inactive in GunGame and FindObject,
        // while TDM shows the AmmoShop but not the GunShop.
        foreach (string mode in new[] { "GunGame", "FindObject" })
            using (Session s = Room(mode))
            {
                Assert.False(Session.Find<Transform>("AmmoShop").gameObject.activeSelf);
            }
        using (Session s = Room("TDM"))
        {
            Assert.True(Session.Find<Transform>("AmmoShop").gameObject.activeSelf);
            Assert.False(Session.Find<Transform>("GunShop").gameObject.activeSelf);
        }
    }

    [Fact]
    public void ExplosionsHurtByTheModesRules()
    {
        using (Session s = Room("TDM"))
        {
            // The blast goes off 3 units to the side and 1 up. In TDM the player's own blast
            // (remote false) leaves him at 100, while the same blast from another player hurts
            // without killing.
            Vector3 at = RoomMultiplayerMenu.instance.Player.transform.position + new Vector3(3, 1, 0);
            Blast(at, false);
            s.Run("wait 0.1");
            Assert.Equal(100, RoomMultiplayerMenu.instance.Player.GetComponent<PlayerDamage>().currentHp);
            Blast(at, true);
            s.Run("wait 0.1");
            int hp = RoomMultiplayerMenu.instance.Player.GetComponent<PlayerDamage>().currentHp;
            Assert.InRange(hp, 1, 99);
            // The HUD shows the same hp the PlayerDamage component holds.
            Assert.Contains("Canvas/Hud/Hp: :" + hp, s.Screen);
        }
        using (Session s = Room("DM"))
        {
            // In DM the player's own grenade hurts him too, through his hit box.
            Blast(RoomMultiplayerMenu.instance.Player.transform.position + new Vector3(3, 1, 0), false);
            // In DM the same local blast lowers the player's hp but does not kill him.
            s.Run("wait 0.1");
            Assert.InRange(RoomMultiplayerMenu.instance.Player.GetComponent<PlayerDamage>().currentHp, 1, 99);
        }
        using (Session s = Room("Survival"))
        {
            // In Survival even a remote blast at the player's own position does no damage.
            Blast(RoomMultiplayerMenu.instance.Player.transform.position, true);
            s.Run("wait 0.1");
            Assert.Equal(100, RoomMultiplayerMenu.instance.Player.GetComponent<PlayerDamage>().currentHp);
        }
    }

    [Fact]
    public void AThrownGrenadeExplodesWhereThePlayerLooks()
    {
        using (Session s = Room("DM"))
        {
            // A post a few metres away, to the side of the way the spawn faces.
            Transform player = RoomMultiplayerMenu.instance.Player.transform;
            GameObject post = new GameObject("Post");
            // The post stands 4 units to the right, 3 ahead and 1 up, so it is 5 units away on the
            // ground plane. The box is 1 by 2 by 1, which gives the grenade something to hit.
            post.transform.position = player.position + player.right * 4 + player.forward * 3 + Vector3.up;
            post.AddComponent<BoxCollider>().size = new Vector3(1, 2, 1);
            // G throws the grenade at what the player looks at. The 2.5 second wait lets it burst
            // before the Explosion clone is looked up.
            s.Run("look Post", "key G", "wait 2.5");
            Vector3 blast = Engine.FindPath("Explosion(Clone)").transform.position;
            // Height is dropped from both points, so only the ground distance between the blast
            // and the post's centre is checked, and it must fall between 0.4 and 1.5.
            Assert.InRange(Vector3.Distance(new Vector3(blast.x, 0, blast.z), new Vector3(post.transform.position.x, 0, post.transform.position.z)), 0.4f, 1.5f);
        }
    }

    [Fact]
    public void KillingAnEnemyPlayerRaisesTheKillsAndTheTeamScore()
    {
        using (Session s = Room("TDM"))
        {
            // The victim is on Team 2, the enemy of the local Team 1 player. The kill raises the
            // player's Kills, the account's kills and TeamAScore, and the first kill of the round
            // shows First Blood.
            KilledByMe("Team 2");
            s.Run("wait 0.1");
            Assert.Equal(1, PhotonNetwork.player.CustomProperties["Kills"]);
            Assert.Equal(1, Authentication.instance.MyAccount.kills);
            Assert.Contains("Canvas/TimeAndScoresTDM/TeamAScore: 1", s.Screen);
            Assert.Contains("Canvas/Hud/Popup/Text: First Blood!", s.Screen);
        }
    }

    [Fact]
    public void DeathMatchEndsWhenTheLeaderReachesTheKillLimit()
    {
        // With a limit of 3, two kills only show Double Kill, and the third ends the match as a
        // win. The victim team is the local player's own, and the kill still counts in DM.
        using (Session s = Room("DM", m => m.maxKills = 3))
        {
            KilledByMe("Team 1");
            KilledByMe("Team 1");
            s.Run("wait 0.1");
            Assert.False(RoomMultiplayerMenu.instance.roundEnded);
            Assert.Contains("Canvas/Hud/Popup/Text: Double Kill!", s.Screen);
            KilledByMe("Team 1");
            s.Run("wait 0.1");
            Assert.Contains("Canvas/WinScreen/WinText: " + PhotonNetwork.player.NickName + " won!", s.Screen);
        }
    }

    [Fact]
    public void GunGameShowsTheRankUpTextOnAKill()
    {
        using (Session s = Room("GunGame"))
        {
            // One kill shows the rank-up text and sets the account's level to 1. The text is gone
            // after 2 seconds.
            KilledByMe("Team 1");
            s.Run("wait 0.1");
            Assert.Contains("Canvas/Hud/RankUp: Rank up!", s.Screen);
            Assert.Equal(1, Authentication.instance.MyAccount.level);
            s.Run("wait 2");
            Assert.DoesNotContain("Rank up!", s.Screen);
        }
    }

    [Fact]
    public void YouVsBotsSoldiersHuntAndShootThePlayerAndKillingOneRaisesTeam1()
    {
        // maxAi is set before the room exists, so the room fills with exactly 2 bots.
        using (Session s = Room("YouVsBots", m => m.maxAi = 2))
        {
            // With 95 experience, the kill's 20 moves the account past level 1, as the level
            // checks below show.
            Authentication.instance.MyAccount.experience = 95;
            s.Run("wait 0.5");
            Assert.Equal(2, RoomMultiplayerMenu.instance.bots.Count);
            GameObject bot = RoomMultiplayerMenu.instance.bots[0];
            Vector3 player = RoomMultiplayerMenu.instance.Player.transform.position;
            float before = Vector3.Distance(bot.transform.position, player);
            s.Run("wait 1");
            // Within one second the bot must be more than 2 units closer, which shows that it
            // moves toward the player.
            Assert.True(Vector3.Distance(bot.transform.position, player) < before - 2);
            // The Survival shop test shows the points start at 1000, since buying for $200 leaves
            // 800. The 1168 below is that 1000 plus the 168 for two wounds and a kill.
            ShootDead(s, bot);
            Assert.True(bot == null);
            Assert.Equal(1, PhotonNetwork.room.CustomProperties["Team1Score"]);
            Assert.Equal(1, PhotonNetwork.player.CustomProperties["Kills"]);
            // Two wounds of 34 and the kill's 100.
            Assert.Contains("Canvas/Hud/UpgradePoints: +$ 1168", s.Screen);
            // 95 + 20 experience passes the 100 of level 1.
            Assert.Equal(2, Authentication.instance.MyAccount.level);
            // The new level is also written to the player's Photon properties under the lowercase
            // key level.
            Assert.Equal(2, PhotonNetwork.player.CustomProperties["level"]);
            s.Run("wait 0.1");
            // Within 0.1 seconds the dead bot is replaced, so the count is back to 2.
            Assert.Equal(2, RoomMultiplayerMenu.instance.bots.Count);
            // In reach, the soldiers shoot the player.
            s.Run("wait 12");
            // In 12 seconds the bots can bring the player's hp down to anywhere from 1 to 90.
            Assert.InRange(RoomMultiplayerMenu.instance.Player.GetComponent<PlayerDamage>().currentHp, 1, 90);
        }
    }

    [Fact]
    public void AShotgunShellAtABotsHeadKillsItOnce()
    {
        // The added GameWeapons[4] is the Shotgun, which Alpha3 selects after the 0.5 second wait.
        // The 0.6 second wait lets the switch finish before the check.
        using (Session s = Room("YouVsBots", m => { m.maxAi = 1; m.Loadout.Add(GameResources.instance.GameWeapons[4]); }))
        {
            s.Run("wait 0.5", "key Alpha3", "wait 0.6");
            Assert.Equal("Shotgun", WeaponManager.instance.SelectedWeapon.weaponName);
            GameObject bot = RoomMultiplayerMenu.instance.bots[0];
            Transform player = RoomMultiplayerMenu.instance.Player.transform;
            // Warp puts the bot 2.5 units straight ahead of the player.
            bot.GetComponent<UnityEngine.AI.NavMeshAgent>().Warp(player.position + player.forward * 2.5f);
            // So near, every pellet meets the head; the first takes the bot's 100 to exactly 0.
            s.Run("look " + Engine.PathOf(bot) + "/Head", "key Mouse0", "wait 0.1");
            // The shell holds many pellets, yet Kills and Team1Score are each 1, so the bot is
            // counted dead only once.
            Assert.True(bot == null);
            Assert.Equal(1, PhotonNetwork.player.CustomProperties["Kills"]);
            Assert.Equal(1, PhotonNetwork.room.CustomProperties["Team1Score"]);
        }
    }

    [Fact]
    public void ReInitRebuildsEveryGunOfTheLoadoutWithTheAutoFireSetting()
    {
        using (Session s = Room("TDM", m => m.Loadout.Add(GameResources.instance.GameWeapons[4])))
        {
            WeaponManager wm = WeaponManager.instance;
            // ReInit is called by path on the WeaponManager's object. After 0.6 seconds the
            // loadout is rebuilt in order, with the added Shotgun fifth and the Pistol selected
            // and active.
            s.Run("call " + Engine.PathOf(wm.gameObject) + " WeaponManager.ReInit", "wait 0.6");
            Assert.Equal(new[] { "Knife", "Grenade", "Pistol", "AK47", "Shotgun" }, wm.allWeapons.ConvertAll(w => w.weaponName));
            Assert.Equal("Pistol", wm.SelectedWeapon.weaponName);
            Assert.True(wm.SelectedWeapon.gameObject.activeSelf);
            // Every rebuilt gun starts with autoFire on. O turns it off on all of them at once.
            Assert.All(wm.allWeapons, w => Assert.True(w.autoFire));
            s.Run("key O");
            Assert.All(wm.allWeapons, w => Assert.False(w.autoFire));
        }
    }

    [Fact]
    public void DisconnectLeavesTheRoomForMain()
    {
        using (Session s = Room("TDM"))
        {
            // Disconnect leaves the Photon room and loads Main.
            s.Run("key Escape", "click Canvas/Menu/Disconnect", "wait 0.1");
            Assert.Equal("Main", Engine.ActiveSceneName);
            Assert.Null(PhotonNetwork.room);
            // The next room keeps the lobby's player count.
            ConnectMenu.instance.CreateRoom();
            Assert.Equal(8, PhotonNetwork.GetRoomList()[0].maxPlayers);
        }
    }

    [Fact]
    public void SurvivalCountsDownToAWaveOfZombiesThatHuntAndPayWhenKilled()
    {
        using (Session s = Room("Survival"))
        {
            // 95 experience plus the first zombie kill raises the account to level 2.
            Authentication.instance.MyAccount.experience = 95;
            string screen = s.Screen;
            // Before the first wave there is a 10 second countdown, and the game has 2 waves. The
            // 11 second wait passes the countdown, and wave 1 brings 2 zombies.
            Assert.Contains("Canvas/Wave/Countdown: The next wave begins in 10 seconds.", screen);
            Assert.Contains("Canvas/Wave/Wave: Wave#: 1/2", screen);
            s.Run("wait 11");
            screen = s.Screen;
            Assert.Contains("Canvas/Wave/Message: Wave 1: they are coming!", screen);
            Assert.Contains("Canvas/Wave/AiRemaining: Ai remaining: 2", screen);
            GameObject zombie = GameObject.Find("MultiplayerZombie(Clone)");
            Vector3 player = RoomMultiplayerMenu.instance.Player.transform.position;
            float before = Vector3.Distance(zombie.transform.position, player);
            s.Run("wait 1");
            Assert.True(Vector3.Distance(zombie.transform.position, player) < before - 2);
            // The zombie's texture index is read before the kill, because shooting destroys it.
            // The ragdoll's body texture must then be named body followed by that index.
            int look = zombie.GetComponent<randomTexture>().activeTexture;
            Assert.True(ShootAZombie(s));
            // The ragdoll wears the zombie's look.
            Assert.Equal("body" + look, GameObject.Find("ZombieRagdoll(Clone)").GetComponent<ZombieRagdollTexturizer>().bodyMesh.material.mainTexture.name);
            screen = s.Screen;
            // Two wounds of 34 and the kill's 100.
            Assert.Contains("Canvas/Hud/UpgradePoints: +$ 1168", screen);
            // The first kill sets the kill count to 1, shows First Blood and raises the rank. The
            // second kill shows Double Kill and leaves the account at 20 experience.
            Assert.Contains("Canvas/Wave/Kills: Kills: 1", screen);
            Assert.Contains("Canvas/Hud/Popup/Text: First Blood!", screen);
            Assert.Contains("Canvas/Hud/RankUp: Rank up!", screen);
            Assert.Equal(2, Authentication.instance.MyAccount.level);
            Assert.True(ShootAZombie(s));
            Assert.Contains("Canvas/Hud/Popup/Text: Double Kill!", s.Screen);
            Assert.Equal(20, Authentication.instance.MyAccount.experience);
        }
    }

    [Fact]
    public void SurvivalIsWonAfterTheLastWave()
    {
        using (Session s = Room("Survival"))
        {
            s.Run("wait 11");
            // Each of up to 40 rounds shoots a zombie if one is present, or else waits a second
            // for the next one. The loop stops as soon as the round ends.
            for (int i = 0; i < 40 && !RoomMultiplayerMenu.instance.roundEnded; i++)
                if (!ShootAZombie(s)) s.Run("wait 1");
            Assert.Contains("Canvas/WinScreen/WinText: Your Team Won!", s.Screen);
            Assert.True(Session.Find<Transform>("Canvas/WinScreen/WinMatch").gameObject.activeSelf);
            // Winning takes 5 kills across the two waves. The wave music must play exactly twice,
            // once per wave.
            Assert.Equal(5, PhotonNetwork.player.CustomProperties["Kills"]);
            // Each wave's music starts once.
            Assert.Equal(new[] { "wave", "wave" }, MultiplayerWaveManager.instance.GetComponent<AudioSource>().Played);
        }
    }

    [Fact]
    public void SurvivalIsLostWhenEveryPlayerIsDead()
    {
        using (Session s = Room("Survival"))
        {
            // After 28 seconds the zombies have hurt the player but he is still alive. The loop
            // then waits up to 30 seconds for the player to be destroyed.
            s.Run("wait 28");
            Assert.InRange(RoomMultiplayerMenu.instance.Player.GetComponent<PlayerDamage>().currentHp, 1, 99);
            for (int i = 0; i < 30 && RoomMultiplayerMenu.instance.Player; i++) s.Run("wait 1");
            Assert.True(RoomMultiplayerMenu.instance.roundEnded);
            Assert.True(Session.Find<Transform>("Canvas/WinScreen/LoseMatch").gameObject.activeSelf);
            Assert.Contains("Canvas/Hud/Death: You died", s.Screen);
            Assert.Contains("Canvas/WinScreen/WinText: Your Team Lost", s.Screen);
            // With the only player dead the round is lost and no one is left in the spectator
            // list.
            Assert.Empty(WaveHumanSpectatorManager.instance.players);
        }
    }

    [Fact]
    public void ShopsInTheRoomSpendTheUpgradePoints()
    {
        using (Session s = Room("Survival"))
        {
            // Level 4 is below the rank 6 the ACR needs. The hp of 50 gives the Health purchase
            // something to restore.
            Authentication.instance.MyAccount.level = 4;
            GameObject player = RoomMultiplayerMenu.instance.Player;
            player.GetComponent<PlayerDamage>().currentHp = 50;
            // This position puts the player in reach of the AmmoShop. The later position (-27, 0,
            // 8) does the same for the GunShop.
            player.transform.position = new Vector3(-27, 0, -8);
            s.Run("look AmmoShop");
            Assert.Contains("Canvas/Interact/Text: Press E to buy HP and ammo", s.Screen);
            // Looking away, the prompt stays for its second, as a vehicle's does.
            s.Run("look Tank", "wait 0.1");
            Assert.Contains("Canvas/Interact/Text: Press E to buy HP and ammo", s.Screen);
            s.Run("look AmmoShop", "key E");
            Assert.Contains("Canvas/BuyMenu/Panel/Items/Health/Price: $200", s.Screen);
            // Health costs $200 of the 1000 points, which leaves 800, fills hp to 100 and closes
            // the buy menu.
            s.Run("click Canvas/BuyMenu/Panel/Items/Health/Buy");
            Assert.Equal(100, player.GetComponent<PlayerDamage>().currentHp);
            Assert.Contains("Canvas/Hud/UpgradePoints: +$ 800", s.Screen);
            Assert.False(Session.Find<Transform>("Canvas/BuyMenu").gameObject.activeSelf);

            player.transform.position = new Vector3(-27, 0, 8);
            s.Run("wait 0.1", "look GunShop", "key E", "click Canvas/BuyGunMenu/ACR");
            Assert.Contains("Feedback/Popup/Text: Requirement: / Rank 6", s.Screen);
            // The Shotgun costs $400 of the 800, which leaves 400, and goes into allWeapons[4],
            // the slot after Knife, Grenade, Pistol and AK47.
            s.Run("click Canvas/BuyGunMenu/Shotgun", "wait 0.6");
            Assert.Contains("Feedback/Popup/Text: You brought a Shotgun for $400", s.Screen);
            Assert.Equal(400, IngameInterface.instance.upgradePoints);
            Assert.Equal("Shotgun", WeaponManager.instance.allWeapons[4].weaponName);
            // The Sniper costs $600, more than the 400 left, so it is refused with the price
            // shown.
            s.Run("key E", "click Canvas/BuyGunMenu/Sniper");
            Assert.Contains("Feedback/Popup/Text: You need $600 to buy a Sniper", s.Screen);
        }
    }
}
