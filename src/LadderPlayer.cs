using UnityEngine;

//////////////////////////////////////////////////////////////////////////
[RequireComponent(typeof(CharacterController))]
[AddComponentMenu("FPS system/Ladder System/Attach to Player")]
public class LadderPlayer : MonoBehaviour {
    private Ladder currentLadder;                   // A reference when the player snaps to a ladder
    /// <summary>
    /// FixedUpdate does nothing while this is false.
    /// </summary>
    private bool latchedToLadder = false;           // Are we latched to a ladder?
    private bool inLandingPad = false;              // The player can move horizontally if he is near or on the landing pad
    public float climbSpeed = 6.0f;                 // Player can climb at this speed (in m/s)
    public float climbDownThreshold = -0.4f;        // If the player is looking down, and there normal vector of the camera.forward vector
                                                    // is less than this value, the move is considered to be a downwards move.
    private Vector3 climbDirection = Vector3.zero;  // The actual direction that the player climbs from the bottom rung of the ladder to the top.
    private Vector3 lateralMove = Vector3.zero;     // The direction of any horizontal forces acting on the player.
    private Vector3 ladderMovement = Vector3.zero;  // The player's total ladder movement
	private GameObject mainCamera;
    private CharacterController controller;

    /// <summary>
    /// Stays true after the first latch, so exit and capsule checks run from then on.
    /// </summary>
    private bool trigger = false;
    public void Start()
    {
        mainCamera = GameObject.FindWithTag("MainCamera");
        controller = GetComponent(typeof(CharacterController)) as CharacterController;
    }

    private void OnTriggerExit(Collider other)
    {
        // Only exiting the ladder currently held unlatches; leaving another ladder's trigger is
        // ignored.
        if (other.tag == "Ladder" && trigger == true)
        {
            if (currentLadder != null)
            {
                if (other.gameObject == currentLadder.gameObject)
                {
                    UnlatchLadder();
                }
            }
        }
    }

    public void LatchLadder(Ladder latchedLadder)
    {
        currentLadder = latchedLadder;
        latchedToLadder = true;
        climbDirection = currentLadder.ClimbDirection();
        // RequireReceiver logs an error unless another component on this object handles OnLadder.
        gameObject.SendMessage("OnLadder", null, SendMessageOptions.RequireReceiver);

        trigger = true;
    }

    public void UnlatchLadder()
    {
        latchedToLadder = false;
        currentLadder = null;
        // Passes the last ladder motion so the receiver can carry it on after leaving the ladder.
        gameObject.SendMessage("OffLadder", ladderMovement, SendMessageOptions.RequireReceiver);
    }

    public void FixedUpdate()
    {
        // If the ladder player is not on a ladder return
        if (latchedToLadder == false)
        {
            return;
        }

        if (trigger == true)
        {
            // Can unlatch this frame; the movement below still runs once with the old climb
            // direction.
            RaycastCheck();
        }

        // The player jumps, If he is on a ladder - they snap off.
        if (Input.GetButton("Jump"))
        {
            UnlatchLadder();
        }
        else
        {
            // Find the normalized direction the player needs to move in to climb
            Vector3 climberMovement = climbDirection.normalized;

            // Adjust the climber movement vector according to the direction of the movement
            // axis - if going forward, move forwards, if going backward, move backward.
            climberMovement *= Input.GetAxis("Vertical");

            // A check for the player climbing up or down when looking down; the y value should be lower than the threshold seen at the top.
            climberMovement *= (mainCamera.transform.forward.y > climbDownThreshold)? 1 : -1; 

            // Forward movement is only possible on the landing pad; otherwise only sideways.
            if (inLandingPad)
                lateralMove = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
            else
                lateralMove = new Vector3(Input.GetAxis("Horizontal"), 0, 0);

            // Transform the horizontal movement to be relative to the player's orientation.
            lateralMove = transform.TransformDirection(lateralMove);

            // Take both ladder motion and horizontal motion to get the total ladder movement.
            // Any horizontal force is actually taken into consideration.
            ladderMovement = climberMovement + lateralMove;

            // Move the controller.  If we don't match movement in FixedUpdate, we get sluggish motion.
            controller.Move(ladderMovement * climbSpeed * Time.deltaTime);
        }
    }

    public void RaycastCheck()
    {
        RaycastHit hit;

        Vector3 point1 = transform.position + controller.center + Vector3.up * (-controller.height * 0.5F);
        Vector3 point2 = point1 + Vector3.up * (controller.height);
        // Casts forward by one radius; if nothing is hit in front of the capsule, the player has
        // moved away from the ladder and is let go.
        if (!Physics.CapsuleCast(point1, point2, controller.radius, transform.forward, out hit, controller.radius))
        {
            UnlatchLadder();
        }
    }
}
