// Part of the Steam client stand-in (see README): the local user's account data, kept in the file
// steam.txt beside the PlayerPrefs file. It is read when first needed (again if
// PlayerPrefs.FilePath moves) and written after every change.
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

		internal sealed class Entry
		{
			public ulong User;
			public int Score;
		}

		private static SteamStore current;

		private readonly string path;

		public ulong LocalUser = 76561198000000001UL;
		public readonly Dictionary<ulong, string> Names = new Dictionary<ulong, string>();
		public readonly HashSet<ulong> Friends = new HashSet<ulong>();
		public readonly Dictionary<string, int> Stats = new Dictionary<string, int>();
		public readonly HashSet<string> Achievements = new HashSet<string>();
		/// <summary>Leaderboard names; a board's handle is its index + 1.</summary>
		public readonly List<string> Boards = new List<string>();
		/// <summary>Entries per board in the order their scores were reached.</summary>
		public readonly Dictionary<string, List<Entry>> Entries = new Dictionary<string, List<Entry>>();

		private SteamStore(string path)
		{
			this.path = path;
			Names[LocalUser] = "Player";
		}

		public static string FilePath
		{
			get
			{
				string prefs = UnityEngine.PlayerPrefs.FilePath;
				string folder = string.IsNullOrEmpty(prefs) ? null : Path.GetDirectoryName(Path.GetFullPath(prefs));
				return Path.Combine(folder ?? Directory.GetCurrentDirectory(), FileName);
			}
		}

		public static SteamStore Load()
		{
			string path = FilePath;
			if (current == null || current.path != path)
			{
				current = new SteamStore(path);
				if (File.Exists(path))
				{
					current.Read();
				}
			}
			return current;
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
			text.Append("me\t").Append(LocalUser).Append('\n');
			foreach (KeyValuePair<ulong, string> user in Names)
			{
				text.Append("user\t").Append(user.Key).Append('\t').Append(Friends.Contains(user.Key) ? 1 : 0).Append('\t').Append(Clean(user.Value)).Append('\n');
			}
			foreach (KeyValuePair<string, int> stat in Stats)
			{
				text.Append("stat\t").Append(stat.Value.ToString(CultureInfo.InvariantCulture)).Append('\t').Append(Clean(stat.Key)).Append('\n');
			}
			foreach (string achievement in Achievements)
			{
				text.Append("achievement\t").Append(Clean(achievement)).Append('\n');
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
		}

		/// <summary>Lines of tab-separated fields; an "entry" line belongs to the "leaderboard" line above it.</summary>
		private void Read()
		{
			string board = null;
			Names.Clear();
			foreach (string line in File.ReadAllLines(path))
			{
				string[] f = line.Split('\t');
				try
				{
					switch (f[0])
					{
						case "me":
							LocalUser = ulong.Parse(f[1], CultureInfo.InvariantCulture);
							break;
						case "user":
							ulong id = ulong.Parse(f[1], CultureInfo.InvariantCulture);
							Names[id] = f[3];
							if (f[2] == "1")
							{
								Friends.Add(id);
							}
							break;
						case "stat":
							Stats[f[2]] = int.Parse(f[1], CultureInfo.InvariantCulture);
							break;
						case "achievement":
							Achievements.Add(f[1]);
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
			if (!Names.ContainsKey(LocalUser))
			{
				Names[LocalUser] = "Player";
			}
		}

		private static string Clean(string text)
		{
			return (text ?? "").Replace('\t', ' ').Replace('\n', ' ').Replace('\r', ' ');
		}
	}
}
