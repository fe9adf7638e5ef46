/*
 * Spawns a guard stalker and starts its charge down on entering, then polls every frame until it
 * reports that it has landed. On landing it either enables HomingGuard or disables it and
 * cross-fades to the idle clip if one is set. It then optionally adds the Guard to the bell's
 * enemy list and finishes.
 */
using UnityEngine;

[HutongGames.PlayMaker.ActionCategory("_Paladin_Gameplay")]
public class LandGuardStalkerSpawn : HutongGames.PlayMaker.FsmStateAction 
{
	public GuardStalkerSpawn guardStalkerSpawn;
    public AnimationClip idleAnimation;
	public bool ActivateAfterLanding;
	public Bell AddToBellTrigger;
	
    public override void OnEnter()
    {
		guardStalkerSpawn.Spawn();
		guardStalkerSpawn.ChargeDown();
        base.OnEnter();
    }

    public override void OnUpdate()
    {
	    // Nothing happens until landing, so the action stays active for the whole fall.
	    if(guardStalkerSpawn.Landed())
		{
			if(ActivateAfterLanding == true)
				guardStalkerSpawn.GetComponent<HomingGuard>().enabled = true;
			else
			{
				guardStalkerSpawn.GetComponent<HomingGuard>().enabled = false;
                if (idleAnimation != null)
                    guardStalkerSpawn.gameObject.animation.CrossFade(idleAnimation.name, 0.1f);
			}
			
			// Unity's object truthiness skips this step when no bell is assigned.
			if(AddToBellTrigger)
				AddToBellTrigger.Enemies.Add(guardStalkerSpawn.GetComponent<Guard>());
			Finish();
		}
        base.OnUpdate();
    }

    public override void Reset()
    {
	guardStalkerSpawn = null;
    }
}
