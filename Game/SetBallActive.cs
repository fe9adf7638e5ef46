/*
 * Switches the ball between physics and a resting mode in the first fixed update after entry, then
 * finishes. Activating launches it at StartVelocity in Direction and stops idling. Deactivating
 * stops physics and may start idling, a victory state or both, facing BallFacingAtEnd.
 * SetRollerState also applies rollerState to the ball's roller.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("_Paladin_Gameplay")]
public class SetBallActive : FsmStateAction
{
	[RequiredField]
	public BallController Ball;
	public bool Activate = true;
	public bool VictoryOnInactive;
	public bool IdleOnInactive = true;
	public IdleFacing BallFacingAtEnd;

	public bool StopCanonDrains;
	
	public float StartVelocity = 65;
	public ShootDirection Direction = ShootDirection.North;

	public bool SetRollerState;
	public RollerState rollerState;

	public override void Awake()
	{
		// Without this flag the state machine does not call OnFixedUpdate, and the action would
		// never run or finish.
		Fsm.HandleFixedUpdate = true;
	}
	
	public override void OnFixedUpdate()
	{
		if (Activate)
		{
			Ball.ActivatePhysics(StartVelocity, Direction);
			Ball.DeactivateIdling();
		}
		else
		{
			Ball.DeactivatePhysics();
			if (IdleOnInactive)
			{
				Ball.ActivateIdling(BallFacingAtEnd);
			}
			// Not exclusive with idling: both run when both flags are set.
			if (VictoryOnInactive)
			{
				Ball.ActivateVictory(BallFacingAtEnd);
			}
		}
		if (SetRollerState)
		{
			Ball._roller.SetState(rollerState);
		}
		
		
		base.OnFixedUpdate();
		Finish();
	}
	
	public override void Reset()
	{
		base.Reset();
	}
}
