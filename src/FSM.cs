/*
 * Drives a creature's behaviour as a state machine. On start it asks the object's other components
 * to register states through AddState. Then a coroutine runs once per second: it asks the current
 * state for a transition, swaps states with Exit then Enter, and runs the current state. It stops
 * once hit points reach zero.
 */
using System;
using UnityEngine;
using System.Collections;

[System.Serializable]
public class FSM : MonoBehaviour
{	
	/// <summary>
	/// Keyed by each state's runtime type, so adding a second state of the same type replaces the
	/// first.
	/// </summary>
	public Hashtable states = new Hashtable();
	[System.NonSerialized]
	public State currentState;
	
    Hitpoints hitpoints;
    
    void Start()
    {
    	GatherStates();
    	hitpoints = (Hitpoints)gameObject.GetComponent( typeof( Hitpoints ) );
    	
    	if(states.Keys.Count > 0)
			StartCoroutine( Tick() );
    }
    
	public IEnumerator Tick()
    {
    	bool alive = true;
    	while(alive)
    	{
    		System.Type nextState = currentState.TransitionCheck( gameObject );
    		
    		if(nextState != null)
    		{
	    		if(states[nextState] != null)
	    		{
		    		currentState.Exit( gameObject );
		    		currentState = (State)states[nextState];
		    		currentState.Enter( gameObject );
		    	}
		    	else
		    	{
		    		Debug.LogError( "ERROR: trying to transition to " + nextState + " but no such state exists." );
		    	}
		    }
	    	
    		currentState.Run( gameObject );
    		
    		alive = hitpoints.currentHP > 0;
    		
    		yield return new WaitForSeconds(1);
    	}
    }	
    
    public void GatherStates()
    {
    	gameObject.SendMessage( "getStates", this, SendMessageOptions.DontRequireReceiver );
    	
    	Debug.Log( "available states:" + states.Keys, gameObject );
    }
    
    public void AddState( State state )
    {
    	states[ state.GetType() ] = state;
    	
    	if(currentState == null)
    	{
    		currentState = state;
    		currentState.Enter( gameObject );
    	}
    }
    
}
