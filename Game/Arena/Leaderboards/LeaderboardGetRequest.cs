/*
 * Base class for one leaderboard read. It holds the request id, the query parameters, the target
 * batch and the caller's callback. Subclasses fill the batch in DoRequest and then call
 * FinishRequest.
 */
using System;
using Arena.Services;

namespace Arena.Leaderboards
{
	public abstract class LeaderboardGetRequest
	{
		private int requestId;
		protected GetScoreParameters param;
		protected ScoreBatch scoreBatch;
		
		private Action<int,ScoreHolder[],string> callback;

		public abstract void DoRequest(IService service);

		public LeaderboardGetRequest(
			int requestId, 
			ScoreBatch batch,
			GetScoreParameters param, 
			Action<int, ScoreHolder[], string> callback)
		{
			this.requestId = requestId;
			this.param = param;
			this.scoreBatch = batch;
			this.callback = callback;
		}
		
		protected virtual void FinishRequest()
		{
			FinishRequest(null);
		}
		
		/// <summary>
		/// The callback always gets whatever the batch currently holds, and a null message means
		/// success.
		/// </summary>
		protected virtual void FinishRequest(string message)
		{
			callback(requestId, scoreBatch.ScoreHolders, message);
		}
	}
}
