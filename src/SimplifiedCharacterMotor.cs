/*
 * Drives a CharacterController in the XY plane with walk, trot and run speeds, slope sliding,
 * gravity, and buffered jumps that rise higher while the button is held. Each tick runs from
 * FixedUpdate or Update, as useFixedUpdate chooses. It shapes velocity from input, applies gravity
 * and jumping, moves the controller, and re-measures velocity from the real displacement. The next
 * tick builds on that measured movement.velocity, along with grounded, groundNormal and the
 * jumping fields, so the two Apply steps must keep their order.
 */
using UnityEngine;

//This controller relies on CharacterController.Move() for raycasting.

[System.Serializable]
[RequireComponent (typeof(CharacterController))]
[AddComponentMenu ("Character/Character Motor")]
public class SimplifiedCharacterMotor : MonoBehaviour {
	
	public bool canControl = true;
	
	public bool useFixedUpdate = true;
	
	//For the next variables, NonSerialized tells Unity to not serialize the variable or show it in the inspector view.
	//Very handy for organization!
	
	[System.NonSerialized]
	public Vector3 inputMoveDirection = Vector3.zero;
	[System.NonSerialized]
	public bool inputJump = false;
	[System.NonSerialized]
	public bool inputRun = false;
	
	//When you're directly in a newly found gravity well
	[System.NonSerialized]
	public Vector3 gravityDirection = -Vector3.up;
	
	public SimplifiedCharacterMotorMovement movement = new SimplifiedCharacterMotorMovement();
	public SimplifiedCharacterMotorJumping jumping = new SimplifiedCharacterMotorJumping();
	public SimplifiedCharacterMotorSliding sliding = new SimplifiedCharacterMotorSliding();
	
	[System.NonSerialized]
	public bool grounded = true;
	[System.NonSerialized]
	public Vector3 groundNormal = Vector3.zero;
	private Vector3 lastGroundNormal = Vector3.zero;
	
	private Transform tr;
	private Rigidbody body;
	private CharacterController controller;
	
	public void Awake () {
		//Find the components we're looking for
		controller = GetComponent<CharacterController>();
		tr = transform;
		body = rigidbody;
		// A Rigidbody must be attached: body is used without a null check here and again when
		// leaving the ground.
		body.freezeRotation=true;
	}
	
	private void UpdateFunction () {
		// With the controller disabled the whole tick is skipped and the stored velocity stays as
		// it was.
		if(!controller.enabled) return;
		
	    // Process modifiers
	    
	    Vector3 velocity = movement.velocity;
	    velocity = ApplyInputVelocityChange(velocity);
	    velocity = ApplyGravityAndJumping (velocity);
	
	    // Move the controller
	    
	    Vector3 original = tr.position;
	    Vector3 delta = velocity * Time.deltaTime;
	    // This is the larger of the step offset and this tick's horizontal travel, and it is how
	    // far a grounded move is pushed down; for example, stepOffset 0.3 and travel 0.1 give 0.3.
	    float heightDif = Mathf.Max(controller.stepOffset, new Vector3 (delta.x, 0, delta.z).magnitude);
	    
	    if (grounded) {
	    	//do a small downwards thing to stick to the ground if you can.
	        delta -= heightDif * Vector3.up;
	    }
	    
	    groundNormal = Vector3.zero;
	    
	    delta.z = 0;
	    movement.collisionFlags = controller.Move (delta);
	    
	    movement.lastHitPoint = movement.hitPoint;
		lastGroundNormal = groundNormal;
	    
	    Vector3 horizontalVelocity = new Vector3(velocity.x,0,velocity.z);
	    movement.velocity = (tr.position - original) / Time.deltaTime;
	    
	    //then cancel out the component of the actual velocity in the direction you're pushing
	    //since you can't move in that direction because you're, say, rammed into a wall.
	
		Vector3 vel = new Vector3(movement.velocity.x,0,movement.velocity.z);
	    
	    if(horizontalVelocity == Vector3.zero){	//if you're not moving at all horizontally
	    	movement.velocity = new Vector3(0,movement.velocity.y,0);
	    	
	    }else{
		    float t = Vector3.Dot(vel, horizontalVelocity) / horizontalVelocity.sqrMagnitude;
		    movement.velocity = horizontalVelocity * Mathf.Clamp01(t) + movement.velocity.y * Vector3.up;
		}
	    
	    // Measured vertical speed fell short of the intended one. If it is negative, for example
	    // the 0.3 stick-down over 0.02 s reading as -15, the intended y is kept so the push does
	    // not feed back. Otherwise upward motion was cut short, as by a ceiling, and the held-jump
	    // boost ends.
	    if (movement.velocity.y < velocity.y - 0.001f) {
	        if (movement.velocity.y < 0)  {
	            movement.velocity.y = velocity.y;
	        } else {
	            // Since we fell out of a jump.
	            jumping.holdingJumpButton = false;
	        }
	    }
	    
	    // Leaving the ground lifts the body back up by heightDif to undo this tick's stick-down
	    // push; landing ends the jump state.
	    if (grounded && !IsGroundedTest()) {
	    	//Get off the ground if you don't need to be on it.
	        grounded = false;
	        
	        body.MovePosition(body.position + heightDif*Vector3.up);
	        
	    } else if (!grounded && IsGroundedTest()) {
	    	//we've just become grounded!

	        grounded = true;
	        jumping.jumping = false;
	    }
	}

