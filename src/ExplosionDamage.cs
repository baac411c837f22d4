/*
 * Applies one explosion at the object's position when it spawns. Colliders within explosionRadius
 * take damage that falls off linearly with distance, then rigidbodies in the same radius get an
 * explosion force, and the object is removed after a short particle burst. With isRemote false,
 * this client deals damage to AIs and players on other teams and collects kill and damage rewards.
 * With isRemote true, it only passes damage to the local player damage components it finds, and
 * does nothing there in Survival rooms.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class ExplosionDamage : MonoBehaviour
{

    public bool isRemote;
    /// <summary>
    /// Used both for the damage falloff and for the force radius.
    /// </summary>
    public float explosionRadius = 5;
    public float explosionPower = 10;
    /// <summary>
    /// Damage at zero distance, scaled down to 0 at the edge of the radius.
    /// </summary>
    public float explosionDamage = 100;
    /// <summary>
    /// Seconds before destruction, counted after the half-second particle wait when a
    /// ParticleSystem exists.
    /// </summary>
    public float explosionTimeout = 2;
    GameObject player1;
    private IEnumerator Start()
    {
	
        var explosionPosition = transform.position;
        var colliders = Physics.OverlapSphere(explosionPosition, explosionRadius);

        foreach (var hit in colliders)
        {
            // Distance is taken to the nearest point of the collider's bounds, so a large body is
            // hurt by its near edge rather than by its centre.
            var closestPoint = hit.ClosestPointOnBounds(explosionPosition);

            var distance = Vector3.Distance(closestPoint, explosionPosition);

            // Example: radius 5, damage 100, nearest point 2 away gives 1 - 0.4 = 0.6, so 60
            // damage. A distance of 5 or more clamps to 0. The value is truncated to int for AIs
            // and in the remote branch.
            var hitPoint = 1.0f - Mathf.Clamp01(distance / explosionRadius);

            hitPoint *= explosionDamage;

            if (!isRemote)
            {
                if (hit.transform.root.GetComponent<MultiplayerAi>())
                {
                    MultiplayerAi ai = hit.transform.root.GetComponent<MultiplayerAi>();
                    // The kill test uses the locally known health before the damage RPC, and
                    // decides whether this client earns the kill rewards or per-hit points.
                    if (ai.health > 0)
                        if (ai.health - (int)hitPoint <= 0)
                        {
                            // Buffered to all, so clients that join later replay the damage; the
                            // local player is passed as the damage source.
                            hit.transform.gameObject.transform.root.gameObject.GetPhotonView().RPC("ApplyDamage", PhotonTargets.AllBuffered, (int)hitPoint,PhotonNetwork.player);
                            IngameInterface.instance.upgradePoints += ai.killMoneyReward;
                            GameResources.instance.GetExp(ai.killXpReward);

                            // The Kills property is read, incremented, stored locally and pushed
                            // with SetCustomProperties, so other clients see the new count.
                            int i = (int)PhotonNetwork.player.customProperties["Kills"];
                            i++;
                            Authentication.instance.MyAccount.kills++;
                            PhotonNetwork.player.customProperties["Kills"] = i;
                            Hashtable hash = new Hashtable() { { "Kills", i } };
                            PhotonNetwork.player.SetCustomProperties(hash);
                        }
                        else
                        {
                            hit.transform.gameObject.transform.root.gameObject.GetPhotonView().RPC("ApplyDamage", PhotonTargets.AllBuffered, (int)hitPoint,PhotonNetwork.player);
                            // A hit that does not kill pays points equal to the truncated damage.
                            IngameInterface.instance._upgradePoints += (int)hitPoint;
                        }
                }
                else if (hit.transform.root.GetComponent<AI>())
                {
                    AI ai = hit.transform.root.GetComponent<AI>();
                    // An AI already dead, such as by another of its colliders in this blast, is left
                    // alone, so its kill pays once.
                    if (ai.health > 0)
                        if (ai.health - (int)hitPoint <= 0)
                        {
                            ai.ApplyDamage((int)hitPoint);
                            SinglePlayerGameManager.Instance.upgradePoints += ai.KillReward;
                        }
                        else
                        {
                            ai.ApplyDamage((int)hitPoint);
                            SinglePlayerGameManager.Instance._upgradePoints += (int)hitPoint;
                        }
                }
                else if (hit.transform.root != RoomMultiplayerMenu.instance.Player)
                {
                    if (hit.transform.root.GetComponent<PlayerNetworkController>())
                    {
                        // In DM every other player is hit; in other modes only players whose
                        // playerTeam differs from the local TeamName are hit.
                        if ((string)PhotonNetwork.room.customProperties["GameMode"] == "DM")
                        {
                            // SendMessageUpwards passes the float damage to ApplyDamage handlers
                            // on the collider and its parents, and a missing handler is ignored.
                            hit.SendMessageUpwards("ApplyDamage", hitPoint, SendMessageOptions.DontRequireReceiver);
                        }
                        else
                        {
                            if (hit.transform.root.GetComponent<PlayerNetworkController>().playerTeam != PhotonNetwork.player.CustomProperties["TeamName"].ToString())
                            {
                                hit.SendMessageUpwards("ApplyDamage", hitPoint, SendMessageOptions.DontRequireReceiver);
                            }                          
                        }
                    }
                    else
                    {
                        hit.SendMessageUpwards("ApplyDamage", hitPoint, SendMessageOptions.DontRequireReceiver);
                    }

                }
            }
            else
            {
                // Remote explosions hurt only through the local damage components. Offline, with
                // no room, they always apply.
                if (PhotonNetwork.room == null || PhotonNetwork.room.CustomProperties["GameMode"].ToString().Trim() != "Survival")
                {
                    if (hit.transform.root.GetComponent<PlayerDamage>())
                    {
                        hit.transform.root.GetComponent<PlayerDamage>().ICEDoDamage((int)hitPoint);
                    }
                    else if (hit.transform.root.GetComponent<SinglePlayerDamage>())
                    {
                        hit.transform.root.GetComponent<SinglePlayerDamage>().DoDamage((int)hitPoint);
                    }
                }
            }
        }

        // The sphere is queried again after damage. Force only goes to colliders that have a
        // Rigidbody on their own object, not on their root.
        colliders = Physics.OverlapSphere(explosionPosition, explosionRadius);
        foreach (var nearbyObject in colliders)
        {
            var rb = nearbyObject.GetComponent<Rigidbody>();

            if (rb)
            {
                // The upwards modifier of 3 lowers the apparent origin, so objects are lifted as
                // well as pushed.
                rb.AddExplosionForce(explosionPower, explosionPosition, explosionRadius, 3.0f);
            }
        }

        if (GetComponent<ParticleSystem>())
        {
            GetComponent<ParticleSystem>().Play();
            // Emission runs for half a second before stopping, and Destroy then waits
            // explosionTimeout more so live particles can fade.
            yield return new WaitForSeconds(0.5f);
            GetComponent<ParticleSystem>().Stop();
        }
        Destroy(gameObject, explosionTimeout);
    }
}
