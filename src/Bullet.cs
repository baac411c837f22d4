/*
 * Moves a projectile by hand each frame and resolves what it hits. Update steps a position by
 * velocity times frame time and raycasts from a stored earlier position to it, so a fast bullet
 * cannot skip over colliders between frames. On the first hit it pushes rigidbodies, spawns impact
 * effects, and then settles damage. Networked players, multiplayer bots (through an RPC, updating
 * Photon player and room properties for kills and team scores), single-player bots (through direct
 * calls to AI and SinglePlayerGameManager) and other objects (through SendMessageUpwards) are each
 * handled differently. Once it has hit, hasHit stops all further movement while the object waits
 * to be destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using ExitGames.Client.Photon;

using Hashtable = ExitGames.Client.Photon.Hashtable;
using DalvoMex.Utilities.Unity.Singleton;

public class Bullet : MonoBehaviour {
  public GameObject shooter;
  /// <summary>
  /// Damage taken by a Player-tagged root when this bullet hits it in an offline game, with no
  /// Photon room.
  /// </summary>
  public int damageIfFiredByAI = 10;

  public bool firedByAi;
  /// <summary>
  /// Units per second along the bullet's forward axis; velocity is fixed from it in Start, so later
  /// changes don't alter the flight.
  /// </summary>
  public int speed = 500;
  public float life = 3;
  /// <summary>
  /// Used only for targets that are neither kind of bot, passed through SendMessageUpwards.
  /// </summary>
  public int damage = 20;
  public int impactForce = 10;
  public bool impactHoles = true;
  /// <summary>
  /// Effect prefabs are chosen by matching their name to the hit object's tag; a prefab named Metal
  /// is also used for shields.
  /// </summary>
  public List<GameObject> impactObjects = new List<GameObject> ();
  [HideInInspector]
  public bool doDamage;
  Vector3 velocity;
  Vector3 newPos;
  Vector3 oldPos;
  /// <summary>
  /// Set on the first hit so that later Update calls do nothing while the destroy is pending.
  /// </summary>
  bool hasHit;

  void Start () {
    newPos = transform.position;
    oldPos = newPos;

    velocity = speed * transform.forward;

    Destroy (gameObject, life);
  }
  public int aiHeadshotDamage;
  public int aiDamage;

  void Update () {
    if (hasHit) return;
    // For example, a speed of 500 and a 0.02 s frame advance newPos by 10 units.
    newPos += velocity * Time.deltaTime;
    Vector3 pos = newPos - oldPos;
    float magnitude = pos.magnitude;

    RaycastHit hit;
    // magnitude > 0 skips the cast when newPos has not moved away from oldPos.
    if (magnitude > 0 && Physics.Raycast (oldPos, pos, out hit, magnitude)) {
      newPos = hit.point;
      hasHit = true;

      // Rotates effect prefabs so that their up axis follows the surface normal.
      Quaternion rot = Quaternion.FromToRotation (Vector3.up, hit.normal);

      //add force to a rigidbody
      if (hit.rigidbody) {
        hit.rigidbody.AddForce (transform.forward * impactForce, ForceMode.Impulse);
      }

      //impact holes
      if (impactHoles == true) {
        for (int i = 0; i < impactObjects.Count; i++) {
          if (hit.transform.tag == impactObjects[i].name) {
            Instantiate (impactObjects[i], hit.point, rot);
          }
        }
      }

      // Destroy takes effect at the end of the frame, so the damage handling below still runs.
      Destroy (gameObject);

      if (hit.transform.CompareTag ("Shield")) {
        for (int i = 0; i < impactObjects.Count; i++) {
          if (impactObjects[i].name == "Metal") {
            Instantiate (impactObjects[i], hit.point, rot);
          }
        }
        // Shields stop the bullet without any damage; returning also skips the final position
        // update.
        return;
      }

      if (hit.collider.GetComponentInParent<PlayerNetworkController> () != null) {
        if (hit.collider.CompareTag ("Capsule") && firedByAi) {

          // Team 2 scores only if 10 damage takes hp below zero: hp 8 gives -2 and scores, while
          // hp 10 gives 0 and does not.
          if (hit.transform.root.GetComponent<PlayerDamage> ().currentHp - 10 < 0 && (string) PhotonNetwork.room.customProperties["GameMode"] == "YouVsBots") // YouVsBots Team 2 = Enemies
          {
            int currentteam2score = (int) PhotonNetwork.room.customProperties["Team2Score"];
            currentteam2score++;
            var hash = new Hashtable ();
            hash.Add ("Team2Score", currentteam2score);
            PhotonNetwork.room.SetCustomProperties (hash);
          }

          hit.transform.root.GetComponent<PlayerDamage> ().ICEDoDamage (10);

        } else if (hit.transform.root.gameObject == RoomMultiplayerMenu.instance.Player && firedByAi == false) {
          // A bullet not fired by a bot that hits the local player ends here, with no hit sound.
          return;
        }

        // In Survival and YouVsBots a player hit ends after the sound; in other modes it falls
        // through to the checks below.
        Audio.instance.PlaySound (HitSound, 1, hit.point);
        if ((string) PhotonNetwork.room.customProperties["GameMode"] == "Survival" ||
          (string) PhotonNetwork.room.customProperties["GameMode"] == "YouVsBots") {
          return;
        }
      }
      // Reached by non-player hits and by player hits outside Survival and YouVsBots; only targets
      // not tagged Player, and only when doDamage is set, take damage below.
      if (hit.transform.tag != "Player" && doDamage == true) {
        if (hit.transform.root.GetComponent<MultiplayerAi> ()) {
          var ai = hit.transform.root.GetComponent<MultiplayerAi> ();
          // An idle bot turns to attack whoever fired this bullet; a bot that already has a target
          // keeps it.
          if (!ai.objectToAttack) {
            ai.objectToAttack = shooter;
            ai.state = AiStates.Attack;
          }
          if (hit.transform.gameObject.name == "Head") {
            // Bots already at zero or negative health take no further hits.
            if (ai.health > 0) {
              // Whether the hit kills is judged from the bot's health before the RPC lands; for
              // example, health 30 and a 50 headshot give -20, so it counts as a kill.
              if (ai.health - aiHeadshotDamage <= 0) {
                // AllBuffered also delivers the damage to players who join later, and the shooter
                // is passed along with the amount.
                hit.transform.gameObject.transform.root.gameObject.GetPhotonView ().RPC ("ApplyDamage", PhotonTargets.AllBuffered, aiHeadshotDamage, PhotonNetwork.player);
                IngameInterface.instance.headshot = true;
                IngameInterface.instance.upgradePoints += ai.killHeadshotMoneyReward;

                GameResources.instance.GetExp (ai.killHeadshotXpReward);
                if (RoomMultiplayerMenu.instance.Player != null) RoomMultiplayerMenu.instance.Player.GetComponent<PlayerDamage> ().hitMarkFade = 2;
                int playerKills = (int) PhotonNetwork.player.customProperties["Kills"];
                playerKills++;
                // The kill count is written into the local table as well as sent with
                // SetCustomProperties.
                PhotonNetwork.player.customProperties["Kills"] = playerKills;
                var hash = new Hashtable ();
                hash.Add ("Kills", playerKills);
                PhotonNetwork.player.SetCustomProperties (hash);
                if ((string) PhotonNetwork.room.customProperties["GameMode"] == "YouVsBots") // YouVsBots TEam  1 = YOU !
                {
                  int currentteam1score = (int) PhotonNetwork.room.customProperties["Team1Score"];
                  currentteam1score++;
                  hash = new Hashtable ();
                  hash.Add ("Team1Score", currentteam1score);
                  PhotonNetwork.room.SetCustomProperties (hash);
                }
              } else {
                hit.transform.gameObject.transform.root.gameObject.GetPhotonView ().RPC ("ApplyDamage", PhotonTargets.AllBuffered, aiHeadshotDamage, PhotonNetwork.player);
                // A non-lethal hit earns the damage amount as points and shows the total as "+$
                // N".
                IngameInterface.instance._upgradePoints += aiHeadshotDamage;
                IngameInterface.instance.upgradePointsText.text = "+$ " + IngameInterface.instance._upgradePoints.ToString ();
                if (RoomMultiplayerMenu.instance.Player != null) RoomMultiplayerMenu.instance.Player.GetComponent<PlayerDamage> ().hitMarkFade = 2;
              }
            }
          } else {
            if (ai.health > 0) {
              if (ai.health - aiDamage <= 0) {
                hit.transform.gameObject.transform.root.gameObject.GetPhotonView ().RPC ("ApplyDamage", PhotonTargets.AllBuffered, aiDamage, PhotonNetwork.player);
                IngameInterface.instance.upgradePoints += ai.killMoneyReward;
                GameResources.instance.GetExp (ai.killXpReward);
                if (RoomMultiplayerMenu.instance.Player != null) RoomMultiplayerMenu.instance.Player.GetComponent<PlayerDamage> ().hitMarkFade = 2;
                int playerKills = (int) PhotonNetwork.player.customProperties["Kills"];
                playerKills++;
                PhotonNetwork.player.customProperties["Kills"] = playerKills;
                var hash = new Hashtable ();
                hash.Add ("Kills", playerKills);
                PhotonNetwork.player.SetCustomProperties (hash);
                if ((string) PhotonNetwork.room.customProperties["GameMode"] == "YouVsBots") // YouVsBots TEam  1 = YOU !
                {
                  int currentteam1score = (int) PhotonNetwork.room.customProperties["Team1Score"];
                  currentteam1score++;
                  hash = new Hashtable ();
                  hash.Add ("Team1Score", currentteam1score);
                  PhotonNetwork.room.SetCustomProperties (hash);
                }
              } else {
                hit.transform.gameObject.transform.root.gameObject.GetPhotonView ().RPC ("ApplyDamage", PhotonTargets.AllBuffered, aiDamage, PhotonNetwork.player);
                IngameInterface.instance._upgradePoints += aiDamage;
                IngameInterface.instance.upgradePointsText.text = "+$ " + IngameInterface.instance._upgradePoints.ToString ();
                if (RoomMultiplayerMenu.instance.Player != null) RoomMultiplayerMenu.instance.Player.GetComponent<PlayerDamage> ().hitMarkFade = 2;
              }
            }
          }
        } else if (hit.transform.root.GetComponent<AI> ()) {
          var ai = hit.transform.root.GetComponent<AI> ();
          if (hit.transform.gameObject.name == "Head") {
            // A bot killed earlier in this frame, still in the scene, takes no further hits.
            if (ai.health > 0) {
              if (ai.health - aiHeadshotDamage <= 0) {
                // Single-player bots take damage by direct call, and a kill also removes the bot
                // from the spawner's alive list.
                ai.ApplyDamage (aiHeadshotDamage);
                SinglePlayerGameManager.Instance.headshot = true;
                SinglePlayerGameManager.Instance.upgradePoints += ai.HeadshotReward;
                AiSpawner.Instance.aiAlive.Remove (hit.transform.root.gameObject);

                AmmoDisplay.instance.GetComponent<SinglePlayerDamage> ().hitMarkFade = 2;
              } else {
                ai.ApplyDamage (aiHeadshotDamage);
                ai.React ();
                SinglePlayerGameManager.Instance._upgradePoints += aiHeadshotDamage;
              }
            }
            if (AmmoDisplay.instance != null)
              AmmoDisplay.instance.GetComponent<SinglePlayerDamage> ().hitMarkFade = 2;
          } else {
            if (ai.health > 0) {
              if (ai.health - aiDamage <= 0) {
                ai.ApplyDamage (aiDamage);
                SinglePlayerGameManager.Instance.upgradePoints += ai.KillReward;
                AiSpawner.Instance.aiAlive.Remove (hit.transform.root.gameObject);
              } else {
                ai.ApplyDamage (aiDamage);
                ai.React ();
                SinglePlayerGameManager.Instance._upgradePoints += aiDamage;
              }
            }
            AmmoDisplay.instance.GetComponent<SinglePlayerDamage> ().hitMarkFade = 2;
          }
        } else {
          // DontRequireReceiver lets hits on objects without an ApplyDamage method pass without an
          // error.
          hit.transform.SendMessageUpwards ("ApplyDamage", damage, SendMessageOptions.DontRequireReceiver);
        }
      } else if (hit.transform.root.tag == "Player" && PhotonNetwork.room == null) {
        hit.transform.root.GetComponent<SinglePlayerDamage> ().DoDamage (damageIfFiredByAI);
      }
      //      Test shield
      if (hit.collider.GetComponent<SpawnProtection> () != null) {

        // Spawn protection is told of the hit whichever damage branch ran before.
        hit.collider.GetComponent<SpawnProtection> ().GetHit ();
      }
      Destroy (gameObject, 1);
    }
    // oldPos is read before the transform moves, so it lags one step behind; after the first frame
    // each ray spans the last two steps. After a hit, the transform snaps to the hit point.
    oldPos = transform.position;
    transform.position = newPos;
  }

  public AudioClip HitSound;

}
