using UnityEngine;

/// <summary>
/// A target that a challenge asks the ball to hit. It fires once, on the first hit, whether its
/// collider is solid or a trigger; OnTargetChallenge counts the fired targets.
/// </summary>
public class ChallengeTarget : GameTriggerOnce
{
	private void OnCollisionEnter()
	{
		trigger();
	}

	private void OnTriggerEnter()
	{
		trigger();
	}
}
