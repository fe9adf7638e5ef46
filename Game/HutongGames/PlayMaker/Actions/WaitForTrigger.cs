/*
 * Waits for a game trigger to fire numberOfTriggers times, then sends FinishEvent and finishes.
 * The trigger is enabled and subscribed at once or after timeBeforeFirstTrigger seconds, and is
 * unsubscribed and disabled on exit. startTime first times that delay and then the gap since the
 * last counted firing.
 */
using UnityEngine;
using System;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("_Lumenfield_Trigger")]
	public class WaitForTrigger : FsmStateAction
	{
		public GameTrigger gameTrigger;
		public int numberOfTriggers = 1;
		public float timeBetweenTriggers = 1f;
		public float timeBeforeFirstTrigger;

		[Tooltip("If null, it will just call Finish() on completion.")]
		public FsmEvent FinishEvent;
		
		private int counter;
		private float startTime;
		private bool triggerSet;
		
		
		public override void OnEnter()
		{
			if(timeBeforeFirstTrigger <= 0f)
				EnableTrigger();
				
			startTime = Time.time;
			counter = 0;
			
			// Zero or negative counts finish immediately without waiting for the trigger.
			if(numberOfTriggers < 1)
			{
				Fsm.Event(FinishEvent);	
				Finish();
			}	
		}
		
		public override void OnExit()
		{
			if(gameTrigger)
				gameTrigger.Triggered -= new TriggerEvent(Instance_Triggered);

			counter = 0;
			if(gameTrigger)
				gameTrigger.enabled = false;

			triggerSet = false;
		}
		
		public override void OnUpdate()
		{
			if( Time.time - startTime > timeBeforeFirstTrigger && !triggerSet )
				EnableTrigger();
		}

		
		private void EnableTrigger()
		{	
			gameTrigger.enabled = true;
			gameTrigger.Triggered += new TriggerEvent(Instance_Triggered);

			triggerSet = true;	
		}
		    
	    private void Instance_Triggered(GameTrigger trigger, EventArgs args)
	    {
	        // Firings within timeBetweenTriggers of startTime are ignored; with a gap of 1, one
	        // 0.5 seconds after the last counted firing neither counts nor moves startTime.
	        if (Time.time-startTime > timeBetweenTriggers) 
			{
				counter ++;
				
				if(counter >= numberOfTriggers)
				{
				    Fsm.Event(FinishEvent);
                    Finish();
				}

				startTime = Time.time;
			}
	    }

		
		public override void Reset()
		{
			if (gameTrigger != null)
			{
				gameTrigger.Triggered -= new TriggerEvent(Instance_Triggered);
				gameTrigger = null;
			}

			numberOfTriggers = 1;
			timeBetweenTriggers = 0;
			triggerSet = false;
			counter = 0;
			startTime = 0;
		}
	}
}