	public void FixedUpdate () {
		if(useFixedUpdate)
		UpdateFunction();
	}
	
	public void Update(){
		if(!useFixedUpdate)
		UpdateFunction();
		
		// Runs every frame whatever useFixedUpdate says, snapping any drift in depth back to zero.
		if(controller.transform.position.z!=0){
			int flatDepth=0;
			Vector3 position = controller.transform.position;
			position.z=flatDepth;
			controller.transform.position = position;
		}
		
	}
	
	private Vector3 ApplyInputVelocityChange (Vector3 velocity) {
		velocity.z=0;
		if(!canControl)
			inputMoveDirection = Vector3.zero;
	
	    Vector3 desiredVelocity;
	    desiredVelocity=new Vector3(0,0,0);
	    
	    // The sliding target is the downhill direction taken from the ground normal's horizontal
	    // part. Input along it is scaled by speedControl and input across it by sidewaysControl,
	    // and the sum is multiplied by slidingSpeed. Downhill (1,0,0) with input (1,0,0) gives (1
	    // + 0.4) × 15 = 21, and opposite input gives 9.
	    if (grounded && TooSteep()) {
	        // The direction we're sliding in
	        desiredVelocity = new Vector3(groundNormal.x, 0, groundNormal.z).normalized;
	        Vector3 projectedMoveDir = Vector3.Project(inputMoveDirection, desiredVelocity);
	        desiredVelocity = desiredVelocity + projectedMoveDir * sliding.speedControl + (inputMoveDirection - projectedMoveDir) * sliding.sidewaysControl;
	        desiredVelocity *= sliding.slidingSpeed;
	        
	    } else {
	    	desiredVelocity = GetDesiredHorizontalVelocity();
	    }
	    
	    // Airborne y is zeroed so the acceleration cap is spent only on horizontal change;
	    // ApplyGravityAndJumping rebuilds y from movement.velocity.y.
	    if (grounded)
	        desiredVelocity = AdjustGroundVelocityToNormal(desiredVelocity, groundNormal);
	    else
	        velocity.y = 0;
	        
	    // Enforce max velocity change
	    float maxVelocityChange=GetMaxAcceleration(grounded) * Time.deltaTime; //how fast we can change velocity
	    Vector3 velocityChangeVector = (desiredVelocity - velocity);
	    
	    // The cap is 30 × 0.02 s = 0.6 per tick on the ground and 20 × 0.02 = 0.4 in the air; a
	    // longer change keeps its direction but is cut to that length.
	    if (!(velocityChangeVector.sqrMagnitude <= maxVelocityChange*maxVelocityChange))
	        velocityChangeVector = velocityChangeVector.normalized * maxVelocityChange;
	    
	    if (grounded || canControl)
	        velocity += velocityChangeVector;
	
	    if (grounded) {
	        // When going uphill, the CharacterController will automatically move up by the needed amount.
	        // Not moving it upwards manually prevent risk of lifting off from the ground.
	        // When going downhill, DO NOT move down as it will prevent grounding the character ('downward' is not used for gravity here!)
	        
	        velocity.y = Mathf.Min(velocity.y, 0);
	    }
	    
	    if (velocity.magnitude < movement.walkSpeed*0.3f)
    		movement.walkTimeStart = Time.time;
    			
	   return velocity;
	}
	
