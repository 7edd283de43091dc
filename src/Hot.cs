/*
 * Marker component; Ice and Frozen check for it when they collide.
 */
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Hot : MonoBehaviour
{
	 public virtual void Awake()
	{
	}

	 public virtual void Main()
	{
	}
}
