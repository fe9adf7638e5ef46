// Stand-in for UnityEngine.Time (see README).
using System;

namespace UnityEngine
{
	/// <summary>
	/// The simulated clock: each frame lasts EngineLoop.FrameTime unscaled seconds. Fixed steps of
	/// fixedDeltaTime follow scaled time, so at timeScale 1 there is one per frame and while
	/// paused (timeScale 0) none.
	/// </summary>
	public static class Time
	{
		internal static double s_Time;
		internal static double s_FixedTime;
		internal static double s_Realtime;
		internal static int s_FrameCount;
		private static float s_DeltaTime;
		private static float s_UnscaledDeltaTime;
		private static bool s_InFixedStep;
		private static float s_TimeScale = 1f;
		private static float s_FixedDeltaTime = 0.02f;

		/// <summary>Scaled time since start (the fixed step's time inside FixedUpdate).</summary>
		public static float time { get { return (float)(s_InFixedStep ? s_FixedTime : s_Time); } }

		/// <summary>This frame's scaled length (fixedDeltaTime inside FixedUpdate).</summary>
		public static float deltaTime { get { return s_InFixedStep ? s_FixedDeltaTime : s_DeltaTime; } }

		public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }

		public static float fixedDeltaTime
		{
			get { return s_FixedDeltaTime; }
			set { s_FixedDeltaTime = Math.Max(0.0001f, value); }
		}

		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = Math.Max(0f, value); }
		}

		/// <summary>Unscaled simulated seconds since start.</summary>
		public static float realtimeSinceStartup { get { return (float)s_Realtime; } }

		public static int frameCount { get { return s_FrameCount; } }

		internal static void Reset()
		{
			s_Time = s_FixedTime = s_Realtime = 0;
			s_FrameCount = 0;
			s_DeltaTime = s_UnscaledDeltaTime = 0f;
			s_InFixedStep = false;
			s_TimeScale = 1f;
			s_FixedDeltaTime = 0.02f;
		}

		internal static void BeginFrame(float unscaled)
		{
			s_FrameCount++;
			s_UnscaledDeltaTime = unscaled;
			s_DeltaTime = unscaled * s_TimeScale;
			s_Time += s_DeltaTime;
			s_Realtime += unscaled;
		}

		/// <summary>Enters the next fixed step if scaled time has reached it.</summary>
		internal static bool NextFixedStep()
		{
			if (s_FixedTime + s_FixedDeltaTime > s_Time + 1e-7)
				return false;
			s_FixedTime += s_FixedDeltaTime;
			s_InFixedStep = true;
			return true;
		}

		internal static void EndFixedStep()
		{
			s_InFixedStep = false;
		}
	}
}
