/*
 * Mirror of the lost-target check: returns its configured state as soon as the creature sees its
 * target, and null otherwise.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SeeTargetTransition : StateTransition
{
	public GameObject target;
	public System.Type targetType;
	
	public SeeTargetTransition( System.Type state ) : base( state ){}
	
	public override System.Type ShouldTransition( GameObject obj )
	{
		Vector3 origin = obj.transform.position;
		
		// can we see our target?
		if(target)
		{
			Vector3 targetPos = target.transform.position;
			RaycastHit hit = new RaycastHit();
			// The ray is capped at the target's distance, so it succeeds only if the first
			// collider hit belongs to the target object itself; any nearer collider blocks the
			// view.
			bool foundSomething = Physics.Raycast( origin, targetPos - origin, out hit, Vector3.Distance( origin, targetPos ) );
			
			Debug.DrawRay( origin, targetPos - origin, Color.yellow );
			if(foundSomething)
			{
				if(hit.collider.gameObject == target)
				{
					return nextState;
				}
			}
		}
		else if(targetType != null)
		{
			// With no target object, any collider within 5 units that has Grass in its own
			// hierarchy counts as a sighting.
			Collider[] hitColliders = Physics.OverlapSphere( origin, 5 );
			Grass grass;
			foreach(Collider col in hitColliders)
			{
				grass = (Grass)col.gameObject.GetComponentInChildren( typeof( Grass ) );
				
				if(grass)
				{
					return nextState;
				}
			}
		}
		else
		{
			Debug.LogError( "Need either a target or a target type!", obj );
		}
		
		return null;
	}
}
