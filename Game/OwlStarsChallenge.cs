using UnityEngine;
using Application = UnityEngine.Application;

/// <summary>
/// Only guards with Stars loot count. A timeout of any of their loot stars fails the challenge.
/// </summary>
public class OwlStarsChallenge : Challenge {

	private float numberOfStars;
	private float starsPickedUp;
	/// <summary>
	/// We observe all Owls for loot stars and check, if we got them all
	/// </summary>
    public override void StartChallenge()
    {
		this.numberOfStars = 0;
		this.starsPickedUp = 0;
		UnityEngine.Object[] guards = GameObject.FindObjectsOfType(typeof(Guard));

		// check every guard
		foreach (UnityEngine.Object o in guards) {
			Guard guard = (Guard)o;
			// every owl
			if(guard.LootType == LootType.Stars){
				// Check how many stars there are
				this.numberOfStars += guard.MaxLoot;
				// observe all stars
				guard.LootStarCollected += this.onLootStarCollected;
				guard.LootStarTimeOut +=this.OnLootStarTimeOut;
			}
		}

		base.StartChallenge();
    }

	/// <summary>
	/// Called, when a loot star was picked up. Checks, if we completed the challenge.
	/// </summary>
	/// <param name="star">Star.</param>
	private void onLootStarCollected(LootStar star){
		// Counted even after failure or completion.
		this.starsPickedUp++;
		if (this.challengeFailed) {
			return;
		}
		if (this.starsPickedUp >= this.numberOfStars) {
			this.challengeCompleted = true;
			this.SetChallengeText(this.Formatted_Completed_Sentence);
		} else {
			this.SetChallengeText(this.Formatted_Update_Sentence);
		}

	}

	private void OnLootStarTimeOut()
	{
		this.challengeFailed = true;
		this.SetChallengeText(this.Formatted_Failed_sentence);
	}

	/// <summary>
	/// Formats the amount of stars to go.
	/// </summary>
	/// <value>The formatted update_ sentence.</value>
	public override string Formatted_Update_Sentence
	{
		get {
			// The difference is formatted as a float value.
			return string.Format(base.Formatted_Update_Sentence, (this.numberOfStars - this.starsPickedUp));
		}
	}
}
