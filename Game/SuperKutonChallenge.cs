/*
 * Applies nine multipliers, each defaulting to 1, to Kuton.Instance through EnableSuperKuton
 * before the base start logic runs. The challenge is marked completed when the level completes.
 */
using UnityEngine;
using Application = UnityEngine.Application;

public class SuperKutonChallenge : Challenge {

	public float WalkSpeedScalar = 1f;
	public float SlapForceScalar = 1f;
	public float GroundTimeScalar = 1f;
	public float AirTimeScalar = 1f;
	
	public float WhirlwindDurationScalar = 1f;
	public float AerialTargetSpeedScalar = 1f;
	public float ThrowPreperationTimeScalar = 1f;

	public float NumberOfAimedShotsScalar = 1f;
	public float NumberOfRapidShotsScalar = 1f;
	/// <summary>
	/// The value are set accordingly to the scalars in this class.
	/// </summary>
	public override void StartChallenge()
	{
		// The arguments are positional, so their order must match EnableSuperKuton's parameter
		// list.
		Kuton.Instance.EnableSuperKuton(WalkSpeedScalar, SlapForceScalar, GroundTimeScalar, AirTimeScalar, 
			WhirlwindDurationScalar, AerialTargetSpeedScalar,ThrowPreperationTimeScalar,
			NumberOfAimedShotsScalar, NumberOfRapidShotsScalar);
		base.StartChallenge ();
	}

	public override void OnLevelComplete ()
	{
		this.challengeCompleted = true;
		base.OnLevelComplete ();
	}
}
