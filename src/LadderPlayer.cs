using UnityEngine;
using ControlFreak2;

//ladder requires a character controller, add one if needed
[RequireComponent(typeof(CharacterController))]
	
public class LadderPlayer : MonoBehaviour 
{
	#region Fields
	//Amount of speed to climb on stairs
	public float climbSpeed = 6.0f;
	
	/// <summary>
	/// Camera pitch cutoff. When the camera forward y is at or below this value, vertical input
	/// climbs the other way.
	/// </summary>
	public float climbDownThreshold = -0.4f;
	//The direction of the ladder from bottom to top
	Vector3 climbDirection = Vector3.zero;
	//The amount of lateral movement on stairs
	Vector3 lateralMove=Vector3.zero;
	Vector3 ladderMovement=Vector3.zero;
	
	//If the player has actually latched to the ladder..
	Ladder currentLadder = null;
	bool latchedToLadder = false;
	bool inLandingPad=false;
	GameObject mainCamera = null;
	CharacterController controller;

	/// <summary>
	/// Gates the capsule check so it runs only after a latch.
	/// </summary>
	bool trigger;
	#endregion
	
	#region Unity Functions

	void Start () 
	{
		// A camera tagged MainCamera must exist when Start runs.
		mainCamera = Camera.main.gameObject;
		
		//Get the characer controller
		controller = GetComponent<CharacterController>();
	}
	#endregion
	#region Latch Unlatch
	public void LatchLadder(Ladder latchedLadder)
	{
		currentLadder = latchedLadder;
		latchedToLadder = true;
		//Calculate the climb direction
		climbDirection = currentLadder.ClimbDirection();

		gameObject.SendMessage("OnLadder", null, SendMessageOptions.DontRequireReceiver); // Unnecessary wasteful method for changing reciever states...
		trigger = true;
	}
	void UnlatchLadder()
	{
		latchedToLadder = false;
		currentLadder = null;
		trigger = false;
		gameObject.SendMessage("OffLadder", ladderMovement, SendMessageOptions.DontRequireReceiver); // Unnecessary wasteful method for changing reciever states...
	}
	#endregion
	#region Fixed
	void FixedUpdate () 
	{
		//If player doesnt have the ladder latched skip the update function
		if(!latchedToLadder)
			return;
		// Drops the player from the ladder once nothing is in front.
		if (trigger)
			RaycastCheck();
		//If the jump button is pushed drop off...
		if(CF2Input.GetKey(KeyCode.Space)){
			// Movement below still runs for this fixed step after the unlatch.
			UnlatchLadder();
		}
		// Get the user's vertical and horizontal input and generate an movement vector...
		//climb vector is the direction of the ladder from bottom to top
		//x axis is the up and down
		Vector3 _climbVelocity = climbDirection.normalized;
		_climbVelocity *= CF2Input.GetAxis("Vertical");
		// Looking down past the threshold reverses the input. For example, a forward y of -0.5 is
		// below -0.4, so pushing forward climbs down.
		_climbVelocity *= Camera.main.transform.forward.y>climbDownThreshold ? 1 : -1;

		//this is for the middle of the ladder...
		if(inLandingPad)
		{
			// On a landing pad, vertical input also moves the player forward on top of the climb.
			lateralMove = new Vector3(CF2Input.GetAxis("Horizontal"), 0, CF2Input.GetAxis("Vertical"));
		}
		//This is the left and right motion on the ladder
		else
		{
			lateralMove = new Vector3(CF2Input.GetAxis("Horizontal"), 0, 0);
		}
		//Transforms the movement with the ladders rotation if you move left or right on the ladder
		lateralMove = transform.TransformDirection(lateralMove);
		
		ladderMovement = _climbVelocity + lateralMove;
		// The climb vector is normalized, so full input climbs at climbSpeed units per second,
		// plus any lateral motion.
		controller.Move(ladderMovement*climbSpeed*Time.deltaTime);

	}
	#endregion

	#region Raycast
	/// <summary>
	/// Casts a capsule the size of the controller forward by one radius. A miss means the player
	/// has left the ladder face.
	/// </summary>
	private void RaycastCheck()
	{
		RaycastHit hit;

		// The endpoints span the controller's height around its center.
		Vector3 point1 = transform.position + controller.center +
						 Vector3.up * (-controller.height * 0.5F);
		Vector3 point2 = point1 + Vector3.up * controller.height;

		if (!Physics.CapsuleCast(point1, point2, controller.radius,
								 transform.forward, out hit, controller.radius))
		{
			UnlatchLadder();
			return;
		}
	}
	#endregion
}
