using UnityEngine;

/// <summary>
/// The sound of a table object (a pusher sliding, a spike or wall being hit). playAudio plays it
/// once through the AudioManager, so the sound-effects mute applies.
/// </summary>
public class InteractiveAudioObject : MonoBehaviour
{
	public AudioClip Audio;
	public float Volume = 1f;

	public void playAudio()
	{
		if (AudioManager.Instance)
			AudioManager.Instance.Play(Audio, false, this, Volume);
	}
}
