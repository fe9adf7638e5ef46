/*
 * On entry enables and activates AutoCannon, or makes it inactive when Activate is false, then
 * finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("_Paladin_Gameplay")]
[HutongGames.PlayMaker.Tooltip("Make Auto Canon Active")]
public class SetAutoCannonActive : FsmStateAction
{
	public AutoCanon AutoCannon;
	
	public bool Activate = true;
	
	public override void OnEnter()
	{
		if (Activate)
		{
			AutoCannon.Enable();
			AutoCannon.MakeActive();
		}
		else
		{
			AutoCannon.MakeInActive();
		}

		Finish();
	}
	
	public override void Reset()
	{
		AutoCannon = null;
		Activate = true;
	}
}
