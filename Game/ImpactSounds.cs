/*
 * Plays this object's InteractiveAudioObject sound on a collision with layer 29 at a relative
 * speed above 200.
 */
using UnityEngine;

public class ImpactSounds : MonoBehaviour {

	void OnCollisionEnter (Collision collision) {
				
		if(collision.collider.gameObject.layer == 29){
			if(collision.relativeVelocity.sqrMagnitude > 40000 && GetComponent<InteractiveAudioObject>() != null){
				GetComponent<InteractiveAudioObject>().playAudio();
			}
		}
	}
}
