/*
 * A trigger zone: when anything enters while the scene's BallController is floating, it stops the
 * optional sound on that ball and starts its return to rolling.
 */
using UnityEngine;

[RequireComponent (typeof (BoxCollider))]
public class FloatDeactivationZone : MonoBehaviour {
	public AudioClip SoundFX;
	private BallController _floatControls;
	
	// Use this for initialization
	void Start () {
		collider.isTrigger = true;
		_floatControls = (BallController) GameObject.FindObjectOfType(typeof(BallController));;
	}
	
	void OnTriggerEnter(Collider other) {
		if (_floatControls.IsInFloatMode) 
		{
			if(SoundFX)
			{
				AudioManager.Instance.Stop(SoundFX, _floatControls);
			}
			_floatControls.DeactivateFloatMode();
		}
	}
}
