/*
 * Tests scoring and saved progress by playing levels through the Player. Touch runs the touch
 * command and requires it to print nothing. StartLevel boots, starts a level and waits for it to
 * load. FinishLevel touches the goal, confirms any challenge panel and waits out the score
 * count-up. Tests read the shared singletons PointsManager, ProgressionManager and GameManager,
 * and the screen text from Commands.Screen. Restart tests quit, run one frame, and boot again on
 * the same prefs file, so that what was saved is read back.
 */
using System.IO;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Points, stars, the victory and game-over screens and the saved progress, driven as the
	/// Player drives them: the table's stars and goal touched by the ball, the screens' buttons
	/// clicked, frames on the simulated clock.
	/// </summary>
	public class PointsTests
	{
		private static void Touch(string a, string b)
		{
			var output = new StringWriter();
			new Commands(output).Execute("touch " + a + " " + b);
			// Any text the command writes fails the test at this point instead of at a later, less
			// clear assertion.
			Assert.Equal(string.Empty, output.ToString());
		}

		private static void StartLevel(LevelName id)
		{
			LevelFlowTests.Boot();
			GameManager.Instance.StartLevel(GameManager.Instance.GetLevel(id), false);
			// Five simulated seconds let the level scene load before LevelStarted is checked.
			Host.RunSeconds(5f);
			Assert.True(GameManager.LevelStarted);
		}

		/// <summary>
		/// The ball reaches the level's goal; the victory screen's challenge part, if any, is
		/// confirmed and the score part counts to its end.
		/// </summary>
		private static void FinishLevel()
		{
			Touch("Momo", "LevelEnd");
			Host.RunSeconds(1f);
			GameObject challengeOk = Commands.Find("ChallengeOKButton");
			// The challenge panel's button is clicked only when it exists and is actually shown.
			// The following 12 s cover the score count-up.
			if (challengeOk != null && challengeOk.activeInHierarchy)
				LevelFlowTests.Click("ChallengeOKButton");
			Host.RunSeconds(12f);
		}

		[Fact]
		public void StarsPickedUpInQuickSuccessionScoreMoreEachUntilTheChainTimesOut()
		{
			LevelFlowTests.StartFirstLevel();

			Touch("Momo", "TableStar1");
			Touch("Momo", "TableStar2");
			Touch("Momo", "TableStar3");

			// Each star picked up within the chain scores 10 more than the one before: 100 + 110 +
			// 120 = 330.
			Assert.Equal(100 + 110 + 120, PointsManager.Instance.InGamePoints);
			string screen = Commands.Screen();
			Assert.Contains("PointsPling(Clone)/Text: 100", screen);
			Assert.Contains("PointsPling(Clone)/Text: 110", screen);
			Assert.Contains("PointsPling(Clone)/Text: 120", screen);

			// After 1.1 s with no pickup, the chain multiplier falls back to 0 and every pling has
			// left the screen.
			Host.RunSeconds(1.1f);
			Assert.Equal(0, PointsManager.Instance.CurrentStarMultiplier);
			Assert.DoesNotContain("PointsPling", Commands.Screen());
		}

		[Fact]
		public void AStarPickedUpTwiceCountsOnce()
		{
			LevelFlowTests.StartFirstLevel();
			var star = Commands.Find("TableStar1").GetComponent<Star>();

			Touch("Momo", "TableStar1");
			// A second trigger entry is sent directly to the same star. Points, star count and
			// percentage stay at their one-pickup values.
			star.SendMessage("OnTriggerEnter", star.collider);

			Assert.True(star.HasBeenPickedUp);
			Assert.False(star.gameObject.activeSelf);
			Assert.Equal(100, PointsManager.Instance.InGamePoints);
			Assert.Equal(1, PointsManager.Instance.TotalStarsPickedUp);
			Assert.Equal(100 / PointsManager.Instance.TotalStars, PointsManager.Instance.StarPickupPercentage);
		}

		[Fact]
		public void LootStarsOfABrokenBoxScoreThroughTheChainAndCountAsStars()
		{
			StartLevel(LevelName.Catwoman);
			var box = Commands.Find("Lootbox").GetComponent<Lootbox>();
			int collected = 0;
			box.LootStarCollected += star => collected++;

			Touch("Momo", "Lootbox");
			// Three seconds let the broken box release its loot stars before two of them are
			// touched.
			Host.RunSeconds(3f);
			Touch("Momo", "LootStar(Clone)");
			Touch("Momo", "LootStar(Clone)");

			// Loot stars run through the same chain as table stars (100 then 110) and are counted
			// by the box's event, by the box and by the PointsManager.
			Assert.Equal(100 + 110, PointsManager.Instance.InGamePoints);
			Assert.Equal(2, collected);
			Assert.Equal(2, box.NumberOfStarsPickedUp);
			Assert.Equal(2, PointsManager.Instance.TotalStarsPickedUp);
			Assert.Equal(200 / PointsManager.Instance.TotalStars, PointsManager.Instance.StarPickupPercentage);
		}

		[Fact]
		public void AHeartGuardsPickupsDoNotCountAsStars()
		{
			LevelFlowTests.Boot();
			Guard guard = null;
			Level mandrake = GameManager.Instance.GetLevel(LevelName.Mandrake);
			// The registered builder adds a heart-dropping guard to the Mandrake scene. The
			// guard's object stays inactive until all its fields are set, because a component
			// added to an inactive object does not awake until that object is activated.
			EngineLoop.RegisterScene(mandrake.Scene, () =>
			{
				LevelScene.Build(mandrake);
				GameObject go = new GameObject("HeartGuard");
				go.SetActive(false);
				guard = go.AddComponent<Guard>();
				guard.LootType = LootType.Heart;
				guard.MaxLoot = 2;
				guard.LootPrefab = EngineLoop.BuildAsset(() =>
				{
					var heart = new GameObject("Heart");
					heart.AddComponent<SphereCollider>().isTrigger = true;
					Scenes.Child(heart, "Model");
					heart.AddComponent<Loot>().type = LootType.Heart;
					return heart;
				});
				guard.anim = go.AddComponent<Animation>();
				Scenes.Child(go, "walking_path");
				go.SetActive(true);
			});
			GameManager.Instance.StartLevel(mandrake, false);
			Host.RunSeconds(5f);

			// Two pickups reported by a guard whose loot is hearts leave the star count and the
			// percentage at 0.
			guard.OnStarPickedUp(null);
			guard.OnStarPickedUp(null);

			Assert.Equal(0, PointsManager.Instance.TotalStarsPickedUp);
			Assert.Equal(0, PointsManager.Instance.StarPickupPercentage);
		}

		[Fact]
		public void FinishingALevelSavesTheScoreUnlocksTheNextAndShowsTheVictoryScreen()
		{
			LevelFlowTests.StartFirstLevel();
			var mandrake = GameManager.Instance.CurrentScoreLevel;
			Touch("Momo", "TableStar1");
			// The 100 for the star plus 500 added points. The saved total is read only after the
			// level ends, because bonuses are added at the end.
			PointsManager.Instance.AddPoints(500);

			Touch("Momo", "LevelEnd");
			Host.RunSeconds(1f);
			int total = PointsManager.Instance.TotalPoints;
			Assert.Equal(total, mandrake.Highscore);
			Assert.Equal(total, ProgressionManager.Instance.LoadScores()[(int)LevelName.Mandrake].Score);
			Assert.False(GameManager.Instance.GetLevel(LevelName.Superman).Locked);
			Assert.Equal(1, PlayerPrefs.GetInt("FirstGameSaved", 0));

			// Mandrake's first challenge (finish the level) is done: its screen comes first.
			Assert.Contains("ChallengeContainer/ChallengeTitle: Finish Line", Commands.Screen());
			LevelFlowTests.Click("ChallengeOKButton");
			Host.RunSeconds(1f);
			Assert.Contains("VictoryContainer/ScoreMultiplier: x ", Commands.Screen());
			Host.RunSeconds(11f);

			string screen = Commands.Screen();
			Assert.Contains("VictoryContainer/TotalScore: " + total, screen);
			// The total lies in the two-star band, which is why two star images and no third are
			// expected.
			Assert.True(total >= mandrake.TwoStarScoreRequirement && total < mandrake.ThreeStarScoreRequirement);
			Assert.Contains("VictoryContainer/Star1: (star)", screen);
			Assert.Contains("VictoryContainer/Star2: (star)", screen);
			Assert.DoesNotContain("VictoryContainer/Star3", screen);
			Assert.Contains("VictoryContainer/NewHighscoreLabel: " + LocalizationEngine.GetString("Momonga", "NEW_HIGHSCORE"), screen);
			Assert.Contains("VictoryContainer/OKButton/Background: (" + VictoryPanels.OkSprite + ")", screen);

			LevelFlowTests.Click("OKButton");
			Host.RunSeconds(1f);
			Assert.Equal("LevelSelect", GameManager.Instance.CurrentScene);
			screen = Commands.Screen();
			Assert.Contains("Level_Superman/Name", screen);
			Assert.DoesNotContain("Level_Superman/Lock", screen);
			Assert.Contains("Level_Silversurfer/Lock", screen);
		}

		[Theory]
		[InlineData("RestartButton", "Mandrake")]
		[InlineData("HighscoresButton", "Leaderboards")]
		public void TheVictoryScreensButtonsRestartTheLevelOrShowItsHighscores(string button, string scene)
		{
			LevelFlowTests.StartFirstLevel();
			FinishLevel();
			Assert.True(Commands.Find(button).activeInHierarchy);

			LevelFlowTests.Click(button);
			Host.RunSeconds(5f);

			Assert.Equal(scene, GameManager.Instance.CurrentScene);
			Assert.DoesNotContain("VictoryContainer", Commands.Screen());
		}

		/// <summary>
		/// A star lights when the score reaches its requirement, as the level awards it.
		/// </summary>
		[Theory]
		[InlineData(0, true)]
		[InlineData(1, false)]
		public void TheVictoryScreenLightsAStarFromItsRequirementOn(int requirementOverScore, bool lit)
		{
			LevelFlowTests.StartFirstLevel();
			var level = GameManager.Instance.CurrentScoreLevel;
			Touch("Momo", "TableStar1");
			Touch("Momo", "LevelEnd");
			// The requirement is set after the goal is touched and before the victory screen is
			// built. An offset of 0 puts it exactly at the score, which lights the star; an offset
			// of 1 puts it one point above, which does not.
			level.OneStarScoreRequirement = PointsManager.Instance.TotalPoints + requirementOverScore;
			Host.RunSeconds(1f);
			LevelFlowTests.Click("ChallengeOKButton");
			Host.RunSeconds(12f);

			Assert.Equal(lit, VictoryPanelController.Instance.Star1.enabled);
			Assert.Equal(lit, level.IsOneStarUnlocked);
		}

		[Fact]
		public void TheArenaVictoryScreenLightsAStarAtItsRequirementAndOnlyChangesItsButtonsSprite()
		{
			StartLevel(LevelName.Magneto);
			var level = GameManager.Instance.CurrentScoreLevel;
			PointsManager.Instance.AddPoints(500);
			// With 500 points, a one-star requirement of 500 and a two-star requirement of 501,
			// exactly one star lights.
			level.OneStarScoreRequirement = 500;
			level.TwoStarScoreRequirement = 501;

			FinishLevel();

			var panel = ArenaVictoryPanelController.Instance;
			Assert.False(panel.Hidden);
			Assert.True(panel.Star1.enabled);
			Assert.False(panel.Star2.enabled);
			// The button keeps its "Background" target; only the sprite name changes to the OK
			// sprite.
			Assert.Equal("Background", panel.okAndSkipButton.target.name);
			Assert.Equal(VictoryPanels.OkSprite, panel.okAndSkipButton.target.spriteName);
			Assert.Contains("VictoryContainer/TotalScore: 500", Commands.Screen());
		}

		/// <summary>
		/// The bonus run (Riddler) ends when the ball crashes into a wall and scores the distance
		/// run with its points; Loki scores its points.
		/// </summary>
		[Theory]
		[InlineData(LevelName.Riddler, "BonusBall", "Wall(Clone)")]
		[InlineData(LevelName.Loki, "Momo", "LevelEnd")]
		public void TheRiddlerAndLokiLevelsShowTheirOwnVictoryScreen(LevelName id, string ball, string end)
		{
			StartLevel(id);
			PointsManager.Instance.AddPoints(700);

			Touch(ball, end);
			Host.RunSeconds(5f);

			// Riddler and Loki each keep their own total, and that total becomes the level's
			// highscore.
			int total = id == LevelName.Riddler ? PointsManager.Instance.TotalPointsBonusLevel : PointsManager.Instance.TotalPointsLokiLevel;
			Assert.True(total >= 700);
			string screen = Commands.Screen();
			Assert.Contains("VictoryPanel" + id + "(Clone)/TotalScore: " + total, screen);
			// Only the Riddler panel shows the traveled distance.
			Assert.Equal(id == LevelName.Riddler, screen.Contains("VictoryPanelRiddler(Clone)/Distance: " + PointsManager.Instance.TraveledDistance));
			Assert.Equal(total, GameManager.Instance.CurrentScoreLevel.Highscore);

			LevelFlowTests.Click("OKButton");
			Host.RunSeconds(1f);
			Assert.Equal("LevelSelect", GameManager.Instance.CurrentScene);
		}

		[Theory]
		[InlineData("RetryButton", "Mandrake")]
		[InlineData("MainMenuButton", "LevelSelect")]
		public void FailingShowsTheGameOverScreenWhoseButtonsRetryOrLeave(string button, string scene)
		{
			LevelFlowTests.StartFirstLevel();
			// A single life makes the coming drain the last one, so it fails the level.
			InventoryManager.Instance.SetLifeCount(1);
			// The plunger launches the ball out of its lane; then it falls into the drain.
			Input.SetKey(KeyCode.DownArrow, true);
			Host.RunSeconds(0.3f);
			Input.SetKey(KeyCode.DownArrow, false);
			Host.RunSeconds(1.5f);

			Touch("Momo", "Drain");
			Host.RunSeconds(1.5f);
			Assert.False(GameOverPanelController.Instance.Hidden);
			// The game-over screen stops time at 0. Either button sets it back to 1 before the
			// next scene loads.
			Assert.Equal(0f, Time.timeScale);
			Assert.Contains("animation gameover_fall", Commands.Show("MomoPortrait"));
			Host.RunSeconds(1f);
			Assert.Contains("animation gameover_sad", Commands.Show("MomoPortrait"));

			LevelFlowTests.Click(button);
			Assert.Equal(1f, Time.timeScale);
			Host.RunSeconds(5f);
			Assert.Equal(scene, GameManager.Instance.CurrentScene);
			// Retry restarts the level with 3 lives. The main menu leaves no in-game GUI behind.
			if (scene == "Mandrake")
				Assert.Equal(3, InventoryManager.Instance.LivesLeft);
			else
				Assert.Null(Object.FindObjectOfType(typeof(IngameGUIControllerNgui)));
		}

		[Fact]
		public void ProgressSurvivesARestartOnTheSamePrefsFile()
		{
			string prefs = TestWorld.NewPrefsFile();
			GameManager.IsLoading = false;
			Host.Boot(prefs);
			var mandrake = (ScoreLevel)GameManager.Instance.GetLevel(LevelName.Mandrake);
			Level hulk = GameManager.Instance.GetLevel(LevelName.Hulk);
			// Sets one value of each saved kind: highscore, unlocks, played flag, unlock-animation
			// flag, completed challenges and upload flag. Quit plus one frame then saves them
			// before the same prefs file is booted again.
			mandrake.UpdateProgress(12345, false);
			ProgressionManager.Instance.DoUnlocksForLevel(mandrake);
			ProgressionManager.Instance.Unlock(LevelName.Hulk);
			ProgressionManager.Instance.SetBeenPlayed(mandrake);
			ProgressionManager.Instance.setPlayedUnlockAnim(hulk);
			ProgressionManager.Instance.SaveChallenges(new[] { 1, 11 });
			ProgressionManager.Instance.SetScoreUploaded(LevelName.Mandrake);
			Application.Quit();
			Host.Step();

			GameManager.IsLoading = false;
			Host.Boot(prefs);
			mandrake = (ScoreLevel)GameManager.Instance.GetLevel(LevelName.Mandrake);
			hulk = GameManager.Instance.GetLevel(LevelName.Hulk);
			Assert.Equal(12345, mandrake.Highscore);
			// The global score is the sum of saved highscores, here only Mandrake's 12345.
			Assert.Equal(12345f, ProgressionManager.Instance.GlobalScore);
			Assert.True(mandrake.IsOneStarUnlocked);
			Assert.False(GameManager.Instance.GetLevel(LevelName.Superman).Locked);
			Assert.False(hulk.Locked);
			// Silversurfer stays locked: only Superman, through Mandrake's unlocks, and Hulk were
			// unlocked.
			Assert.True(GameManager.Instance.GetLevel(LevelName.Silversurfer).Locked);
			Assert.True(mandrake.BeenPlayed);
			Assert.True(hulk.PlayedUnlockAnim);
			Assert.Equal(new[] { 1, 11 }, ProgressionManager.Instance.GetCompletedChallenges());

			// The play button leads to level select, where the restored locks are drawn.
			LevelFlowTests.Click("PlayButton");
			Host.RunSeconds(1f);
			string screen = Commands.Screen();
			Assert.DoesNotContain("Level_Superman/Lock", screen);
			Assert.DoesNotContain("Level_Hulk/Lock", screen);
			Assert.Contains("Level_Silversurfer/Lock", screen);
		}

		[Fact]
		public void EveryLevelNameHasASaveSlot()
		{
			LevelFlowTests.Boot();

			ProgressionManager.Instance.SaveScore(LevelName.EpisodeOne, 77f);
			ProgressionManager.Instance.SetScoreUploaded(LevelName.EpisodeOne);

			Highscore[] scores = ProgressionManager.Instance.LoadScores();
			// LoadScores returns one slot per LevelName value, indexed by the value cast to int.
			Assert.Equal(System.Enum.GetValues(typeof(LevelName)).Length, scores.Length);
			Assert.Equal(77f, scores[(int)LevelName.EpisodeOne].Score);
			Assert.True(scores[(int)LevelName.EpisodeOne].Uploaded);
		}

		[Theory]
		[InlineData(1000, 1000, false)]
		[InlineData(1100, 1100, true)]
		public void OnlyAHigherScoreReplacesTheBest(int second, int best, bool newHighscore)
		{
			LevelFlowTests.Boot();
			var level = (ScoreLevel)GameManager.Instance.GetLevel(LevelName.Superman);
			// The first result of 1000 sets the best. An equal 1000 changes nothing and raises no
			// NewHighscore flag; 1100 replaces the best and raises the flag.
			level.UpdateProgress(1000, false);

			level.UpdateProgress(second, false);

			Assert.Equal(best, level.Highscore);
			Assert.Equal(newHighscore, level.NewHighscore);
			Assert.Equal(best, ProgressionManager.Instance.LoadScores()[(int)LevelName.Superman].Score);
		}

		/// <summary>
		/// With the clock stopped within the first second, 120 s of the target time are left: a
		/// time bonus of 1200, then 10% of points and time bonus per life left.
		/// </summary>
		[Theory]
		[InlineData(2, 440)]
		public void TheBonusesFollowTheTimeLeftAndTheLivesLeft(int lives, int heartsBonus)
		{
			LevelFlowTests.StartFirstLevel();
			PointsManager points = PointsManager.Instance;
			// Pausing the counter freezes PlayTime below 1 s, so the time bonus is fixed at 1200.
			points.PausePointsCounter();
			Assert.True(points.PlayTime < 1f);
			points.AddPoints(1000);
			InventoryManager.Instance.SetLifeCount(lives);

			Assert.Equal(1200, points.TimeBonusPoints);
			// With 2 lives: (1000 points + 1200 time bonus) × 10% × 2 = 440, for a total of 1000 +
			// 1200 + 440 = 2640.
			Assert.Equal(heartsBonus, points.HeartsBonusPoints);
			Assert.Equal(0, points.ChallengeBonusPoints);
			Assert.Equal(1000 + 1200 + heartsBonus, points.TotalPoints);
		}
	}
}
