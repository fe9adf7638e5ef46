/*
 * Walks a game object from point to point inside a circle of areaRadius around centerPosition on
 * the XZ plane, replaying the walk animation at the start of each leg. OnEnter starts from the
 * object's current position. Each OnUpdate lerps along the current leg, and once the leg's time is
 * up it picks a new target measured from the previous one. A leg's length is random between
 * minimumDistance and areaRadius, and its duration is that length divided by objectSpeed. The
 * action never finishes on its own; it finishes only once every other action in the active state
 * has finished.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
[ActionCategory("_Paladin_Gameplay")]
[Tooltip("Sets the Position of a Game Object to a random position on a circle. It finishes when all other actions on the same state are finished, so USE A SECOND ACTION! :D")]
public class GotoRandomPositionOnCircle : FsmStateAction
{
	[RequiredField]
	public GameObject gameObject;
	public Vector3 centerPosition;
	public FsmFloat areaRadius;
	public FsmFloat minimumDistance;
	public FsmFloat objectSpeed;
	[UIHint(UIHint.Animation)]
	public FsmString walkAnimation;
    public PlayMode playMode;
    [HasFloatSlider(0.0f, 5.0f)]
    public FsmFloat blendTime;

	private Vector3 previousPosition;
	private Vector3 nextPosition;
	private float walkTime;
	private float startTime;
	private AnimationState anim;
	
	public override void Reset()
	{
		gameObject = null;
		areaRadius = 0.0f;
		minimumDistance = 0.0f;
		objectSpeed = 0.0f;
		walkAnimation = null;
        playMode = PlayMode.StopAll;
        blendTime = 0.0f;
	}

	public override void OnEnter()
	{
		nextPosition = gameObject.transform.position;
		// Random.Range in RandomPositionOnCircle needs the minimum to be no larger than
		// areaRadius. This writes back into the FsmFloat, so the clamped value stays for later
		// entries.
		minimumDistance.Value = Mathf.Min(minimumDistance.Value, areaRadius.Value);
		StartWalkPhase();
	}
	
	public override void OnUpdate()
	{
		// The new leg starts before the lerp, so this frame's t restarts near 0 instead of
		// overshooting. Vector3.Lerp clamps t to 0..1 in any case.
		if(Time.time - startTime > walkTime)
			StartWalkPhase();
		gameObject.transform.position = Vector3.Lerp(previousPosition, nextPosition, (Time.time - startTime) / walkTime);
			
		if(OtherActionsFinished())
			Finish();
	}

	public override void OnExit()
	{
		StopAnimation(walkAnimation);
	}

	/// <summary>
	/// previousPosition must take the old target before a new one is drawn, because
	/// RandomPositionOnCircle measures from nextPosition. For example, a 60-unit leg at objectSpeed
	/// 30 gives a walkTime of 2 seconds.
	/// </summary>
	void StartWalkPhase()
	{
		DoPlayAnimation(walkAnimation);
			
		previousPosition = nextPosition;
		nextPosition = RandomPositionOnCircle();
		walkTime = Vector3.Magnitude(previousPosition - nextPosition) / objectSpeed.Value;
		startTime = Time.time;
			
		gameObject.transform.LookAt(nextPosition);
	}
	
	Vector3 RandomPositionOnCircle()
	{
		// Flat vector from the current point to the area center, with y dropped so height never
		// affects the angles.
		Vector3 vectorBetweenCircles = new Vector3(centerPosition.x - nextPosition.x, 0.0f, centerPosition.z - nextPosition.z);
		float movementDistance = Random.Range(minimumDistance.Value, areaRadius.Value);
		
		float maximumDegree;
		// If the whole circle of radius movementDistance around the current point fits inside the
		// area, any direction is allowed. For example, with R=10, d=3 and move=5, 10−3=7 ≥ 5, so
		// the limit is 180.
		if(areaRadius.Value - vectorBetweenCircles.magnitude >= movementDistance)
			maximumDegree = 180.0f;
		else
			maximumDegree = GetMaximumDegree(vectorBetweenCircles, movementDistance);
		
		float translatedDegree = Random.Range(-maximumDegree, maximumDegree);
		
		// Vector3.Angle is unsigned, so the y component of the cross product decides which side of
		// Vector3.left the center direction lies on.
		float vectorDegree = Vector3.Angle(vectorBetweenCircles, Vector3.left);
		Vector3 crossProduct = Vector3.Cross(vectorBetweenCircles, Vector3.left);
		if(crossProduct.y < 0)
			vectorDegree = -vectorDegree;
		
		// When the center lies straight along −x, vectorDegree is 0 and circleDegree is 180+|t|.
		// With t=0 this gives (−1,0,0), which points straight at the center.
		float circleDegree = 180.0f - Mathf.Abs(vectorDegree) + Mathf.Abs(translatedDegree);
		if(vectorDegree > 0)
			circleDegree = -circleDegree;
			
		Vector3 positionOnCircle = new Vector3(Mathf.Cos(circleDegree * Mathf.Deg2Rad), 0.0f, Mathf.Sin(circleDegree * Mathf.Deg2Rad));
		positionOnCircle *= movementDistance;
		return nextPosition + positionOnCircle;
	}
	
	/// <summary>
	/// Uses the two-circle chord formula (R² − r² + d²)/(2d) to place a helper point, then returns
	/// its angle from the direction to the center as seen from the current point.
	/// </summary>
	float GetMaximumDegree(Vector3 vectorBetweenCircles, float movementDistance)
	{
		float circlesDistance = vectorBetweenCircles.magnitude;
		float planesDistanceToCenter = (areaRadius.Value * areaRadius.Value - movementDistance * movementDistance + circlesDistance * circlesDistance) / (2.0f * circlesDistance);
		Vector3 planePosition = new Vector3(centerPosition.x + (vectorBetweenCircles.x * planesDistanceToCenter / circlesDistance), 0.0f, centerPosition.z + (vectorBetweenCircles.z * planesDistanceToCenter / circlesDistance));
		float baseAreaToPlaneDistance = Mathf.Sqrt(areaRadius.Value * areaRadius.Value - planesDistanceToCenter * planesDistanceToCenter);
		Vector3 helperPosition = new Vector3(planePosition.x + (-vectorBetweenCircles.z) * (baseAreaToPlaneDistance / circlesDistance), 0.0f, planePosition.z + vectorBetweenCircles.x * (baseAreaToPlaneDistance / circlesDistance));
		Vector3 vectorToHelperPosition = new Vector3(helperPosition.x - nextPosition.x, 0.0f, helperPosition.z - nextPosition.z);
		return Vector3.Angle(vectorToHelperPosition, vectorBetweenCircles);
	}

	/// <summary>
	/// Finishes the action instead of playing if the object, the name, the Animation component or
	/// the named state is missing. A blendTime of 0 plays at once; any other value cross-fades over
	/// that many seconds.
	/// </summary>
	void DoPlayAnimation(FsmString animation)
	{
		if (gameObject == null || string.IsNullOrEmpty(animation.Value))
		{
			Finish();
			return;
		}
		// valid name
		if ( string.IsNullOrEmpty(animation.Value) )
		{
			LogWarning("Missing animName!");
			Finish();
			return;
		}
		if (gameObject.animation == null)
		{
			LogWarning("Missing animation component!");
			Finish();
			return;
		}
		// valid animation
		anim = gameObject.animation[animation.Value];
		if ( anim == null )
		{
			LogWarning("Missing animation: " + animation.Value);
			Finish();
			return;
		}

		float blend = blendTime.Value;
		if(blend == 0.0f)
			gameObject.animation.Play(animation.Value, playMode);
		else
			gameObject.animation.CrossFade(animation.Value, blend, playMode);
	}

    void StopAnimation(FsmString animation)
    {
        if(gameObject != null && gameObject.animation != null)
            gameObject.animation.Stop(animation.Value);
    }

	/// <summary>
	/// Skips itself, so the result is true as soon as every other action in the active state
	/// reports Finished.
	/// </summary>
	bool OtherActionsFinished()
	{
		for(int i=0; i<Fsm.ActiveState.Actions.Length; i++)
		{
			if(Fsm.ActiveState.Actions[i].Finished == false && Fsm.ActiveState.Actions[i] != this)
			{
				return false;
			}
		}
		return true;
	}
}
}
