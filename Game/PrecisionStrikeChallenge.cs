using UnityEngine;
using System;

/// <summary>
/// Challenge to hit mini targets before the time is out.
/// </summary>
public class PrecisionStrikeChallenge : Challenge {

	/// <summary>
	/// Sum of mini target in this challenge
	/// </summary>
	private int totalTargets;

	/// <summary>
	/// Amount of mini targets, that were already hit
	/// </summary>
	private int targetsHit;

	/// <summary>
	/// The precision strike triggers containing mini target.
	/// </summary>
	private PrecisionStrikeTrigger[] triggers;

	/// <summary>
	/// Reset the amount of mini targets, disable the master precision strike target and register for the events
	/// of all precision strike triggers (containing smlll targets)
	/// </summary>
	public override void StartChallenge ()
	{
		this.totalTargets = 0;
		this.targetsHit = 0;
		GameObject global = GameObject.Find("PrecisionStrike");
		if (global) {
			// Inactive children are included, so triggers hidden before start are found and then
			// activated.
			this.triggers = global.GetComponentsInChildren<PrecisionStrikeTrigger>(true);
		}

		if (this.triggers != null) {
			for(int i = 0; i < this.triggers.Length; i++){
				this.triggers[i].gameObject.SetActive(true);
				this.triggers[i].OnHitTarget += this.onTargetTriggered;
				// Each child of a trigger counts as one mini target. Triggers with 3 and 4
				// children give 7.
				this.totalTargets += this.triggers[i].transform.childCount;
			}
		}
		base.StartChallenge ();
	}

	/// <summary>
	/// Called, when a small target was hit.
	/// </summary>
	/// <param name="args">Arguments.</param>
	private void onTargetTriggered(EventArgs args){
		if (!this.challengeFailed && !this.challengeCompleted) {
			
			// The origin's hit flag tells a hit from a timeout. A false flag disables all targets
			// and fails the challenge.
			if(((PrecisionStrikeTargetEventArgs)args).origin.hit){
				// Once the count reaches the total, the guard above ignores further events.
				if(++this.targetsHit == this.totalTargets){
					// All small targets were shot
					this.SetChallengeText(this.Formatted_Completed_Sentence);
					this.challengeCompleted = true;
				}else{
					// track other shots
					this.SetChallengeText(this.Formatted_Update_Sentence);
				}
			}else{
				// time is out
				this.DisableTargets();
				this.challengeFailed = true;
				this.SetChallengeText(this.Formatted_Failed_sentence);
			}
		}
	}

	/// <summary>
	/// Deactivates the triggers but leaves the event subscriptions in place.
	/// </summary>
	private void DisableTargets()
	{
		if (this.triggers != null) {
			for (int i = 0; i < this.triggers.Length; i++) {
				this.triggers [i].DisableTargets ();
				this.triggers [i].gameObject.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Format in the remaining amount of snipes.
	/// </summary>
	/// <value>The formatted update_ sentence.</value>
	public override string Formatted_Update_Sentence {
		get {
			return string.Format (base.Formatted_Update_Sentence, (this.totalTargets - this.targetsHit));
		}
	}
}
