/*
 * Runs the last boss stage until Kuton has no lives left. It adds stage one's throws to stage
 * two's aerial and whirlwind attacks. OnEnter starts both the throw cooldown and the special
 * cooldown, the latter using GroundTime. While Idle, the priority is: aerial attack if airborne,
 * then whirlwind if the special is ready, then a throw, then a slap, then walking. Losing a life
 * triggers an aerial attack right away.
 */
using System.Collections.Generic;using System.Linq;using System.Text;
using UnityEngine;
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("_Paladin_Boss")]
    public class KutonStageThree : FsmStateAction
    {
        /// <summary>
        /// With 0, the stage ends only when LivesLeft reaches zero or below.
        /// </summary>
        public int LivesOnExit = 0;

        /// <summary>
        /// GroundTime is both the first special cooldown set in OnEnter and the value passed to
        /// every Whirlwind call. AirTime goes to every AerialAttack call.
        /// </summary>
        public float GroundTime = 10;
        public float AirTime = 10;

        public float WalkSpeed = 30;

        public float SlapForce = 150;

        public float ThrowCooldownTime = 10;
        public float ThrowPreperationTime = 1.5f;
        public int NumberOfAimedShots = 1;
        public float TimeBetweenAimedShots = 1.0f;
        public float AimedShotSpeed = 200;
        public int NumberOfRapidShots = 3;
        public float TimeBetweenRapidShots = 0.5f;
        public float RapidShotSpeed = 150;

        public float WhirlwindDuration = 5;
        public float WhirlwindMovementSpeed = 300;

        public float AerialTargetSpeed = 100;
        public float AerialDiveDuration = 0.5f;

        public override void Reset()
        {

        }

        public override void OnEnter()
        {
            Kuton.Instance.SetThrowCooldown(ThrowCooldownTime);
            Kuton.Instance.SetSpecialCooldown(GroundTime);
        }

        public override void OnUpdate()
        {
            if (Kuton.Instance.LivesLeft <= LivesOnExit)
            {
                base.Finish();
            }
            else if (Kuton.Instance.State == KutonState.LostLife)
            {
                // This branch is checked before Idle, so a lost life always leads to an aerial
                // attack rather than a ground move.
                Kuton.Instance.AerialAttack(AirTime, AerialTargetSpeed, AerialDiveDuration, true);
            }
            else if (Kuton.Instance.State == KutonState.Idle)
            {
                // Order sets priority: being airborne beats a ready whirlwind, and a ready
                // whirlwind beats a ready throw.
                if (Kuton.Instance.InAir())
                {
                    Kuton.Instance.AerialAttack(AirTime, AerialTargetSpeed, AerialDiveDuration, true);
                }
                else if (Kuton.Instance.SpecialOffCooldown())
                {
                    Kuton.Instance.Whirlwind(GroundTime, WhirlwindDuration, WhirlwindMovementSpeed);
                }
                else if (Kuton.Instance.ThrowsOffCooldown())
                {
                        // Same even split between aimed and rapid shots as in stage one.
                        if (Random.Range(0.0f, 1.0f) > 0.5f)
                        {
                            Kuton.Instance.AimedShots(ThrowCooldownTime, ThrowPreperationTime, NumberOfAimedShots, TimeBetweenAimedShots, AimedShotSpeed);
                        }
                        else
                        {
                            Kuton.Instance.RapidShots(ThrowCooldownTime, ThrowPreperationTime, NumberOfRapidShots, TimeBetweenRapidShots, RapidShotSpeed);
                        }
                    }
                else if (Kuton.Instance.MomoSlapable())
                {
                    Kuton.Instance.Slap(SlapForce);
                }
                else
                {
                    Kuton.Instance.Walk(WalkSpeed);
                }
                    
            }
        }
    }
}
