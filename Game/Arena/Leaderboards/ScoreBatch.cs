using UnityEngine;

namespace Arena.Leaderboards
{
	/// <summary>
	/// The results of one leaderboard request, by the request's hash. For a while after they
	/// arrive, the same request is answered from here instead of asking the service again.
	/// </summary>
	public class ScoreBatch
	{
		private const float lifetime = 60f;

		private string requestHash;
		private ScoreHolder[] scoreHolders;
		private float storedTime;

		public ScoreBatch(string hash)
		{
			requestHash = hash;
		}

		public string RequestHash
		{
			get { return requestHash; }
		}

		public ScoreHolder[] ScoreHolders
		{
			get { return scoreHolders; }
			set
			{
				scoreHolders = value;
				storedTime = Time.realtimeSinceStartup;
			}
		}

		public bool ShouldUseBatch()
		{
			return scoreHolders != null && Time.realtimeSinceStartup - storedTime < lifetime;
		}

		public bool isSameRequestHash(string hash)
		{
			return requestHash == hash;
		}
	}
}
