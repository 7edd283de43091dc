using UnityEngine;
using System;

[Serializable]
public class Flammable : MonoBehaviour{
	public virtual void Awake()
	{
	}
	
	//when something that touches me is on fire, i start burning as well
	public virtual void OnCollisionEnter (Collision collisionInfo) 
		{
		if(collisionInfo.gameObject.GetComponent(typeof(Flaming)) && !gameObject.GetComponent(typeof(Flaming)))
		{		
			Debug.Log("I should be on fire now.");
			gameObject.AddComponent(typeof(Flaming));
		}	
	}
}
