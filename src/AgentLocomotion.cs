/*
 * Added by NavState to a creature that navigates: plays its sprite's "move" clip while its
 * NavMeshAgent still has distance to go, once a running play-once clip such as "attack" has
 * finished, and stops the clip once the agent arrives.
 */
using UnityEngine;

[System.Serializable]
public class AgentLocomotion : MonoBehaviour
{
	public virtual void Update()
	{
		NavMeshAgent agent = (NavMeshAgent)GetComponent("NavMeshAgent");
		SpriteController anim = (SpriteController)GetComponentInChildren(typeof(SpriteController));
		if (!agent || !anim) return;
		if (agent.remainingDistance > agent.stoppingDistance) { if (anim.finished) anim.Play("move"); }
		else if (anim.currentAnimation == "move") anim.Stop();
	}
}
