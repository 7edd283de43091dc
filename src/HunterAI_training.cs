/*
 * Kills any gazelle training agent it collides with by starting that gazelle's die coroutine, and
 * uses its distance to target as raw fitness.
 */
using UnityEngine;

[System.Serializable]
public class HunterAI_training : BaseAI_training
{
	override public void OnCollisionEnter(Collision hit)
	{
		GazelleAI_training gazelle=(GazelleAI_training)hit.gameObject.GetComponent(typeof(GazelleAI_training));
		if(gazelle)
			gazelle.StartCoroutine(gazelle.die());
	}

	override public float rawFitness()
	{
		return getDistToTarget();
	}
}
