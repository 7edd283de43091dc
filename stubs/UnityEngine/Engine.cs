// Stand-in for the engine's static services: Time, Input, Application, Resources, Debug, Screen and
// Gizmos, answered from what the host (EngineHost.cs) sets for each frame.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public static class Time {
		public static float time, deltaTime, realtimeSinceStartup;
		public static int frameCount;
		public static float timeScale = 1;
		/// <summary>
		/// Fixed at 0.02 scaled by timeScale and read-only; in Unity it is settable and not scaled
		/// by timeScale.
		/// </summary>
		public static float fixedDeltaTime { get { return 0.02f * timeScale; } }
	}

	public enum KeyCode { None, Space, Escape, Return, Backspace, Tab, UpArrow, DownArrow, LeftArrow, RightArrow }

	public static class Input {
		internal static HashSet<string> keys = new HashSet<string>(), buttons = new HashSet<string>();
		internal static Dictionary<string, float> axes = new Dictionary<string, float>();
		public static bool GetKeyDown(string name) { return keys.Contains(name); }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key.ToString().ToLowerInvariant()) || keys.Contains(key.ToString()); }
		public static bool GetButton(string name) { return buttons.Contains(name); }
		/// <summary>
		/// Reads the same per-frame set as GetButton, so a held button counts only in the frame the
		/// host pressed it, unlike Unity's GetButton.
		/// </summary>
		public static bool GetButtonDown(string name) { return buttons.Contains(name); }
		public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0; }
	}

	public static class Application {
		public static void LoadLevel(string name) { World.levelToLoad = name; }
		public static void LoadLevel(int index) { World.levelToLoad = index; }
		public static int loadedLevel { get { return World.loadedLevel; } }
		public static string loadedLevelName { get { return World.loadedLevelName; } }
	}

	public class TextAsset : Object {
		public string text;
		public TextAsset(string text) { this.text = text; }
	}

	public static class Resources {
		internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();
		public static Object Load(string path) {
			Object asset;
			if (assets.TryGetValue(path, out asset)) return asset;
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			if (!File.Exists(file)) return null;
			TextAsset text = new TextAsset(File.ReadAllText(file));
			text.name = Path.GetFileName(path);
			return text;
		}
		public static Object Load(string path, Type type) {
			Object asset = Load(path);
			return asset != null && type.IsInstanceOfType(asset) ? asset : null;
		}
	}

	public static class Debug {
		public static List<string> log = new List<string>();
		public static event Action<string> written;
		static void Write(string line) {
			log.Add(line);
			if (written != null) written(line);
		}
		public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogError(object message) { Write("Error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception e) { Write("Exception: " + e); }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void Break() { }
	}

	public static class Screen {
		/// <summary>
		/// Fixed at 800 by 600 in this stub; Unity reports the real screen or window size.
		/// </summary>
		public static int width { get { return 800; } }
		public static int height { get { return 600; } }
	}

	public static class Gizmos {
		public static Color color;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawIcon(Vector3 center, string name) { }
	}
}
