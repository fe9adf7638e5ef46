// Stand-in for Steamworks.NET's SteamUserStats (see README): the local user's stats and
// achievements, and leaderboards ranked by score (highest first), all kept in steam.txt beside the
// PlayerPrefs file. Leaderboard calls finish at once; their results reach CallResults on
// SteamAPI.RunCallbacks().
using System.Collections.Generic;

namespace Steamworks
{
	public static class SteamUserStats
	{
		private static ulong lastEntries;
		private static readonly Dictionary<ulong, LeaderboardEntry_t[]> downloads = new Dictionary<ulong, LeaderboardEntry_t[]>();

		public static bool RequestCurrentStats()
		{
			// Returns at once with the stats loaded; Steam only starts a request whose answer
			// arrives as a UserStatsReceived_t callback.
			SteamStore.Load();
			return true;
		}

		/// <summary>A stat never set reads 0.</summary>
		public static bool GetStat(string pchName, out int pData)
		{
			pData = 0;
			if (string.IsNullOrEmpty(pchName))
			{
				return false;
			}
			// Any non-empty name succeeds here; Steam returns false for a stat the app does not
			// define.
			SteamStore.Load().Stats.TryGetValue(pchName, out pData);
			return true;
		}

		public static bool SetStat(string pchName, int nData)
		{
			if (string.IsNullOrEmpty(pchName))
			{
				return false;
			}
			SteamStore store = SteamStore.Load();
			store.Stats[pchName] = nData;
			store.Save();
			return true;
		}

		/// <summary>Every change is stored as it is made; this only reports success.</summary>
		public static bool StoreStats()
		{
			SteamStore.Load();
			return true;
		}

		public static bool GetAchievement(string pchName, out bool pbAchieved)
		{
			pbAchieved = false;
			if (string.IsNullOrEmpty(pchName))
			{
				return false;
			}
			pbAchieved = SteamStore.Load().Achievements.Contains(pchName);
			return true;
		}

		public static bool SetAchievement(string pchName)
		{
			if (string.IsNullOrEmpty(pchName))
			{
				return false;
			}
			SteamStore store = SteamStore.Load();
			if (store.Achievements.Add(pchName))
			{
				store.Save();
			}
			return true;
		}

		/// <summary>Finds the leaderboard, creating it if it does not exist yet.</summary>
		public static SteamAPICall_t FindLeaderboard(string pchLeaderboardName)
		{
			if (string.IsNullOrEmpty(pchLeaderboardName))
			{
				return SteamAPICall_t.Invalid;
			}
			LeaderboardFindResult_t result = new LeaderboardFindResult_t();
			result.m_hSteamLeaderboard = SteamStore.Load().FindOrCreateBoard(pchLeaderboardName);
			// Always found here; Steam's FindLeaderboard sets this to 0 for a board that does not
			// exist.
			result.m_bLeaderboardFound = 1;
			return SteamAPI.Complete(result);
		}

		public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails = null, int cScoreDetailsCount = 0)
		{
			SteamStore store = SteamStore.Load();
			string board = store.BoardName(hSteamLeaderboard);
			if (board == null)
			{
				return SteamAPICall_t.Invalid;
			}
			// Score details are ignored here; Steam stores them with the entry.
			store.SetScore(board, store.LocalUser, nScore, eLeaderboardUploadScoreMethod == ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest);
			return SteamAPI.Complete(new LeaderboardScoreUploaded_t());
		}

		/// <summary>
		/// Global: the entries ranked nRangeStart to nRangeEnd (ranks count from 1). Friends: the
		/// entries of the local user and the friends; the range is not used.
		/// </summary>
		public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd)
		{
			SteamStore store = SteamStore.Load();
			string board = store.BoardName(hSteamLeaderboard);
			if (board == null)
			{
				return SteamAPICall_t.Invalid;
			}
			List<SteamStore.Entry> ranked = store.Ranked(board);
			List<LeaderboardEntry_t> found = new List<LeaderboardEntry_t>();
			for (int i = 0; i < ranked.Count; i++)
			{
				int rank = i + 1;
				bool wanted = eLeaderboardDataRequest == ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends
					? ranked[i].User == store.LocalUser || store.Friends.Contains(ranked[i].User)
					: rank >= nRangeStart && rank <= nRangeEnd;
				if (wanted)
				{
					found.Add(MakeEntry(ranked[i], rank));
				}
			}
			return Downloaded(found);
		}

		/// <summary>The entries of the given users that have one, best first.</summary>
		public static SteamAPICall_t DownloadLeaderboardEntriesForUsers(SteamLeaderboard_t hSteamLeaderboard, CSteamID[] prgUsers, int cUsers)
		{
			SteamStore store = SteamStore.Load();
			string board = store.BoardName(hSteamLeaderboard);
			if (board == null || prgUsers == null)
			{
				return SteamAPICall_t.Invalid;
			}
			HashSet<ulong> users = new HashSet<ulong>();
			for (int i = 0; i < cUsers && i < prgUsers.Length; i++)
			{
				users.Add(prgUsers[i].m_SteamID);
			}
			List<SteamStore.Entry> ranked = store.Ranked(board);
			List<LeaderboardEntry_t> found = new List<LeaderboardEntry_t>();
			for (int i = 0; i < ranked.Count; i++)
			{
				if (users.Contains(ranked[i].User))
				{
					found.Add(MakeEntry(ranked[i], i + 1));
				}
			}
			return Downloaded(found);
		}

		public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t hSteamLeaderboardEntries, int index, out LeaderboardEntry_t pLeaderboardEntry, int[] pDetails = null, int cDetailsMax = 0)
		{
			pLeaderboardEntry = new LeaderboardEntry_t();
			LeaderboardEntry_t[] entries;
			if (!downloads.TryGetValue(hSteamLeaderboardEntries.m_SteamLeaderboardEntries, out entries) || index < 0 || index >= entries.Length)
			{
				return false;
			}
			// The details array is left untouched here; Steam copies up to cDetailsMax detail
			// values into it.
			pLeaderboardEntry = entries[index];
			return true;
		}

		private static LeaderboardEntry_t MakeEntry(SteamStore.Entry entry, int rank)
		{
			LeaderboardEntry_t result = new LeaderboardEntry_t();
			result.m_steamIDUser = new CSteamID(entry.User);
			result.m_nGlobalRank = rank;
			result.m_nScore = entry.Score;
			return result;
		}

		private static SteamAPICall_t Downloaded(List<LeaderboardEntry_t> found)
		{
			lastEntries++;
			downloads[lastEntries] = found.ToArray();
			LeaderboardScoresDownloaded_t result = new LeaderboardScoresDownloaded_t();
			result.m_hSteamLeaderboardEntries = new SteamLeaderboardEntries_t(lastEntries);
			result.m_cEntryCount = found.Count;
			return SteamAPI.Complete(result);
		}
	}
}
