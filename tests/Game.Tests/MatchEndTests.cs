// Issue 7's jobs at the end of a single-player game (unlocks, campaign, continue, restart, exit) and the shops.
using UnityEngine;
using Xunit;

public class MatchEndTests
{
    /// <summary>
    /// Both getters read the current instance on every access rather than caching it. After
    /// Continue or Restart loads a scene, they return whatever instance is current then.
    /// </summary>
    static GameObject Player { get { return PlayerTests.Player; } }
    static AiSpawner Spawner { get { return AiSpawner.Instance; } }

    [Fact]
    public void WinUnlocksTheNextMapAndAfterTheLastMapTheNextModeAndContinueCarriesTheSettings()
    {
        using (Session s = PlayerTests.StartMap("SpKill a number of zombies"))
        {
            // Moving refTime back by 65 s makes the time read 01:05. Kills of 2 meet the
            // zombiesToKill of 2 set by StartMap, so the next frame wins.
            Spawner.refTime -= 65;
            Spawner.kills = 2;
            s.Run("wait 0.1");
            string screen = s.Screen;
            Assert.Contains("Canvas/WinScreen/Won: You won!", screen);
            Assert.Contains("Canvas/WinScreen/Kills: Kills: 0", screen);
            Assert.Contains("Canvas/WinScreen/BestTime: Your best time: 01:05", screen);
            // The unlocked-maps key joins the enemy type, the mode and UnlockedMaps, and the win
            // adds SpCity to it.
            Assert.Contains(";SpCity;", PlayerPrefs.GetString("ZombiesSpKill a number of zombiesUnlockedMaps"));
            Assert.Equal(1, Authentication.instance.MyAccount.spWin);

            // The live value is changed before Continue. The check that it is back to 2 afterwards
            // shows that Continue carries the match settings over.
            ConnectMenu.instance.zombiesToKill = 9;
            s.Run("click Canvas/WinScreen/Continue", "wait 0.3");
            Assert.Equal("SpCity", Engine.ActiveSceneName);
            Assert.Equal(2, ConnectMenu.instance.zombiesToKill);
            // No Save object remains on the new map, while a player has spawned there.
            Assert.False(Save.Instance);
            Assert.NotNull(Player);

            // Winning SpCity completes this mode's maps. That unlocks SpTime as a mode and starts
            // its map list with SpEmpire alone.
            Spawner.kills = 2;
            s.Run("wait 0.1");
            Assert.Contains("SpTime;", PlayerPrefs.GetString("ZombiesUnlockedGameModes"));
            Assert.Equal(";SpEmpire;", PlayerPrefs.GetString("ZombiesSpTimeUnlockedMaps"));
            Assert.Contains("Canvas/WinScreen/Unlocked: Congratulations you have completed every map for the number survival mode and have unlocked the time survival mode!", s.Screen);
        }
    }

    [Fact]
    public void WinningTheLastWavesMapUnlocksTheNextEnemyType()
    {
        using (Session s = PlayerTests.StartMap("SpWave", "Zombies", 5, "SpCity"))
        {
            // Each of the two waves gets 3 s to spawn, all its enemies killed and 5 s to move on.
            // Winning the last Waves map for Zombies unlocks Humans.
            for (int wave = 1; wave <= 2; wave++)
            {
                s.Run("wait 3");
                EnemyTests.KillAll(s);
                s.Run("wait 5");
            }
            Assert.True(SinglePlayerGameManager.Instance.wonGame);
            Assert.Contains("Humans;", PlayerPrefs.GetString("UnlockedEnemys"));
            Assert.Contains("Canvas/WinScreen/Unlocked: Congratulations you have completed every map for every mode of the zombies enemy type!", s.Screen);
        }
    }

    [Fact]
    public void CampaignMissionStatesAreSavedOnAWin()
    {
        // The mission IDs are static and outlive the session. They are set before StartMap and
        // cleared in finally, so later tests start without a campaign mission.
        MissionHandler.m_curMissionID = "3";
        MissionHandler.m_nextMissionID = "4";
        try
        {
            using (Session s = PlayerTests.StartMap("SpKill a number of zombies"))
            {
                // With a mission set, nextMap takes the next mission ID.
                Assert.Equal("4", SinglePlayerGameManager.Instance.nextMap);
                Spawner.kills = 2;
                s.Run("wait 0.1");
                // The current mission is saved with state 2 and the next with 0; the -1 defaults
                // prove both keys were written. No map unlock key is written in a campaign.
                Assert.Equal(2, PlayerPrefs.GetInt("Mission3State", -1));
                Assert.Equal(0, PlayerPrefs.GetInt("Mission4State", -1));
                Assert.False(PlayerPrefs.HasKey("ZombiesSpKill a number of zombiesUnlockedMaps"));
            }
        }
        finally
        {
            MissionHandler.m_curMissionID = null;
            MissionHandler.m_nextMissionID = null;
        }
    }

