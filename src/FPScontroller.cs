using UnityEngine;

//////////////////////////////////////////////////////////////////////////
// The player's motor: FPSinput writes the input each frame, and this moves the CharacterController.
[RequireComponent(typeof(CharacterController))]
public class FPScontroller : MonoBehaviour
{
	public float walkSpeed = 6.0f;
	public float runSpeed = 10.0f;
	public float crouchSpeed = 3.0f;
	public float jumpSpeed = 6.0f;
	public float gravity = 20.0f;

	[System.NonSerialized]
	public Vector3 inputMoveDirection = Vector3.zero;
	[System.NonSerialized]
	public bool inputJump = false;
	[System.NonSerialized]
	public bool inputRun = false;
	[System.NonSerialized]
	public bool inputCrouch = false;

	private CharacterController controller;
	private Vector3 velocity = Vector3.zero;
	private bool crouched = false;
	private bool onLadder = false;

	void Awake()
	{
		controller = GetComponent<CharacterController>();
	}

	void Update()
	{
		// LadderPlayer moves the player while it climbs.
		if (onLadder)
		{
			return;
		}

		// The crouch key toggles crouching.
		if (inputCrouch)
		{
			crouched = !crouched;
		}

		// Steering and jumping only on the ground; in the air the velocity is kept.
		if (controller.isGrounded)
		{
			float speed = crouched ? crouchSpeed : (inputRun ? runSpeed : walkSpeed);
			velocity = inputMoveDirection * speed;
			if (inputJump)
			{
				velocity.y = jumpSpeed;
			}
		}
		velocity.y -= gravity * Time.deltaTime;
		controller.Move(velocity * Time.deltaTime);
	}

	void OnLadder()
	{
		onLadder = true;
		velocity = Vector3.zero;
	}

	// Carries on the last ladder motion.
	void OffLadder(Vector3 ladderMovement)
	{
		onLadder = false;
		velocity = ladderMovement;
	}
}
