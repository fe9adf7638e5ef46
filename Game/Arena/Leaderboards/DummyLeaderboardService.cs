using System;
using Arena.Services;

namespace Arena.Leaderboards
{
	/// <summary>
	/// The leaderboard service for LeaderboardType.Dummy: made-up boards for testing without a
	/// server. Its service is the FacebookService, whose friends fill the friends boards.
	/// </summary>
	public class DummyLeaderboardService : LeaderboardService
	{
		/// <summary>
		/// The last score posted to a Dummy board; it is shown among the made-up rows.
		/// </summary>
		public static ScoreHolder STORED_USER;

		public DummyLeaderboardService(IService service, LeaderboardType type) :
			base(service, type){}

		public override bool IsService(LeaderboardType type){ return type == LeaderboardType.Dummy; }
		protected override LeaderboardGetRequest CreateGetRequest(int requestId, ScoreBatch batch, GetScoreParameters param, Action<int, ScoreHolder[], string> callback) {return new DummyLeaderboardGetRequest(requestId, batch, param, callback); }
		protected override LeaderboardPostRequest CreatePostRequest() {return new DummyLeaderboardPostRequest(); }
	}
}
