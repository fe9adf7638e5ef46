// Stand-in for Steamworks.NET's handle, result and enum types (see README): CSteamID,
// SteamAPICall_t, SteamLeaderboard_t, SteamLeaderboardEntries_t, the leaderboard result structs
// and the leaderboard enums, with the members the game reads.
namespace Steamworks
{
	public struct CSteamID
	{
		public ulong m_SteamID;

		public CSteamID(ulong steamID)
		{
			m_SteamID = steamID;
		}

		public override bool Equals(object other)
		{
			return other is CSteamID && ((CSteamID)other).m_SteamID == m_SteamID;
		}

		public override int GetHashCode()
		{
			return m_SteamID.GetHashCode();
		}

		public override string ToString()
		{
			return m_SteamID.ToString();
		}
	}

	/// <summary>The handle of an asynchronous call; its result reaches a CallResult on SteamAPI.RunCallbacks().</summary>
	public struct SteamAPICall_t
	{
		public static readonly SteamAPICall_t Invalid = new SteamAPICall_t(0);

		public ulong m_SteamAPICall;

		public SteamAPICall_t(ulong value)
		{
			m_SteamAPICall = value;
		}

		public static bool operator ==(SteamAPICall_t a, SteamAPICall_t b)
		{
			return a.m_SteamAPICall == b.m_SteamAPICall;
		}

		public static bool operator !=(SteamAPICall_t a, SteamAPICall_t b)
		{
			return a.m_SteamAPICall != b.m_SteamAPICall;
		}

		public override bool Equals(object other)
		{
			return other is SteamAPICall_t && ((SteamAPICall_t)other).m_SteamAPICall == m_SteamAPICall;
		}

		public override int GetHashCode()
		{
			return m_SteamAPICall.GetHashCode();
		}
	}

	public struct SteamLeaderboard_t
	{
		public ulong m_SteamLeaderboard;

		public SteamLeaderboard_t(ulong value)
		{
			m_SteamLeaderboard = value;
		}
	}

	public struct SteamLeaderboardEntries_t
	{
		public ulong m_SteamLeaderboardEntries;

		public SteamLeaderboardEntries_t(ulong value)
		{
			m_SteamLeaderboardEntries = value;
		}
	}

	public struct LeaderboardFindResult_t
	{
		public SteamLeaderboard_t m_hSteamLeaderboard;
		public byte m_bLeaderboardFound;
	}

	/// <summary>
	/// Empty here; Steamworks.NET fills it with success, board, score and the new and previous
	/// ranks.
	/// </summary>
	public struct LeaderboardScoreUploaded_t
	{
	}

	public struct LeaderboardScoresDownloaded_t
	{
		public SteamLeaderboardEntries_t m_hSteamLeaderboardEntries;
		public int m_cEntryCount;
	}

	public struct LeaderboardEntry_t
	{
		public CSteamID m_steamIDUser;
		public int m_nGlobalRank;
		public int m_nScore;
	}

	/// <summary>
	/// Only KeepBest, valued 0 here; Steam numbers it 1, after None.
	/// </summary>
	public enum ELeaderboardUploadScoreMethod
	{
		k_ELeaderboardUploadScoreMethodKeepBest
	}

	public enum ELeaderboardDataRequest
	{
		k_ELeaderboardDataRequestGlobal,
		/// <summary>
		/// Friends is 1 here; Steam gives it 2, after GlobalAroundUser.
		/// </summary>
		k_ELeaderboardDataRequestFriends
	}
}
