using System.IO;
using System.Linq;
using HutongGames.PlayMaker;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The tables' moving parts in the level scenes that hold them, driven as the Player drives
	/// them: the ball's contacts through `touch`, the parts' own state machines, frames on the
	/// simulated clock.
	/// </summary>
	public class MechanismsTests
	{
		/// <summary>
		/// Boots on a new save, starts the level as the level select does, presses the start button
		/// and launches the ball north with the plunger.
		/// </summary>
		static void Play(LevelName id)
		{
			Host.Boot(TestWorld.NewPrefsFile());
			GameManager.Instance.StartLevel(GameManager.Instance.GetLevel(id));
			Host.RunSeconds(6f);
			Do("click StartButton", "wait 0.5", "hold DownArrow", "wait 0.5", "release DownArrow", "wait 0.1");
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

		static T Part<T>(string name) where T : Component
		{
			return Commands.Find(name).GetComponent<T>();
		}

		/// <summary>
		/// The active state of the state machine on the named part.
		/// </summary>
		static string StateOf(string part)
		{
			return Commands.Find(part).GetComponent<PlayMakerFSM>().Fsm.ActiveState.Name;
		}

		static Rigidbody Ball
		{
			get { return ((BallController)Object.FindObjectOfType(typeof(BallController))).PinballRigidBody; }
		}

		static string Touch(string a, string b)
		{
			var output = new StringWriter();
			new Commands(output).Execute("touch " + a + " " + b);
			return output.ToString().Trim();
		}

		[Fact]
		public void TheDoorSwitchOpensTheDoorAndGateAndASecondHitClosesThem()
		{
			Play(LevelName.Silversurfer);
			Assert.Equal("DoorClosed", StateOf("DoorSwitch"));
			Do("touch Momo DoorSwitch", "wait 0.1");
			Assert.Equal("DoorOpening", StateOf("DoorSwitch"));
			Assert.Equal(DoorState.Opening, Door.Instance.CurrentDoorState());
			Assert.Contains("animation door_unlock", Commands.Show("DoorModel"));
			Do("wait 1.5");
			Assert.Equal(DoorState.Open, Door.Instance.CurrentDoorState());
			Assert.Equal("Door has no active collider", Touch("Momo", "Door"));
			Assert.Equal("Gate has no active collider", Touch("Momo", "Gate"));

			Do("touch Momo Plunger", "touch Momo DoorSwitch", "wait 0.1");
			Assert.Equal("DoorClosed", StateOf("DoorSwitch"));
			Assert.Equal(DoorState.Closing, Door.Instance.CurrentDoorState());
			Assert.Contains("animation gate_close", Commands.Show("Gate"));
			Do("wait 1.5");
			Assert.Equal(DoorState.Closed, Door.Instance.CurrentDoorState());
			Assert.True(Part<Collider>("Door").enabled);
			Assert.True(Part<Collider>("Gate").enabled);
		}

		[Fact]
		public void TheSpunWheelRaisesTheElevatorAndTheDropAndResetActionsLowerIt()
		{
			Play(LevelName.Superman);
			var elevator = Part<Elevator>("Elevator");
			var wheel = Part<Wheel>("Wheel");
			Assert.Equal("ElevatorCrank", StateOf("Elevator"));
			Assert.True(wheel.IsActive);

			// The ball going north hits the wheel's east side.
			Do("touch Momo Wheel", "wait 0.1");
			Assert.True(wheel.OutputValue > 0.5f);
			Assert.True(elevator.Progress > 0.05f);
			Assert.Contains("animation Elevator 1", Commands.Show("ElevatorPlatform"));
			// The next stage waits for the first one's climb.
			Do("wait 0.5");
			Assert.Contains("animation Elevator 1", Commands.Show("ElevatorPlatform"));
			Do("wait 2.5");
			Assert.Equal("ElevatorUp", StateOf("Elevator"));
			Assert.False(wheel.IsActive);

			Do("touch Momo ElevatorLeftTarget", "wait 5");
			Assert.Equal("ElevatorReset", StateOf("Elevator"));
			Assert.Equal(0f, elevator.Progress);
		}

		[Fact]
		public void ThePusherSwitchReversesStopsAndRestartsThePushers()
		{
			Play(LevelName.Wolverine);
			var pushers = Part<Pushers>("Pushers");
			Assert.Equal("PushersForward", StateOf("Pushers"));
			Assert.True(pushers.PushersActive);
			Assert.Equal(PusherDirection.First, pushers.direction);

			Do("touch Momo PusherSwitch", "wait 0.1");
			Assert.Equal("PushersBackward", StateOf("Pushers"));
			Assert.Equal(PusherDirection.Last, pushers.direction);

			Do("touch Momo Plunger", "touch Momo PusherSwitch", "wait 0.1");
			Assert.Equal("PushersStopped", StateOf("Pushers"));
			Assert.False(pushers.PushersEnabled);
			Do("wait 6");
			Assert.False(pushers.PushersActive);

			Do("touch Momo Plunger", "touch Momo PusherSwitch", "wait 0.1");
			Assert.Equal("PushersForward", StateOf("Pushers"));
			Assert.True(pushers.PushersActive);
		}

		[Fact]
		public void TheAnimatedCanonCatchesLocksAndFiresTheBallWithItsForce()
		{
			Play(LevelName.Batman);
			var canon = Part<AnimatedAutoCanon>("SpinCanon");
			AnimationState turn = canon.animationComponent["canon_turn"];
			Do("touch Momo SpinCanon", "wait 0.3");
			Assert.True(Ball.isKinematic);
			Assert.Equal(Commands.Find("Mouth").transform.position, Ball.position);
			Assert.Equal(0f, turn.speed);

			Do("wait 1");
			Assert.False(Ball.isKinematic);
			// Fired north with 120, less the ball's drag since.
			Assert.Equal(0f, Ball.velocity.x);
			Assert.InRange(Ball.velocity.z, 110f, 120f);
			Assert.Equal(1f, turn.speed);
		}

		[Fact]
		public void TheFsmCanonFiresOnceArmedAndRestsUntilItsSwitchIsHit()
		{
			Play(LevelName.Batman);
			var canon = Part<PlaymakerAutoCanon>("FsmCanon");
			Assert.Equal("CanonArmed", StateOf("FsmCanon"));
			Assert.True(canon.enabled && canon.IsActive);

			Do("touch Momo FsmCanon", "wait 0.5");
			Assert.Equal("CanonResting", StateOf("FsmCanon"));
			Assert.False(canon.IsActive);
			Assert.Equal(-60f / 90f, Ball.velocity.x / Ball.velocity.z, 3);
			Assert.InRange(Ball.velocity.z, 80f, 90f);

			// Resting, it lets the ball by.
			Do("touch Momo FsmCanon", "wait 0.5");
			Assert.False(Ball.isKinematic);

			Do("touch Momo CanonSwitch", "wait 0.1");
			Assert.Equal("CanonArmed", StateOf("FsmCanon"));
			Assert.True(canon.IsActive);
			Do("touch Momo FsmCanon", "wait 0.1");
			Assert.True(Ball.isKinematic);
		}

		[Fact]
		public void TheCaveSwitchShowsTheStalactiteGroupAndDropsAStalactite()
		{
			Play(LevelName.Catwoman);
			var group = Object.FindObjectOfType<StalactiteGroup>();
			var blocks = group.GetComponentsInChildren<BreakableBlock>(true);
			Do("touch Momo " + blocks[0].name, "wait 0.1");
			Assert.False(blocks[0].gameObject.activeSelf);
			var icicle = Part<Stalactite>("Icicle1");
			float top = icicle.transform.position.y;

			Do("touch Momo CaveSwitch", "wait 1");
			Assert.Equal("CaveQuake", StateOf("CaveSwitch"));
			Assert.All(blocks, b => Assert.True(b.gameObject.activeSelf));
			Assert.True(icicle.Dropped);
			Assert.True(icicle.transform.position.y < top);
			Assert.False(Part<Stalactite>("Icicle2").Dropped);

			Do("touch Icicle1 CaveFloor", "wait 0.1");
			Assert.True(icicle.rigidbody.isKinematic);
			float landed = icicle.transform.position.y;
			Do("wait 0.5");
			Assert.Equal(landed, icicle.transform.position.y);
		}

		[Fact]
		public void EachGuachinkoRoundScoresItsSlotCostsALifeAndTheLastEndsTheLevel()
		{
			Play(LevelName.Loki);
			Assert.Contains("HUD/GuachinkoBonusHUD/Points: 0", Commands.Screen());
			var manager = GuachinkoManager.Instance;

			Do("touch Momo Slot1000", "wait 0.1");
			Assert.True(manager.RoundEnded);
			Assert.Equal(2, InventoryManager.Instance.LivesLeft);
			Assert.Contains("HUD/GuachinkoBonusHUD/Points: 1000", Commands.Screen());
			Do("wait 1");
			Assert.False(manager.RoundEnded);
			Assert.Equal(1, manager.GetRoundNR());
			Assert.Equal(Part<Plunger>("Plunger").transform.position, Ball.position);

			Do("touch Momo Slot500", "wait 1.1", "touch Momo Slot100", "wait 1.1");
			Assert.Equal(1600, PointsManager.Instance.TotalPointsLokiLevel);
			Assert.True(InventoryManager.Instance.HasNoLife);
			Assert.False(LokiVictoryPanelController.Instance.Hidden);
		}

		[Fact]
		public void TheMovingBlockSlidesOnEachPushAndItsLastPushRemovesTheWallAndSlowsTheGate()
		{
			Play(LevelName.Ironman);
			Transform slide = Commands.Find("BlockSlide").transform;
			float start = slide.position.z;
			for (int i = 0; i < 2; i++)
				Do("touch Momo MovingBlock", "wait 0.5", "touch Momo Plunger");
			Assert.True(slide.position.z > start + 20f);
			Assert.True(Part<Collider>("WallPart1").enabled);

			Do("touch Momo MovingBlock", "wait 0.5");
			Assert.True(slide.position.z >= start + 30f);
			Assert.False(Part<Collider>("WallPart1").enabled);
			Assert.False(Part<Renderer>("WallPart2").enabled);
			Assert.Equal(0.1f, Commands.Find("MovingGate").animation["gate_sweep"].speed);
		}

		[Fact]
		public void TheBarrierSwitchLowersAndRaisesTheBarrierThroughItsOwnStates()
		{
			Play(LevelName.Ironman);
			var posts = Commands.Find("Barrier").GetComponentsInChildren<Collider>();
			Assert.All(posts, c => Assert.True(c.enabled));
			Do("touch Momo BarrierSwitch", "wait 0.1");
			Assert.All(posts, c => Assert.False(c.enabled));
			Assert.Equal("BarrierPost1 has no active collider", Touch("Momo", "BarrierPost1"));
			Do("touch Momo Plunger", "touch Momo BarrierSwitch", "wait 0.1");
			Assert.All(posts, c => Assert.True(c.enabled));
		}

		[Fact]
		public void TheRouletteSwitchSpinsTheRouletteWhichThenSendsTheBallOn()
		{
			Play(LevelName.Ironman);
			Transform roulette = Commands.Find("Roulette").transform;
			Do("touch Momo RouletteSwitch", "wait 0.5");
			Assert.Equal("RouletteIdle", StateOf("Roulette"));
			float turned = roulette.localEulerAngles.y;
			Assert.NotEqual(0f, turned);
			Do("wait 7");
			Assert.Equal(roulette.localEulerAngles.y, Commands.Find("Roulette").transform.localEulerAngles.y);
			Do("touch Momo RoulettePocket", "wait 0.1");
			Assert.Equal(Commands.Find("RouletteExit").transform.position, Ball.position);
		}

		[Fact]
		public void TheSliderAndTheBobberMoveOnTheirOwn()
		{
			Play(LevelName.Ironman);
			Vector3 block = Commands.Find("SliderBlock1(Clone)").transform.position;
			Do("wait 0.5");
			Assert.True(Commands.Find("SliderBlock1(Clone)").transform.position.x > block.x);
			// Up for a second, two still, down for a second, two still.
			var heights = new System.Collections.Generic.List<float>();
			for (int i = 0; i < 30; i++)
			{
				Do("wait 0.2");
				heights.Add(Commands.Find("Bobber").transform.position.y);
			}
			Assert.Equal(5f, heights.Min(), 1);
			Assert.Equal(15f, heights.Max(), 1);
		}

		[Fact]
		public void TheDeathtrapDoorCreepsOnRetreatsFromCyvitraAndTheSwitchSetsItGoingAgain()
		{
			Play(LevelName.Aquaman);
			Transform door = Commands.Find("DeathtrapDoor").transform;
			float z = door.position.z;
			Do("wait 1");
			Assert.True(door.position.z < z - 5f);

			Do("touch Cyvitra DeathtrapDoor", "wait 1");
			z = door.position.z;
			Do("wait 1");
			Assert.True(door.position.z > z);
			Assert.True(Part<BallController>("Cyvitra").PinballRigidBody.isKinematic);

			Do("touch Momo TrapSwitch", "wait 0.1");
			z = door.position.z;
			Do("wait 1");
			Assert.True(door.position.z < z);
			Assert.False(Part<BallController>("Cyvitra").PinballRigidBody.isKinematic);
		}

		/// <summary>
		/// The order of one slide-in phase after the direction was set: First runs the row from its
		/// first pusher, Last from its last one.
		/// </summary>
		[Theory]
		[InlineData(0, "Pusher1 Pusher2 Pusher3")]
		[InlineData(1, "Pusher3 Pusher2 Pusher1")]
		public void ThePushersSlideInFromTheFirstOrFromTheLastPusher(int switchHits, string order)
		{
			Play(LevelName.Wolverine);
			for (int i = 0; i < switchHits; i++)
				Do("touch Momo PusherSwitch", "wait 0.1");
			// Past the phase under way when the direction was set.
			Do("wait 6.5");
			var pushers = Part<Pushers>("Pushers").PusherTransforms.Select(t => t.animation).ToArray();
			var seen = new System.Collections.Generic.List<string>();
			bool[] wasIn = pushers.Select(a => a.IsPlaying("Pusher In")).ToArray();
			for (int frame = 0; frame < 400 && seen.Count < 3; frame++)
			{
				Host.Step();
				for (int i = 0; i < pushers.Length; i++)
				{
					bool nowIn = pushers[i].IsPlaying("Pusher In");
					if (nowIn && !wasIn[i])
						seen.Add(pushers[i].name);
					wasIn[i] = nowIn;
				}
			}
			Assert.Equal(order, string.Join(" ", seen));
		}

		/// <summary>
		/// A hard hit breaks a pusher: its broken model shows, and once the break has played it is
		/// gone and the row runs on without it. A soft one (the ball at rest) does nothing.
		/// </summary>
		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void OnlyAHardHitBreaksAPusherAndTheRowRunsOnWithoutIt(bool hard)
		{
			Play(LevelName.Wolverine);
			if (!hard)
				Do("touch Momo PusherSwitch", "wait 0.1");
			Do("touch Momo Pusher2", "wait 0.1");
			GameObject pusher = Commands.Find("Pusher2");
			Assert.Equal(hard, pusher.transform.Find("Broken").gameObject.activeSelf);
			Assert.Equal(!hard, pusher.transform.Find("Static").gameObject.activeSelf);
			Do("wait 1.2");
			Assert.Equal(hard, pusher == null);
			Do("wait 7");
			Assert.True(Part<Pushers>("Pushers").PushersActive);
		}

		/// <summary>
		/// A caught ball is held LockTime (0.2 s) plus LoadTime (1 s) before it flies.
		/// </summary>
		[Theory]
		[InlineData(1.3f, false)]
		public void TheCanonHoldsTheBallForItsLockAndLoadTime(float seconds, bool held)
		{
			Play(LevelName.Batman);
			Do("touch Momo SpinCanon");
			Host.RunSeconds(seconds);
			Assert.Equal(held, Ball.isKinematic);
			Assert.Equal(held, Ball.velocity == Vector3.zero);
		}

		/// <summary>
		/// A disabled, inactive cannon (the gem challenge's, until the owl falls) lets the ball by.
		/// </summary>
		[Fact]
		public void ADisabledCanonDoesNotCatch()
		{
			Play(LevelName.Batman);
			Do("touch Momo GemCanon1", "wait 0.5");
			Assert.False(Ball.isKinematic);
		}

		/// <summary>
		/// The ball going north turns the wheel up past its east side and down past its west side;
		/// turned down it cranks the elevator below its start.
		/// </summary>
		[Theory]
		[InlineData(-100f, 1)]
		[InlineData(-120f, -1)]
		public void TheWheelTurnsWithTheSideTheBallPasses(float x, int sign)
		{
			Play(LevelName.Superman);
			Ball.position = new Vector3(x, 5f, 100f);
			Ball.velocity = new Vector3(0f, 0f, 100f);
			Do("touch Momo Wheel");
			Assert.Equal(sign, System.Math.Sign(Part<Wheel>("Wheel").OutputValue));
			Do("wait 0.1");
			Assert.Equal(sign, System.Math.Sign(Part<Elevator>("Elevator").Progress));
		}

		/// <summary>
		/// A second slot reached before the ball is back at the start scores nothing and costs no life.
		/// </summary>
		[Fact]
		public void AGuachinkoRoundScoresOnlyItsFirstSlot()
		{
			Play(LevelName.Loki);
			Do("touch Momo Slot1000", "wait 0.1", "touch Momo Slot500", "wait 0.1");
			Assert.Equal(1000, PointsManager.Instance.TotalPointsLokiLevel);
			Assert.Equal(2, InventoryManager.Instance.LivesLeft);
		}

		/// <summary>
		/// The Guachinko spikes light in random colours; the third hit spike of one colour scores
		/// that colour's points for each of the three, and a hit spike scores no more.
		/// </summary>
		[Fact]
		public void ThreeHitSpikesOfOneColourScoreTogether()
		{
			Play(LevelName.Loki);
			// Nine spikes in three colours: one colour has at least three.
			var spikes = Commands.Find("Spikes").GetComponentsInChildren<Renderer>();
			var colour = spikes.GroupBy(r => r.sharedMaterial.name).First(g => g.Count() >= 3);
			var three = colour.Take(3).ToArray();
			int score = Part<SpikeToggleController>("Spikes").spikeColors.First(c => c.normalMaterial.name == colour.Key).score;

			Do("touch Momo " + three[0].name, "touch Momo " + three[1].name, "wait 0.1");
			Assert.Equal(0, PointsManager.Instance.TotalPointsLokiLevel);
			Assert.EndsWith("_hit", three[0].sharedMaterial.name);
			Do("touch Momo " + three[0].name, "touch Momo " + three[2].name, "wait 0.1");
			Assert.Equal(3 * score, PointsManager.Instance.TotalPointsLokiLevel);
		}
	}
}
