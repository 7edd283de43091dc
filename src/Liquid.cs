/*
 * Makes rigidbodies cling together. Each physics step may refresh the list of bodies within
 * search_distance on the chosen layer. This body and a random number of those neighbours are then
 * pulled toward each other with AddForce, and pairs closer than search_min are left alone.
 */
using UnityEngine;
using System;
[Serializable]
public class Liquid : MonoBehaviour
{
	public Collider[] collidersInRange;
	public  float search_distance;
	public  float search_min;
	public  int layerMask;
	public  float strength;
	public  int Max_attract_set;
	public  int Min_attract;
	public  float Sphere_look_ratio;
	private float RelMagnitude;
	private float m;
	private int atoms_in_range;
	private int atoms_close_range;
	private int atoms_to_be_processed;
	private float velo;
	private int how_many_attract;
	private int how_many_attract_max;

	public Liquid()
	{
		search_distance = 1;
		search_min = 0.3f;
		layerMask = 5;
		strength = 0.1f;
		Max_attract_set = 10;
		Min_attract = 2;
		Sphere_look_ratio = 0.3f;
	}

	public virtual  void Start()
	{
		layerMask = 1 << layerMask;
		collidersInRange = Physics.OverlapSphere(transform.position, search_distance, layerMask);
	}

	public virtual  void Update()
	{
		// Caps the neighbours handled per step by frame time: at 60 frames a second, 1 / (0.0167 ×
		// 10) rounds up to 6.
		how_many_attract_max = Mathf.CeilToInt(1/(Time.deltaTime * Max_attract_set ));
	}

	public virtual  void FixedUpdate()
	{
		if (UnityEngine.Random.value < Sphere_look_ratio) {
			collidersInRange = Physics.OverlapSphere(transform.position, search_distance, layerMask);
		}
		atoms_to_be_processed = collidersInRange.Length;

		// Integer Range excludes its maximum, so with a cap of 6 each step handles 2 to 5
		// neighbours.
		how_many_attract = UnityEngine.Random.Range(Min_attract, how_many_attract_max);
		
		if (atoms_to_be_processed > how_many_attract) {
			atoms_to_be_processed = how_many_attract;
		}
		
		for (int i = 0; i < atoms_to_be_processed; i++) {
			attract(collidersInRange[i]);
		}
	}

	public virtual  void attract(Collider col)
	{
		if (col != null && col.attachedRigidbody) {
			Transform atom = col.attachedRigidbody.transform;
			if (atom == transform) {
				return;
			} else {
				Vector3 rel_pos = new Vector3(atom.position.x - (transform.position.x), atom.position.y - (transform.position.y), atom.position.z - (transform.position.z));
				RelMagnitude = rel_pos.magnitude;
				rel_pos = Vector3.Normalize(rel_pos);
				// Equal and opposite forces along the offset pull the two bodies together.
				if (RelMagnitude > search_min) {
					col.attachedRigidbody.AddForce(-strength * (rel_pos));
					rigidbody.AddForce(strength * (rel_pos));
				}
			}
		}
	}
}
