/*
 * Pairs a message's text with the game time, in seconds, at which it was created.
 */
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class ConsoleMessage
{
	public string text;
	public float timestamp;

	 public ConsoleMessage(string str)
	{
		this.text = str;
		timestamp = Time.time;
	}
}
