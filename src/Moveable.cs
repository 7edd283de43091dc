/*
 * Gives the object a Rigidbody if it lacks one and freezes its Z position.
 */
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Moveable : MonoBehaviour
{
	 public virtual void Awake()
	{
		Rigidbody rigidbody = (Rigidbody) gameObject.GetComponent(typeof(Rigidbody));
		if (!rigidbody)
		{
			rigidbody = (Rigidbody) gameObject.AddComponent(typeof(Rigidbody));
		}
		// Assigning replaces any constraints already set on the Rigidbody.
		rigidbody.constraints = RigidbodyConstraints.FreezePositionZ;
	}
}
