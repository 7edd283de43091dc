/*
 * When a collider tagged transient leaves this trigger volume, its object is handed to the town
 * to be culled.
 */
using System;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class SimulationSpace : MonoBehaviour
{
	public TownScript town;
	
	public virtual void OnTriggerExit (Collider other)
	{
		if (other.gameObject.tag == "transient")
		{
			town.cullNPC (other.gameObject);
		}
	}
}
