/*
 * Passes red to the inherited ApplyColor when the object wakes.
 */
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Red : ColorScript
{
	 public virtual void Awake()
	{
		ApplyColor(Color.red);
	}
}
