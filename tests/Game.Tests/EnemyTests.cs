// Issue 7's jobs: the enemies, the game modes, winning and losing, and the shops of a single-player map.
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class EnemyTests
{
    static GameObject Player { get { return PlayerTests.Player; } }
    static AiSpawner Spawner { get { return AiSpawner.Instance; } }

    /// <summary>Puts an alive enemy at a point, named so that the host's look can find it.</summary>
    static AI Place(int index, Vector3 position, string name = "Enemy")
    {
        // index must be below the number of alive enemies; Warp moves the agent to the point at
        // once, and the new name is what look paths such as Enemy/BodyMesh refer to.
        GameObject go = Spawner.aiAlive[index];
        go.name = name;
        go.GetComponent<NavMeshAgent>().Warp(position);
        return go.GetComponent<AI>();
    }

    [Fact]
    public void EnemiesSpawnPatrolNoticeAttackReactAndDie()
    {
        using (Session s = PlayerTests.StartMap("SpKill a number of zombies", "Zombies", 2))
        {
            // Raising the kill target to 5 keeps the match running through this test's kill; with
            // no target set, two kills already win, as KillANumberWinsAtTheNumberOfKills shows.
            ConnectMenu.instance.zombiesToKill = 5;
            s.Run("wait 3");
            Assert.Equal(2, Spawner.aiAlive.Count);
            Assert.Equal(2, Spawner.aiSpawned);
            // At 28 units the zombie does not notice the player: it stays Idle but walks a path
            // with its Run clip, while the other enemy is placed far off in another corner.
            AI zombie = Place(0, new Vector3(0, 0, 28));
            AI other = Place(1, new Vector3(30, 0, -30), "Other");
            s.Run("wait 0.5");
            Assert.Equal(AI.States.Idle, zombie.state);
            Assert.True(zombie.GetComponent<NavMeshAgent>().hasPath);
            Assert.Contains("Run", zombie.GetComponent<Animation>().Played);

            // A wall 6 wide and 2 high at z = 10 stands between the player and a zombie at z = 15,
            // so the zombie stays Idle; once the wall is gone, the same spot makes it notice the
            // player and attack.
            GameObject wall = new GameObject("Wall");
            wall.transform.position = new Vector3(0, 1, 10);
            wall.AddComponent<BoxCollider>().size = new Vector3(6, 2, 1);
            Place(0, new Vector3(0, 0, 15));
            s.Run("wait 0.1");
            Assert.Equal(AI.States.Idle, zombie.state);
            Object.Destroy(wall);
            Place(0, new Vector3(0, 0, 15));
            s.Run("wait 0.1");
            Assert.Equal(AI.States.Attack, zombie.state);
            s.Run("wait 5");
            Assert.Contains("Attack", zombie.GetComponent<Animation>().Played);
            Assert.Contains("Canvas/HUD/HP: :85", s.Screen);

            Place(0, new Vector3(0, 0, 8));
            // Each body shot takes 34 health (66, then 32), but the React clip plays only on the
            // first hit; the third shot kills, and a ragdoll takes the body's place.
            s.Run("look Enemy/BodyMesh", "key Mouse0", "wait 0.3");
            Assert.Equal(66, zombie.health);
            Assert.Equal(1, zombie.GetComponent<Animation>().Played.Count(c => c == "React"));
            s.Run("wait 0.3", "look Enemy/BodyMesh", "key Mouse0", "wait 0.3");
            Assert.Equal(32, zombie.health);
            Assert.Equal(1, zombie.GetComponent<Animation>().Played.Count(c => c == "React"));
            s.Run("wait 0.3", "look Enemy/BodyMesh", "key Mouse0", "wait 0.1");
            Assert.Null(Engine.FindPath("Enemy"));
            Assert.NotNull(Engine.FindPath("SpZombieRagdoll(Clone)"));
            Assert.Equal(1, Spawner.kills);
            Assert.Equal(1, Authentication.instance.MyAccount.spbotKills);
            Assert.DoesNotContain(zombie.gameObject, Spawner.aiAlive);
        }
    }

    [Fact]
    public void AnEnemyWithSeveralAttacksTimesEachByTheOneItPlays()
    {
        using (Session s = PlayerTests.StartMap("SpKill a number of zombies", "Zombies", 1))
        {
            ConnectMenu.instance.zombiesToKill = 5;
            s.Run("wait 1.5");
            AI zombie = Place(0, new Vector3(0, 0, 6));
            Animation anim = zombie.GetComponent<Animation>();
            // The added Bite attack has its own speed of 2 and a 1.2 s wind-up, so the loop can
            // tell the timing of the two attacks apart.
            AttackClip bite = new AttackClip { name = "Attack", animationClip = B.Anim("Bite", 2f, WrapMode.Once), wrapMode = WrapMode.Once, speed = 2, secondsToDoAttack = 1.2f };
            anim.AddClip(bite.animationClip, "Bite");
            zombie.attackClips = new[] { zombie.attackClips[0], bite };
            SinglePlayerDamage player = Player.GetComponent<SinglePlayerDamage>();
            AttackClip playing = null;
            float start = 0, hit = 0;
            // played and hp are snapshots from the previous frame; the loop's step refreshes them
            // after every frame, so Skip(played) sees only the clips started in this frame, and a
            // drop in hp marks a hit.
            int played = anim.Played.Count, hp = player.hp, attacks = 0;
            // 600 frames of 0.02 s cap the loop at 12 s of game time while it waits for four
            // attacks.
            for (int frame = 0; frame < 600 && attacks < 4; frame++, played = anim.Played.Count, hp = player.hp)
            {
                s.Run("wait 0.02");
                // hit keeps the time of the latest HP drop, measured to the 0.02 s step.
                if (player.hp < hp) hit = Time.time;
                AttackClip next = zombie.attackClips.FirstOrDefault(c => anim.Played.Skip(played).Contains(c.animationClip.name));
                if (next == null) continue;
                // Its speed is set on the clip that plays; the hit lands after that clip's wind-up,
                // and the next attack waits for its length and 0.1 s.
                Assert.Equal(next.speed, anim[next.animationClip.name].speed);
                // The first attack found only starts the clock; from the second on, the previous
                // attack's hit and the new attack's start are checked against the previous clip,
                // within 0.05 s and 0.07 s, a few 0.02 s steps.
                if (attacks++ > 0)
                {
                    Assert.InRange(hit - start - playing.secondsToDoAttack, 0f, 0.05f);
                    Assert.InRange(Time.time - start - playing.animationClip.length - 0.1f, 0f, 0.07f);
                }
                playing = next;
                start = Time.time;
            }
            Assert.Equal(4, attacks);
        }
    }

    [Fact]
    public void ShootingEnemiesPaysWithHeadshotsAndKillStreaks()
    {
        using (Session s = PlayerTests.StartMap("SpKill a number of zombies", "Zombies", 2))
        {
            ConnectMenu.instance.zombiesToKill = 5;
            s.Run("wait 3");
            Place(0, new Vector3(0, 0, 8));
            Place(1, new Vector3(3, 0, 8), "Second");
            // Three body shots kill the first enemy for $100 and First Blood; a head shot then
            // kills the second for $130, taking the money from 2668 to 2798, and the streak reads
            // Double Kill.
            s.Run("look Enemy/BodyMesh", "key Mouse0", "wait 0.3", "look Enemy/BodyMesh", "key Mouse0", "wait 0.3", "look Enemy/BodyMesh", "key Mouse0", "wait 0.1");
            string screen = s.Screen;
            Assert.Contains("Canvas/HUD/MoneyGain: +$100", screen);
            Assert.Contains("Canvas/HUD/Money: $ 2668", screen);
            Assert.Contains("Canvas/HUD/KillStreak: First Blood", screen);
            s.Run("wait 0.3", "look Second/Head", "key Mouse0", "wait 0.1");
            screen = s.Screen;
            Assert.Contains("Canvas/HUD/MoneyGain: +$130<color=red> HEADSHOT !!!</color>", screen);
            Assert.Contains("Canvas/HUD/Money: $ 2798", screen);
            Assert.Contains("Canvas/HUD/KillStreak: Double Kill", screen);
            Assert.Equal(2, Spawner.kills);
        }
    }

    [Fact]
    public void AShotgunShellAtAHeadPaysTheKillOnce()
    {
        using (Session s = PlayerTests.StartMap("SpKill a number of zombies", "Zombies", 1))
        {
            s.Run("wait 3");
            // The shotgun under the player's weapon holder is added to the weapon list so that
            // Alpha3 can select it; at 2.5 units one shot at the head kills, and the money shows
            // the kill paid only once.
            WeaponManager.instance.allWeapons.Add(Engine.FindPath("SpPlayer(Clone)/MainCamera/WeaponHolder/WeaponManager/Shotgun").GetComponent<WeaponScript>());
            Place(0, new Vector3(0, 0, 2.5f));
            s.Run("key Alpha3", "wait 0.6", "look Enemy/Head", "key Mouse0", "wait 0.1");
            Assert.Null(Engine.FindPath("Enemy"));
            Assert.Contains("Canvas/HUD/Money: $ 2630", s.Screen);
        }
    }

    [Fact]
    public void SoldiersFireBurstsAndReload()
    {
        // One soldier at 9 units attacks at once and takes HP to 70 within 0.5 s, then to 40 after
        // 3.5 s more, with a second reload in between.
        using (Session s = PlayerTests.StartMap("SpKill a number of zombies", "Humans", 1))
        {
            ConnectMenu.instance.zombiesToKill = 5;
            s.Run("wait 1.5");
            AI soldier = Place(0, new Vector3(0, 0, 9));
            s.Run("wait 0.5");
            Assert.Equal(AI.States.Attack, soldier.state);
            Assert.Contains("Canvas/HUD/HP: :70", s.Screen);
            Assert.Contains("Reload", soldier.GetComponent<Animation>().Played);
            s.Run("wait 3.5");
            Assert.Contains("Canvas/HUD/HP: :40", s.Screen);
            Assert.Equal(2, soldier.GetComponent<Animation>().Played.Count(c => c == "Reload"));
        }
    }

    [Fact]
    public void DeathLeavesARagdollAndTheLoseScreenComesAfterFourSeconds()
    {
        using (Session s = PlayerTests.StartMap("SpKill a number of zombies"))
        {
            // 120 damage kills outright: the HUD shows 0, the player object is gone, and a ragdoll
            // takes its place.
            Player.GetComponent<SinglePlayerDamage>().DoDamage(120);
            s.Run("wait 0.1");
            Assert.Null(Player);
            Assert.NotNull(Engine.FindPath("PlayerRagdoll(Clone)"));
            Assert.Equal(1, Authentication.instance.MyAccount.spLose);
            Assert.Contains("Canvas/HUD/HP: :0", s.Screen);
            // The lose screen is still hidden 3.8 s after death and shown at 4.2 s, which brackets
            // the four-second delay; the room camera is then enabled in place of the dead player's
            // view.
            s.Run("wait 3.7");
            Assert.False(Engine.FindPath("Canvas/WinScreen").activeSelf);
            s.Run("wait 0.4");
            Assert.Contains("Canvas/WinScreen/Lost: You lost!", s.Screen);
            Assert.DoesNotContain("You won!", s.Screen);
            Assert.True(Engine.FindPath("RoomCamera").GetComponent<Camera>().enabled);
        }
    }

    [Fact]
    public void FindObjectPicksUpOneObjectAtATimeAndTheLastWins()
    {
        using (Session s = PlayerTests.StartMap("SpFind Object"))
        {
            SinglePlayerGameManager gm = SinglePlayerGameManager.Instance;
            Vector3 last = Vector3.zero;
            // left counts down 2, 1, 0 over the three objects: each round one object is active at
            // a new spot, the counter reads (3 - left)/3 (1/3 when left is 2), and the Only n to
            // go popup shows while objects remain.
            for (int left = 2; left >= 0; left--)
            {
                s.Run("wait 0.2");
                Assert.Single(gm.activeCollectibleObjects);
                GameObject found = gm.activeCollectibleObjects[0];
                Assert.NotEqual(last, found.transform.position);
                last = found.transform.position;
                // The name Found lets look aim at this object; renaming it Taken afterwards keeps
                // the next round's look off it.
                found.name = "Found";
                s.Run("look Found");
                Assert.Contains("Canvas/HUD/Interaction: Press E to pick up", s.Screen);
                s.Run("key E");
                Assert.Contains("Canvas/HUD/FindObject/Remaining: Object#: " + (3 - left) + "/3", s.Screen);
                if (left > 0) Assert.Contains("Feedback/Popup/Text: Only " + left + " to go!", s.Screen);
                found.name = "Taken";
            }
            Assert.True(gm.gameOver);
            Assert.Contains("Canvas/WinScreen/Won: You won!", s.Screen);
        }
    }

    [Fact]
    public void KillANumberWinsAtTheNumberOfKills()
    {
        // No kill target is set here, so one kill leaves the match open and the second kill wins.
        using (Session s = PlayerTests.StartMap("SpKill a number of zombies", "Zombies", 2))
        {
            s.Run("wait 2.5");
            Place(0, new Vector3(-2, 0, 8));
            Place(1, new Vector3(2, 0, 8), "Second");
            s.Run("look Enemy/Head", "key Mouse0", "wait 0.3");
            Assert.Equal(1, Spawner.kills);
            Assert.False(SinglePlayerGameManager.Instance.gameOver);
            s.Run("look Second/Head", "key Mouse0", "wait 0.1");
            Assert.True(SinglePlayerGameManager.Instance.gameOver);
            Assert.Contains("Canvas/WinScreen/Won: You won!", s.Screen);
            Assert.Contains("Canvas/WinScreen/Kills: Kills: 2", s.Screen);
        }
    }

    [Fact]
    public void TimeIsWonWhenTheMatchTimeHasRunOut()
    {
        using (Session s = PlayerTests.StartMap("SpTime"))
        {
            // The match lasts one minute: half of it leaves 00:30, and the win comes once 60.5 s
            // in all have passed.
            Assert.Contains("Canvas/HUD/Time: Time left: 01:00", s.Screen);
            s.Run("wait 30");
            Assert.Contains("Canvas/HUD/Time: Time left: 00:30", s.Screen);
            Assert.False(SinglePlayerGameManager.Instance.gameOver);
            s.Run("wait 30.5");
            Assert.True(SinglePlayerGameManager.Instance.gameOver);
            Assert.Contains("Canvas/WinScreen/Won: You won!", s.Screen);
        }
    }

    internal static void KillAll(Session s)
    {
        // ToArray copies the list first, since a killed enemy leaves aiAlive while the loop runs;
        // 500 damage is far more than the three 34-point shots that killed a zombie above.
        foreach (GameObject ai in Spawner.aiAlive.ToArray()) ai.GetComponent<AI>().ApplyDamage(500);
        s.Run("wait 0.1");
    }

    [Fact]
    public void WavesComeInTurnWithTheirMessagesAndTheLastWins()
    {
        using (Session s = PlayerTests.StartMap("SpWave", "Zombies", 5))
        {
            // Wave 1 brings 2 enemies, no new enemy comes in the 4.5 s after clearing it, wave 2
            // has started with its message by 5.1 s, and 3 s later aiSpawned reads 5.
            Assert.Contains("Canvas/HUD/WaveMessage: Wave 1: the dead walk", s.Screen);
            Assert.Contains("Canvas/HUD/Wave: Wave#: 1/2", s.Screen);
            s.Run("wait 3");
            Assert.Equal(2, Spawner.aiSpawned);
            KillAll(s);
            s.Run("wait 4.5");
            Assert.Equal(2, Spawner.aiSpawned);
            s.Run("wait 0.6");
            Assert.Contains("Canvas/HUD/WaveMessage: Wave 2: they keep coming", s.Screen);
            Assert.Contains("Canvas/HUD/Wave: Wave#: 2/2", s.Screen);
            s.Run("wait 3");
            Assert.Equal(5, Spawner.aiSpawned);
            Assert.False(SinglePlayerGameManager.Instance.gameOver);
            KillAll(s);
            Assert.True(SinglePlayerGameManager.Instance.gameOver);
            Assert.Contains("Canvas/WinScreen/Won: You won!", s.Screen);
        }
    }

    [Fact]
    public void InWavesTheEnemiesThatReachAStillPlayerHurtHimUntilHeDies()
    {
        using (Session s = PlayerTests.StartMap("SpWave", "Zombies", 5))
        {
            s.Run("wait 3");
            // Straight along an axis, each comes to rest within reach.
            Place(0, new Vector3(0, 0, 30));
            Place(1, new Vector3(0, 0, -30));
            s.Run("wait 8");
            Assert.Contains("Canvas/HUD/HP: :70", s.Screen);
            s.Run("wait 10");
            Assert.Contains("Canvas/WinScreen/Lost: You lost!", s.Screen);
        }
    }

    [Fact]
    public void AsTheZombieHpComesBackWithoutAHitAndThereAreNoShops()
    {
        using (Session s = PlayerTests.StartMap("SpKill a number of zombies", "ImZombie"))
        {
            // In ImZombie the health and gun shops are inactive; 30 damage shows the regen icon,
            // and with the regen delay cut to 1 s, the thread sleeps 1.1 s of real time before a
            // short wait, after which HP is back to 100.
            Assert.False(Engine.FindPath("HealthShop").activeSelf);
            Assert.False(Engine.FindPath("GunShop").activeSelf);
            SinglePlayerDamage damage = Player.GetComponent<SinglePlayerDamage>();
            damage.regenAfterSecondsIfZombie = 1;
            damage.DoDamage(30);
            s.Run("wait 0.1");
            Assert.Contains("Canvas/HUD/HP: :70", s.Screen);
            Assert.True(Engine.FindPath("Canvas/HUD/Regen").activeSelf);
            System.Threading.Thread.Sleep(1100);
            s.Run("wait 0.1");
            Assert.Contains("Canvas/HUD/HP: :100", s.Screen);
        }
    }
}
