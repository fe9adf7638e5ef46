/*
 * On entering, marks the AutoCanon inactive and finishes at once, without calling any disable
 * method.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("Paladin_DontUse")]
[HutongGames.PlayMaker.Tooltip("Make Auto Canon Inactive")]
public class MakeAutoCanonInactive : FsmStateAction
{
	public AutoCanon AutoCanon;
	
	
	public override void OnEnter()
	{
		AutoCanon.MakeInActive();
		
		Finish();
	}
	
	public override void Reset()
	{
		AutoCanon = null;			
	}
}
