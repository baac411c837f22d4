using UnityEngine;

public class ReloadingSpriteBehaviour : MonoBehaviour
{

    // Update is called once per frame
    void Update()
    {
        // Turns one degree per frame, so the spin speed follows the frame rate.
        transform.Rotate(Vector3.forward * 1);
    }
}
