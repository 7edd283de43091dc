/*
 * Component whose Unity callbacks do nothing.
 */
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Water : MonoBehaviour
{
	 public virtual void Awake()
	{
	}

	 public virtual void Main()
	{
	}
}
