/*
 * A navigation state that steers its agent toward grass within five units, with transitions to
 * RoamingState keyed on Grass and to FleeingState.
 */
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class EatingState : NavState
{
	public EatingState()
	{
		NoTargetTransition noGrass = new NoTargetTransition(typeof(RoamingState));
		noGrass.targetType = typeof(Grass);
		transitions.Add(noGrass);
		transitions.Add(new LowHealthTransition(typeof(FleeingState)));
	}

	public override void Run(GameObject obj)
	{
		if (agent)
		{
			Debug.Log("looking for grass...");
			Transform grassTransform = null;
			Collider[] cols = Physics.OverlapSphere(obj.transform.position, 5);
			for (int i = 0; i < cols.Length; i++)
			{
				Grass grass = (Grass) cols[i].gameObject.GetComponentInChildren(typeof(Grass));
				// The loop never breaks, so the last collider in the array that has Grass in its
				// children sets the target.
				if (grass) { grassTransform = cols[i].gameObject.transform; }
			}
			if (grassTransform) { agent.SetDestination(grassTransform.position); } else { Debug.LogError("no grass in sight...", obj); };
		}
	}
}
