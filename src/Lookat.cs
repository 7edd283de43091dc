/*
 * Turns this object every frame to face the target transform.
 */
using UnityEngine;
using System;

[Serializable]
public class Lookat : MonoBehaviour
{
	public Transform target;

	public virtual  void Update()
	{
		transform.LookAt(target);
	}
}
