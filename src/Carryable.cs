using UnityEngine;
using System;
using System.Collections;
using Boo.Lang;

[Serializable]
public class Carryable : MonoBehaviour{
	//allows this object to be put in inventory
	[NonSerialized] public static int layer=8;

	//sets layer of the object
	public virtual void Awake()
	{		
		gameObject.layer=layer;
	}
	
	public virtual void interact(GameObject sender)
	{//when interacted with
		sender.SendMessage("AddInteraction","pickup");
	}
	
	public virtual void pickup(GameObject sender)
	{//pick it up, 
		var inv=PlayerController.player.GetComponent(typeof(Inventory)) as Inventory;
		inv.addItem(gameObject.name);
		var roomObjects=LevelGeneration.currentRoom.objects["placed"] as Hashtable;//the following lines delete any existence of said object before destroying it
		roomObjects.Remove(gameObject.name);
		Destroy(gameObject);
	}
}
