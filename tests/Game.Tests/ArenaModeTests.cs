using System.Collections.Generic;
using System.IO;
using System.Linq;
using HutongGames.PlayMaker.Actions;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The arena (Magneto) as the Player builds it: the level FSM runs the generator's waves, which
	/// the ball clears through `touch`; frames on the simulated clock.
	/// </summary>
	public class ArenaModeTests
	{
		private static ArenaWaveGenerator Generator
		{
			get { return ArenaWaveGenerator.Instance; }
		}

		private static string FsmState
		{
			get { return Commands.Find("LevelFSM").GetComponent<PlayMakerFSM>().Fsm.ActiveState.Name; }
		}

		private static void StartArena()
		{
			LevelFlowTests.Boot();
			GameManager.Instance.StartLevel(GameManager.Instance.GetLevel(LevelName.Magneto), false);
			Host.RunSeconds(5f);
			Assert.True(GameManager.LevelStarted);
		}

		/// <summary>`touch Momo name`, which must be taken.</summary>
		private static void Touch(string name)
		{
			Touch("Momo", name);
		}

		private static void Touch(string a, string b)
		{
			var output = new StringWriter();
			new Commands(output).Execute("touch " + a + " " + b);
			Assert.Equal(string.Empty, output.ToString());
		}

		/// <summary>The ball touches the object, then leaves it for the left flipper.</summary>
		private static void Hit(GameObject go)
		{
			Assert.Null(TableContacts.Touch(Commands.Find("Momo"), go));
			Host.Step();
			if (go.activeInHierarchy && go.collider.enabled)
				Touch("LeftFlipper");
		}

		/// <summary>
		/// Clears the current wave as a player does: once its parts have dropped in, through the
		/// drain first if it holds owls (which confuses them), then every trigger hit as often as
		/// it takes.
		/// </summary>
		private static void ClearWave()
		{
			ArenaWave wave = Generator.CurrentWave;
			Host.RunSeconds(2f);
			if (wave.Triggers.Any(t => t is Guard))
			{
				Touch("Drain");
				Host.RunSeconds(3f);
			}
			foreach (GameTrigger trigger in wave.Triggers)
			{
				var box = trigger as Lootbox;
				for (int i = 0; i < (box != null ? box.HitsTillBreak : 1); i++)
					Hit(trigger.gameObject);
			}
			Host.Step();
		}

		/// <summary>The reward after a wave is touched; the next wave starts half a second later.</summary>
		private static void TakeReward()
		{
			Hit(Generator.WaveReward);
			Host.RunSeconds(1f);
		}

		/// <summary>Clears waves until the one of this (zero-based) number runs.</summary>
		private static void PlayTo(int waveNumber)
		{
			while (Generator.WaveNumber < waveNumber)
			{
				ClearWave();
				TakeReward();
			}
		}

		[Fact]
		public void AWaveCompletesWhenAllItsTriggersFiredAndAfterTheRewardTheNextOneStarts()
		{
			StartArena();
			ArenaWave first = Generator.CurrentWave;
			Assert.Contains(first, Generator.E1);
			Assert.Contains("HUD/ArenaBonusHUD/Wave: 1", Commands.Screen());
			Assert.Equal(LevelScene.ArenaWaveState, FsmState);

			GameTrigger[] targets = first.Triggers;
			for (int i = 0; i < targets.Length - 1; i++)
				Touch(targets[i].name);
			Assert.Equal(LevelScene.ArenaWaveState, FsmState);
			Assert.False(Generator.WaveReward.activeSelf);

			Touch(targets[targets.Length - 1].name);
			Assert.Equal(LevelScene.ArenaLootState, FsmState);
			Assert.True(Generator.WaveReward.activeSelf);
			Assert.All(targets, t => Assert.False(t.gameObject.activeSelf));
			Assert.Equal(500 * targets.Length, PointsManager.Instance.InGamePoints);

			Touch("WaveReward");
			Host.RunSeconds(1f);
			Assert.Contains(Generator.CurrentWave, Generator.E2);
			Assert.True(Generator.CurrentWave.gameObject.activeSelf);
			Assert.Equal(LevelScene.ArenaWaveState, FsmState);
			Assert.False(Generator.WaveReward.activeSelf);
			Assert.Contains("HUD/ArenaBonusHUD/Wave: 2", Commands.Screen());
			Assert.Contains("HUD/ArenaBonusHUD/Points: " + PointsManager.Instance.InGamePoints, Commands.Screen());
		}

		[Fact]
		public void CyvitrasWaveLaunchesHerBallAndItsEndTakesHerOutOfTheDrainAndOffTheTable()
		{
			StartArena();
			PlayTo(6);
			var wave = (CyvitraArenaWave)Generator.CurrentWave;
			Assert.Contains(wave, Generator.M1);
			BallController cyvitra = wave.cyvitra;
			Rigidbody ball = cyvitra.PinballRigidBody;
			Assert.Equal(LevelScene.CyvitraLayer, ball.gameObject.layer);
			Assert.False(ball.isKinematic);
			Assert.True(ball.velocity.z > 90f);
			// Her own inventory is not the level's, and low fidelity strips her sparkles.
			Assert.NotSame(cyvitra.GetComponent<InventoryManagerCyvitra>(), InventoryManager.Instance);
			Assert.False(cyvitra.transform.Find("Sparkles").gameObject.activeSelf);

			int lives = InventoryManager.Instance.LivesLeft;
			Touch("Cyvitra", "Drain");
			Host.RunSeconds(1f);
			Assert.True(ball.isKinematic);
			Assert.Equal(3, Cyvitra.Instance.LivesLeft);
			Assert.Equal(lives, InventoryManager.Instance.LivesLeft);

			// The camera takes in the whole arena once both balls have been at its top.
			Touch("ArenaTopSwitch");
			Assert.Equal(150f, MomoCam.Instance.DistanceCameraMomo);
			Touch("Cyvitra", "ArenaTopSwitch");
			Assert.Equal(200f, MomoCam.Instance.DistanceCameraMomo);

			foreach (GameTrigger target in wave.Triggers)
				Touch(target.name);
			Host.RunSeconds(3f);
			Assert.True(ball.isKinematic);
			Assert.False(cyvitra.gameObject.activeSelf);
			Assert.False(cyvitra._pinballVisualsTransform.gameObject.activeInHierarchy);
			Assert.False(ball.GetComponent<BallInAirControl>().ShadowObject.gameObject.activeSelf);
			Assert.Equal(LevelScene.ArenaLootState, FsmState);
		}

		/// <summary>
		/// Cyvitra's lives: the arena takes none; elsewhere each loss is reported, and the last one
		/// fails the level, except in Loki's.
		/// </summary>
		[Theory]
		[InlineData(LevelName.Magneto, 3, 3, 0, false)]
		[InlineData(LevelName.Mandrake, 3, 2, 1, false)]
		[InlineData(LevelName.Mandrake, 1, 0, 1, true)]
		[InlineData(LevelName.Loki, 1, 0, 1, false)]
		public void CyvitraLosesALifeAndReportsItOutsideTheArena(LevelName level, int lives, int livesAfter, int reports, bool failed)
		{
			LevelFlowTests.Boot();
			GameManager.Instance.StartLevel(GameManager.Instance.GetLevel(level), false);
			Host.RunSeconds(5f);
			Cyvitra cyvitra = Cyvitra.Instance ?? new GameObject("Cyvitra").AddComponent<Cyvitra>();
			cyvitra.SetLifeCount(lives);
			int reported = 0;
			cyvitra.LifeLostEvent += () => reported++;

			cyvitra.LoseLife("draincannon");
			Host.RunSeconds(1f);

			Assert.Equal(livesAfter, cyvitra.LivesLeft);
			Assert.Equal(reports, reported);
			Assert.Equal(failed, !GameOverPanelController.Instance.Hidden);
		}

		[Fact]
		public void APrecisionStrikeWaveEndsWhenEachOfItsTargetsIsHit()
		{
			StartArena();
			PlayTo(2);
			var wave = (PrecisionStrikeArenaWave)Generator.CurrentWave;
			Assert.Contains(wave, Generator.E3);
			int points = PointsManager.Instance.InGamePoints;

			foreach (GameTrigger trigger in wave.Triggers)
			{
				Assert.Equal(LevelScene.ArenaWaveState, FsmState);
				Touch(trigger.name);
				Assert.True(((PrecisionStrikeTarget)trigger).hit);
				Assert.False(trigger.gameObject.activeSelf);
			}

			Assert.Equal(LevelScene.ArenaLootState, FsmState);
			Assert.Equal(points + 250 * wave.Triggers.Length, PointsManager.Instance.InGamePoints);
			Assert.False(Commands.Find("StrikeZone").activeInHierarchy);
		}

		[Fact]
		public void ALootBoxBreaksAfterItsHitsAndThrowsStarsToPickUp()
		{
			StartArena();
			PlayTo(1);
			ArenaWave wave = Generator.CurrentWave;
			Assert.Contains(wave, Generator.E2);
			var box = (Lootbox)wave.Triggers[0];

			for (int i = 1; i < box.HitsTillBreak; i++)
				Hit(box.gameObject);
			Assert.False(box.IsTriggered);
			Hit(box.gameObject);
			Assert.True(box.IsTriggered);
			Assert.Equal(LevelScene.ArenaLootState, FsmState);
			Host.RunSeconds(2f);

			LootStar star = Object.FindObjectsOfType(typeof(LootStar)).Cast<LootStar>().First(s => s.collider.enabled);
			int points = PointsManager.Instance.InGamePoints;
			Touch(star.name);
			Assert.Equal(points + 100, PointsManager.Instance.InGamePoints);
			Assert.Equal(1, box.NumberOfStarsPickedUp);
			Host.RunSeconds(2f);
			Assert.False(box.gameObject.activeSelf);
		}

		/// <summary>
		/// Owls drop in; they take a hit only once the drain's cannon has confused them. Defeated,
		/// they fade away, and the first one sinks out of view with its wave.
		/// </summary>
		[Fact]
		public void AnOwlWaveDropsInAndEndsWithTheOwlsHitAfterTheDrainsCannon()
		{
			StartArena();
			PlayTo(3);
			ArenaWave wave = Generator.CurrentWave;
			Assert.Contains(wave, Generator.E4);
			var first = (Guard)wave.Triggers[0];
			Assert.True(first.transform.position.y > 100f);
			Host.RunSeconds(2f);
			Assert.Equal(5f, first.transform.position.y, 2);

			Hit(first.gameObject);
			Assert.False(first.Defeated);
			int lives = InventoryManager.Instance.LivesLeft;
			Touch("Drain");
			Host.RunSeconds(3f);
			Assert.Equal(lives - 1, InventoryManager.Instance.LivesLeft);
			foreach (GameTrigger owl in wave.Triggers)
				Hit(owl.gameObject);

			Assert.All(wave.Triggers, owl => Assert.True(((Guard)owl).Defeated));
			Assert.Equal(LevelScene.ArenaLootState, FsmState);
			Host.RunSeconds(2.5f);
			Assert.Equal(5f - 100f, first.transform.position.y, 0);
			Host.RunSeconds(4f);
			Assert.All(wave.Triggers, owl => Assert.False(owl.gameObject.activeSelf));
		}

		/// <summary>
		/// The reward wave's heart owl drops in only below three lives; confused by the drain (a
		/// life) and hit, it drops a heart that gives the life back.
		/// </summary>
		[Theory]
		[InlineData(3, false)]
		[InlineData(2, true)]
		public void TheRewardWavesHeartOwlComesBelowThreeLivesAndItsHeartGivesALifeBack(int lives, bool comes)
		{
			StartArena();
			PlayTo(4);
			ClearWave();
			InventoryManager.Instance.SetLifeCount(lives);
			TakeReward();
			Assert.Same(Generator.RewardWave1, Generator.CurrentWave);
			Host.RunSeconds(2f);
			Assert.Equal(comes, Commands.Find("HeartOwl").activeSelf);
			if (!comes)
				return;

			Touch("Drain");
			Host.RunSeconds(3f);
			Assert.Equal(lives - 1, InventoryManager.Instance.LivesLeft);
			Touch("HeartOwl");
			Host.RunSeconds(1f);
			LootHeart heart = (LootHeart)Object.FindObjectOfType(typeof(LootHeart));
			Assert.True(heart.collider.enabled);
			Touch(heart.name);
			Assert.Equal(lives, InventoryManager.Instance.LivesLeft);
			Assert.False(heart.gameObject.activeSelf);
		}

		[Fact]
		public void ABombCostsALifeAndGoesAndTheWavesEndDefusesTheOthers()
		{
			StartArena();
			PlayTo(4);
			Assert.Same(Generator.BombWave1, Generator.CurrentWave);
			Host.RunSeconds(2f);
			int lives = InventoryManager.Instance.LivesLeft;

			Touch("Bomb1");
			Assert.Equal(lives - 1, InventoryManager.Instance.LivesLeft);
			Assert.False(Commands.Find("Bomb1").activeSelf);
			Host.RunSeconds(2f);

			ClearWave();
			Assert.Equal(LevelScene.ArenaLootState, FsmState);
			Bomb[] bombs = Generator.BombWave1.GetComponentsInChildren<Bomb>(true);
			Assert.All(bombs, b => Assert.False(b.gameObject.activeSelf));
		}

		[Fact]
		public void LosingTheLastLifeEndsTheArenaInItsVictoryPanelWithTheScore()
		{
			LevelFlowTests.Boot();
			ProgressionManager.Instance.SetBeenPlayed(GameManager.Instance.GetLevel(LevelName.Mandrake));
			ProgressionManager.Instance.Unlock(LevelName.Magneto);
			LevelFlowTests.Click("PlayButton");
			Host.RunSeconds(1f);
			LevelFlowTests.Click("Magneto");
			Host.RunSeconds(5f);
			LevelFlowTests.Click("StartButton");
			Host.RunSeconds(1f);
			ClearWave();
			TakeReward();
			int score = PointsManager.Instance.InGamePoints;
			Assert.True(score > 0);

			for (int i = 0; i < 2; i++)
			{
				Touch("Drain");
				Host.RunSeconds(3f);
			}
			// The last one is taken half a second in; a second later the arena is over.
			Touch("Drain");
			Host.RunSeconds(1.6f);

			Assert.False(Generator.gameObject.activeSelf);
			Assert.False(Generator.completedGame);
			Assert.False(ArenaVictoryPanelController.Instance.Hidden);
			Host.RunSeconds(10f);
			Assert.Contains("VictoryContainer/TotalScore: " + score, Commands.Screen());
			Assert.False(GameManager.Instance.GetLevel(LevelName.Loki).Locked);
		}

		/// <summary>
		/// The run: one wave of each pool, easy, then medium, then hard, with a bomb wave and a
		/// reward wave between them; clearing the last wave completes the arena.
		/// </summary>
		[Fact]
		public void TheRunTakesAWaveOfEachPoolFromEasyToHardAndItsLastWaveWinsTheArena()
		{
			StartArena();
			InventoryManager.Instance.SetLifeCount(10);
			ArenaWaveGenerator g = Generator;
			var pools = new List<ArenaWave[]>
			{
				g.E1, g.E2, g.E3, g.E4, new[] { g.BombWave1 }, new[] { g.RewardWave1 },
				g.M1, g.M2, g.M3, g.M4, new[] { g.BombWave2 }, new[] { g.RewardWave2 },
				g.H1, g.H2, g.H3, g.H4, new[] { g.BombWave3 }, new[] { g.LastWave },
			};
			for (int i = 0; i < pools.Count; i++)
			{
				Assert.Equal(i, g.WaveNumber);
				Assert.Contains(g.CurrentWave, pools[i]);
				ClearWave();
				if (i < pools.Count - 1)
					TakeReward();
			}

			Host.RunSeconds(0.3f);
			Assert.Equal(LevelScene.ArenaCompletedState, FsmState);
			Assert.True(g.completedGame);
			Assert.False(ArenaVictoryPanelController.Instance.Hidden);
		}

		[Theory]
		[InlineData(0)]
		[InlineData(7)]
		public void TheShuffleKeepsEveryElement(int count)
		{
			List<int> list = Enumerable.Range(0, count).ToList();
			ListP.Shuffle(list);
			Assert.Equal(Enumerable.Range(0, count), list.OrderBy(x => x));
		}

		/// <summary>
		/// The wave action lets go of the generator's Completed at the first completion, so a
		/// state that stays after it does not answer a later one.
		/// </summary>
		[Fact]
		public void TheWaveActionAnswersOneCompletionOnly()
		{
			StartArena();
			var fsm = new GameObject("WatchFSM").AddComponent<PlayMakerFSM>();
			fsm.Fsm.AddState("Wave", new ArenaWaveTrigger());
			fsm.Fsm.AddState("End");
			fsm.Fsm.AddTransition("Wave", "Endlevel", "End");
			Host.Step();

			ClearWave();
			Assert.Equal("Wave", fsm.Fsm.ActiveState.Name);
			Generator.IsFinalWave = true;
			Generator.WaveCompleted();

			Assert.Equal("Wave", fsm.Fsm.ActiveState.Name);
		}
	}
}
