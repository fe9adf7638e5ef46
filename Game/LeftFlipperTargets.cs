/*
 * Runs a challenge in which every Target and AnimatedTarget in the scene must be hit, each time
 * from a flipper other than the right one. StartChallenge gathers both kinds into one list and
 * subscribes to each. Every hit then either fails the challenge or counts toward the list's size.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LeftFlipperTargets : Challenge {

	private List<object> Triggers;
	private int targetCount;

		
	/// <summary>
	/// Registers hit-events on all targets in the level.
	/// </summary>
	public override void StartChallenge ()
	{

		this.Triggers = new List<object>();
		object[] triggers = FindObjectsOfType(typeof(Target));
		object[] animatedTargets = FindObjectsOfType(typeof(AnimatedTarget));
		this.targetCount = 0;
		this.Triggers.AddRange(triggers);
		this.Triggers.AddRange(animatedTargets);
		// The foreach casts each object to GameTrigger, so both found types must derive from it.
		foreach (GameTrigger t in this.Triggers) {
			t.Triggered += this.OnTargetHit;
		}
		this.SetChallengeText(this.Formatted_Briefing);
		base.StartChallenge ();
	}

	private void OnTargetHit(GameTrigger trigger, EventArgs args){
		if(GameManager.Instance.LastContactedFlipper.Direction == FlipperDirection.Right){
			// Challenge failed!
			this.challengeFailed = true;
			this.SetChallengeText(this.Formatted_Failed_sentence);
		}else{
			// count target
			this.targetCount++;
			// check, if the ball has hit all targets
			if(this.targetCount >= this.Triggers.Count){
				this.challengeCompleted = true;
				this.SetChallengeText(this.Formatted_Completed_Sentence);
			}
		}
	}
}
