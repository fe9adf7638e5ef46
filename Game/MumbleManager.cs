/*
 * Plays random clips from one array through AudioManager, one after another, until StopMumble is
 * called. PlayMumble stores the array and starts the mumble coroutine on this component, stopping
 * a running loop first. isPlaying records whether the loop is active.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MumbleManager : SingletonMonoBehaviour<MumbleManager> {
    private AudioClip[] mumbleClips = null;
    private AudioClip mumbleClip = null;
	bool isPlaying = false;
	public bool IsPlaying {
		get {return isPlaying; }
	}

    public void PlayMumble(AudioClip[] clips) {
        // Passing the same array again while the loop runs is ignored, so it is not restarted.
        if (clips != mumbleClips || !isPlaying) {
            // StopMumble stops every coroutine on this component, not only the mumble loop.
            if (isPlaying) StopMumble();
            mumbleClips = clips;
			isPlaying = true;
            StartCoroutine(mumble());
        }
    }

    public void StopMumble() {
		isPlaying = false;
        this.StopAllCoroutines();
    }

    private IEnumerator mumble() {
        float waitTime = 0;
        while (true) {
            // A new clip starts once the previous clip's length has elapsed. For example, a 1.5 s
            // clip at 60 fps is followed about 90 frames later.
            if (waitTime <= 0 || mumbleClip == null) {
                mumbleClip = getRandomNewClip(mumbleClip);
                AudioManager.Instance.Play(mumbleClip);
                waitTime = mumbleClip.length;
            } else {
                waitTime -= Time.deltaTime;
            }

            yield return new WaitForEndOfFrame();
        }
    }

    private AudioClip getRandomNewClip(AudioClip currentClip) {
        List<AudioClip> availableClips = new List<AudioClip>();
		// Leaves out the clip just played and any null entries, so consecutive clips differ
		// whenever another clip exists.
		foreach (AudioClip clip in mumbleClips) {
			if (clip != currentClip && clip != null) {
				availableClips.Add(clip);
			}
		}

		// With no other clip available the current clip is played again.
		if (availableClips.Count == 0) return currentClip;
		return availableClips [Random.Range (0, availableClips.Count)];
    }

   
}
