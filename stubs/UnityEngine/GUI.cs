// Stand-in for UnityEngine.GUI, GUILayout, GUILayoutOption, GUISkin and Gizmos (see README).
namespace UnityEngine
{
	public class GUISkin : Object { }

	/// <summary>
	/// Immediate-mode GUI: nothing is drawn; each frame's OnGUI pass (EngineLoop) is kept as text
	/// lines in Drawn. Host API: Press clicks the button (or toggle) of that text in the next pass,
	/// Type puts text into the first text field of the next pass; unused, both lapse after it.
	/// </summary>
	public static class GUI
	{
		public static GUISkin skin;

		private static string s_Press, s_Type, s_Pressing, s_Typing;
		private static System.Collections.Generic.List<string> s_Drawing = new System.Collections.Generic.List<string>();
		private static string[] s_Drawn = new string[0];

		/// <summary>What the last OnGUI pass drew: "[text]" buttons, "[x] text" toggles, "&lt;text&gt;" fields, labels.</summary>
		public static string[] Drawn { get { return s_Drawn; } }

		public static void Press(string text) { s_Press = text; }
		public static void Type(string text) { s_Type = text; }

		internal static void BeginPass()
		{
			s_Pressing = s_Press;
			s_Typing = s_Type;
			s_Press = s_Type = null;
			s_Drawing.Clear();
		}

		internal static void EndPass()
		{
			s_Drawn = s_Drawing.ToArray();
			s_Pressing = s_Typing = null;
		}

		public static bool Button(Rect position, string text)
		{
			s_Drawing.Add("[" + text + "]");
			return Take(text);
		}

		public static void Label(Rect position, string text) { s_Drawing.Add(text); }

		public static string TextField(Rect position, string text)
		{
			if (s_Typing != null)
			{
				text = s_Typing;
				s_Typing = null;
			}
			s_Drawing.Add("<" + text + ">");
			return text;
		}

		public static bool Toggle(Rect position, bool value, string text)
		{
			if (Take(text))
				value = !value;
			s_Drawing.Add((value ? "[x] " : "[ ] ") + text);
			return value;
		}

		private static bool Take(string text)
		{
			if (s_Pressing == null || s_Pressing != text)
				return false;
			s_Pressing = null;
			return true;
		}
	}

	public sealed class GUILayoutOption
	{
		internal GUILayoutOption() { }
	}

	public static class GUILayout
	{
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }

		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void BeginHorizontal(string style, params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(string style, params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
		public static void Box(string text, params GUILayoutOption[] options) { }
		public static void Label(string text, params GUILayoutOption[] options) { }
	}

	/// <summary>Editor drawing aids: no-ops.</summary>
	public static class Gizmos
	{
		public static Color color = Color.white;

		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
	}
}
