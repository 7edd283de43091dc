/// <summary>
/// Sliding settings that SimplifiedCharacterMotor reads only while grounded on too-steep ground:
/// the downhill direction is scaled by slidingSpeed, with input along it weighted by speedControl
/// and input across it by sidewaysControl.
/// </summary>
[System.Serializable]
public class SimplifiedCharacterMotorSliding {
	// Does this character slide?
	public bool enabled = true;
	
	// How fast does the character speed up when sliding?
	public float slidingSpeed = 15;
	
	// How much can the player control the sliding direction?
	// If the value is 0.5 the player can slide sideways with half the speed of the downwards sliding speed.
	public float sidewaysControl = 1.0f;
	
	// How much can the player influence the sliding speed?
	// If the value is 0.5 the player can speed the sliding up to 150% or slow it down to 50%.
	public float speedControl = 0.4f;
}
