/*
 * On entry sets the chosen Pushers to Direction, or logs when none is selected, then finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("_Paladin_Gameplay")]
public class SetDirectionPushers : FsmStateAction
{
	public Pushers Pushers;
	public PusherDirection Direction;

	public override void OnEnter() 
	{   
		if (Pushers != null)
		{           
			Pushers.direction = Direction;
		}		
		else
		{
			Debug.Log("There is no pusher selected!");             
		}   

		base.OnEnter();
		Finish();
	}
}
