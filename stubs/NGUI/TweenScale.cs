// Stand-in for NGUI 2.x TweenScale (see README): tweens the local scale (PaladinButton's pulse).
using UnityEngine;

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 scale
	{
		get { return transform.localScale; }
		set { transform.localScale = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		scale = Vector3.Lerp(from, to, factor);
	}
}