    [Fact]
    public void RestartReloadsTheLevelAtTheSavedWave()
    {
        using (Session s = PlayerTests.StartMap("SpWave", "Zombies", 5))
        {
            s.Run("wait 3");
            EnemyTests.KillAll(s);
            s.Run("wait 5");
            // Killing the first wave and waiting 5 s brings wave 2.
            Assert.Equal(2, Spawner.currentWave);
            // 200 damage kills a player at 100 HP, and 4.2 s later Restart can be clicked.
            Player.GetComponent<SinglePlayerDamage>().DoDamage(200);
            s.Run("wait 4.2", "click Canvas/WinScreen/Restart", "wait 0.3");
            Assert.Equal("SpEmpire", Engine.ActiveSceneName);
            Assert.NotNull(Player);
            // Restart reloads SpEmpire at the wave reached before dying, 2 of 2, and
            // isRoomRestarting is back to false.
            Assert.Equal(2, Spawner.currentWave);
            Assert.Contains("Canvas/HUD/Wave: Wave#: 2/2", s.Screen);
            Assert.Contains("Canvas/HUD/WaveMessage: Wave 2: they keep coming", s.Screen);
            Assert.False(ConnectMenu.instance.isRoomRestarting);
            Player.GetComponent<SinglePlayerDamage>().DoDamage(200);
            // A second death and Restart still keep wave 2.
            s.Run("wait 4.2", "click Canvas/WinScreen/Restart", "wait 0.3");
            Assert.Equal(2, Spawner.currentWave);
            // The first round's two kills stay on the account after the second round's none.
            Assert.Equal(2, Authentication.instance.MyAccount.zombieKills);
        }
    }

    [Fact]
    public void ALossIsCountedOnceAndExitGoesToTheSingleplayerMenu()
    {
        using (Session s = PlayerTests.StartMap("SpKill a number of zombies"))
        {
            // Two pellets in one frame: one death.
            Player.GetComponent<SinglePlayerDamage>().DoDamage(200);
            Player.GetComponent<SinglePlayerDamage>().DoDamage(200);
            s.Run("wait 4.2");
            // Root objects are searched by name, and exactly one ragdoll must exist.
            Assert.Single(Engine.Roots(), go => go.name == "PlayerRagdoll(Clone)");
            Account a = Authentication.instance.MyAccount;
            // gamesPlayed and deaths each rise by one, gamesWon stays 0, and no best time is saved
            // for a loss.
            Assert.Equal(new[] { 1, 1, 0 }, new[] { a.gamesPlayed, a.deaths, a.gamesWon });
            Assert.False(PlayerPrefs.HasKey("SpKill a number of zombies best time"));
            s.Run("click Canvas/WinScreen/Exit", "wait 1.2");
            Assert.Equal("Singleplayer menu", Engine.ActiveSceneName);
        }
    }

