using UnityEngine;

/// <summary>
/// Sets the talk and idle animations of a dialog character (Momo if none is defined).
/// </summary>
[HutongGames.PlayMaker.ActionCategory("_Paladin_Interface")]
[HutongGames.PlayMaker.Tooltip("A noninteractive line in the dialog")]
public class SetDialogAnimations : HutongGames.PlayMaker.FsmStateAction
{
	[HutongGames.PlayMaker.Tooltip("The character to change the animations for")]
	[HutongGames.PlayMaker.RequiredField]
	public Character Character;

	public AnimationClip TalkAnim;
	public AnimationClip IdleAnim;

	private Character assignedCharacter;

	public override void Reset()
	{
		Character = null;
		TalkAnim = null;
		IdleAnim = null;
    }
	
	public override void OnEnter() 
	{
		assignedCharacter = Character;

		// Names containing "Momo" or "Cyvitra" are redirected to the scene objects with those
		// animations. A missing Character falls back to Momo.
		if (Character != null)
		{
			if (Character.name.Contains("Momo"))
				Character = GameObject.Find("MomoWithAnims").GetComponent<Character>();
			else if (Character.name.Contains("Cyvitra"))
				Character = GameObject.Find("CyvitraWithAnims").GetComponent<Character>();
		}
		else
			Character = GameObject.Find("MomoWithAnims").GetComponent<Character>();
		
		// A null clip leaves the existing animation as it is.
		if (TalkAnim != null) 
			Character.talkAnimation = TalkAnim;

		if (IdleAnim != null) 
			Character.idleAnimation = IdleAnim;
		
		Finish();
	}
	
	public override void OnExit() 
	{		
		// Restores the assigned character, so the redirected character is not kept between runs.
		Character = assignedCharacter;
	}
}
