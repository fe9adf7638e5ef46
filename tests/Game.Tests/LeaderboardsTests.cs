/*
 * Checks the highscores screen against Steam boards read from a steam.txt file, written by Board
 * beside the prefs file or named by STEAM_FILE. WithSetting sets STEAM_USER, STEAM_FILE,
 * STEAM_FRIENDS or STEAM_OFFLINE only while its action runs; these choose the local user, the
 * board file, the friends and the offline mode. Each test boots the host, records a level score
 * through FinishLevel, opens the screen and reads the pooled row objects through Row as "rank name
 * score".
 */
using System;
using System.IO;
using System.Linq;
using Player;
using Steamworks;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The highscores screen: the player's best uploaded to the Steam stand-in's boards, the
	/// global and friends lists shown, toggled and scrolled, as the Player runs them.
	/// </summary>
	public class LeaderboardsTests
	{
		/// <summary>
		/// One Commands instance is shared by every test; its output is discarded.
		/// </summary>
		private static readonly Commands commands = new Commands(TextWriter.Null);
		/// <summary>
		/// Me is written into the first test's board as the local player's own entry.
		/// </summary>
		private static readonly CSteamID Me = new CSteamID(76561198000000001UL);
		private static readonly CSteamID Alice = new CSteamID(76561198000000002UL);
		private static readonly CSteamID Bob = new CSteamID(76561198000000003UL);

		private static void Run(string line)
		{
			commands.Execute(line);
		}

		/// <summary>The main menu's Highscores button, and the screen's first download (3 s after it opens).</summary>
		private static void OpenHighscores()
		{
			Run("click HighscoresButton");
			// Allows one second beyond the screen's first download.
			Host.RunSeconds(4f);
		}

		private static LeaderboardPanel Panel()
		{
			return UnityEngine.Object.FindObjectOfType<LeaderboardPanel>();
		}

		private static string Row(int i)
		{
			// The index is a slot on screen, not a rank: after scrolling, slot 0 can hold rank 4.
			LeaderboardEntryManager row = Panel().m_AllScoreEntries[i].GetComponent<LeaderboardEntryManager>();
			return row.Rank.text + " " + row.UserName.text + " " + row.Score.text;
		}

		/// <summary>The score a table ends with, as PointsManager.ReportScore passes it on.</summary>
		private static void FinishLevel(LevelName level, int score)
		{
			// The score is recorded against whichever level is made current here.
			GameManager.Instance.CurrentLevel = GameManager.Instance.GetLevel(level);
			GameManager.Instance.CurrentScoreLevel.UpdateProgress(score, false);
		}

		/// <summary>The global board as other users' runs left it, in the Steam stand-in's steam.txt beside prefs.</summary>
		private static void Board(string prefs, params (CSteamID user, string name, int score)[] rows)
		{
			// Writes one "user<TAB>id<TAB>name" line per row, then a "leaderboard<TAB>GlobalScore"
			// line, then one "entry<TAB>id<TAB>score" line per row, replacing any earlier file;
			// two rows give five lines.
			string users = string.Concat(rows.Select(r => "user\t" + r.user.m_SteamID + "\t" + r.name + "\n"));
			string entries = string.Concat(rows.Select(r => "entry\t" + r.user.m_SteamID + "\t" + r.score + "\n"));
			File.WriteAllText(Path.Combine(Path.GetDirectoryName(prefs), "steam.txt"), users + "leaderboard\tGlobalScore\n" + entries);
		}

		internal static void WithSetting(string name, string value, Action run)
		{
			// The old value is put back even if run throws; an unset variable comes back as null,
			// and setting null removes it again.
			string old = Environment.GetEnvironmentVariable(name);
			Environment.SetEnvironmentVariable(name, value);
			try
			{
				run();
			}
			finally
			{
				Environment.SetEnvironmentVariable(name, old);
			}
		}

		[Fact]
		public void AFinishedLevelsScoreIsUploadedOnceAndShownWithItsRank()
		{
			string prefs = TestWorld.NewPrefsFile();
			Board(prefs, (Alice, "Alice", 50000), (Bob, "Bob", 10000));
			Host.Boot(prefs);
			FinishLevel(LevelName.Mandrake, 30000);

			OpenHighscores();

			Assert.Equal("Leaderboards", Application.loadedLevelName);
			Assert.True(ProgressionManager.Instance.GlobalScoreUploaded);
			string screen = Commands.Screen();
			Assert.Contains("Leaderboards/Title: Leaderboards: All tables", screen);
			Assert.Contains("Leaderboards/ListTitle: Global", screen);
			// 30000 falls between 50000 and 10000, so the player is ranked 2, and the unused
			// fourth slot is hidden.
			Assert.Equal("1 Alice 50000", Row(0));
			Assert.Equal("2 Player 30000", Row(1));
			Assert.Equal("3 Bob 10000", Row(2));
			Assert.False(Panel().m_AllScoreEntries[3].activeSelf);
			Assert.False(Panel().LoadingObject.activeSelf);

			// Once uploaded it is not sent again: a changed board entry stays as the board has it.
			Board(prefs, (Alice, "Alice", 50000), (Bob, "Bob", 10000), (Me, "Player", 5));
			Run("click BackButton");
			Host.RunSeconds(1f);
			Assert.Equal("Main", Application.loadedLevelName);
			OpenHighscores();
			Assert.Equal("3 Player 5", Row(2));
		}

		/// <summary>A run of the Player as the Steam user of STEAM_USER, on its own PlayerPrefs, that finishes Mandrake.</summary>
		private static void RunAs(string user, int score)
		{
			// STEAM_USER takes "id:name", as the calls below build it.
			WithSetting("STEAM_USER", user, () =>
			{
				Host.Boot(TestWorld.NewPrefsFile());
				FinishLevel(LevelName.Mandrake, score);
				OpenHighscores();
			});
		}

		[Fact]
		public void RunsAsDifferentUsersFillOneBoardAndTabSwitchesToTheFriends()
		{
			// The three runs share this one board file while each boots on its own prefs file.
			string board = Path.Combine(Path.GetDirectoryName(TestWorld.NewPrefsFile()), "steam.txt");
			WithSetting("STEAM_FILE", board, () =>
			{
				RunAs(Alice.m_SteamID + ":Alice", 50000);
				RunAs(Bob.m_SteamID + ":Bob", 40000);
				// Only the first user is a friend, so the friends list holds that user and the
				// player, and the player keeps global rank 3.
				WithSetting("STEAM_FRIENDS", Alice.m_SteamID.ToString(), () =>
				{
					Host.Boot(TestWorld.NewPrefsFile());
					FinishLevel(LevelName.Mandrake, 30000);
					OpenHighscores();
					Assert.Equal("1 Alice 50000", Row(0));
					Assert.Equal("2 Bob 40000", Row(1));
					Assert.Equal("3 Player 30000", Row(2));

					Run("key Tab");
					Host.RunSeconds(1f);

					string screen = Commands.Screen();
					Assert.Contains("Leaderboards/ListTitle: Friends", screen);
					Assert.Contains("Leaderboards/Shortcut: Global", screen);
					Assert.Equal("1 Alice 50000", Row(0));
					Assert.Equal("3 Player 30000", Row(1));
					Assert.False(Panel().m_AllScoreEntries[2].activeSelf);

					Run("key Tab");
					Host.RunSeconds(1f);
					Assert.Contains("Leaderboards/ListTitle: Global", Commands.Screen());
					Assert.Equal("2 Bob 40000", Row(1));
				});
			});
		}

		[Fact]
		public void ArrowKeysMoveTheSelectionAndScrollTheListAndBackReturnsToTheMenu()
		{
			string prefs = TestWorld.NewPrefsFile();
			// 25 users from 100000 down in steps of 1000; a bar size of 0.4 means 10 of the 25
			// rows are shown.
			Board(prefs, Enumerable.Range(0, 25).Select(i => (new CSteamID(76561198000000100UL + (ulong)i), "User" + i, 100000 - i * 1000)).ToArray());
			Host.Boot(prefs);
			OpenHighscores();
			LeaderboardPanel panel = Panel();
			Assert.Same(panel.m_AllScoreEntries[0], UICamera.selectedObject);
			Assert.Equal(0.4f, panel.m_ScrollBar.barSize, 3);

			// The selection stops at slot 9 and the list scrolls three rows, so slot 0 holds rank
			// 4 and the scroll value is 3 of the 15 possible offsets.
			for (int i = 0; i < 12; i++)
				Run("key DownArrow");

			Assert.Same(panel.m_AllScoreEntries[9], UICamera.selectedObject);
			Assert.Equal("4 User3 97000", Row(0));
			Assert.Equal("13 User12 88000", Row(9));
			Assert.Equal(3f / 15f, panel.m_ScrollBar.scrollValue, 3);

			// Nine Ups bring the selection to slot 0 and the tenth scrolls back one row, so slot 0
			// shows rank 3.
			for (int i = 0; i < 10; i++)
				Run("key UpArrow");
			Assert.Same(panel.m_AllScoreEntries[0], UICamera.selectedObject);
			Assert.Equal("3 User2 98000", Row(0));

			Run("click BackButton");
			Host.RunSeconds(1f);
			Assert.Equal("Main", Application.loadedLevelName);
		}

		[Fact]
		public void ThePlayerOutsideTheDownloadedRangeIsAppendedWithTheirRank()
		{
			string prefs = TestWorld.NewPrefsFile();
			// All 1000 scores are above 500, so the player is appended after them as entry 1001
			// with rank 1001.
			Board(prefs, Enumerable.Range(0, 1000).Select(i => (new CSteamID(76561198000001000UL + (ulong)i), "User" + i, 100000 - i)).ToArray());
			Host.Boot(prefs);
			FinishLevel(LevelName.Mandrake, 500);

			OpenHighscores();

			LeaderboardInfo[] data = Panel().Data;
			Assert.Equal(1001, data.Length);
			Assert.Equal("Player", data[1000].name);
			Assert.Equal(1001u, data[1000].ranking);
			Assert.Equal(500u, data[1000].score);
		}

		[Theory]
		[InlineData(LevelName.Superman)]
		public void TheVictoryScreensHighscoresShowTheLevelsBoard(LevelName name)
		{
			Host.Boot(TestWorld.NewPrefsFile());
			// Mandrake is recorded first so that the level under test ends as the current level.
			FinishLevel(LevelName.Mandrake, 1111);
			FinishLevel(name, 4321);
			Level level = GameManager.Instance.CurrentLevel;
			var gui = new GameObject("UI Root (Level)").AddComponent<IngameGUIControllerNgui>();
			// A disabled MonoBehaviour gets no Update calls; only OnHighscoresClicked is run.
			gui.enabled = false;

			gui.OnHighscoresClicked();
			Host.RunSeconds(5f);

			Assert.Equal("Leaderboards", Application.loadedLevelName);
			Assert.Equal(level.LevelNumber, SteamRankingManager.Category);
			Assert.Contains("Leaderboards/Title: Leaderboards: " + LocalizationEngine.GetString("Momonga", level.NameID), Commands.Screen());
			Assert.Equal("1 Player 4321", Row(0));
			Assert.True(ProgressionManager.Instance.LoadScores()[(int)name].Uploaded);
			// Category is static and would otherwise carry over into later tests.
			SteamRankingManager.Category = 0;
		}

		[Fact]
		public void NotLoggedOnShowsTheWaitMessageAndUploadsNothing()
		{
			WithSetting("STEAM_OFFLINE", "1", () =>
			{
				Host.Boot(TestWorld.NewPrefsFile());
				FinishLevel(LevelName.Mandrake, 30000);

				OpenHighscores();

				Assert.True(Panel().labelWait.activeSelf);
				Assert.False(Panel().LoadingObject.activeSelf);
				Assert.False(Panel().m_AllScoreEntries[0].activeSelf);
				Assert.Contains("List/Wait: " + LocalizationEngine.GetString("Momonga", "LEADERBOARD_WAIT"), Commands.Screen());
				Assert.False(ProgressionManager.Instance.GlobalScoreUploaded);
			});
		}

		/// <summary>
		/// With 10 visible rows, user index 9 is still on the first page, while index 10 scrolls
		/// one row so slot 0 shows rank 2; either way the user's row is selected.
		/// </summary>
		[Theory]
		[InlineData(9, 0)]
		[InlineData(10, 1)]
		public void DataPutsTheUsersRowInView(int userIdx, int firstShown)
		{
			Host.Boot(TestWorld.NewPrefsFile());
			OpenHighscores();
			LeaderboardPanel panel = Panel();
			var data = new LeaderboardInfo[20];
			for (int i = 0; i < data.Length; i++)
				data[i] = new LeaderboardInfo { name = "User" + i, ranking = (uint)(i + 1), score = (uint)(1000 - i) };

			panel.CurrentUserIdx = userIdx;
			panel.Data = data;

			Assert.Equal((firstShown + 1).ToString(), panel.m_AllScoreEntries[0].GetComponent<LeaderboardEntryManager>().Rank.text);
			Assert.Equal("User" + userIdx, UICamera.selectedObject.GetComponent<LeaderboardEntryManager>().UserName.text);
		}
	}
}
