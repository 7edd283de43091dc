/*
 * Holds the tuning values and per-tick state for SimplifiedCharacterMotor; the NonSerialized
 * fields are runtime state that the motor writes and reads back each tick, not settings.
 */
using UnityEngine;

[System.Serializable]
public class SimplifiedCharacterMotorMovement {
	// The maximum horizontal speed when moving
	public float walkSpeed = 2.0f;
	public float trotSpeed = 4.0f;
	public float runSpeed = 10.0f;
	
	/// <summary>
	/// Seconds of continuous movement above 30% of walkSpeed, which is 0.6 with these defaults,
	/// before trotSpeed replaces walkSpeed.
	/// </summary>
	public float trotAfterSeconds = 3.0f;
	
	[System.NonSerialized]
	public float walkTimeStart = 0; //the time we started walking

	/// <summary>
	/// Keyed by slope angle in degrees: 1 from straight down through flat, falling to 0 at straight
	/// up.
	/// </summary>
	public AnimationCurve slopeSpeedMultiplier = new AnimationCurve(new Keyframe(-90, 1), new Keyframe(0, 1), new Keyframe(90, 0));

	// How fast does the character change speeds?  Higher is faster.
	public float maxGroundAcceleration = 30.0f;
	public float maxAirAcceleration = 20.0f;
		
	// Gravity in meters/second/second.  Gravity is pulling us down all the time.  It needs to be a fairly high number
	// to get the character back on the ground quickly after a jump or fall.
	public float gravity = 40.0f;
	/// <summary>
	/// Applied only while airborne and falling, so falling gravity is 40 × 2.5 = 100.
	/// </summary>
	public float extraGravity = 2.5f; //slow down a bit when slowing down
	public float maxFallSpeed = 20.0f;

	// The last collision flags returned from controller.Move
	[System.NonSerialized]
	public CollisionFlags collisionFlags;
	
	// We will keep track of the character's current velocity,
	[System.NonSerialized]
	public Vector3 velocity;

	[System.NonSerialized]
	public Vector3 frameVelocity = Vector3.zero;
	
	[System.NonSerialized]
	public Vector3 hitPoint = Vector3.zero;
	
	// We will keep track of the character's last position on the last platform we touched.
	[System.NonSerialized]
	public Vector3 lastHitPoint = new Vector3(Mathf.Infinity, 0, 0);
}
