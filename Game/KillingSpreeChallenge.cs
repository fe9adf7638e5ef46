using System;
using UnityEngine;

/// <summary>
/// Fails when more than MaxTimeBetweenKills seconds of play time pass without a guard being
/// defeated. Completes once the defeat count reaches the number of guards found at start.
/// </summary>
public class KillingSpreeChallenge : Challenge {

	private int numberOfGuards;
	private int guardsDefeated;
	private float timeOfLastKill;
	public float MaxTimeBetweenKills = 18f;

	/// <summary>
	/// We register for all killings when the challenge is started.
	/// </summary>
    public override void StartChallenge()
    {

		UnityEngine.Object[] guards = FindObjectsOfType(typeof(Guard));
		Guard[] triggers = new Guard[guards.Length];
		// reset class variables
		this.timeOfLastKill = 0f;
		this.numberOfGuards = guards.Length;
		this.guardsDefeated = 0;
		for (int i = 0; i < guards.Length; i++) {
			// watch all triggers
			triggers[i] = (Guard)guards[i];
			triggers[i].Triggered += this.onGuardDefeated;
		}
		base.StartChallenge();
    }

	private void onGuardDefeated(GameTrigger trigger, EventArgs args){
		// are we triggered by one of the guards?
		if(!this.challengeFailed){
			// Each Triggered event counts once, so a guard that fires twice counts twice.
			this.guardsDefeated++;
			// rember the time for the timeout check
			this.timeOfLastKill = PointsManager.Instance.PlayTime;
			// check for completion
			if(this.guardsDefeated >= this.numberOfGuards){
				// has every guard been engaged?
				this.challengeCompleted = true;
				this.SetChallengeText(this.Formatted_Completed_Sentence);
			}else{
				this.SetChallengeText(this.Formatted_Update_Sentence);
			}
		}
	}

	public override void UpdateChallenge ()
	{
		// No timeout check runs while the timer is paused, and nothing changes once failed.
		if(PointsManager.Instance && !PointsManager.Instance.IsTimerPaused && !this.challengeFailed && !this.challengeCompleted){
			// check the timeout
			if((PointsManager.Instance.PlayTime - this.timeOfLastKill) > this.MaxTimeBetweenKills){
				// the time is out!
				this.challengeFailed = true;
				Debug.Log("fail");
				this.SetChallengeText(this.Formatted_Failed_sentence);
			}else if(this.MaxTimeBetweenKills - (PointsManager.Instance.PlayTime - this.timeOfLastKill) < 5){
				this.SetChallengeText(this.Formatted_Update_Sentence);
			}else if((this.MaxTimeBetweenKills - (int)(PointsManager.Instance.PlayTime - this.timeOfLastKill)) % 10 == 0){
				// the challenge is still valid, update it to show the remaining time.
				// Do it every 10 seconds
				this.SetChallengeText(this.Formatted_Update_Sentence);
			}
		}
	}

	/// <summary>
	/// We format in the max. number of minutes between kills
	/// </summary>
	/// <value>The formatted briefing.</value>
	public override string Formatted_Briefing {
		get {
			// Format it with the max. remaining time
			return string.Format(base.Formatted_Briefing,this.MaxTimeBetweenKills);
		}
	}
	/// <summary>
	/// We format in the max. number of minutes between kills
	/// </summary>
	/// <value>The formatted description.</value>
	public override string Formatted_Description {
		get {
			// Format it with the max. remaining time
			return string.Format(base.Formatted_Description,this.MaxTimeBetweenKills);
		}
	}
	/// <summary>
	/// Reverence the time passed since the last kill for the remaining time
	/// </summary>
	/// <value>The formatted update_ sentence.</value>
	public override string Formatted_Update_Sentence
	{
		get {
			// Format it with the time passed since the last kill
			return string.Format(base.Formatted_Update_Sentence,this.MaxTimeBetweenKills - (int)(PointsManager.Instance.PlayTime - this.timeOfLastKill));
		}
	}

}
