/*
 * Stretches only the Y scale by 1.5 on wake, so 2 becomes 3.
 */
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Tall : MonoBehaviour
{
	 public virtual void Awake()
	{
		float s = gameObject.transform.localScale.y * 1.5f;
		// localScale returns a copy, so the vector is edited and then assigned back.
		Vector3 sV = gameObject.transform.localScale;
		sV.y = s;
		gameObject.transform.localScale = sV;
	}

	 public virtual void Main()
	{
	}
}
