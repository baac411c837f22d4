using UnityEngine;

/// <summary>
/// The gun an enemy soldier carries: where its shots leave from, and firing them.
/// </summary>
public class WeaponSync : MonoBehaviour
{
    public Transform firePoint;
    public GameObject bullet;
    public AudioClip fireSound;

    /// <summary>
    /// Fires one bullet from the fire point. The bullets of an enemy only hurt the player; a remote
    /// copy's shot is only seen and heard, and hurts nobody.
    /// </summary>
    public void Fire(bool isRemote)
    {
        Bullet shot = Instantiate(bullet, firePoint.position, firePoint.rotation).GetComponent<Bullet>();
        shot.firedByAi = true;
        shot.doDamage = false;
        shot.shooter = transform.root.gameObject;
        if (isRemote)
            shot.damageIfFiredByAI = 0;
        if (fireSound && Audio.instance)
            Audio.instance.PlaySound(fireSound, 1f, firePoint.position);
    }
}
