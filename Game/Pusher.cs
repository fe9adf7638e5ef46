/*
 * Breakable pusher. A collision that passes the layer check with a relative speed above
 * MinimalImpact swaps the static model for the dynamic one, plays the break animation and sound,
 * and calls trigger. The object is destroyed once the animation clip has finished.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class Pusher : GameTrigger {

	public float MinimalImpact = 130;
	public LayerMask LayerMask = 4096;

	public Animation BreakAnimation;
	public AudioClip BreakSound;
    public GameObject staticPusherObject;
    public GameObject dynamicPusherObject;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	void OnCollisionEnter (Collision Col) {
		if (PhysicsP.CheckWithLayerMask (Col, LayerMask)) {
			if (Col.relativeVelocity.magnitude > MinimalImpact) {
				StartCoroutine (PlayAnimation ());
				trigger ();
			}
		}
	}

	IEnumerator PlayAnimation ()
	{
        staticPusherObject.SetRecursivelyActive(false);
        dynamicPusherObject.SetRecursivelyActive(true);
		BreakAnimation.Play ();
        SingletonMonoBehaviour<AudioManager>.Instance.Play(BreakSound);
        yield return new WaitForSeconds(BreakAnimation[BreakAnimation.clip.name].length);
		Destroy (gameObject);
    }
}
