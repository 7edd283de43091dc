/*
 * Answers an interact message by asking the sender to add the interact1 interaction, whose handler
 * only logs.
 */
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Interact1 : MonoBehaviour
{
	 public virtual void Awake()
	{
	}

	public virtual void interact(GameObject sender)
	{
		sender.SendMessage("AddInteraction", "interact1");
	}

	public virtual void interact1(GameObject sender)
	{
		Debug.Log("interact #1");
	}

	 public virtual void Main()
	{
	}
}
