/*
 * Keeps rigidbodies near a preferred spacing from their neighbours. Each physics step may refresh
 * the overlap list, and then up to atom_cutoff neighbours have their velocities changed. Bodies
 * are pulled together beyond the spacing and pushed apart, much harder, inside it.
 */
using UnityEngine;
using System;
[Serializable]
public class AtomSpacing : MonoBehaviour
{
	public Collider[] collidersInRange;
	private float search_distance;
	public  int layerMask;
	public  float strength;
	public  float spacing;
	public  int atom_cutoff;
	public  float Sphere_look_ratio;
	public  float Scaling;
	private float actual_spacing;
	private float RelMagnitude;
	private float m;
	private int atoms_in_range;
	private int atoms_close_range;
	private int atoms_to_be_processed;
	private float velo;
	private int how_many_attract;
	private float search_distance_temp;
	private float Randoms;

	public AtomSpacing()
	{
		layerMask = 5;
		strength = 0.1f;
		spacing = 3;
		atom_cutoff = 4;
		Sphere_look_ratio = 0.3f;
		Scaling = 3;
		search_distance_temp = 1;
	}

	public virtual  void Start()
	{
		// The inspector value is a layer number: 5 becomes the bit mask 32.
		layerMask = 1 << layerMask;
		search_distance = spacing * 2;
		collidersInRange = Physics.OverlapSphere(transform.position, search_distance, layerMask);
		// One factor in 0.7 to 1.2 sets both spacing and scale: a factor of 1.0 gives spacing 3
		// and scale 9 with the defaults.
		Randoms = UnityEngine.Random.Range(0.7f, 1.2f);
		actual_spacing = spacing * Randoms;
		Randoms *= spacing * Scaling;
		transform.localScale = new Vector3(Randoms, Randoms, Randoms);
	}

	public virtual  void FixedUpdate()
	{
		if (UnityEngine.Random.value < Sphere_look_ratio) {
			collidersInRange = Physics.OverlapSphere(transform.position, search_distance_temp, layerMask);
		}
		atoms_to_be_processed = collidersInRange.Length;
		
		// With more than atom_cutoff hits, the next refresh uses half the radius, 3 instead of 6,
		// and only the first four hits are handled.
		if (atoms_to_be_processed > atom_cutoff) {
			search_distance_temp = search_distance/2;
			atoms_to_be_processed = atom_cutoff;
		} else {
			search_distance_temp = search_distance;
		}
		
		for (int i = 0; i < atoms_to_be_processed; i++) {
			repel(collidersInRange[i]);
		}
	}

	public virtual  void repel(Collider col)
	{
		if (col != null && col.attachedRigidbody) {
			Transform atom = col.attachedRigidbody.transform;
			if (atom == transform) {
				return;
			} else {
				Vector3 rel_pos = new Vector3(atom.position.x - (transform.position.x), atom.position.y - (transform.position.y), atom.position.z - (transform.position.z));
				RelMagnitude = rel_pos.magnitude;
				rel_pos = Vector3.Normalize(rel_pos);
				if (RelMagnitude > actual_spacing) {
					// Beyond the spacing the bodies move toward each other: at distance 4 on x
					// with spacing 3, this body gains 0.1 × 1 × 1 × 0.05 = 0.005 along x.
					col.attachedRigidbody.velocity += -strength * (rel_pos) * (RelMagnitude - actual_spacing) * 0.05f;
					rigidbody.velocity += strength * (rel_pos) * (RelMagnitude - actual_spacing) * 0.05f;
				} else if (RelMagnitude < actual_spacing) {
					// Inside the spacing the factor is 15 and the sign flips: at distance 2 this
					// body gains -1.5 along x, away from the other.
					col.attachedRigidbody.velocity += -strength * (rel_pos) * (RelMagnitude - actual_spacing) * 15;
					rigidbody.velocity += strength * (rel_pos) * (RelMagnitude - actual_spacing) * 15;
				}
			}
		}
	}

}
