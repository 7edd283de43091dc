/*
 * ColorScript subclass whose wake callback does nothing.
 */
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Rusty : ColorScript
{
	 public virtual void Awake()
	{
	}
}
