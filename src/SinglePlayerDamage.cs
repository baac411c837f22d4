/*
 * Tracks the health of one single-player combatant and drives its hit feedback. DoDamage lowers
 * hp, restarts a short camera shake and sets the blood overlay. At zero hp it hides the children,
 * enables the manager's roomAL, spawns the ragdoll, ends the game and destroys the object. Update
 * fades the overlays, eases the camera toward camRot and, for the "ImZombie" enemy type, restores
 * hp after a quiet period. OnGUI draws both overlays and writes hp into the manager's shared text,
 * which Start must have fetched before any hit or draw.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

public class SinglePlayerDamage : MonoBehaviour {

    Text hpText;
    public GUISkin guiSKin;

    public int hp = 100;

    Quaternion camRot;
    Quaternion camDefaultRotation;

    public float fadeValue;
    public float hitMarkFade;

    float bloodyScreenFade;

    public GameObject ragdoll;
    public Texture2D bloodyScreen;
    public Texture2D hitMarkTexture;

    double lastTimeTookDmg;
    public int regenAfterSecondsIfZombie;

    bool once;

    public void Awake() {
        if (transform.root.GetComponent<PlayerNetworkController>() || transform.root.GetComponent<FPScontroller>()) {
            // camDefaultRotation is set only when the root carries one of these controllers, and
            // the shake coroutine later returns the camera to this value.
            camDefaultRotation = Camera.main.transform.localRotation;
        }
    }

    private void Start() {
        hpText = SinglePlayerGameManager.Instance.hpText;
    }

    public void DoDamage(int dmg) {

        // Dead already: the object goes at the end of the frame, so a later hit in this frame
        // must not die again.
        if (hp <= 0)
            return;

        if (hp > 0) {
            // Stopping running coroutines cancels an earlier shake, so its delayed reset of camRot
            // cannot cut a new shake short.
            StopAllCoroutines();

            if (AmmoDisplay.instance.mode != AmmoDisplayMode.Vehicle) {
                StartCoroutine(doCameraShake());
            }
        }

        // An alpha of 2 keeps the overlay fully opaque until the decay in Update brings it under
        // 1. At 60 fps each frame keeps about 96.7% of the value, so that takes about 20 frames,
        // or a third of a second.
        bloodyScreenFade = 2;

        hp -= dmg;

        if (hp <= 0) {
            hp = 0;
            hpText.text = ":" + 0;

            for (int i = 0; i < transform.childCount; i++) {
                transform.GetChild(i).gameObject.SetActive(false);
            }

            SinglePlayerGameManager.Instance.roomAL.enabled = true;

            //Spawn ragdoll

            Instantiate(ragdoll, transform.position, transform.rotation);

            SinglePlayerGameManager.Instance.EndGame(false);


            Destroy(gameObject);

        } else {
            // In "ImZombie" mode each non-fatal hit turns the countdown object off and on again,
            // which fires its OnDisable and OnEnable. It also stamps the hit time in seconds since
            // DateTime.MinValue.
            if (ConnectMenu.instance.enemyType == "ImZombie") {
                SinglePlayerGameManager.Instance.healthRegenCountdown.SetActive(false);
                SinglePlayerGameManager.Instance.healthRegenCountdown.SetActive(true);
                lastTimeTookDmg = DateTime.Now.Subtract(DateTime.MinValue).TotalSeconds;
            }
        }
    }

    IEnumerator doCameraShake() {

        // The int overload of Random.Range excludes its maximum, so each tilt is a whole number
        // from -10 to 9 degrees.
        camRot = Quaternion.Euler(UnityEngine.Random.Range(-10, 10), UnityEngine.Random.Range(-10, 10), 0);

        yield return new WaitForSeconds(0.1f);

        camRot = camDefaultRotation;
    }

    private void Update() {
        // Each value decays exponentially toward zero, losing about deltaTime*2 of its size every
        // frame.
        fadeValue = Mathf.Lerp(fadeValue, 0, Time.deltaTime * 2);
        bloodyScreenFade = Mathf.Lerp(bloodyScreenFade, 0, Time.deltaTime * 2);
        hitMarkFade = Mathf.Lerp(hitMarkFade, 0, Time.deltaTime * 2);

        if (Camera.main) {
            Camera.main.transform.localRotation = Quaternion.Slerp(Camera.main.transform.localRotation, camRot, Time.deltaTime * 15);
        }

        // A zero lastTimeTookDmg means no hit has happened yet, so regeneration waits for the
        // first hit. After that, hp is set back to 100 on every frame once more than
        // regenAfterSecondsIfZombie seconds have passed.
        if (ConnectMenu.instance.enemyType == "ImZombie" && lastTimeTookDmg != 0) {
            if (DateTime.Now.Subtract(DateTime.MinValue).TotalSeconds - lastTimeTookDmg > regenAfterSecondsIfZombie) {
                hp = 100;
            }
        }
    }

    private void OnGUI() {
        GUI.skin = guiSKin;
        GUI.color = new Color(1, 1, 1, 0.9f);
        GUI.depth = 10;

        GUI.color = new Color(1, 1, 1, bloodyScreenFade);
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), bloodyScreen, ScaleMode.StretchToFill);
        GUI.color = new Color(1, 1, 1, 0.9f);

        GUI.color = new Color(1, 1, 1, hitMarkFade);
        // A 26×26 hit mark is centred on the screen by offsetting it 13 pixels from the midpoint.
        GUI.DrawTexture(new Rect(Screen.width / 2 - 13, Screen.height / 2 - 13, 26, 26), hitMarkTexture, ScaleMode.StretchToFill);

        // On foot only the player's own instance, beside AmmoDisplay, writes the shared hp text, not
        // a vehicle's.
        if (AmmoDisplay.instance.mode == AmmoDisplayMode.Normal && GetComponent<AmmoDisplay>()) {
            hpText.text = ":" + hp;
        } else if (!SinglePlayerGameManager.Instance.gameOver && AmmoDisplay.instance.mode == AmmoDisplayMode.Vehicle) {
            // In a vehicle, the shown value is the vehicle's own hp and not the player's.
            hpText.text = ":" + AmmoDisplay.instance.CurrentVehicle.GetComponent<SinglePlayerDamage>().hp;
        }
    }
}
