using UnityEngine;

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

    /// <summary>
    /// RPC sent to every copy when someone hits the bot.
    /// </summary>
    [PunRPC]
    void ApplyDamage(int damage, PhotonPlayer attacker)
    {
        throw new System.NotImplementedException("issue 8");
    }
}
