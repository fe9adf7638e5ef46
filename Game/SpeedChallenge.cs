using UnityEngine;

public class SpeedChallenge : Challenge {

	public int TargetTime;
	private int completionTime;
	private int currentTime;

	/// <summary>
	/// We compare the Level completion time with the Target Time of the current challenge
	/// </summary>
    public override void StartChallenge()
    {
		base.StartChallenge();
		// Starts completed and fails once the whole play seconds exceed TargetTime.
		this.challengeCompleted = true;
    }
	/// <summary>
	/// Updates and checks the timer
	/// </summary>
	public override void UpdateChallenge()
	{
		if (!this.challengeFailed) {
			// Acts only when the whole second changes, so the text updates at most once per
			// second.
			if (this.currentTime != (int)PointsManager.Instance.PlayTime){
				this.currentTime = (int)PointsManager.Instance.PlayTime;
				float remainingTime = this.TargetTime - this.currentTime;
				// check for timeouts
				if(remainingTime < 0){
					this.challengeFailed = true;
					this.SetChallengeText(this.Formatted_Failed_sentence);
				}else if(remainingTime%20 == 0f || remainingTime < 20 ){
					// update the designer text
					this.SetChallengeText(this.Formatted_Update_Sentence);
				}
			}
		}
		base.UpdateChallenge ();
	}

	/// <summary>
	/// Reformat the remaining time for this challenge.
	/// </summary>
	/// <value>The formatted update_ sentence.</value>
	public override string Formatted_Update_Sentence
	{
		get {
			return string.Format(base.Formatted_Update_Sentence,(this.TargetTime - this.currentTime));
		}
	}

	public override string Formatted_Description
	{
		get {
			return string.Format(base.Formatted_Description,this.TargetTime);
		}

	}

	public override string Formatted_Briefing
	{
		get {
			return string.Format(base.Formatted_Briefing, this.TargetTime);
		}
	}
}
