/*
 * Attaches one Inspector-editable requirement string to a GameObject.
 */
using UnityEngine;

public class DemoRequirement : MonoBehaviour
{
	public string Requirement;
}
