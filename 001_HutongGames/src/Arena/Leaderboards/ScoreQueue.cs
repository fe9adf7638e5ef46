using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Arena.Leaderboards
{
	/// <summary>
	/// Score posts not sent yet: made while offline, or failed by their service. StoreQueue keeps
	/// them in PlayerPrefs and CreateScoreQueue reads them back, so they survive a restart;
	/// TryResendRequests posts them again through PaladinArena's Leaderboard. Extra data is kept
	/// when its values are strings, numbers, bools, dates or byte arrays; other values are dropped
	/// when the queue is stored.
	/// </summary>
	public class ScoreQueue
	{
		private const string PlayerprefsCountKey = "ScoreQueueCount";
		private const string PlayerprefsItemKey = "ScoreQueue{0}";
		/// <summary>
		/// The request id of the resent posts.
		/// </summary>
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

		/// <summary>
		/// Writes the queue to PlayerPrefs and saves them.
		/// </summary>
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
		/// type|board|score, then key|tag|value per extra value; every text part is escaped, so
		/// none contains '|'.
		/// </summary>
		private static string Encode(ScoreRequestData data)
		{
			List<string> parts = new List<string>();
			parts.Add(((int)data.Type).ToString(CultureInfo.InvariantCulture));
			parts.Add(Uri.EscapeDataString(data.LeaderboardID ?? string.Empty));
			parts.Add(data.Score.ToString(CultureInfo.InvariantCulture));

			if (data.ExtraData != null)
			{
				foreach (KeyValuePair<string, object> pair in data.ExtraData)
				{
					string tag;
					string value;
					if (!EncodeValue(pair.Value, out tag, out value))
					{
						Debug.LogWarning("ScoreQueue: extra data '" + pair.Key + "' cannot be stored and is dropped");
						continue;
					}
					parts.Add(Uri.EscapeDataString(pair.Key));
					parts.Add(tag);
					parts.Add(Uri.EscapeDataString(value));
				}
			}

			return string.Join("|", parts.ToArray());
		}

		private static bool EncodeValue(object value, out string tag, out string text)
		{
			CultureInfo c = CultureInfo.InvariantCulture;
			tag = null;
			text = null;
			if (value is string) { tag = "s"; text = (string)value; }
			else if (value is int) { tag = "i"; text = ((int)value).ToString(c); }
			else if (value is uint) { tag = "u"; text = ((uint)value).ToString(c); }
			else if (value is long) { tag = "l"; text = ((long)value).ToString(c); }
			else if (value is float) { tag = "f"; text = ((float)value).ToString("R", c); }
			else if (value is double) { tag = "d"; text = ((double)value).ToString("R", c); }
			else if (value is bool) { tag = "b"; text = (bool)value ? "1" : "0"; }
			else if (value is DateTime) { tag = "t"; text = ((DateTime)value).ToBinary().ToString(c); }
			else if (value is byte[]) { tag = "y"; text = Convert.ToBase64String((byte[])value); }
			return tag != null;
		}

		/// <summary>
		/// The post an Encode string holds, or null when the string is not one.
		/// </summary>
		private static ScoreRequestData Decode(string text)
		{
			CultureInfo c = CultureInfo.InvariantCulture;
			string[] parts = text.Split('|');
			if (parts.Length < 3 || (parts.Length - 3) % 3 != 0)
				return null;

			try
			{
				LeaderboardType type = (LeaderboardType)int.Parse(parts[0], c);
				string leaderboardId = Uri.UnescapeDataString(parts[1]);
				int score = int.Parse(parts[2], c);

				Dictionary<string, object> extraData = null;
				for (int i = 3; i < parts.Length; i += 3)
				{
					if (extraData == null)
						extraData = new Dictionary<string, object>();

					string value = Uri.UnescapeDataString(parts[i + 2]);
					object decoded;
					switch (parts[i + 1])
					{
						case "s": decoded = value; break;
						case "i": decoded = int.Parse(value, c); break;
						case "u": decoded = uint.Parse(value, c); break;
						case "l": decoded = long.Parse(value, c); break;
						case "f": decoded = float.Parse(value, c); break;
						case "d": decoded = double.Parse(value, c); break;
						case "b": decoded = value == "1"; break;
						case "t": decoded = DateTime.FromBinary(long.Parse(value, c)); break;
						case "y": decoded = Convert.FromBase64String(value); break;
						default: return null;
					}
					extraData[Uri.UnescapeDataString(parts[i])] = decoded;
				}

				return new ScoreRequestData(type, leaderboardId, score, extraData);
			}
			catch (FormatException)
			{
				return null;
			}
			catch (OverflowException)
			{
				return null;
			}
		}
	}
}
