using System.IO;
using Player;
using Steamworks;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Stats and achievements: counted from the game's events, unlocked once, reported to the Steam
	/// stand-in, shown in the level's popup and in the achievements scene.
	/// </summary>
	public class AchievementsTests
	{
		/// <summary>
		/// Every test shares this one instance, and all of its command output is thrown away.
		/// </summary>
		private static readonly Commands commands = new Commands(TextWriter.Null);

		/// <summary>What Guard.GetHit reports when an owl is slain.</summary>
		private static void SlayOwl()
		{
			AchievementManager.Instance.OnOwlSlain();
			StatsManager.Instance.OnOwlSlain();
			// The frame step lets the caller's checks see what the frame's updates made of the two
			// calls above.
			Host.Step();
		}

		/// <summary>The part of a level's UI the popup needs: the in-game controller and the panel.</summary>
		private static AchievementPanelController LevelUi()
		{
			AchievementPanelController panel = null;
			// The panel is assigned only when this builder runs while the scene loads, so the
			// closure fills the local that LevelUi returns.
			EngineLoop.RegisterScene("PopupLevel", () =>
			{
				GameObject root = Scenes.UiRoot("UI Root (Level)");
				root.AddComponent<IngameGUIControllerNgui>().enabled = false;
				panel = Achievements.AddPanel(root);
			});
			Application.LoadLevelAdditiveAsync("PopupLevel");
			// The scene is built during this step, so the returned panel would still be null
			// without it.
			Host.Step();
			return panel;
		}

		private static void Click(string button)
		{
			commands.Execute("click " + button);
			// One simulated second gives whatever the click starts, such as a scene load, time to
			// finish before the caller checks.
			Host.RunSeconds(1f);
		}

		[Fact]
		public void LevelStartCountsTheStatOnSteamAndTheCountGoesOnAfterARestart()
		{
			// Both boots below use this path, so the second boot reads what the first one saved:
			// one level start before the restart and one after make 2.
			string prefs = TestWorld.NewPrefsFile();
			Host.Boot(prefs);
			GameManager.Instance.CurrentLevel = GameManager.Instance.GetLevel(LevelName.Mandrake);
			GameManager.Instance.OnLevelStart();
			Host.Step();

			int onSteam;
			Assert.True(SteamUserStats.GetStat("levels_started", out onSteam));
			Assert.Equal(1, onSteam);
			// After one start, enthusiast's progress is 1; the last argument is the number of
			// decimal places to compare.
			Assert.Equal(1f, AchievementManager.Instance.GetMomoAchievement("enthusiast").progress, 3);

			Host.Boot(prefs);
			GameManager.Instance.CurrentLevel = GameManager.Instance.GetLevel(LevelName.Mandrake);
			GameManager.Instance.OnLevelStart();
			Host.Step();

			SteamUserStats.GetStat("levels_started", out onSteam);
			Assert.Equal(2, onSteam);
			Assert.Equal(2, StatsManager.Instance.GetStat("levels_started").count);
		}

		[Fact]
		public void SlainOwlsUnlockTheWarriorOnceAtTheTargetWithItsPopup()
		{
			Host.Boot(TestWorld.NewPrefsFile());
			AchievementPanelController panel = LevelUi();
			MomoAchievement warrior = AchievementManager.Instance.GetMomoAchievement("warrior");

			// Ninety-nine owls stay below warrior's target, and the hundredth reaches it, as the
			// owls_slain count of 100 below confirms.
			for (int i = 0; i < 99; i++)
				SlayOwl();
			Assert.False(warrior.unlocked);
			Assert.True(panel.Hidden);

			SlayOwl();
			bool onSteam;
			SteamUserStats.GetAchievement("warrior", out onSteam);
			Assert.True(warrior.unlocked);
			Assert.True(onSteam);
			Assert.Equal(100, StatsManager.Instance.GetStat("owls_slain").count);
			Assert.False(panel.Hidden);
			Assert.Contains("AchievementPanel/Popup/Name: Warrior", Commands.Screen());
			// The popup's icon material is named after the achievement's id.
			Assert.Equal("warrior", panel.Icon.material.name);

			// Within five simulated seconds of the unlock, the popup has closed and its label has
			// gone.
			Host.RunSeconds(5f);
			Assert.True(panel.Hidden);
			Assert.DoesNotContain("Warrior", Commands.Screen());

			// A further owl past the target does not show the popup again, because warrior is
			// already unlocked.
			SlayOwl();
			Host.RunSeconds(0.5f);
			Assert.True(panel.Hidden);
		}

		[Fact]
		public void TheAchievementsSceneCountsTheUnlockedOnesAfterARestartAndBackReturns()
		{
			string prefs = TestWorld.NewPrefsFile();
			Host.Boot(prefs);
			for (int i = 0; i < 100; i++)
				SlayOwl();

			// This second boot reads the same prefs, so warrior must still be unlocked from the
			// 100 owls above.
			Host.Boot(prefs);
			Assert.True(AchievementManager.Instance.GetMomoAchievement("warrior").unlocked);
			Click("AchievementsButton");

			Assert.Equal("AchievementsScene", Application.loadedLevelName);
			string screen = Commands.Screen();
			// Only warrior has been unlocked, so the count reads 1 out of all the entries in
			// Achievements.All.
			Assert.Contains("AchievementsPanel/Obtained: Achievements obtained: 1 of " + Achievements.All.Length, screen);
			Assert.Contains("AchievementsPanel/Icons/warrior/Name: Warrior", screen);
			Assert.DoesNotContain("NOT FOUND", screen);

			Click("BackButton");
			Assert.Equal("Main", Application.loadedLevelName);
		}

		[Fact]
		public void AnAchievementWithoutAStatCountsItsOwnProgressAndUnlocksAtAHundred()
		{
			Host.Boot(TestWorld.NewPrefsFile());
			MomoAchievement hitman = AchievementManager.Instance.GetMomoAchievement("hitman");
			// Hitman has no stat, so its progress is counted on the achievement itself.
			Assert.Null(hitman.stat);

			for (int i = 0; i < 99; i++)
				hitman.OnTargetHit();
			Host.Step();
			Assert.Equal(99f, hitman.progress, 3);
			Assert.False(hitman.unlocked);

			// These two hits take progress from 99 to 101, so the check passes even when progress
			// goes past 100.
			hitman.OnTargetHit();
			hitman.OnTargetHit();
			Host.Step();
			bool onSteam;
			SteamUserStats.GetAchievement("hitman", out onSteam);
			Assert.True(hitman.unlocked);
			Assert.True(onSteam);
		}

		[Theory]
		[InlineData(LevelName.Mandrake, true, true, false)]
		[InlineData(LevelName.Mandrake, false, false, false)]
		[InlineData(LevelName.Hulk, false, false, true)]
		public void LevelCompletionUnlocksPerfectionistAndToBeContinued(LevelName level, bool allThreeStars, bool perfectionist, bool toBeContinued)
		{
			Host.Boot(TestWorld.NewPrefsFile());
			// Every level is given its three-star score, except Loki's when allThreeStars is
			// false. The rows show that perfectionist needs every level at three stars and that
			// completing Hulk unlocks to_be_continued whatever the stars.
			foreach (ScoreLevel scoreLevel in GameManager.Instance.ScoreLevels)
			{
				if (allThreeStars || scoreLevel.UniqueID != LevelName.Loki)
					scoreLevel.UpdateProgress(scoreLevel.ThreeStarScoreRequirement, false);
			}
			GameManager.Instance.CurrentLevel = GameManager.Instance.GetLevel(level);

			// No frame step follows this call, so the checks below require the unlock and the
			// Steam report to happen inside it.
			AchievementManager.Instance.OnLevelCompleted();

			bool onSteam;
			SteamUserStats.GetAchievement("perfectionist", out onSteam);
			Assert.Equal(perfectionist, AchievementManager.Instance.GetMomoAchievement("perfectionist").unlocked);
			Assert.Equal(perfectionist, onSteam);
			SteamUserStats.GetAchievement("to_be_continued", out onSteam);
			Assert.Equal(toBeContinued, AchievementManager.Instance.GetMomoAchievement("to_be_continued").unlocked);
			Assert.Equal(toBeContinued, onSteam);
		}
	}
}
