/*
 * Base state for navigation: on entry it caches the object's NavMeshAgent and adds an
 * AgentLocomotion component if none is attached yet.
 */
using UnityEngine;

[System.Serializable]
public class NavState : State{
	
	public NavMeshAgent agent;
	
	public NavState(){}
	
	public override void Enter( GameObject obj )
	{
		agent = (NavMeshAgent)obj.GetComponent( "NavMeshAgent" );
        if( !obj.GetComponent( "AgentLocomotion" ) )
        	obj.AddComponent( "AgentLocomotion" );
	}
	
	
}
