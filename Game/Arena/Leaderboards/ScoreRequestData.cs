using System.Collections.Generic;

namespace Arena.Leaderboards
{
	/// <summary>
	/// A score post kept for sending later: the board, the score and the extra data.
	/// </summary>
	public class ScoreRequestData
	{
		private LeaderboardType type;
		private string leaderboardId;
		private int score;
		private Dictionary<string, object> extraData;

		public ScoreRequestData(LeaderboardType type, string leaderboardId, int score, Dictionary<string, object> extraData)
		{
			this.type = type;
			this.leaderboardId = leaderboardId;
			this.score = score;
			this.extraData = extraData;
		}

		public LeaderboardType Type
		{
			get { return type; }
		}

		public string LeaderboardID
		{
			get { return leaderboardId; }
		}

		public int Score
		{
			get { return score; }
		}

		/// <summary>
		/// The extra data to store with the score, or null.
		/// </summary>
		public Dictionary<string, object> ExtraData
		{
			get { return extraData; }
		}
	}
}
