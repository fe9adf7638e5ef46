using UnityEngine;
using System;

/// <summary>
/// Challenge to hit x targets with a maximum of n shots.
/// </summary>
public class OnTargetChallenge : FlipperChallenge {

	/// <summary>
	/// Maximum amount of shots
	/// </summary>
	public int targetAmount;

	/// <summary>
	/// Counts flipper uses. targetAmount holds the shot limit.
	/// </summary>
	private int timesFlippered;

	private int targets;

	private int targetsHit;

	/// <summary>
	/// Start the challenge and register for hit events
	/// </summary>
	public override void StartChallenge ()
	{

		this.timesFlippered = 0;
		this.targetsHit = 0;
		this.targets = 0;

		foreach (ChallengeTarget target in FindObjectsOfType(typeof(ChallengeTarget))) {
			target.Triggered += this.OnTargetHit;
			this.targets++;
		}

		// disregard the flipper target:
		this.targets--;

		base.StartChallenge();
	}
	
	/// <summary>
	/// Called, when a flipper was used and observes the shooting progress
	/// </summary>
	/// <param name="flipper">Flipper.</param>
	public override void OnFlipperUsed (Flipper flipper)
	{
		if (!this.challengeFailed && !this.challengeCompleted) {
			this.timesFlippered++;
			// Using exactly targetAmount shots is allowed; with 10 allowed, the 11th shot fails.
			if (this.timesFlippered > this.targetAmount) {
				this.SetChallengeText(this.Formatted_Failed_sentence);
				this.challengeFailed = true;
			} else {
				this.SetChallengeText(this.Formatted_Update_Sentence);
			}
		}
		// Base runs on every flipper use, whatever the state.
		base.OnFlipperUsed (flipper);
	}

	private void OnTargetHit(GameTrigger trigger, EventArgs args){
		if (!this.challengeCompleted && !this.challengeFailed) {
			this.targetsHit ++;
			if(this.targetsHit >= this.targets){
				// We hit all targets
				this.challengeCompleted = true;
				this.SetChallengeText(this.Formatted_Completed_Sentence);
			}
		}
	}

	/// <summary>
	/// Format in the total amount of shots allowed.
	/// </summary>
	/// <value>The formatted description.</value>
	public override string Formatted_Description
	{
		get {
			return string.Format(base.Formatted_Description, this.targetAmount);
		}
	}

	/// <summary>
	/// Reformat  in the remaining amount of shots.
	/// </summary>
	/// <value>The formatted update_ sentence.</value>
	public override string Formatted_Update_Sentence
	{
		get {
			// Shows shots left: 10 allowed and 3 used shows 7.
			return string.Format(base.Formatted_Update_Sentence, (this.targetAmount - this.timesFlippered));
		}
	}
}
