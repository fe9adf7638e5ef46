/*
 * Switches the ball between idling and rolling during the first physics step after entering, then
 * finishes. BallToIdle activates idling without changing which way the ball faces; IdleToBall
 * deactivates idling.
 */
using UnityEngine;

[HutongGames.PlayMaker.ActionCategory("_Paladin_Gameplay")]
public class KinematicBallRoll : HutongGames.PlayMaker.FsmStateAction
{
    public enum AnimationType
    {
        IdleToBall,
        BallToIdle
    }

    [HutongGames.PlayMaker.RequiredField]
    public BallController Ball;
    public AnimationType animation = AnimationType.IdleToBall;

    public override void OnFixedUpdate()
    {
        if (animation == AnimationType.BallToIdle)
        {
            Ball.ActivateIdling(IdleFacing.DontChange);
        }
        else
        {
            Ball.DeactivateIdling();
        }
        base.OnFixedUpdate();
        // Finishing right after the first fixed update makes this a one-shot switch.
        Finish();
    }

    public override void Reset()
    {

    }

    
}
