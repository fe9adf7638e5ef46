/*
 * Runs the first boss stage by driving the Kuton singleton every frame until its lives drop to
 * LivesOnExit. OnEnter starts the throw cooldown. After that, Kuton acts only while Idle, and each
 * frame it throws if throws are off cooldown (aimed or rapid with even odds), else slaps if
 * slapping is possible, else walks. A LostLife state is turned straight back into Idle, so losing
 * a life does not pause the stage.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("_Paladin_Boss")]
    public class KutonStageOne : FsmStateAction
    {
        public int LivesOnExit = 6;

        public float WalkSpeed = 30;
        public float SlapForce= 150;
        public float ThrowCooldownTime = 10;
        public float ThrowPreperationTime = 1.5f;
        public int NumberOfAimedShots = 1;
        public float TimeBetweenAimedShots = 1.0f;
        public float AimedShotSpeed = 200;
        public int NumberOfRapidShots = 3;
        public float TimeBetweenRapidShots = 0.5f;
        public float RapidShotSpeed = 150;

        public override void Reset()
        {

        }

        public override void OnEnter()
        {
            Kuton.Instance.SetThrowCooldown(ThrowCooldownTime);
        }

        public override void OnExit()
        {

        }

        public override void OnUpdate()
        {
            // The test uses <= rather than ==, so losing several lives in one frame still ends the
            // stage.
            if (Kuton.Instance.LivesLeft <= LivesOnExit)
            { 
                base.Finish();
            }
            else
            {
                // The state is reset in the same frame, so the Idle branch below picks the next
                // move immediately.
                if (Kuton.Instance.State == KutonState.LostLife)
                    Kuton.Instance.State = KutonState.Idle;
                if (Kuton.Instance.State == KutonState.Idle)
                {
                    if (Kuton.Instance.ThrowsOffCooldown())
                    {
                        // Random.Range over 0..1 compared with 0.5 splits roughly evenly between
                        // aimed shots and rapid shots.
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
}
