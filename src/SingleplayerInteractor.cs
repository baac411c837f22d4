/*
 * Per-frame look-at interaction for single player. A ray from the main camera finds tagged objects
 * within interactionDistance and shows a prompt in the game manager's interaction text; pressing E
 * opens a buy menu or collects a pickup. While either buy menu is open, the ray step is suspended
 * so prompts do not fire behind the menu.
 */
using UnityEngine;
using UnityEngine.UI;
using ControlFreak2;

public class SingleplayerInteractor : MonoBehaviour
{
    private Text interactionText;
    private bool blockMe;
    public float interactionDistance = 20f;

    public void Start()
    {
        // The text object is read from SinglePlayerGameManager once, so the manager must exist
        // before this Start runs.
        interactionText = SinglePlayerGameManager.Instance.interactionText;
    }

    public void Update()
    {
        if (!blockMe)
        {
            RaycastHit hit;
            Transform cam = Camera.main.transform;
            // A miss, or a hit with no matching tag, hides the prompt, so it disappears as soon as
            // the player looks away.
            if (Physics.Raycast(cam.position, cam.forward, out hit, interactionDistance))
            {
                // The prompt is offered only while that object's own menu is closed. Objects with
                // this tag are expected to carry the matching buy component.
                if (hit.transform.CompareTag("BuyHealthAndAmmoObject") && !hit.transform.GetComponent<MultiplayerBuyAmmoAndHp>().buyMenu.activeInHierarchy)
                {
                    interactionText.text = "Press E to buy HP and ammo";
                    interactionText.gameObject.SetActive(true);
                    if (CF2Input.GetKeyDown(KeyCode.E))
                    {
                        // The health and ammo menu unlocks the cursor here, while the gun menu
                        // path below marks the room menu as paused instead.
                        GameResources.instance.CursorLocked = false;
                        hit.transform.GetComponent<MultiplayerBuyAmmoAndHp>().ShowMenu();
                    }
                }
                else if (hit.transform.CompareTag("BuyGunObject") && !hit.transform.GetComponent<MultiplayerBuyGunMenu>().buyMenu.activeInHierarchy)
                {
                    interactionText.text = "Press E to buy a weapon";
                    interactionText.gameObject.SetActive(true);
                    if (CF2Input.GetKeyDown(KeyCode.E))
                    {
                        RoomMultiplayerMenu.instance.isPaused = true;
                        hit.transform.GetComponent<MultiplayerBuyGunMenu>().ShowMenu();
                    }
                }
                else if (hit.transform.CompareTag("PickUpObject"))
                {
                    interactionText.text = "Press E to pick up";
                    interactionText.gameObject.SetActive(true);
                    if (CF2Input.GetKeyDown(KeyCode.E))
                    {
                        // The manager's bookkeeping is updated first: the object leaves the active
                        // list and the picked-up count rises. With 5 to spawn and 3 picked up, the
                        // popup reads "Only 2 to go!"; at 0 nothing is shown here.
                        GameObject pickedObject = hit.transform.gameObject;
                        SinglePlayerGameManager.Instance.activeCollectibleObjects.Remove(pickedObject);
                        SinglePlayerGameManager.Instance.collectibleObjectsPickedUp++;
                        int remaining = SinglePlayerGameManager.Instance.numberOfCollectibleObjectsToSpawn - SinglePlayerGameManager.Instance.collectibleObjectsPickedUp;
                        if (remaining != 0)
                        {
                            Feedback.ShowPopup("Only " + remaining + " to go!", 2f);
                        }
                        // Hiding the mesh and disabling the collider makes the object vanish and
                        // stops the ray from hitting it again. The object still lives long enough
                        // to play its sound and is destroyed one second after the clip ends.
                        pickedObject.GetComponent<MeshRenderer>().enabled = false;
                        pickedObject.GetComponent<Collider>().enabled = false;
                        AudioSource audioSource = pickedObject.GetComponent<AudioSource>();
                        audioSource.Play();
                        Destroy(pickedObject, audioSource.clip.length + 1f);
                    }
                }
                else
                {
                    interactionText.gameObject.SetActive(false);
                }
            }
            else
            {
                interactionText.gameObject.SetActive(false);
            }
        }

        // Computed after the ray step, so opening a menu blocks interaction from the next frame
        // on.
        if ((MultiplayerBuyAmmoAndHp.Instance && MultiplayerBuyAmmoAndHp.Instance.buyMenu && MultiplayerBuyAmmoAndHp.Instance.buyMenu.activeInHierarchy)
            || (MultiplayerBuyGunMenu.Instance && MultiplayerBuyGunMenu.Instance.buyMenu && MultiplayerBuyGunMenu.Instance.buyMenu.activeInHierarchy))
        {
            blockMe = true;
        }
        else
        {
            blockMe = false;
        }
    }
}
