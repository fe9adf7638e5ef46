/*
 * Passes the Activate flag to the assigned Pushers on state entry, logging a message instead when
 * none is set, and finishes at once.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    
    [ActionCategory("_Paladin_Gameplay")]
    public class ActivatePushers : FsmStateAction
    {
        public Pushers Pushers;
        public bool Activate;
		
		public override void OnEnter()
		{
            if (Pushers != null)
            {
                Pushers.Activate(Activate);
            }
            else {
                Debug.Log("There is no pusher selected!");
            }

            base.OnEnter();
			Finish();
		}
    }
}
