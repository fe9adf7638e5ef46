/*
 * A PlayMaker state action that restricts an animation already on the target's Animation component
 * to one bone path, and optionally that path's children, then finishes at once. The work happens
 * only in OnEnter. If the object, its Animation or the named clip is missing, it does nothing.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Animation)]
	[Tooltip("Play an animation on a subset of the hierarchy. E.g., A waving animation on the upper body.")]
	public class AddMixingTransform : FsmStateAction
	{
		[RequiredField]
		[CheckForComponent(typeof(Animation))]
		[Tooltip("The GameObject playing the animation.")]
		public FsmOwnerDefault gameObject;
		
		[RequiredField]
		[Tooltip("The name of the animation to mix. NOTE: The animation should already be added to the Animation Component on the GameObject.")]
		public FsmString animationName;
		
		[RequiredField]
		[Tooltip("The mixing transform. E.g., root/upper_body/left_shoulder")]
		public FsmString transform;
		
		[Tooltip("If recursive is true all children of the mix transform will also be animated.")]
		public FsmBool recursive;
		
		public override void Reset()
		{
			gameObject = null;
			animationName = string.Empty;
			transform = string.Empty;
			// Recursive defaults to true, so children of the mix transform are animated unless it
			// is turned off.
			recursive = true;
		}
		
		public override void OnEnter()
		{
			DoAddMixingTransform();
			Finish();
		}	
		
		void DoAddMixingTransform()
		{
			GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
			if(go == null || go.animation == null)
			{
				return;
			}
			
			AnimationState state = go.animation[animationName.Value];
			if(state == null)
			{
				return;
			}
			
			// The path is searched under the owner's own transform, so
			// root/upper_body/left_shoulder is relative to go.
			Transform mix = go.transform.Find(transform.Value);
			state.AddMixingTransform(mix, recursive.Value);
		}
	}
}
