using System;
using System.Collections;
using UnityEngine;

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

	public static IEnumerator PlayRoutine(this Animation animation, AnimationClip clip)
	{
		if (animation.GetClip(clip.name) == null)
		{
			animation.AddClip(clip, clip.name);
		}
		return Play(animation, clip.name, false, null);
	}

	public static void Pause(this Animation animation, AnimationClip clip)
	{
		animation[clip.name].speed = 0f;
	}

	public static void Resume(this Animation animation, AnimationClip clip)
	{
		animation[clip.name].speed = 1f;
	}
}
