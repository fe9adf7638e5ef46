using System;
using UnityEngine;

/// <summary>
/// Completes when slalom passes equal the number of tagged slalom triggers. Touching any secret
/// star first fails it.
/// </summary>
public class SlalomChallenge : Challenge {

	private int numberOfSlaloms;
	private int numberOfSlalomsDone;

	/// <summary>
	/// Registers for the slalom passes through of the ball and for all collision with
	/// secret stars that are hidden in the slaloms.
	/// </summary>
    public override void StartChallenge()
    {
		GameObject[] stars = GameObject.FindGameObjectsWithTag("Secret Star");
		foreach (GameObject star in stars) {
			// Every object tagged "Secret Star" is expected to carry a Star component.
			Star s = star.GetComponent<Star>();
			s.Triggered += this.onStarPickedUp;
		}
		GameObject[] slaloms = GameObject.FindGameObjectsWithTag("Slalom Trigger");
		foreach (GameObject slalom in slaloms) {
			PassTroughTrigger trigger = slalom.GetComponent<PassTroughTrigger>();
			trigger.Triggered += this.onSlalomTargetTriggered;
		}
		// Repeated passes through the same slalom each count.
		this.numberOfSlaloms = slaloms.Length;
		this.numberOfSlalomsDone = 0;

		base.StartChallenge();
    }

	/// <summary>
	/// Called, when a Star hidden in a Slalom was hit -> Challenge failed
	/// </summary>
	/// <param name="trigger">Trigger.</param>
	/// <param name="args">Arguments.</param>
	private void onStarPickedUp(GameTrigger trigger, EventArgs args){
		if(!this.challengeFailed){
			this.challengeFailed = true;
			this.SetChallengeText(this.Formatted_Failed_sentence);
		}
	}

	/// <summary>
	/// Called, when a slalom was triggered by the ball. Challenge completed, when all
	/// slaloms were triggered.
	/// </summary>
	/// <param name="trigger">Trigger.</param>
	/// <param name="args">Arguments.</param>
	private void onSlalomTargetTriggered(GameTrigger trigger, EventArgs args){

		if(!this.challengeFailed){
			this.numberOfSlalomsDone++;
			if(this.numberOfSlalomsDone == this.numberOfSlaloms){
				this.challengeCompleted = true;
				this.SetChallengeText(this.Formatted_Completed_Sentence);
			}else{
				this.SetChallengeText(this.Formatted_Update_Sentence);
			}
		}
	}

	public override string Formatted_Update_Sentence
	{
		get {
			// Shows slaloms left: 5 triggers and 2 passes show 3.
			return string.Format(base.Formatted_Update_Sentence,(this.numberOfSlaloms - this.numberOfSlalomsDone));
		}
	}

}
