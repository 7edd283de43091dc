/*
 * Keeps one Game component that is created on demand and survives scene loads; Restart loads the
 * Start level and resets shared static state in other classes.
 */
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Game : MonoBehaviour
{
	[System.NonSerialized]
	private static Game sharedObject;
	[System.NonSerialized]
	private static bool quitting = false;

	public static Game SharedInstance()
	{
		// The quitting flag stops a new instance from being created during shutdown, after the old
		// one has been destroyed.
		if (!sharedObject && !quitting)
		{
			GameObject globals = new GameObject("Game Globals");
			sharedObject = (Game) globals.AddComponent(typeof(Game));
			DontDestroyOnLoad(sharedObject);
		}
		return sharedObject;
	}

	 public virtual void OnApplicationQuit()
	{
		quitting = true;
		Destroy(sharedObject.gameObject);
	}

	public static void Restart()
	{
		Transition.LoadLevel("Start", 1, 1.5f, Color.black);
		PlayerController.Reset();
		LevelGeneration.Reset();
		ObjectPlacement.Reset();
		Destroy(GameObject.FindWithTag("HUD"));
		Quest.activeQuest = null;
		NPCManager.savedNPCs = new Array();
	}
}
