/*
 * Destroys its own game object destroyAfter seconds after Start runs.
 */
using UnityEngine;

public class DestroyAfter : MonoBehaviour {
    public float destroyAfter = 15;

    void Start ()
    {
        Destroy(gameObject, destroyAfter);
    }
}
