/*
 * Base class for a backend-specific leaderboard. It gates reads and posts on authentication, then
 * builds a request through the subclass factory methods and runs it against its IService. Reads
 * need login only for friend scope, while posts always need it. bForceLogin decides whether a
 * missing login triggers Authenticate or fails at once with a message. Failure callbacks pass a
 * null score array or false.
 */
using System;
using System.Collections.Generic;
using Arena.Services;

namespace Arena.Leaderboards
{
	public abstract class LeaderboardService  
	{
		protected IService service;
        protected LeaderboardType type;

		/// <summary>
		/// Set by subclasses. When false, unauthenticated calls are answered immediately with an
		/// error instead of prompting a login.
		/// </summary>
		protected bool bForceLogin;

		public abstract bool IsService(LeaderboardType type);
		protected abstract LeaderboardGetRequest CreateGetRequest(int requestId, ScoreBatch batch, GetScoreParameters param, Action<int, ScoreHolder[], string> callback);
		protected abstract LeaderboardPostRequest CreatePostRequest();

		public LeaderboardService(IService service, LeaderboardType type)
		{
			this.service = service;
            this.type = type;
		}
		
		public void LeaderboardGetRequest(
			int requestID,
			ScoreBatch batch, 
			GetScoreParameters param,
			Action<int,ScoreHolder[],string> callback)
		{
			if (!service.isAuthenticated() && DoesRequestRequireLogin(param.userScope))
			{
				if (bForceLogin)
					service.Authenticate(
						delegate(bool succes, string message)
						{
							// The request is created only after authentication succeeds, so it
							// runs against a logged-in service.
							if (succes)
								CreateGetRequest(requestID, batch, param, callback).DoRequest(service);
							else
								callback(requestID, null, message);
						});
				else
					callback(requestID, null, "Not logged in to the proper service!");
			}
			else
			{
				CreateGetRequest(requestID, batch, param, callback).DoRequest(service);
			}
		}
		
		
		public void LeaderboardPostRequest(
			int requestID,
            int score, 
			string leaderboardID, 
			Dictionary<string, object> extraData,
			Action<int, bool, string> callback)
		{
			// Unlike reads, every post needs authentication, whatever the scope.
			if (!service.isAuthenticated())
			{
				if (bForceLogin)
				{
					service.Authenticate(
						delegate(bool succes, string message)
						{
							if (succes)
								CreatePostRequest()
                                    .SetRequiredVariables(requestID, score, leaderboardID, callback)
									.SetExtraProperties(extraData)
									.DoRequest(service);
							else
								callback(requestID, false, message);
						});
				}
				else
				{
					callback(requestID, false, "Not logged in to the proper service!");
				}
			}
			else
			{
                CreatePostRequest()
                    .SetRequiredVariables(requestID, score, leaderboardID, callback)
					.SetExtraProperties(extraData)
					.DoRequest(service);		
			}
		}
		
		/// <summary>
		/// Answers for the Global scope, which the check below treats as not needing login.
		/// </summary>
		public bool DoesRequestRequireLogin()
		{
			return DoesRequestRequireLogin(UserScopeConflicted.Global);
		}

		public bool DoesRequestRequireLogin(UserScopeConflicted userScope)
		{
			return userScope == UserScopeConflicted.Friends;
		}

		public IService CorrespondingService()
		{
			return service;
		}
	}
}
