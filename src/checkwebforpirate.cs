using UnityEngine;

//sets premium and non premium weapons
public class checkwebforpirate : MonoBehaviour {
	/// <summary>
	/// Stays 1 until Start runs. After that it is 1 only when the page URL contains the given host
	/// fragment, and 0 otherwise.
	/// </summary>
	public static int SuperWeapons = 1;

	void Start() { 
		if(Application.absoluteURL.IndexOf("dorvarix") > -1)
		{
			SuperWeapons = 1;
		}
		else
		{
			SuperWeapons = 0;
		}
	}


		void OnGUI () {

		}
}
