/*
 * Checks start-up: boot into the Main scene with GameManager's levels and translated labels, the
 * LoadGame time window that either boots or quits, and LocalizationEngine's lookup with its
 * missing-ID marker.
 */
using System;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class BootTests
	{
		[Fact]
		public void BootLoadsTheMainMenuWithTranslatedLabels()
		{
			Host.Boot(TestWorld.NewPrefsFile());

			Assert.Equal("Main", Application.loadedLevelName);
			Assert.NotNull(GameManager.Instance);
			// Of the 14 levels, 13 are score levels; a new save unlocks Mandrake and locks
			// Superman.
			Assert.Equal(14, GameManager.Instance.Levels.Length);
			Assert.Equal(13, GameManager.Instance.ScoreLevels.Length);
			Assert.False(GameManager.Instance.GetLevel(LevelName.Mandrake).Locked);
			Assert.True(GameManager.Instance.GetLevel(LevelName.Superman).Locked);
			string screen = Commands.Screen();
			Assert.Contains("StartScreen/PlayButton/Label: " + LocalizationEngine.GetString("Momonga", "MENU_PLAY"), screen);
			// "NOT FOUND" is part of LocalizationEngine's missing-ID marker, so no label on screen
			// may lack a translation.
			Assert.DoesNotContain("NOT FOUND", screen);
		}

		[Theory]
		[InlineData(-10, -5, false)]
		[InlineData(-1, 1, true)]
		public void TimeLimitQuitsOutsideItsWindow(int startDays, int endDays, bool boots)
		{
			// Prepare is used instead of Boot, so the registered LimitedBoot scene becomes the
			// first scene.
			Host.Prepare(TestWorld.NewPrefsFile());
			DateTime start = DateTime.Now.AddDays(startDays), end = DateTime.Now.AddDays(endDays);
			EngineLoop.RegisterScene("LimitedBoot", () =>
			{
				var load = new GameObject("LoadGame").AddComponent<LoadGame>();
				load.timeLimited = true;
				load.startDay = start.Day; load.startMonth = start.Month; load.startYear = start.Year;
				load.endDay = end.Day; load.endMonth = end.Month; load.endYear = end.Year;
			});
			EngineLoop.LoadFirstScene("LimitedBoot");
			Host.RunSeconds(5f);

			Assert.Equal(!boots, Host.QuitRequested);
			// A window of -10 to -5 days excludes today, so boot quits and stays on LimitedBoot. A
			// window of -1 to +1 contains today, so boot goes on to Main.
			Assert.Equal(boots ? "Main" : "LimitedBoot", Application.loadedLevelName);
		}

		[Fact]
		public void LocalizationGivesTheTextOrTheMissingMarker()
		{
			LocalizationEngine.Load();

			Assert.Equal("Play", LocalizationEngine.GetString("Momonga", "MENU_PLAY"));
			Assert.Equal("!---- TRANSLATION ID NOT FOUND 'no_such_id' ---", LocalizationEngine.GetString("Momonga", "no_such_id"));
		}
	}
}
