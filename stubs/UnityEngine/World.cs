// Stand-in for the engine's player loop: the live objects, component creation and Awake/Start,
// messages by name, coroutines, Instantiate's copy, Destroy and level loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	/// <summary>
	/// Objects enter through Register and are walked through snapshots from Live, so the list can
	/// change while it is walked. Awake is held back while BeginDefer and EndDefer calls are
	/// nested. Instantiate and Load use this so that a whole hierarchy is built and its fields
	/// copied before any Awake runs. Destruction is queued in toDestroy and carried out by
	/// EndOfFrame, which also performs a pending level load.
	/// </summary>
	internal static class World {
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
		internal static bool buildingAsset;
		internal static int deferAwake;
		internal static List<Component> deferred = new List<Component>();
		internal static object levelToLoad;
		internal static int loadedLevel = -1;
		internal static string loadedLevelName = "";
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static Dictionary<string, Type> types = new Dictionary<string, Type>();

		internal static void Register(GameObject go) { if (!go.isAsset) objects.Add(go); }

		internal static IEnumerable<GameObject> Live() {
			foreach (GameObject go in objects.ToArray()) if (!go.destroyed && go.activeInHierarchy) yield return go;
		}

		internal static Type FindType(string name) {
			Type found;
			if (types.TryGetValue(name, out found)) return found;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
				Type t = a.GetType(name, false) ?? a.GetType("UnityEngine." + name, false);
				if (t != null && typeof(Component).IsAssignableFrom(t)) { found = t; break; }
			}
			if (found != null) types[name] = found;
			return found;
		}

		static bool Serialized(FieldInfo f) {
			return !f.IsStatic && !f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
		}
		static bool PlainSerializable(Type t) {
			return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t)
				&& t.Namespace == null && t.GetConstructor(Type.EmptyTypes) != null;
		}
		static IEnumerable<FieldInfo> Fields(Type t, bool all) {
			for (; t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (all ? !f.IsInitOnly : Serialized(f)) yield return f;
		}
		static void Defaults(object o) {
			if (!(o is MonoBehaviour)) return;
			foreach (FieldInfo f in Fields(o.GetType(), false)) {
				if (f.GetValue(o) != null) continue;
				if (f.FieldType == typeof(string)) f.SetValue(o, "");
				else if (f.FieldType.IsArray) f.SetValue(o, Array.CreateInstance(f.FieldType.GetElementType(), 0));
				else if (PlainSerializable(f.FieldType)) f.SetValue(o, Activator.CreateInstance(f.FieldType));
			}
		}

		internal static Component Create(Type type, GameObject go) {
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = go;
			c.isAsset = go.isAsset;
			Defaults(c);
			return c;
		}

		internal static void Added(Component c) {
			if (c.isAsset || deferAwake > 0) { if (!c.isAsset) deferred.Add(c); return; }
			Awake(c);
		}

		static void Awake(Component c) {
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || b.awoken || b.Dead || !b.gameObject.activeInHierarchy) return;
			b.awoken = true;
			Call(b, "Awake", null, false);
		}

		internal static void Wake(GameObject go) {
			if (go.isAsset || deferAwake > 0) return;
			foreach (Component c in go.components.ToArray()) Awake(c);
			foreach (Transform t in go.transform) if (t.gameObject.activeSelf) Wake(t.gameObject);
		}

		internal static void BeginDefer() { deferAwake++; }
		internal static void EndDefer() {
			if (--deferAwake > 0) return;
			Component[] list = deferred.ToArray();
			deferred.Clear();
			foreach (Component c in list) Awake(c);
		}

		static MethodInfo Method(Type t, string name) {
			string key = t.FullName + ":" + name;
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (Type k = t; k != null && m == null; k = k.BaseType) {
				foreach (MethodInfo mi in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethod) { m = mi; if (mi.GetParameters().Length == 0) break; }
			}
			methods[key] = m;
			return m;
		}

		/// Calls the method by name on one behaviour; an IEnumerator result is started as a coroutine when startRoutine.
		internal static object Call(MonoBehaviour b, string name, object arg, bool returnRoutine) {
			MethodInfo m = Method(b.GetType(), name);
			if (m == null) return null;
			object result = null;
			try {
				result = m.Invoke(b, m.GetParameters().Length == 0 ? null : new object[] { arg });
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
				return null;
			} catch (ArgumentException e) {
				Debug.LogException(e);
				return null;
			}
			if (result is IEnumerator && !returnRoutine) StartCoroutine(b, (IEnumerator)result);
			return result;
		}

		internal static bool Send(GameObject go, string name, object arg, bool evenDisabled) {
			bool found = false;
			if (go.destroyed || !go.activeInHierarchy) return false;
			foreach (Component c in go.components.ToArray()) {
				MonoBehaviour b = c as MonoBehaviour;
				// Unlike Unity, where trigger and collision messages also reach disabled
				// behaviours, callers passing false here, such as the physics messages, skip them.
				if (b == null || b.Dead || (!evenDisabled && !b.enabled) || Method(b.GetType(), name) == null) continue;
				found = true;
				Call(b, name, arg, false);
			}
			return found;
		}

		internal static void Broadcast(string name, object arg) {
			foreach (GameObject go in Live()) Send(go, name, arg, false);
		}

		// Coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			Coroutine c = new Coroutine();
			c.owner = owner;
			c.routine = routine;
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c) {
			bool more;
			try {
				more = c.routine.MoveNext();
			} catch (Exception e) {
				Debug.LogException(e);
				more = false;
			}
			if (!more) { c.done = true; coroutines.Remove(c); return; }
			object y = c.routine.Current;
			c.readyFrame = Time.frameCount + 1;
			c.readyTime = 0;
			// Any yielded value other than a Coroutine or WaitForSeconds, WaitForEndOfFrame
			// included, waits only until the next frame, unlike Unity, which resumes
			// WaitForEndOfFrame later in the same frame.
			c.waitFor = y as Coroutine;
			if (y is WaitForSeconds) c.readyTime = Time.time + ((WaitForSeconds)y).seconds;
		}

		internal static void RunCoroutines() {
			foreach (Coroutine c in coroutines.ToArray()) {
				if (c.done) continue;
				if (c.owner.Dead || !c.owner.gameObject.activeInHierarchy) { c.done = true; coroutines.Remove(c); continue; }
				if (Time.frameCount < c.readyFrame || (c.readyTime > 0 && Time.time < c.readyTime) || (c.waitFor != null && !c.waitFor.done)) continue;
				if (c.readyTime > 0 && Time.timeScale == 0) continue;
				Step(c);
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner) {
			foreach (Coroutine c in coroutines.ToArray()) if (c.owner == (object)owner) { c.done = true; coroutines.Remove(c); }
		}

		// Instantiate: each component made afresh and its serialized fields copied, references inside mapped to the copy.
		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation) {
			GameObject source = original is Component ? ((Component)original).gameObject : original as GameObject;
			if (source == null) {
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				foreach (FieldInfo f in Fields(original.GetType(), true)) f.SetValue(copy, f.GetValue(original));
				copy.name = original.name + "(Clone)";
				copy.isAsset = false;
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>();
			bool asset = buildingAsset;
			buildingAsset = false;
			BeginDefer();
			try {
				GameObject clone = Clone(source, null, map);
				clone.name = source.name + "(Clone)";
				foreach (KeyValuePair<object, object> pair in map) if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
				if (position.HasValue) clone.transform.position = position.Value;
				if (rotation.HasValue) clone.transform.rotation = rotation.Value;
				if (original is Component) return (Object)map[original];
				return clone;
			} finally {
				buildingAsset = asset;
				EndDefer();
			}
		}

		static GameObject Clone(GameObject source, Transform parent, Dictionary<object, object> map) {
			GameObject go = new GameObject(source.name);
			map[source] = go;
			go.tag = source.tag;
			go.layer = source.layer;
			go.activeSelf = source.activeSelf;
			Transform st = source.transform, t = go.transform;
			map[st] = t;
			if (parent != null) t.parent = parent;
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			for (int i = 1; i < source.components.Count; i++) {
				Component c = Create(source.components[i].GetType(), go);
				go.components.Add(c);
				map[source.components[i]] = c;
				if (c is MonoBehaviour) ((MonoBehaviour)c).enabled = ((MonoBehaviour)source.components[i]).enabled;
				deferred.Add(c);
			}
			foreach (Transform child in st) Clone(child.gameObject, t, map);
			return go;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map) {
			bool engine = from.GetType().Assembly == typeof(World).Assembly;
			if (from is Transform) return;
			foreach (FieldInfo f in Fields(from.GetType(), engine)) {
				if (engine && (f.Name == "go" || f.DeclaringType == typeof(Object))) continue;
				f.SetValue(to, CopyValue(f.GetValue(from), map));
			}
			if (from is Behaviour) ((Behaviour)to).isEnabled = ((Behaviour)from).isEnabled;
		}

		static object CopyValue(object v, Dictionary<object, object> map) {
			if (v == null) return null;
			object mapped;
			if (map.TryGetValue(v, out mapped)) return mapped;
			// Unlike Unity, whose Instantiate leaves the clone pointing at the same material, each
			// Material field here gets its own new copy.
			if (v is Material) return new Material((Material)v);
			Type t = v.GetType();
			if (t.IsArray) {
				Array a = (Array)v, copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
				return copy;
			}
			if (PlainSerializable(t)) {
				object copy = Activator.CreateInstance(t);
				foreach (FieldInfo f in Fields(t, false)) f.SetValue(copy, CopyValue(f.GetValue(v), map));
				return copy;
			}
			return v;
		}

		// Destroy and level loading
		internal static void Destroy(Object obj, float delay) {
			if (!obj) return;
			if (obj.isAsset) { Debug.LogError("Destroying assets is not permitted: " + obj.name + " is kept."); return; }
			toDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj) {
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null) {
				foreach (Transform child in go.transform) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray()) DestroyNow(c);
				go.destroyed = true;
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				objects.Remove(go);
				return;
			}
			// Unlike Unity, OnDisable is never called before OnDestroy here.
			if (obj is MonoBehaviour && ((MonoBehaviour)obj).awoken) {
				Call((MonoBehaviour)obj, "OnDestroy", null, false);
				StopCoroutines((MonoBehaviour)obj);
			}
			obj.destroyed = true;
			if (obj is Component && !(obj is Transform)) ((Component)obj).gameObject.components.RemoveAll(c => (object)c == obj); // by reference
		}

		internal static void EndOfFrame() {
			foreach (KeyValuePair<Object, float> pair in toDestroy.ToArray()) {
				if (pair.Value > Time.time) continue;
				toDestroy.Remove(pair);
				DestroyNow(pair.Key);
			}
			if (levelToLoad != null) {
				object level = levelToLoad;
				levelToLoad = null;
				Load(level);
			}
		}

		internal static void Load(object level) {
			int index = level is int ? (int)level : EngineHost.sceneNames.IndexOf((string)level);
			if (index < 0 || index >= EngineHost.sceneNames.Count) {
				Debug.LogError("Level '" + level + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null && !go.transform.root.gameObject.keep) DestroyNow(go);
			// what the old scene's OnDestroy asked to destroy goes with it, before the new scene is built
			foreach (KeyValuePair<Object, float> pair in toDestroy.ToArray()) if (pair.Value <= Time.time && toDestroy.Remove(pair)) DestroyNow(pair.Key);
			loadedLevel = index;
			loadedLevelName = EngineHost.sceneNames[index];
			BeginDefer();
			try {
				EngineHost.scenes[index]();
			} finally {
				EndDefer();
			}
			Broadcast("OnLevelWasLoaded", index);
		}
	}
}
