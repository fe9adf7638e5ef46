/*
 * Sets the assigned Elevator's active state from the Activate flag on entry, logs the missing type
 * name when no elevator is set, and finishes immediately.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{

    [ActionCategory("_Paladin_Gameplay")]
    public class ActivateElevator : FsmStateAction
    {
        public Elevator Elevator;
		public bool Activate;

        public override void OnEnter()
        {
            if (Elevator != null)
            {
                Elevator.Activate(Activate);
            }
            else { 
                Debug.Log("There is no " + typeof(Elevator).FullName + " selected!");
            }

            base.OnEnter();
            Finish();
        }
    }
}
