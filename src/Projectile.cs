/*
 * Flies a rigidbody projectile until impact or a timer, then spawns an explosion carrying this
 * projectile's isRemote flag and removes itself. Copies with a PhotonView are destroyed over the
 * network by their owner; objects without one are destroyed locally.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]

public class Projectile : MonoBehaviour
{

    public GameObject explosion;
    public float destroyDelay = 0;
    public float timeOut = 3;
    public bool isRemote = true;
    public GameObject[] objectsToDestroy;
    public bool ApplyProjectileForceOnStart = false;

    private ContactPoint contact;
    private Quaternion rotation;
    private bool killed;

    private void Start()
    {
        // With a destroyDelay, collisions do not end the projectile and it explodes after that
        // delay; otherwise it explodes at the first collision or after timeOut.
        if (destroyDelay > 0)
        {
            Invoke("Kill", destroyDelay);
        }
        else
        {
            Invoke("Kill", timeOut);
        }
    }

    void FixedUpdate()
    {

        if (!ApplyProjectileForceOnStart)
        {
            // Keeps the nose pointing along the current velocity.
            transform.rotation = Quaternion.LookRotation(GetComponent<Rigidbody>().velocity);
        }
        else
        {
            // An impulse of 5 along forward is added on every physics step, not just once.
            GetComponent<Rigidbody>().AddForce(transform.forward * 5, ForceMode.Impulse);
        }

    }

    void OnCollisionEnter(Collision collision)
    {
        contact = collision.contacts[0];
        // The explosion is oriented so its up axis matches the surface normal at the first
        // contact.
        rotation = Quaternion.FromToRotation(Vector3.up, contact.normal);
        if (destroyDelay > 0)
        {
            return;
        }
        Kill();
    }

    void Kill()
    {
        // A copy that waits for its owner's network destroy explodes only once.
        if (killed)
            return;
        killed = true;
        GameObject instantiatedExplosion = Instantiate(explosion, transform.position, rotation);
        instantiatedExplosion.GetComponent<ExplosionDamage>().isRemote = isRemote;
       
        var emitter = GetComponentInChildren<ParticleSystem>();

        if (emitter)
        {
            emitter.Stop();
        }

        // Children are unparented first, so trails and similar effects outlive the projectile.
        transform.DetachChildren();

        if (gameObject.GetPhotonView())
        {
            // Only the owning client may network-destroy the object.
            if (gameObject.GetPhotonView().isMine)
            {
                PhotonNetwork.Destroy(gameObject);
            }
        }
        else
	 {
            Destroy(gameObject);
        }

        if (objectsToDestroy.Length > 0)
        {
            for (int i = 0; i < objectsToDestroy.Length; i++)
            {
                Destroy(objectsToDestroy[i]);
            }
        }
    }
}
