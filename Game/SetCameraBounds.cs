/*
 * On entry switches MomoCam to the game object of bounds, or passes null when no bounds are set,
 * then finishes.
 */
using UnityEngine;

/// <summary>
/// Sets the Camera Bounds of the game
/// </summary>
[HutongGames.PlayMaker.ActionCategory("_Paladin_Camera")]
public class SetCameraBounds : HutongGames.PlayMaker.FsmStateAction {
	
	public CameraBounds bounds;

	public override void OnEnter()
	{
		if (bounds != null){
			MomoCam.Instance.SwitchBounds(bounds.gameObject);
		} else {
			MomoCam.Instance.SwitchBounds(null);
		}
		
		base.OnEnter();
		Finish();
	}
	
	public override void Reset () {
		bounds = null;
	}


}
