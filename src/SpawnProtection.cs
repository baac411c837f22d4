/*
 * Hit flash on a protection shell. It starts fully transparent; GetHit resets the colour to
 * ProtectionColor at that colour's own alpha and plays HitClip at this position. Update then
 * lowers alpha by 5 per second down to 0, so a fully opaque flash fades out in 0.2 seconds.
 */
using UnityEngine;

public class SpawnProtection : MonoBehaviour
{
	public string Team;

	public Color ProtectionColor = Color.red;

	public AudioClip HitClip;

	private Color current;

	private void Start()
	{
		current = ProtectionColor;
		current.a = 0f;
		GetComponent<Renderer>().material.color = current;
	}

	private void Update()
	{
		current.a -= 5f * Time.deltaTime;
		if (current.a <= 0f)
		{
			current.a = 0f;
		}
		GetComponent<Renderer>().material.color = current;
	}

	public void GetHit()
	{
		current = ProtectionColor;
		Audio.instance.PlaySound(HitClip, 1f, base.transform.position);
	}
}
