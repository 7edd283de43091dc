using UnityEngine;
using System;
using UnityEngine.Internal; 



[System.Serializable]
[RequireComponent(typeof(CharacterMotor))]
[AddComponentMenu("Character/Platform Input Controller")]
public class OverheadInputController : MonoBehaviour {
	public bool autoRotate = true;
	public float maxRotationSpeed = 360;
	public float pushPower = 2.0F;
	
	protected CharacterMotor motor;
	public Vector3 newForward ;
	
	public virtual void Awake (){
		motor = GetComponent(typeof(CharacterMotor)) as CharacterMotor;
	}
	
	public virtual void  Update (){
		// Get the input vector from keyboard or analog stick
		Vector3 directionVector = getInputVector();
		
		if (directionVector != Vector3.zero) {
			if (autoRotate) {
				// change the forward of the player character to follow our movement
				newForward = new Vector3(directionVector.x, directionVector.z, directionVector.y);
				newForward = ProjectOntoPlane(newForward, transform.up);
			}
			
			// Get the length of the directon vector and then normalize it
			// Dividing by the length is cheaper than normalizing when we already have the length anyway
			float directionLength = directionVector.magnitude;
			directionVector = directionVector / directionLength;
			
			// Make sure the length is no bigger than 1
			directionLength = Mathf.Min(1, directionLength);
			
			// Make the input vector more sensitive towards the extremes and less sensitive in the middle
			// This makes it easier to control slow speeds when using analog sticks
			directionLength = directionLength * directionLength;
			
			// Multiply the normalized direction vector by the modified length
			directionVector = directionVector * directionLength;
		}
		var cameraTransform = Camera.main.transform;
		// Apply the direction to the CharacterMotor
		// Rotate the input vector into camera space so up is camera's up and right is camera's right
		directionVector = cameraTransform.rotation * directionVector;

		var rot = Quaternion.FromToRotation (-cameraTransform.forward, transform.up);	 
		directionVector = rot * directionVector; 

		motor.inputMoveDirection = directionVector;
		motor.inputJump = getInputJump();
		motor.inputRun = getInputRun();
	}

	
	// Project a direction onto a plane where we are only interested in
	// the direction mapped into the X-Z plane.
	public virtual Vector3 ProjectOntoPlane (Vector3 v, Vector3 normal) {
		return v - Vector3.Project(v, normal);
	}
	
	public virtual Vector3 ConstantSlerp (Vector3 from, Vector3 to, float angle) {
		float fraction = Mathf.Min(1, angle / Vector3.Angle(from, to));
		return Vector3.Slerp(from, to, fraction);
	}
	
	public virtual void OnCollisionEnter (Collision hit) {
		Rigidbody body = hit.collider.attachedRigidbody;

		// no rigidbody
		if (body == null || body.isKinematic)
			return;
	}
	
	public virtual Vector3 getInputVector () {
		return Vector3.zero;
	}
	
	public virtual bool getInputJump () {
		return false;
	}
	
	public virtual bool getInputRun () {
		return false;
	}
}
