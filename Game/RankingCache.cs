using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Stores the Rankings from the RankingManager classes in order to
/// avoid doing too many calls to the wiiu servers.
/// </summary>
public class RankingCache
{
    /// <summary>
    /// the time (in minutes) a set of rankings is stored. After this time the rankings will be refreshes from the wiiu server.
    /// </summary>
    private static int storedRankingTime = 5;

    /// <summary>
    /// A dictionary of dictionaries.
    /// the first dictionary keeps a dictionary for each level.
    /// the second dictionary stores a cached ranking spectating the ranking modes
    /// </summary>
    private static Dictionary<string, Dictionary<WUNA_Ranking.RANKING_MODE, CachedRanking>> storedRankings;

    /// <summary>
    /// Initializes the dictionary.
    /// </summary>
    private static void init()
    {
        // Lazy creation lets the static methods work without any setup call.
        if (storedRankings == null)
        {
            storedRankings = new Dictionary<string, Dictionary<WUNA_Ranking.RANKING_MODE, CachedRanking>>();
        }
    }

    /// <summary>
    /// Stores a cached ranking on the cache so that it doesn't have to be loaded from servers...
    /// </summary>
    /// <param name="category">The category to store</param>
    /// <param name="mode">The type of ranking to store</param>
    /// <param name="data">The data list to store</param>
    public static void StoreRanking(string category, WUNA_Ranking.RANKING_MODE mode, LeaderboardInfo[] data)
    {
        init();
        // A new entry replaces any earlier one for the same category and mode, and the timestamp
        // restarts.
        CachedRanking ranking = new CachedRanking();
        ranking.lastUpdated = DateTime.UtcNow;
        ranking.mode = mode;
        ranking.category = category;
        ranking.data = data;
        if (!storedRankings.ContainsKey(category))
        {
            storedRankings.Add(category, new Dictionary<WUNA_Ranking.RANKING_MODE, CachedRanking>());
        }
        if (!storedRankings[category].ContainsKey(mode))
        {
            storedRankings[category].Add(mode, ranking);
        }
        else
        {
            storedRankings[category][mode] = ranking;
        }
    }

    /// <summary>
    /// Gets the cached ranking of a level and ranking mode
    /// </summary>
    /// <param name="category">The level of the ranking to load</param>
    /// <param name="mode">The mode of the ranking to load</param>
    /// <returns>The cached ranking if any, otherwise returns an empty cached ranking</returns>
    public static CachedRanking getStoredRanking(string category, WUNA_Ranking.RANKING_MODE mode)
    {
        init();
        if (!storedRankings.ContainsKey(category))
        {
            // An empty entry has null data and a default timestamp; callers should check
            // RankingNeedsUpdate before trusting it.
            return new CachedRanking();
        }
        if (!storedRankings[category].ContainsKey(mode))
        {
            return new CachedRanking();
        }
        return storedRankings[category][mode];
    }

    /// <summary>
    /// Returns the last time a ranking was stored or a time in the past if there is none...
    /// </summary>
    /// <param name="category">The level of the ranking</param>
    /// <param name="mode">The type of ranking</param>
    /// <returns>The last time a ranking was stored or a time in the past if none existed</returns>
    private static DateTime LastStoredRanking(string category, WUNA_Ranking.RANKING_MODE mode)
    {
        init();
        // One minute past the expiry, so a missing entry always counts as stale: with 5 minutes
        // this is 6 minutes ago.
        DateTime past = DateTime.UtcNow.AddMinutes((-1 * (storedRankingTime + 1)));
        if (storedRankings.ContainsKey(category) && storedRankings[category].ContainsKey(mode))
        {
            return storedRankings[category][mode].lastUpdated;
        }

        return past;
    }

    /// <summary>
    /// Checks if a ranking needs to be updated, or refresh from the server.
    /// </summary>
    /// <param name="category">The level of the ranking to update</param>
    /// <param name="mode">The type of ranking to update</param>
    /// <returns>True if it needs to be updated, false otherwise.</returns>
    public static bool RankingNeedsUpdate(string category, WUNA_Ranking.RANKING_MODE mode)
    {
        init();
        DateTime lastupdate = LastStoredRanking(category, mode);
        
        // Strictly greater: an entry exactly 5 minutes old is still served from the cache.
        return DateTime.UtcNow.Subtract(lastupdate).TotalMinutes > storedRankingTime;
    }
}
