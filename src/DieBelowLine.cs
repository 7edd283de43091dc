/*
 * Destroys the object once its y falls below -100 or is NaN.
 */
using UnityEngine;
using System;

[Serializable]
public class DieBelowLine : MonoBehaviour
{
	public virtual  void Update()
	{
		if (!(transform.position.y >= -100)) {
			UnityEngine.Object.Destroy(gameObject);
		}
	}
}
