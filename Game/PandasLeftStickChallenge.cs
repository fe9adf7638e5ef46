using System;
using UnityEngine;

public class PandasLeftStickChallenge : Challenge {

	private bool prefStickLeft;
	/// <summary>
	/// Find the game object for the Panda's platform and register for collisions with the ball
	/// </summary>
    public override void StartChallenge()
    {
		GameObject.FindGameObjectWithTag("Panda Stick").GetComponent<CollisionTrigger>().Triggered += this.onStickHit;
		base.StartChallenge();
		// Stays completed unless the ball hits the stick while the stick is not on the left.
		this.challengeCompleted = true;
		this.prefStickLeft = Panda.Instance.StickLeft;
    }

	/// <summary>
	/// Called, when the ball hit the Panda's platform.
	/// </summary>
	/// <param name="trigger">Trigger.</param>
	/// <param name="args">Arguments.</param>
	private void onStickHit(GameTrigger trigger, EventArgs args){
		if(!Panda.Instance.StickLeft){
			this.challengeFailed = true;
			this.SetChallengeText(this.Formatted_Failed_sentence);
		}
	}

	public override void UpdateChallenge ()
	{
		if(!this.challengeFailed){
			// check, if the panda has changed the stick side
			if(Panda.Instance.StickLeft && !this.prefStickLeft){
				this.SetChallengeText(this.Formatted_Update_Sentence);
			}
			this.prefStickLeft = Panda.Instance.StickLeft;
		}

		base.UpdateChallenge ();
	}

}
