/*
 * Bandit adds a NavMeshAgent on Awake and gives a state machine its roaming, hit-and-run and
 * fleeing states.
 */
using UnityEngine;
using System;

[Serializable]
public class Bandit : DefaultInputController{
	//do hit and run stuff
	public NavMeshAgent agent;
	public override void Awake(){
		base.Awake();
		agent=(NavMeshAgent)gameObject.AddComponent("NavMeshAgent");
		agent.stoppingDistance=2;
	}
	public virtual void getStates(FSM machine)
	{
		// Roaming is built with HitAndRunState as its next state, so seeing the player switches
		// the bandit to hit-and-run.
		machine.AddState(new RoamingState(typeof(HitAndRunState)));
		machine.AddState(new HitAndRunState());
		machine.AddState(new FleeingState());
	}
}
