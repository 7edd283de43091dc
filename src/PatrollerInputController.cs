/*
 * Makes a grounded patroller cast a 0.9-unit ray from half a unit ahead of it, along the input
 * vector turned a quarter turn by facing, and reverse facing whenever nothing is hit.
 */
using UnityEngine;

[System.Serializable]
public class PatrollerInputController : DefaultInputController {
	public override void Update ()
	{
		base.Update();
		
		if (!motor.grounded)
			return;
			
		Quaternion rotation = Quaternion.AngleAxis(-90 * facing, Vector3.forward);
		Vector3 directionVector = rotation * getInputVector();

		Vector3 start = transform.position + new Vector3(facing * 0.5f, 0, 0);
		Debug.DrawRay(start, directionVector, Color.magenta);

		RaycastHit hit;
		if (!Physics.Raycast(start, directionVector, out hit, 0.9f))
			facing = -facing;
	}

}
