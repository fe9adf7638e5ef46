/*
 * Plays the assigned clip through AudioManager.Play, passing true and the MusicPlayer instance,
 * then finishes immediately.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Audio)]
	public class AudioPlayLooped : FsmStateAction
	{
		[RequiredField]
		public AudioClip Audio;
		
		public override void OnEnter()
		{
			AudioManager.Instance.Play(Audio, true, MusicPlayer.Instance);
			Finish();
			base.OnEnter();
		}

		public override void Reset()
		{
			Audio = null;
		}
	}
}
