/*
 * Checks that the ranking cache keys stored rankings by both category and mode, using a fresh
 * category each run.
 */
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The Wii U part that runs anywhere: the ranking cache, on real time.
	/// </summary>
	public class WiiUTests
	{
		[Fact]
		public void TheCacheServesAStoredRankingOnlyForItsCategoryAndMode()
		{
			LeaderboardInfo[] rows = { new LeaderboardInfo { name = "Momo", score = 1200, ranking = 1 } };
			// A unique category keeps entries left in the static cache by other tests from
			// matching.
			string category = System.Guid.NewGuid().ToString("N");
			RankingCache.StoreRanking(category, WUNA_Ranking.RANKING_MODE.MODE_RANGE, rows);

			Assert.False(RankingCache.RankingNeedsUpdate(category, WUNA_Ranking.RANKING_MODE.MODE_RANGE));
			Assert.Same(rows, RankingCache.getStoredRanking(category, WUNA_Ranking.RANKING_MODE.MODE_RANGE).data);
			Assert.True(RankingCache.RankingNeedsUpdate(category, WUNA_Ranking.RANKING_MODE.MODE_FRIEND_RANGE));
			// An unknown category still returns an object, only with null data.
			Assert.Null(RankingCache.getStoredRanking(category + "other", WUNA_Ranking.RANKING_MODE.MODE_RANGE).data);
		}
	}
}
