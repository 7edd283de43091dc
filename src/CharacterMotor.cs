/*
 * Moves a character across the horizontal XZ plane once per physics step. Input becomes a target
 * velocity, which is approached at a capped acceleration and applied as a position change through
 * the Rigidbody, or through the Transform when there is none. Velocity is then re-measured from
 * the real displacement and trimmed to the part along the intended direction. That stored
 * movement.velocity is where the next step starts, so motion blocked by a wall does not build up.
 * A walk timer that restarts while nearly stopped picks the speed tier, and input also sets the
 * facing.
 */
using UnityEngine;

[System.Serializable]
public class CharacterMotor : MonoBehaviour {
	
	public bool canControl = true;
	
	[System.NonSerialized]
	public Vector3 inputMoveDirection = Vector3.zero;
	[System.NonSerialized]
	public bool inputJump = false;
	public bool inputRun;
	
	public CharacterMotorMovement movement = new CharacterMotorMovement();
	public CharacterAbilities abilities = new CharacterAbilities();
	public CharacterAudio soundEffects = new CharacterAudio();
	
	[System.NonSerialized]
	public bool hanging;
	public bool touchingLadder;
	
	[System.NonSerialized]
	public bool grounded = true;
	[System.NonSerialized]
	public Vector3 groundNormal = Vector3.zero;
	private Vector3 lastGroundNormal = Vector3.zero;
	
	private Transform tr;
	private Rigidbody body;
	
	public void Awake () {
		tr = transform;
		body = rigidbody;
		
		// Freezing Y position holds the body on its plane, and freezing rotation stops collisions
		// from tipping it.
		if(body){
			body.constraints = RigidbodyConstraints.FreezePositionY;
			body.freezeRotation = true;
		}
	}

	public void FixedUpdate () {
	    Vector3 velocity = movement.velocity;
	    velocity = ApplyInputVelocityChange(velocity);
	    
	    Vector3 original = body ? body.position : tr.position;
	    
	    Vector3 delta = velocity * Time.deltaTime;
	    groundNormal = Vector3.zero;
	    
	    // Vertical motion is dropped to match the Y position frozen in Awake.
	    delta.y = 0;
	    movement.collisionFlags = CollisionFlags.None;
	    
	    if(body){
		    body.MovePosition(body.position + delta);
		    
		    // Removing all physics velocity right after the scripted move means collision
		    // responses and stray forces never carry the body; only delta moves it.
		    Vector3 force = -body.velocity; //same as amount to slow down by
		    
		    body.AddForce(force,ForceMode.VelocityChange);
	    }else
		    tr.position = tr.position + delta;
		    
	    movement.lastHitPoint = movement.hitPoint;
		lastGroundNormal = groundNormal;
	    
	    //calculate the resulting velocity based on change in position
	     
	    Vector3 horizontalVelocity = new Vector3(velocity.x,0,velocity.z);
	    movement.velocity = ((body ? body.position : tr.position) - original)/Time.deltaTime;
	    
	    Vector3 vel = new Vector3(movement.velocity.x,0,movement.velocity.z);
	    //then cancel out the component of the actual velocity in the direction you're pushing
	    //since you can't move in that direction because you're, say, rammed into a wall.
	    
	    if(horizontalVelocity == Vector3.zero){	//if you're not moving at all horizontally
	    	movement.velocity = new Vector3(0,movement.velocity.y,0);
	    	
	    }else{
		    // t is the fraction of intended horizontal speed actually achieved. Intended (4,0,0)
		    // with only (2,0,0) achieved against a wall gives t = 0.5 and a stored (2,0,0);
		    // overshoot clamps to 1 and backward motion to 0.
		    float t = Vector3.Dot(vel, horizontalVelocity) / horizontalVelocity.sqrMagnitude;
		    movement.velocity = horizontalVelocity * Mathf.Clamp01(t) + movement.velocity.y * Vector3.up;
		}
	    
	    //set the direction the character is facing
	    
	    Vector3 norminput = inputMoveDirection.normalized;
	    
	    // Directions are tested in the order right, left, up, down, so input (1,1,0) faces right;
	    // zero input keeps the previous facing.
	    if(Vector3.Dot(norminput,Vector3.right)>0)
	    	movement.facing = Vector3.right;
		else if(Vector3.Dot(norminput,-Vector3.right)>0)
	    	movement.facing = -Vector3.right;
		else if(Vector3.Dot(norminput,Vector3.up)>0)
	    	movement.facing = Vector3.up;
		else if(Vector3.Dot(norminput,-Vector3.up)>0)
	    	movement.facing = -Vector3.up;
	}
	
