using UnityEngine;

//////////////////////////////////////////////////////////////////////////
// This script is attached to any ladder GameObjects. To create a ladder, all you need is one GameObject (typically a base 2D plane)
// with this script attached. Drag and drop the 'LadderBottom' and 'LadderTop' transforms (found in the prefab) onto the 'Ladder Bottom'
// and 'Ladder Top' public variables in the inspector. That's it!
//////////////////////////////////////////////////////////////////////////
[AddComponentMenu("FPS system/Ladder System/Attach to Ladder")]
public class Ladder : MonoBehaviour
{
	public GameObject ladderBottom;                                 // Bottom rung of the ladder
	public GameObject ladderTop;                                    // Top rung of the ladder
	/// <summary>
	/// Not normalized; its length is the distance between the two rungs.
	/// </summary>
	private Vector3 climbDirection = Vector3.zero;                  // The direction the the player climbs: from the bottom to the top of the ladder

    /// <summary>
    /// Both rung references must be assigned in the inspector, or Start throws.
    /// </summary>
    public void Start()
    {
        // Get the direction the player 'climbs' - the direction between the bottom and top rungs.
        climbDirection = ladderTop.transform.position - ladderBottom.transform.position;
    }

	// Properties for the ladder
	public Vector3 ClimbDirection()
    {
		return climbDirection;
	}

    /// <summary>
    /// Uses the collider's root, so any child collider of the player can trigger the latch.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        // The player needs to have the 'Player' tag. This is set in the player prefab.
        if (other.transform.root.tag == "Player")
        {
            // Assumes the tagged root has a LadderPlayer; without one, LatchLadder is called on
            // null.
            other.transform.root.GetComponent<LadderPlayer>().LatchLadder(this);
        }
    }
}
