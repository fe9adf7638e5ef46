/*
 * Reads leaderboard scores from PlayerIO BigDB. Each table is named by the leaderboard id and
 * holds one object per user, keyed by user ID. Friend scope loads the friends' objects by key.
 * Other scopes first make sure of a connection, then load a range through a score or date index.
 * Both paths build ScoreHolders, sort them and may load extra-data objects for the top entries,
 * and FinishRequest always ends the chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Arena.Services;
using FB.MiniJSON;
using PlayerIOClient;
using UnityEngine;

namespace Arena.Leaderboards
{
	public class PlayerIOLeaderboardGetRequest : LeaderboardGetRequest
	{
		PlayerIOService ioService;
		DatabaseObject[] publicRequestObjects;
		
		public PlayerIOLeaderboardGetRequest(
			int requestId, 
			ScoreBatch batch,
			GetScoreParameters param, 
			Action<int, ScoreHolder[], string> callback) :
			base (requestId, batch, param, callback){}
		
		public override void DoRequest(IService service)
		{
			ioService = service as PlayerIOService;
			if (param.userScope == UserScopeConflicted.Friends)
				ioService.GetIDsForFriendRequest(
					delegate(string[] ids)
					{								
						// An empty or missing friend list ends the request without a database
						// call.
						if (ids != null && ids.Length > 0)
							ioService.Client.BigDB.LoadKeys(param.leaderboardId, ids, FriendRequestCallback);
						else
							FinishRequest("No Friends Found");
					});			
			
			else if (ioService.isConnected())
				PublicRequest();
			else
				ioService.PublicConnect(ServiceConnected);
		}
		
		private void FriendRequestCallback(DatabaseObject[] resultobjects)
		{
			if (resultobjects != null && resultobjects.Length > 0)
			{
				List<ScoreHolder> holders = new List<ScoreHolder>();
				for (int i = 0; i < resultobjects.Length; i++)
				{
					// Null entries are skipped, so friends with no object in the table are left
					// out.
					if (resultobjects[i] == null)
						continue;
						
					FacebookUser user = 
						ioService.GetFacebookUsers(resultobjects[i].Key);
						
					// Only keys that resolve to a known FacebookUser become entries, and the icon
					// comes from the Facebook data rather than the database.
					if (user != null)
					{	
						ScoreHolder sc = new ScoreHolder(
							user.ID, 
		                    resultobjects[i].GetString(Leaderboard.PlayerioDBIdentifierUsername),
							user.Icon,
					        param.leaderboardId,
							resultobjects[i].GetInt(Leaderboard.PlayerioDBIdentifierScore),
							true);
							
							if (user.ID == ioService.User.ID)
								sc.IsUser = true;
								
							holders.Add(sc);
					}
				}
				holders.Sort();
				scoreBatch.ScoreHolders = holders.ToArray();

				if (param.bLoadExtraData)
					LoadExtraData();
				else
					FinishRequest();
			}
			else
			{
				FinishRequest("No Objects Found");
			}
		}
			
		private void PublicRequest()
		{
			// All-time boards walk the score index from best to worst score. Other scopes walk the
			// date index from now back to the scope start, and then rely on the sort in
			// LoadRangeCallback.
			if (param.timeScope == TimeScope.AllTime)
			{
				ioService.Client.BigDB.LoadRange(
					param.leaderboardId, 
					PaladinArena.Instance.PlayerioIndexSortByScore, null, 
					Leaderboard.GetBestPossibleScore(),
					Leaderboard.WorstPossibleScore(),
					param.maxSearchResults, 
					LoadRangeCallback, 
					FailedRequest);
			}	
			else
			{

				ioService.Client.BigDB.LoadRange(
					param.leaderboardId, 
					PaladinArena.Instance.PlayerioIndexSortByDate, null, 
					DateTime.Now, 
					GetDateTimeScope(), 
					param.maxSearchResults, 
					LoadRangeCallback, 
					FailedRequest);

			}
		}
		
		private void ServiceConnected(bool succes, string message)
		{
			if (succes)
				PublicRequest();
			else
				FinishRequest(message);
		}
		
		/// <summary>
		/// Maps the time scope to the oldest date included; for example, Week gives now minus 7
		/// days. Unknown values fall to DateTime.MinValue.
		/// </summary>
		private DateTime GetDateTimeScope()
		{
			switch (param.timeScope)
			{
				default:
				case TimeScope.AllTime:	
					return DateTime.MinValue;
				case TimeScope.Week:
					return DateTime.Now.AddDays(-7);
				case TimeScope.Day:
					return DateTime.Now.AddDays(-1);
			}
		}
		
		private void FailedRequest(PlayerIOError error)
		{
			FinishRequest(error.Message);
		}
		
		private void LoadRangeCallback (DatabaseObject[] resultobjects)
		{
			// An empty array still succeeds with an empty list; only null is reported as no
			// scores.
			if (resultobjects == null)
			{
				FinishRequest("No Scores Found");
			}			
			else
			{
				List<ScoreHolder> holders = new List<ScoreHolder>();
				FacebookUser user = ioService.User;

				for (int i = 0; i < resultobjects.Length; i++)
				{
					if (resultobjects[i] == null)
						continue;

					string srt = null;
					// The icon field is optional, so a missing one leaves the entry's icon null.
					if (resultobjects[i].Contains(Leaderboard.PlayerioDBIdentifierIconUrl))
						srt = resultobjects[i].GetString(Leaderboard.PlayerioDBIdentifierIconUrl);

					ScoreHolder sc = new ScoreHolder(
						resultobjects[i].Key, 
						resultobjects[i].GetString(Leaderboard.PlayerioDBIdentifierUsername), 
						srt,
						param.leaderboardId,
						resultobjects[i].GetInt(Leaderboard.PlayerioDBIdentifierScore),
						false);

					// Set User To LocalPlayer
					if (user != null)
					if (resultobjects[i].Key == user.ID)
						sc.IsUser = true;

					holders.Add(sc);
				}
				holders.Sort();
				scoreBatch.ScoreHolders = holders.ToArray();

				// Extra data is skipped for an empty result, since there would be no keys to load.
				if (param.bLoadExtraData && holders.Count > 0)
					LoadExtraData();
				else
					FinishRequest();
			}
		}
		
		/// <summary>
		/// Extra data lives in separate objects keyed by user ID plus PlayerioDBExtraPropertiesKey.
		/// Only the first maxExtraDataResults holders after sorting get it; for example, 10 holders
		/// with a limit of 3 load 3 keys. A limit of 0 ends with the message below, though the
		/// scores are still delivered.
		/// </summary>
		private void LoadExtraData()
		{			
			int count = Mathf.Min(scoreBatch.ScoreHolders.Length, param.maxExtraDataResults);
			
			string[] keys = new string[count];
			for (int i = 0; i < count; i++)
				keys[i] = scoreBatch.ScoreHolders[i].UserID + Leaderboard.PlayerioDBExtraPropertiesKey;

			if (keys.Length > 0)
				ioService.Client.BigDB.LoadKeys(param.leaderboardId, keys, ExtraDataRequestCallback);
			else
				FinishRequest("No Extra Data To Load");
		}
		
		/// <summary>
		/// Result i is applied to ScoreHolders[i], which relies on LoadKeys returning objects in
		/// the order of the keys built in LoadExtraData. Null results are skipped.
		/// </summary>
		private void ExtraDataRequestCallback(DatabaseObject[] resultObjects)
		{
			for (int i = 0; i < resultObjects.Length; i++)
			{
				if (resultObjects[i] == null)
					continue;

				foreach (string prop in resultObjects[i].Properties)
					scoreBatch.ScoreHolders[i].AddExtraData(prop, resultObjects[i].GetValue(prop));

			}

			FinishRequest();
		}
	}
}
