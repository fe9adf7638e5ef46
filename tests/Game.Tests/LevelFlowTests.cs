/*
 * Tests that drive the menus and levels through the Host's simulated frames and check the outcome
 * in GameManager, the level's PlayMaker state machine, the UI controllers and the
 * `Commands.Screen()` text. Every test begins with `Boot`, either directly or through
 * `StartFirstLevel` or `OpenLevelSelect`, because the game keeps static state and save data that
 * would otherwise carry over from the previous test. The usual order is to boot, click or call
 * into GameManager, run enough simulated seconds for a scene load to finish, and then assert.
 * `Click` both presses a button and advances one frame, so assertions written straight after it
 * already see the click's effect.
 */
using System.IO;
using HutongGames.PlayMaker;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Level select and the level flow, driven as the Player drives them: clicks on the scenes'
	/// buttons, frames on the simulated clock.
	/// </summary>
	public class LevelFlowTests
	{
		/// <summary>
		/// Boots to the main menu. GameManager.IsLoading and the GameInput device are static and live
		/// as long as the process, as in Unity (the device polls only when the frame count has passed
		/// the last one it saw); each test starts like a new process.
		/// </summary>
		internal static void Boot()
		{
			// A load left unfinished by an earlier test would otherwise make every load in this
			// test be refused, as `ASecondLoadWhileLoadingIsRefused` shows a load in progress
			// does.
			GameManager.IsLoading = false;
			// The field is private, so it is cleared by reflection; if it is renamed, GetField
			// returns null and this line throws a NullReferenceException.
			typeof(GameInput).GetField("_input", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
			// Each boot uses a fresh prefs file, so unlocks, played flags and the saved carousel
			// index always start from a new save.
			Host.Boot(TestWorld.NewPrefsFile());
		}

		/// <summary>
		/// Fails with the button's name if UICamera refuses the click, then steps one frame so that
		/// the click's handlers have run before the caller asserts.
		/// </summary>
		internal static void Click(string name)
		{
			Assert.True(UICamera.Click(Commands.Find(name)), name + " is not clickable");
			Host.Step();
		}

		/// <summary>
		/// Play on a new save starts level 1 with its next-challenge screen; the start button begins it.
		/// </summary>
		internal static void StartFirstLevel()
		{
			Boot();
			Click("PlayButton");
			// Five seconds covers the level load, which the minimum-loading-time test shows ends
			// between 2.5 s and 3.5 s.
			Host.RunSeconds(5f);
			Click("StartButton");
			Host.RunSeconds(0.5f);
			Assert.True(GameManager.LevelStarted);
		}

		private static void OpenLevelSelect()
		{
			Boot();
			// Marking level 1 as played makes Play open the level select; on a new save, Play goes
			// straight into level 1, as `StartFirstLevel` shows.
			ProgressionManager.Instance.SetBeenPlayed(GameManager.Instance.GetLevel(LevelName.Mandrake));
			Click("PlayButton");
			Host.RunSeconds(1f);
			Assert.NotNull(Object.FindObjectOfType(typeof(UICarousel)));
		}

		[Fact]
		public void AnUnlockedLevelFromLevelSelectLoadsAndItsStartButtonStartsIt()
		{
			OpenLevelSelect();
			ProgressionManager.Instance.Unlock(LevelName.Superman);
			// The carousel is rebuilt so that it shows Superman's new unlock; the assertions that
			// follow expect no lock on it.
			GameManager.Instance.LoadLevelSelect();
			Host.RunSeconds(1f);
			Assert.Contains("Level_Superman/Name: Level 2", Commands.Screen());
			Assert.DoesNotContain("Level_Superman/Lock", Commands.Screen());

			Click("Superman");
			Host.RunSeconds(2f);
			// Two seconds into the load, the loading screen is up; three more seconds take the
			// total past the minimum loading time.
			Assert.Contains("[LoadingScreen(Clone)]", Commands.Screen());
			Host.RunSeconds(3f);

			Level superman = GameManager.Instance.GetLevel(LevelName.Superman);
			Assert.Equal("Superman", GameManager.Instance.CurrentScene);
			Assert.Same(superman, GameManager.Instance.CurrentLevel);
			Assert.NotNull(Object.FindObjectOfType(typeof(IngameGUIControllerNgui)));
			Assert.False(GameManager.IsLoading);
			Assert.Contains("NextChallenge/LevelName: Level 2", Commands.Screen());
			// Two more seconds with no click prove the level neither starts on its own nor counts
			// as played before its start button is pressed.
			Host.RunSeconds(2f);
			Assert.False(GameManager.LevelStarted);
			Assert.False(superman.BeenPlayed);

			Click("StartButton");
			// A second frame after the click's own frame.
			Host.Step();
			Assert.True(GameManager.LevelStarted);
			Assert.True(superman.BeenPlayed);
			Assert.DoesNotContain("NextChallenge/", Commands.Screen());
			Assert.Contains("HUD/PauseButton", Commands.Screen());
			Assert.Equal(LevelScene.PlayState, GameObject.Find("LevelFSM").GetComponent<PlayMakerFSM>().Fsm.ActiveState.Name);
		}

		[Fact]
		public void PauseStopsTheGameAndResumeRestartsIt()
		{
			StartFirstLevel();

			Click("PauseButton");
			// Pause works by setting timeScale to 0, so scaled time stops while Host frames still
			// run.
			Assert.Equal(0f, Time.timeScale);
			Assert.False(GameManager.Instance.IsPlaying);
			Assert.False(PausePanelController.Instance.Hidden);
			Assert.True(HUDController.Instance.Hidden);
			Assert.Contains("PausePanel/ResumeButton/Label: Resume", Commands.Screen());

			Click("ResumeButton");
			Assert.Equal(1f, Time.timeScale);
			Assert.True(PausePanelController.Instance.Hidden);
			Assert.False(HUDController.Instance.Hidden);
		}

		[Fact]
		public void ThePauseKeyPausesAndTheArrowKeysMoveBetweenThePauseButtons()
		{
			StartFirstLevel();
			// Output is discarded because only the effect of the key commands is checked.
			var commands = new Commands(TextWriter.Null);

			commands.Execute("key Escape");
			Assert.False(PausePanelController.Instance.Hidden);
			Assert.Equal(0f, Time.timeScale);
			// Opening the pause panel by key gives Resume the keyboard selection, so the arrow
			// keys have a starting point.
			Assert.Equal("ResumeButton", UICamera.selectedObject.name);

			commands.Execute("key DownArrow");
			Assert.Equal("RestartButton", UICamera.selectedObject.name);
		}

		[Fact]
		public void RestartReloadsTheLevelAndNextLevelLoadsTheFollowingOne()
		{
			StartFirstLevel();
			// Losing a life takes the count from 3 to 2, which lets the restart's reset to 3 be
			// seen.
			InventoryManager.Instance.LoseLife("test");
			Host.Step();
			Assert.Equal(2, InventoryManager.Instance.LivesLeft);

			Click("PauseButton");
			Click("RestartButton");
			// Restart puts timeScale back to 1 at once, even though the game was paused when the
			// button was clicked.
			Assert.Equal(1f, Time.timeScale);
			Host.RunSeconds(5f);
			Assert.Equal("Mandrake", Application.loadedLevelName);
			Assert.Equal(3, InventoryManager.Instance.LivesLeft);
			// No challenge was completed, so the restart skips the next-challenge screen.
			Assert.True(GameManager.LevelStarted);
			Assert.False(HUDController.Instance.Hidden);

			// From Mandrake, the next level is Superman; unlike the restart, it shows the
			// next-challenge screen.
			GameManager.Instance.StartNextLevel();
			Host.RunSeconds(5f);
			Assert.Same(GameManager.Instance.GetLevel(LevelName.Superman), GameManager.Instance.CurrentLevel);
			Assert.Equal("Superman", GameManager.Instance.CurrentScene);
			Assert.NotNull(Object.FindObjectOfType(typeof(NextChallengeController)));
		}

		[Fact]
		public void MenuGoesToLevelSelectAndBackGoesToTheMainMenu()
		{
			StartFirstLevel();

			Click("PauseButton");
			Click("MenuButton");
			// Leaving for the menu also undoes the pause's zero timeScale.
			Assert.Equal(1f, Time.timeScale);
			Host.RunSeconds(1f);
			Assert.Equal("LevelSelect", GameManager.Instance.CurrentScene);
			Assert.Null(Object.FindObjectOfType(typeof(IngameGUIControllerNgui)));
			Assert.Contains("LevelSelect/Carousel/Level_Mandrake/Name: Level 1", Commands.Screen());

			Click("BackButton");
			Host.RunSeconds(1f);
			Assert.Equal("Main", GameManager.Instance.CurrentScene);
			Assert.Contains("StartScreen/PlayButton", Commands.Screen());
		}

		[Fact]
		public void LevelSelectShowsEachLevelsLockStarsAndUnlockText()
		{
			Boot();
			var mandrake = (ScoreLevel)GameManager.Instance.GetLevel(LevelName.Mandrake);
			// A score exactly at the two-star requirement gives two stars.
			mandrake.UpdateProgress(mandrake.TwoStarScoreRequirement, false);
			ProgressionManager.Instance.SetBeenPlayed(mandrake);
			Click("PlayButton");
			Host.RunSeconds(1f);

			// Two of three stars: the bar is two thirds of three sprite widths (32 each).
			Assert.Equal(64f, Commands.Find("Level_Mandrake").transform.Find("Stars").localScale.x, 3);
			string screen = Commands.Screen();
			Assert.DoesNotContain("Level_Mandrake/Lock", screen);
			Assert.DoesNotContain("Level_Mandrake/UnlockText", screen);
			Assert.Contains("Level_Superman/Lock: (lock)", screen);
			// The expected unlock text is read from the same localization entry as the game's, so
			// the test follows the table.
			Assert.Contains("Level_Superman/UnlockText: " + LocalizationEngine.GetString("Momonga", "LEVEL_UNLOCK"), screen);
			Assert.DoesNotContain("Level_Superman/Stars", screen);
			Assert.Contains("Level_Hulk/Lock: (lock)", screen);
		}

		[Fact]
		public void TheCarouselFollowsAClickedLevelAndTheArrowKeysAndRemembersTheLevel()
		{
			OpenLevelSelect();
			var carousel = (UICarousel)Object.FindObjectOfType(typeof(UICarousel));
			// Index 0 is Mandrake; a new save has no saved index.
			Assert.Equal(0, carousel.SelectedIndex);

			// A locked level's button is selected, not started.
			Click("Silversurfer");
			Host.RunSeconds(1f);
			// Silversurfer is at index 2; clicking a locked level only moves the carousel to it
			// and saves the index under "selectedlevel".
			Assert.Equal(2, carousel.SelectedIndex);
			Assert.Equal(2, PlayerPrefs.GetInt("selectedlevel", 0));
			Assert.Same(Commands.Find("Silversurfer"), UICamera.selectedObject);

			// RightArrow moves the selection one level on, from 2 to 3.
			UICamera.Key(KeyCode.RightArrow);
			Host.RunSeconds(1f);
			Assert.Equal(3, carousel.SelectedIndex);
			Assert.Equal(3, PlayerPrefs.GetInt("selectedlevel", 0));

			// The rebuilt carousel restores index 3 from PlayerPrefs rather than resetting to 0.
			GameManager.Instance.LoadLevelSelect();
			Host.RunSeconds(1f);
			carousel = (UICarousel)Object.FindObjectOfType(typeof(UICarousel));
			Assert.Equal(3, carousel.SelectedIndex);
		}

		[Fact]
		public void OnTheFirstVisitTheArrowKeysAndReturnStartTheNextLevel()
		{
			OpenLevelSelect();
			ProgressionManager.Instance.Unlock(LevelName.Superman);
			var commands = new Commands(TextWriter.Null);

			// From index 0, RightArrow selects Superman (index 1), which was unlocked above, and
			// Return starts it.
			commands.Execute("key RightArrow");
			commands.Execute("key Return");
			Host.RunSeconds(5f);

			Assert.Equal("Superman", GameManager.Instance.CurrentScene);
		}

		[Theory]
		[InlineData("Mandrake", true)]
		[InlineData("Superman", false)]
		public void OnlyAnUnlockedLevelsButtonStartsIt(string button, bool starts)
		{
			OpenLevelSelect();

			Click(button);
			Host.RunSeconds(5f);

			// For Mandrake, the expected scene is the button's own name; a locked Superman leaves
			// the game in LevelSelect with no next-challenge screen.
			Assert.Equal(starts ? button : "LevelSelect", GameManager.Instance.CurrentScene);
			Assert.Equal(starts, Object.FindObjectOfType(typeof(NextChallengeController)) != null);
		}

		[Fact]
		public void TheBonusButtonStartsItsLevel()
		{
			OpenLevelSelect();

			Click("BonusButton");
			Host.RunSeconds(5f);

			// The bonus button starts Riddler, which is not one of the carousel's numbered levels.
			Assert.Equal("Riddler", GameManager.Instance.CurrentScene);
			Assert.Same(GameManager.Instance.GetLevel(LevelName.Riddler), GameManager.Instance.CurrentLevel);
		}

		[Fact]
		public void ASecondLoadWhileLoadingIsRefused()
		{
			Boot();
			Level mandrake = GameManager.Instance.GetLevel(LevelName.Mandrake);
			GameManager.Instance.StartLevel(mandrake, false);
			Host.Step();
			Assert.True(GameManager.IsLoading);

			// This request arrives while Mandrake is still loading; five seconds later, Mandrake
			// is loaded and no carousel exists.
			GameManager.Instance.LoadLevelSelect();
			Host.RunSeconds(5f);

			Assert.False(GameManager.IsLoading);
			Assert.Equal("Mandrake", GameManager.Instance.CurrentScene);
			Assert.Null(Object.FindObjectOfType(typeof(UICarousel)));
			Assert.NotNull(Object.FindObjectOfType(typeof(IngameGUIControllerNgui)));
		}

		[Fact]
		public void TheLevelTakesAtLeastTheMinimumLoadingTime()
		{
			Boot();
			GameManager.Instance.StartLevel(GameManager.Instance.GetLevel(LevelName.Mandrake), false);

			// At 2.5 s the load is still held; at 3.5 s it has finished, so the minimum lies
			// between the two.
			Host.RunSeconds(2.5f);
			Assert.True(GameManager.IsLoading);
			Assert.Null(Object.FindObjectOfType(typeof(IngameGUIControllerNgui)));
			Host.RunSeconds(1f);
			Assert.False(GameManager.IsLoading);
			Assert.NotNull(Object.FindObjectOfType(typeof(IngameGUIControllerNgui)));
		}

		[Fact]
		public void NextLevelAtTheLastLevelStaysThere()
		{
			Boot();
			Level loki = GameManager.Instance.GetLevel(LevelName.Loki);
			GameManager.Instance.StartLevel(loki, false);
			Host.RunSeconds(5f);

			// Loki is the last level, so no load begins, and one frame is enough to check that
			// nothing changed.
			GameManager.Instance.StartNextLevel();
			Host.Step();

			Assert.False(GameManager.IsLoading);
			Assert.Same(loki, GameManager.Instance.CurrentLevel);
			Assert.Equal("Loki", GameManager.Instance.CurrentScene);
		}

		[Fact]
		public void TheLevelFsmWaitsForTheStartThenRunsTheStartState()
		{
			Boot();
			Click("PlayButton");
			Host.RunSeconds(5f);
			var fsm = GameObject.Find("LevelFSM").GetComponent<PlayMakerFSM>().Fsm;
			var flipper = (Flipper)Object.FindObjectOfType(typeof(Flipper));
			var ball = (BallController)Object.FindObjectOfType(typeof(BallController));

			// Until the start button is pressed, the state machine waits with the HUD hidden, the
			// flipper off and the ball kinematic.
			Assert.Equal(LevelScene.WaitState, fsm.ActiveState.Name);
			Assert.True(HUDController.Instance.Hidden);
			Assert.False(flipper.enabled);
			Assert.True(ball.PinballRigidBody.isKinematic);

			Click("StartButton");
			Host.Step();
			Assert.Equal(LevelScene.PlayState, fsm.ActiveState.Name);
			Assert.False(HUDController.Instance.Hidden);
			Assert.True(flipper.enabled);
			Assert.False(ball.PinballRigidBody.isKinematic);
		}

		[Theory]
		[InlineData("LoadLevelSelect", "LevelSelect")]
		[InlineData("LoadGameLevel", "Superman")]
		[InlineData("LoadScene", "Main")]
		public void AnEventTakesTheFsmToAStateWhoseActionLoadsAScene(string action, string scene)
		{
			StartFirstLevel();
			var fsm = GameObject.Find("LevelFSM").GetComponent<PlayMakerFSM>().Fsm;
			// The cast on the last branch gives the nested conditional the type FsmStateAction,
			// which the other two action types both convert to.
			FsmStateAction load = action == "LoadLevelSelect" ? new LoadLevelSelect()
				: action == "LoadGameLevel" ? new LoadGameLevel { Scene = LevelName.Superman }
				: (FsmStateAction)new LoadScene { Scene = "Main" };
			// The added state is reached only through the new LEAVE event from PlayState, so
			// firing that event runs the chosen load action.
			fsm.AddState("Leave", load);
			fsm.AddTransition(LevelScene.PlayState, "LEAVE", "Leave");

			fsm.Event("LEAVE");
			Host.RunSeconds(5f);

			Assert.Equal(scene, GameManager.Instance.CurrentScene);
		}

		[Fact]
		public void SetBeenPlayedAndUnlocksForLevelMarkTheCurrentLevel()
		{
			StartFirstLevel();
			Level mandrake = GameManager.Instance.GetLevel(LevelName.Mandrake);
			Level superman = GameManager.Instance.GetLevel(LevelName.Superman);
			// `StartFirstLevel` has already marked Mandrake as played, so the flag is cleared to
			// see SetBeenPlayed set it again.
			mandrake.BeenPlayed = false;
			var fsm = GameObject.Find("LevelFSM").GetComponent<PlayMakerFSM>().Fsm;
			fsm.AddState("Progress", new SetBeenPlayed(), new UnlocksForLevel());
			fsm.AddTransition(LevelScene.PlayState, "PROGRESS", "Progress");
			Assert.True(superman.Locked);

			// No frame is stepped: the assertions show that both actions ran when the event
			// entered the state.
			fsm.Event("PROGRESS");

			Assert.True(mandrake.BeenPlayed);
			Assert.False(superman.Locked);
		}
	}
}
