/*
 * Posts a score to PlayerIO BigDB by loading or creating the user's object in the leaderboard
 * table, and saves it only when the new score beats the stored one. When extra properties are
 * given, a second object keyed by user ID plus PlayerioDBExtraPropertiesKey is loaded too, and
 * both are saved in one SaveChanges call. scoreObject carries the first object across that
 * asynchronous step.
 */
using System;
using System.Linq;
using Arena.Services;
using PlayerIOClient;
using UnityEngine;

namespace Arena.Leaderboards
{
	public class PlayerIOLeaderboardPostRequest : LeaderboardPostRequest
	{
		PlayerIOService ioService;
		DatabaseObject scoreObject;
		
		public PlayerIOLeaderboardPostRequest()
		{}

		public override void DoRequest(IService service)
		{
			ioService = service as PlayerIOService;
			
			ioService.Client.BigDB.LoadOrCreate(
				leaderboardID, 
				ioService.User.ID, 
				LoadOrCreateCallback, 
				FailedCallback);
		}
		
		public void LoadOrCreateCallback(DatabaseObject resultObject)
		{
			// A new object has no score field, so it starts at the worst possible score and any
			// posted score replaces it. For example, with larger-is-better order, int.MinValue
			// loses to 50.
			int originalScore = Leaderboard.WorstPossibleScore();			
			if (resultObject.Contains(Leaderboard.PlayerioDBIdentifierScore))
			{
			    originalScore = resultObject.GetInt(Leaderboard.PlayerioDBIdentifierScore);
			}

		    if (Leaderboard.ShouldReplaceScore(originalScore, score))
			{
				resultObject.Set(Leaderboard.PlayerioDBIdentifierScore, score);
				resultObject.Set(Leaderboard.PlayerioDBIdentifierDate, DateTime.Now);
				resultObject.Set(Leaderboard.PlayerioDBIdentifierUsername, ioService.User.Name);
												
				if (extraProperties.Count > 0)
				{
					scoreObject = resultObject;
					StoreExtraProperties();
					return;
				}
				
				ioService.Client.BigDB.SaveChanges(
					false,
					false,
					new DatabaseObject[]{resultObject},
					SuccesCallback,
					FailedCallback);
			}				
			else
			{
				// A score that does not beat the stored one still counts as success, and its extra
				// properties are not saved.
				FinishRequestSuccesfull();
			}
		}
		
		private void StoreExtraProperties()
		{
			ioService.Client.BigDB.LoadOrCreate(
				leaderboardID, 
				ioService.User.ID + Leaderboard.PlayerioDBExtraPropertiesKey, 
				ExtraDataCallback, 
				FailedCallback);
		}
		
		private void ExtraDataCallback(DatabaseObject resultObject)
		{
			AddExtraPropertiesToDatabaseObject(resultObject);
			
			ioService.Client.BigDB.SaveChanges(
				false,
				false,
				new DatabaseObject[]{scoreObject, resultObject},
				SuccesCallback,
				FailedCallback);	
			
			// Cleared only after the save is issued, since the array passed to SaveChanges already
			// holds the object.
			scoreObject = null;
		}
		
		private void AddExtraPropertiesToDatabaseObject(DatabaseObject dbObject)
		{
			// Each value is stored through the Set overload for its runtime type. Null and any
			// unlisted type fall through to the string cast, which throws InvalidCastException for
			// non-strings.
			foreach(var pair in extraProperties)
			{
				if (pair.Value is int)
					dbObject.Set(pair.Key, (int)pair.Value);
				else if (pair.Value is uint)
					dbObject.Set(pair.Key, (uint)pair.Value);
				else if (pair.Value is long)
					dbObject.Set(pair.Key, (long)pair.Value);
				else if (pair.Value is double)
					dbObject.Set(pair.Key, (double)pair.Value);
				else if (pair.Value is float)
					dbObject.Set(pair.Key, (float)pair.Value);
				else if (pair.Value is byte[])
					dbObject.Set(pair.Key, (byte[])pair.Value);
				else if (pair.Value is DateTime)
					dbObject.Set(pair.Key, (DateTime)pair.Value);
				else if (pair.Value is bool)
					dbObject.Set(pair.Key, (bool)pair.Value);
				else if (pair.Value is DatabaseArray)
					dbObject.Set(pair.Key, (DatabaseArray)pair.Value);
				else if (pair.Value is DatabaseObject)
					dbObject.Set(pair.Key, (DatabaseObject)pair.Value);
				else
					dbObject.Set(pair.Key, (string)pair.Value);
			}
		}

		public void SuccesCallback()
		{
			FinishRequestSuccesfull();
		}
		
		public void FailedCallback(PlayerIOError error)
		{
			FinishRequestUnSuccesfull(error.Message);
		}
	}
}
