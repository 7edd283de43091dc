using UnityEngine;

[System.Serializable]
public class CharacterMotorMovement {
	// The speed when walking
	public float walkSpeed = 2.0f;
	
	// when trotting
	public float trotSpeed = 4.0f;
	
	// when running
	public float runSpeed = 10.0f;
	
	// when you've been walking this long, assume you are trotting
	public float trotAfterSeconds = 3.0f;
	
	[System.NonSerialized]
	public float walkTimeStart;
	
	// How fast does the character change speeds?  Higher is faster.
	public float maxAcceleration = 250.0f;
	
	// Gravity in meters/second/second; extraGravity multiplies it while falling.
	public float gravity = 40.0f;
	public float extraGravity = 2.5f;

	// For the next variables, [System.NonSerialized] tells Unity to not serialize the variable or show it in the inspector view.
	// Very handy for organization!
	
	// The last collision flags returned from controller.Move
	[System.NonSerialized]
	public CollisionFlags collisionFlags;
	
	// We will keep track of the character's current velocity,
	public Vector3 velocity = Vector3.zero;

	[System.NonSerialized]
	public Vector3 hitPoint = Vector3.zero;

	[System.NonSerialized]
	public Vector3 lastHitPoint = new Vector3(Mathf.Infinity, 0, 0);
	
	[System.NonSerialized]
	public Vector3 facing = Vector3.right;
}

[System.Serializable]
public class CharacterAbilities {
	public bool ledgeHang; //Holding on to ledges
	public bool wallClimb; //Ability to climb up walls (like mmx)
	public bool highJump; //Can jump higher than normal
	public bool doubleJump;
}

[System.Serializable]
public class CharacterAudio {
	public AudioClip jumpSound;
}
