/*
 * Enables the HomingGuard component on the assigned GuardStalkerSpawn's object when the state is
 * entered, then finishes in the same frame.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("_Paladin_Gameplay")]
    public class ActivateGuardStalkerSpawn : FsmStateAction
    {
		public GuardStalkerSpawn guardStalkerSpawn;
		
		public override void OnEnter()

		{
            guardStalkerSpawn.GetComponent<HomingGuard>().enabled=true;
			Finish();
			base.OnEnter();
		}

        public override void Reset()
        {
            guardStalkerSpawn = null;
        }
    }
}
