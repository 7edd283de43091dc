/*
 * Offers an Unlock interaction to the sender; unlocking removes only this component, which is what
 * Openable checks.
 */
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Locked : MonoBehaviour
{
	 public virtual void Awake()
	{
	}

	public virtual void interact(GameObject sender)
	{
		sender.SendMessage("AddInteraction", "Unlock");
	}

	public virtual void Unlock(GameObject sender)
	{
		Debug.Log("unlock");
		Destroy(this);
	}

	 public virtual void Main()
	{
	}
}
