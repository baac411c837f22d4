/*
 * Stores a Level value set in the inspector; Start and Update are empty.
 */
using UnityEngine;

public class LevelRequirement : MonoBehaviour
{
    public int Level;

    void Start ()
    {
		
	}
	
	void Update () {
		
	}
}
