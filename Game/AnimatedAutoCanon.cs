/*
 * Pauses this cannon's animation clip while the base AutoCanon locks onto a rigidbody, so the
 * sweep stops while it aims. The clip resumes after firing or when a collision ends. The P and O
 * keys pause and resume it by hand.
 */
using UnityEngine;
using System;
using Random = UnityEngine.Random;
using System.Collections;

public class AnimatedAutoCanon : AutoCanon {
	public Animation animationComponent;
	private AnimationClip animationClip;

	protected override void Start(){
		// The clip is cached before base.Start runs, so Pause and Resume have it ready.
		animationClip = animationComponent.clip;
		
		base.Start();
	}

    void Update () {
		if(Input.GetKeyDown(KeyCode.P)) {
			Pause();
		} else if(Input.GetKeyDown(KeyCode.O)) {
			Resume();
		}
	}

    protected override IEnumerator Lock (Rigidbody rbToShoot) {
		Pause();

		return base.Lock (rbToShoot);
	}

    protected override void Fire(Rigidbody rbToShoot, Vector3 force) {
		base.Fire(rbToShoot, force);

		Resume();
	}

	private void OnCollisionExit() {
		Resume();	
	}

	private void Pause() {
		animationComponent.Pause(animationClip);
	}
	
	private void Resume() {
		animationComponent.Resume(animationClip);
	}
}
