/*
 * Base for state transitions: stores the target state type, which subclasses return from
 * ShouldTransition when their condition holds.
 */
using System;
using UnityEngine;

[System.Serializable]
public class StateTransition
{
	protected System.Type nextState;
	
	public StateTransition( System.Type state )
	{
		nextState = state;
	}

	public virtual System.Type ShouldTransition( GameObject obj )
	{
		Debug.LogError( "transition " + this + " must override ShouldTransition()" );
		return null;
	}
	
}
