/*
 * Produces leaderboard results without a backend: random scores for made-up users or for the
 * player's Facebook friends, plus the last score posted through DummyLeaderboardPostRequest.
 * DoRequest picks the path by user scope. Each path fills scoreBatch.ScoreHolders, sorts it and
 * reports through FinishRequest.
 */
using System;
using System.Collections.Generic;
using Arena.Services;
using FB.MiniJSON;
using UnityEngine;


namespace Arena.Leaderboards
{
	public class DummyLeaderboardGetRequest : LeaderboardGetRequest
	{
		FacebookService facebookService;

		public DummyLeaderboardGetRequest(
			int requestId, 
			ScoreBatch batch,
			GetScoreParameters param, 
			Action<int, ScoreHolder[], string> callback) :
			base (requestId, batch, param, callback){}

		public override void DoRequest(IService service)
		{
			// The friend path calls RequestFriendsList on this field, so it relies on the service
			// passed in being a FacebookService.
			facebookService = service as FacebookService;

			// Seeding from the request hash makes the same request produce the same fake scores
			// each time it is made.
			UnityEngine.Random.seed = scoreBatch.RequestHash.GetHashCode();

			if (param.userScope == UserScopeConflicted.Friends)
				GenerateFakeFriendRequestData();
			else
				GenerateFakeRequestData();
		}

		private void GenerateFakeRequestData()
		{
			List<ScoreHolder> holders = new List<ScoreHolder>();
			for (int i = 0; i < param.maxSearchResults; i++)
			{
				// Scores are drawn between the worst and best possible scores divided by 100000.
				// With larger-is-better order that runs from int.MinValue/100000 = -21474 to
				// int.MaxValue/100000 = 21474.
				ScoreHolder sc = new ScoreHolder(("Test User " + i), ("Test User " + i), string.Empty, param.leaderboardId, UnityEngine.Random.Range(Leaderboard.WorstPossibleScore()/100000, Leaderboard.GetBestPossibleScore()/100000), false);
				holders.Add(sc);
			}

			// Adds the score saved by the dummy post request, so a posted score shows up among the
			// results.
			if (DummyLeaderboardService.STORED_USER != null)
				holders.Add(DummyLeaderboardService.STORED_USER);

			holders.Sort();

			scoreBatch.ScoreHolders = holders.ToArray();

			this.FinishRequest();
		}

		private void GenerateFakeFriendRequestData()
		{
			facebookService.RequestFriendsList(
				delegate(bool succes, List<FacebookUser> users)
				{
					if (!succes)
					{
						this.FinishRequest("Could Not Retrieve Friends");
					}
					else
					{
						List<ScoreHolder> holders = new List<ScoreHolder>();
						for (int i = 0; i < users.Count; i++)
						{
								ScoreHolder sc = new ScoreHolder(users[i].ID, users[i].Name, users[i].IconUrl, param.leaderboardId, UnityEngine.Random.Range(Leaderboard.WorstPossibleScore() / 100000, Leaderboard.GetBestPossibleScore() / 100000), true);
								holders.Add(sc);
						}
				
						if (DummyLeaderboardService.STORED_USER != null)
							holders.Add(DummyLeaderboardService.STORED_USER);

						holders.Sort();
				
						scoreBatch.ScoreHolders = holders.ToArray();
				
						this.FinishRequest();
					}
				});
		}

	}
}
