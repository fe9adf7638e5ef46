/// <summary>
/// One leaderboard row holding a player name, a score and a rank position.
/// </summary>
public struct LeaderboardInfo
{
    public uint score;
    public uint ranking;
    public string name;
}
