/*
 * Passes on only the trigger events caused by the player object, to the OnPlayerEnter,
 * OnPlayerStay and OnPlayerExit hooks, which are empty and virtual here; Awake caches the sphere
 * collider for use by overrides.
 */
using UnityEngine;
using System;

[Serializable]
public class SphereTriggerController : MonoBehaviour
{
	protected SphereCollider sphere;

	public virtual  void Awake()
	{
		sphere = (SphereCollider)GetComponent(typeof(SphereCollider));
	}

	public virtual  void OnTriggerEnter(Collider other)
	{
		if (other.gameObject == PlayerController.player) OnPlayerEnter(other);
	}

	public virtual  void OnTriggerStay(Collider other)
	{
		if (other.gameObject == PlayerController.player) OnPlayerStay(other);
	}

	public virtual  void OnTriggerExit(Collider other)
	{
		if (other.gameObject == PlayerController.player) OnPlayerExit(other);
	}

	public virtual  void OnPlayerEnter(Collider other)
	{

	}

	public virtual  void OnPlayerStay(Collider other)
	{

	}

	public virtual  void OnPlayerExit(Collider other)
	{

	}

}
