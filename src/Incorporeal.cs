/*
 * Disables the object's collider on wake, so it stops colliding.
 */
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Incorporeal : MonoBehaviour
{
	 public virtual void Awake()
	{
		gameObject.collider.enabled = false;
	}

	 public virtual void Main()
	{
	}
}
