/*
 * A clickable map slot in the single-player menu. On Awake it reads the unlocked maps for the
 * current enemy type and mode from PlayerPrefs and shows a lock when its map is absent. A slot
 * flagged setSelectedOnStart selects itself. Clicking an unlocked slot ticks it, clears the other
 * slots' ticks and stores its map name in SingleplayerCreateMenuSP.Instance.selectedMap. Clicking
 * a locked one shows a popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class SingleplayerMapSlotSP : MonoBehaviour, IPointerClickHandler
{

    [Tooltip("DONT SET THIS TWICE!")]
    public bool setSelectedOnStart;

    public string mapName;
    public GameObject lockIcon;
    public GameObject tickIcon;
    SingleplayerMapSlotSP[] mapSlots;

    public bool isLocked;
    public List<string> unlockedMaps;

    public void Awake()
    {
        // FindObjectsOfType returns only active slots, and each slot keeps its own copy of the
        // array.
        mapSlots = FindObjectsOfType<SingleplayerMapSlotSP>();
        unlockedMaps = new List<string>(PlayerPrefs.GetString(ConnectMenu.instance.enemyType+ConnectMenu.instance.gameMode + "UnlockedMaps").Split(";".ToCharArray()));
        // This self-click runs before isLocked is computed below, so it sees the serialized
        // isLocked value.
        if (setSelectedOnStart)
        {
            OnPointerClick(new PointerEventData(FindObjectOfType<EventSystem>()));
        }

        if (unlockedMaps.Contains(mapName))
        {
            lockIcon.SetActive(false);
            isLocked = false;
        }
        else
        {
            lockIcon.SetActive(true);
            isLocked = true;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!isLocked)
        {
            tickIcon.SetActive(true);
            SingleplayerCreateMenuSP.Instance.selectedMap = mapName;
            foreach (SingleplayerMapSlotSP mapSlot in mapSlots)
            {
                if (this != mapSlot)
                {
                    mapSlot.tickIcon.SetActive(false);
                }
            }
        }
        else
        {
            Feedback.ShowPopup("You need to unlock the maps before this one for this game mode before you can play this one!", 4);
        }
    }

}
