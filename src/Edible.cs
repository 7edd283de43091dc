using UnityEngine;
using System;

[Serializable]
public class Edible : MonoBehaviour{
	//allows object to be eaten
	public virtual void Awake(){
	}
	public virtual void interact(GameObject sender)
	{//when looked at
		sender.SendMessage("AddInteraction","eat");//add to interactions the eat option
	}
	
	public virtual void eat(GameObject sender)
	{//eating'
		Debug.Log("I ate a "+gameObject.name);
	}
}
