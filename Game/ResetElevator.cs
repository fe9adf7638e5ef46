/*
 * Resets the chosen Elevator, with AnimationClip when one is set, then activates or deactivates it
 * by Activate. With no elevator it only logs, and it finishes on entry.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("_Paladin_Gameplay")]
public class ResetElevator : FsmStateAction
{
	public Elevator Elevator;
	public AnimationClip AnimationClip;
	public FsmFloat ElevateSpeed;
	public bool Activate;

	public override void OnEnter()
	{
		if (Elevator != null)
		{
			if (AnimationClip != null)
				Elevator.Reset(AnimationClip);
			else
				Elevator.Reset();
			
			Elevator.Activate(Activate);
		}       
		else
		{
			Debug.Log("There is no " + typeof(Elevator).FullName + " selected!");             
		}   
		
		base.OnEnter();
		Finish();
	}
}
