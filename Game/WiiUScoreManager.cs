using UnityEngine;

/// <summary>
/// Makes inetractions with the scoring system.
/// </summary>
public class WiiUScoreManager {

	/// <summary>
	/// Determines if the global score is uploaded.
	/// </summary>
	/// <returns><c>true</c> if the global score is uploaded; otherwise, <c>false</c>.</returns>
	public static bool IsGlobalScoreUploaded()
	{
		return SingletonMonoBehaviour<ProgressionManager>.Instance.GlobalScoreUploaded;
	}
	
	/// <summary>
	/// Gets the global score.
	/// </summary>
	/// <returns>The global score.</returns>
	public static uint GetGlobalScore()
	{
		// The cast to uint turns a negative score into a very large value.
		return (uint)SingletonMonoBehaviour<ProgressionManager>.Instance.GlobalScore;
	}
	
	/// <summary>
	/// Gets the score of a level, given the complete number of the level to look at.
	/// </summary>
	/// <returns>The score of the level.</returns>
	/// <param name="level">The level ID/number.</param>
	public static uint GetScore(int level)
	{
		// Level numbers index the saved score array directly; an out-of-range category throws.
		Highscore[] allScores = SingletonMonoBehaviour<ProgressionManager>.Instance.LoadScores();
		return (uint)allScores[level].Score;
	}
	
	/// <summary>
	/// Determines if the score corresponding to a level was already uploaded
	/// </summary>
	/// <returns><c>true</c> if the score is uploaded; otherwise, <c>false</c>.</returns>
	/// <param name="level">The level to check.</param>
	public static bool IsScoreUploaded(int level)
	{
		Highscore[] allScores = SingletonMonoBehaviour<ProgressionManager>.Instance.LoadScores();
		return allScores[level].Uploaded;
	}
}
