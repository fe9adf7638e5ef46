/*
 * Plays the bonus run end to end. StartBonusRun boots through LevelFlowTests, seeds
 * UnityEngine.Random with 1 so spawns repeat from run to run, and marks Mandrake played. It then
 * clicks Play, Bonus and an optional Start until LevelScene.BonusRunLevel is the started level.
 * Tests steer by holding arrow keys through Input, fire contacts with `touch` or
 * TableContacts.Touch, and step frames through Host. They then inspect the spawners'
 * environmentRows, ObstacleSpawner.Instance and PointsManager.Instance.
 */
using System;
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;
using BlockOccupation = EnvironmentSpawner.BlockOccupation;

namespace Game.Tests
{
	/// <summary>
	/// The bonus run started from level select's bonus button as the Player starts it: steering keys
	/// through Input, contacts through the Player's `touch`, frames on the simulated clock.
	/// </summary>
	public class BonusRunTests
	{
		/// <summary>
		/// A fresh Commands per test instance, with output discarded.
		/// </summary>
		private readonly Commands commands = new Commands(TextWriter.Null);

		/// <summary>
		/// FindObjectOfType yields the single live controller, or null once it has been destroyed,
		/// as after the crash.
		/// </summary>
		private static BonusBallController Ball
		{
			get { return (BonusBallController)UnityEngine.Object.FindObjectOfType(typeof(BonusBallController)); }
		}

		private static T Find<T>() where T : UnityEngine.Object
		{
			return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
		}

		private static void RunUntil(Func<bool> done, float maxSeconds)
		{
			// The loop allows maxSeconds / 0.02 steps, for example 250 for 5 s, and stops as soon
			// as done holds. The final assertion fails the test on a timeout.
			for (int i = 0; i < maxSeconds / 0.02f && !done(); i++)
				Host.Step();
			Assert.True(done());
		}

		/// <summary>
		/// A save that has played level 1 opens level select; its bonus button starts the run (with
		/// the next-challenge screen's start button where the level shows one).
		/// </summary>
		private static void StartBonusRun()
		{
			LevelFlowTests.Boot();
			UnityEngine.Random.seed = 1;
			ProgressionManager.Instance.SetBeenPlayed(GameManager.Instance.GetLevel(LevelName.Mandrake));
			LevelFlowTests.Click("PlayButton");
			Host.RunSeconds(1f);
			LevelFlowTests.Click("BonusButton");
			Host.RunSeconds(5f);
			// StartButton is clicked only when the next-challenge screen shows one.
			if (Commands.Find("StartButton") != null)
				LevelFlowTests.Click("StartButton");
			Host.RunSeconds(0.5f);
			Assert.True(GameManager.LevelStarted);
			Assert.Equal(LevelScene.BonusRunLevel, GameManager.Instance.CurrentLevel.UniqueID);
		}

		[Fact]
		public void TheBallSteersWithTheAxisAndItsFirstCrashCompletesTheLevelWithTheBonusPoints()
		{
			StartBonusRun();
			BonusBallController ball = Ball;
			Transform body = ball.PinballRigidBody.transform;
			// In the bonus run the plunger is inactive, the bonus points HUD is shown and the
			// lives HUD is not.
			Assert.False(Commands.Find("Plunger").activeInHierarchy);
			Assert.Contains("HUD/PandaBonusHUD/Points", Commands.Screen());
			Assert.DoesNotContain("HUD/Lives", Commands.Screen());
			float speed = ball.Speed;

			float x = body.position.x;
			Input.SetKey(KeyCode.RightArrow, true);
			Host.RunSeconds(1f);
			// One second of right arrow moves the body more than 10 units in +x.
			Assert.True(body.position.x > x + 10f);
			// Banked into the turn.
			Assert.NotEqual(0f, ball._pinballVisualsTransform.eulerAngles.z);
			Input.SetKey(KeyCode.RightArrow, false);
			x = body.position.x;
			Input.SetKey(KeyCode.LeftArrow, true);
			Host.RunSeconds(1f);
			Input.SetKey(KeyCode.LeftArrow, false);
			Assert.True(body.position.x < x - 10f);
			// Speed after the two seconds of steering is higher than at the start, so the ball
			// accelerates while running.
			Assert.True(ball.Speed > speed);

			RunUntil(() => Commands.Find("BonusStar(Clone)") != null, 5f);
			commands.Execute("touch BonusBall BonusStar(Clone)");
			// A star gives 10 in-game points.
			Assert.Equal(10, PointsManager.Instance.InGamePoints);

			RunUntil(() => Commands.Find("Wall(Clone)") != null, 5f);
			GameObject otherWall = EngineLoop.LiveObjects().Last(g => g.name == "Wall(Clone)");
			commands.Execute("touch BonusBall Wall(Clone)");
			Host.RunSeconds(0.5f);
			// The crash plays out first; a further obstacle starts no second crash.
			Assert.NotNull(TableContacts.Touch(Commands.Find("BonusBall"), otherWall));
			Assert.NotNull(Find<PlayerEnvironmentSpawner>());
			Host.RunSeconds(0.6f);

			Assert.Null(Find<PlayerEnvironmentSpawner>());
			Assert.Null(Find<BonusBallController>());
			// After the crash the spawner and ball are gone and the timer stops.
			Assert.True(PointsManager.Instance.IsTimerPaused);
			int total = PointsManager.Instance.TotalPointsBonusLevel;
			// The total is 5 points per distance unit plus the star's 10; for example, a distance
			// of 4 gives 30.
			Assert.Equal(5 * PointsManager.Instance.TraveledDistance + 10, total);
			var level = (ScoreLevel)GameManager.Instance.GetLevel(LevelScene.BonusRunLevel);
			// On a new save the first total becomes the level's highscore.
			Assert.Equal(total, level.Highscore);
			Assert.False(PandaVictoryPanelController.Instance.Hidden);
			Host.RunSeconds(3f);
			// Three seconds later the victory panel shows the same total and distance.
			Assert.Contains("VictoryPanelRiddler(Clone)/TotalScore: " + total, Commands.Screen());
			Assert.Contains("VictoryPanelRiddler(Clone)/Distance: " + PointsManager.Instance.TraveledDistance, Commands.Screen());
		}

