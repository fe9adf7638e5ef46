using System;

/// <summary>
/// The errors of the online layer. Each method throws; it never returns.
/// </summary>
public static class PaladinArenaExsceptions
{
	public static void NoConnectionException()
	{
		throw new InvalidOperationException("PaladinArena: no network connection");
	}

	public static void ServiceNotSupportedException(LeaderboardType type)
	{
		throw new NotSupportedException("PaladinArena: no leaderboard service for " + type);
	}
}
