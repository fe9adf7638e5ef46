using U = UnityEngine;

public class SteamScoreManager {
	public static bool IsGlobalScoreUploaded()
	{
		return ProgressionManager.Instance.GlobalScoreUploaded;
	}

	public static uint GetGlobalScore()
	{
		return (uint)ProgressionManager.Instance.GlobalScore;
	}

	public static uint GetScore(int level)
	{
		// Reloads all saved scores on every call. level is a level's LevelNumber (1 for the first),
		// so its score is at index level - 1; a number outside the levels throws.
		Highscore[] scores = ProgressionManager.Instance.LoadScores();
		return (uint)scores[level - 1].Score;
	}

	public static bool IsScoreUploaded(int level)
	{
		Highscore[] scores = ProgressionManager.Instance.LoadScores();
		return scores[level - 1].Uploaded;
	}

}
