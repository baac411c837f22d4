/*
 * Deactivates its GameObject at Start when the game mode is GunGame or FindObject.
 */
using UnityEngine;

public class DisableIfNewMod : MonoBehaviour {

    void Start()
    {
		RoomMultiplayerMenu menu = RoomMultiplayerMenu.instance;
      if(menu.gameMode=="GunGame" || menu.gameMode=="FindObject")
      {
      		gameObject.SetActive(false);
      }
    }
}
