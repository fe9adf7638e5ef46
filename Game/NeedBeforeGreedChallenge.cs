using System;
using UnityEngine;

public class NeedBeforeGreedChallenge : Challenge {

	/// <summary>
	/// We grab a reference of the lootbox in the scene and register with its collision event
	/// </summary>
    public override void StartChallenge()
    {

		// Only the first lootbox found is watched.
		Lootbox lootbox = FindObjectOfType(typeof(Lootbox)) as Lootbox;
		lootbox.Triggered += this.OnLootboxHit;
		base.StartChallenge();
		// Starts completed. Hitting the lootbox is the only way to fail.
		this.challengeCompleted = true;
		
    }

	/// <summary>
	/// Called, when the ball hit the lootbox, so the player is too greedy.
	/// </summary>
	/// <param name="trigger">Trigger.</param>
	/// <param name="args">Arguments.</param>
	private void OnLootboxHit(GameTrigger trigger, EventArgs args){
		this.challengeFailed = true;
		this.SetChallengeText(this.Formatted_Failed_sentence);
	}

}
