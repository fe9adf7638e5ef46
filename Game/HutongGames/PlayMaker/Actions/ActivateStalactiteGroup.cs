/*
 * Switches an assigned StalactiteGroup on or off according to Activate when the state is entered.
 * With no group set it logs the type's full name instead, and either way the action finishes
 * immediately.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{

    [ActionCategory("_Paladin_Gameplay")]
    public class ActivateStalactiteGroup : FsmStateAction
    {
        public StalactiteGroup StalactiteGroup;
		public bool Activate;

        public override void OnEnter()
        {
            if (StalactiteGroup != null)
            {
                StalactiteGroup.Activate(Activate);
            }
            else { 
                Debug.Log("There is no " + typeof(StalactiteGroup).FullName + " selected!");
            }

            base.OnEnter();
            Finish();
        }
    }
}
