using UnityEngine;

/// <summary>
/// A gem hidden on the table (on an object tagged "Hidden Gem"); the level or a challenge reveals
/// it and turns its collider on. The ball picks it up by touching it: it fires once and
/// disappears.
/// </summary>
public class HiddenGem : GameTriggerOnce
{
	public AudioClip Sound;

	private void OnTriggerEnter()
	{
		if (IsTriggered)
			return;

		trigger();
		if (Sound != null)
			SingletonMonoBehaviour<AudioManager>.Instance.Play(Sound);
		gameObject.SetRecursivelyActive(false);
	}

	private void OnDestroy()
	{
		Sound = null;
	}
}
