/*
 * Tints the object by its speed each frame: red equals the speed and green is 0.3 of it, so speed
 * 2 gives red 2 and green 0.6.
 */
using UnityEngine;
using System;

[Serializable]
public class ColorVelocity : MonoBehaviour
{
	float velo;

	public virtual  void Update()
	{
		velo = rigidbody.velocity.magnitude;
		
		Color temp = renderer.material.color;
		temp.r = velo;
		renderer.material.color = temp;
		
		temp = renderer.material.color;
		temp.g = velo*0.3f;
		renderer.material.color = temp;
	}
}
