using UnityEngine;

namespace Arena.Leaderboards
{
	/// <summary>
	/// The results of one leaderboard request, by the request's hash. For a while after they
	/// arrive, the same request is answered from here instead of asking the service again.
	/// </summary>
	public class ScoreBatch
	{
		/// <summary>
		/// Seconds for which stored results answer the same request.
		/// </summary>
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

		/// <summary>
		/// The results; setting them starts the batch's lifetime.
		/// </summary>
		public ScoreHolder[] ScoreHolders
		{
			get { return scoreHolders; }
			set
			{
				scoreHolders = value;
				storedTime = Time.realtimeSinceStartup;
			}
		}

		/// <summary>
		/// True while the batch holds results younger than its lifetime.
		/// </summary>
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
