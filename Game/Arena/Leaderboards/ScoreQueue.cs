using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Arena.Leaderboards
{
	/// <summary>
	/// Score posts not sent yet: made while offline, or failed by their service. StoreQueue keeps
	/// them in PlayerPrefs and CreateScoreQueue reads them back, so they survive a restart;
	/// TryResendRequests posts them again through PaladinArena's Leaderboard.
	/// </summary>
	public class ScoreQueue
	{
		private const string PlayerprefsCountKey = "ScoreQueueCount";
		private const string PlayerprefsItemKey = "ScoreQueue{0}";
		private const int ResendRequestID = -1;

		private List<ScoreRequestData> queue = new List<ScoreRequestData>();

		private ScoreQueue(){}

		/// <summary>
		/// A queue holding the posts stored last time.
		/// </summary>
		public static ScoreQueue CreateScoreQueue()
		{
			ScoreQueue scoreQueue = new ScoreQueue();
			int count = PlayerPrefs.GetInt(PlayerprefsCountKey, 0);
			for (int i = 0; i < count; i++)
			{
				ScoreRequestData data = Decode(PlayerPrefs.GetString(string.Format(PlayerprefsItemKey, i), string.Empty));
				if (data != null)
					scoreQueue.queue.Add(data);
			}
			return scoreQueue;
		}

		public void AddItemToQueue(ScoreRequestData data)
		{
			if (data != null)
				queue.Add(data);
		}

		/// <summary>
		/// Posts every queued score again, without resending from inside those posts. Posts for a
		/// type no leaderboard service handles stay queued; a post that fails again is queued again
		/// by the Leaderboard.
		/// </summary>
		public void TryResendRequests()
		{
			if (queue.Count == 0)
				return;

			Leaderboard leaderboard = PaladinArena.Instance.Leaderboard;
			ScoreRequestData[] waiting = queue.ToArray();
			queue.Clear();

			foreach (ScoreRequestData data in waiting)
			{
				if (leaderboard.GetLeaderboardOfType(data.Type) == null)
				{
					queue.Add(data);
					continue;
				}

				leaderboard.SetLeaderboardHighScore(ResendRequestID, data.Type, data.LeaderboardID, data.Score, data.ExtraData, false, ResendCallback);
			}
		}

		public void StoreQueue()
		{
			int oldCount = PlayerPrefs.GetInt(PlayerprefsCountKey, 0);
			for (int i = queue.Count; i < oldCount; i++)
				PlayerPrefs.DeleteKey(string.Format(PlayerprefsItemKey, i));

			for (int i = 0; i < queue.Count; i++)
				PlayerPrefs.SetString(string.Format(PlayerprefsItemKey, i), Encode(queue[i]));
			PlayerPrefs.SetInt(PlayerprefsCountKey, queue.Count);
			PlayerPrefs.Save();
		}

		private void ResendCallback(int requestID, bool succes, string message)
		{
			Debug.Log("Queued score resent: " + succes + " " + message);
			StoreQueue();
		}

		/// <summary>
		/// type|board|score, the board escaped so it holds no '|'. Extra data is not stored: no
		/// caller posts any.
		/// </summary>
		private static string Encode(ScoreRequestData data)
		{
			return ((int)data.Type).ToString(CultureInfo.InvariantCulture) + "|" + Uri.EscapeDataString(data.LeaderboardID ?? string.Empty) + "|" + data.Score.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The post an Encode string holds, or null when the string is not one.
		/// </summary>
		private static ScoreRequestData Decode(string text)
		{
			CultureInfo c = CultureInfo.InvariantCulture;
			string[] parts = text.Split('|');
			int type;
			int score;
			if (parts.Length != 3 || !int.TryParse(parts[0], NumberStyles.Integer, c, out type) || !int.TryParse(parts[2], NumberStyles.Integer, c, out score))
				return null;
			return new ScoreRequestData((LeaderboardType)type, Uri.UnescapeDataString(parts[1]), score, null);
		}
	}
}
