/*
 * Chases the player until the target is lost or health is low, then switches to roaming or
 * fleeing.
 */
using UnityEngine;
using System;

[Serializable]
public class HuntingState : NavState{
	//state transitions
	public HuntingState()
	{
		var lostPlayer=new NoTargetTransition(typeof(RoamingState));
		lostPlayer.target=PlayerController.player;
		transitions.Add(lostPlayer);
		transitions.Add( new LowHealthTransition(typeof(FleeingState)));
	}
	
	public override void Enter(GameObject obj)
	{
		base.Enter(obj);
		Debug.Log("hunting...",obj);
	}
	
	public override void Run(GameObject obj)
	{
		if(agent)//run towards player
		{
			var target=PlayerController.player.transform;
			float distance=Vector3.Distance(obj.transform.position,target.position);
			// The path is only updated while the agent is farther than the stopping distance, so
			// it holds its position once close.
			if(distance>agent.stoppingDistance) agent.SetDestination(target.position);
		}
	}
}
