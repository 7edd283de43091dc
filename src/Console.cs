/*
 * Collects text messages in one scene-wide component and draws each as a GUI label every frame;
 * Message finds or creates that component before appending.
 */
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Console : MonoBehaviour
{
	public Array messages = new Array();

	public static Console sharedController()
	{
		// Reuses a Console already in the scene, and creates a host GameObject only when none is
		// found.
		Console console = (Console) FindObjectOfType(typeof(Console));
		if (!console) console = (Console) new GameObject("Console").AddComponent(typeof(Console));
		return console;
	}

	public static void Message(string text)
	{
		ConsoleMessage message = new ConsoleMessage(text);
		sharedController().messages.Push(message);
	}

	 public virtual void Update()
	{
	}

	 public virtual void OnGUI()
	{
		foreach (ConsoleMessage message in messages) GUILayout.Label(message.text);
	}
}
