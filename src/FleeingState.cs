/*
 * Flees from the player by steering the nav agent five units in the direction opposite the player
 * on each Run, and goes back to roaming when the target is lost.
 */
using UnityEngine;
using System;

[Serializable]
public class FleeingState : NavState{
	public FleeingState()
	{
		var lostPlayer=new NoTargetTransition(typeof(RoamingState));
		lostPlayer.target=PlayerController.player;
		transitions.Add(lostPlayer);
	}
	
	public override void Enter(GameObject obj)
	{
		base.Enter(obj);
		Debug.Log("gotta get out!",obj);
	}
	
	public override void Run(GameObject obj)
	{
		if(agent)
		{
			Vector3 player=PlayerController.player.transform.position;
			Vector3 here=obj.transform.position;
			var angle=Geometry.Angle(here,player);//angle between us and player
			var polar=Geometry.PolarOffsetXZ(Vector3.zero,5,angle);//vector around mob
			Debug.DrawRay(here,polar,Color.magenta);
			// Adding 180 turns the offset away from the player, and the destination keeps the
			// current height.
			angle+=180;//mirroring angle
			polar=Geometry.PolarOffsetXZ(Vector3.zero,5,angle);
			Debug.DrawRay(here,polar,Color.cyan);
			agent.SetDestination(new Vector3(here.x+polar.x,here.y,here.z+polar.z));
		}
	}
}
