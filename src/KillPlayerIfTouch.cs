/*
 * Logs every collision and deals 10000 damage through PlayerDamage when the other object, or one
 * of its parents, has a PlayerNetworkController.
 */
using UnityEngine;

public class KillPlayerIfTouch : MonoBehaviour {

	public void OnCollisionEnter(Collision c)
    {
        Debug.Log("Collision began with " + c.gameObject.name);

        if(c.gameObject.GetComponent<PlayerNetworkController>() != null)
        {
            c.gameObject.GetComponent<PlayerDamage>().TotalDamage(10000);
        }
        else if(c.gameObject.GetComponentInParent<PlayerNetworkController>() != null)
        {
            // Covers colliders on child objects, taking PlayerDamage from the same parent chain.
            c.gameObject.GetComponentInParent<PlayerDamage>().TotalDamage(10000);
            
        }
        
    }

}
