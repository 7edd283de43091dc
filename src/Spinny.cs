/*
 * Spins the object about Y at 25 degrees per second of game time, so it halts while time is
 * paused.
 */
using UnityEngine;
using System;

[Serializable]
public class Spinny : MonoBehaviour
{
	private Transform t;

	public virtual  void Awake()
	{
		t = gameObject.transform;
	}

	public virtual  void Update()
	{
		t.Rotate(0, Time.deltaTime*25.0f, 0);
	}
	
}
