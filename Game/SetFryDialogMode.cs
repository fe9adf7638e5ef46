/*
 * On entry starts Fry's dialog mode at the given angle and distance around Momo. When StartDialog
 * is false it ends the mode if Fry is talking. It finishes in every case and does nothing if there
 * is no Fry instance.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("_Paladin_Gameplay")]
public class SetFryDialogMode : FsmStateAction

{	
	public float angleAroundMomo = 0;
	public float distanceToMomo = 0;
	public bool StartDialog = true;
	public ForwardOrAtmomo LookDirection = ForwardOrAtmomo.AtMomo;
	
	
	public override void OnEnter() 
	{   
		if (Fry.Instance != null)
		{
			if (StartDialog)
			{
				// LookDirection is passed as a flag that is true only for AtMomo.
				Fry.Instance.StartFryDialogMode(angleAroundMomo, distanceToMomo, LookDirection == ForwardOrAtmomo.AtMomo);
			}
			else if (Fry.Instance.State == FryState.Talking)
			{
				Fry.Instance.EndFryDialogMode();
			}
		}
		
		
		base.OnEnter();
		Finish();
	}
	
	public override void Reset()
	{
		StartDialog = true;
		angleAroundMomo = 0;
		distanceToMomo = 0;
		LookDirection = ForwardOrAtmomo.AtMomo;
	}
}
