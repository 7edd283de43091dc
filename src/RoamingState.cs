using UnityEngine;
using System;

[Serializable]
public class RoamingState : NavState{
	public RoamingState(Type next)
	{
		if(next!=null)
		{
			var i=new SeeTargetTransition(next);
			i.target=PlayerController.player;
			transitions.Add(i);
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
			var o=GameObject.FindWithTag("room") as GameObject;
			var bounds=Geometry.getBounds(o);
			agent.SetDestination(new Vector3(UnityEngine.Random.Range(bounds.min.x,bounds.max.x),UnityEngine.Random.Range(bounds.min.y,bounds.max.y),UnityEngine.Random.Range(bounds.min.z,bounds.max.z)));
		}
	}
}
