using UnityEngine;
using System;

[Serializable]
public class Body : MonoBehaviour{
	//creates a rigidbody and disables gravity
	public virtual void Awake(){
		var body=gameObject.AddComponent("Rigidbody") as Rigidbody;
		body.useGravity=false;
	}
}
