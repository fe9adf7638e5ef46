/*
 * Moves the Character root to its rigidbody child's position and zeroes the child's local offset,
 * so the ball stays where it is. MomoCam is detached during the move and then put back under its
 * old parent.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("_Paladin_Gameplay")]
public class SetCharactersReadyForCutscene : FsmStateAction 
{
	public BallController Character;
	
	public override void OnEnter ()
	{
		Transform parent = MomoCam.Instance.transform.parent;
		
		MomoCam.Instance.transform.parent = null;
		MomoCam.Instance.QuickSetCam = true;
		
		GameObject visualObject = Character.GetComponentInChildren<Rigidbody>().gameObject;
		Character.transform.position = visualObject.transform.position;
		visualObject.transform.localPosition = Vector3.zero;
		
		MomoCam.Instance.transform.parent = parent;
		
		base.OnEnter();
		Finish();
	}
}