	private Vector3 ApplyInputVelocityChange (Vector3 velocity) {
		if(!canControl)
			inputMoveDirection = Vector3.zero;
	
	    Vector3 desiredVelocity = GetDesiredHorizontalVelocity();
	   
	    float maxVelocityChange=movement.maxAcceleration * Time.deltaTime; //how fast we can change velocity
	    Vector3 velocityChangeVector = (desiredVelocity - velocity);
	    
	    // The change keeps its direction but is capped at maxAcceleration × deltaTime; with 30 and
	    // 0.02 s, going from 0 to 4 adds only 0.6 this step.
	    if (!(velocityChangeVector.sqrMagnitude <= maxVelocityChange*maxVelocityChange))
	        velocityChangeVector = velocityChangeVector.normalized * maxVelocityChange;
	        
	    velocity += velocityChangeVector;
	    
	    // Below 30% of walkSpeed the walk timer restarts, so trot speed needs continuous movement
	    // for trotAfterSeconds.
	    if (velocity.magnitude < movement.walkSpeed*0.3f)
    		movement.walkTimeStart = Time.time;
    			
	   return velocity;
	}
	
	public void OnCollisionEnter (Collision hit) {
	}
	
	private Vector3 GetDesiredHorizontalVelocity () {
	   	Vector3 desiredLocalDirection = tr.InverseTransformDirection(inputMoveDirection);
	    float maxSpeed = MaxSpeedInDirection(desiredLocalDirection);
	    
	    return tr.TransformDirection(desiredLocalDirection * maxSpeed);
	}
	
	public bool IsTouchingCeiling () {
		return (movement.collisionFlags & CollisionFlags.CollidedAbove) != 0;
	}
	
	public bool IsTouchingWall () {
		return (movement.collisionFlags & CollisionFlags.CollidedSides) != 0;
	}
	
	public bool TooSteep () {
		// True when the ground normal's y is at or below the cosine of this fixed radian angle,
		// meaning the surface tilts at least that much from flat.
		return groundNormal.y <= Mathf.Cos(0.7853982f);
	}
	
	public Vector3 GetDirection () {
		return inputMoveDirection;
	}
	
	public void SetControllable (bool controllable) {
		canControl = controllable;
	}
	
	// The function returns the length of the resulting vector.
	public float MaxSpeedInDirection (Vector3 desiredMovementDirection) {
	    if (desiredMovementDirection == Vector3.zero)
	        return 0;
	    else {
	        float inputScale = Mathf.Min(desiredMovementDirection.magnitude, 1f);
	        float speed;
	        
	        // Run input wins; otherwise trot once walkTimeStart is more than trotAfterSeconds old;
	        // otherwise walk. Input length is capped at 1.
	        if(inputRun){
	        	speed = inputScale * movement.runSpeed;
	        }else if(Time.time - movement.trotAfterSeconds > movement.walkTimeStart){
	       		speed = inputScale * movement.trotSpeed;		
	        }else{
	      		speed = inputScale * movement.walkSpeed;		
		    }

			Vector3 horizDir = new Vector3 (desiredMovementDirection.x, 0, desiredMovementDirection.z).normalized;
	        // Input with no x or z part, such as (0,1,0), normalizes to zero and gives 0; any
	        // other direction keeps the full tier speed.
	        float length = new Vector3 (horizDir.x, 0, horizDir.z).magnitude * speed;
	
	        return length;
	    }
	}
	
	public void SetVelocity (Vector3 velocity) {
		movement.velocity = velocity;
		// SendMessage calls OnExternalVelocity on each component of this GameObject that defines
		// it.
		SendMessage("OnExternalVelocity");
	}
	
	public void ladderTouch(){
		Debug.Log("touch ladder");
		touchingLadder = true;
	}
	
	public void ladderLeave(){
		Debug.Log("end touch ladder");
		touchingLadder = false;
	}
}
