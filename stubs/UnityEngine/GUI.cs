// Stand-in for the engine's immediate-mode GUI: each call is recorded for the frame in draw order
// (kind, text, rect with group and area offsets) as that frame's screen; buttons and toggles answer
// the host's click on their text, text fields the text the host filled in.
using System.Collections.Generic;

namespace UnityEngine {
	public class GUIStyleState {
		public Color textColor = Color.black;
	}

	public class GUIStyle {
		public GUIStyleState normal = new GUIStyleState(), focused = new GUIStyleState(), hover = new GUIStyleState();
		public bool wordWrap;
		/// <summary>
		/// Unity looks the name up as a style in the current skin; this stub ignores the name and
		/// gives a fresh default style.
		/// </summary>
		public static implicit operator GUIStyle(string name) { return new GUIStyle(); }
	}

	public class GUISkin : Object {
		public GUIStyle box = new GUIStyle(), button = new GUIStyle();
	}

	public class GUIItem {
		public string kind, text;
		public Rect rect;
		public override string ToString() { return kind + " \"" + text + "\" " + rect; }
	}

	public static class GUI {
		static GUISkin current, builtin = new GUISkin();
		static Stack<Vector2> offsets = new Stack<Vector2>();
		static Vector2 offset;
		static int fields;
		static string focused = "", nextName = "";
		internal static List<GUIItem> frame = new List<GUIItem>();
		public static Color color = Color.white;
		public static int depth;

		public static GUISkin skin { get { return current ?? builtin; } set { current = value; } }

		internal static void BeginFrame() { frame = new List<GUIItem>(); offsets.Clear(); offset = Vector2.zero; fields = 0; color = Color.white; }

		internal static GUIItem Record(string kind, string text, Rect r) {
			GUIItem item = new GUIItem();
			item.kind = kind;
			item.text = text ?? "";
			item.rect = new Rect(r.x + offset.x, r.y + offset.y, r.width, r.height);
			frame.Add(item);
			nextName = "";
			return item;
		}
		static bool Clicked(string text) { return EngineHost.clicks.Remove(text); }

		public static void Label(Rect r, string text) { Record("Label", text, r); }
		public static void Box(Rect r, string text) { Record("Box", text, r); }
		public static void Box(Rect r, string text, GUIStyle style) { Record("Box", text, r); }
		public static bool Button(Rect r, string text) { Record("Button", text, r); return Clicked(text); }
		public static bool Button(Rect r, string text, GUIStyle style) { return Button(r, text); }
		public static bool Toggle(Rect r, bool value, string text) {
			Record("Toggle", (value ? "[x] " : "[ ] ") + text, r);
			return Clicked(text) ? !value : value;
		}
		public static string TextField(Rect r, string text, int maxLength) {
			string filled;
			if (EngineHost.fills.TryGetValue(fields++, out filled)) text = filled.Length > maxLength ? filled.Substring(0, maxLength) : filled;
			Record("TextField", text, r);
			return text;
		}
		public static string TextField(Rect r, string text) { return TextField(r, text, int.MaxValue); }
		public static string TextArea(Rect r, string text) { Record("TextArea", text, r); return text; }
		public static string TextArea(Rect r, string text, GUIStyle style) { return TextArea(r, text); }
		public static void DrawTexture(Rect r, Texture image) { Record("Texture", image == null ? "" : image.name, r); }
		public static void BeginGroup(Rect r) { offsets.Push(offset); offset = new Vector2(offset.x + r.x, offset.y + r.y); }
		public static void EndGroup() { offset = offsets.Count > 0 ? offsets.Pop() : Vector2.zero; }
		public static void SetNextControlName(string name) { nextName = name; }
		/// <summary>
		/// Unity moves keyboard focus to the named control; this stub only stores the name.
		/// </summary>
		public static void FocusControl(string name) { focused = name; }
	}

	public static class GUILayout {
		static Stack<Rect> areas = new Stack<Rect>();
		public static void BeginArea(Rect r, string text, GUIStyle style) {
			GUI.Record("Area", text, r);
			areas.Push(r);
			GUI.BeginGroup(r);
		}
		public static void EndArea() { if (areas.Count > 0) areas.Pop(); GUI.EndGroup(); }
		public static void Label(string text) {
			Rect a = areas.Count > 0 ? areas.Peek() : new Rect(0, 0, Screen.width, Screen.height);
			// Every label lands at the area's top-left corner; Unity's layout stacks successive
			// labels downward.
			GUI.Record("Label", text, new Rect(0, 0, a.width, 20));
		}
	}
}
