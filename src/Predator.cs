/*
 * Controller with a NavMeshAgent stopping 0.25 units short. Its roaming state gets a transition to
 * EatingState keyed on Ruminant targets, and eating and fleeing states are added beside it.
 */
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Predator : DefaultInputController
{
	public NavMeshAgent agent;

	 public virtual void Awake()
	{
		base.Awake();
		agent = (NavMeshAgent) gameObject.AddComponent("NavMeshAgent");
		agent.stoppingDistance = 0.25f;
	}

	 public virtual void getStates(FSM machine)
	{
		RoamingState roaming = new RoamingState(null);
		SeeTargetTransition eat = new SeeTargetTransition(typeof(EatingState));
		eat.targetType = typeof(Ruminant);
		roaming.transitions.Add(eat);
		machine.AddState(roaming);
		machine.AddState(new EatingState());
		machine.AddState(new FleeingState());
	}
}
