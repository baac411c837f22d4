// Issue 6's jobs: the single-player player, its movement, weapons and HUD, started straight from a map scene.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests
{
    /// <summary>Boots, plays as guest, sets the match as the single-player menu does and loads the map.</summary>
    public static Session StartMap(string mode = "SpFind Object", string enemy = "Zombies", int maxAi = 0, string map = "SpEmpire")
    {
        Session s = new Session();
        s.Run("click Canvas/Login/Guest", "wait 0.1");
        ConnectMenu cm = ConnectMenu.instance;
        // These fields are set as the single-player menu would set them. A zombiesToKill of 2 is
        // what MatchEndTests meets by setting the spawner's kills to 2.
        cm.gameMode = mode;
        cm.enemyType = enemy;
        cm.maxAi = maxAi;
        cm.objectsToFind = 3;
        cm.zombiesToKill = 2;
        cm.MatchTime = 1;
        // The loadout is cleared and refilled with the first three GameWeapons, so every map test
        // starts from the same list.
        cm.Loadout.Clear();
        for (int i = 0; i < 3; i++) cm.Loadout.Add(GameResources.instance.GameWeapons[i]);
        // The map loads directly, skipping the lobby, and the 0.5 s wait lets the player spawn.
        Application.LoadLevel(map);
        s.Run("wait 0.5");
        return s;
    }

    /// <summary>
    /// The player is looked up by its spawned object's name on every access, so it follows scene
    /// reloads.
    /// </summary>
    public static GameObject Player { get { return Engine.FindPath("SpPlayer(Clone)"); } }
    static WeaponManager Weapons { get { return WeaponManager.instance; } }

    /// <summary>A box in the map that records the damage sent to it.</summary>
    public class Target : MonoBehaviour
    {
        public float damage;
        /// <summary>
        /// ApplyDamage is private and has no caller here, so it must be reached by name. Each call
        /// adds to damage, so several hits sum.
        /// </summary>
        void ApplyDamage(float d) { damage += d; }
    }

    /// <summary>
    /// Makes a bare object at the position with a box collider of the given size, giving shots and
    /// blasts something to hit. Tests that need it gone destroy it themselves.
    /// </summary>
    public static Target PutTarget(Vector3 position, Vector3 size)
    {
        GameObject go = new GameObject("Target");
        go.transform.position = position;
        go.AddComponent<BoxCollider>().size = size;
        return go.AddComponent<Target>();
    }

    [Fact]
    public void SpawnsAtTheSpawnerWithTheGunOfSlot2AndTheHud()
    {
        using (Session s = StartMap())
        {
            Vector3 spawn = Engine.FindPath("PlayerSpawn").transform.position;
            // Only the horizontal position is compared, within 0.01 units.
            Assert.True(Vector3.Distance(new Vector3(spawn.x, 0, spawn.z), new Vector3(Player.transform.position.x, 0, Player.transform.position.z)) < 0.01f);
            Assert.True(Player.GetComponent<FPScontroller>().grounded);
            // The pistol sits at index 2. Indices 0 and 1 hold the knife and grenade, which F and
            // G bring out.
            Assert.Equal(2, Weapons.index);
            Assert.Equal("Pistol", Weapons.SelectedWeapon.weaponName);
            Assert.True(Weapons.SelectedWeapon.gameObject.activeSelf);
            Assert.Equal(2, Engine.FindPath("Canvas/HUD/Weapons").transform.childCount);
            string screen = s.Screen;
            Assert.Contains("Canvas/HUD/Ammo: 12 | 36", screen);
            Assert.Contains("Canvas/HUD/HP: :100", screen);
            Assert.Contains("Canvas/HUD/Money: $ 2500", screen);
        }
    }

    [Fact]
    public void WalksRunsJumpsAndCrouches()
    {
        using (Session s = StartMap())
        {
            FPScontroller fps = Player.GetComponent<FPScontroller>();
            Transform t = Player.transform;
            // SetKey keeps W held across the waits. 0.5 s of walking covers 2 to 3 units on z, and
            // a second later running covers 4 to 5 units in 0.5 s.
            Input.SetKey(KeyCode.W, true);
            s.Run("wait 0.5");
            Assert.True(fps.Walking);
            Assert.False(fps.Running);
            float walked = t.position.z;
            Assert.InRange(walked, 2f, 3f);
            s.Run("wait 1");
            Assert.True(fps.Running);
            float z = t.position.z;
            s.Run("wait 0.5");
            Assert.InRange(t.position.z - z, 4f, 5f);
            Input.SetKey(KeyCode.W, false);
            // The player comes to rest before and after the D hold, and Walking is false once the
            // key is released.
            s.Run("wait 0.1", "hold D 0.5", "wait 0.1");
            Assert.InRange(t.position.x, 2f, 3f);
            Assert.False(fps.Walking);

            // A jump lifts the player above 0.4 in 0.1 s, and the player lands within a second.
            s.Run("key Space", "wait 0.1");
            Assert.False(fps.grounded);
            Assert.True(t.position.y > 0.4f);
            s.Run("wait 1");
            Assert.True(fps.grounded);

            // Crouching sets the controller height to 1.2 and slows a 0.5 s walk to 1 to 1.5
            // units. Pressing C again restores height 2.
            s.Run("key C");
            Assert.True(fps.crouch);
            Assert.Equal(1.2f, Player.GetComponent<CharacterController>().height);
            z = t.position.z;
            s.Run("hold W 0.5");
            Assert.InRange(t.position.z - z, 1f, 1.5f);
            s.Run("key C");
            Assert.False(fps.crouch);
            Assert.Equal(2f, Player.GetComponent<CharacterController>().height);
        }
    }

    [Fact]
    public void FiresReloadsRunsDryAndTogglesAutoFire()
    {
        using (Session s = StartMap())
        {
            WeaponScript pistol = Weapons.SelectedWeapon;
            // A target 10 units ahead of the muzzle takes 20 per pistol shot.
            Target target = PutTarget(pistol.muzzle.position + Vector3.forward * 10, new Vector3(2, 2, 0.5f));
            s.Run("key Mouse0", "wait 0.1");
            Assert.Equal(20f, target.damage);
            Assert.Contains("Canvas/HUD/Ammo: 11 | 36", s.Screen);

            // A 3.2 s hold empties the 12-round magazine, for 240 damage, and starts a reload. The
            // reload takes 12 from the 36 in reserve, leaving 12 | 24.
            s.Run("hold Mouse0 3.2");
            Assert.True(pistol.isReload);
            Assert.Equal(12f * 20, target.damage);
            s.Run("wait 2");
            Assert.Contains("Canvas/HUD/Ammo: 12 | 24", s.Screen);
            Assert.False(pistol.GetComponent<Animation>().isPlaying);

            // A manual reload after one shot takes only the one spent round, so 24 becomes 23.
            s.Run("key Mouse0");
            Assert.Contains("Canvas/HUD/Ammo: 11 | 24", s.Screen);
            s.Run("key R");
            Assert.True(pistol.isReload);
            s.Run("wait 2");
            Assert.Contains("Canvas/HUD/Ammo: 12 | 23", s.Screen);

            // With clips zeroed, the held trigger empties the gun, noBullets is set and no reload
            // starts.
            pistol.machineGun.clips = 0;
            s.Run("hold Mouse0 4", "wait 2");
            Assert.Contains("Canvas/HUD/Ammo: 0 | 0", s.Screen);
            Assert.True(pistol.noBullets);
            Assert.False(pistol.isReload);

            // With auto fire off, a held button fires once: after RefillAmmo, a 1 s hold spends
            // one round and leaves 11 | 36.
            Assert.Contains("gui: Auto fire off", s.Run("key O", "show"));
            pistol.RefillAmmo();
            s.Run("hold Mouse0 1");
            Assert.Contains("Canvas/HUD/Ammo: 11 | 36", s.Screen);
            Assert.Contains("gui: Auto fire on", s.Run("key O", "show"));
        }
    }

    static bool Marked(int cell)
    {
        Transform grid = Engine.FindPath("Canvas/HUD/Weapons").transform;
        // A cell counts as marked when its second child's Image uses AmmoDisplay's
        // weaponSelectedSprite.
        return grid.GetChild(cell).GetChild(1).GetComponent<Image>().sprite == AmmoDisplay.instance.weaponSelectedSprite;
    }

    [Fact]
    public void SwitchesWithNumberKeysScrollAndGridButNeverScrollsToKnifeOrGrenade()
    {
        using (Session s = StartMap())
        {
            Assert.True(Marked(0));
            // Alpha2 selects the second cell, AK47, at index 3, and hides the pistol at index 2.
            s.Run("key Alpha2", "wait 0.6");
            Assert.Equal("AK47", Weapons.SelectedWeapon.weaponName);
            Assert.True(Weapons.SelectedWeapon.gameObject.activeSelf);
            Assert.False(Weapons.allWeapons[2].gameObject.activeSelf);
            Assert.True(Marked(1));
            Assert.False(Marked(0));
            Assert.Contains("Canvas/HUD/Ammo: 30 | 90", s.Screen);
            s.Run("key Alpha1", "wait 0.6");
            Assert.Equal(2, Weapons.index);
            // M and N never reach the knife or grenade: in three rounds of M, N, N the index stays
            // at 2 or 3 and ends at 3.
            for (int i = 0; i < 3; i++)
            {
                s.Run("key M", "wait 0.6");
                Assert.InRange(Weapons.index, 2, 3);
                s.Run("key N", "wait 0.6");
                Assert.InRange(Weapons.index, 2, 3);
                s.Run("key N", "wait 0.6");
                Assert.InRange(Weapons.index, 2, 3);
            }
            Assert.Equal(3, Weapons.index);
            // A positive scroll axis held for 0.02 s moves the index from 3 to 2.
            s.Run("axis Mouse ScrollWheel 1 0.02", "wait 0.6");
            Assert.Equal(2, Weapons.index);
            s.Run("key Alpha2", "wait 0.6");
            Transform grid = Engine.FindPath("Canvas/HUD/Weapons").transform;
            // The first grid cell is clicked through MenuButton's OnPointerClick, with a pointer
            // event built on no EventSystem.
            grid.GetChild(0).GetComponent<MenuButton>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
            s.Run("wait 0.6");
            Assert.Equal("Pistol", Weapons.SelectedWeapon.weaponName);
            Assert.True(Weapons.SelectedWeapon.gameObject.activeSelf);
            Assert.True(Marked(0));
            // Held for several frames, M switches once.
            s.Run("hold M 0.2", "wait 0.6");
            Assert.Equal(3, Weapons.index);
            Assert.True(Weapons.SelectedWeapon.gameObject.activeSelf);
            Assert.False(Weapons.allWeapons[2].gameObject.activeSelf);
        }
    }

    [Fact]
    public void KnifeStabsWhatIsInReachAndTheGrenadeExplodes()
    {
        using (Session s = StartMap())
        {
            WeaponScript pistol = Weapons.SelectedWeapon, knife = Weapons.allWeapons[0], nade = Weapons.allWeapons[1];
            // The near target stands 2 units ahead, and one stab deals it 50 while the pistol is
            // hidden.
            Target near = PutTarget(new Vector3(0.2f, 1.45f, 2), new Vector3(2, 2, 0.5f));
            s.Run("key F");
            Assert.True(knife.gameObject.activeSelf);
            Assert.True(knife.isStabbingOrThrowingNade);
            Assert.False(pistol.gameObject.activeSelf);
            Assert.Equal(50f, near.damage);
            // After a second the knife is put away and the pistol shows again.
            s.Run("wait 1");
            Assert.False(knife.gameObject.activeSelf);
            Assert.True(pistol.gameObject.activeSelf);
            Object.Destroy(near.gameObject);

            // This first G press leaves no thrown grenade, so the count is set to 2 before the
            // real throw.
            s.Run("key G", "wait 1");
            Assert.Null(Engine.FindPath("ThrownGrenade(Clone)"));
            nade.grenadeLauncher.ammoCount = 2;
            Target far = PutTarget(new Vector3(0.2f, 1, 8), new Vector3(2, 2, 0.5f));
            // The throw spends one grenade, which lands 7 to 8 units out. It does no damage until
            // it explodes a second later, dealing 80 to 100 to the far target.
            s.Run("key G", "wait 0.1");
            Assert.True(nade.gameObject.activeSelf);
            Assert.Equal(1, nade.grenadeLauncher.ammoCount);
            Transform thrown = Engine.FindPath("ThrownGrenade(Clone)").transform;
            s.Run("wait 1");
            Assert.Contains("Canvas/HUD/Grenades: 1", s.Screen);
            Assert.InRange(thrown.position.z, 7f, 8f);
            Assert.Equal(0f, far.damage);
            s.Run("wait 1");
            Assert.Null(Engine.FindPath("ThrownGrenade(Clone)"));
            Assert.NotNull(Engine.FindPath("Explosion(Clone)"));
            Assert.InRange(far.damage, 80f, 100f);
        }
    }

    [Fact]
    public void AimsWithTheRightButtonAndTheSniperShowsItsScope()
    {
        using (Session s = StartMap())
        {
            WeaponScript pistol = Weapons.SelectedWeapon;
            // Each right click toggles aim, moving the gun to Aim.aimPosition and then back to the
            // stored hip position.
            Vector3 hip = pistol.transform.localPosition;
            s.Run("key Mouse1");
            Assert.True(pistol.aimed);
            Assert.Equal(pistol.Aim.aimPosition, pistol.transform.localPosition);
            s.Run("key Mouse1");
            Assert.False(pistol.aimed);
            Assert.Equal(hip, pistol.transform.localPosition);

            // The sniper sits under the player's weapon holder but is not in allWeapons. It is
            // added there so that Alpha3 reaches it.
            WeaponScript sniper = Engine.FindPath("SpPlayer(Clone)/MainCamera/WeaponHolder/WeaponManager/Sniper").GetComponent<WeaponScript>();
            Weapons.allWeapons.Add(sniper);
            s.Run("key Alpha3", "wait 0.6", "key Mouse1");
            Assert.True(sniper.aimed);
            // Aiming the sniper hides its Model, and un-aiming shows it again.
            Assert.False(sniper.transform.Find("Model").gameObject.activeSelf);
            s.Run("key Mouse1");
            Assert.True(sniper.transform.Find("Model").gameObject.activeSelf);

            // The reload's stages follow one another and end with the reload time.
            Animation anim = sniper.GetComponent<Animation>();
            // One shot, then R, with 3.2 s for the reload stages.
            s.Run("key Mouse0", "wait 0.4", "key R", "wait 3.2");
            // After the last Fire, the clips played must be stage 1, stage 2 four times and stage
            // 3, and then nothing plays.
            Assert.Equal(new[] { "Reload_1_3", "Reload_2_3", "Reload_2_3", "Reload_2_3", "Reload_2_3", "Reload_3_3" }, anim.Played.Skip(anim.Played.LastIndexOf("Fire") + 1));
            Assert.False(anim.isPlaying);
        }
    }

    [Fact]
    public void LatchesToTheLadderClimbsAndLetsGo()
    {
        using (Session s = StartMap())
        {
            FPScontroller fps = Player.GetComponent<FPScontroller>();
            // The player is placed 1.5 units in front of the ladder and just above its base, so
            // walking forward latches onto it.
            Player.transform.position = Engine.FindPath("Ladder").transform.position + new Vector3(0, 0.06f, -1.5f);
            Input.SetKey(KeyCode.W, true);
            s.Run("wait 0.5");
            Assert.True(fps.onLadder);
            float y = Player.transform.position.y;
            s.Run("wait 0.5");
            // Half a second of climbing rises 2.8 to 3.1 units. Space lets go, and the player
            // falls more than 0.2 units in 0.3 s.
            Assert.InRange(Player.transform.position.y - y, 2.8f, 3.1f);
            Input.SetKey(KeyCode.W, false);
            y = Player.transform.position.y;
            s.Run("key Space", "wait 0.3");
            Assert.False(fps.onLadder);
            Assert.True(Player.transform.position.y < y - 0.2f);
        }
    }

    [Fact]
    public void PicksUpANewWeaponThrowingTheHeldOneOrTheAmmoOfAHeldOne()
    {
        using (Session s = StartMap())
        {
            Vector3 item = Engine.FindPath("Shotgun").transform.position;
            // The player starts 2.5 units short of the Shotgun item and walks up to it until the
            // pick prompt shows.
            Player.transform.position = new Vector3(item.x, 0.06f, item.z - 2.5f);
            s.Run("hold W 0.4");
            Assert.Contains("gui: Press `Action` to pick  |  Shotgun", s.Run("wait 0.1", "show"));
            // F picks the Shotgun up: the item disappears, the Shotgun replaces the pistol at
            // index 2 with 8 | 24, and a Pistol item is dropped.
            s.Run("key F", "wait 0.7");
            Assert.Null(Engine.FindPath("Shotgun"));
            Assert.Equal("Shotgun", Weapons.SelectedWeapon.weaponName);
            Assert.Equal(2, Weapons.index);
            Assert.True(Weapons.SelectedWeapon.gameObject.activeSelf);
            Assert.Contains("Canvas/HUD/Ammo: 8 | 24", s.Screen);
            Assert.NotNull(Engine.FindPath("Pistol"));
            // The knife, which F otherwise draws, stays hidden.
            Assert.False(Weapons.allWeapons[0].gameObject.activeSelf);
        }
    }

    [Fact]
    public void WalkingOntoAHeldGunsItemPicksItsAmmoUnlessTheReserveIsFull()
    {
        using (Session s = StartMap())
        {
            s.Run("key Alpha2", "wait 0.6");
            Vector3 item = Engine.FindPath("AK47").transform.position;
            // With AK47 selected, the player starts 2.5 units past its item and backs up until
            // WeaponToPick is set.
            Player.transform.position = new Vector3(item.x, 0.06f, item.z + 2.5f);
            s.Run("hold S 0.4");
            Assert.NotNull(Player.GetComponent<WeaponPickUp>().WeaponToPick);
            // With a full reserve, walking over the item leaves it in place and the ammo
            // unchanged.
            s.Run("hold W 0.6");
            Assert.NotNull(Engine.FindPath("AK47"));
            Assert.Contains("Canvas/HUD/Ammo: 30 | 90", s.Screen);

            // Firing and reloading drop the reserve to 60. Backing onto the item then picks up its
            // ammo, restores 90 and removes the item.
            s.Run("hold Mouse0 4", "wait 3");
            Assert.Contains("Canvas/HUD/Ammo: 30 | 60", s.Screen);
            string screen = s.Run("hold S 0.6", "wait 0.1", "show");
            Assert.Contains("Picked ammo for | AK47", screen);
            Assert.Contains("Canvas/HUD/Ammo: 30 | 90", screen);
            Assert.Null(Engine.FindPath("AK47"));
        }
    }

    [Fact]
    public void FlashlightKeyTurnsTheLightOnAndOff()
    {
        using (Session s = StartMap())
        {
            Light light = Player.GetComponentInChildren<Light>();
            // The light starts off, and each G press toggles it.
            Assert.False(light.enabled);
            s.Run("key G");
            Assert.True(light.enabled);
            s.Run("key G");
            Assert.False(light.enabled);
        }
    }

    [Fact]
    public void TabPausesContinueResumesDisconnectLeavesToLogin()
    {
        using (Session s = StartMap())
        {
            // Tab pauses: it frees and shows the cursor and hides the weapon grid and crosshair.
            // Continue reverses all of that.
            Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
            s.Run("key Tab");
            Assert.True(Engine.FindPath("Canvas/Pause").activeSelf);
            Assert.Equal(CursorLockMode.None, Cursor.lockState);
            Assert.True(Cursor.visible);
            Assert.False(Engine.FindPath("Canvas/HUD/Weapons").activeSelf);
            Assert.False(WeaponManager.instance.GetComponent<WeaponCrosshair>().enabled);
            s.Run("click Canvas/Pause/Continue");
            Assert.False(Engine.FindPath("Canvas/Pause").activeSelf);
            Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
            Assert.True(Engine.FindPath("Canvas/HUD/Weapons").activeSelf);
            // Disconnect from the pause menu reaches the LOGIN scene within 1.5 s.
            s.Run("key Tab", "click Canvas/Pause/Disconnect", "wait 1.5");
            Assert.Equal("LOGIN", Engine.ActiveSceneName);
        }
    }
}