    [Fact]
    public void TheHpAndAmmoShopSellsHpAmmoAndGrenadesOrRefuses()
    {
        using (Session s = PlayerTests.StartMap())
        {
            // Aiming at the HealthShop brings up the interaction prompt, and E opens the buy menu
            // with the cursor freed.
            s.Run("look HealthShop");
            Assert.Contains("Canvas/HUD/Interaction: Press E to buy HP and ammo", s.Screen);
            s.Run("key E");
            Assert.True(Engine.FindPath("Canvas/BuyMenu").activeSelf);
            Assert.Contains("Canvas/BuyMenu/Panel/Items/Health/Price: $500", s.Screen);
            Assert.Equal(CursorLockMode.None, Cursor.lockState);
            // Buying HP at full health is refused and closes the menu.
            Assert.Contains("You already have full hp", s.Run("click Canvas/BuyMenu/Panel/Items/Health/Buy", "show"));
            Assert.False(Engine.FindPath("Canvas/BuyMenu").activeSelf);

            // 40 damage leaves 60 HP. Buying HP for $500 brings it back to 100 and money from 2500
            // to 2000.
            Player.GetComponent<SinglePlayerDamage>().DoDamage(40);
            // The hit shakes the camera; it settles back level.
            string screen = s.Run("wait 1", "key E", "click Canvas/BuyMenu/Panel/Items/Health/Buy", "show");
            Assert.Contains("You have brought full hp for $500", screen);
            Assert.Contains("Canvas/HUD/HP: :100", screen);
            Assert.Contains("Canvas/HUD/Money: $ 2000", screen);

            // Ammo is refused while full. After one shot, $300 refills it to 12 | 36 and leaves
            // 1700.
            Assert.Contains("Ammo full!", s.Run("key E", "click Canvas/BuyMenu/Panel/Items/Ammo/Buy", "show"));
            s.Run("key Mouse0", "wait 0.1");
            screen = s.Run("key E", "click Canvas/BuyMenu/Panel/Items/Ammo/Buy", "show");
            Assert.Contains("You have brought full ammo for $300", screen);
            Assert.Contains("Canvas/HUD/Ammo: 12 | 36", screen);
            Assert.Contains("Canvas/HUD/Money: $ 1700", screen);

            // Six grenades cost $400 and leave 1300. A second purchase is refused while six are
            // held.
            screen = s.Run("key E", "click Canvas/BuyMenu/Panel/Items/Grenades/Buy", "wait 0.1", "show");
            Assert.Contains("You brought 6 nades for $400", screen);
            Assert.Contains("Canvas/HUD/Grenades: 6", screen);
            Assert.Contains("Canvas/HUD/Money: $ 1300", screen);
            Assert.Contains("You already have 6 nades!", s.Run("key E", "click Canvas/BuyMenu/Panel/Items/Grenades/Buy", "show"));

            // Money is set to 299, one below the ammo price. A shot makes ammo buyable again, but
            // the purchase is refused and money is unchanged.
            SinglePlayerGameManager.Instance.upgradePoints = 299;
            s.Run("key Mouse0", "wait 0.3");
            Assert.Contains("You need $300 to buy full ammo.", s.Run("key E", "click Canvas/BuyMenu/Panel/Items/Ammo/Buy", "show"));
            Assert.Contains("Canvas/HUD/Money: $ 299", s.Screen);

            // The same holds for HP: after 40 more damage, $299 is short of $500 and HP stays at
            // 60.
            Player.GetComponent<SinglePlayerDamage>().DoDamage(40);
            screen = s.Run("wait 1", "key E", "click Canvas/BuyMenu/Panel/Items/Health/Buy", "show");
            Assert.Contains("You need $500 to buy full hp.", screen);
            Assert.Contains("Canvas/HUD/HP: :60", screen);
            Assert.Contains("Canvas/HUD/Money: $ 299", screen);
        }
    }

    [Fact]
    public void TheGunShopAddsABoughtGunAtOnceOrSaysWhatItCosts()
    {
        using (Session s = PlayerTests.StartMap())
        {
            s.Run("look GunShop");
            Assert.Contains("Canvas/HUD/Interaction: Press E to buy a weapon", s.Screen);
            // Level 4 is set before E opens the menu. Shotgun is then unlocked, and ACR stays
            // locked with a rank 6 requirement.
            Authentication.instance.MyAccount.level = 4;
            s.Run("key E");
            Assert.True(Engine.FindPath("Canvas/BuyGunMenu").activeSelf);
            Assert.Contains("Canvas/BuyGunMenu/Shotgun/Price: $1000", s.Screen);
            Assert.False(Engine.FindPath("Canvas/BuyGunMenu/Shotgun/Lock").activeSelf);
            Assert.True(Engine.FindPath("Canvas/BuyGunMenu/ACR/Lock").activeSelf);
            Assert.Contains("Requirement: / Rank 6", s.Run("click Canvas/BuyGunMenu/ACR", "show"));

            // The Shotgun is added at once. Money goes from 2500 to 1500, allWeapons holds 5 and
            // the HUD grid grows from 2 cells to 3.
            string screen = s.Run("click Canvas/BuyGunMenu/Shotgun", "wait 0.1", "show");
            Assert.Contains("You brought a Shotgun for $1000", screen);
            Assert.Contains("Canvas/HUD/Money: $ 1500", screen);
            Assert.False(Engine.FindPath("Canvas/BuyGunMenu").activeSelf);
            Assert.Equal(5, WeaponManager.instance.allWeapons.Count);
            Assert.Equal(3, Engine.FindPath("Canvas/HUD/Weapons").transform.childCount);
            // Alpha3 selects the new third cell, and the 0.6 s wait covers the switch.
            s.Run("key Alpha3", "wait 0.6");
            Assert.Equal("Shotgun", WeaponManager.instance.SelectedWeapon.weaponName);
            Assert.Contains("Canvas/HUD/Ammo: 8 | 24", s.Screen);

            // With $1000 the $1500 Sniper is refused, and allWeapons stays at 5.
            SinglePlayerGameManager.Instance.upgradePoints = 1000;
            Assert.Contains("You need $1500 to buy a Sniper", s.Run("key E", "click Canvas/BuyGunMenu/Sniper", "show"));
            Assert.Equal(5, WeaponManager.instance.allWeapons.Count);
        }
    }
}
