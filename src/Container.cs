using UnityEngine;
using System;

[Serializable]
public class Container : MonoBehaviour{
	//allows this object to allow other objects to be added to it
	public virtual void Awake(){
	}

	public virtual void interact(GameObject sender)
	{//when looked at
		sender.SendMessage("AddInteraction","AddObject");//add to interactions the add object option
	}
	
	public virtual void AddObject(GameObject sender)
	{//adds given object to this container
		Debug.Log("adding object... "+sender);
	}
}
