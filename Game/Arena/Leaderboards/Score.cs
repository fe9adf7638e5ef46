/*
 * An immutable pair of a leaderboard id and an integer score, set once in the constructor and only
 * read afterwards.
 */
namespace Arena.Leaderboards
{
	public class Score
	{
		private string leaderboardId;
		private int numaricScore;

		public Score(string leaderboardId, int numaricScore)
		{
			this.leaderboardId = leaderboardId;
			this.numaricScore = numaricScore;
		}

		public string LeaderboardID
		{
			get { return leaderboardId; }
		}

		public int NumaricScore
		{
			get { return numaricScore; }
		}
	}
}
