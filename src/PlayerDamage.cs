using UnityEngine;
using UnityEngine.UI;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// A multiplayer player's health: takes damage from hits and explosions and flashes the screen
/// when the player lands a hit.
/// </summary>
public class PlayerDamage : Photon.MonoBehaviour
{
    public int currentHp = 100;
    /// <summary>
    /// Strength of the hit marker; set to 2 on a hit and faded out.
    /// </summary>
    public float hitMarkFade;
    public Texture2D bloodyScreen;
    public Texture2D hitMarkTexture;

    float bloodyScreenFade;
    Text hpText;

    void Start()
    {
        hpText = RoomMultiplayerMenu.instance.hpText;
    }

    /// <summary>
    /// Damage the owner's client finds on its own player: the bots' shots and the explosions of
    /// other players' grenades.
    /// </summary>
    public void ICEDoDamage(int damage)
    {
        if (photonView.isMine)
        {
            Damage(damage, null);
        }
    }

    /// <summary>
    /// Damage dealt to this player from any client (hit boxes, hazards, a destroyed vehicle); it
    /// reaches the owner, who knows the attacker as the sender.
    /// </summary>
    public void TotalDamage(float damage)
    {
        photonView.RPC("TakeDamage", PhotonTargets.All, damage);
    }

    [PunRPC]
    void TakeDamage(float damage, PhotonMessageInfo info)
    {
        if (photonView.isMine)
        {
            Damage((int)damage, info.sender);
        }
    }

    void Damage(int damage, PhotonPlayer attacker)
    {
        if (currentHp <= 0 || RoomMultiplayerMenu.instance.roundEnded)
        {
            return;
        }
        bloodyScreenFade = 2;
        currentHp -= damage;
        if (currentHp <= 0)
        {
            currentHp = 0;
            Die(attacker == PhotonNetwork.player ? null : attacker);
        }
    }

    /// <summary>
    /// The owner's player is dead: his death is counted and told to everyone, his object goes, and
    /// outside Survival he spawns again after the room's respawn time.
    /// </summary>
    void Die(PhotonPlayer killer)
    {
        RoomMultiplayerMenu room = RoomMultiplayerMenu.instance;
        int deaths = (int)PhotonNetwork.player.customProperties["Deaths"] + 1;
        PhotonNetwork.player.SetCustomProperties(new Hashtable { { "Deaths", deaths } });
        Authentication.instance.MyAccount.deaths++;
        string team = GetComponent<PlayerNetworkController>().playerTeam;
        room.photonView.RPC("PlayerKilled", PhotonTargets.All, team, killer);

        if (VehicleDetector.instance.mode != CameraMode.Normal)
        {
            VehicleDetector.instance.CurrentVehicle.SendMessage("ExitVehicle");
        }
        WaveHumanSpectatorManager.instance.PlayerDied(gameObject);
        room.Player = null;
        room.roomCamera.SetActive(true);
        PhotonNetwork.Destroy(gameObject);

        string text = killer != null ? "You were killed by " + killer.NickName : "You died";
        Text deathText = IngameInterface.instance.deathUIText;
        deathText.text = text;
        deathText.gameObject.SetActive(true);
        if (room.gameMode != "Survival")
        {
            room.StartCoroutine(room.Respawn(text, Mathf.CeilToInt(room.respawnTime)));
        }
    }

    void Update()
    {
        bloodyScreenFade = Mathf.Lerp(bloodyScreenFade, 0, Time.deltaTime * 2);
        hitMarkFade = Mathf.Lerp(hitMarkFade, 0, Time.deltaTime * 2);
        if (!photonView.isMine)
        {
            return;
        }
        // In a vehicle the shown health is the vehicle's.
        if (VehicleDetector.instance.mode != CameraMode.Normal)
        {
            hpText.text = ":" + Mathf.CeilToInt(VehicleDetector.instance.CurrentVehicle.GetComponent<VehicleDamage>().Health);
        }
        else
        {
            hpText.text = ":" + currentHp;
        }
    }

    void OnGUI()
    {
        if (!photonView.isMine)
        {
            return;
        }
        GUI.color = new Color(1, 1, 1, bloodyScreenFade);
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), bloodyScreen, ScaleMode.StretchToFill);
        GUI.color = new Color(1, 1, 1, hitMarkFade);
        // A 26x26 hit marker centred on screen.
        GUI.DrawTexture(new Rect(Screen.width / 2 - 13, Screen.height / 2 - 13, 26, 26), hitMarkTexture, ScaleMode.StretchToFill);
        GUI.color = Color.white;
    }
}
