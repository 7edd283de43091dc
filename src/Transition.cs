/*
 * Fades the screen to a colour, loads a level, and fades back. Timing runs on real time, so the
 * fade goes on while a menu holds timeScale at 0. The one instance lives on its own GameObject,
 * made on first use and kept across loads.
 */
using UnityEngine;

[System.Serializable]
public class Transition : MonoBehaviour
{
	[System.NonSerialized]
	private static Transition sharedObject;
	[System.NonSerialized]
	private static bool fading = false;

	private string levelName;
	private int levelIndex;
	private float fadeOutTime;
	private float fadeInTime;
	private Color color;
	private float startTime;
	private bool loaded;
	private Texture2D texture;

	public static void LoadLevel(string level, float fadeOutTime, float fadeInTime, Color color)
	{
		Begin(fadeOutTime, fadeInTime, color).levelName = level;
	}

	public static void LoadLevel(int level, float fadeOutTime, float fadeInTime, Color color)
	{
		Begin(fadeOutTime, fadeInTime, color).levelIndex = level;
	}

	// True from LoadLevel until the fade back ends (while its kept object lives to end it).
	public static bool Fading()
	{
		return fading && sharedObject;
	}

	private static Transition Begin(float fadeOutTime, float fadeInTime, Color color)
	{
		if (!sharedObject)
		{
			GameObject obj = new GameObject("Transition");
			sharedObject = (Transition) obj.AddComponent(typeof(Transition));
			DontDestroyOnLoad(obj);
		}
		sharedObject.levelName = null;
		sharedObject.fadeOutTime = fadeOutTime;
		sharedObject.fadeInTime = fadeInTime;
		sharedObject.color = color;
		sharedObject.startTime = Time.realtimeSinceStartup;
		sharedObject.loaded = false;
		fading = true;
		return sharedObject;
	}

	public virtual void Update()
	{
		if (!fading) return;
		float elapsed = Time.realtimeSinceStartup - startTime;
		if (elapsed >= fadeOutTime && !loaded)
		{
			loaded = true;
			if (levelName != null) Application.LoadLevel(levelName);
			else Application.LoadLevel(levelIndex);
		}
		if (loaded && elapsed >= fadeOutTime + fadeInTime) fading = false;
	}

	public virtual void OnGUI()
	{
		if (!fading) return;
		float elapsed = Time.realtimeSinceStartup - startTime;
		// Opaque until the level is loaded, then clearing over fadeInTime.
		float alpha;
		if (!loaded) alpha = elapsed < fadeOutTime ? elapsed / fadeOutTime : 1;
		else alpha = elapsed < fadeOutTime + fadeInTime ? 1 - (elapsed - fadeOutTime) / fadeInTime : 0;
		if (!texture)
		{
			texture = new Texture2D(1, 1);
			texture.SetPixel(0, 0, Color.white);
			texture.Apply();
		}
		Color old = GUI.color;
		GUI.depth = -1000;
		GUI.color = new Color(color.r, color.g, color.b, Mathf.Clamp01(alpha));
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), texture);
		GUI.color = old;
	}
}
