/*
 * Offers an Open interaction to the sender; opening only logs, and reports locked while a Locked
 * component stays on the same object.
 */
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Openable : MonoBehaviour
{
	 public virtual void Awake()
	{
	}

	public virtual void interact(GameObject sender)
	{
		sender.SendMessage("AddInteraction", "Open");
	}

	public virtual void Open(GameObject sender)
	{
		if (!gameObject.GetComponent(typeof(Locked)))
		{
			Debug.Log("open");
		}
		else
		{
			Debug.Log("locked");
		}
	}

	 public virtual void Main()
	{
	}
}
