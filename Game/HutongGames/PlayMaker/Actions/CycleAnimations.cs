/*
 * Cycles through a list of clips on a GameObject's legacy Animation component, moving to the next
 * name each time duration seconds pass. It finishes only once every other action in the active
 * state has finished. Each switch either plays the clip directly or cross-fades it when blendTime
 * is non-zero. On exit the clip last started is stopped.
 */
using UnityEngine;
using HutongGames.PlayMaker;


namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Animation)]
	[Tooltip("Plays the animations in turn. It finishes when all other actions on the same state are finished, so USE A SECOND ACTION! :D")]
	public class CycleAnimations : FsmStateAction
	{
		[RequiredField]
		public GameObject gameObject;
		public FsmFloat duration;
		[UIHint(UIHint.Animation)]
		public FsmString[] animations;
		public PlayMode playMode;
		[HasFloatSlider(0f, 5f)]
		public FsmFloat blendTime;
		
		/// <summary>
		/// Time of the last switch. It starts at zero, so on a first entry the first clip plays as
		/// soon as Time.time exceeds duration.
		/// </summary>
		float startTime;
		AnimationState anim;
		
		/// <summary>
		/// Index of the next clip to play. With three names it plays 0, 1, 2 and then wraps back to
		/// 0.
		/// </summary>
		int i;
		public override void Reset()
		{
			gameObject = null;
			duration = 0f;
			animations = null;
			playMode = UnityEngine.PlayMode.StopAll;
			blendTime = 0f;
		}

		public override void OnUpdate()
		{
			if (Time.time - startTime > duration.Value)
			{
				DoPlayAnimation(animations[i]);
				if (i >= animations.Length - 1)
				{
					i = 0;
				}
				else
				{
					i++;
				}

				startTime = Time.time;
			}


			// With no other actions on the state this stays true, and the action finishes on its
			// first update.
			bool allOtherActionsOnStateAreFinished = true;
			for (int j = 0; j < Fsm.ActiveState.Actions.Length; j++)
			{
				if (Fsm.ActiveState.Actions[j].Finished == false && Fsm.ActiveState.Actions[j] != this)
				{
					allOtherActionsOnStateAreFinished = false;
					break;
				}
			}

			if (allOtherActionsOnStateAreFinished)
			{
				Finish();
			}
		}
		
		public override void OnExit()
		{
			// The index was already advanced past the name playing, so the one before it is stopped.
			StopAnimation(animations[(i + animations.Length - 1) % animations.Length]);
		}
		
		void DoPlayAnimation(FsmString animation)
		{
			// A missing object or an empty name ends the whole action rather than skipping to the
			// next clip.
			if (gameObject == null || string.IsNullOrEmpty(animation.Value))
			{
				Finish();
				return;
			}

			if (string.IsNullOrEmpty(animation.Value))
			{
				LogWarning("Missing animName!");
				Finish();
				return;
			}
			
			if (gameObject.animation == null)
			{
				LogWarning("Missing animation component!");
				Finish();
				return;
			}
			
			anim = gameObject.animation[animation.Value];
			if (anim == null)
			{
				LogWarning("Missing animation: " + animation.Value);
				Finish();
				return;
			}
			
			// blend related
			var blendTimeValue = blendTime.Value;
			// A zero blend time starts the clip at once; any other value cross-fades over that
			// many seconds.
			if (blendTimeValue == 0f)
			{
				gameObject.animation.Play(animation.Value,playMode);
			}
			else
			{
				gameObject.animation.CrossFade (animation.Value,blendTimeValue,playMode);
			}
		}

		void StopAnimation(FsmString animation)
		{
			if (gameObject != null && gameObject.animation != null)
			{
				gameObject.animation.Stop(animation.Value);
			}
		}
	}
}
