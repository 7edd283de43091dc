/*
 * Jumps automatically: grounded time accumulates, and once it exceeds 0.2 seconds the next jump
 * query returns true and resets the timer.
 */
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Hopping : DefaultInputController
{
	float jumpTimer = 0f;

	 public virtual void Update()
	{
		if (motor.grounded) { jumpTimer += Time.deltaTime; };
		base.Update();
	}

	public override bool getInputJump()
	{
		if (jumpTimer > 0.2f)
		{
			jumpTimer = 0;
			return true;
		}
		return false;
	}
}
