/*
 * Moves the MomoCam focus to Target over Duration seconds by starting the camera's ChangeFocus
 * coroutine. The state is held until this action's own timer passes that duration.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("_Paladin_Camera")]
	public class ChangeMomoCamFocus : FsmStateAction
	{

        [HutongGames.PlayMaker.RequiredFieldAttribute()]
		public GameObject Target;

        public FsmFloat Duration = 0f;
        private float timer;


        public ChangeMomoCamFocus()
		{
		}

        public override void OnEnter()
        {
            timer = 0f;
            // The coroutine runs on MomoCam, so it keeps going even if the state is left before
            // the timer runs out.
            MomoCam.Instance.StartCoroutine(MomoCam.Instance.ChangeFocus(Target, Duration.Value));
            base.OnEnter();
        }

        public override void OnUpdate()
        {
            timer += Time.deltaTime;
            
            // The comparison is strict, so with a Duration of 0 the action finishes on the first
            // update after entry.
            if (timer > Duration.Value)
            {
                Finish();
            }

            base.OnUpdate();
        }

		public override void Reset()
		{
            Target = null;
            Duration = 0f;
            // Reset runs in the editor, not on each entry, so OnEnter zeroes the timer on every
            // entry.
            timer = 0f;
		}
	}
}
