/*
 * At Start, sets scene-wide physics gravity to grav on Y, which is -100 by default.
 */
using UnityEngine;
using System;

[Serializable]
public class Gravity : MonoBehaviour
{
	public float grav;

	public Gravity() { grav = -100.0f; }

	public virtual  void Start()
	{
		Physics.gravity = new Vector3(0, grav, 0);
	}
}
