/*
 * Opens and closes a gate by playing a clip and a sound while tracking a four-step state. A
 * request is ignored when the gate is already at, or moving to, that end; otherwise it cancels any
 * running move, so the gate can reverse mid-motion. The collider blocks from the start of closing
 * and stops blocking only after the opening clip has finished.
 */
using System.Collections;
using UnityEngine;

public class Gate : MonoBehaviour
{
	public AnimationClip OpenAnimation;
	public AnimationClip CloseAnimation;
	public AudioClip OpenSound;
	public AudioClip CloseSound;

	private GateState state = GateState.Closed;
	private Animation anim;
	private Collider coll;

	void Awake()
	{
		anim = animation != null ? animation : GetComponentInChildren<Animation>();
		// Falls back to components on children, and either may stay null, which move checks before
		// using it.
		coll = collider != null ? collider : GetComponentInChildren<Collider>();
	}

	public void OpenGate()
	{
		if (state == GateState.Open || state == GateState.Opening)
			return;
		// Stops a closing move still in progress so its final state cannot overwrite this one.
		StopAllCoroutines();
		StartCoroutine(move(GateState.Opening, OpenAnimation, OpenSound, GateState.Open));
	}

	public void CloseGate()
	{
		if (state == GateState.Closed || state == GateState.Closing)
			return;
		StopAllCoroutines();
		StartCoroutine(move(GateState.Closing, CloseAnimation, CloseSound, GateState.Closed));
	}

	IEnumerator move(GateState moving, AnimationClip clip, AudioClip sound, GateState end)
	{
		state = moving;
		if (end == GateState.Closed && coll != null)
			coll.enabled = true;
		SingletonMonoBehaviour<AudioManager>.Instance.Play(sound);
		// Without a clip or an Animation, the move completes in the same frame.
		if (clip != null && anim != null)
		{
			anim.Play(clip.name);
			yield return new WaitForSeconds(clip.length);
		}
		// Passage opens only after the clip length has elapsed.
		if (end == GateState.Open && coll != null)
			coll.enabled = false;
		state = end;
	}
}
