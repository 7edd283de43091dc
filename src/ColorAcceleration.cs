/*
 * Tints the object by how much its speed changed since the last frame: red is 0.3 times that
 * change and green 3 times it, each divided by speed plus 1.
 */
using UnityEngine;
using System;

[Serializable]
public class ColorAcceleration : MonoBehaviour
{
	float velo;
	float velo_old;
	float accel;


	public virtual  void Update()
	{
		velo_old = velo;
		velo = rigidbody.velocity.magnitude;
		accel = velo - velo_old;
		Color temp = renderer.material.color;
		temp.r = accel * 0.3f / (velo+1);
		renderer.material.color = temp;
		
		temp = renderer.material.color;
		temp.g = accel * 3 / (velo+1);
		renderer.material.color = temp;
	}
}
