/*
 * Draws a red and blue editor grid of 10-unit squares at height 0 around the object's bounds while
 * the object is selected; BuildGrid only logs and counts its calls.
 */
using UnityEngine;
using System;

[Serializable]
public class TownGrid : MonoBehaviour
{
	public int buildCount = 0;

	public virtual  void BuildGrid()
	{
		Bounds box = Geometry.getBounds(gameObject);
		Vector3 minPoint = gameObject.transform.TransformPoint(box.min);
		Vector3 maxPoint = gameObject.transform.TransformPoint(box.max);

		Debug.Log("Building town grid...");
		buildCount++;
	}

	public virtual  void OnDrawGizmosSelected()
	{
		Bounds box = Geometry.getBounds(gameObject);
		Vector3 minPoint = gameObject.transform.TransformPoint(box.min);
		Vector3 maxPoint = gameObject.transform.TransformPoint(box.max);

		Gizmos.color = Color.red;

		// Lines start 5 units outside the bounds: x from 0 to 20 gives lines at -5, 5, 15 and 25.
		for (float x = minPoint.x-5; x <= maxPoint.x+5; x += 10)
		{
			Gizmos.DrawLine(new Vector3(x, 0, minPoint.z-5), new Vector3(x, 0, maxPoint.z+5));
		}

		Gizmos.color = Color.blue;

		for (float z = minPoint.z-5; z <= maxPoint.z+5; z += 10)
		{
			Gizmos.DrawLine(new Vector3(minPoint.x-5, 0, z), new Vector3(maxPoint.x+5, 0, z));
		}
	}
}
