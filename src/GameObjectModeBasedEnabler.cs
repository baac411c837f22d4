/*
 * Shows or hides this game object to match the current game mode. Outside a Photon room the
 * single-player enemy type decides; inside one, the room's GameMode custom property picks which
 * flag is applied. An attached MultiplayerBuyGunMenu has its Start run first, before the object
 * may be deactivated.
 */
using UnityEngine;

public class GameObjectModeBasedEnabler : MonoBehaviour {

    public bool activeInImZombieModeSP;
    public bool activeInHumansVsZombiesMP;
    public bool activeInWaveZombiesMP;
    public bool activeInTDM;
    public bool activeInDM;
	public bool activeInGunGame;

    public void Start()
    {
		if (GetComponent<MultiplayerBuyGunMenu>()) {
			GetComponent<MultiplayerBuyGunMenu>().Start();
		}
		// With no room, only the ImZombie enemy type changes the object's state; any other type
		// leaves it as it was.
		if (PhotonNetwork.room == null) {
			if (ConnectMenu.instance.enemyType == "ImZombie") {
				gameObject.SetActive(activeInImZombieModeSP);
		}
		}else if ((string)PhotonNetwork.room.CustomProperties["GameMode"] == "Zombies") {
            gameObject.SetActive(activeInHumansVsZombiesMP);
        }
        else if ((string)PhotonNetwork.room.CustomProperties["GameMode"] == "WaveZombies") {
            gameObject.SetActive(activeInWaveZombiesMP);
        }
		else if ((string)PhotonNetwork.room.CustomProperties["GameMode"] == "TDM") {
			gameObject.SetActive(activeInTDM);
		}
		else if ((string)PhotonNetwork.room.CustomProperties["GameMode"] == "DM") {
			gameObject.SetActive(activeInDM);
		}
		else if ((string)PhotonNetwork.room.CustomProperties["GameMode"] == "GunGame") {
			gameObject.SetActive(activeInGunGame);
		}
    }
}
