using UnityEngine;

//This is the code for the ladder object
public class Ladder : MonoBehaviour {
	
	/// <summary>
	/// Both ends must be assigned before Start. The climb vector runs from bottom to top and keeps
	/// its full length.
	/// </summary>
	public GameObject ladderBottom;
	public GameObject ladderTop;
	
	Vector3 climbDirection=Vector3.zero;
	
	void Start () 
	{
		//Calculate the climb direction
		climbDirection = ladderTop.transform.position-ladderBottom.transform.position;
	}
	
	public Vector3 ClimbDirection()
	{
		//Pass along the ladder
		return climbDirection;
	}

	/// <summary>
	/// A root tagged Player is expected to carry a LadderPlayer, which is then latched to this
	/// ladder.
	/// </summary>
	void OnTriggerEnter(Collider other) 
	{
		//If the player has just entered the ladders area..
		if(other.transform.root.tag=="Player"){
			LadderPlayer _ladderPlayer = other.transform.root.GetComponent<LadderPlayer>();
			_ladderPlayer.LatchLadder(this);
		}
	}
}
