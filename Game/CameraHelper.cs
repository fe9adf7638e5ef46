/*
 * Tracks the active camera, starting from MomoCam's camera when one exists, and on a switch
 * enables the new camera while disabling the old one and its animation, keeping that old camera as
 * one-step history.
 */
using UnityEngine;

public class CameraHelper : SingletonMonoBehaviour<CameraHelper> {
	
	private Camera currentCamera;
	private Camera previousCamera;
	
	void Start () {

		if (MomoCam.Instance != null)
		{
			currentCamera = MomoCam.Instance.camera;
		}
		else
		{
			currentCamera = null;
		}
			
	}

	public void SwitchCamera(Camera camera)
	{
		// Choosing the already-current camera does nothing, so the stored previous camera is kept.
		if (currentCamera != camera)
		{
			previousCamera = currentCamera;

			currentCamera = camera;
			camera.enabled = true;

			if (previousCamera != null)
			{
				previousCamera.enabled = false;
				
				if (previousCamera.animation)
				{
					previousCamera.animation.enabled = false;
				}
			}
		}

	}

	//only has one level of history
	internal void SwitchBack()
	{
		currentCamera.enabled = false;
		currentCamera = previousCamera;
		currentCamera.enabled = true;
	}
}
