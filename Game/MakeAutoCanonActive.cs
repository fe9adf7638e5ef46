/*
 * On entering, enables the AutoCanon, marks it active in that order, and finishes at once.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("Paladin_DontUse")]
[HutongGames.PlayMaker.Tooltip("Make Auto Canon Active")]
public class MakeAutoCanonActive : FsmStateAction
{
	public AutoCanon AutoCanon;
	
	public override void OnEnter()
	{
		AutoCanon.Enable();
		AutoCanon.MakeActive();
		Finish();
	}
		
	public override void Reset()
	{
		AutoCanon = null;
	}
}
