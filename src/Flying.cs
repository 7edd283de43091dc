/*
 * Sets gravity and extra gravity on the object's CharacterMotor to zero when it wakes, so it no
 * longer falls.
 */
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Flying : MonoBehaviour
{
	 public virtual void Awake()
	{
		CharacterMotor motor = (CharacterMotor) gameObject.GetComponent(typeof(CharacterMotor));

		motor.movement.gravity = 0;
		motor.movement.extraGravity = 0;
	}
}
