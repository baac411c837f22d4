using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// A bot in a multiplayer room: its health, its target, and the money and experience its killer
/// gets.
/// </summary>
public class MultiplayerAi : Photon.MonoBehaviour
{
    public int health;
    public AiStates state;
    public GameObject objectToAttack;

    [Header("Rewards")]
    public int killMoneyReward;
    public int killHeadshotMoneyReward;
    public int killXpReward;
    public int killHeadshotXpReward;

    [Header("Attack")]
    public float attackDistance = 2;
    public float attackRate = 1;
    public int attackDamage = 10;
    /// <summary>
    /// A soldier's gun; a bot without one hits the players it reaches.
    /// </summary>
    public WeaponSync weapon;
    public GameObject ragdoll;

    NavMeshAgent agent;
    float attackTimer;
    Vector3 remotePos;
    Quaternion remoteRot;

    void Awake()
    {
        agent = GetComponent<NavMeshAgent>();
    }

    /// <summary>
    /// The owner (the master) moves the bot: it hunts the player it was hit by or the nearest one,
    /// and attacks once in reach.
    /// </summary>
    void Update()
    {
        if (!photonView.isMine)
        {
            // A remote copy eases toward where the master's bot is.
            transform.position = Vector3.Lerp(transform.position, remotePos, 10f * Time.deltaTime);
            transform.rotation = Quaternion.Lerp(transform.rotation, remoteRot, 10f * Time.deltaTime);
            return;
        }
        if (health <= 0)
        {
            return;
        }
        if (!objectToAttack)
        {
            objectToAttack = Nearest();
            state = objectToAttack ? AiStates.Attack : AiStates.Idle;
            if (!objectToAttack)
            {
                return;
            }
        }
        Vector3 target = objectToAttack.transform.position;
        attackTimer += Time.deltaTime;
        if (Vector3.Distance(transform.position, target) > attackDistance)
        {
            agent.SetDestination(target);
            return;
        }
        agent.SetDestination(transform.position);
        transform.LookAt(new Vector3(target.x, transform.position.y, target.z));
        if (attackTimer >= attackRate)
        {
            attackTimer = 0;
            photonView.RPC("Attack", PhotonTargets.All, objectToAttack.transform.root.gameObject.GetPhotonView().viewID);
        }
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            stream.SendNext(transform.position);
            stream.SendNext(transform.rotation);
            return;
        }
        remotePos = (Vector3)stream.ReceiveNext();
        remoteRot = (Quaternion)stream.ReceiveNext();
    }

    GameObject Nearest()
    {
        GameObject best = null;
        foreach (PlayerNetworkController p in FindObjectsOfType<PlayerNetworkController>())
        {
            if (!p.onVehicle && (!best || Vector3.Distance(p.transform.position, transform.position) < Vector3.Distance(best.transform.position, transform.position)))
            {
                best = p.gameObject;
            }
        }
        return best;
    }

    /// <summary>
    /// RPC to every copy: the bot attacks a player. A soldier shoots at him on every client; a
    /// bot without a gun hits him, and the player's owner takes the damage.
    /// </summary>
    [PunRPC]
    void Attack(int viewID)
    {
        PhotonView view = PhotonView.Find(viewID);
        if (!view)
        {
            return;
        }
        if (weapon)
        {
            weapon.firePoint.LookAt(view.transform.position + Vector3.up);
            weapon.Fire(!photonView.isMine);
        }
        else
        {
            view.GetComponent<PlayerDamage>().ICEDoDamage(attackDamage);
        }
    }

    /// <summary>
    /// RPC sent to every copy when someone hits the bot.
    /// </summary>
    [PunRPC]
    void ApplyDamage(int damage, PhotonPlayer attacker)
    {
        if (health <= 0)
        {
            return;
        }
        health -= damage;
        if (health > 0)
        {
            return;
        }
        if (ragdoll)
        {
            GameObject body = Instantiate(ragdoll, transform.position, transform.rotation);
            randomTexture look = GetComponentInChildren<randomTexture>();
            ZombieRagdollTexturizer texturizer = body.GetComponent<ZombieRagdollTexturizer>();
            if (look && texturizer)
            {
                texturizer.applyNewTexture(look.activeTexture);
            }
        }
        if (MultiplayerWaveManager.instance)
        {
            MultiplayerWaveManager.instance.aiAlive.Remove(gameObject);
        }
        WaveZombieSpectatorManager.instance.ZombieDied(gameObject);
        if (photonView.isMine)
        {
            PhotonNetwork.Destroy(gameObject);
        }
    }
}
