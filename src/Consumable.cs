using UnityEngine;
using System;

[Serializable]
public class Consumable : MonoBehaviour{
	//experimental receptacle for eating functionality
	public virtual void Awake(){
	}
	public virtual void interact(GameObject sender)
	{//when looked at
		sender.SendMessage("AddInteraction","consume");//add to interactions the consume option
	}
	
	public virtual void consume(GameObject sender)
	{//eating'
	}
}
