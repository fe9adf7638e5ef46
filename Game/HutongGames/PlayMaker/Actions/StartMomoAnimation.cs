/*
 * Plays a chosen clip on the Momo object found by its scene path, finishing at once unless
 * stopAtEnd is set, in which case it waits for the clip to end. OnEnter must run first because it
 * looks up the Animation component that OnUpdate reads.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("_Lumenfield_Gameplay")]
	[Tooltip("Starts an Animation on a Game Object and sends a finished event.")]
	public class StartMomoAnimation : FsmStateAction
	{
		[RequiredField]
		public AnimationClip animationClip;
		public PlayMode playMode;

		[HasFloatSlider(0f,5f)] public FsmFloat blendTime;

		public bool stopAtEnd;

		// Private fields
		private Animation momoAnimations;

		public StartMomoAnimation()
		{
		
		}
		public override void Reset()
		{
			animationClip = null;
			playMode= PlayMode.StopAll;
			blendTime = 0.3f;
		}


		public override void OnEnter()
		{		
			momoAnimations = GameObject.Find("Momo_Visual/MomoWithAnims/Momo").animation;
			DoPlayAnimation();
			if(!stopAtEnd)
				Finish();
		}
		
		public override void OnUpdate()
		{
			if(!momoAnimations.IsPlaying(animationClip.name))
			{
				// Sampling at the clip's length poses the object on the last frame before
				// finishing.
				momoAnimations.gameObject.SampleAnimation(animationClip, animationClip.length);
				Finish();	

			}
		}
		
		private void DoPlayAnimation()
		{
			float time = blendTime.Value;

			if(time == 0f)
				momoAnimations.Play(animationClip.name, playMode);
			else
				momoAnimations.CrossFade(animationClip.name, time, playMode);
		}
		
		public override void OnExit()
		{
			momoAnimations = null;
		}
	}
}
