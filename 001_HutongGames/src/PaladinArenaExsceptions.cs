using System;

/// <summary>
/// The errors of the online layer. Each method throws; it never returns.
/// </summary>
public static class PaladinArenaExsceptions
{
	/// <summary>
	/// Throws an InvalidOperationException: the request needs a network connection.
	/// </summary>
	public static void NoConnectionException()
	{
		throw new InvalidOperationException("PaladinArena: no network connection");
	}

	/// <summary>
	/// Throws a NotSupportedException: no leaderboard service handles this type.
	/// </summary>
	public static void ServiceNotSupportedException(LeaderboardType type)
	{
		throw new NotSupportedException("PaladinArena: no leaderboard service for " + type);
	}
}
