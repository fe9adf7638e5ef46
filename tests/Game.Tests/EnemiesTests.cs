using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The owls, Kuton, the panda and Fry in the level scenes that hold them, played with the
	/// Player's commands (touch, wait) from the start button of the next-challenge screen.
	/// </summary>
	public class EnemiesTests
	{
		/// <summary>
		/// Boots on a new save, starts the level as the level select does and presses start.
		/// </summary>
		static void Start(LevelName id)
		{
			LevelFlowTests.Boot();
			GameManager.Instance.StartLevel(GameManager.Instance.GetLevel(id));
			Host.RunSeconds(6f);
			Do("click StartButton", "wait 0.5");
			Assert.True(GameManager.LevelStarted);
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

		static T Find<T>(string name) where T : Component
		{
			return Commands.Find(name).GetComponent<T>();
		}

		static string ActiveState
		{
			get { return Find<PlayMakerFSM>("LevelFSM").Fsm.ActiveState.Name; }
		}

		static int OwlsSlain
		{
			get { return StatsManager.Instance.GetStat(StatsManager.Instance.OwlsSlainStat).count; }
		}

		/// <summary>The drain's cannon swallows the ball and fires it back, leaving every owl confused.</summary>
		const string ConfuseOwls = "touch Momo Drain; wait 3";

		static LootStar[] LandedLoot()
		{
			return UnityEngine.Object.FindObjectsOfType(typeof(LootStar)).Cast<LootStar>()
				.Where(s => s.gameObject.activeInHierarchy && s.collider.enabled).ToArray();
		}

		[Fact]
		public void TheBallDefeatsAConfusedOwlWhichDropsLootThatScores()
		{
			Start(LevelName.Superman);
			var owl = Find<HomingGuard>("Owl");
			int slain = OwlsSlain;
			Do(ConfuseOwls);
			Assert.True(owl.IsVulnerable);

			Do("touch Momo Owl", "wait 1");
			Assert.True(owl.Defeated);
			Assert.True(owl.IsTriggered);
			Assert.Equal(slain + 1, OwlsSlain);
			Assert.Equal(owl.MaxLoot, LandedLoot().Length);

			int points = PointsManager.Instance.InGamePoints;
			Do("touch Momo LootStar(Clone)", "wait 0.1");
			Assert.Equal(owl.MaxLoot - 1, LandedLoot().Length);
			Assert.True(PointsManager.Instance.InGamePoints > points);
			Assert.Contains("PointsPling(Clone)/Text: 100", Commands.Screen());
		}

		/// <summary>
		/// A hit on an owl that is not confused only knocks it back; a confused one is defeated, and
		/// a second hit on it drops and counts nothing more.
		/// </summary>
		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void AHitDefeatsAnOwlOnlyWhileItIsConfused(bool confused)
		{
			Start(LevelName.Silversurfer);
			var owl = Find<FryGuard>("FryGuard");
			int slain = OwlsSlain;
			if (confused)
				Do(ConfuseOwls);
			Vector3 before = owl.transform.position;
			Do("touch Momo FryGuard", "wait 1");
			Assert.Equal(confused, owl.Defeated);
			Assert.Equal(confused ? slain + 1 : slain, OwlsSlain);
			Assert.Equal(confused ? owl.MaxLoot : 0, LandedLoot().Length);
			if (!confused)
			{
				// The FryGuard stands its ground until it starts homing.
				Assert.Equal(before, owl.transform.position);
				return;
			}
			owl.GetHit();
			Host.RunSeconds(1f);
			Assert.Equal(slain + 1, OwlsSlain);
			Assert.Equal(owl.MaxLoot, LandedLoot().Length);
		}

		[Fact]
		public void AWalkingOwlIsKnockedBackByTheBallAndWalksOnTowardsIt()
		{
			Start(LevelName.Superman);
			var owl = Find<HomingGuard>("Owl");
			Transform ball = Find<BallInAirControl>("MomoBall(Clone)").transform;
			float Distance() { return Vector3.Distance(owl.transform.position, ball.position); }

			float start = Distance();
			Host.RunSeconds(1f);
			Assert.True(Distance() < start - 5f);

			Do("touch Momo Owl", "wait 0.5");
			Assert.False(owl.Defeated);
			Assert.True(Distance() > 7f);
		}

		[Fact]
		public void ATurretOwlThrowsAStarAtItsIntervalAndTheStarHurtsTheBall()
		{
			Start(LevelName.Wolverine);
			var owl = Find<TurretGuard>("TurretOwl");
			var seen = new Dictionary<NinjaStar, bool>();
			var throws = new List<float>();
			for (int frame = 0; frame < 500; frame++)
			{
				Host.Step();
				foreach (NinjaStar star in UnityEngine.Object.FindObjectsOfType(typeof(NinjaStar)))
				{
					bool wasActive;
					bool active = star.Knife.activeInHierarchy && !star.Knife.renderer.enabled;
					if ((!seen.TryGetValue(star, out wasActive) || !wasActive) && active)
						throws.Add(Time.time);
					seen[star] = active;
				}
			}
			Assert.True(throws.Count >= 3);
			for (int i = 1; i < throws.Count; i++)
				Assert.InRange(throws[i] - throws[i - 1], owl.TimeBetweenNinjaStars, owl.TimeBetweenNinjaStars + 0.1f);

			// A star shows its preview for 1.5 s, then flies and hurts the ball it meets.
			Host.RunSeconds(1.6f);
			GameObject flying = UnityEngine.Object.FindObjectsOfType(typeof(NinjaStar)).Cast<NinjaStar>()
				.First(s => s.collider.enabled && s.gameObject.activeInHierarchy).gameObject;
			int lives = InventoryManager.Instance.LivesLeft;
			Assert.Null(TableContacts.Touch(Commands.Find("Momo"), flying));
			Host.RunSeconds(0.1f);
			Assert.Equal(lives - 1, InventoryManager.Instance.LivesLeft);
		}

		[Fact]
		public void AWaveDropsItsOwlsAndTheNextComesOnceAllAreDefeated()
		{
			Start(LevelName.Catwoman);
			var first = Find<Guard>("DropOwl1");
			var second = Find<Guard>("DropOwl2");
			var stalker = Find<Guard>("StalkerOwl");
			Assert.False(first.Landed);

			Do("touch Momo OwlDropZone", "wait 2");
			Assert.True(first.Landed);
			Assert.True(first.enabled);
			Assert.False(second.Landed);

			// Staying in the zone while an owl of the wave stands sends nothing more.
			Do("wait 3");
			Assert.False(second.FindChild("Bone_Hip").activeSelf);
			Assert.False(stalker.FindChild("Bone_Hip").activeSelf);

			Do(ConfuseOwls, "touch Momo DropOwl1", "wait 0.5");
			Assert.True(first.Defeated);
			Do("touch Momo OwlDropZone", "wait 0.1");
			Assert.False(Commands.Find("OwlDropZone").activeInHierarchy);
			// The stalker circles until the ball has been in its sight, then dives on it.
			Do("wait 3");
			Assert.True(second.Landed);
			Assert.True(stalker.Landed);
		}

		/// <summary>The fight in Greenlantern, from the minions' landing to the level's end.</summary>
		[Fact]
		public void KutonLosesLivesOnlyWhileVulnerableAndHisStagesRunToTheLevelsEnd()
		{
			Start(LevelName.Greenlantern);
			Kuton kuton = Kuton.Instance;
			Assert.Equal(LevelScene.KutonLives, kuton.LivesLeft);
			Do("wait 2.5");
			Assert.Equal(LevelScene.KutonStageOneState, ActiveState);
			Assert.Equal(2, kuton.BellTrigger.Enemies.Count);

			// Rung while his minions stand, the bell does nothing; so does a hit.
			Do("touch Momo Bell1", "wait 0.2", "touch Momo KutonBody", "wait 0.2");
			Assert.NotEqual(KutonState.Vulnerable, kuton.State);
			Assert.Equal(LevelScene.KutonLives, kuton.LivesLeft);

			Do(ConfuseOwls, "touch Momo KutonOwl1", "wait 0.2", "touch Momo KutonOwl2", "wait 0.2");
			Assert.True(kuton.BellTrigger.AllEnemiesKilled);

			for (int lives = LevelScene.KutonLives; lives > 0; lives--)
			{
				if (lives <= 6)
				{
					// Stages two and three send him into the air after each lost life; his shadow
					// reaching the ball brings him down.
					Assert.True(kuton.InAir());
					Do("touch Momo KutonStalker", "wait 1");
				}
				Do("touch Momo Bell1", "wait 0.2");
				Assert.Equal(KutonState.Vulnerable, kuton.State);
				Do("touch Momo KutonBody", "wait 0.2");
				Assert.Equal(lives - 1, kuton.LivesLeft);
				if (lives > 1)
					Do("wait 1.5");
				if (lives == 7)
					Assert.Equal(LevelScene.KutonStageTwoState, ActiveState);
				if (lives == 4)
					Assert.Equal(LevelScene.KutonStageThreeState, ActiveState);
			}
			// He falls in slow motion, and time runs at its pace again once he is down.
			Do("wait 0.5");
			Assert.True(Time.timeScale < 1f);
			Assert.Equal(LevelScene.EndState, ActiveState);
			Do("wait 3");
			Assert.Equal(1f, Time.timeScale);
			Assert.False(kuton.enabled);
			Assert.Contains("VictoryPanel", Commands.Screen());
		}

		[Fact]
		public void FryFollowsTheBallAndCirclesKutonWhileHeIsVulnerable()
		{
			Start(LevelName.Greenlantern);
			Fry fry = Fry.Instance;
			Transform ball = Find<BallInAirControl>("MomoBall(Clone)").transform;
			Assert.Equal(FryState.Following, fry.State);
			Do("wait 1");
			Assert.True(Vector3.Distance(fry.transform.position, ball.position) < 40f);

			// Before his minions land the bell lists none, so it makes Kuton vulnerable at once.
			Do("touch Momo Bell1", "wait 2");
			Assert.Equal(FryState.AttackingBoss, fry.State);
			Assert.True(fry.IsAttacking);
			Vector3 kuton = Kuton.Instance.transform.position;
			Assert.True(Vector3.Distance(new Vector3(fry.transform.position.x, 0f, fry.transform.position.z), new Vector3(kuton.x, 0f, kuton.z)) < fry.AttackRadius + 5f);

			Do("wait 3.5");
			Assert.Equal(FryState.Following, fry.State);
			Assert.False(fry.IsAttacking);
		}

		/// <summary>
		/// SetFryDialogMode puts Fry at his place around the ball for a dialogue and ends it; it ends
		/// a dialogue only while he talks, so it leaves him attacking Kuton.
		/// </summary>
		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void SetFryDialogModeStartsAndEndsFrysDialogue(bool attacking)
		{
			Start(LevelName.Greenlantern);
			Fry fry = Fry.Instance;
			if (attacking)
			{
				Do("touch Momo Bell1", "wait 0.2");
				Assert.Equal(FryState.AttackingBoss, fry.State);
			}
			else
			{
				RunAction(new SetFryDialogMode { StartDialog = true, angleAroundMomo = 90f, distanceToMomo = 20f });
				Assert.Equal(FryState.Talking, fry.State);
				Vector3 ball = Find<BallInAirControl>("MomoBall(Clone)").transform.position;
				Assert.InRange(fry.transform.position.x - ball.x, 19.9f, 20.1f);
				Assert.InRange(fry.transform.position.z - ball.z, -0.1f, 0.1f);
			}
			RunAction(new SetFryDialogMode { StartDialog = false });
			Assert.Equal(attacking ? FryState.AttackingBoss : FryState.Following, fry.State);
		}

		/// <summary>Runs one action in a state machine of its own, as a dialogue's FSM would.</summary>
		static void RunAction(FsmStateAction action)
		{
			var fsm = new GameObject("ActionFSM").AddComponent<PlayMakerFSM>();
			fsm.Fsm.AddState("Run", action);
			fsm.Fsm.Start();
		}

		/// <summary>
		/// Stage one of the panda (Aquaman) ends after its four hits; each PandaStageTwo then sends
		/// its success event after a hit on the stick, or, when the panda kept the stick through its
		/// holds, its fail event, which starts the same stage again.
		/// </summary>
		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void PandaStageTwoSendsItsSuccessEventAfterTheStickIsHit(bool hitAtOnce)
		{
			Start(LevelName.Aquaman);
			Panda panda = Panda.Instance;
			Assert.Equal(LevelScene.PandaStageOneState, ActiveState);
			for (int hits = 1; hits <= 4; hits++)
			{
				HitStick();
				Do("wait 2.1");
				Assert.Equal(panda.initLifeCount - hits, panda.LivesLeft);
			}
			Assert.Equal(LevelScene.PandaStageTwoState + 1, ActiveState);

			if (!hitAtOnce)
			{
				Do("wait 4.5");
				Assert.Equal(LevelScene.PandaStageTwoState + 1, ActiveState);
				Assert.True(panda.animation.IsPlaying("juggle left") || panda.animation.IsPlaying("juggle right"));
				Assert.Equal(6, panda.LivesLeft);
			}
			HitStick();
			Do("wait 1.2");
			Assert.Equal(LevelScene.PandaStageTwoState + 2, ActiveState);
			Assert.Equal(5, panda.LivesLeft);
		}

		[Fact]
		public void ThePandasLastStageOnThePolesEndsTheLevelAndEachHitButTheLastDropsAStar()
		{
			Start(LevelName.Aquaman);
			Panda panda = Panda.Instance;
			while (panda.LivesLeft > 3)
			{
				HitStick();
				Do("wait 2.1");
			}
			Assert.Equal(LevelScene.PandaStageThreeState, ActiveState);
			while (panda.LivesLeft > 0)
			{
				HitStick();
				// It juggles, and can be hit, only on a pole.
				Assert.Contains(panda.transform.position, Enumerable.Range(1, 3).Select(i => Commands.Find("PandaPole" + i).transform.position));
				Do("wait 1.1");
			}
			Do("wait 0.5");
			Assert.Equal(LevelScene.EndState, ActiveState);
			Assert.Equal(panda.initLifeCount - 1, UnityEngine.Object.FindObjectsOfType(typeof(LootStar)).Cast<LootStar>()
				.Count(s => s.transform.parent == null && s.gameObject.activeInHierarchy));
		}

		/// <summary>
		/// Waits until the stick counts hits, then the ball comes from the pole farthest from the
		/// panda and hits it.
		/// </summary>
		static void HitStick()
		{
			var stick = Find<Collider>("PandaStick");
			var trigger = stick.GetComponent<CollisionTrigger>();
			for (int i = 0; i < 500 && !(stick.enabled && trigger.enabled); i++)
				Host.Step();
			Vector3 panda = Panda.Instance.transform.position;
			GameObject pole = Enumerable.Range(1, 3).Select(i => Commands.Find("PandaPole" + i))
				.OrderBy(p => Vector3.Distance(p.transform.position, panda)).Last();
			Do("touch Momo " + pole.name, "wait 0.04", "touch Momo PandaStick");
		}

		// ---- slips ----

		/// <summary>
		/// A defeated owl stays four seconds, blinks for as long as its DieCurve lasts (1.5 s of its
		/// six keys), then is gone.
		/// </summary>
		[Fact]
		public void ADefeatedOwlBlinksForItsDieCurvesDurationThenIsGone()
		{
			Start(LevelName.Ironman);
			var owl = Find<HomingGuard>("Owl");
			Assert.Equal(6, owl.DieCurve.length);
			Do(ConfuseOwls, "touch Momo Owl", "wait 5.3");
			Assert.True(owl.Defeated);
			Assert.True(owl.gameObject.activeSelf);
			Do("wait 0.5");
			Assert.False(owl.gameObject.activeSelf);
		}

		/// <summary>
		/// Seven stars leave at even slices of the circle (k * 360 / 7 degrees), from an owl, the
		/// state-driven guard, Kuton and a loot box.
		/// </summary>
		[Theory]
		[InlineData("Guard")]
		[InlineData("GuardCleanedUp")]
		[InlineData("Kuton")]
		[InlineData("Lootbox")]
		public void SevenDroppedStarsSpreadEvenlyRoundTheCircle(string dropper)
		{
			Start(dropper == "Kuton" ? LevelName.Greenlantern : LevelName.Superman);
			GameObject lootPrefab = Find<HomingGuard>(dropper == "Kuton" ? "KutonOwl1" : "Owl").LootPrefab;
			Vector3 origin;
			LootStar[] stars;
			switch (dropper)
			{
				case "Guard":
				{
					var owl = Find<HomingGuard>("Owl");
					owl.MaxLoot = 7;
					owl.BeginConfusion();
					origin = owl.GetComponentInChildren<Collider>().transform.position;
					owl.GetHit();
					stars = Dropped(origin);
					break;
				}
				case "GuardCleanedUp":
				{
					var go = new GameObject("CleanedUpOwl");
					go.SetActive(false);
					go.transform.position = new Vector3(-60f, 5f, -40f);
					go.AddComponent<BoxCollider>();
					go.AddComponent<Rigidbody>().isKinematic = true;
					new GameObject("walking_path").transform.parent = go.transform;
					var anim = go.AddComponent<Animation>();
					anim.AddClip(new AnimationClip { name = "idle", length = 1f }, "idle");
					anim.AddClip(new AnimationClip { name = "die", length = 1f }, "die");
					var guard = go.AddComponent<GuardCleanedUp>();
					guard.anim = anim;
					guard.StarPrefab = lootPrefab;
					guard.MaxStars = 7;
					guard.DefaultState = GuardState.Idle;
					go.SetActive(true);
					Host.Step();
					origin = go.transform.position;
					guard.SetState(GuardState.Defeated);
					stars = Dropped(origin);
					break;
				}
				case "Kuton":
				{
					Kuton kuton = Kuton.Instance;
					Do("touch Momo Bell1", "wait 0.2");
					Assert.Equal(KutonState.Vulnerable, kuton.State);
					origin = kuton.transform.position;
					kuton.KutonHit();
					stars = Dropped(origin);
					break;
				}
				default:
				{
					var go = new GameObject("Box");
					go.SetActive(false);
					go.transform.position = new Vector3(-60f, 5f, -40f);
					go.AddComponent<BoxCollider>();
					var box = go.AddComponent<Lootbox>();
					box.StarPrefab = lootPrefab;
					box.TimeBetweenStars = 0.01f;
					Assert.Equal(7, box.MaxStars);
					go.SetActive(true);
					origin = go.transform.position;
					go.SendMessage("OnCollisionEnter", SendMessageOptions.RequireReceiver);
					stars = Dropped(origin);
					break;
				}
			}
			Assert.Equal(7, stars.Length);
			var angles = stars.Select(s =>
			{
				Vector3 d = s.transform.position - origin;
				double a = Math.Atan2(d.z, d.x) * 180.0 / Math.PI;
				return a < -0.01 ? a + 360.0 : a;
			}).OrderBy(a => a).ToArray();
			for (int k = 0; k < 7; k++)
				Assert.InRange(angles[k], k * 360.0 / 7 - 0.2, k * 360.0 / 7 + 0.2);
		}

		/// <summary>The stars let go of near origin, once all are out and on their way.</summary>
		static LootStar[] Dropped(Vector3 origin)
		{
			Host.RunSeconds(0.9f);
			return UnityEngine.Object.FindObjectsOfType(typeof(LootStar)).Cast<LootStar>()
				.Where(s => s.gameObject.activeInHierarchy && s.transform.parent == null
					&& new Vector2(s.transform.position.x - origin.x, s.transform.position.z - origin.z).magnitude > 0.01f
					&& new Vector2(s.transform.position.x - origin.x, s.transform.position.z - origin.z).magnitude < 30f)
				.ToArray();
		}

		/// <summary>
		/// When PandaStageOne ends, the hit clip still playing from its last hit is stopped.
		/// </summary>
		[Fact]
		public void PandaStageOneStopsItsHitClipWhenItEnds()
		{
			LevelFlowTests.Boot();
			GameManager.Instance.StartLevel(GameManager.Instance.GetLevel(LevelName.Aquaman));
			Host.RunSeconds(6f);
			// The level waits for its start button, so its own stages leave the panda alone.
			Panda panda = Panda.Instance;
			Animation anim = panda.animation;
			var clip = new Func<string, AnimationClip>(anim.GetClip);
			var fsm = new GameObject("PandaFSM").AddComponent<PlayMakerFSM>();
			fsm.Fsm.AddState("One", new PandaStageOne
			{
				PandaModel = panda.gameObject, StickTrigger = Find<CollisionTrigger>("PandaStick"), duration = 3f, nTriggersToWait = 1,
				JuggleAnimations = new[] { clip("juggle left") }, HitAnimations = new[] { clip("hit left") },
				SwapAnimations = new[] { clip("swap right to left") }, playMode = PlayMode.StopAll,
			});
			fsm.Fsm.AddState("Done");
			fsm.Fsm.AddTransition("One", HutongGames.PlayMaker.Fsm.FinishedEvent, "Done");
			fsm.Fsm.Start();
			var stick = Find<Collider>("PandaStick");
			Host.Step();
			while (!stick.enabled)
				Host.Step();
			Do("touch Momo PandaStick", "wait 0.5");
			Assert.True(anim.IsPlaying("hit left"));
			Do("wait 0.4");
			Assert.Equal("Done", fsm.Fsm.ActiveState.Name);
			Assert.False(anim.IsPlaying("hit left"));
		}

		/// <summary>
		/// When PandaStageThree is left, its juggle on the pole stops.
		/// </summary>
		[Fact]
		public void PandaStageThreeStopsItsJuggleWhenLeft()
		{
			LevelFlowTests.Boot();
			GameManager.Instance.StartLevel(GameManager.Instance.GetLevel(LevelName.Aquaman));
			Host.RunSeconds(6f);
			Panda panda = Panda.Instance;
			Animation anim = panda.animation;
			var juggle = anim.GetClip("juggle left");
			var fsm = new GameObject("PandaFSM").AddComponent<PlayMakerFSM>();
			fsm.Fsm.AddState("Three", new PandaStageThree
			{
				PandaModel = panda.gameObject, lookAtTarget = panda.gameObject, StickTrigger = Find<CollisionTrigger>("PandaStick"),
				CharacterJuggleTime = 4f, JuggleAnimation = juggle, HitAnimation = anim.GetClip("hit left"), CharacterJumpTime = 2f,
				numberOfJumps = 0, JumpAnimations = new[] { juggle }, playMode = PlayMode.StopAll,
				jumpObjects = new[] { new GameObject("Pole1"), new GameObject("Pole2"), new GameObject("Pole3") },
			});
			fsm.Fsm.AddState("Done");
			fsm.Fsm.AddTransition("Three", "LEAVE", "Done");
			fsm.Fsm.Start();
			Host.Step();
			Assert.True(anim.IsPlaying("juggle left"));

			fsm.Fsm.Event("LEAVE");
			Assert.False(anim.IsPlaying("juggle left"));
		}
	}
}
