/*
 * A trigger zone: when any collider enters, it restarts its optional looping sound on the scene's
 * BallController and switches that ball to float mode at this zone's FloatSpeed.
 */
using UnityEngine;

[RequireComponent (typeof (BoxCollider))]
public class FloatActivationZone : MonoBehaviour {
	public float FloatSpeed = 50;
	public AudioClip SoundFX;
	private BallController _floatControls = null;
	
	// Use this for initialization
	void Start () {
		collider.isTrigger = true;
		_floatControls = (BallController) GameObject.FindObjectOfType(typeof(BallController));
	}
	
	void OnTriggerEnter() {
		if(SoundFX) 
		{
			AudioManager.Instance.Stop(SoundFX, _floatControls);
		}
			
		if(SoundFX) 
		{
			AudioManager.Instance.Play (SoundFX, true, _floatControls);
		}
		_floatControls.ActivateFloatMode(FloatSpeed);
	}
}
