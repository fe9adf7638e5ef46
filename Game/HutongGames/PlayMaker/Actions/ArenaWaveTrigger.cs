/*
 * Waits in the state for the current arena wave to end and turns the result into FSM events.
 * Completion sends Endlevel on the final wave and Completed otherwise; failure sends Failed.
 * Handlers go onto the ArenaWaveGenerator singleton on entry and come off on exit, and each
 * handler also detaches itself when it fires.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("_Paladin")]
    public class ArenaWaveTrigger : FsmStateAction
    {
        
        public ArenaWaveTrigger()
        {
        }

        public override void OnEnter()
        {
            if (ArenaWaveGenerator.Instance) {
                ArenaWaveGenerator.Instance.Failed += Instance_Failed;
                ArenaWaveGenerator.Instance.Completed += Instance_Completed;
            }
        }

        /// <summary>
        /// Completion is only turned into an event while the generator instance still exists, since
        /// IsFinalWave is read from it.
        /// </summary>
        void Instance_Completed(EventArgs args)
        {
            if (ArenaWaveGenerator.Instance) {
                ArenaWaveGenerator.Instance.Completed -= Instance_Completed;

                if (ArenaWaveGenerator.Instance.IsFinalWave)
                {
                    Fsm.Event("Endlevel");
                }
                else { 
                    Fsm.Event("Completed");
                }
            }
        }

        void Instance_Failed(EventArgs args)
        {
            if (ArenaWaveGenerator.Instance) {
                ArenaWaveGenerator.Instance.Failed -= Instance_Failed;
            }

            // Sent whether or not the generator still exists at this point.
            Fsm.Event("Failed");
        }

        /// <summary>
        /// Both handlers are removed, because only the one that fired has detached itself.
        /// </summary>
        public override void OnExit()
        {
            if (ArenaWaveGenerator.Instance) {
                ArenaWaveGenerator.Instance.Completed -= Instance_Completed;
                ArenaWaveGenerator.Instance.Failed -= Instance_Failed;
            }
        }

        public override void Reset()
        {
            base.Reset();
        }
    }
}
