/*
 * Snapshot of leaderboard rows for one ranking mode and category, with the time it was taken.
 */
using Arena.Leaderboards;
using System;

public struct CachedRanking
{
    public DateTime lastUpdated;
    public WUNA_Ranking.RANKING_MODE mode;
    public string category;
    public LeaderboardInfo[] data;
}
