using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The challenge cycle, and each challenge kind met and failed in the level scene that holds it,
	/// played with the Player's commands (touch, hold, release, wait) from the start button of the
	/// next-challenge screen to the level's end.
	/// </summary>
	public class ChallengeTests
	{
		static ScoreLevel Level(LevelName id)
		{
			return (ScoreLevel)GameManager.Instance.GetLevel(id);
		}

		/// <summary>
		/// Boots on a new save whose ranks below rank are done, starts the level as the level select
		/// does, presses the start button, launches the ball with the plunger (which starts the
		/// level's clock) and returns the challenge that started.
		/// </summary>
		static Challenge Play(LevelName id, int rank)
		{
			Host.Boot(TestWorld.NewPrefsFile());
			ChallengeManager.Instance.UpdateList(Enumerable.Range(1, rank - 1).Select(r => (int)id * 10 + r).ToArray());
			GameManager.Instance.StartLevel(Level(id));
			Host.RunSeconds(6f);
			Do("click StartButton", "wait 0.5", "hold DownArrow", "wait 1", "release DownArrow", "wait 0.5");
			Challenge challenge = ChallengeManager.Instance.CurrentChallenge;
			Assert.Equal(rank, challenge.Rank);
			Assert.Equal(id, challenge.LevelID);
			return challenge;
		}

		/// <summary>
		/// Runs Player commands; a command the scene cannot carry out fails the test.
		/// </summary>
		static void Do(params string[] lines)
		{
			var output = new StringWriter();
			var commands = new Commands(output);
			foreach (string line in lines.SelectMany(l => l.Split(';')))
				commands.Execute(line.Trim());
			Assert.Equal(string.Empty, output.ToString());
		}

		/// <summary>
		/// Ends the level at its goal and returns whether the challenge was completed.
		/// </summary>
		static bool Finish(Challenge challenge)
		{
			Do("touch Momo LevelEnd", "wait 1");
			return ChallengeManager.Instance.CompletedChallengeThisLevel == challenge && challenge.Completed;
		}

		static string HudText()
		{
			return HUDController.Instance.ChallengeLabel.text;
		}

		/// <summary>
		/// The cycle from the Player: the next-challenge screen shows the level's active challenge,
		/// the HUD its briefing; met and the level finished, it is completed on the victory screen
		/// and the next rank is active, and after a restart on the same save the next start shows
		/// that rank.
		/// </summary>
		[Fact]
		public void MetChallengeCompletesAtLevelEndAndTheNextRankSurvivesARestart()
		{
			string prefs = TestWorld.NewPrefsFile();
			Host.Boot(prefs);
			ScoreLevel mandrake = Level(LevelName.Mandrake);
			Challenge first = ChallengeManager.Instance.ActiveChallenge(mandrake);
			Assert.Equal(1, first.Rank);
			Do("click PlayButton", "wait 6");
			Assert.Contains("NextChallenge/ChallengeTitle: " + first.Formatted_Title, Commands.Screen());
			Assert.Null(ChallengeManager.Instance.CurrentChallenge);

			Do("click StartButton", "wait 0.5");
			Assert.Same(first, ChallengeManager.Instance.CurrentChallenge);
			Assert.Equal(first.Formatted_Briefing, HudText());
			Do("hold DownArrow", "wait 1", "release DownArrow", "touch Momo LevelEnd", "wait 1");
			Assert.Same(first, ChallengeManager.Instance.CompletedChallengeThisLevel);
			Assert.True(first.Completed);
			Assert.Equal(2, ChallengeManager.Instance.ActiveChallenge(mandrake).Rank);
			Assert.Contains("ChallengeContainer/ChallengeTitle: " + first.Formatted_Title, Commands.Screen());
			Assert.Equal(5, PointsManager.Instance.ChallengeBonusPercentage);
			ChallengeCompleteController.Instance.Show();
			Assert.Equal(first.Formatted_Title, ChallengeCompleteController.Instance.ChallengeTitle.text);
			Assert.Equal(new[] { true, false, false, false, false }, ChallengeCompleteController.Instance.CompleteIcons.Select(i => i.enabled));
			Assert.Equal(new[] { true, false, false, false, false }, ChallengeCompleteController.Instance.newIcons.Select(i => i.enabled));

			Host.Boot(prefs);
			mandrake = Level(LevelName.Mandrake);
			Challenge second = ChallengeManager.Instance.ActiveChallenge(mandrake);
			Assert.Equal(2, second.Rank);
			Assert.Equal(new[] { 1 }, ChallengeManager.Instance.GetCompletedChallengesForLevel(mandrake).Select(c => c.Rank));
			Do("click PlayButton", "wait 2", "click Mandrake", "wait 6");
			Assert.Contains("NextChallenge/ChallengeTitle: " + second.Formatted_Title, Commands.Screen());
		}

		/// <summary>
		/// Kinds that count the parts they watch: met once each has fired, not met with one left.
		/// The stalactite case breaks only the three shown stalactites, which the challenge finds
		/// both in its group and among the active blocks: each counts once.
		/// </summary>
		[Theory]
		[InlineData(LevelName.Mandrake, 2, "TableStar1 TableStar2 TableStar3", true)]
		[InlineData(LevelName.Mandrake, 2, "TableStar1 TableStar3", false)]
		[InlineData(LevelName.Superman, 4, "Block1 Block2 Block3", true)]
		[InlineData(LevelName.Superman, 4, "Block1 Block3", false)]
		[InlineData(LevelName.Catwoman, 3, "Block1 Block2 Block3 Stalactite1 Stalactite2 Stalactite3", true)]
		[InlineData(LevelName.Catwoman, 3, "Stalactite1 Stalactite2 Stalactite3", false)]
		[InlineData(LevelName.Wolverine, 2, "SecretDoor1 SecretDoor2", true)]
		[InlineData(LevelName.Wolverine, 2, "SecretDoor2", false)]
		[InlineData(LevelName.Wolverine, 1, "SecretRoom SecretDoor1", true)]
		[InlineData(LevelName.Wolverine, 1, "SecretRoom", false)]
		[InlineData(LevelName.Wolverine, 3, "Slalom1 Slalom2 Slalom3 SecretDoor1", true)]
		[InlineData(LevelName.Wolverine, 3, "Slalom1 SecretStar Slalom2 Slalom3 SecretDoor1", false)]
		[InlineData(LevelName.Silversurfer, 2, "ChallengeTarget1 ChallengeTarget2", false)]
		public void CountingKindsAreMetOnceEveryWatchedPartFired(LevelName level, int rank, string touched, bool met)
		{
			Challenge challenge = Play(level, rank);
			foreach (string part in touched.Split(' '))
				Do("touch Momo " + part, "wait 0.1");
			Assert.Equal(met, Finish(challenge));
		}

		/// <summary>
		/// Kinds that count flipper shots (the ball on a flipper as it swings up): each flipper's
		/// uses, all shots, shots before the targets are hit, and which flipper the ball last left
		/// before it hit a target.
		/// </summary>
		[Theory]
		[InlineData(LevelName.Mandrake, 3, 10, 10, "", true)]
		[InlineData(LevelName.Mandrake, 3, 11, 0, "", false)]
		[InlineData(LevelName.Superman, 3, 15, 15, "", true)]
		[InlineData(LevelName.Superman, 3, 16, 15, "", false)]
		[InlineData(LevelName.Silversurfer, 2, 15, 0, "ChallengeTarget1 ChallengeTarget2 ChallengeTarget3", true)]
		[InlineData(LevelName.Silversurfer, 2, 16, 0, "ChallengeTarget1 ChallengeTarget2 ChallengeTarget3", false)]
		[InlineData(LevelName.Silversurfer, 1, 1, 0, "Target1 Target2 AnimatedTarget", true)]
		[InlineData(LevelName.Silversurfer, 1, 0, 1, "Target1 Target2 AnimatedTarget", false)]
		public void FlipperKindsCountTheShots(LevelName level, int rank, int left, int right, string touched, bool met)
		{
			Challenge challenge = Play(level, rank);
			for (int i = 0; i < left + right; i++)
			{
				// The ball comes to rest on the flipper, unless it still lies on it from the shot
				// before (the stand-in table has no slope to roll it back).
				string side = i < left ? "Left" : "Right";
				if (!TableContacts.AreTouching(GameObject.Find("Momo"), GameObject.Find(side + "Flipper")))
					Do("touch Momo " + side + "Flipper");
				Do("hold " + side + "Arrow", "wait 0.1", "release " + side + "Arrow", "wait 0.5");
			}
			foreach (string part in touched.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries))
				Do("touch Momo " + part, "wait 0.1");
			Assert.Equal(met, Finish(challenge));
		}

		/// <summary>
		/// Kinds that are met unless something happens in play: time running out (the level's
		/// clock, the time between points), a bell rung twice, a life lost, the loot box broken, a
		/// precision target left until its time is up.
		/// </summary>
		[Theory]
		[InlineData(LevelName.Mandrake, 4, "wait 100", true)]
		[InlineData(LevelName.Mandrake, 4, "wait 121", false)]
		[InlineData(LevelName.Superman, 2, "wait 8; touch Momo TableStar1; wait 8; touch Momo TableStar2; wait 5", true)]
		[InlineData(LevelName.Superman, 2, "wait 8; touch Momo TableStar1; wait 11", false)]
		[InlineData(LevelName.Superman, 1, "touch Momo Bell1; touch Momo Bell2", true)]
		[InlineData(LevelName.Superman, 1, "touch Momo Bell1; touch Momo Bell2; touch Momo Bell1", false)]
		[InlineData(LevelName.Mandrake, 5, "touch Momo TableStar1; wait 3", true)]
		[InlineData(LevelName.Mandrake, 5, "touch Momo Drain; wait 3", false)]
		[InlineData(LevelName.Catwoman, 1, "touch Momo Block1", true)]
		[InlineData(LevelName.Catwoman, 1, "touch Momo Lootbox; wait 1", false)]
		[InlineData(LevelName.Loki, 2, "touch Momo PrecisionStrikeZone1; touch Momo PrecisionTarget11; touch Momo PrecisionTarget12; touch Momo PrecisionStrikeZone2; touch Momo PrecisionTarget21; touch Momo PrecisionTarget22", true)]
		[InlineData(LevelName.Loki, 2, "touch Momo PrecisionStrikeZone1; touch Momo PrecisionTarget11; wait 21", false)]
		public void KindsMetUnlessPlayBreaksTheirRule(LevelName level, int rank, string script, bool met)
		{
			Challenge challenge = Play(level, rank);
			Do(script);
			Assert.Equal(met, Finish(challenge));
		}

		const string Drain = "touch Momo Drain; wait 3";
		const string AllOwls = Drain + "; touch Momo Owl1; touch Momo Owl2; touch Momo OwlSpawnZone; wait 3; touch Momo ChallengeOwl1; touch Momo OwlSpawnZone; wait 3; touch Momo ChallengeOwl2";
		const string TwelveStars = "; wait 3; touch Momo LootStar(Clone); touch Momo LootStar(Clone); touch Momo LootStar(Clone); touch Momo LootStar(Clone); touch Momo LootStar(Clone); touch Momo LootStar(Clone); touch Momo LootStar(Clone); touch Momo LootStar(Clone); touch Momo LootStar(Clone); touch Momo LootStar(Clone); touch Momo LootStar(Clone); touch Momo LootStar(Clone)";

		/// <summary>
		/// Kinds played against the owls (the drain's cannon leaves them open to a hit; the
		/// challenge owls drop in a wave each while the ball is in their zone) and the stars that
		/// owls and the loot box drop: all defeated, one at a time, never too long apart, the gem
		/// owl's gem found, every dropped star picked up before it fades.
		/// </summary>
		[Theory]
		[InlineData(LevelName.Batman, 1, AllOwls + "; wait 31", true)]
		[InlineData(LevelName.Batman, 1, Drain + "; touch Momo Owl1; wait 31", false)]
		[InlineData(LevelName.Batman, 2, AllOwls + TwelveStars, true)]
		[InlineData(LevelName.Batman, 2, Drain + "; touch Momo Owl1; wait 33", false)]
		[InlineData(LevelName.Batman, 3, Drain + "; touch Momo OwlSpawnZone; wait 3; touch Momo ChallengeOwl1; touch Momo OwlSpawnZone; wait 3; touch Momo ChallengeOwl2", true)]
		[InlineData(LevelName.Batman, 4, AllOwls, true)]
		[InlineData(LevelName.Batman, 5, Drain + "; touch Momo Owl1; touch Momo HiddenGem", true)]
		[InlineData(LevelName.Batman, 5, Drain + "; touch Momo Owl1", false)]
		[InlineData(LevelName.Catwoman, 2, "touch Momo Lootbox; wait 3; touch Momo LootStar(Clone); touch Momo LootStar(Clone); touch Momo LootStar(Clone)", true)]
		[InlineData(LevelName.Catwoman, 2, "touch Momo Lootbox; wait 3; touch Momo LootStar(Clone); touch Momo LootStar(Clone)", false)]
		public void OwlAndLootKindsFollowTheDefeatsAndTheDroppedStars(LevelName level, int rank, string script, bool met)
		{
			Challenge challenge = Play(level, rank);
			Do(script);
			Assert.Equal(met, Finish(challenge));
		}

		/// <summary>
		/// An owl kind's rule that the table's own waves never break: two challenge owls standing at
		/// once (the second wave dropped early).
		/// </summary>
		[Fact]
		public void KillOwlsOneByOneFailsWhenTwoChallengeOwlsStand()
		{
			Challenge challenge = Play(LevelName.Batman, 3);
			Do("touch Momo OwlSpawnZone", "wait 3");
			GameObject.Find("ChallengeOwl2").GetComponent<GuardSpawn>().Spawn();
			Do("wait 3");
			Assert.Equal(challenge.Formatted_Failed_sentence, HudText());
			Do(Drain, "touch Momo ChallengeOwl1", "touch Momo ChallengeOwl2");
			Assert.False(Finish(challenge));
		}

		/// <summary>
		/// The drain leaves the owls confused and Fry attacks one; its confusion running out with no
		/// owl defeated ends the attack and fails Accuracy.
		/// </summary>
		[Fact]
		public void AccuracyFailsWhenAnAttackOfFryDefeatsNoOwl()
		{
			Challenge challenge = Play(LevelName.Batman, 4);
			Do(Drain);
			Assert.Equal(FryState.AttackingGuard, Fry.Instance.State);
			Do("wait 60");
			Assert.Equal(FryState.Following, Fry.Instance.State);
			Assert.Equal(challenge.Formatted_Failed_sentence, HudText());
			Do(AllOwls);
			Assert.False(Finish(challenge));
		}

		/// <summary>
		/// The panda kinds, with the stick hits that the panda fight's stages report
		/// (Panda.StickHit): the stick hit only while on the left, every star the stick drops
		/// picked up, each stage's stars collected before the panda moves on.
		/// </summary>
		[Theory]
		[InlineData(2, true, 0, "touch Momo PandaStick", true)]
		[InlineData(2, false, 0, "touch Momo PandaStick", false)]
		[InlineData(3, true, 9, "wait 3; touch Momo LootStar(Clone); touch Momo LootStar(Clone); touch Momo LootStar(Clone); touch Momo LootStar(Clone); touch Momo LootStar(Clone); touch Momo LootStar(Clone); touch Momo LootStar(Clone); touch Momo LootStar(Clone); touch Momo LootStar(Clone)", true)]
		[InlineData(3, true, 1, "wait 35", false)]
		[InlineData(4, true, 0, "touch Momo Stage1Star1; touch Momo Stage1Star2; hit 4; touch Momo Stage2Star1; touch Momo Stage2Star2", true)]
		[InlineData(4, true, 0, "touch Momo Stage1Star1; hit 4; touch Momo Stage1Star2; touch Momo Stage2Star1; touch Momo Stage2Star2", false)]
		[InlineData(4, true, 0, "touch Momo Stage2Star1; touch Momo Stage2Star2", false)]
		public void PandaKindsFollowTheStickAndItsStars(int rank, bool stickLeft, int hits, string script, bool met)
		{
			Challenge challenge = Play(LevelName.Aquaman, rank);
			Panda.Instance.StickLeft = stickLeft;
			for (int i = 0; i < hits; i++)
				Panda.Instance.StickHit();
			foreach (string line in script.Split(';'))
			{
				if (line.Trim().StartsWith("hit "))
				{
					for (int i = int.Parse(line.Trim().Substring(4)); i > 0; i--)
						Panda.Instance.StickHit();
					Do("wait 0.1");
				}
				else
					Do(line);
			}
			Assert.Equal(met, Finish(challenge));
		}

		/// <summary>
		/// Kinds met by finishing the level are not met when it is lost: the last life drained,
		/// the game-over screen, and the same challenge still to play.
		/// </summary>
		[Theory]
		[InlineData(LevelName.Mandrake, 1)]
		[InlineData(LevelName.Greenlantern, 4)]
		public void KindsMetByFinishingAreNotMetWhenTheLevelIsLost(LevelName level, int rank)
		{
			Challenge challenge = Play(level, rank);
			Do(Drain, Drain, Drain, "wait 2");
			Assert.Equal(0, InventoryManager.Instance.LivesLeft);
			Assert.False(GameOverPanelController.Instance.Hidden);
			// Play has stopped for the challenge: reaching the end now records nothing.
			ChallengeManager.Instance.OnLevelCompleted();
			Assert.Null(ChallengeManager.Instance.CompletedChallengeThisLevel);
			Assert.False(challenge.Completed);
			Assert.Same(challenge, ChallengeManager.Instance.ActiveChallenge(Level(level)));
		}

		[Fact]
		public void SuperKutonMakesKutonStrongerAndIsMetByFinishing()
		{
			Challenge challenge = Play(LevelName.Greenlantern, 4);
			Assert.True(Kuton.Instance.SuperKuton);
			Assert.True(Finish(challenge));
		}
	}
}
