// Stand-in for the engine (Unity): immediate mode GUI. Nothing is drawn; buttons answer clicks
// and text areas take what the host typed.
namespace UnityEngine
{
	public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleCenter = 4 }

	public class Font : Object {}

	public class GUIStyleState
	{
		public Texture2D background { get; set; }
		public Color textColor { get; set; }
	}

	public class GUIStyle
	{
		public GUIStyleState normal { get; } = new GUIStyleState();
		public GUIStyleState onNormal { get; } = new GUIStyleState();
		public Font font { get; set; }
		public int fontSize { get; set; }
		public bool wordWrap { get; set; }
		public TextAnchor alignment { get; set; }
		public static GUIStyle none { get { return new GUIStyle(); } }
	}

	public sealed class GUISkin : Object
	{
		public GUIStyle box { get; } = new GUIStyle();
	}

	public static class GUI
	{
		internal const int MouseDown = 0, MouseUp = 1, KeyDown = 4, Repaint = 7, Used = 12;
		static int evt;
		static Vector2 evtPos, downPos;
		static string nextName, focusName;
		static bool textTaken;
		static readonly GUISkin mSkin = new GUISkin();

		public static Color color { get; set; } = Color.white;
		public static int depth { get; set; }
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static GUISkin skin { get { return mSkin; } }

		internal static void Begin(int type, Vector2 pos)
		{
			evt = type;
			evtPos = pos;
			if (type == MouseDown) downPos = pos;
			textTaken = false;
		}

		internal static void Reset(int d)
		{
			color = Color.white;
			matrix = Matrix4x4.identity;
			depth = d;
			nextName = null;
		}

		// GUI y goes down; the point is taken back through GUI.matrix (an affine 2D map).
		static bool Hit(Rect r, Vector2 s)
		{
			Matrix4x4 m = matrix;
			float det = m.m00 * m.m11 - m.m01 * m.m10, x = s.x - m.m03, y = s.y - m.m13;
			if (det == 0) return false;
			float px = (m.m11 * x - m.m01 * y) / det, py = (m.m00 * y - m.m10 * x) / det;
			return px >= r.x && px < r.x + r.width && py >= r.y && py < r.y + r.height;
		}

		// True on the mouse-up inside the rect of a press that began inside it.
		static bool DoButton(Rect r)
		{
			if (evt == MouseDown && Hit(r, evtPos)) evt = Used;
			else if (evt == MouseUp && Hit(r, evtPos) && Hit(r, downPos)) { evt = Used; return true; }
			return false;
		}

		public static bool Button(Rect position, string text) { return DoButton(position); }
		public static bool Button(Rect position, string text, GUIStyle style) { return DoButton(position); }
		public static bool Button(Rect position, Texture image, GUIStyle style) { return DoButton(position); }
		public static void Label(Rect position, string text, GUIStyle style) {}
		public static void Label(Rect position, Texture image, GUIStyle style) {}
		public static void Box(Rect position, string text) {}
		public static void DrawTexture(Rect position, Texture image) {}

		public static void SetNextControlName(string name) { nextName = name; }
		public static void FocusControl(string name) { focusName = name; }

		// The focused text control (or the first one when none is focused) takes the typed text;
		// '\b' deletes the last character.
		public static string TextArea(Rect position, string text, int maxLength, GUIStyle style)
		{
			string name = nextName;
			nextName = null;
			bool focused = focusName != null ? name == focusName : !textTaken;
			textTaken = true;
			if (evt == MouseDown && Hit(position, evtPos)) { focusName = name; evt = Used; }
			else if (evt == KeyDown && focused && Input.typed.Length > 0)
			{
				var sb = new System.Text.StringBuilder(text ?? "");
				foreach (char ch in Input.typed)
					if (ch == '\b') { if (sb.Length > 0) sb.Length--; }
					else if (maxLength <= 0 || sb.Length < maxLength) sb.Append(ch);
				text = sb.ToString();
				evt = Used;
			}
			return text;
		}

		internal static void ResetAll() { focusName = nextName = null; evt = Repaint; }
	}
}