	private Vector3 ApplyGravityAndJumping (Vector3 velocity) {
	    // A lastButtonDownTime of -100 means no pending press; the < 0 check below records the
	    // press time only once per hold.
	    if (!inputJump || !canControl) {
	        jumping.holdingJumpButton = false;
	        jumping.lastButtonDownTime = -100;
	    }
	    
	    if (inputJump && jumping.lastButtonDownTime < 0 && canControl)
	        jumping.lastButtonDownTime = Time.time;
	    
	    float gravity = movement.gravity;
		    
	    // On the ground y never goes positive here and always gets one tick of gravity, 40 × 0.02
	    // = 0.8 downward, which keeps the controller pressed down.
	    if (grounded)
	        velocity.y = Mathf.Min (0, velocity.y) - (gravity) * Time.deltaTime;
	    else {
	        // If falling, fall faster than if jumping upwards
	        if(movement.velocity.y < 0) gravity *= movement.extraGravity;
	        // Airborne y starts from the velocity stored last tick; falling uses 40 × 2.5 = 100 as
	        // gravity.
	        velocity.y = movement.velocity.y - (gravity) * Time.deltaTime;
	        
	        if (jumping.jumping && jumping.holdingJumpButton) {
	            // The boost lasts extraHeight divided by the takeoff speed for baseHeight. During
	            // it, jumpDir × gravity × deltaTime is added, offsetting gravity along jumpDir
	            // until the button is released.
	            if(Time.time < jumping.lastStartTime + jumping.extraHeight / CalculateJumpVerticalSpeed (jumping.baseHeight))
		            velocity+=jumping.jumpDir * gravity * Time.deltaTime;
	        }
	        
	        velocity.y = Mathf.Max (velocity.y, -movement.maxFallSpeed);
	    }
	    
	    if (grounded) {
	        // Jump only if the jump button was pressed down in the last 0.2 seconds
	        // We use this check instead of checking if it's pressed down right now
	        // because players will often try to jump in the exact moment when hitting the ground after a jump
	        // and if they hit the button a fraction of a second too soon and no new jump happens as a consequence,
	        // it's confusing and it feels like the game is buggy.
	        if (jumping.enabled && canControl && (Time.time - jumping.lastButtonDownTime < 0.2f)) {
	            grounded = false;
	            jumping.jumping = true;
	            jumping.lastStartTime = Time.time;
	            jumping.lastButtonDownTime = -100;
	            jumping.holdingJumpButton = true;
	            
	            // The takeoff direction blends from -gravityDirection toward groundNormal, by
	            // steepPerpAmount on too-steep ground and by perpAmount otherwise.
	            if (TooSteep())
	                jumping.jumpDir = Vector3.Slerp (-gravityDirection, groundNormal, jumping.steepPerpAmount);
	            else
	                jumping.jumpDir = Vector3.Slerp (-gravityDirection, groundNormal, jumping.perpAmount);
	            
	            // Clearing y first stops the grounded downward push from eating into the takeoff
	            // speed.
	            velocity.y=0;
	            
	            //add jump velocity
	            velocity += jumping.jumpDir * CalculateJumpVerticalSpeed (jumping.baseHeight);
	        } else {
	            jumping.holdingJumpButton = false;
	        }
	    }
	    
	    return velocity;
	}
	
	public void OnCollisionEnter (Collision hit) {
	
	}
	
	// A hit from below while moving down is ground; the most upright one this move is kept.
	public void OnControllerColliderHit (ControllerColliderHit hit) {
		if (hit.normal.y > 0 && hit.normal.y > groundNormal.y && hit.moveDirection.y < 0) {
			groundNormal = hit.normal;
			movement.hitPoint = hit.point;
		}
	}
	
