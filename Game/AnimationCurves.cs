using UnityEngine;

/// <summary>
/// Shared easing curves, kept on a prefab that InitManagers creates once at boot.
/// </summary>
public class AnimationCurves : SingletonMonoBehaviour<AnimationCurves>
{
	public AnimationCurve EaseIn = new AnimationCurve(new Keyframe(0, 0, 0, 0), new Keyframe(1, 1, 2, 0));
	public AnimationCurve EaseOut = new AnimationCurve(new Keyframe(0, 0, 0, 2), new Keyframe(1, 1, 0, 0));

	protected override void Awake()
	{
		base.Awake();
		// Created only once, like the other managers, so it has to outlive scene loads.
		DontDestroyOnLoad(gameObject);
	}
}
