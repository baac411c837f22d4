/*
 * Exposes two login-screen objects through a static instance set in Awake.
 */
using UnityEngine;

public class UIHandler : MonoBehaviour
{
	public static UIHandler instance;

	public GameObject LoginInterface;

	public GameObject UserInfoAndRegionSelect;

	private void Awake()
	{
		instance = this;
	}
}
