/*
 * Calls Activate on the assigned Wheel with the Activate flag on state entry, or logs that no
 * wheel is selected, then finishes without waiting.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{

    [ActionCategory("_Paladin_Gameplay")]
    public class ActivateWheel : FsmStateAction
    {
        public Wheel Wheel;
		public bool Activate;
		
		public override void OnEnter()
		{
            if (Wheel != null)
            {
                Wheel.Activate(Activate);
            }
            else { 
                Debug.Log("There is no " + typeof(Wheel).FullName + " selected!");
            }

            base.OnEnter();
			Finish();
		}
    }
}
