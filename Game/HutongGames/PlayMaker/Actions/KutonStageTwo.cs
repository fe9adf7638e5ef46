/*
 * Runs the middle boss stage until Kuton's lives fall to LivesOnExit, and uses no throws. OnEnter
 * sets the special cooldown to GroundTime and opens at once with an aerial attack. While Idle,
 * Kuton attacks from the air if airborne, otherwise whirlwinds when the special is ready, slaps
 * when possible, or walks. Losing a life triggers another aerial attack.
 */
using System.Collections.Generic;using System.Linq;using System.Text;
using UnityEngine;
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("_Paladin_Boss")]
    public class KutonStageTwo : FsmStateAction
    {
        public int LivesOnExit = 3;

        public float GroundTime = 10;
        public float AirTime = 10;

        public float WalkSpeed = 30;

        public float SlapForce = 150;

        public float WhirlwindDuration = 5;
        public float WhirlwindMovementSpeed = 300;

        public float AerialTargetSpeed = 100;
        public float AerialDiveDuration = 0.5f;

        public override void Reset()
        {

        }

        public override void OnEnter()
        {
            Kuton.Instance.SetSpecialCooldown(GroundTime);
            // The stage starts in the air, before any ground move is chosen.
            Kuton.Instance.AerialAttack(AirTime, AerialTargetSpeed, AerialDiveDuration, true);
        }

        public override void OnUpdate()
        {
            if (Kuton.Instance.LivesLeft <= LivesOnExit)
            {
                base.Finish();
            }
            else if (Kuton.Instance.State == KutonState.LostLife)
            {
                // Checked before the Idle branch, so a life lost here always leads back to an
                // aerial attack.
                Kuton.Instance.AerialAttack(AirTime, AerialTargetSpeed, AerialDiveDuration, true);
            }
            else if (Kuton.Instance.State == KutonState.Idle)
            {
                if (Kuton.Instance.InAir())
                {
                    Kuton.Instance.AerialAttack(AirTime, AerialTargetSpeed, AerialDiveDuration, true);
                }
                else if (Kuton.Instance.SpecialOffCooldown())
                {
                    Kuton.Instance.Whirlwind(GroundTime, WhirlwindDuration, WhirlwindMovementSpeed);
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

        public override void OnExit()
        {
        }
    }
}
