/*
 * Tests the online leaderboard and Facebook services on the simulated host. Each test boots a
 * fresh world with Boot. Scores by other players are written straight into the game server's
 * database with Seed. The local user logs in, then posts with Post and reads back with Fetch. Post
 * and Fetch issue their call and then run 0.1 s of simulated frames, because the callbacks arrive
 * only while the host runs. RunAs drives the Player's command interpreter under FB_USER and
 * FB_FRIENDS settings and returns the GUI log. Log captures console output. Boot clears the dummy
 * service's stored user, and several tests change Application.internetReachability.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Arena.Leaderboards;
using Arena.Services;
using Player;
using PlayerIOClient;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class OnlineTests
	{
		/// <summary>
		/// Serves both as the leaderboard id of every post and fetch and as the BigDB table that
		/// Seed writes into, so seeded rows turn up in fetched lists.
		/// </summary>
		private const string Board = "StartoftheJourney";

		/// <summary>
		/// Returning the prefs path lets a test boot a second time on the same file and check what
		/// survived the restart.
		/// </summary>
		private static string Boot(string prefs = null)
		{
			DummyLeaderboardService.STORED_USER = null;
			prefs = prefs ?? TestWorld.NewPrefsFile();
			Host.Boot(prefs);
			return prefs;
		}

		private static Leaderboard Scores { get { return PaladinArena.Instance.Leaderboard; } }

		private static FacebookService Facebook
		{
			get { return PaladinArena.Instance.Services.GetService(Service.Facebook) as FacebookService; }
		}

		/// <summary>
		/// Authentication completes only while frames run, so 0.1 s is run before checking. The
		/// assert stops the test at this point if the login failed.
		/// </summary>
		private static void LogInFacebook()
		{
			Facebook.Authenticate(null);
			Host.RunSeconds(0.1f);
			Assert.True(Facebook.isAuthenticated());
		}

		/// <summary>A score another player left on the game server.</summary>
		private static void Seed(string key, string name, int score)
		{
			// Seed connects as the user named by key and loads or creates the row with that key.
			// Seeding the same key twice therefore reuses one row instead of adding a second. It
			// sets score, name and date, then saves.
			PlayerIO.Connect("seed", "public", key, null, null, client =>
				client.BigDB.LoadOrCreate(Board, key, row =>
				{
					row.Set(Leaderboard.PlayerioDBIdentifierScore, score);
					row.Set(Leaderboard.PlayerioDBIdentifierUsername, name);
					row.Set(Leaderboard.PlayerioDBIdentifierDate, DateTime.Now);
					client.BigDB.SaveChanges(false, false, new[] { row }, null, null);
				}, null), null);
		}

		/// <summary>
		/// If the callback has not fired within the 0.1 s run, the result is null rows and the
		/// message "no answer". Otherwise the rows and message come from the callback.
		/// </summary>
		private static ScoreHolder[] Fetch(LeaderboardType type, UserScopeConflicted scope, out string message, int max = 10)
		{
			var param = new GetScoreParameters { leaderboardType = type, leaderboardId = Board, userScope = scope, maxSearchResults = max };
			ScoreHolder[] rows = null;
			string said = "no answer";
			Scores.GetScoreData(7, param, (id, scores, m) => { rows = scores; said = m; });
			Host.RunSeconds(0.1f);
			message = said;
			return rows;
		}

		/// <summary>
		/// The nullable flag separates "no callback yet" from "failed": the assert fails the test
		/// if no answer came, otherwise the success flag is returned. For example, a post made
		/// before logging in returns false.
		/// </summary>
		private static bool Post(int score, LeaderboardType type = LeaderboardType.PaladinArena)
		{
			bool? ok = null;
			Scores.SetLeaderboardHighScore(3, type, Board, score, (id, succes, m) => ok = succes);
			Host.RunSeconds(0.1f);
			Assert.True(ok.HasValue);
			return ok.Value;
		}

		/// <summary>
		/// A run of the Player as the Facebook user of FB_USER with the friends of FB_FRIENDS, on its
		/// own PlayerPrefs: TestGUI logged in, then the commands; what its log shows.
		/// </summary>
		private static string[] RunAs(string user, string friends, params string[] lines)
		{
			string[] log = null;
			LeaderboardsTests.WithSetting("FB_USER", user, () => LeaderboardsTests.WithSetting("FB_FRIENDS", friends, () =>
			{
				Boot();
				var commands = new Commands(new StringWriter());
				foreach (string line in new[] { "load TestGUI", "gui Login Facebook", "wait 0.1" }.Concat(lines))
					commands.Execute(line);
				// Keeps only the lines drawn after the first line ending in "] FriendRequest". If
				// no such line was drawn, the result is empty.
				log = GUI.Drawn.SkipWhile(l => !l.EndsWith("] FriendRequest")).Skip(1).ToArray();
			}));
			return log;
		}

		private static string Log(Action act)
		{
			TextWriter stdout = Console.Out;
			var log = new StringWriter();
			// Console.Out is restored in finally so that a throwing action does not leave later
			// output going into this capture.
			Console.SetOut(log);
			try { act(); }
			finally { Console.SetOut(stdout); }
			return log.ToString();
		}

		// ---- one per job ----

		[Fact]
		public void APostedScoreComesBackInTheGlobalListWithTheUserMarked()
		{
			Boot();
			Seed("someone", "Someone", 3000);
			LogInFacebook();

			Assert.True(Post(1200));
			string message;
			ScoreHolder[] rows = Fetch(LeaderboardType.PaladinArena, UserScopeConflicted.Global, out message);

			// Rows are formatted name:score:IsUser. The seeded 3000 ranks above the posted 1200,
			// and only the posted row, named "Local User", is marked as the user's.
			Assert.Equal(new[] { "Someone:3000:False", "Local User:1200:True" },
				rows.Select(r => r.UserName + ":" + r.Score.NumaricScore + ":" + r.IsUser));
		}

		[Fact]
		public void TheMenuButtonLogsInToFacebookThenTheFriendsListArrives()
		{
			Boot();
			UICamera.Click(Commands.Find("FacebookConnectButton"));
			Host.RunSeconds(0.1f);
			Assert.True(Facebook.isAuthenticated());
			Assert.Equal(1, PlayerPrefs.GetInt("DidLoginToFacebook", 0));

			List<FacebookUser> friends = null;
			LeaderboardsTests.WithSetting("FB_FRIENDS", "ann:Ann,bob", () =>
			{
				Facebook.RequestFriendsList((succes, list) => friends = list);
				Host.RunSeconds(0.1f);
			});
			Assert.Equal(new[] { "ann Ann", "bob bob" }, friends.Select(f => f.ID + " " + f.Name));
		}

		[Fact]
		public void APostWhileOfflineIsQueuedAndResentWithTheNextPost()
		{
			Boot();
			LogInFacebook();
			// With no connection, the callback fires at once, with no frames run: success is false
			// and the message says the request was stored.
			Application.internetReachability = NetworkReachability.NotReachable;
			string said = null;
			Scores.SetLeaderboardHighScore(3, LeaderboardType.PaladinArena, Board, 900, (id, ok, m) => said = ok + " " + m);
			Assert.Equal("False No Internet Connection: Request Was Stored", said);

			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			// This successful post also sends the stored 900. The user's single row then holds
			// 900, not the later 100.
			Assert.True(Post(100));

			string message;
			Assert.Equal(900, Fetch(LeaderboardType.PaladinArena, UserScopeConflicted.Global, out message).Single().Score.NumaricScore);
		}

		[Fact]
		public void SocialProviderGetScoreWalksEveryScoreLevel()
		{
			Boot();
			// Saves 100, 200, 300 and so on, in level order, so each level's expected printed line
			// is distinct.
			ScoreLevel[] levels = GameManager.Instance.ScoreLevels;
			for (int i = 0; i < levels.Length; i++)
				ProgressionManager.Instance.SaveScore(levels[i].UniqueID, 100 * (i + 1));
			GameObject pling = EngineLoop.BuildAsset(() => new GameObject("PointsPling"));

			string log = Log(() =>
			{
				// Adding the PointsManager and running one frame starts the walk over the levels.
				// The lines it prints to the console are what the assertion reads.
				new GameObject("PointsManager").AddComponent<PointsManager>().PointsPlingPrefab = pling;
				Host.Step();
			});

			// Each callback asks for the next level before it prints, so the log runs back from the last.
			Assert.Equal(levels.Select((l, i) => l.UniqueID + "   " + 100 * (i + 1)).Reverse(),
				log.Split('\n').Select(s => s.Trim()).Where(s => s.Contains("   ")));
		}

		[Fact]
		public void TestGuiLogsInUploadsAndFetchesTheListIntoItsLog()
		{
			// The typed 1200 is uploaded and then comes back as the only row of the fetched list.
			Assert.Equal(new[] { " Scores : " + Board, "   0: Local User :score 1200", "PaladinArena Score Stoed : True", "Facebook Login : True Messages: ", "Top Message" },
				RunAs(null, null, "type 1200", "gui Upload IO Score", "gui PlayerIO Data", "wait 0.1"));
		}

		[Fact]
		public void RunsAsFacebookUsersShareOneBoardAndEachFriendsReadShowsItsFriends()
		{
			// Places the shared BigDB file next to a fresh prefs file. With BIGDB_FILE set around
			// all three runs, each RunAs boots a new world that still reads the scores written by
			// earlier runs.
			string board = Path.Combine(Path.GetDirectoryName(TestWorld.NewPrefsFile()), "bigdb.txt");
			LeaderboardsTests.WithSetting("BIGDB_FILE", board, () =>
			{
				RunAs("ann:Ann", null, "type 900", "gui Upload IO Score");
				// Bob lists ann as a friend, so his friends read shows Ann's 900 above his own
				// 400. Cid lists no friends and sees only his own 100.
				Assert.Equal(new[] { " Scores : " + Board, "   0: Ann :score 900", "   1: Bob :score 400" },
					RunAs("bob:Bob", "ann", "type 400", "gui Upload IO Score", "gui FriendRequest", "gui PlayerIO Data", "wait 0.1").Take(3));
				Assert.Equal(new[] { " Scores : " + Board, "   0: Cid :score 100", "PaladinArena Score Stoed : True" },
					RunAs("cid:Cid", null, "type 100", "gui Upload IO Score", "gui FriendRequest", "gui PlayerIO Data", "wait 0.1").Take(3));
			});
		}

		[Fact]
		public void FacebookTestLogsInWhenItsSceneStarts()
		{
			Boot();
			string log = Log(() => { new Commands(new StringWriter()).Execute("load FacebookTest"); Host.RunSeconds(0.1f); });

			Assert.Contains("DidSucceed: True, Error: ", log);
		}

		// ---- the rules the jobs rest on ----

		[Fact]
		public void TheBatchAnswersAFreshIdenticalRequestAndDropsAStaleOne()
		{
			Boot();
			Seed("first", "First", 10);
			string message;
			// The first fetch is sent to the server and answers with a null message.
			Assert.Single(Fetch(LeaderboardType.PaladinArena, UserScopeConflicted.Global, out message));
			Assert.Null(message);

			// A second fetch with identical parameters inside the batch window returns the earlier
			// single row with "Request was batched", so the newly seeded score is not yet seen.
			Seed("second", "Second", 20);
			Assert.Single(Fetch(LeaderboardType.PaladinArena, UserScopeConflicted.Global, out message));
			Assert.Equal("Request was batched", message);

			// After 61 simulated seconds the batched answer is stale, the fetch goes out again,
			// and both seeded rows are returned.
			Host.RunSeconds(61f);
			Assert.Equal(2, Fetch(LeaderboardType.PaladinArena, UserScopeConflicted.Global, out message).Length);
			Assert.Null(message);
		}

		[Theory]
		[InlineData(Order.LargerThen, new[] { 300, 200, 100 })]
		[InlineData(Order.SmallerThen, new[] { 100, 200, 300 })]
		public void TheGlobalListHoldsEveryScoreBestFirstInEitherOrder(Order order, int[] expected)
		{
			Boot();
			// The seeds arrive in the order 200, 100, 300, so the expected lists can only come
			// from sorting by the chosen order.
			Scores.leaderboardScoreOrder = order;
			Seed("a", "A", 200);
			Seed("b", "B", 100);
			Seed("c", "C", 300);

			string message;
			Assert.Equal(expected, Fetch(LeaderboardType.PaladinArena, UserScopeConflicted.Global, out message).Select(r => r.Score.NumaricScore));
		}

		[Fact]
		public void AnUnsupportedLeaderboardTypeThrows()
		{
			Boot();

			// A fetch with GameCenter and a post with GooglePlayGame both throw, rather than
			// calling back.
			Assert.Throws<NotSupportedException>(() => Scores.GetScoreData(1, new GetScoreParameters { leaderboardType = LeaderboardType.GameCenter }, (id, s, m) => { }));
			Assert.Throws<NotSupportedException>(() => Scores.SetLeaderboardHighScore(1, LeaderboardType.GooglePlayGame, Board, 5, (id, s, m) => { }));
		}

		[Fact]
		public void AFetchWhileOfflineThrows()
		{
			Boot();
			Application.internetReachability = NetworkReachability.NotReachable;

			// Unlike a post, an offline fetch is not stored; it throws.
			Assert.Throws<InvalidOperationException>(() => Scores.GetScoreData(1, new GetScoreParameters(), (id, s, m) => { }));
		}

		[Fact]
		public void UnsentPostsAreKeptAtQuitAndResentAfterARestart()
		{
			string prefs = Boot();
			// No Facebook login has happened since boot, so the post fails and is stored. Quit
			// followed by one frame keeps the unsent post in the prefs file.
			Assert.False(Post(700));
			Application.Quit();
			Host.Step();

			// Booting on the same prefs path brings the stored 700 back, and the next successful
			// post resends it.
			Boot(prefs);
			LogInFacebook();
			Assert.True(Post(50));

			string message;
			Assert.Equal(700, Fetch(LeaderboardType.PaladinArena, UserScopeConflicted.Global, out message).Single().Score.NumaricScore);
		}

		[Theory]
		[InlineData(UserScopeConflicted.Global, 4)]
		[InlineData(UserScopeConflicted.Friends, 2)]
		public void TheDummyBoardMakesARowPerRequestedUserAndShowsThePostedScore(UserScopeConflicted scope, int made)
		{
			Boot();
			LogInFacebook();
			Assert.True(Post(5, LeaderboardType.Dummy));

			string message;
			ScoreHolder[] rows = null;
			// With a maximum of 4 and two friends, Global makes 4 rows and Friends makes one per
			// friend. The posted DummyUser row is then added, giving 5 or 3 rows.
			LeaderboardsTests.WithSetting("FB_FRIENDS", "ann:Ann,bob:Bob", () => rows = Fetch(LeaderboardType.Dummy, scope, out message, 4));

			Assert.Equal(made + 1, rows.Length);
			Assert.Contains(rows, r => r.UserName == "DummyUser" && r.Score.NumaricScore == 5);
			if (scope == UserScopeConflicted.Friends)
				Assert.Equal(new[] { "Ann", "Bob" }, rows.Where(r => r.IsFriend).Select(r => r.UserName).OrderBy(n => n));
		}
	}
}
