/*
 * Does nothing but finish as soon as the state is entered.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("Paladin_DontUse")]
public class ResumeMomo : FsmStateAction
{
	public override void OnEnter()
	{
		base.OnEnter();
		Finish();
	}

	public override void Reset()
	{
	}
}
