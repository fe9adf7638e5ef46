/*
 * Drives a character's talk and idle animations and plays random mumble clips through AudioManager
 * to fill a requested duration. PlayMumble adds to a shared remaining-time counter and starts the
 * doMumble coroutine only when none is running. doMumble picks clips, counts down clip time and
 * total time each frame, and then returns the character to idle. StopMumble resets that state and
 * stops the coroutines on characterMono. characterMono is this component, or a separately created
 * CoroutineHelper object if a call arrives before Start has run.
 */
using UnityEngine;
using System.Collections;
using Com.Quavolio.VBL;
using System.Collections.Generic;
using System.Linq;

public class Character : MonoBehaviour {

	#region Public memebers
	public string Name;
	public string TranslationFile;
	public string TranslatedNameID;
	public Color TextColor;
	public AnimationClip talkAnimation;
	public AnimationClip idleAnimation;
	public Mumble mumble;
	#endregion

	#region Private memebers
	private float mumbleDuration = 0f;
	public bool isMumbling = false;
	private AudioPlayer currentMumble = null;
	private MonoBehaviour characterMono = null;
	private Animation anim;
	#endregion

	// Use this for initialization
	void Start () {
		// Falls back to an Animation on a child when this object has none, so models nested under
		// the character still animate.
		anim = animation;
		if (anim == null) {
			anim = this.GetComponentInChildren<Animation> ();
		}
		characterMono = this;
	}

	public void PlayTalkAnimation() {
		playAnimation (talkAnimation);
	}

	public void PlayIdleAnimation() {
		playAnimation (idleAnimation);
	}

	void playAnimation(AnimationClip animationClip) {
		if (anim != null && animationClip != null) {

			// Each clip is registered under its own name on first use so CrossFade can find it by
			// name; the fade takes 0.2 seconds and stops other clips.
			if (anim.GetClip (animationClip.name) == null) {
				anim.AddClip (animationClip, animationClip.name);
			}
			anim.CrossFade (animationClip.name, 0.2F, PlayMode.StopAll);
		}
	}

	public void PlayMumble(float duration) {
		if (characterMono == null) {
			createCoroutineHelper();
		}

		// Durations add to whatever time remains, so a call made while mumbling extends the
		// running coroutine instead of starting a second one.
		mumbleDuration += duration;
		if (!isMumbling) {
			characterMono.StartCoroutine (doMumble ());
		}
	}

	public void StopMumble() {
		if (characterMono == null) {
			createCoroutineHelper();
		}

		isMumbling = false;
		mumbleDuration = 0f;
		characterMono.StopAllCoroutines ();
		if (currentMumble) {
			AudioManager.Instance.Stop (currentMumble);
			currentMumble = null;
		}

	}

	public void SetMumble(Mumble mumbleObject) {
		if (characterMono == null) {
			createCoroutineHelper();
		}

		if (mumble != mumbleObject) {
			mumble = mumbleObject;
		}
	}

	IEnumerator doMumble() {
		isMumbling = true;
		float audioClipDuration = 0;
		AudioClip previousAudioClip = null;		

		while(mumbleDuration > 0 ||  audioClipDuration > 0) {
			// A new clip is chosen only after the previous clip's time has fully run out.
			if (audioClipDuration == 0) {
				AudioClip audioClip = previousAudioClip;
				// With at least two distinct clips, the draw repeats until it differs from the
				// last clip, which avoids back-to-back repeats.
				if (mumble.MumbleClips.Distinct().Count() > 1) {
					while (previousAudioClip == audioClip) {
						audioClip = mumble.GetRandom();
					}
				} else {
					audioClip = mumble.GetRandom();
				}
				previousAudioClip = audioClip;

				// A clip plays only if it fits in the remaining time plus 0.2 s. For example, with
				// 1.0 s left a 1.3 s clip is skipped, audioClipDuration stays 0, and another pick
				// happens next frame.
				if (audioClip.length <= mumbleDuration+0.2f) {
					currentMumble = AudioManager.Instance.Play(audioClip, false, this);
					audioClipDuration = audioClip.length;
				}
			}

			// Both counters drop by frame time and are clamped at zero, so the loop ends once both
			// reach zero.
			audioClipDuration = Mathf.Clamp(audioClipDuration - Time.deltaTime,0,audioClipDuration);
			mumbleDuration = Mathf.Clamp (mumbleDuration - Time.deltaTime,0,mumbleDuration);

			yield return new WaitForEndOfFrame();
		}
		currentMumble = null;
		isMumbling = false;
		// Returns to idle when there is no talk clip, or when the talk clip is still enabled on
		// the Animation.
		if (talkAnimation == null || (anim && anim[talkAnimation.name].enabled)) {
			PlayIdleAnimation ();
		}
	}

	/// <summary>
	/// Returns any non-null clip other than currentClip, or the only clip when the set has one.
	/// </summary>
	AudioClip getRandomOtherClip(AudioClip currentClip) {
		if (mumble.MumbleClips.Length == 1) {
			return mumble.MumbleClips [0];
		}
		List<AudioClip> availableClips = new List<AudioClip>();
		foreach (AudioClip clip in mumble.MumbleClips) {
			if (clip != currentClip && clip != null) {
				availableClips.Add(clip);
			}
		}

		return availableClips [Random.Range (0, availableClips.Count)];
	}

	void createCoroutineHelper() {
		GameObject helper = new GameObject();
		helper.name = Name + "CoroutineHelper";
		characterMono = helper.AddComponent<CoroutineHelper>();
	}

	void OnDestroy() {
		mumble = null;
	}
}
