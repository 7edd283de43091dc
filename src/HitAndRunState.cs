/*
 * Chases the player's position on every Run; a landed hit switches to roaming, and low health
 * switches to fleeing.
 */
using UnityEngine;
using System;

[Serializable]
public class HitAndRunState : NavState{
	//state transitions
	public HitAndRunState()
	{
		var hitPlayer=new HitTargetTransition(typeof(RoamingState));
		hitPlayer.target=PlayerController.player;
		transitions.Add(hitPlayer);
		transitions.Add(new LowHealthTransition(typeof(FleeingState)));
	}

	public override void Run(GameObject obj)
	{
		if(agent)
		{
			Debug.Log("looking for a mark...");
			// The destination is refreshed on each Run call, so it follows a moving player.
			var target=PlayerController.player.transform; 
			agent.SetDestination(target.position);//vamos!
		}
	}
}
