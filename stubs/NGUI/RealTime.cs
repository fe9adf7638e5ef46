// Stand-in for NGUI 2.x RealTime (see README): time that ignores Time.timeScale.
using UnityEngine;

public static class RealTime
{
	/// <summary>
	/// This frame's unscaled length, so it still runs while the game is paused (timeScale 0).
	/// </summary>
	public static float deltaTime
	{
		get { return Time.unscaledDeltaTime; }
	}
}
