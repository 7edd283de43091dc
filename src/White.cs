/*
 * Passes white to the inherited ApplyColor when the object wakes.
 */
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class White : ColorScript
{
	 public virtual void Awake()
	{
		ApplyColor(Color.white);
	}
}
