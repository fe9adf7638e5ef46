/*
 * Runs a boss phase in which the panda juggles with its stick in a random hand, and the player
 * must hit the stick within activeTime seconds. A hit plays a hit clip, and successEvent is sent
 * once that clip's length has passed. If time runs out with the stick on the right, a
 * right-to-left swap plays, and a hit is still accepted during it. If that clip's length then
 * passes without a hit, failEvent is sent. Every frame OnUpdate also works out
 * Panda.Instance.StickLeft from the current clip's name and play time.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategoryAttribute("_Paladin_Boss")]
	public class PandaStageTwo : FsmStateAction {
		
		[RequiredField]
		public GameObject PandaModel;
		public GameTrigger StickTrigger;
		public FsmFloat activeTime;
		
		private float startTime;
		private float waitTime;
		
		private AnimationClip currentAnimation;
		
		public AnimationClip JuggleLeftAnimation;
		public AnimationClip JuggleRightAnimation;
		public AnimationClip RightToLeftAnimation;
		public AnimationClip HitLeftAnimation;
		public AnimationClip HitRightAnimation;
		public PlayMode playMode; // which animations should be stoped when this animation is played
		[HasFloatSlider(0, 5)]
	    public FsmFloat blendTime;
		public FsmEvent successEvent;
		public FsmEvent failEvent;
		
		private PandaStage pandaStage;
		private bool holdingStickLeft;
		
		private AnimationState anim;


		public override void Reset()
		{
			PandaModel = null;
			StickTrigger = null;

			playMode = PlayMode.StopAll;
			blendTime = 0f;
			
		}
		
		public override void OnEnter () {
			StickTrigger.enabled = true;
			StickTrigger.Triggered+= Instance_Triggered;
			startTime = Time.time;

			waitTime = activeTime.Value;
			// Random.Range with int arguments leaves out the upper bound, so this is an even
			// choice between 0 and 1.
			holdingStickLeft = UnityEngine.Random.Range(0, 2) == 0;
			Panda.Instance.StickLeft = holdingStickLeft;
			pandaStage = PandaStage.Juggling;

			if (holdingStickLeft)
			{
				DoPlayAnimation(JuggleLeftAnimation);
			}
			else
			{
				DoPlayAnimation(JuggleRightAnimation);
			}
		}

		public override void OnUpdate()
		{
			// Hits and swaps restart startTime and waitTime, so this measures whichever phase is
			// running.
			if (Time.time - startTime > waitTime)
			{	
				if (pandaStage == PandaStage.Hit)
				{
					Fsm.Event(successEvent);
				}
				else
				{
					if (!holdingStickLeft)
					{
						SwapStickToLeft();
					}
					else
					{
						Fsm.Event(failEvent);
					}
				}
			}
			
			string anim = currentAnimation.ToString().ToLower();
			
			// A name with both words is taken as a transition, with the stick on the first-named
			// side for the first half of the clip; for example "RightToLeft" at 0.7 of its length
			// gives StickLeft true.
			if (anim.Contains("left") && anim.Contains("right"))
			{
				if (anim.IndexOf("left") < anim.IndexOf("right"))
				{
					Panda.Instance.StickLeft = PandaModel.animation[currentAnimation.name].time  < PandaModel.animation[currentAnimation.name].length * 0.5f;
				}
				else
				{
					Panda.Instance.StickLeft = PandaModel.animation[currentAnimation.name].time > PandaModel.animation[currentAnimation.name].length * 0.5f;
				}
					
			}
			else
			{
				// With only one side word, or none, StickLeft is true just when "left" appears.
				Panda.Instance.StickLeft = anim.Contains("left");
			}
			
		}

		public override void OnExit () 
		{
			if (StickTrigger != null)
			{
				StickTrigger.Triggered-=Instance_Triggered;
				StickTrigger.enabled = false;
			}
			
		}
		
		private void DoPlayAnimation(AnimationClip animation)
		{
			currentAnimation = animation;
			if (blendTime.Value == 0)
			{
				PandaModel.animation.Play(animation.name, playMode);
			}
			else
			{
				PandaModel.animation.CrossFade(animation.name, blendTime.Value, playMode);
			}
		}
		
		private void StopAnimation(AnimationClip animation)
		{
			if (PandaModel != null && PandaModel.animation != null)
			{
				PandaModel.animation.Stop(animation.ToString());
			}
		}
		
		private void Instance_Triggered (GameTrigger trigger, EventArgs args)
		{
			// Only the first hit counts; after pandaStage becomes Hit, later triggers are ignored.
			if (pandaStage == PandaStage.Juggling)
			{
				Panda.Instance.StickHit();
				pandaStage = PandaStage.Hit;
				playAudio();
				if (holdingStickLeft)
				{
					DoPlayAnimation(HitLeftAnimation);
					waitTime = HitLeftAnimation.length;					
				}
				else
				{
					DoPlayAnimation(HitRightAnimation);
					waitTime = HitRightAnimation.length;
				}
				holdingStickLeft = true;
				startTime = Time.time;
			}
		}
		
		private void SwapStickToLeft()
		{
			DoPlayAnimation(RightToLeftAnimation);
			waitTime = RightToLeftAnimation.length;
			startTime = Time.time;
			holdingStickLeft = true;
		}
		
		//SOUND CODE
		public AudioClip[] Sound;
		public SoundPlayMode playmode = SoundPlayMode.Random;
		private int soundIndex = 0;
		
		public void playAudio(){
			incrementIndex();
			if(soundIndex >= 0 && soundIndex < Sound.Length){AudioManager.Instance.Play(Sound[soundIndex]);}
		}
		
		private void incrementIndex(){
		  if (playmode == SoundPlayMode.Random) {
			   soundIndex = UnityEngine.Random.Range (0, Sound.Length);
		  }
		  else if (playmode == SoundPlayMode.Sequential) {
			   soundIndex = (soundIndex + 1) % Sound.Length;
		  }
		}		
	}
}
