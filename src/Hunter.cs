/*
 * Controller that adds a NavMeshAgent stopping two units from its destination, and registers
 * hunting, fleeing and roaming states, with roaming given HuntingState.
 */
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Hunter : DefaultInputController
{
	public NavMeshAgent agent;

	 public virtual void Awake()
	{
		base.Awake();
		agent = (NavMeshAgent) gameObject.AddComponent("NavMeshAgent");
		agent.stoppingDistance = 2f;
	}

	 public virtual void Start()
	{
		base.Start();
	}

	public virtual void getStates(FSM machine)
	{
		machine.AddState(new HuntingState());
		machine.AddState(new RoamingState(typeof(HuntingState)));
		machine.AddState(new FleeingState());
	}
}