	private Vector3 GetDesiredHorizontalVelocity () {
	   	Vector3 desiredLocalDirection = tr.InverseTransformDirection(inputMoveDirection);
	    float maxSpeed = MaxSpeedInDirection(desiredLocalDirection);
	    	
	    //adjust movement speed based on the slope
	    if(grounded){
	    // The slope angle comes from the last measured velocity: moving up at 30° gives asin(0.5)
	    // = 30 for the curve. Zero velocity normalizes to zero and gives 0°, a multiplier of 1.
	    float slopeAngle = Mathf.Asin(movement.velocity.normalized.y) * Mathf.Rad2Deg;
	    maxSpeed *= movement.slopeSpeedMultiplier.Evaluate(slopeAngle);
	    }
	    
	    return tr.TransformDirection(desiredLocalDirection * maxSpeed);
	}
	
	private Vector3 AdjustGroundVelocityToNormal (Vector3 hVelocity, Vector3 groundNormal) {
	    // Crossing up with the velocity, then crossing that with the normal, gives a direction
	    // along the ground in the line of travel. On flat ground (0,1,0), (1,0,0) maps back to
	    // (1,0,0); zero velocity or a zero normal gives zero.
	    Vector3 sideways = Vector3.Cross(Vector3.up, hVelocity);
	    Vector3 first_cross = Vector3.Cross(sideways, groundNormal);
	   	return first_cross.normalized * hVelocity.magnitude;
	}

	private bool IsGroundedTest () {
		return (groundNormal.y > 0.01f);
	}
	
	public float GetMaxAcceleration (bool grounded) {
		return grounded ? movement.maxGroundAcceleration : movement.maxAirAcceleration;
	}
	
	public float CalculateJumpVerticalSpeed (float targetJumpHeight) {
	 	// From the jump height and gravity we deduce the upwards speed 
		// for the character to reach at the apex.
		return Mathf.Sqrt(2 * targetJumpHeight * movement.gravity);
	}
	
	public bool IsJumping () {
		return jumping.jumping;
	}
	
	public bool IsSliding () {
		return (grounded && sliding.enabled && TooSteep());
	}
	
	public bool IsTouchingCeiling () {
		return (movement.collisionFlags & CollisionFlags.CollidedAbove) != 0;
	}
	
	public bool IsTouchingWall () {
		return (movement.collisionFlags & CollisionFlags.CollidedSides) != 0;
	}
	
	public bool IsGrounded () {
		return grounded;
	}
	
	public bool TooSteep () {
		// With a slopeLimit of 45 the threshold is about 0.707, so normals tilted 45° or more
		// count as too steep.
		return groundNormal.y <= Mathf.Cos(controller.slopeLimit * Mathf.Deg2Rad);
	}
	
	public Vector3 GetDirection () {
		return inputMoveDirection;
	}
	
	public void SetControllable (bool controllable) {
		canControl = controllable;
	}
	
	// Project a direction onto elliptical quater segments based on forward, sideways, and backwards speed.
	// The function returns the length of the resulting vector.
	public float MaxSpeedInDirection (Vector3 desiredMovementDirection) {
	    if (desiredMovementDirection == Vector3.zero)
	        return 0;
	    else {
	        float speed = Mathf.Min(desiredMovementDirection.magnitude, 1f);
	        
	        if(inputRun){
	        	speed *= movement.runSpeed;
	        }else if((Time.time - movement.trotAfterSeconds > movement.walkTimeStart)){
	       		speed *= movement.trotSpeed;		
	        }else{
	      		speed *= movement.walkSpeed;		
		    }
		    
	        // The multiplier is 1 for positive z and 0.5 otherwise, which traces an ellipse:
	        // (0,0,-1) returns half speed and (1,0,0) full speed. (1,0,-1) becomes (1,0,-2)/√5 and
	        // is re-scaled to √0.4 ≈ 0.63 of speed.
	        float zAxisEllipseMultiplier = (desiredMovementDirection.z > 0 ? speed : speed / 2) / speed;
	        Vector3 temp = new Vector3 (desiredMovementDirection.x, 0, desiredMovementDirection.z / zAxisEllipseMultiplier).normalized;
	        float length = new Vector3 (temp.x, 0, temp.z * zAxisEllipseMultiplier).magnitude * speed;
	
	        return length;
	    }
	}
	
	public void SetVelocity (Vector3 velocity) {
		// Forcing grounded off makes the next tick take the airborne branch and start from this
		// velocity's y.
		grounded = false;
		movement.velocity = velocity;
		movement.frameVelocity = Vector3.zero;
	}
}
