using System.IO;
using System.Linq;
using HutongGames.PlayMaker;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The level's cameras and render settings, as the Player drives them: levels started as the
	/// level select starts them, the ball launched with the plunger and moved with `touch`, frames
	/// on the simulated clock.
	/// </summary>
	public class CamerasTests
	{
		/// <summary>MomoCam's offset at 45 degrees: distance 150 * cos(45°).</summary>
		private const float Offset150 = 106.066f;

		/// <summary>The look-ahead of a ball at rest: the forward bias 15 * 0.48.</summary>
		private const float RestLookAhead = 7.2f;

		/// <summary>
		/// Boots on a new save, starts the level, presses the start button and launches the ball.
		/// </summary>
		private static void Play(LevelName id)
		{
			Host.Boot(TestWorld.NewPrefsFile());
			GameManager.Instance.StartLevel(GameManager.Instance.GetLevel(id));
			Host.RunSeconds(6f);
			Do("click StartButton", "wait 0.5", "hold DownArrow", "wait 0.3", "release DownArrow", "wait 0.1");
		}

		/// <summary>Runs Player commands; a command the scene cannot carry out fails the test.</summary>
		private static void Do(params string[] lines)
		{
			var output = new StringWriter();
			var commands = new Commands(output);
			foreach (string line in lines)
				commands.Execute(line);
			Assert.Equal(string.Empty, output.ToString());
		}

		private static Transform MainCamera
		{
			get { return Commands.Find("Main Camera").transform; }
		}

		private static BallController Momo
		{
			get { return Commands.Find("Momo").GetComponent<BallController>(); }
		}

		private static string CameraState
		{
			get { return Commands.Find("Cameras").GetComponent<PlayMakerFSM>().Fsm.ActiveState.Name; }
		}

		private static Material Fade
		{
			get { return Commands.Find("FadeTexture").GetComponent<UITexture>().material; }
		}

		/// <summary>Puts the ball at rest at p and lets the camera snap to it on the next frame.</summary>
		private static void PlaceBall(Vector3 p, Vector3 velocity)
		{
			Rigidbody body = Momo.PinballRigidBody;
			body.position = p;
			body.velocity = velocity;
			MomoCam.Instance.QuickSetCam = true;
			Host.Step();
		}

		[Fact]
		public void TheCameraFollowsTheLaunchedBallWithinTheTableBoundsAndSwitchesBoundsWithIt()
		{
			Play(LevelName.Mandrake);
			Do("wait 0.5");
			Vector3 ball = Momo.PinballRigidBody.position;
			Vector3 first = MainCamera.position;
			Assert.True(ball.z > 20f, "launched: " + ball);
			// The ball runs up the plunger lane at x 60; the lower table's bounds keep the camera
			// at x 30.
			Assert.Equal(30f, first.x, 2);
			Do("wait 1");
			Assert.Equal(30f, MainCamera.position.x, 2);
			Assert.True(MainCamera.position.z > first.z + 30f, first + " then " + MainCamera.position);
			Do("wait 5");
			Assert.True(Momo.PinballRigidBody.position.z > 300f);
			Assert.InRange(MainCamera.position.z, 149f, 150f);

			Do("touch Momo BoundsSwitchUp", "wait 3");
			Assert.Equal(180f, MomoCam.Instance.DistanceCameraMomo);
			Assert.InRange(MainCamera.position.x, 49f, 50f);
			Assert.InRange(MainCamera.position.z, 100f, 101f);

			Do("touch Momo BoundsSwitchDown", "wait 3");
			Assert.Equal(150f, MomoCam.Instance.DistanceCameraMomo);
			Assert.InRange(MainCamera.position.x, 30f, 31f);
			Assert.Equal(Momo.PinballRigidBody.position.z - Offset150 + RestLookAhead, MainCamera.position.z, 0);
		}

		[Fact]
		public void TheLookoutShakesTheCameraLooksUpTheTableAndReturnsToRestOnTheBall()
		{
			Play(LevelName.Mandrake);
			Animation rig = Commands.Find("Camera Rig").GetComponent<Animation>();
			Assert.Equal(LevelScene.CameraFollowState, CameraState);
			Assert.False(rig.isPlaying);

			Do("touch Momo LookoutSwitch");
			Assert.Equal(LevelScene.CameraLookoutState, CameraState);
			Assert.True(rig.IsPlaying("CameraShake"));
			Do("wait 0.6");
			Assert.False(rig.isPlaying);
			Assert.Equal(Vector3.zero, rig.transform.position);
			// The bounds are lifted while the camera looks at the lookout point (z 300).
			Do("wait 1.3");
			Assert.InRange(MainCamera.position.z, 160f, 194f);
			Assert.Equal(0f, MainCamera.position.x, 0);

			Do("wait 1.2");
			Assert.Equal(LevelScene.CameraFollowState, CameraState);
			Assert.Equal(150f, MomoCam.Instance.DistanceCameraMomo);
			Do("wait 3");
			Assert.Equal(-30f, MainCamera.position.x, 1);
			Assert.Equal(Momo.PinballRigidBody.position.z - Offset150 + RestLookAhead, MainCamera.position.z, 0);
			Assert.False(rig.isPlaying);

			// A second lookout takes its time again.
			Do("touch Momo Plunger", "touch Momo LookoutSwitch", "wait 1.9");
			Assert.Equal(LevelScene.CameraLookoutState, CameraState);
		}

		[Fact]
		public void TheOverviewSwitchesToTheSecondCameraAndItsFadesReachTheirEndColourInTime()
		{
			Play(LevelName.Mandrake);
			Camera main = MainCamera.GetComponent<Camera>();
			Camera overview = Commands.Find("OverviewCamera").GetComponent<Camera>();
			// The level's fade-in from black (1 s) is over.
			Assert.False(Commands.Find("FadeTexture").activeInHierarchy);
			Assert.InRange(Fade.color.a, 0f, 0.01f);

			Do("touch Momo OverviewSwitch");
			Assert.Equal(LevelScene.CameraOverviewState, CameraState);
			Assert.True(overview.enabled);
			Assert.False(main.enabled);
			Assert.True(overview.animation.IsPlaying("overview_pan"));
			Assert.True(Commands.Find("FadeTexture").activeInHierarchy);
			Assert.InRange(Fade.color.a, 0.95f, 1f);
			// The overview draws through its sorting helper, with the overview's glow.
			Do("wait 0.1");
			Camera helper = Commands.Find("OverviewCamera Helper").GetComponent<Camera>();
			Assert.True(helper.enabled);
			Assert.Equal(0, overview.cullingMask);
			Assert.Equal(-1, helper.cullingMask);
			Assert.Equal(0.5f, helper.GetComponent<Bloom>().bloomIntensity);

			for (int i = 0; i < 200 && CameraState == LevelScene.CameraOverviewState; i++)
				Host.Step();
			Assert.Equal(LevelScene.CameraOverviewEndState, CameraState);
			Assert.True(main.enabled);
			Assert.False(overview.enabled);
			Do("wait 0.26");
			Assert.False(helper.enabled);
			Assert.InRange(Fade.color.a, 0.2f, 0.8f);
			Do("wait 0.26");
			Assert.Equal(LevelScene.CameraFollowState, CameraState);
			Assert.False(Commands.Find("FadeTexture").activeInHierarchy);
			Assert.InRange(Fade.color.a, 0f, 0.01f);

			// A second overview takes its time again, and so does its fade back.
			Do("touch Momo Plunger", "touch Momo OverviewSwitch", "wait 1.9");
			Assert.Equal(LevelScene.CameraOverviewState, CameraState);
			Do("wait 0.3");
			Assert.Equal(LevelScene.CameraOverviewEndState, CameraState);
		}

		[Theory]
		[InlineData(LevelName.Catwoman, true, FogMode.Exponential)]
		public void TheLevelsRenderSettingsAreAppliedFromTheirData(LevelName id, bool fog, FogMode mode)
		{
			Play(id);
			RenderSettingsData data = Commands.Find("RenderSettings").GetComponent<ManualRenderSettings>().RenderSettings;
			Assert.Equal(fog, UnityEngine.RenderSettings.fog);
			Assert.Equal(mode, UnityEngine.RenderSettings.fogMode);
			Assert.Equal(data.FogColor, UnityEngine.RenderSettings.fogColor);
			Camera main = MainCamera.GetComponent<Camera>();
			Assert.Equal(fog ? CameraClearFlags.SolidColor : CameraClearFlags.Skybox, main.clearFlags);
			if (fog)
				Assert.Equal(data.FogColor, main.backgroundColor);
			Assert.False(Commands.Find("WiiURenderSettings").activeSelf);
		}

		[Theory]
		[InlineData(LevelName.Hulk, "Hulk Intro")]
		[InlineData(LevelName.Ironman, "CameraShake_Ironman")]
		[InlineData(LevelName.Mandrake, null)]
		public void ALevelsCameraPlaysItsOwnMoveFromTheStart(LevelName id, string clip)
		{
			Host.Boot(TestWorld.NewPrefsFile());
			GameManager.Instance.StartLevel(GameManager.Instance.GetLevel(id));
			for (int i = 0; i < 500 && Commands.Find("Cameras") == null; i++)
				Host.Step();
			Host.Step();
			Animation rig = Commands.Find("Camera Rig").GetComponent<Animation>();
			Assert.Equal(clip, rig.Cast<AnimationState>().Where(s => rig.IsPlaying(s.name)).Select(s => s.name).SingleOrDefault());
		}

		[Theory]
		[InlineData(0f, 50f, 0f, 31.2f)]
		public void TheCameraLooksAheadOfTheBallByItsSpeed(float vx, float vz, float aheadX, float aheadZ)
		{
			Play(LevelName.Mandrake);
			PlaceBall(new Vector3(0f, 5f, 100f), new Vector3(vx, 0f, vz));
			Vector3 ahead = MainCamera.position - Momo.PinballRigidBody.position - new Vector3(0f, Offset150, -Offset150);
			Assert.Equal(aheadX, ahead.x, 0.3f);
			Assert.Equal(0f, ahead.y, 2);
			Assert.Equal(aheadZ, ahead.z, 0.3f);
		}

		[Fact]
		public void AquamansLookoutAddsCyvitraToTheCameraWhichThenFramesBothBalls()
		{
			Play(LevelName.Aquaman);
			BallController cyvitra = Commands.Find("Cyvitra").GetComponent<BallController>();
			// She rests off the camera until the lookout shows her.
			Assert.Equal(Momo.PinballRigidBody.position, MomoCam.Instance.GetTarget());

			Do("touch Momo LookoutSwitch", "wait 3.2");
			Assert.Equal(LevelScene.CameraFollowState, CameraState);
			Momo.PinballRigidBody.position = new Vector3(0f, 5f, -20f);
			Momo.PinballRigidBody.velocity = Vector3.zero;
			cyvitra.PinballRigidBody.position = new Vector3(0f, 5f, 80f);
			Assert.Equal(new Vector3(0f, 5f, 30f), MomoCam.Instance.GetTarget());

			// 50 from their middle, at a field of view of 60 degrees, they fit in one view.
			Do("wait 3");
			Assert.InRange(MainCamera.position.z, 30f - Offset150, 30f - Offset150 + 2f * RestLookAhead);
		}
	}
}
