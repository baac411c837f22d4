/*
 * Holds only a team number for other code to read.
 */
using UnityEngine;

public class TeamPicker : MonoBehaviour
{
	public int TeamID;
}
