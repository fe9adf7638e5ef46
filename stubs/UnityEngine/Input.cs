// Stand-in for UnityEngine.Input (see README).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Key, button, axis, touch and acceleration state, set by the Player between frames.
	/// GetKeyDown/GetKeyUp report a change since the previous frame.
	/// </summary>
	public static class Input
	{
		private static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> s_PreviousKeys = new HashSet<KeyCode>();
		private static readonly HashSet<string> s_Buttons = new HashSet<string>();
		private static readonly HashSet<string> s_PreviousButtons = new HashSet<string>();
		private static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
		private static Touch[] s_Touches = new Touch[0];
		private static Vector3 s_Acceleration;
		private static Vector3 s_MousePosition;
		private static string s_InputString = string.Empty;

		// ---- the Player's setters ----

		public static void SetKey(KeyCode key, bool down)
		{
			if (down)
				s_Keys.Add(key);
			else
				s_Keys.Remove(key);
		}

		public static void SetAxis(string axisName, float value)
		{
			s_Axes[axisName] = value;
		}

		public static void SetButton(string buttonName, bool down)
		{
			if (down)
				s_Buttons.Add(buttonName);
			else
				s_Buttons.Remove(buttonName);
		}

		public static void SetTouches(Touch[] touches)
		{
			s_Touches = touches != null ? (Touch[])touches.Clone() : new Touch[0];
		}

		public static void SetAcceleration(Vector3 acceleration)
		{
			s_Acceleration = acceleration;
		}

		/// <summary>Mouse buttons 0-2 are the keys Mouse0-Mouse2.</summary>
		public static void SetMouseButton(int button, bool down)
		{
			SetKey(KeyCode.Mouse0 + button, down);
		}

		public static void SetMousePosition(Vector3 position)
		{
			s_MousePosition = position;
		}

		/// <summary>The characters typed during the next frame.</summary>
		public static void SetInputString(string text)
		{
			s_InputString = text ?? string.Empty;
		}

		// ---- what scripts read ----

		public static bool GetKey(KeyCode key)
		{
			return s_Keys.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return s_Keys.Contains(key) && !s_PreviousKeys.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return !s_Keys.Contains(key) && s_PreviousKeys.Contains(key);
		}

		public static bool GetButton(string buttonName)
		{
			return s_Buttons.Contains(buttonName);
		}

		public static bool GetButtonDown(string buttonName)
		{
			return s_Buttons.Contains(buttonName) && !s_PreviousButtons.Contains(buttonName);
		}

		public static bool GetButtonUp(string buttonName)
		{
			return !s_Buttons.Contains(buttonName) && s_PreviousButtons.Contains(buttonName);
		}

		public static float GetAxis(string axisName)
		{
			float value;
			return s_Axes.TryGetValue(axisName, out value) ? value : 0f;
		}

		public static float GetAxisRaw(string axisName)
		{
			return GetAxis(axisName);
		}

		public static bool GetMouseButton(int button)
		{
			return GetKey(KeyCode.Mouse0 + button);
		}

		public static bool GetMouseButtonDown(int button)
		{
			return GetKeyDown(KeyCode.Mouse0 + button);
		}

		public static bool GetMouseButtonUp(int button)
		{
			return GetKeyUp(KeyCode.Mouse0 + button);
		}

		public static bool anyKey
		{
			get { return s_Keys.Count > 0 || s_Buttons.Count > 0; }
		}

		public static bool anyKeyDown
		{
			get
			{
				foreach (KeyCode k in s_Keys)
				{
					if (!s_PreviousKeys.Contains(k))
						return true;
				}
				return false;
			}
		}

		public static int touchCount { get { return s_Touches.Length; } }

		public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }

		public static Touch GetTouch(int index)
		{
			return s_Touches[index];
		}

		public static Vector3 acceleration { get { return s_Acceleration; } }

		public static Vector3 mousePosition { get { return s_MousePosition; } }

		public static string inputString { get { return s_InputString; } }

		// ---- the engine loop ----

		internal static void EndFrame()
		{
			s_PreviousKeys.Clear();
			s_PreviousKeys.UnionWith(s_Keys);
			s_PreviousButtons.Clear();
			s_PreviousButtons.UnionWith(s_Buttons);
			s_InputString = string.Empty;
		}

		internal static void Reset()
		{
			s_Keys.Clear();
			s_PreviousKeys.Clear();
			s_Buttons.Clear();
			s_PreviousButtons.Clear();
			s_Axes.Clear();
			s_Touches = new Touch[0];
			s_Acceleration = Vector3.zero;
			s_MousePosition = Vector3.zero;
			s_InputString = string.Empty;
		}
	}
}
