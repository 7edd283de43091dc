/*
 * Offers a wear interaction to the sender through AddInteraction; wearing only logs a message.
 */
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Wearable : MonoBehaviour
{
	 public virtual void Awake()
	{
	}

	public virtual void interact(GameObject sender)
	{
		sender.SendMessage("AddInteraction", "wear");
	}

	public virtual void wear(GameObject sender)
	{
		Debug.Log("puttin on somethin nice");
	}

	 public virtual void Main()
	{
	}
}
