using System;

namespace Arena.Leaderboards
{
	[Serializable]
	public class GetScoreParameters
	{
		public LeaderboardType leaderboardType = LeaderboardType.PaladinArena;
		public UserScopeConflicted userScope = UserScopeConflicted.Global;
		public TimeScope timeScope = TimeScope.AllTime;
		public string leaderboardId = string.Empty;
		public int maxSearchResults = 10;
		public bool bLoadExtraData = false;
		public int maxExtraDataResults = 10;

		/// <summary>
		/// Equal for requests that ask for the same thing, so their results can be shared.
		/// </summary>
		public string GetHash()
		{
			return string.Format("{0}|{1}|{2}|{3}|{4}|{5}|{6}",
				(int)leaderboardType, (int)userScope, (int)timeScope, leaderboardId,
				maxSearchResults, bLoadExtraData, maxExtraDataResults);
		}
	}
}