		[Fact]
		public void RowsAreSpawnedAheadAndRemovedBehindTheBall()
		{
			StartBonusRun();
			var lane = Find<PlayerEnvironmentSpawner>();
			// The start rows are open, the boundary strips solid on both sides.
			Assert.All(lane.environmentRows.Take(lane.NumberOfStartRows), row => Assert.All(row, b => Assert.Equal(BlockOccupation.Open, b)));
			float[] cubeXs = EngineLoop.LiveObjects().Where(g => g.name == "BoundaryCube(Clone)").Select(g => g.transform.position.x).Distinct().OrderBy(v => v).ToArray();
			// Distinct x positions of the boundary cubes give two strips on each side, at ±45 and
			// ±55.
			Assert.Equal(new[] { -55f, -45f, 45f, 55f }, cubeXs);

			int rows = lane.environmentRows.Count;
			Host.RunSeconds(1f);
			// One second of running appends between 7 and 9 rows.
			Assert.InRange(lane.environmentRows.Count - rows, 7, 9);
			Assert.NotNull(Commands.Find("Cloud(Clone)"));

			RunUntil(() => Commands.Find("Wall(Clone)") != null, 5f);
			GameObject wall = Commands.Find("Wall(Clone)");
			float z = wall.transform.position.z;
			Assert.True(z <= lane.SpawnDistance);
			Host.RunSeconds(0.5f);
			// The wall spawns no farther than SpawnDistance and moves more than one unit towards
			// the ball in 0.5 s.
			Assert.True(z - wall.transform.position.z > 1f);
			RunUntil(() => wall == null, 10f);
			Assert.True(wall == null);
			// Objects behind the ball are removed, so none remains below z -22.
			Assert.All(UnityEngine.Object.FindObjectsOfType(typeof(EnvironmentObject)), o => Assert.True(((Component)o).transform.position.z >= -22f));

			// 100 units of travel make one distance unit of five bonus points.
			int distance = PointsManager.Instance.TraveledDistance;
			Assert.InRange(distance, 2, 6);
			// The HUD shows the same total as PointsManager.
			Assert.Contains("HUD/PandaBonusHUD/Points: " + PointsManager.Instance.TotalPointsBonusLevel, Commands.Screen());

			// The ground tiles come towards the ball and jump back ahead once behind it.
			Host.RunSeconds(5f);
			foreach (string tile in new[] { "Ground1", "Ground2" })
				Assert.InRange(Commands.Find(tile).transform.position.z, -200f, 600f);
		}

		[Theory]
		[InlineData(30f, true)]
		[InlineData(150f, false)]
		public void ObstaclesSpawnAheadOfMomoAndTurnOnItWithinReach(float distance, bool turns)
		{
			StartBonusRun();
			GameObject momo = GameObject.FindGameObjectWithTag("Momo");
			// The "Momo" tag sits on the ball's rigidbody object, which obstacles measure against.
			Assert.Same(Ball.PinballRigidBody.gameObject, momo);
			RunUntil(() => Find<Obstacle>() != null, 30f);
			Obstacle obstacle = Find<Obstacle>();
			Assert.InRange(obstacle.transform.position.z - momo.transform.position.z, 130f, 170f);
			// Obstacles appear 130 to 170 units ahead, with a speed of at least 5 and at most 14
			// times the current Difficulty.
			Assert.InRange(obstacle.Speed, 5f, 14f * ObstacleSpawner.Instance.Difficulty);

			obstacle.transform.position = momo.transform.position + Vector3.forward * distance;
			obstacle.transform.eulerAngles = Vector3.zero;
			Vector3 start = obstacle.transform.position;
			Host.RunSeconds(1f);
			float heading = obstacle.transform.eulerAngles.y;
			float walked = Vector3.Distance(start, obstacle.transform.position);
			// Set 30 units ahead with heading 0, the obstacle turns by at least 20 degrees either
			// way and covers more than 1.02 × Speed in one second. At 150 units it keeps heading 0
			// and covers Speed in one second.
			if (turns)
			{
				Assert.InRange(heading, 20f, 340f);
				Assert.True(walked > obstacle.Speed * 1.02f);
			}
			else
			{
				Assert.Equal(0f, heading, 3);
				Assert.Equal(obstacle.Speed, walked, 1);
			}
		}

