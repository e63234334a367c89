// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUISkin, GUIStyle): nothing is drawn.
// Each frame records as text what OnGUI drew, in order, into Engine.Drawn: labels as they are,
// [buttons] (under the style's name when they have no text), | boxes |, <text fields>, and the
// items of a horizontal group on one line. A pending click presses the first enabled button with
// its text; pending typed text is what the next text field returns, cut at its maximum length.

namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft,
		MiddleLeft
	}

	public enum ScaleMode
	{
		StretchToFill
	}

	public class GUIStyle
	{
		public string name = string.Empty;
		public int fontSize;
		public TextAnchor alignment;
	}

	public class GUISkin
	{
		public GUIStyle label = new GUIStyle();
	}

	public class GUILayoutOption
	{
	}

	public static class GUI
	{
		static GUISkin defaultSkin = new GUISkin(), current = defaultSkin;
		public static Color color = Color.white;
		public static int depth;
		public static bool enabled = true;
		static string row;

		// No skin is the default skin.
		public static GUISkin skin
		{
			get { return current; }
			set { current = value ?? defaultSkin; }
		}

		// Each OnGUI begins with the default state.
		internal static void Reset()
		{
			skin = null;
			color = Color.white;
			enabled = true;
			row = null;
		}

		internal static void Draw(string text)
		{
			if (row == null)
			{
				Engine.Drawn.Add(text);
			}
			else
			{
				row += (row.Length > 0 ? "  " : string.Empty) + text;
			}
		}

		internal static void BeginRow()
		{
			row = string.Empty;
		}

		internal static void EndRow()
		{
			string line = row;
			row = null;
			if (line.Length > 0)
			{
				Draw(line);
			}
		}

		internal static bool Press(string text)
		{
			Draw("[" + text + "]" + (enabled ? string.Empty : " (disabled)"));
			if (!enabled || Engine.Click != text)
			{
				return false;
			}
			Engine.Click = null;
			return true;
		}

		public static bool Button(Rect position, string text)
		{
			return Press(text);
		}

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			return Press(text.Length > 0 ? text : style.name);
		}

		public static void Label(Rect position, string text)
		{
			Draw(text);
		}

		public static void Box(Rect position, string text)
		{
			Draw("| " + text + " |");
		}

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode = ScaleMode.StretchToFill)
		{
		}
	}

	public static class GUILayout
	{
		public static GUILayoutOption Width(float width)
		{
			return new GUILayoutOption();
		}

		public static GUILayoutOption Height(float height)
		{
			return new GUILayoutOption();
		}

		public static void BeginArea(Rect screenRect)
		{
		}

		public static void EndArea()
		{
		}

		public static void Space(float pixels)
		{
		}

		public static void FlexibleSpace()
		{
		}

		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
		{
			return scrollPosition;
		}

		public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options)
		{
			return scrollPosition;
		}

		public static void EndScrollView()
		{
		}

		public static void BeginHorizontal(params GUILayoutOption[] options)
		{
			GUI.BeginRow();
		}

		public static void BeginHorizontal(string style, params GUILayoutOption[] options)
		{
			GUI.BeginRow();
		}

		public static void EndHorizontal()
		{
			GUI.EndRow();
		}

		public static void Label(string text, params GUILayoutOption[] options)
		{
			GUI.Draw(text);
		}

		public static void Label(Texture image, params GUILayoutOption[] options)
		{
		}

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			return GUI.Press(text);
		}

		public static string TextField(string text, int maxLength, params GUILayoutOption[] options)
		{
			if (Engine.Typed != null)
			{
				text = Engine.Typed.Length > maxLength ? Engine.Typed.Substring(0, maxLength) : Engine.Typed;
				Engine.Typed = null;
			}
			GUI.Draw("<" + text + ">");
			return text;
		}
	}
}
