/// <summary>
/// Selectable leaderboard backends; Dummy is the default zero value.
/// </summary>
public enum LeaderboardType
{
    Dummy,
    GameCenter,
    GooglePlayGame,
    PaladinArena,
}
