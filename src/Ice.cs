/*
 * On touching a Hot object, unless Flaming is also present, destroys this object and spawns the
 * encyclopedia's water entry at its position and rotation.
 */
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Ice : MonoBehaviour
{
	 public virtual void OnCollisionEnter(Collision collisionInfo)
	{
		if (collisionInfo.gameObject.GetComponent(typeof(Hot)) && !gameObject.GetComponent(typeof(Flaming)))
		{
			Debug.Log("I should melt now.");
			Transform t = transform;
			Destroy(gameObject);
			Entry entry = Encyclopedia.Lookup("water");
			entry.CreateObject(t.position, t.rotation);
		}
	}

	 public virtual void Main()
	{
	}
}
