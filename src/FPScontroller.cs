using UnityEngine;

/// <summary>
/// Moves the player's body from what FPSInput sets: walking, running, jumping, crouching, prone
/// and ladders; the animation scripts read its state.
/// </summary>
[RequireComponent(typeof(CharacterController))]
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
    /// While latched to a ladder LadderPlayer moves the body, and this script leaves it alone.
    /// </summary>
    public bool onLadder;

    [Header("Movement")]
    public float walkSpeed = 5f;
    public float runSpeed = 9f;
    public float crouchSpeed = 2.5f;
    public float proneSpeed = 1f;
    public float jumpSpeed = 6f;
    public float gravity = 20f;
    /// <summary>
    /// The controller's height standing, crouched and prone; its feet stay where they are.
    /// </summary>
    public float crouchHeight = 1.2f;
    public float proneHeight = 0.6f;

    CharacterController controller;
    Vector3 velocity;
    float standHeight;
    float feet;

    void Awake()
    {
        controller = GetComponent<CharacterController>();
        standHeight = controller.height;
        feet = controller.center.y - controller.height / 2;
    }

    void Update()
    {
        // A disabled controller means the player sits in a vehicle.
        if (onLadder || !controller.enabled)
        {
            grounded = Walking = Running = false;
            return;
        }

        if (inputCrouch)
        {
            crouch = !crouch;
            prone = false;
            SetHeight();
        }

        Vector3 move = inputMoveDirection;
        move.y = 0;
        float speed = prone ? proneSpeed : crouch ? crouchSpeed : inputRun ? runSpeed : walkSpeed;
        if (grounded)
        {
            velocity.x = move.x * speed;
            velocity.z = move.z * speed;
            if (inputJump)
            {
                // A jump from crouch or prone only stands the player up.
                if (crouch || prone)
                {
                    crouch = prone = false;
                    SetHeight();
                }
                else
                    velocity.y = jumpSpeed;
            }
        }
        velocity.y -= gravity * Time.deltaTime;

        CollisionFlags flags = controller.Move(velocity * Time.deltaTime);
        grounded = (flags & CollisionFlags.Below) != 0;
        if (grounded && velocity.y < 0)
            velocity.y = 0;
        if ((flags & CollisionFlags.Above) != 0 && velocity.y > 0)
            velocity.y = 0;

        Walking = grounded && move.magnitude > 0.1f;
        Running = Walking && inputRun;
    }

    void SetHeight()
    {
        controller.height = prone ? proneHeight : crouch ? crouchHeight : standHeight;
        controller.center = new Vector3(controller.center.x, feet + controller.height / 2, controller.center.z);
    }

    /// <summary>
    /// Sent by LadderPlayer when the player gets on a ladder.
    /// </summary>
    void OnLadder()
    {
        onLadder = true;
        velocity = Vector3.zero;
    }

    /// <summary>
    /// Sent by LadderPlayer when the player leaves a ladder, with the last ladder movement.
    /// </summary>
    void OffLadder(Vector3 ladderMovement)
    {
        onLadder = false;
        velocity = ladderMovement;
    }
}
