using UnityEngine;

public class PandaStarChallenge : Challenge {

	private int starsPickedUp;
	private int totalStars;
	
	/// <summary>
	/// Registers a collision events on the PandaStick to count loot stars.
	/// </summary>
	public override void StartChallenge ()
	{
		this.starsPickedUp = 0;
		// One star fewer than the panda's initial lives is expected; 10 lives means 9 stars.
		this.totalStars = Panda.Instance.initLifeCount - 1;
		PandaStick.Instance.LootStarCollected += this.OnLootStarCollected;
		PandaStick.Instance.LootStarTimeOut +=this.OnLootStarTimeOut;
		base.StartChallenge();
	}

	private void OnLootStarCollected(LootStar star){
		if (!this.challengeFailed) {
			this.starsPickedUp++;
			// Completion needs an exact match of picked-up stars and the total.
			if (this.starsPickedUp == this.totalStars) {
				this.SetChallengeText (this.Formatted_Completed_Sentence);
				this.challengeCompleted = true;
			} else {
				this.SetChallengeText (this.Formatted_Update_Sentence);
			}
		}
	}

	private void OnLootStarTimeOut()
	{
		// Any star timeout fails the challenge, even after completion.
		this.challengeFailed = true;
		this.SetChallengeText(this.Formatted_Failed_sentence);
	}

	/// <summary>
	/// Formats the remaining amount of Loot Stars
	/// </summary>
	/// <value>The formatted update_ sentence.</value>
	public override string Formatted_Update_Sentence
	{
		get {
			return string.Format(base.Formatted_Update_Sentence, (this.totalStars - this.starsPickedUp));
		}
	}

}
