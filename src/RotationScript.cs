/*
 * Spins the object every frame by 0.5, 20 and -5 degrees per second about x, y and z.
 */
using System;
using UnityEngine;

[Serializable]
public class RotationScript : MonoBehaviour
{
	public virtual void Update () 
	{
		transform.Rotate (Time.deltaTime * 0.5f, Time.deltaTime * 20, Time.deltaTime * -5);
	}
}
