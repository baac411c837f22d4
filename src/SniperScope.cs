using UnityEngine;

// Deactivates crosshair and weapon mesh, enables sniper scope if weapon is aimed. Scope appears at native resolution, so artifacts can be less than ideal.
[AddComponentMenu("FPS system/Weapon System/SniperScope")]
public class SniperScope : MonoBehaviour {
	
	//The scope texture. Should use a transparent alpha.
	public Texture2D scopeTexture;

	//Objects to remove when rendering the scope view. Will normally be the weapon mesh and the crosshair
	public GameObject[] objectsToDeactivate;
	
	//The gameobject's weapon script component. Assigned on awake.
	private WeaponScript weapScript;
	
	void Awake () {
		// WeaponScript must be on the same object.
		weapScript = gameObject.GetComponent<WeaponScript>();
	}
	
	//Draw the scope if the object is aimed, disable meshes in objectsToDeactivate. Else, enable those meshes.
	//Source: http://www.oldunreal.com/editing/scopetut/scopetut.html
	void OnGUI () {
		// OnGUI can run several times per frame, so SetActive is repeated on each call.
		if (weapScript.aimed) {
			// The overlay is screen-height tall and 1.8 times as wide, centred horizontally. At
			// 1920x1080 it is 1944 wide, starting at x = -12.
			GUI.DrawTexture(new Rect(Screen.width / 2 - Screen.height * 1.8f / 2, Screen.height / 2 - Screen.height / 2, Screen.height * 1.8f, Screen.height), scopeTexture);
			for (int i = 0; i < objectsToDeactivate.Length; i++) {
				objectsToDeactivate[i].SetActive(false);
			}
		} else {
			for (int i = 0; i < objectsToDeactivate.Length; i++) {
				objectsToDeactivate[i].SetActive(true);
			}
		}
	}


}
