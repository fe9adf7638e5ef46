/*
 * Tests the table's physics and rules in a started level. Input holds keys, the touch command
 * reports contacts, and Host advances simulated frames. Ball and Body look up the current ball on
 * every access instead of keeping a reference. Pull holds the plunger key and reports the ball's
 * northward speed. StartAndLaunch gets the ball out of the plunger lane, because flippers and
 * several rules act only once it has left. FSM tests add a state and a transition to the level's
 * PlayMaker FSM, fire the event, and check the ball or HUD after one frame.
 */
using System.IO;
using HutongGames.PlayMaker;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Playing a table in a started level: keys through Input, contacts through the Player's
	/// `touch`, frames on the simulated clock.
	/// </summary>
	public class TableTests
	{
		/// <summary>
		/// The output is discarded, so unlike PointsTests' Touch, whatever a command prints is not
		/// checked here.
		/// </summary>
		private readonly Commands commands = new Commands(TextWriter.Null);

		private static BallController Ball
		{
			get { return (BallController)Object.FindObjectOfType(typeof(BallController)); }
		}

		private static Rigidbody Body
		{
			get { return Ball.PinballRigidBody; }
		}

		private static T Find<T>(string name) where T : Component
		{
			return Commands.Find(name).GetComponent<T>();
		}

		private void Touch(string a, string b)
		{
			commands.Execute("touch " + a + " " + b);
		}

		/// <summary>Holds the plunger key for the given time and lets go; returns the ball's speed north.</summary>
		private static float Pull(float seconds)
		{
			Input.SetKey(KeyCode.DownArrow, true);
			Host.RunSeconds(seconds);
			Input.SetKey(KeyCode.DownArrow, false);
			// 0.04 s after release lets the plunger push the ball before its speed is read.
			Host.RunSeconds(0.04f);
			return Body.velocity.z;
		}

		/// <summary>A started level whose ball has been launched and has left the plunger lane.</summary>
		private static void StartAndLaunch()
		{
			LevelFlowTests.StartFirstLevel();
			Pull(0.3f);
			// Long enough for the ball's turn from idling back to rolling to end.
			Host.RunSeconds(1.5f);
			Assert.False(Plunger.IsBallInRange);
		}

		[Fact]
		public void ALongerPullLaunchesTheBallFaster()
		{
			LevelFlowTests.StartFirstLevel();
			var plunger = Find<Plunger>("Plunger");
			Assert.True(plunger.IsControlled);
			Assert.Contains("HUD/PlungerSlider", Commands.Screen());
			// While the ball waits in the plunger lane, the timer is paused and the HUD shows the
			// plunger slider.
			Assert.True(PointsManager.Instance.IsTimerPaused);

			Input.SetKey(KeyCode.DownArrow, true);
			Host.RunSeconds(0.1f);
			Assert.True(AudioManager.Instance.IsPlaying(plunger.PullClip, plunger));
			// The key is already held for 0.1 s, so the short pull totals 0.25 s against the long
			// pull's 0.6 s.
			float shortPull = Pull(0.15f);
			Assert.True(AudioManager.Instance.IsPlaying(plunger.ReleaseClip, plunger));
			Host.RunSeconds(0.5f);
			Assert.False(Plunger.IsBallInRange);
			Assert.DoesNotContain("HUD/PlungerSlider", Commands.Screen());
			Assert.False(PointsManager.Instance.IsTimerPaused);

			// Touching the plunger puts the ball back in the lane, at rest and under plunger
			// control, for the second launch.
			Touch("Momo", "Plunger");
			Host.RunSeconds(0.5f);
			Assert.True(plunger.IsControlled);
			Assert.Equal(0f, Body.velocity.z);
			float longPull = Pull(0.6f);

			Assert.True(shortPull > 0f);
			// The longer pull must launch more than 1.5 times as fast.
			Assert.True(longPull > shortPull * 1.5f, shortPull + " then " + longPull);
		}

		[Theory]
		[InlineData("Left", "Right", KeyCode.LeftArrow)]
		[InlineData("Right", "Left", KeyCode.RightArrow)]
		public void AFlipperKeySwingsItsFlipperAndBatsTheBallOnItUpTheTable(string side, string other, KeyCode key)
		{
			StartAndLaunch();
			var flipper = Find<Flipper>(side + "Flipper");
			// From the middle star the ball comes to rest on the blade's tip, not at the pivot.
			Touch("Momo", "TableStar2");
			Touch("Momo", side + "Flipper");
			Assert.True(flipper.TouchingMomo);
			Assert.Same(flipper, GameManager.Instance.LastContactedFlipper);
			Host.RunSeconds(0.5f);
			// The ball rests on the blade and is not rolling before the key is pressed.
			Assert.Equal(Vector3.zero, Body.velocity);
			Assert.NotEqual(BallState.Rolling, Ball.CurrentActivity);

			Input.SetKey(key, true);
			Host.Step();
			// On the first frame only the keyed flipper starts going up. After 0.1 s it is fully
			// up and has batted the ball north faster than 10.
			Assert.Equal(FlipperState.GoingUp, flipper.State);
			Assert.Equal(FlipperState.Down, Find<Flipper>(other + "Flipper").State);
			Host.RunSeconds(0.1f);
			Assert.Equal(FlipperState.Up, flipper.State);
			Assert.True(Body.velocity.z > 10f, Body.velocity.ToString());

			Input.SetKey(key, false);
			Host.Step();
			Assert.Equal(FlipperState.GoingDown, flipper.State);
			Host.RunSeconds(1f);
			Assert.Equal(FlipperState.Down, flipper.State);
			Assert.False(flipper.TouchingMomo);
		}

		[Fact]
		public void FlippersIgnoreTheirKeysWhileTheBallIsInThePlungerLane()
		{
			LevelFlowTests.StartFirstLevel();
			var left = Find<Flipper>("LeftFlipper");

			Input.SetKey(KeyCode.LeftArrow, true);
			Host.RunSeconds(0.1f);

			Assert.Equal(FlipperState.Down, left.State);
		}

		[Fact]
		public void EachDrainCostsALifeAndTheLastOneFailsTheLevel()
		{
			StartAndLaunch();
			var hud = HUDController.Instance;

			// Starting from 3 lives, the drains leave 2, 1 and then 0. Each drain is followed by 3
			// s for the respawn or the game over.
			for (int lives = 2; lives >= 0; lives--)
			{
				Touch("Momo", "Drain");
				Host.RunSeconds(3f);
				Assert.Equal(lives, InventoryManager.Instance.LivesLeft);
				if (lives > 0)
				{
					// Fired back out of the drain into play.
					Assert.False(Body.isKinematic);
					Assert.True(Body.velocity.z > 0f);
					// The HUD shows one enabled life icon per remaining life.
					Assert.Equal(lives, System.Array.FindAll(hud.LifeIcons, icon => icon.enabled).Length);
				}
			}

			Assert.False(GameOverPanelController.Instance.Hidden);
			Assert.True(HUDController.Instance.Hidden);
			Assert.Equal(0f, Time.timeScale);
			Assert.Contains("GameOverPanel/InfoText: " + LocalizationEngine.GetString("Momonga", "MENU_RETRY"), Commands.Screen());
		}

		[Fact]
		public void TheBallDrainFailsTheLevelOnlyAfterTheBallHasLeftIt()
		{
			LevelFlowTests.StartFirstLevel();
			// A contact while the ball has not yet left the lane does not fail the level. After
			// the ball is pushed north for 0.5 s, the same contact does.
			Touch("Momo", "BallDrain");
			Host.Step();
			Assert.True(GameOverPanelController.Instance.Hidden);

			Body.velocity = new Vector3(0f, 0f, 200f);
			Host.RunSeconds(0.5f);
			Touch("Momo", "BallDrain");
			Host.Step();

			Assert.False(GameOverPanelController.Instance.Hidden);
		}

		[Fact]
		public void FloatModeStartsAtItsZoneIsSteeredAndEndsAtTheOther()
		{
			StartAndLaunch();
			Touch("Momo", "FloatStart");
			Assert.True(Ball.IsInFloatMode);
			Host.RunSeconds(1f);
			Assert.True(Body.isKinematic);
			// The height is compared to 3 decimal places.
			Assert.Equal(Ball.FloatingHeight, Body.position.y, 3);
			float z = Body.position.z, x = Body.position.x;
			Input.SetKey(KeyCode.RightArrow, true);
			Host.RunSeconds(0.5f);
			Input.SetKey(KeyCode.RightArrow, false);
			Assert.True(Body.position.z > z);
			// Holding right for 0.5 s moves the floating ball more than 3 units east while it
			// keeps moving north.
			Assert.True(Body.position.x > x + 3f, x + " then " + Body.position.x);

			Touch("Momo", "FloatEnd");
			Host.RunSeconds(2f);

			Assert.False(Ball.IsInFloatMode);
			Assert.False(Body.isKinematic);
			Assert.True(Body.velocity.z > 0f);
		}

		[Fact]
		public void ACrashInFlightCostsALifeAndRespawnsTheBallAtTheCheckPoint()
		{
			StartAndLaunch();
			Touch("Momo", "FloatStart");
			Host.RunSeconds(1f);

			// A crash while floating costs one life (3 to 2), ends float mode and puts the ball at
			// the CheckPoint.
			Ball.Crash();
			Host.RunSeconds(2f);

			Assert.Equal(2, InventoryManager.Instance.LivesLeft);
			Assert.False(Ball.IsInFloatMode);
			Assert.Equal(Commands.Find("CheckPoint").transform.position, Body.position);
		}

		[Fact]
		public void AHitCostsALifeAndTheBallRollsOnAfterwards()
		{
			StartAndLaunch();

			Ball.GetHit(null, "knife");
			Host.Step();
			Assert.Equal(2, InventoryManager.Instance.LivesLeft);
			// The ball is kinematic right after the hit. Two seconds later it is physical and
			// rolling again.
			Assert.True(Body.isKinematic);
			Host.RunSeconds(2f);

			Assert.False(Body.isKinematic);
			Assert.Equal(BallState.Rolling, Ball.CurrentActivity);
		}

		[Fact]
		public void TheBallsSpeedIsCappedOutsideAVelocityLimiterZone()
		{
			StartAndLaunch();
			GameObject zone = new GameObject("FastLane");
			// The zone is placed far from the ball, so the touch command is the only thing that
			// enters it.
			zone.transform.position = new Vector3(0f, 5f, 1000f);
			zone.AddComponent<BoxCollider>().size = new Vector3(20f, 20f, 20f);
			zone.collider.isTrigger = true;
			zone.AddComponent<VelocityLimiterController>();
			var limiter = Body.GetComponent<VelocityLimiter>();

			Touch("Momo", "FastLane");
			Body.velocity = new Vector3(0f, 0f, 400f);
			Host.Step();
			// Inside the zone the limiter is off and drag is 0, so the speed of 400 is kept for a
			// frame. After 0.2 s the limiter is on again and the speed equals its MaxVelocity.
			Assert.False(limiter.enabled);
			Assert.Equal(0f, Body.drag);
			Assert.Equal(400f, Body.velocity.z, 3);

			Host.RunSeconds(0.2f);
			Assert.True(limiter.enabled);
			Assert.Equal(limiter.MaxVelocity, Body.velocity.magnitude, 3);
		}

		[Fact]
		public void LivesNeverGoBelowZero()
		{
			LevelFlowTests.StartFirstLevel();

			// Five losses from three lives stop at 0 instead of going negative.
			for (int i = 0; i < 5; i++)
				InventoryManager.Instance.LoseLife("test");
			Host.Step();

			Assert.Equal(0, InventoryManager.Instance.LivesLeft);
			Assert.True(InventoryManager.Instance.HasNoLife);
		}

		[Theory]
		[InlineData(2, 3, false)]
		[InlineData(3, 3, true)]
		public void ALandedHeartGivesALifeBackBelowThreeLives(int lives, int livesAfter, bool heartStays)
		{
			LevelFlowTests.StartFirstLevel();
			InventoryManager.Instance.SetLifeCount(lives);
			// Built inactive and switched on, as a heart is spawned from its prefab.
			GameObject heart = new GameObject("Heart");
			heart.SetActive(false);
			heart.transform.position = new Vector3(0f, 30f, 0f);
			heart.AddComponent<BoxCollider>().isTrigger = true;
			new GameObject("Model").transform.parent = heart.transform;
			var loot = heart.AddComponent<LootHeart>();
			loot.type = LootType.Heart;
			heart.SetActive(true);
			loot.Drop(30f, new Vector3(0f, 20f, 0f), new Vector3(0f, -50f, 0f), null, 5f);
			Host.Step();
			// The collider is off in the frame after the drop and is on again 2 s later, so the
			// heart can be collected only after landing.
			Assert.False(heart.collider.enabled);

			Host.RunSeconds(2f);
			Assert.True(heart.collider.enabled);
			Touch("Momo", "Heart");
			Host.Step();

			// Below 3 lives the heart gives one back and deactivates. At 3 lives the count is
			// unchanged and the heart stays active.
			Assert.Equal(livesAfter, InventoryManager.Instance.LivesLeft);
			Assert.Equal(heartStays, heart.activeSelf);
		}

		[Theory]
		[InlineData(LevelName.Mandrake, false)]
		[InlineData(LevelName.Magneto, true)]
		public void RunningOutOfLivesFailsALevelButEndsTheArenaLevel(LevelName id, bool arena)
		{
			LevelFlowTests.Boot();
			GameManager.Instance.StartLevel(GameManager.Instance.GetLevel(id), false);
			Host.RunSeconds(5f);
			Assert.True(GameManager.LevelStarted);
			ArenaWaveGenerator generator = null;
			if (arena)
			{
				// The generator is added disabled; in the arena, running out of lives deactivates
				// its object.
				generator = new GameObject("ArenaWaveGenerator").AddComponent<ArenaWaveGenerator>();
				generator.enabled = false;
			}
			// The next LevelName after id; only the arena's ending unlocks it.
			Level next = GameManager.Instance.GetLevel(id + 1);

			InventoryManager.Instance.SetLifeCount(1);
			// Losing the last life shows the game-over screen in Mandrake, but in Magneto it ends
			// the level without it.
			InventoryManager.Instance.LoseLife("test");
			Host.RunSeconds(1.5f);

			Assert.Equal(!arena, !GameOverPanelController.Instance.Hidden);
			Assert.Equal(arena, !next.Locked);
			if (arena)
				Assert.False(generator.gameObject.activeSelf);
		}

		[Theory]
		[InlineData("idle", true, BallState.BallToIdle)]
		[InlineData("roll", false, BallState.IdleToBall)]
		[InlineData("stop", true, BallState.BallToIdle)]
		public void TheBallActionsOfTheLevelFsmSwitchTheBall(string action, bool kinematic, BallState activity)
		{
			StartAndLaunch();
			var fsm = GameObject.Find("LevelFSM").GetComponent<PlayMakerFSM>().Fsm;
			BallController ball = Ball;
			FsmStateAction[] actions;
			switch (action)
			{
				case "idle":
					actions = new FsmStateAction[] { new SetBallActive { Ball = ball, Activate = false, BallFacingAtEnd = IdleFacing.DontChange }, new StopMomo() };
					break;
				case "roll":
					actions = new FsmStateAction[] { new KinematicBallRoll { Ball = ball, animation = KinematicBallRoll.AnimationType.IdleToBall }, new ResumeMomo() };
					break;
				default:
					actions = new FsmStateAction[] { new SetBallActive { Ball = ball, Activate = false, IdleOnInactive = false }, new KinematicBallRoll { Ball = ball, animation = KinematicBallRoll.AnimationType.BallToIdle } };
					break;
			}
			// The new state is reached from the play state on the "BALL" event. One frame after
			// the event, its actions have switched the ball.
			fsm.AddState("Ball", actions);
			fsm.AddTransition(LevelScene.PlayState, "BALL", "Ball");

			fsm.Event("BALL");
			Host.Step();

			Assert.Equal(kinematic, Body.isKinematic);
			Assert.Equal(activity, ball.CurrentActivity);
			Assert.Equal("Ball", fsm.ActiveState.Name);
		}
		[Theory]
		[InlineData(KeyCode.LeftArrow, false, 1)]
		[InlineData(KeyCode.RightArrow, false, -1)]
		[InlineData(KeyCode.LeftArrow, true, -1)]
		public void ADoubleSidedFlipperTurnsItsMotorByTheFlipperKeyHeld(KeyCode key, bool swap, int direction)
		{
			StartAndLaunch();
			GameObject go = new GameObject("DoubleFlipper");
			var hinge = go.AddComponent<HingeJoint>();
			hinge.useSpring = true;
			var flipper = go.AddComponent<DoubleSidedFlipper>();
			flipper.swapDirection = swap;
			flipper.minAngle = -40f;
			flipper.maxAngle = 40f;
			// One frame lets the flipper set up the hinge, which copies maxAngle into the limit.
			Host.Step();
			Assert.Equal(40f, hinge.limits.max);

			Input.SetKey(key, true);
			Host.Step();
			Assert.True(hinge.useMotor);
			// The motor's target velocity is direction × _speed: left gives +1, right gives −1,
			// and swapDirection turns left into −1.
			Assert.Equal(direction * flipper._speed, hinge.motor.targetVelocity);

			Input.SetKey(key, false);
			Host.Step();
			Assert.False(hinge.useMotor);
			// On release the motor is off and the spring holds the flipper again.
			Assert.True(hinge.useSpring);
		}

		[Theory]
		[InlineData(BossBarType.Kuton, "BossBar")]
		[InlineData(BossBarType.None, null)]
		public void SetHUDActiveShowsTheHudWithTheBossBarItNames(BossBarType bar, string shown)
		{
			StartAndLaunch();
			var fsm = GameObject.Find("LevelFSM").GetComponent<PlayMakerFSM>().Fsm;
			fsm.AddState("Boss", new SetHUDActive { Activate = true, ShowBossBar = bar });
			fsm.AddTransition(LevelScene.PlayState, "BOSS", "Boss");
			// The HUD is hidden first, so that showing it can be attributed to the new FSM state.
			HUDController.Instance.Hide();

			fsm.Event("BOSS");

			Assert.False(HUDController.Instance.Hidden);
			// The boss bar is shown only when a bar type other than None is named. Lives stay
			// visible and the arena bonus HUD stays off.
			Assert.Equal(shown != null, HUDController.Instance.BossBar.activeSelf);
			Assert.True(HUDController.Instance.Lives.activeSelf);
			Assert.False(HUDController.Instance.ArenaBonusHUD.activeSelf);
		}

		[Fact]
		public void TheArenaBonusHudCountsTheArenaPointsAndHidingTheLivesLastsThroughShow()
		{
			StartAndLaunch();
			var hud = HUDController.Instance;

			hud.ShowArenaBonusHUD();
			hud.HideLifes();
			hud.UpdateChallengeText("Hit three owls");
			Host.Step();
			hud.Hide();
			// Hiding and showing again keeps the arena HUD on and the lives hidden. The label
			// shows the arena level's points.
			hud.Show();
			Host.Step();

			Assert.True(hud.ArenaBonusHUD.activeSelf);
			Assert.False(hud.PandaBonusHUD.activeSelf);
			Assert.False(hud.Lives.activeSelf);
			Assert.Equal(PointsManager.Instance.TotalPointsArenaLevel.ToString(), hud.ArenaBonusLabel.text);
			Assert.Contains("HUD/ChallengeText: Hit three owls", Commands.Screen());
		}
	}
}
