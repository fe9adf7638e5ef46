// Stand-in for NGUI 2.x UITweener (see README): a tween that runs while enabled, on the simulated clock.
using UnityEngine;

/// <summary>
/// Moves a factor from 0 to 1 over duration seconds in Update and hands it to the subclass.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	public Style style = Style.Once;
	public float duration = 1f;

	/// <summary>
	/// When set (the default), the tween runs on RealTime, so it also runs while the game is paused.
	/// </summary>
	public bool ignoreTimeScale = true;

	[SerializeField] float mFactor = 0f;
	[SerializeField] float mDirection = 1f;

	void Update()
	{
		float delta = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
		mFactor += (duration > 0f ? delta / duration : 1f) * mDirection;
		bool finished = false;

		if (style == Style.Loop)
		{
			if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
			else if (mFactor < 0f) mFactor += Mathf.Ceil(-mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 2f - mFactor;
				mDirection = -mDirection;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mDirection = -mDirection;
			}
			mFactor = Mathf.Clamp01(mFactor);
		}
		else
		{
			mFactor = Mathf.Clamp01(mFactor);
			finished = (mDirection > 0f && mFactor >= 1f) || (mDirection < 0f && mFactor <= 0f);
		}

		OnUpdate(mFactor, finished);
		if (finished) enabled = false;
	}

	protected abstract void OnUpdate(float factor, bool isFinished);
}
