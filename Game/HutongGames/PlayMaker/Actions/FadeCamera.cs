/*
 * Two camera-fade actions built on CameraFadeController.FadeFromTo. FadeCamera runs a fade-in,
 * waits TimeBetweenFades, starts a fade-out and finishes once the fade-out time has passed.
 * FadeCameraFromTo runs a single fade and finishes after its duration. Both time themselves with a
 * timer that OnEnter zeroes and OnUpdate advances by frame time.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("_Paladin")]
	public class FadeCamera : FsmStateAction
	{
        [RequiredField]
        public Color FadeInFrom = Color.white;

        [RequiredField]
        public Color FadeInTo = Color.white;

        [RequiredField]
        public FsmFloat FadeInDuration = 1;

        [RequiredField]
        public Color FadeOutFrom = Color.black;

        [RequiredField]
        public Color FadeOutTo = Color.black;

        [RequiredField]
        public FsmFloat FadeOutDuration = 1;

        public FsmFloat TimeBetweenFades = 1;

        /// <summary>
        /// Passed unchanged to both fades started by this action.
        /// </summary>
        public bool KeepActiveAfterFade;

        private float timer;
        private float timeToFadeOut;
        private float timeToFinish;
        /// <summary>
        /// Ensures the fade-out starts only once per entry, even though the timer stays above
        /// timeToFadeOut for many frames.
        /// </summary>
        private bool fadedOut;
        

        public FadeCamera()
		{
		}

        public override void OnEnter()
        {
            // With the defaults of 1, 1 and 1, the fade-out starts once the timer passes 2 seconds
            // and the action finishes once it passes 3.
            timeToFadeOut = FadeInDuration.Value + TimeBetweenFades.Value;
            timeToFinish = timeToFadeOut + FadeOutDuration.Value;
            timer = 0f;
            fadedOut = false;

            CameraFadeController.Instance.FadeFromTo(FadeInFrom, FadeInTo, FadeInDuration.Value, KeepActiveAfterFade);
            
            base.OnEnter();
        }
        
        public override void OnUpdate()
        {
            // timer and fadedOut are reset on entry, so re-entering the state plays the full
            // fade sequence again.
            timer += Time.deltaTime;

            // Finish does not return, so in a frame that crosses both thresholds, such as with a
            // zero fade-out duration, the fade-out below is still started.
            if(timer > timeToFinish){
                Finish();
            }

            if (timer > timeToFadeOut && !fadedOut) { 
                CameraFadeController.Instance.FadeFromTo(FadeOutFrom, FadeOutTo, FadeOutDuration.Value, KeepActiveAfterFade);
                fadedOut = true;
            }
        }

		public override void Reset()
		{

		}
	}

    [ActionCategory("_Paladin")]
    public class FadeCameraFromTo : FsmStateAction
    {
        [RequiredField]
        public Color From = Color.white;

        [RequiredField]
        public Color To = Color.white;

        [RequiredField]
        public FsmFloat Duration = 1;

        public bool KeepActiveAfterFade;

        private float timer;



        public FadeCameraFromTo()
        {
        }

        public override void OnEnter()
        {
            timer = 0f;
            CameraFadeController.Instance.FadeFromTo(From, To, Duration.Value, KeepActiveAfterFade);

            base.OnEnter();
        }

        public override void OnUpdate()
        {
            // timer is cleared on entry, so each entry waits for the full duration.
            timer += Time.deltaTime;

            if (timer > Duration.Value)
            {
                Finish();
            }
        }

        /// <summary>
        /// Restores the same values the field initializers give.
        /// </summary>
        public override void Reset()
        {
            From = Color.white;
            To = Color.white;
            Duration = 1;
        }
    }
}
