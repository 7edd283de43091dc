/*
 * Each Hurt message removes one hit point; at zero or below, the object loses control and its
 * collider, then spawns five blood splatters and is destroyed.
 */
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Living : MonoBehaviour
{
	private Hitpoints hitpoints;

	 public virtual void Awake()
	{
		hitpoints = (Hitpoints) gameObject.GetComponent(typeof(Hitpoints));
	}

	 public virtual void Hurt(GameObject obj)
	{
		Debug.Log("OUCH");
		// Objects without Hitpoints still receive Hurt but never die from it.
		if (hitpoints)
		{
			hitpoints.currentHP = hitpoints.currentHP - 1;
		}
		if (hitpoints && !(hitpoints.currentHP > 0))
		{
			CharacterMotor motor = (CharacterMotor) gameObject.GetComponent(typeof(CharacterMotor));
			motor.canControl = false;
			Collider collider = (Collider) gameObject.GetComponent(typeof(Collider));
			collider.enabled = false;
			for (int i = 0; i < 5; i++)
			{
				Splat.bloodSplatter(gameObject.transform.position);
			}
			Destroy(gameObject);
		}
	}
}
