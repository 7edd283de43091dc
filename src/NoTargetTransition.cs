/*
 * Fires its configured transition when the creature loses its target. With a target object set, it
 * stays put only while an unblocked ray reaches that object. With only a target type set, it stays
 * put while any collider within 5 units has a Grass component on itself or its children.
 */
using System;
using UnityEngine;

[System.Serializable]
public class NoTargetTransition : StateTransition
{
	public GameObject target;
	public System.Type targetType;
		
	public NoTargetTransition( System.Type state ) : base( state ){}
	
	public override System.Type ShouldTransition( GameObject obj )
	{
		Vector3 origin = obj.transform.position;
		Vector3 targetPos;
		RaycastHit hit;
		bool foundSomething;
		
		// can we see our target?
		if(target)
		{
			targetPos = target.transform.position;
			hit = new RaycastHit();
			foundSomething = Physics.Raycast( origin, targetPos - origin, out hit, Vector3.Distance( origin, targetPos ) );
			
			Debug.DrawRay( origin, targetPos - origin, Color.yellow );
			if(foundSomething)
			{
				if(hit.collider.gameObject == target)
				{
					return null;
				}
			}
		}
		else if(targetType != null)
		{
			Collider[] hitColliders = Physics.OverlapSphere( origin, 5 );
			Grass grass;
			foreach(Collider col in hitColliders)
			{
				grass = (Grass)col.gameObject.GetComponentInChildren( typeof( Grass ) );
				
				if(grass)
				{
					return null;
				}
			}
		}
		else
		{
			Debug.LogError( "Need either a target or a target type!", obj );
		}
		
		return nextState;
	}
}
