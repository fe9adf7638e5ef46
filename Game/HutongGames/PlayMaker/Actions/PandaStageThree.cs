/*
 * Runs a boss phase in which the panda hops between pole objects and then stops to juggle, and
 * only while juggling can its stick be hit. OnUpdate alternates numberOfJumps random jumps, each
 * an equal share of CharacterJumpTime, with one juggle on a pole picked in cycling order. Each
 * step moves PandaModel onto the pole and turns it toward lookAtTarget. OnEnter subscribes to the
 * StickTrigger event and OnExit removes the subscription. Each accepted hit plays a clip and a
 * sound and shortens the current wait, and nTriggersToWait hits finish the action.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategoryAttribute("_Paladin_Boss")]
	public class PandaStageThree : FsmStateAction {
		
		[RequiredField]
		public GameObject PandaModel;
		public GameObject lookAtTarget;
		public GameTrigger StickTrigger;
		public int nTriggersToWait = 1;
		public float StarLifetime = 3f;
		public float CharacterJuggleTime;
		public AnimationClip JuggleAnimation;
		public AnimationClip HitAnimation;
		public float CharacterJumpTime;
		public int numberOfJumps;
		private float jumpTimePerPole;
		public AnimationClip[] JumpAnimations;
		public GameObject[] jumpObjects;
		public AudioClip JumpSound;
		public PlayMode playMode; // which animations should be stoped when this animation is played
		[HasFloatSlider(0, 5)]
		public FsmFloat blendTime;
	
		private int jumpNumber;
		public GameObject StarPrefab;
		public Vector3 StarPositionOffset;
		
		private float triggerStartTime;
		private float timeBetweenTriggers = 1f;
		private float animationStartTime;
		private float waitTime;
		private int nextObject;
		private int currentObject;
		
		private AnimationState anim;
		/// <summary>
		/// Counts accepted hits since entry; Instance_Triggered compares it with nTriggersToWait.
		/// </summary>
		private int counter = 0;


		public override void Reset()
		{
			PandaModel = null;
			playMode = PlayMode.StopAll;
			blendTime = 0f;
			StickTrigger = null;
			nTriggersToWait = 0;
			jumpObjects = null;
			numberOfJumps = 0;
			CharacterJuggleTime = 0f;
			CharacterJumpTime = 0f;
		}
		
		public override void OnEnter () {
			StickTrigger.enabled = true;
			StickTrigger.Triggered += Instance_Triggered;
			nextObject = 0;
			currentObject = nextObject+1;
			// Splits the total jump time evenly; 3 seconds over 4 jumps gives 0.75 seconds on each
			// pole.
			jumpTimePerPole = CharacterJumpTime/numberOfJumps;
			Panda.Instance.StickLeft = true;
			counter = 0;
		}

		public override void OnUpdate()
		{
			// animationStartTime and waitTime form one timer, which Instance_Triggered also
			// rewrites after a hit.
			if (Time.time - animationStartTime > waitTime)
			{	
				
				// True once jumpNumber reaches numberOfJumps, so numberOfJumps jumps come before
				// every juggle.
				if (jumpNumber > numberOfJumps-1)
				{
					// start juggling
					StickTrigger.GetComponent<CollisionTrigger>().enabled = true;
					currentObject = nextObject;
					// Cycles through the poles; with 4 jump objects, index 3 wraps to 0.
					nextObject = nextObject < jumpObjects.Length-1 ? nextObject+1 : 0;
					
					
					DoPlayAnimation(JuggleAnimation);

					jumpNumber = 0;
					waitTime = CharacterJuggleTime;
					Panda.Instance.Blink(0.1f, CharacterJuggleTime, currentObject);
				}
				else
				{
					// Disabled during jumps, so the stick can be hit only in a juggle.
					StickTrigger.GetComponent<CollisionTrigger>().enabled = false;
					// jump between them while doing a jump animation
					List<int> possibleValues = new List<int>();
					
					for (int i = 0; i < jumpObjects.Length; i++)
					{
						// Leaves out the last pole and the next juggle pole, so there must be at
						// least three jump objects or the list is empty.
						if (i != currentObject && i != nextObject)
						{
							possibleValues.Add(i);
						}
						
					}
					currentObject = possibleValues[UnityEngine.Random.Range(0, possibleValues.Count)];
					
					DoPlayAnimation(JumpAnimations[UnityEngine.Random.Range(0, JumpAnimations.Length)]);
					jumpNumber++;
					waitTime = jumpTimePerPole;
					Panda.Instance.Blink(0.1f,jumpTimePerPole, currentObject);
				}
				AudioManager.Instance.Play(JumpSound);
				PandaModel.transform.position = jumpObjects[currentObject].transform.position;
				PandaModel.transform.LookAt(lookAtTarget.transform.position);
				animationStartTime = Time.time;
				
			}
		
		}
		
		
		
		public override void OnExit () 
		{
			StopAnimation(JuggleAnimation);
			StopAnimation(HitAnimation);
			
			if (StickTrigger != null)
			{
				StickTrigger.Triggered-=Instance_Triggered;
				counter = 0;
			}
			if (StickTrigger != null)
			{
				StickTrigger.enabled = false;
			}
			
		}
		
		private void DoPlayAnimation(AnimationClip animation)
		{
			// A zero blend time switches at once; otherwise the clip cross-fades in over blendTime
			// seconds, and playMode decides which other clips stop.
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
				PandaModel.animation.Stop(animation.name);
			}
		}
		
		private void Instance_Triggered (GameTrigger trigger, EventArgs args)
		{

			// Ignores any trigger within timeBetweenTriggers seconds of the last accepted hit.
			if (Time.time - triggerStartTime > timeBetweenTriggers)
			{
				Panda.Instance.StickHit();
				StickTrigger.GetComponent<CollisionTrigger>().enabled = false;
				counter++;
				Panda.Instance.StopBlink();
				playAudio();		
				DoPlayAnimation(HitAnimation);
				if (counter >= nTriggersToWait)
				{
					Finish();
				}	
				// With waitTime 2 and a hit at time 10 on a 0.5 second clip, animationStartTime
				// becomes 8.5, so OnUpdate moves on after time 10.5, when the hit clip ends.
				animationStartTime = Time.time - waitTime + HitAnimation.length; // so the juggle time is still respected
				triggerStartTime = Time.time;
			}
		}
		
		//SOUND CODE
		public AudioClip[] Sound;
		public SoundPlayMode playmode = SoundPlayMode.Random;
		private int soundIndex = 0;
		
		public void playAudio(){
			incrementIndex();
			// An empty Sound array gives index 0, which fails this check, so nothing plays.
			if(soundIndex >= 0 && soundIndex < Sound.Length){AudioManager.Instance.Play(Sound[soundIndex]);}
		}
		
		/// <summary>
		/// Random picks any index; Sequential steps before playing, so with 3 clips and index 0 the
		/// order is 1, 2, 0. Other modes keep the index.
		/// </summary>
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
