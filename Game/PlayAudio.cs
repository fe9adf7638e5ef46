using UnityEngine;

/// <summary>
/// Plays an AudioClip through the AudioManager. The difference with just playing the sound yourself is that you support
/// enabling/disabling the 'Sound Effects' option and it automatically adds audiolistener component to the audiosource that
/// plays the sound.
/// </summary>
[HutongGames.PlayMaker.ActionCategory("_Paladin")]
public class PlayAudio : HutongGames.PlayMaker.FsmStateAction {
	
	[HutongGames.PlayMaker.RequiredField]
	public AudioClip Audio;
	
	/// <summary>
	/// Finishes in the same frame; the sound keeps playing independently of this state.
	/// </summary>
	public override void OnEnter() {
		
		AudioManager.Instance.Play(Audio);
		this.Finish();
		base.OnEnter();
	}
	
	public override void Reset(){
		
		Audio = null;
	}
}
