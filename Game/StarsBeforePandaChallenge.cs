using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// All stage 1 stars must be gone before the panda's lives drop below 7, and all stage 2 stars
/// before they drop below 4.
/// </summary>
public class StarsBeforePandaChallenge : Challenge {

	private int starsPickedUp;

	List<Star> stage1Stars = new List<Star>();
	List<Star> stage2Stars = new List<Star>();

	/// <summary>
	/// Registers with all stars tagged as "Stage1 Star" and "Stage2 Star" of the current level.
	/// </summary>
	public override void StartChallenge ()
	{
		this.starsPickedUp = 0;
		GameObject[] starObjects = GameObject.FindGameObjectsWithTag("Stage1 Star");
		stage1Stars.Clear();
		for (int i = 0; i < starObjects.Length; i++) {
			stage1Stars.Add(starObjects[i].GetComponent<Star>());
			// Index i matches the list position because the list was cleared just before.
			stage1Stars[i].Triggered += this.onStarCollected;
		}
		starObjects = GameObject.FindGameObjectsWithTag("Stage2 Star");
		stage2Stars.Clear();
		for (int i = 0; i < starObjects.Length; i++) {
			stage2Stars.Add(starObjects[i].GetComponent<Star>());
			stage2Stars[i].Triggered += this.onStarCollected;
		}
		base.StartChallenge ();
	}


	/// <summary>
	/// Called, when one of the stars was hit.
	/// </summary>
	/// <param name="trigger">Trigger.</param>
	/// <param name="args">Arguments.</param>
	private void onStarCollected(GameTrigger trigger, EventArgs args){
		// Triggers that are not a Star are ignored.
		Star star = trigger as Star;
		if (!this.challengeFailed && star) {
			if(stage1Stars.Contains(star)){
				// stage 1 star -> remove
				stage1Stars.Remove(star);
				if(stage1Stars.Count == 0 && stage2Stars.Count == 0){
					// challenge completed
					this.SetChallengeText(this.Formatted_Completed_Sentence);
					this.challengeCompleted = true;
				}else{
				// Formatted_Update_Sentence is formatted a second time with the stage 1 count.
				this.SetChallengeText(string.Format(this.Formatted_Update_Sentence,(stage1Stars.Count - this.starsPickedUp)));
				}
			}else if(stage2Stars.Contains(star)){
				// stage 2 star -> remove
				stage2Stars.Remove(star);
				// Completion needs both the stage 1 and stage 2 stars cleared. The lives limits are
				// enforced through the lives check in UpdateChallenge.
				if(stage2Stars.Count == 0 && stage1Stars.Count == 0){
					// challenge completed
					this.SetChallengeText(this.Formatted_Completed_Sentence);
					this.challengeCompleted = true;
				}else{
					// Update designer text
					this.SetChallengeText(string.Format(this.Formatted_Update_Sentence,(stage2Stars.Count - (this.starsPickedUp - stage1Stars.Count))));
				}
			}
		}
	}

	/// <summary>
	/// The challenge is failed, if we have to many lives left and therefore have reached the
	/// second or third stage where the stage 1 and stage 2 Stars are off its goal
	/// </summary>
	public override void UpdateChallenge()
	{
		if (!this.challengeFailed) {
			// The thresholds 7 and 4 lives mark the panda's stage changes.
			if(Panda.Instance.LivesLeft < 7 && stage1Stars.Count > 0){ // panda in stage 2
				// stage 1 star left
				this.challengeFailed = true;
				this.SetChallengeText(Formatted_Failed_sentence);
			}else if(Panda.Instance.LivesLeft < 4 && stage2Stars.Count > 0){ // panda in stage 3
				// Atage 2 star left
				this.challengeFailed = true;
				this.SetChallengeText(Formatted_Failed_sentence);
			}
		}
		base.UpdateChallenge ();
	}

}
