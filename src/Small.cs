/*
 * Halves the object's scale on every axis on wake, so 2 becomes 1.
 */
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Small : MonoBehaviour
{
	 public virtual void Awake()
	{
		gameObject.transform.localScale *= 0.5f;
	}

	 public virtual void Main()
	{
	}
}
