using UnityEngine;

/// <summary>
/// Bobs the first-person camera while the player walks; turned off in a vehicle.
/// </summary>
public class CameraBob : MonoBehaviour
{
    public float bobbingSpeed = 10f;
    public float bobbingAmount = 0.05f;
    /// <summary>
    /// How much faster the bob goes while running.
    /// </summary>
    public float runMultiplier = 1.5f;

    FPScontroller controller;
    Vector3 restPosition;
    float timer;

    void Start()
    {
        controller = transform.root.GetComponent<FPScontroller>();
        restPosition = transform.localPosition;
    }

    void Update()
    {
        if (controller && controller.Walking)
        {
            timer += Time.deltaTime * bobbingSpeed * (controller.Running ? runMultiplier : 1f);
            transform.localPosition = restPosition + Vector3.up * (Mathf.Sin(timer) * bobbingAmount);
        }
        else
        {
            timer = 0;
            transform.localPosition = Vector3.Lerp(transform.localPosition, restPosition, Time.deltaTime * 10f);
        }
    }
}
