using System;
using System.Collections.Generic;

namespace Arena.Leaderboards
{
	/// <summary>
	/// One row of a leaderboard: the user, their picture, their score on the board and any extra
	/// data stored with it. Sorting puts the best score first, by the Leaderboard's score order.
	/// </summary>
	public class ScoreHolder : IComparable<ScoreHolder>
	{
		private string userId;
		private string userName;
		private string iconUrl;
		private bool isFriend;
		private Score score;
		private Dictionary<string, object> extraData = new Dictionary<string, object>();

		public ScoreHolder(string userId, string userName, string iconUrl, string leaderboardId, int score, bool isFriend)
		{
			this.userId = userId;
			this.userName = userName;
			this.iconUrl = iconUrl;
			this.score = new Score(leaderboardId, score);
			this.isFriend = isFriend;
		}

		/// <summary>
		/// A row without an account: the name is also its id, and it has no picture.
		/// </summary>
		public ScoreHolder(string userName, string leaderboardId, int score, bool isFriend) :
			this(userName, userName, string.Empty, leaderboardId, score, isFriend){}

		public string UserID
		{
			get { return userId; }
		}

		public string UserName
		{
			get { return userName; }
		}

		public string IconUrl
		{
			get { return iconUrl; }
		}

		public bool IsFriend
		{
			get { return isFriend; }
		}

		/// <summary>
		/// True for the row of the player on this device.
		/// </summary>
		public bool IsUser { get; set; }

		public Score Score
		{
			get { return score; }
		}

		/// <summary>
		/// The extra properties stored with the score, by name.
		/// </summary>
		public Dictionary<string, object> ExtraData
		{
			get { return extraData; }
		}

		public void AddExtraData(string key, object value)
		{
			extraData[key] = value;
		}

		/// <summary>
		/// The better score sorts first; equal scores keep no particular order.
		/// </summary>
		public int CompareTo(ScoreHolder other)
		{
			if (other == null)
				return -1;
			if (Leaderboard.ShouldReplaceScore(other.score.NumaricScore, score.NumaricScore))
				return -1;
			if (Leaderboard.ShouldReplaceScore(score.NumaricScore, other.score.NumaricScore))
				return 1;
			return 0;
		}
	}
}
