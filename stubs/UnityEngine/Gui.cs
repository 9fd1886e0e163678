// Stand-in for Unity's immediate-mode GUI (not the engine). Each frame runs a Layout pass, a
// MouseDown pass when the mouse went down (front-most GUI first, until an item uses the event) and
// a Repaint pass that records every drawn item with its screen rect, so the host can print it.
// GUILayout places items by a fixed rule: vertical groups stack rows of the group's width,
// horizontal groups split their width equally among their items.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum EventType
	{
		MouseDown = 0, MouseUp = 1, MouseDrag = 3, Repaint = 7, Layout = 8, Used = 12,
		mouseDown = 0, mouseUp = 1, mouseDrag = 3
	}

	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class Event
	{
		public EventType type;
		public Vector2 mousePosition;

		public static Event current = new Event { type = EventType.Layout };

		public void Use() { type = EventType.Used; }
	}

	public static class GUIUtility
	{
		public static int hotControl;
	}

	public class GUIStyleState
	{
		public Color textColor = Color.white;
		public Texture2D background;
	}

	public class GUIStyle
	{
		public string name = "";
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState active = new GUIStyleState();
		public TextAnchor alignment;
		public Font font;
	}

	public class GUISkin : Object
	{
		public Font font;
		public GUIStyle label = new GUIStyle { name = "label" };
	}

	public class GUIContent
	{
		public string text = "";
		public Texture image;

		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(Texture image) { this.image = image; }
	}

	public class GUILayoutOption
	{
		internal float height;
	}

	/// <summary>One drawn item of the last frame: kind (button, label, texture), its text, style
	/// or texture name, its screen rect (from the top left) and color.</summary>
	public class GuiItem
	{
		public string kind;
		public string text;
		public Rect rect;
		public Color color;

		public override string ToString() { return kind + " \"" + text + "\" " + rect; }
	}

	public static class GUI
	{
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static int depth;
		public static Color color = Color.white;
		public static readonly List<GuiItem> Items = new List<GuiItem>();

		static GUISkin defaultSkin = new GUISkin();
		static GUISkin currentSkin;
		internal static Vector2 origin;

		public static GUISkin skin
		{
			get { return currentSkin ?? defaultSkin; }
			set { currentSkin = value; }
		}

		internal static Rect ToScreen(Rect r)
		{
			Vector3 a = matrix.MultiplyPoint(new Vector3(r.x, r.y, 0));
			Vector3 b = matrix.MultiplyPoint(new Vector3(r.xMax, r.yMax, 0));
			return new Rect(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Abs(b.x - a.x), Math.Abs(b.y - a.y));
		}

		internal static Rect Local(Rect r) { return new Rect(r.x + origin.x, r.y + origin.y, r.width, r.height); }

		internal static void Record(string kind, string text, Rect area, Color tint)
		{
			if (Event.current.type == EventType.Repaint)
				Items.Add(new GuiItem { kind = kind, text = text, rect = ToScreen(area), color = tint });
		}

		/// <summary>
		/// Reports a click on the frame the mouse goes down inside the rect, and uses the event at
		/// that point. Unity's GUI.Button returns true only when the mouse is released over the
		/// button it was pressed on.
		/// </summary>
		internal static bool Press(string text, Rect area)
		{
			Record("button", text, area, color);
			Event e = Event.current;
			if (e.type != EventType.MouseDown || !ToScreen(area).Contains(e.mousePosition)) return false;
			e.Use();
			GUIUtility.hotControl = 1;
			return true;
		}

		internal static string Name(GUIStyle style, string text) { return text != "" || style == null ? text : style.name; }

		public static bool Button(Rect position, string text) { return Press(text, Local(position)); }

		/// <summary>
		/// The style only supplies a name to record when the text is empty, and its look is not
		/// applied. Unity draws the button with the style.
		/// </summary>
		public static bool Button(Rect position, string text, GUIStyle style) { return Press(Name(style, text), Local(position)); }

		public static void Label(Rect position, string text) { Record("label", text, Local(position), color); }

		public static void Label(Rect position, string text, GUIStyle style) { Record("label", text, Local(position), style.normal.textColor); }

		public static void DrawTexture(Rect position, Texture image) { DrawTexture(position, image, ScaleMode.StretchToFill, true); }

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { DrawTexture(position, image, scaleMode, true); }

		/// <summary>
		/// scaleMode and alphaBlend are ignored, and only the rect is recorded. Unity uses them to
		/// fit the image into the rect and to blend it.
		/// </summary>
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend)
		{
			Record("texture", image ? image.name : "", Local(position), color);
		}

		/// <summary>Runs the frame's GUI passes over the behaviours that have OnGUI.</summary>
		internal static void RunPasses(List<MonoBehaviour> guis)
		{
			Dictionary<MonoBehaviour, int> depths = new Dictionary<MonoBehaviour, int>();
			Pass(guis, EventType.Layout, depths);
			if (Input.down)
			{
				List<MonoBehaviour> front = guis.OrderBy(g => depths.GetValueOrDefault(g)).ThenByDescending(g => guis.IndexOf(g)).ToList();
				Pass(front, EventType.MouseDown, depths);
			}
			Items.Clear();
			Pass(guis.OrderByDescending(g => depths.GetValueOrDefault(g)).ThenBy(g => guis.IndexOf(g)).ToList(), EventType.Repaint, depths);
		}

		static void Pass(List<MonoBehaviour> guis, EventType type, Dictionary<MonoBehaviour, int> depths)
		{
			Event.current = new Event { type = type, mousePosition = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y) };
			foreach (MonoBehaviour g in guis)
			{
				if (Event.current.type == EventType.Used) break;
				if (!g || !g.enabled || !g.gameObject.activeSelf) continue;
				matrix = Matrix4x4.identity;
				depth = 0;
				color = Color.white;
				currentSkin = null;
				origin = Vector2.zero;
				GUILayout.Begin(g);
				Engine.Call(g, "OnGUI");
				depths[g] = depth;
			}
		}
	}

	public static class GUILayout
	{
		class Group
		{
			public Rect rect;
			public bool horizontal;
			public bool area;
			public float cursor;
			public float rowHeight;
			public int items;
			public int key;
			public Vector2 savedOrigin;
		}

		static Stack<Group> groups = new Stack<Group>();
		static Dictionary<string, int> itemCounts = new Dictionary<string, int>();
		static MonoBehaviour owner;
		static int nextKey;

		internal static void Begin(MonoBehaviour g)
		{
			owner = g;
			nextKey = 0;
			groups.Clear();
			groups.Push(new Group { rect = new Rect(0, 0, Screen.width, Screen.height) });
		}

		static string Key(int key) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(owner) + ":" + key; }

		static Rect Slot(float height)
		{
			Group g = groups.Peek();
			g.items++;
			if (!g.horizontal)
			{
				Rect r = new Rect(g.rect.x, g.rect.y + g.cursor, g.rect.width, height);
				g.cursor += height;
				return r;
			}
			int count;
			if (!itemCounts.TryGetValue(Key(g.key), out count) || count < 1) count = 1;
			float width = g.rect.width / count;
			Rect slot = new Rect(g.rect.x + g.cursor, g.rect.y, width, height);
			g.cursor += width;
			g.rowHeight = Mathf.Max(g.rowHeight, height);
			return slot;
		}

		static float Height(GUILayoutOption[] options, float fallback)
		{
			foreach (GUILayoutOption o in options) if (o.height > 0) return o.height;
			return fallback;
		}

		public static GUILayoutOption Height(float height) { return new GUILayoutOption { height = height }; }

		public static void BeginArea(Rect screenRect)
		{
			Rect r = GUI.Local(screenRect);
			groups.Push(new Group { rect = r, area = true, savedOrigin = GUI.origin });
			GUI.origin = new Vector2(r.x, r.y);
		}

		public static void EndArea()
		{
			while (groups.Count > 1 && !groups.Peek().area) groups.Pop();
			if (groups.Count > 1) GUI.origin = groups.Pop().savedOrigin;
		}

		static void BeginGroup(bool horizontal)
		{
			Rect r = Slot(0);
			groups.Push(new Group { rect = new Rect(r.x, r.y, r.width, 0), horizontal = horizontal, key = nextKey++ });
		}

		static void EndGroup()
		{
			if (groups.Count < 2) return;
			Group g = groups.Pop();
			if (g.horizontal) itemCounts[Key(g.key)] = g.items;
			float used = g.horizontal ? g.rowHeight : g.cursor;
			Group parent = groups.Peek();
			if (parent.horizontal) parent.rowHeight = Mathf.Max(parent.rowHeight, used);
			else parent.cursor += used;
		}

		public static void BeginVertical() { BeginGroup(false); }
		public static void EndVertical() { EndGroup(); }
		public static void BeginHorizontal() { BeginGroup(true); }
		public static void EndHorizontal() { EndGroup(); }

		public static void Space(float pixels)
		{
			Group g = groups.Peek();
			g.cursor += pixels;
		}

		/// <summary>
		/// Takes no space in this stub. Unity's FlexibleSpace grows to fill the space left in its
		/// group.
		/// </summary>
		public static void FlexibleSpace() { }

		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
		{
			// Uses a fixed height of 30 (40 for buttons) when no Height option is given. Unity
			// measures the content with the style.
			GUI.Record("label", text, Slot(Height(options, 30)), style.normal.textColor);
		}

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			return GUI.Press(text, Slot(Height(options, 40)));
		}

		public static bool Button(GUIContent content, params GUILayoutOption[] options)
		{
			string text = content.text != "" || !content.image ? content.text : content.image.name;
			return GUI.Press(text, Slot(Height(options, 40)));
		}
	}
}
