/*
 * Scales the object by 1.5 on every axis on wake, so 2 becomes 3.
 */
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Large : MonoBehaviour
{
	 public virtual void Awake()
	{
		gameObject.transform.localScale *= 1.5f;
	}

	 public virtual void Main()
	{
	}
}
