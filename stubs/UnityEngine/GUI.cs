// Stand-in of the game engine's immediate-mode GUI. Nothing is drawn: every call of a frame is
// recorded (kind, rect, text or image) for the host to read, and a host click or drag at a point
// makes the enabled control under it answer in that frame; host typing goes into the text field
// last clicked. Points are in GUI coordinates.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class GUIStyle
	{
		public TextAnchor alignment;
	}

	public class GUISkin : Asset
	{
		public GUIStyle label = new GUIStyle();
	}

	/// <summary>One recorded GUI call.</summary>
	public class GUIEntry
	{
		public string kind, text;
		public Rect rect;
		public Texture image;
		public override string ToString() { return kind + " \"" + text + "\"" + (image != null ? " [" + (image.name == "" ? "image" : image.name) + "]" : "") + " at " + rect; }
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);
		static GUISkin current, standard = new GUISkin();
		static Vector2 offset;
		internal static List<GUIEntry> recording = new List<GUIEntry>();
		static Vector2? click, drag;
		static Vector2 clickedAt;
		static Rect? focus;
		static string typed;

		/// <summary>What the last frame's OnGUI calls showed.</summary>
		public static List<GUIEntry> shown = new List<GUIEntry>();
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static bool enabled = true;
		public static GUISkin skin { get { return current ?? standard; } set { current = value; } }

		/// <summary>The host clicks at a point; the control under it answers in the next frame.</summary>
		public static void Click(float x, float y)
		{
			click = new Vector2(x, y);
			GUIEntry field = shown.LastOrDefault(e => e.kind == "TextField" && e.rect.Contains(click.Value));
			focus = field == null ? (Rect?)null : field.rect;
		}
		/// <summary>The host drags at a point; the slider under it takes the value there in the next frame.</summary>
		public static void Drag(float x, float y) { drag = new Vector2(x, y); }
		/// <summary>The host types text; the text field last clicked takes it in the next frame.</summary>
		public static void Type(string text) { typed += text; }

		internal static void Reset() { current = null; standard = new GUISkin(); shown = new List<GUIEntry>(); click = drag = null; focus = null; typed = null; matrix = Matrix4x4.identity; enabled = true; }
		internal static void BeginFrame() { recording = new List<GUIEntry>(); offset = Vector2.zero; }
		internal static void EndFrame() { shown = recording; click = drag = null; typed = null; current = null; matrix = Matrix4x4.identity; enabled = true; }

		static Rect Record(string kind, Rect r, string text, Texture image)
		{
			Rect at = new Rect(r.x + offset.x, r.y + offset.y, r.width, r.height);
			recording.Add(new GUIEntry { kind = kind, rect = at, text = text ?? "", image = image });
			return at;
		}

		static bool Clicked(Rect at)
		{
			if (!enabled || click == null || !at.Contains(click.Value)) return false;
			clickedAt = click.Value;
			click = null;
			return true;
		}

		public static void Label(Rect r, string text) { Record("Label", r, text, null); }
		public static void Label(Rect r, string text, GUIStyle style) { Record("Label", r, text, null); }
		public static void Label(Rect r, Texture image) { Record("Label", r, null, image); }
		public static void Box(Rect r, string text) { Record("Box", r, text, null); }
		public static void Box(Rect r, Texture image) { Record("Box", r, null, image); }
		public static void DrawTexture(Rect r, Texture image) { Record("Texture", r, null, image); }

		public static bool Button(Rect r, string text) { return Clicked(Record("Button", r, text, null)); }

		public static string TextField(Rect r, string text)
		{
			Rect at = Record("TextField", r, text, null);
			if (!enabled || !at.Equals(focus) || typed == null) return text;
			text += typed;
			recording[recording.Count - 1].text = text;
			return text;
		}

		public static bool Toggle(Rect r, bool value, string text)
		{
			return Clicked(Record("Toggle", r, (value ? "[x] " : "[ ] ") + text, null)) ? !value : value;
		}

		public static int SelectionGrid(Rect r, int selected, string[] texts, int xCount)
		{
			Rect at = Record("Grid", r, string.Join(" | ", texts.Select((t, i) => i == selected ? "(" + t + ")" : t).ToArray()), null);
			if (!Clicked(at)) return selected;
			int rows = (texts.Length + xCount - 1) / xCount;
			int col = (int)((clickedAt.x - at.x) / (at.width / xCount));
			int row = (int)((clickedAt.y - at.y) / (at.height / rows));
			return Mathf.Clamp(row * xCount + Mathf.Clamp(col, 0, xCount - 1), 0, texts.Length - 1);
		}

		public static float HorizontalSlider(Rect r, float value, float left, float right)
		{
			Rect at = Record("Slider", r, value.ToString("0.##"), null);
			if (!enabled || drag == null || !at.Contains(drag.Value)) return value;
			float t = (drag.Value.x - at.x) / at.width;
			drag = null;
			return left + (right - left) * Mathf.Clamp01(t);
		}

		public static Rect Window(int id, Rect r, WindowFunction func, string text)
		{
			Rect at = Record("Window", r, text, null);
			Vector2 saved = offset;
			offset = new Vector2(at.x, at.y);
			try { func(id); }
			finally { offset = saved; }
			return r;
		}
		public static void DragWindow() { }
	}
}
