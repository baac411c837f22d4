using UnityEngine;

/// <summary>
/// The gun an enemy soldier carries: where its shots leave from, and firing them.
/// </summary>
public class WeaponSync : MonoBehaviour
{
    public Transform firePoint;

    public void Fire(bool isRemote)
    {
        throw new System.NotImplementedException("issue 7");
    }
}
