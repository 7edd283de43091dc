/*
 * Passes green to the inherited ApplyColor when the object wakes.
 */
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Green : ColorScript
{
	 public virtual void Awake()
	{
		ApplyColor(Color.green);
	}
}
