/*
 * Holds the state until the arena reward is picked up. OnEnter subscribes to the
 * ArenaWaveGenerator singleton's RewardPickedUp event, and the handler unsubscribes and finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("_Paladin")]
    public class ArenaLootTrigger : FsmStateAction
    {
        
        public ArenaLootTrigger()
        {
        }

        public override void OnEnter()
        {
            // If no generator exists on entry, nothing is subscribed and the action does not
            // finish by itself.
            if (ArenaWaveGenerator.Instance) {
                ArenaWaveGenerator.Instance.RewardPickedUp += RewardPickupUp;
            }
        }

        //Pickup/Reward
        private void RewardPickupUp(EventArgs args)
        {
            if (ArenaWaveGenerator.Instance) {
                ArenaWaveGenerator.Instance.RewardPickedUp -= RewardPickupUp;
            }
            
            Finish();
        }


        /// <summary>
        /// Removing the handler here as well means leaving by another transition cannot leave a
        /// subscription that finishes this action later.
        /// </summary>
        public override void OnExit()
        {
            if (ArenaWaveGenerator.Instance) {
                ArenaWaveGenerator.Instance.RewardPickedUp -= RewardPickupUp;
            }
        }

        public override void Reset()
        {
            base.Reset();
        }
    }
}
