/*
 * Each time the object is enabled, it deactivates itself after lifeTime seconds, which may be
 * fractional.
 */
using UnityEngine;
using System.Collections;

public class DisableSeconds : MonoBehaviour {
    public float lifeTime = 0.6f;

    void OnEnable()
    {
        StartCoroutine(Disable());
    }

    IEnumerator Disable()
    {
        yield return new WaitForSeconds(lifeTime);
        gameObject.SetActive(false);
    }

}
