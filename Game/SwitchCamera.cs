/*
 * Makes the given camera the active one through the camera helper, plays the optional Anim if set,
 * otherwise the camera's own animation after enabling it, and finishes in the same frame.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("_Lumenfield_Camera")]
[Tooltip("If the camera you drag on here has animation it will play automatically. If you want to map another animation on it, you can drag it into the second (optional) slot.")]
public class SwitchCamera : FsmStateAction
{
	[RequiredField]
	public Camera camera;
	public Animation Anim;


    public override void OnEnter()
    {
        SingletonMonoBehaviour<CameraHelper>.Instance.SwitchCamera(camera);
		
		if(Anim)
			Anim.Play();
		else if(camera.animation)
		{
			camera.animation.enabled = true;
			camera.animation.Play();
		}	
        
		base.Finish();
        base.OnEnter();
    }
	
	public override void Reset()
	{
		camera = null;
		Anim = null;
	}
}
