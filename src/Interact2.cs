/*
 * Answers an interact message by asking the sender to add the interact2 interaction, whose handler
 * only logs.
 */
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Interact2 : MonoBehaviour
{
	 public virtual void Awake()
	{
	}

	public virtual void interact(GameObject sender)
	{
		sender.SendMessage("AddInteraction", "interact2");
	}

	public virtual void interact2(GameObject sender)
	{
		Debug.Log("interact #2");
	}

	 public virtual void Main()
	{
	}
}
