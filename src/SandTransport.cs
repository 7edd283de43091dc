/*
 * Colours a body by its speed in the same way as ColorVelocity. Once the Ship is more than 20
 * units ahead of it on x, the body moves 45 units forward on x and 20 up, so a body 21 units
 * behind ends up 24 ahead.
 */
using UnityEngine;
using System;

[Serializable]
public class SandTransport : MonoBehaviour
{
	float velo;
	Vector3 distances ;
	public  float vibration;
	public Transform Ship ;

	public SandTransport() { vibration = 0.1f; }

	public virtual  void Update()
	{
		distances = Ship.position - transform.position ;
		velo = rigidbody.velocity.magnitude;
		Color temp = renderer.material.color;
		temp.r = velo;
		renderer.material.color = temp;
		
		temp = renderer.material.color;
		temp.g = velo*0.3f;
		renderer.material.color = temp;
		if (Ship.position.x - transform.position.x > 20) {
			Vector3 pos = transform.position;
			pos.x = transform.position.x + 45;
			transform.position = pos;
			pos = transform.position;
			pos.y = transform.position.y + 20;
			transform.position = pos;
		}
	}
}
