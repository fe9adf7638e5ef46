/*
 * Stores the posted score in DummyLeaderboardService.STORED_USER, where later dummy get requests
 * include it, and reports success at once.
 */
using Arena.Services;
using FB.MiniJSON;

namespace Arena.Leaderboards
{
	public class DummyLeaderboardPostRequest : LeaderboardPostRequest
	{
		public DummyLeaderboardPostRequest(){}

		public override void DoRequest (IService service)
		{
			DummyLeaderboardService.STORED_USER = new ScoreHolder("DummyUser", leaderboardID, score, false);
			this.FinishRequestSuccesfull();
		}
	}
}
