/*
 * Marks this object as the weapon a player may pick up while the player's root, tagged Player, is
 * inside its trigger, and clears that mark when the player leaves.
 */
using UnityEngine;

public class WeaponItem : MonoBehaviour {

    void OnTriggerEnter(Collider other)
    {
        if(other.transform.root.tag == "Player")
        {
            WeaponPickUp pickUp = other.transform.root.GetComponent<WeaponPickUp>();
            pickUp.AssignWeapon(this.gameObject);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.transform.root.tag == "Player")
        {
            WeaponPickUp pickUp = other.transform.root.GetComponent<WeaponPickUp>();
            // The mark is cleared only if it still points here, so leaving an older item keeps a
            // newer one.
            if (pickUp.WeaponToPick == this.gameObject)
            {
                pickUp.WeaponToPick = null;
            }
        }
    }
}
