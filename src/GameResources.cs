/*
 * Holds shared game data for the whole session: weapon, vehicle and rank lists, cursor locking and
 * the local player's experience. GetExp is called on each kill. It adds experience to
 * Authentication.instance.MyAccount, levels the account up and publishes the level to Photon. It
 * then uses the time since the previous call to pick a kill-streak sound and message. Awake fills
 * Ranks before any lookup, and GetRankSpriteByLevel falls back to the first rank when a level has
 * no icon.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameResources : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; every static use assumes exactly one GameResources exists and has already
    /// woken.
    /// </summary>
    public static GameResources instance;
	public List<Weapon> GameWeapons = new List<Weapon>();
    public List<GameObject> GameVehicles = new List<GameObject>();
    public List<GameRank> Ranks = new List<GameRank>();

    public float ExpForKill;
    public float baseExp = 1.5f;

    public bool m_cursorLocked;
    /// <summary>
    /// Setting this also drives the Control Freak cursor: true locks and hides it, false frees and
    /// shows it.
    /// </summary>
    public bool CursorLocked
    {
        get
        {
            return m_cursorLocked;
        }
        set
        {
            if(value)
            {
                ControlFreak2.CFCursor.lockState = CursorLockMode.Locked;
            }
            else
            {
                ControlFreak2.CFCursor.lockState = CursorLockMode.None;
            }
            ControlFreak2.CFCursor.visible = !value;
            m_cursorLocked = value;
        }
    }
    /// <summary>
    /// Seconds since the last GetExp call. Update adds to it every frame, and GetExp compares it
    /// with the 30-second streak window and then resets it.
    /// </summary>
    private float KillingSpreeTimer;
    /// <summary>
    /// Number of kills in the current streak; 1 to 10 each pick a clip and a message, and higher
    /// values keep counting with no effect.
    /// </summary>
    private int killingSpreeMultiplier;
    public AudioClip levelUpClip;
    public AudioClip[] KillSpreeClips;

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);

        // Builds ranks for levels 1 to 50, each using the sprite at Resources path
        // "icons/<level>"; a missing sprite leaves rankIco null.
        for(int i = 1;i<51;i++)
        {
            GameRank tmp = new GameRank();
            tmp.level = i;
            tmp.rankIco = Resources.Load<Sprite>("icons/" + i);
            Ranks.Add(tmp);
        }


    }

    void Update()
    {
        KillingSpreeTimer += Time.deltaTime;
    }
    /// <summary>
    /// Adds exp to the account, or levels up when the total would pass the limit, then updates the
    /// kill streak.
    /// </summary>
    public void GetExp(float exp)
    {
        // The limit grows with level: with baseExp 1.5 at level 4 the limit is 6, so experience 5
        // plus exp 2 gives 7 > 6 and levels up. Reaching exactly 6 does not, because the test is
        // strict.
        float currentLimit = baseExp * Authentication.instance.MyAccount.level;
        if(Authentication.instance.MyAccount.experience+exp>currentLimit)
        {
            // At level 50 an over-limit gain is dropped entirely, so experience stays just below
            // the cap.
            if (Authentication.instance.MyAccount.level != 50)
            {
                RoomMultiplayerMenu.instance.rankUpText.SetActive(true);
                Audio.instance.PlaySound(levelUpClip, 1f, transform.position);
                Authentication.instance.MyAccount.level++;
                // Experience restarts at 0 on level-up, and the part of exp above the limit is not
                // carried over.
                Authentication.instance.MyAccount.experience = 0;
                Authentication.instance.PushProgress();
                // Publishing the level as a Photon player property lets other clients read this
                // player's new level.
                ExitGames.Client.Photon.Hashtable playerProps = new ExitGames.Client.Photon.Hashtable { { "level", Authentication.instance.MyAccount.level } };
                PhotonNetwork.player.SetCustomProperties(playerProps);
            }
        }
        else
        {
            Authentication.instance.MyAccount.experience += exp;
        }

        // A kill within 30 seconds of the previous one extends the streak. On the very first call
        // the timer has only counted from startup, so a kill in the first 30 seconds gives streak
        // 1.
        if (KillingSpreeTimer <= 30)
        {
            killingSpreeMultiplier++;
            if (killingSpreeMultiplier == 1)
            {
                // KillSpreeClips[streak - 1] is used, so the array needs at least 10 clips. In
                // GunGame mode every streak step plays the level-up sound and shows the rank-up
                // text instead.
                if (RoomMultiplayerMenu.instance.gameMode != "GunGame")
                {
                    Audio.instance.PlaySound(KillSpreeClips[0], 1f, transform.position);
                }
                else
                {
                    RoomMultiplayerMenu.instance.rankUpText.SetActive(true);
                    Audio.instance.PlaySound(levelUpClip, 1f, transform.position);
                }
                PopupInfoMessage.instance.ShowMessage("First Blood!", Color.red);
            }
            else if (killingSpreeMultiplier == 2)
            {
                if (RoomMultiplayerMenu.instance.gameMode != "GunGame")
                {
                    Audio.instance.PlaySound(KillSpreeClips[1], 1f, transform.position);
                }
                else
                {
                    RoomMultiplayerMenu.instance.rankUpText.SetActive(true);
                    Audio.instance.PlaySound(levelUpClip, 1f, transform.position);
                }
                PopupInfoMessage.instance.ShowMessage("Double Kill!", Color.red);
            }
            else if (killingSpreeMultiplier == 3)
            {
                if (RoomMultiplayerMenu.instance.gameMode != "GunGame")
                {
                    Audio.instance.PlaySound(KillSpreeClips[2], 1f, transform.position);
                }
                else
                {
                    RoomMultiplayerMenu.instance.rankUpText.SetActive(true);
                    Audio.instance.PlaySound(levelUpClip, 1f, transform.position);
                }
                PopupInfoMessage.instance.ShowMessage("Triple Kill!", Color.red);
            }
            else if (killingSpreeMultiplier == 4)
            {
                if (RoomMultiplayerMenu.instance.gameMode != "GunGame")
                {
                    Audio.instance.PlaySound(KillSpreeClips[3], 1f, transform.position);
                }
                else
                {
                    RoomMultiplayerMenu.instance.rankUpText.SetActive(true);
                    Audio.instance.PlaySound(levelUpClip, 1f, transform.position);
                }
                PopupInfoMessage.instance.ShowMessage("Killing Spree!", Color.red);
            }
            else if (killingSpreeMultiplier == 5)
            {
                if (RoomMultiplayerMenu.instance.gameMode != "GunGame")
                {
                    Audio.instance.PlaySound(KillSpreeClips[4], 1f, transform.position);
                }
                else
                {
                    RoomMultiplayerMenu.instance.rankUpText.SetActive(true);
                    Audio.instance.PlaySound(levelUpClip, 1f, transform.position);
                }
                PopupInfoMessage.instance.ShowMessage("Mega Kill!", Color.red);
            }
            else if (killingSpreeMultiplier == 6)
            {
                if (RoomMultiplayerMenu.instance.gameMode != "GunGame")
                {
                    Audio.instance.PlaySound(KillSpreeClips[5], 1f, transform.position);
                }
                else
                {
                    RoomMultiplayerMenu.instance.rankUpText.SetActive(true);
                    Audio.instance.PlaySound(levelUpClip, 1f, transform.position);
                }
                PopupInfoMessage.instance.ShowMessage("Ultra Kill!", Color.red);
            }
            else if (killingSpreeMultiplier == 7)
            {
                if (RoomMultiplayerMenu.instance.gameMode != "GunGame")
                {
                    Audio.instance.PlaySound(KillSpreeClips[6], 1f, transform.position);
                }
                else
                {
                    RoomMultiplayerMenu.instance.rankUpText.SetActive(true);
                    Audio.instance.PlaySound(levelUpClip, 1f, transform.position);
                }
                PopupInfoMessage.instance.ShowMessage("Whicked Sick!", Color.red);
            }
            else if (killingSpreeMultiplier == 8)
            {
                if (RoomMultiplayerMenu.instance.gameMode != "GunGame")
                {
                    Audio.instance.PlaySound(KillSpreeClips[7], 1f, transform.position);
                }
                else
                {
                    RoomMultiplayerMenu.instance.rankUpText.SetActive(true);
                    Audio.instance.PlaySound(levelUpClip, 1f, transform.position);
                }
                PopupInfoMessage.instance.ShowMessage("Monster Kill!", Color.red);
            }
            else if (killingSpreeMultiplier == 9)
            {
                if (RoomMultiplayerMenu.instance.gameMode != "GunGame")
                {
                    Audio.instance.PlaySound(KillSpreeClips[8], 1f, transform.position);
                }
                else
                {
                    RoomMultiplayerMenu.instance.rankUpText.SetActive(true);
                    Audio.instance.PlaySound(levelUpClip, 1f, transform.position);
                }
                PopupInfoMessage.instance.ShowMessage("Holly Shit!", Color.red);
            }
            else if (killingSpreeMultiplier == 10)
            {
                if (RoomMultiplayerMenu.instance.gameMode != "GunGame")
                {
                    Audio.instance.PlaySound(KillSpreeClips[9], 1f, transform.position);
                }
                else
                {
                    RoomMultiplayerMenu.instance.rankUpText.SetActive(true);
                    Audio.instance.PlaySound(levelUpClip, 1f, transform.position);
                }
                PopupInfoMessage.instance.ShowMessage("RAMPAGE!", Color.red);
            }
        }
        else
        {
            // After a gap longer than 30 seconds the streak restarts at 1, with the same
            // first-kill feedback as streak 1.
            if (RoomMultiplayerMenu.instance.gameMode == "GunGame")
            {
                killingSpreeMultiplier = 1;
                RoomMultiplayerMenu.instance.rankUpText.SetActive(true);
                Audio.instance.PlaySound(levelUpClip, 1f, transform.position);
            }
            else
            {
                killingSpreeMultiplier = 1;
                Audio.instance.PlaySound(KillSpreeClips[0], 1f, transform.position);
                PopupInfoMessage.instance.ShowMessage("First Blood!", Color.red);
            }
        }

        // Resetting here makes the 30-second window measure the time between consecutive calls.
        KillingSpreeTimer = 0;
    }

    /// <summary>
    /// List.Find returns null when no rank has that level, so reading rankIco throws. The catch,
    /// like a null icon, falls back to Ranks[0].
    /// </summary>
    public Sprite GetRankSpriteByLevel(int level)
    {
        try
        {
            Sprite ico = Ranks.Find(s => s.level == level).rankIco;
            if (ico != null)
            {
                return ico;
            }
            else
            {
                return Ranks[0].rankIco;
            }
        }
        catch
        {
            return Ranks[0].rankIco;
        }
    }
}

/// <summary>
/// Pairs a level number with its rank icon; Awake creates one per level from 1 to 50.
/// </summary>
[System.Serializable]
public class GameRank
{
    public int level;
    public Sprite rankIco;
}
