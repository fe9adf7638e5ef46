using UnityEngine;

public class LevelCompleteChallenge : Challenge {
	/// <summary>
	/// Nothing to do here, the challenge is completed when the level is completed
	/// </summary>
    public override void StartChallenge()
    {
		base.StartChallenge();
		// Completed from the start; nothing here can fail it.
		this.challengeCompleted = true;
    }
}
