// Part of the Steam client stand-in (see README): the account data of the Steam users met on this
// machine (persona names, each user's stats and achievements) and the leaderboards, kept in the
// file steam.txt beside the PlayerPrefs file (or at STEAM_FILE). It is read when first needed and
// again whenever the file changed (another run may have written it), and written after every
// change. Who the local user is and who their friends are comes from settings read from the
// environment, so runs as different users fill one board:
//   STEAM_USER    "<steam id>[:<persona name>]", the local user (default 76561198000000001:Player)
//   STEAM_FRIENDS the local user's friends, steam ids separated by commas
//   STEAM_OFFLINE "1": the client runs but the user is not logged on
//   STEAM_FILE    the store file, to share one board between different PlayerPrefs folders
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Steamworks
{
	internal sealed class SteamStore
	{
		public const string FileName = "steam.txt";
		public const ulong DefaultUser = 76561198000000001UL;

		internal sealed class Entry
		{
			public ulong User;
			public int Score;
		}

		private static SteamStore current;

		private readonly string path;
		private DateTime stamp;

		/// <summary>From STEAM_USER, set on every Load.</summary>
		public ulong LocalUser = DefaultUser;
		public readonly Dictionary<ulong, string> Names = new Dictionary<ulong, string>();
		/// <summary>From STEAM_FRIENDS (not kept in the file).</summary>
		public readonly HashSet<ulong> Friends = new HashSet<ulong>();
		private readonly Dictionary<ulong, Dictionary<string, int>> stats = new Dictionary<ulong, Dictionary<string, int>>();
		private readonly Dictionary<ulong, HashSet<string>> achievements = new Dictionary<ulong, HashSet<string>>();
		/// <summary>Leaderboard names; a board's handle is its index + 1.</summary>
		public readonly List<string> Boards = new List<string>();
		/// <summary>Entries per board in the order their scores were reached.</summary>
		public readonly Dictionary<string, List<Entry>> Entries = new Dictionary<string, List<Entry>>();

		private SteamStore(string path)
		{
			this.path = path;
		}

		/// <summary>The local user's stats.</summary>
		public Dictionary<string, int> Stats
		{
			get { return StatsOf(LocalUser); }
		}

		/// <summary>The local user's unlocked achievements.</summary>
		public HashSet<string> Achievements
		{
			get { return AchievementsOf(LocalUser); }
		}

		private Dictionary<string, int> StatsOf(ulong user)
		{
			Dictionary<string, int> found;
			if (!stats.TryGetValue(user, out found))
			{
				stats[user] = found = new Dictionary<string, int>();
			}
			return found;
		}

		private HashSet<string> AchievementsOf(ulong user)
		{
			HashSet<string> found;
			if (!achievements.TryGetValue(user, out found))
			{
				achievements[user] = found = new HashSet<string>();
			}
			return found;
		}

		/// <summary>False when STEAM_OFFLINE is "1".</summary>
		public static bool LoggedOn
		{
			get { return Environment.GetEnvironmentVariable("STEAM_OFFLINE") != "1"; }
		}

		public static string FilePath
		{
			get
			{
				string setting = Environment.GetEnvironmentVariable("STEAM_FILE");
				if (!string.IsNullOrEmpty(setting))
				{
					return Path.GetFullPath(setting);
				}
				string prefs = UnityEngine.PlayerPrefs.FilePath;
				string folder = string.IsNullOrEmpty(prefs) ? null : Path.GetDirectoryName(Path.GetFullPath(prefs));
				return Path.Combine(folder ?? Directory.GetCurrentDirectory(), FileName);
			}
		}

		public static SteamStore Load()
		{
			string path = FilePath;
			DateTime written = File.Exists(path) ? File.GetLastWriteTimeUtc(path) : DateTime.MinValue;
			if (current == null || current.path != path || current.stamp != written)
			{
				SteamStore read = new SteamStore(path);
				current = read;
				if (File.Exists(path))
				{
					current.Read();
				}
				current.stamp = written;
			}
			current.ApplySettings();
			return current;
		}

		/// <summary>The local user and their friends from STEAM_USER and STEAM_FRIENDS.</summary>
		private void ApplySettings()
		{
			LocalUser = DefaultUser;
			string name = null;
			string user = Environment.GetEnvironmentVariable("STEAM_USER");
			if (!string.IsNullOrEmpty(user))
			{
				string[] parts = user.Split(new[] { ':' }, 2);
				ulong id;
				if (ulong.TryParse(parts[0].Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out id))
				{
					LocalUser = id;
					name = parts.Length > 1 && parts[1].Trim().Length > 0 ? parts[1].Trim() : null;
				}
				else
				{
					UnityEngine.Debug.LogWarning("STEAM_USER \"" + user + "\" is not \"<steam id>[:<persona name>]\"; the default user is logged on");
				}
			}
			if (name != null)
			{
				Names[LocalUser] = name;
			}
			else if (!Names.ContainsKey(LocalUser))
			{
				Names[LocalUser] = "Player";
			}

			Friends.Clear();
			string friends = Environment.GetEnvironmentVariable("STEAM_FRIENDS");
			if (!string.IsNullOrEmpty(friends))
			{
				foreach (string friend in friends.Split(','))
				{
					ulong id;
					if (ulong.TryParse(friend.Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out id))
					{
						Friends.Add(id);
					}
				}
			}
		}

		public string BoardName(SteamLeaderboard_t board)
		{
			ulong index = board.m_SteamLeaderboard;
			return index >= 1 && index <= (ulong)Boards.Count ? Boards[(int)index - 1] : null;
		}

		public SteamLeaderboard_t FindOrCreateBoard(string name)
		{
			int index = Boards.IndexOf(name);
			if (index < 0)
			{
				Boards.Add(name);
				Entries[name] = new List<Entry>();
				index = Boards.Count - 1;
				Save();
			}
			return new SteamLeaderboard_t((ulong)index + 1);
		}

		/// <summary>Entries by score, best first; equal scores keep the order they were reached in.</summary>
		public List<Entry> Ranked(string board)
		{
			return Entries[board].OrderByDescending(e => e.Score).ToList();
		}

		/// <summary>Sets the user's score on the board; with keepBest a lower score leaves it as it is.</summary>
		public void SetScore(string board, ulong user, int score, bool keepBest)
		{
			List<Entry> entries = Entries[board];
			Entry entry = entries.Find(e => e.User == user);
			if (entry != null)
			{
				if (keepBest && score <= entry.Score)
				{
					return;
				}
				entries.Remove(entry);
			}
			entries.Add(new Entry { User = user, Score = score });
			Save();
		}

		public void Save()
		{
			StringBuilder text = new StringBuilder();
			foreach (KeyValuePair<ulong, string> user in Names)
			{
				text.Append("user\t").Append(user.Key).Append('\t').Append(Clean(user.Value)).Append('\n');
			}
			foreach (KeyValuePair<ulong, Dictionary<string, int>> user in stats)
			{
				foreach (KeyValuePair<string, int> stat in user.Value)
				{
					text.Append("stat\t").Append(user.Key).Append('\t').Append(stat.Value.ToString(CultureInfo.InvariantCulture)).Append('\t').Append(Clean(stat.Key)).Append('\n');
				}
			}
			foreach (KeyValuePair<ulong, HashSet<string>> user in achievements)
			{
				foreach (string achievement in user.Value)
				{
					text.Append("achievement\t").Append(user.Key).Append('\t').Append(Clean(achievement)).Append('\n');
				}
			}
			foreach (string board in Boards)
			{
				text.Append("leaderboard\t").Append(Clean(board)).Append('\n');
				foreach (Entry entry in Entries[board])
				{
					text.Append("entry\t").Append(entry.User).Append('\t').Append(entry.Score.ToString(CultureInfo.InvariantCulture)).Append('\n');
				}
			}
			string folder = Path.GetDirectoryName(path);
			if (!string.IsNullOrEmpty(folder))
			{
				Directory.CreateDirectory(folder);
			}
			File.WriteAllText(path, text.ToString());
			stamp = File.GetLastWriteTimeUtc(path);
		}

		/// <summary>
		/// Lines of tab-separated fields: "user id name", "stat user value name", "achievement user
		/// name", "leaderboard name", and "entry user score" for the "leaderboard" line above it.
		/// </summary>
		private void Read()
		{
			string board = null;
			foreach (string line in File.ReadAllLines(path))
			{
				string[] f = line.Split('\t');
				try
				{
					switch (f[0])
					{
						case "user":
							Names[ulong.Parse(f[1], CultureInfo.InvariantCulture)] = f[2];
							break;
						case "stat":
							int value = int.Parse(f[2], CultureInfo.InvariantCulture);
							StatsOf(ulong.Parse(f[1], CultureInfo.InvariantCulture))[f[3]] = value;
							break;
						case "achievement":
							string achievement = f[2];
							AchievementsOf(ulong.Parse(f[1], CultureInfo.InvariantCulture)).Add(achievement);
							break;
						case "leaderboard":
							board = f[1];
							if (!Boards.Contains(board))
							{
								Boards.Add(board);
								Entries[board] = new List<Entry>();
							}
							break;
						case "entry":
							Entries[board].Add(new Entry { User = ulong.Parse(f[1], CultureInfo.InvariantCulture), Score = int.Parse(f[2], CultureInfo.InvariantCulture) });
							break;
					}
				}
				catch (Exception e)
				{
					if (e is FormatException || e is IndexOutOfRangeException || e is OverflowException || e is ArgumentNullException)
					{
						UnityEngine.Debug.LogWarning(path + ": skipped the line \"" + line + "\"");
						continue;
					}
					throw;
				}
			}
		}

		private static string Clean(string text)
		{
			return (text ?? "").Replace('\t', ' ').Replace('\n', ' ').Replace('\r', ' ');
		}
	}
}
