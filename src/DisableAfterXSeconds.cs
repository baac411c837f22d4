/*
 * Each time the object is enabled, it deactivates itself again after lifeTime whole seconds.
 */
using UnityEngine;
using System.Collections;

public class DisableAfterXSeconds : MonoBehaviour {
    public int lifeTime = 2;

    void OnEnable ()
    {
        StartCoroutine(Disable());
    }
	
    IEnumerator Disable()
    {
        yield return new WaitForSeconds(lifeTime);
        gameObject.SetActive(false);
    }

}
