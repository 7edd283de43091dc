/*
 * Wanders by sending the nav agent to a random point inside the room's bounds on every Run call.
 */
using UnityEngine;
using System;

[Serializable]
public class RoamingState : NavState{
	public RoamingState(Type next)
	{
		// A null next state adds no see-player transition, so roaming then adds nothing that leads
		// to another state.
		if(next!=null)
		{
			var seePlayer=new SeeTargetTransition(next);
			seePlayer.target=PlayerController.player;
			transitions.Add(seePlayer);
		}
	}
	
	public override void Enter(GameObject obj)
	{
		base.Enter(obj);
		Debug.Log("roaming...",obj);
	}
	
	public override void Run(GameObject obj)
	{
		if(agent)//pick a place to run to
		{
			var room=GameObject.FindWithTag("room");
			var bounds=Geometry.getBounds(room);
			agent.SetDestination(new Vector3(UnityEngine.Random.Range(bounds.min.x,bounds.max.x),UnityEngine.Random.Range(bounds.min.y,bounds.max.y),UnityEngine.Random.Range(bounds.min.z,bounds.max.z)));
		}
	}
}
