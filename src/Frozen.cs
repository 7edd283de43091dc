/*
 * Touching an object that has Hot removes this component, unless Flaming is also present; the
 * object itself stays.
 */
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Frozen : MonoBehaviour
{
	 public virtual void OnCollisionEnter(Collision collisionInfo)
	{
		if (collisionInfo.gameObject.GetComponent(typeof(Hot)) && !gameObject.GetComponent(typeof(Flaming)))
		{
			Debug.Log("I should melt now.");
			Destroy(this);
		}
	}

	public virtual void Main()
	{
	}
}
