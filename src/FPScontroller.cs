using UnityEngine;

/// <summary>
/// Moves the player's body from what FPSInput sets: walking, running, jumping, crouching, prone
/// and ladders; the animation scripts read its state.
/// </summary>
public class FPScontroller : MonoBehaviour
{
    [Header("Input")]
    public Vector3 inputMoveDirection;
    public bool inputRun;
    public bool inputJump;
    public bool inputCrouch;

    [Header("State")]
    public bool grounded;
    public bool Walking;
    public bool Running;
    public bool crouch;
    public bool prone;

    /// <summary>
    /// Sent by LadderPlayer when the player gets on a ladder.
    /// </summary>
    void OnLadder()
    {
        throw new System.NotImplementedException("issue 6");
    }

    /// <summary>
    /// Sent by LadderPlayer when the player leaves a ladder, with the last ladder movement.
    /// </summary>
    void OffLadder(Vector3 ladderMovement)
    {
        throw new System.NotImplementedException("issue 6");
    }
}
