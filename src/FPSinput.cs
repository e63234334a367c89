using UnityEngine;

public class FPSinput : MonoBehaviour {
	// The character's motor - we get the movement input and send it to this script.
	private FPScontroller motor;

	// Use this for initialization
	public void Awake() {
		// Assumes an FPScontroller on the same GameObject; without one, LateUpdate fails on the
		// first frame.
		motor = GetComponent(typeof(FPScontroller)) as FPScontroller;
	}

	// Update is called once per frame
	public void LateUpdate() {
		// Get the input vector from the keyboard and do some postprocessing -
		// make the length of the vector normalized, otherwise it'll be very large
		// when the character walks towards north-east.
		//
		// Also, transform the input into world space, so it appears as if they are
		// relative to the viewing direction, e.g. pressing W will always make the character
		// walk forward, no matter which way he's facing.
		//
		Vector3 directionVector = new Vector3(
											Input.GetAxis("Horizontal") + Input.GetAxis("Horizontal2"),
											0,
											Input.GetAxis("Vertical") + Input.GetAxis("Vertical2"));
		// Skipping zero input avoids dividing by a zero length; with no keys held the motor simply
		// receives Vector3.zero.
		if (directionVector != Vector3.zero) {
			// Get the length of the directon vector and then normalize it
			// Dividing by the length is cheaper than normalizing when we already have the length anyway
			float directionLength = directionVector.magnitude;
			// Two axes per direction are summed, so one axis can reach 2; with both W and D held
			// the vector is (1,0,1), length about 1.41, clamped to 1 below.
			directionVector = directionVector / directionLength;
			
			// Make sure the length is no bigger than 1
			directionLength = Mathf.Min(1, directionLength);
			
			// Make the input vector more sensitive towards the extremes and less sensitive in the middle
			// This makes it easier to control slow speeds when using analog sticks
			directionLength = directionLength * directionLength;
			
			// Multiply the normalized direction vector by the modified length
			directionVector = directionVector * directionLength;
		}
		// Apply the direction to the CharacterMotor
		motor.inputMoveDirection = transform.rotation * directionVector;

		// Jump!
		motor.inputJump = Input.GetKeyDown(KeyCode.Space);
		// Run is held state, while jump and crouch use GetKeyDown and are true only on the frame
		// the key goes down.
		motor.inputRun = Input.GetKey(KeyCode.LeftShift);
		motor.inputCrouch = Input.GetKeyDown(KeyCode.C);
	}
}
