/*
 * One selectable map button on the single-player create menu. Unlocked maps are kept per enemy
 * type and game mode as a semicolon-separated PlayerPrefs string. The slot marked
 * setSelectedOnStart seeds that list with its own map and clicks itself, and every slot sets its
 * lock icon from the list. Clicking an unlocked slot ticks it, unticks the other slots and stores
 * the map on SingleplayerCreateMenu.
 */
using DalvoMex.Utilities.Unity.Singleton;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class SingleplayerMapSlot : MonoBehaviour, IPointerClickHandler
{
    [Tooltip("DONT SET THIS TWICE!")]
    public bool setSelectedOnStart;
    public string mapName;
    public GameObject lockIcon;

    public GameObject tickIcon;

    private SingleplayerMapSlot[] mapSlots;

    public bool isLocked;

    public List<string> unlockedMaps;

    public void Awake()
    {
        // Gathers the sibling slots once. FindObjectsOfType returns only active objects, so a slot
        // that is inactive at this moment is never unticked by others.
        mapSlots = FindObjectsOfType<SingleplayerMapSlot>();
    }

    public void OnEnable()
    {
        if (!PlayerPrefs.HasKey(ConnectMenu.instance.enemyType + ConnectMenu.instance.gameMode + "UnlockedMaps") && setSelectedOnStart)
        {
            PlayerPrefs.SetString(ConnectMenu.instance.enemyType + ConnectMenu.instance.gameMode + "UnlockedMaps", mapName + ";");
        }
        // A stored "A;B;" splits into A, B and an empty string; the empty entry matches no map
        // name.
        unlockedMaps = new List<string>(PlayerPrefs.GetString(ConnectMenu.instance.enemyType + ConnectMenu.instance.gameMode + "UnlockedMaps").Split(";".ToCharArray()));

        if (setSelectedOnStart)
            OnPointerClick(new PointerEventData(FindObjectOfType<EventSystem>()));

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

    #region IPointerClickHandler implementation

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!isLocked)
        {
            tickIcon.SetActive(true);
            Singleton<SingleplayerCreateMenu>.Instance.selectedMap = mapName;
            // Deselect the other buttons
            foreach (SingleplayerMapSlot mapSlot in mapSlots)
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

    #endregion
}
