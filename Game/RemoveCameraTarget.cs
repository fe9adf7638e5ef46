/*
 * Takes the BallController from the given object and removes it from the camera, or logs an error
 * if the component is missing. It finishes at once in either case.
 */
using UnityEngine;

/// <summary>
/// Removes the CameraDriver from the target
/// </summary>
[HutongGames.PlayMaker.ActionCategory("_Paladin_Camera")]
public class RemoveCameraTarget : HutongGames.PlayMaker.FsmStateAction {
	
	public GameObject BallController;
	
	public override void OnEnter() {
		
		BallController myBall = BallController.GetComponent<BallController>();
		if (myBall != null){
			myBall.RemoveFromCamera();
		} else {
			Debug.LogError("Does not contain a Ball Controller.");
		}
		
		base.OnEnter();
		Finish();
	}

	public override void Reset() {
	}

}
