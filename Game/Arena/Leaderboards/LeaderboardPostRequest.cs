/*
 * Base class for one score post, set up in order: SetRequiredVariables, then SetExtraProperties,
 * then DoRequest. A subclass then reports through FinishRequestSuccesfull or
 * FinishRequestUnSuccesfull into the stored callback.
 */
using System;
using System.Collections.Generic;
using Arena.Services;

namespace Arena.Leaderboards
{
	public abstract class LeaderboardPostRequest
	{
		int requestID;
		protected string leaderboardID;
        protected int score;
		
		Action<int, bool, string> callback;
		protected Dictionary<string,object> extraProperties;

		public LeaderboardPostRequest SetRequiredVariables(
			int requestID,
			
			int score,
            string leaderboardID, 
			Action<int, bool, string> callback)
		{
			this.requestID = requestID;
			this.leaderboardID = leaderboardID;
			this.score = score;
            this.callback = callback;
			// This resets extraProperties to an empty dictionary, so SetExtraProperties must come
			// after this call or its properties are lost. The empty default lets subclasses read
			// Count without a null check.
			this.extraProperties = new Dictionary<string, object>();

			return this;
		}

		public LeaderboardPostRequest SetExtraProperties(Dictionary<string, object> properties)
		{
			if (properties != null)
				extraProperties = properties;

			return this;
		}

		public abstract void DoRequest(IService service);

		protected void FinishRequestSuccesfull()
		{
			FinishRequest(true, null);
		}
		
		protected void FinishRequestUnSuccesfull(string message)
		{
			FinishRequest(false, message);
		}
		

		protected virtual void FinishRequest(bool succes, string message)
		{
			callback(requestID, succes, message);
		}
	}

}
