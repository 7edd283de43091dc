// The engine stand-in's own entry (not engine API): lets the example and the tests play the engine's
// role: add scenes and prefabs, load a scene, run frames, press keys, click GUI texts, read the screen
// and the log, and run the player window's stand-in as a text window (Run).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public static class EngineHost {
		internal static List<string> sceneNames = new List<string>();
		internal static List<Action> scenes = new List<Action>();
		internal static HashSet<string> clicks = new HashSet<string>();
		internal static Dictionary<int, string> fills = new Dictionary<int, string>();
		static HashSet<string> nextKeys = new HashSet<string>(), nextButtons = new HashSet<string>();
		public static List<GUIItem> screen = new List<GUIItem>();

		public static void AddScene(string name, Action build) { sceneNames.Add(name); scenes.Add(build); }

		/// Builds an asset (a prefab: not live, no Awake, never updated) and registers it under path for Resources.Load.
		public static GameObject AddPrefab(string path, Func<GameObject> build) {
			World.buildingAsset = true;
			try {
				GameObject prefab = build();
				Resources.assets[path] = prefab;
				return prefab;
			} finally {
				World.buildingAsset = false;
			}
		}
		public static void AddAsset(string path, Object asset) { asset.isAsset = true; Resources.assets[path] = asset; }

		public static void LoadScene(string name) { World.Load(name); }

		/// Builds objects as one scene does: their Awake runs once all of them exist and their fields are set.
		public static void Build(Action build) {
			World.BeginDefer();
			try { build(); } finally { World.EndDefer(); }
		}

		public static void Frame() {
			Input.keys = nextKeys; Input.buttons = nextButtons;
			nextKeys = new HashSet<string>(); nextButtons = new HashSet<string>();
			Time.frameCount++;
			Time.deltaTime = 0.02f * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.realtimeSinceStartup += 0.02f;
			foreach (MonoBehaviour b in Behaviours()) {
				if (b.started || !b.awoken || !b.enabled || b.Dead) continue;
				b.started = true;
				World.Call(b, "Start", null, false);
			}
			if (Time.timeScale > 0) {
				Each("FixedUpdate");
				Physics.Step(Time.deltaTime);
			}
			Each("Update");
			Each("LateUpdate");
			foreach (GameObject go in World.Live()) foreach (Component c in go.components.ToArray()) if (c is NavMeshAgent) ((NavMeshAgent)c).Move(Time.deltaTime);
			World.RunCoroutines();
			GUI.BeginFrame();
			Each("OnGUI");
			screen = GUI.frame;
			clicks.Clear();
			fills.Clear();
			World.EndOfFrame();
		}
		public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

		static List<MonoBehaviour> Behaviours() {
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in World.Live()) foreach (Component c in go.components.ToArray()) if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
			return list;
		}
		static void Each(string message) {
			foreach (MonoBehaviour b in Behaviours()) if (b.started && b.enabled && !b.Dead && b.gameObject.activeInHierarchy) World.Call(b, message, null, false);
		}

		public static void Key(string key) { nextKeys.Add(key); }
		public static void Button(string button) { nextButtons.Add(button); }
		public static void Axis(string name, float value) { Input.axes[name] = value; }
		public static void Click(string text) { clicks.Add(text); }
		public static void Fill(int field, string text) { fills[field] = text; }
		public static void Send(string objectName, string message) {
			GameObject go = GameObject.Find(objectName);
			if (go) go.SendMessage(message, SendMessageOptions.DontRequireReceiver);
			else Debug.LogError("No object " + objectName);
		}
		public static List<string> Log { get { return Debug.log; } }

		/// Clears the world between tests: objects, scenes, assets, input, time and the log.
		public static void Reset() {
			foreach (GameObject go in World.objects.ToArray()) World.DestroyNow(go);
			World.objects.Clear(); World.coroutines.Clear(); World.toDestroy.Clear(); World.deferred.Clear();
			World.levelToLoad = null; World.loadedLevel = -1; World.loadedLevelName = "";
			sceneNames.Clear(); scenes.Clear(); Resources.assets.Clear();
			clicks.Clear(); fills.Clear(); nextKeys.Clear(); nextButtons.Clear(); Input.axes.Clear();
			Time.time = Time.deltaTime = Time.realtimeSinceStartup = 0; Time.frameCount = 0; Time.timeScale = 1;
			Physics.gravity = new Vector3(0, -9.81f, 0);
			screen = new List<GUIItem>();
			Debug.log.Clear();
		}

		/// The player window's stand-in: one command a line, see the README.
		public static void Run(TextReader reader, TextWriter writer) {
			Action<string> print = line => writer.WriteLine(line);
			Debug.written += print;
			try {
				string line;
				while ((line = reader.ReadLine()) != null) {
					string[] w = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
					if (w.Length == 0) continue;
					switch (w[0]) {
						case "quit": return;
						case "frames": Frames(w.Length > 1 ? int.Parse(w[1]) : 1); break;
						case "key": Key(Rest(w, 1)); break;
						case "button": Button(Rest(w, 1)); break;
						case "axis": Axis(w[1], float.Parse(w[2], System.Globalization.CultureInfo.InvariantCulture)); break;
						case "click": Click(Rest(w, 1)); break;
						case "fill": Fill(int.Parse(w[1]), w.Length > 2 ? w[2] : ""); break;
						case "send": Send(w[1], w[2]); break;
						case "screen": foreach (GUIItem item in screen) writer.WriteLine(item); break;
						case "objects":
							foreach (GameObject go in World.Live())
								writer.WriteLine(go.name + " [" + go.tag + "] " + go.transform.position + " " + string.Join(", ", go.components.Skip(1).Select(c => c.GetType().Name)));
							break;
						default: writer.WriteLine("unknown command: " + w[0]); break;
					}
					writer.Flush();
				}
			} finally {
				Debug.written -= print;
			}
		}
		static string Rest(string[] w, int from) { return string.Join(" ", w.Skip(from)); }
	}
}
