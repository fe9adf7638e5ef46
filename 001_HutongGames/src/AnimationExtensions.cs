using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Coroutines that play an animation clip and end with it, and pause/resume of a single clip.
/// </summary>
public static class AnimationExtensions
{
	/// <summary>
	/// Plays the clip and ends when it has finished, then calls onComplete (may be null). With
	/// useTimeScale false the clip is driven by real time, so it also plays while the game is
	/// paused (Time.timeScale 0), as the game-over panel needs.
	/// </summary>
	public static IEnumerator Play(this Animation animation, string clipName, bool useTimeScale, Action onComplete)
	{
		AnimationState state = animation[clipName];

		if (useTimeScale)
		{
			animation.Play(clipName);
			while (animation.IsPlaying(clipName))
			{
				yield return null;
			}
		}
		else
		{
			// The state's own clock is stopped and its time is set from real time each frame.
			float speed = state.speed;
			state.speed = 0f;
			state.time = 0f;
			animation.Play(clipName);
			animation.Sample();

			float startTime = Time.realtimeSinceStartup;
			float elapsed = 0f;
			while (elapsed < state.length)
			{
				yield return null;
				elapsed = Time.realtimeSinceStartup - startTime;
				state.time = Mathf.Min(elapsed, state.length);
				animation.Sample();
			}

			state.speed = speed;
			animation.Stop(clipName);
		}

		if (onComplete != null)
			onComplete();
	}

	/// <summary>
	/// Plays the clip on this Animation, adding it first if the Animation does not hold it, and
	/// ends when the clip has finished. It runs in real time, like Play with useTimeScale false.
	/// </summary>
	public static IEnumerator PlayRoutine(this Animation animation, AnimationClip clip)
	{
		if (animation.GetClip(clip.name) == null)
		{
			animation.AddClip(clip, clip.name);
		}
		return Play(animation, clip.name, false, null);
	}

	/// <summary>
	/// Freezes the clip where it is; Resume lets it run on.
	/// </summary>
	public static void Pause(this Animation animation, AnimationClip clip)
	{
		animation[clip.name].speed = 0f;
	}

	public static void Resume(this Animation animation, AnimationClip clip)
	{
		animation[clip.name].speed = 1f;
	}
}
