using UnityEngine;
using System;

[Serializable]
public class Aggressive : MonoBehaviour{
	//go into the aggressive, roaming state
	public virtual void getStates(FSM machine)
	{
		machine.AddState(new HuntingState());
		machine.AddState(new RoamingState(typeof(HuntingState)));
		machine.AddState(new FleeingState());
	}
}
