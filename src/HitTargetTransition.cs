/*
 * Fires once per landed attack: it reads and clears the flag that Attacker.AttackConnected sets,
 * so the next check returns null again.
 */
using UnityEngine;
using System;

[Serializable]
public class HitTargetTransition : StateTransition{
	public GameObject target;
	public HitTargetTransition(Type state):base(state)
	{
	}
	
	public override Type ShouldTransition(GameObject obj)
	{
		var attacker=(Attacker)obj.GetComponent("Attacker");
		if(attacker.attackConnected)
		{
			attacker.attackConnected=false;
			return nextState;
		}
		return null;
	}
}
