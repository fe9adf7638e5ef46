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

		// ---- the Player's setters ----

		public static void SetKey(KeyCode key, bool down)
		{
			if (down)
				s_Keys.Add(key);
			else
				s_Keys.Remove(key);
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

		public static float GetAxis(string axisName)
		{
			return 0f;
		}

		public static int touchCount { get { return 0; } }

		public static Touch GetTouch(int index)
		{
			throw new System.ArgumentException("Index out of bounds.");
		}

		public static Vector3 acceleration { get { return Vector3.zero; } }

		public static string inputString { get { return string.Empty; } }

		// ---- the engine loop ----

		internal static void EndFrame()
		{
			s_PreviousKeys.Clear();
			s_PreviousKeys.UnionWith(s_Keys);
		}

		internal static void Reset()
		{
			s_Keys.Clear();
			s_PreviousKeys.Clear();
		}
	}
}
