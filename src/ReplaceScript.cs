/*
 * Swaps this object for prefab, placed at the world-space center of the first child mesh's bounds
 * with this object's rotation, then destroys this object.
 */
using System;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;
using Object = UnityEngine.Object;

[Serializable]
public class ReplaceScript : MonoBehaviour
{
	public GameObject prefab;
	
	public virtual void Awake()
	{
		Mesh mesh = (GetComponentInChildren<MeshFilter>()).mesh;
		Vector3 center = mesh.bounds.center;
		
		// the mesh is considered relative to the transform's position, but we want the center in
		// absolute world space.
		center = transform.rotation * center;	// rotate to properly align in space
		// Only localScale.x is used, so the point matches the mesh's world center when the scale
		// is uniform.
		center *= transform.localScale.x;		// scale relative to parent transform
		center += transform.position;			// put in position
		print ("Center: " + center.x + "," + center.y + "," + center.z);
		
		Object.Instantiate (prefab, center, transform.rotation);
		
		Object.Destroy (gameObject);
	}
}
