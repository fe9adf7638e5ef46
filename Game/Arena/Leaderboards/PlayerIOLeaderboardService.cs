/*
 * Binds the PaladinArena leaderboard type to the PlayerIO request classes. bForceLogin is on, so
 * posts and reads that need login first prompt Authenticate instead of failing.
 */
using System;
using Arena.Services;

namespace Arena.Leaderboards
{
	public class PlayerIOLeaderboardService : LeaderboardService
	{
		public PlayerIOLeaderboardService(IService service, LeaderboardType type) : 
			base(service, type)
		{
			bForceLogin = true;
		}
		
		public override bool IsService(LeaderboardType type){ return type == LeaderboardType.PaladinArena;}
		protected override LeaderboardGetRequest CreateGetRequest(int requestId, ScoreBatch batch, GetScoreParameters param, Action<int, ScoreHolder[], string> callback) {return new PlayerIOLeaderboardGetRequest(requestId, batch, param, callback); }
		protected override LeaderboardPostRequest CreatePostRequest() {return new PlayerIOLeaderboardPostRequest(); }

	}
}
