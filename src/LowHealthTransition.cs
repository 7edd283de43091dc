/*
 * Switches to its configured state whenever the object's Hitpoints component reports low health,
 * and otherwise leaves the state unchanged.
 */
using System;
using UnityEngine;

[System.Serializable]
public class LowHealthTransition : StateTransition
{
	public LowHealthTransition( System.Type state ) : base( state ){}
	
	public override System.Type ShouldTransition( GameObject obj )
	{
		Hitpoints hp = (Hitpoints)obj.GetComponent( typeof( Hitpoints ) );
		
		if(hp.lowHealthCheck())
		{
			return nextState;
		}
		else
		{
			return null;
		}

	}
}
