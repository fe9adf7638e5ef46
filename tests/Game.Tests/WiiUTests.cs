using System;
using System.Collections.Generic;
using System.Reflection;
using Player;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The Wii U parts that run anywhere: the ranking cache and the call counter, on the engine's clock.
	/// </summary>
	public class WiiUTests
	{
		private static readonly LeaderboardInfo[] Rows = { new LeaderboardInfo { name = "Momo", score = 1200, ranking = 1 } };

		/// <summary>RankingCallCounter is internal to the game and keeps its calls for the whole process.</summary>
		private static readonly Type Counter = typeof(RankingCache).Assembly.GetType("RankingCallCounter");

		private static bool CanMakeCall()
		{
			return (bool)Counter.GetMethod("CanMakeCall").Invoke(null, null);
		}

		private static void StoreCall()
		{
			Counter.GetMethod("StoreCall").Invoke(null, null);
		}

		private static string FreshCategory()
		{
			Host.Prepare(TestWorld.NewPrefsFile());
			Counter.GetField("callDates", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
			return Guid.NewGuid().ToString("N");
		}

		[Fact]
		public void TheCacheServesAStoredRankingForFiveMinutes()
		{
			string category = FreshCategory();
			RankingCache.StoreRanking(category, WUNA_Ranking.RANKING_MODE.MODE_RANGE, Rows);

			Host.RunSeconds(299f);
			Assert.False(RankingCache.RankingNeedsUpdate(category, WUNA_Ranking.RANKING_MODE.MODE_RANGE));
			Assert.Same(Rows, RankingCache.getStoredRanking(category, WUNA_Ranking.RANKING_MODE.MODE_RANGE).data);

			Host.RunSeconds(2f);
			Assert.True(RankingCache.RankingNeedsUpdate(category, WUNA_Ranking.RANKING_MODE.MODE_RANGE));
		}

		[Theory]
		[InlineData("other", WUNA_Ranking.RANKING_MODE.MODE_RANGE)]
		[InlineData(null, WUNA_Ranking.RANKING_MODE.MODE_FRIEND_RANGE)]
		public void TheCacheKeepsEachCategoryAndModeApart(string otherCategory, WUNA_Ranking.RANKING_MODE mode)
		{
			string category = FreshCategory();
			RankingCache.StoreRanking(category, WUNA_Ranking.RANKING_MODE.MODE_RANGE, Rows);

			string asked = otherCategory != null ? category + otherCategory : category;
			Assert.True(RankingCache.RankingNeedsUpdate(asked, mode));
			Assert.Null(RankingCache.getStoredRanking(asked, mode).data);
		}

		[Fact]
		public void TheCounterAllowsFifteenCallsAndThenNoneUntilTheyAreFiveMinutesOld()
		{
			FreshCategory();
			for (int i = 0; i < 15; i++)
			{
				Assert.True(CanMakeCall());
				StoreCall();
			}
			Assert.False(CanMakeCall());

			Host.RunSeconds(300.1f);
			Assert.True(CanMakeCall());
		}

		[Fact]
		public void TheCounterWindowSlidesOneCallAtATime()
		{
			FreshCategory();
			for (int i = 0; i < 15; i++)
			{
				CanMakeCall();
				StoreCall();
				Host.RunSeconds(10f);
			}
			// The first call was made 150 s ago: full until it is 5 minutes old, then one call frees.
			Host.RunSeconds(149f);
			Assert.False(CanMakeCall());
			Host.RunSeconds(2f);
			Assert.True(CanMakeCall());
			StoreCall();
			Assert.False(CanMakeCall());
		}
	}
}
