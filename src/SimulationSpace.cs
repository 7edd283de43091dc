/*
 * When a collider tagged transient leaves this trigger volume, its object is handed to npcManager
 * to be culled.
 */
using System;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class SimulationSpace : MonoBehaviour
{
	public TownScript npcManager;
	
	public virtual void OnTriggerExit (Collider other)
	{
		if (other.gameObject.tag == "transient")
		{
			npcManager.cullNPC (other.gameObject);
		}
	}
}
