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
		// Reloads all saved scores on every call; level must be a valid index or this throws.
		Highscore[] s = ProgressionManager.Instance.LoadScores();
		return (uint)s[level].Score;
	}

	public static bool IsScoreUploaded(int level)
	{
		Highscore[] s = ProgressionManager.Instance.LoadScores();
		return s[level].Uploaded;
	}

}
