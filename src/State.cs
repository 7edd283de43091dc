/*
 * Base for FSM states: an ordered transition list plus Enter, Run and Exit hooks, of which Run
 * must be overridden.
 */
using System;
using UnityEngine;

[System.Serializable]
public class State
{
	public UnityScript.Lang.Array transitions;
	
	public State()
	{
		transitions = new UnityScript.Lang.Array();
	}
	
	public virtual System.Type TransitionCheck( GameObject obj )
	{
		System.Type nextState;
		// Transitions are checked in list order and the first non-null result wins, so earlier
		// entries take priority.
		foreach( StateTransition transition in transitions )
		{
			nextState = transition.ShouldTransition( obj );
			if(nextState != null)
			{
				return nextState;
			}
		}
		
		return null;
	}
	
	
	public virtual void Enter( GameObject obj ){}
	public virtual void Run( GameObject obj )
	{
		Debug.LogError( "state " + this + " must override Run()" );
	}	
	public virtual void Exit( GameObject obj ){}
	
}
