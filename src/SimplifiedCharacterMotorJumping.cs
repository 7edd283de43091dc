using UnityEngine;

/// <summary>
/// Jump settings and per-jump state that SimplifiedCharacterMotor reads and writes: a jump rises
/// baseHeight, holding the button adds up to extraHeight, and the jump leans from up toward the
/// ground normal by perpAmount, or by steepPerpAmount on too-steep ground.
/// </summary>
[System.Serializable]
public class SimplifiedCharacterMotorJumping {
	// Can the character jump?
	public bool enabled = true;
	
	// How high do we jump when pressing jump and letting go immediately
	public float baseHeight = 1.0f;
	
	// We add extraHeight units (meters) on top when holding the button down longer while jumping
	public float extraHeight = 4.1f;
	
	// How much does the character jump out perpendicular to the surface on walkable surfaces?
	// 0 means a fully vertical jump and 1 means fully perpendicular.
	public float perpAmount = 0.0f;
	
	// How much does the character jump out perpendicular to the surface on too steep surfaces?
	public float steepPerpAmount = 0.5f;
	
	// Are we jumping? (Initiated with jump button and not grounded yet)
	[System.NonSerialized]
	public bool jumping = false;
	
	[System.NonSerialized]
	public bool holdingJumpButton = false;
	
	// the time we jumped at (Used to determine for how long to apply extra jump power after jumping.)
	[System.NonSerialized]
	public float lastStartTime = 0.0f;
	
	// -100 means no pending press
	[System.NonSerialized]
	public float lastButtonDownTime = -100;
	
	[System.NonSerialized]
	public Vector3 jumpDir = Vector3.up;
}