		[Fact]
		public void PooledLootIsReusedOldestFirst()
		{
			StartBonusRun();
			GameObject first = ObstacleSpawner.Instance.SpawnLoot();
			Assert.True(first.activeInHierarchy);
			Assert.True(first.collider.enabled);
			// Loot appears active with its collider on, about 150 units ahead of Momo.
			Assert.InRange(first.transform.position.z - GameObject.FindGameObjectWithTag("Momo").transform.position.z, 149f, 151f);
			for (int i = 1; i < 40; i++)
				Assert.NotSame(first, ObstacleSpawner.Instance.SpawnLoot());
			// The next 39 spawns all return other objects, and the 41st returns the first again:
			// 40 objects reused from the oldest.
			Assert.Same(first, ObstacleSpawner.Instance.SpawnLoot());
		}

		/// <summary>
		/// Rows at full difficulty, one a frame: every block is decided, every run of open blocks
		/// keeps an open block below it, and a path closed after two straight rows turns into the
		/// neighbour that opened in the last row, the lane's first and last blocks included.
		/// </summary>
		[Fact]
		public void LaneRowsKeepEveryPathOpenAndTurnItAtTheLaneEdges()
		{
			StartBonusRun();
			var lane = Find<PlayerEnvironmentSpawner>();
			// Allowing every block of a row to be an obstacle, reaching full difficulty after 1 s,
			// and running at a constant 600 gives more than 1000 rows in 24 s.
			lane.MaxObstacleBlocks = lane.NumberOfBlocks;
			lane.MaxDifficultyTime = 1f;
			Ball.Speed = 600f;
			Ball.Acceleration = 0f;
			Host.RunSeconds(24f);

			var rows = lane.environmentRows;
			int n = lane.NumberOfBlocks, edgeTurns = 0;
			Assert.True(rows.Count > 1000);
			for (int r = 3; r < rows.Count; r++)
			{
				BlockOccupation[] older = rows[r - 2], old = rows[r - 1], row = rows[r];
				Assert.DoesNotContain(BlockOccupation.Unassigned, row);
				// Each start is the left end of a run of open blocks in the previous row, and end
				// is its right end. For example, old C O O C O gives runs 1–2 and 4–4, and the new
				// row needs an open block in each.
				for (int start = 0; start < n; start++)
				{
					if (old[start] != BlockOccupation.Open || (start > 0 && old[start - 1] == BlockOccupation.Open))
						continue;
					int end = start;
					while (end + 1 < n && old[end + 1] == BlockOccupation.Open)
						end++;
					Assert.Contains(BlockOccupation.Open, row.Skip(start).Take(end - start + 1));
				}
				for (int c = 0; c < n; c++)
				{
					// A block open in the two previous rows and closed now is a path that was cut.
					// The turn block is a neighbour that was closed two rows back and open in the
					// last row, checked left first.
					if (row[c] != BlockOccupation.Closed || old[c] != BlockOccupation.Open || older[c] != BlockOccupation.Open)
						continue;
					int turn = c - 1 >= 0 && old[c - 1] == BlockOccupation.Open && older[c - 1] == BlockOccupation.Closed ? c - 1
						: c + 1 < n && old[c + 1] == BlockOccupation.Open && older[c + 1] == BlockOccupation.Closed ? c + 1 : -1;
					if (turn < 0)
						continue;
					Assert.Equal(BlockOccupation.Open, row[turn]);
					if (turn == 0 || turn == n - 1)
						edgeTurns++;
				}
			}
			// At least one such turn must have landed on block 0 or n-1.
			Assert.True(edgeTurns > 0);
		}

		[Theory]
		[InlineData("Boundaries")]
		[InlineData("Scenery")]
		public void SideAndSceneryRowsCloseAsTheirSpawnerSays(string spawnerName)
		{
			StartBonusRun();
			var spawner = Commands.Find(spawnerName).GetComponent<EnvironmentSpawner>();
			int rows = spawner.environmentRows.Count;
			Host.RunSeconds(3f);
			// Three seconds add more than two rows to either spawner.
			Assert.True(spawner.environmentRows.Count > rows + 2);
			foreach (BlockOccupation[] row in spawner.environmentRows.Skip(rows))
			{
				int closed = row.Count(b => b == BlockOccupation.Closed);
				// Boundary rows are closed across all NumberOfBlocks, while scenery rows close
				// exactly one block.
				Assert.Equal(spawner is BoundaryEnvironmentSpawner ? spawner.NumberOfBlocks : 1, closed);
			}
		}
	}
}
