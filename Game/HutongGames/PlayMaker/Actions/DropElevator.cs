/*
 * Tells the assigned Elevator to drop when the state is entered, then finishes at once.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("_Paladin_Gameplay")]
    public class DropElevator : FsmStateAction
    {
        public Elevator Elevator;
		
		public override void OnEnter()
        {
			Elevator.Drop ();

            base.OnEnter();
            Finish();
        }

    }
}
