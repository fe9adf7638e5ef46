using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;

namespace Player
{
	/// <summary>
	/// The level's cameras and render settings.
	///
	/// Every level holds its render settings: "RenderSettings" (ManualRenderSettings with the
	/// level's fog, see RenderData; kept on Steam by ActiveByPlatform) and "WiiURenderSettings"
	/// (WiiUManualRenderSettings, switched off by ActiveByPlatform on any platform but the Wii U).
	///
	/// A table level (all but the bonus run) also holds:
	/// - "Camera Rig": the parent of "Main Camera" (tilted 45 degrees down, as MomoCam's offset
	///   looks), whose Animation holds MomoCam's clips "CameraShake" (0.5 s), "CameraShake_Ironman"
	///   (the sway Ironman's camera plays from the start) and "Hulk Intro".
	/// - The camera bounds under "CameraBounds" (box triggers with CameraBounds): "Bounds1", the
	///   lower table (x -30..30, z -110..150, distance 150), which MomoCam finds by name at start,
	///   and "Bounds2", the upper table (x -50..50, z 100..360, distance 180). The SwitchBounds
	///   triggers "BoundsSwitchUp" (z 160) and "BoundsSwitchDown" (z 80) across the table switch
	///   them when the ball passes (`touch Momo BoundsSwitchUp`).
	/// - "Cameras": CameraHelper, UpdateCameraTargets and the camera FSM, and the second camera
	///   "OverviewCamera" looking down on the table from "OverviewRig" (x 0, y 400, z 150) through
	///   "OverviewShake" (CamshakeScript; in Ironman DoubleShake); the overview camera draws
	///   through AxisSorting's helper, sorted north ("Sort Axis"), with Bloom.
	/// - Two switches the ball hits: "LookoutSwitch" (x -80, z 0) and "OverviewSwitch" (x 80, z 0).
	///
	/// The camera FSM ("Cameras"): CameraIntro fades the level in from black (1 s; Hulk's camera
	/// plays its intro; in Aquaman Cyvitra's ball is taken off the camera) → CameraFollow waits for
	/// a switch. LookoutSwitch → CameraLookout: the bounds are lifted, the camera shakes, looks at
	/// "LookoutPoint" (z 300; in Aquaman at Cyvitra, whom it follows from then on) for 2 s and
	/// stays zoomed out (220) for 3 s → CameraLookoutEnd sets Bounds1 again → CameraFollow.
	/// OverviewSwitch → CameraOverview: the overview camera takes over with a white flash, then
	/// fades to black (2 s) → CameraOverviewEnd: back to the main camera, fading in from black
	/// (0.5 s) → CameraFollow.
	/// </summary>
	public partial class LevelScene
	{
		public const string CameraIntroState = "CameraIntro";
		public const string CameraFollowState = "CameraFollow";
		public const string CameraLookoutState = "CameraLookout";
		public const string CameraLookoutEndState = "CameraLookoutEnd";
		public const string CameraOverviewState = "CameraOverview";
		public const string CameraOverviewEndState = "CameraOverviewEnd";

		public ManualRenderSettings SceneRenderSettings;
		public Animation CameraAnimation;
		public CameraBounds LowerBounds;
		public CameraBounds UpperBounds;
		public CameraHelper CameraHelper;
		public Camera OverviewCamera;
		public PlayMakerFSM CameraFsm;

		/// <summary>The fade's see-through end: black with no alpha.</summary>
		private static readonly Color Transparent = new Color(0f, 0f, 0f, 0f);

		static partial void AddCameras(LevelScene scene)
		{
			scene.AddRenderSettings();
			if (scene.Level.UniqueID == BonusRunLevel)
				return;
			scene.AddCameraRig();
			scene.AddCameraBounds();
			scene.AddOverviewCamera();
			scene.AddCameraFsm();
		}

		/// <summary>
		/// The fog of each level: a cave, the sea, a grey sky over Ironman's city and the bonus run's
		/// blue sky; the others have none.
		/// </summary>
		private static RenderSettingsData RenderData(LevelName id)
		{
			var data = new RenderSettingsData();
			switch (id)
			{
				case LevelName.Catwoman:
					data.Fog = true;
					data.FogMode = FogMode.Exponential;
					data.FogColor = new Color(0.1f, 0.05f, 0.15f, 1f);
					break;
				case LevelName.Aquaman:
					data.Fog = true;
					data.FogMode = FogMode.ExponentialSquared;
					data.FogColor = new Color(0.05f, 0.25f, 0.4f, 1f);
					break;
				case LevelName.Ironman:
					data.Fog = true;
					data.FogMode = FogMode.Linear;
					data.FogColor = new Color(0.5f, 0.5f, 0.55f, 1f);
					break;
				case LevelName.Riddler:
					data.Fog = true;
					data.FogMode = FogMode.Linear;
					data.FogColor = new Color(0.55f, 0.75f, 0.95f, 1f);
					break;
			}
			return data;
		}

		private void AddRenderSettings()
		{
			SceneRenderSettings = Scenes.Child<ManualRenderSettings>(null, "RenderSettings");
			SceneRenderSettings.RenderSettings = RenderData(Level.UniqueID);
			// Where there is fog, the sky behind the table is cleared to it.
			SceneRenderSettings.SetCameraClearColor = SceneRenderSettings.RenderSettings.Fog;
			ActiveByPlatform steam = SceneRenderSettings.gameObject.AddComponent<ActiveByPlatform>();
			steam.m_ActiveOnSteam = true;
			steam.m_ActiveOnDRMFree = true;

			GameObject wiiU = Scenes.Child(null, "WiiURenderSettings");
			wiiU.AddComponent<ActiveByPlatform>().m_ActiveOnWiiU = true;
			WiiUManualRenderSettings wiiUSettings = wiiU.AddComponent<WiiUManualRenderSettings>();
			wiiUSettings.UseFog = SceneRenderSettings.RenderSettings.Fog;
			wiiUSettings.GlobalFogColor = SceneRenderSettings.RenderSettings.FogColor;
		}

		private void AddCameraRig()
		{
			GameObject rig = Scenes.Child(null, "Camera Rig");
			MainCamera.transform.parent = rig.transform;
			MainCamera.transform.localEulerAngles = new Vector3(45f, 0f, 0f);
			CameraAnimation = rig.AddComponent<Animation>();
			CameraAnimation.playAutomatically = false;
			CameraAnimation.AddClip(new AnimationClip { name = "CameraShake", length = 0.5f }, "CameraShake");
			CameraAnimation.AddClip(new AnimationClip { name = "CameraShake_Ironman", length = 2f, wrapMode = WrapMode.Loop }, "CameraShake_Ironman");
			CameraAnimation.AddClip(new AnimationClip { name = "Hulk Intro", length = 3f }, "Hulk Intro");
			MomoCam.anim = CameraAnimation;
			MomoCam.CameraSway = Level.UniqueID == LevelName.Ironman;
		}

		private void AddCameraBounds()
		{
			GameObject bounds = Scenes.Child(Table, "CameraBounds");
			LowerBounds = Bounds(bounds, "Bounds1", new Vector3(0f, 100f, 20f), new Vector3(60f, 200f, 260f), 150f);
			UpperBounds = Bounds(bounds, "Bounds2", new Vector3(0f, 100f, 230f), new Vector3(100f, 200f, 260f), 180f);
			BoundsSwitch(bounds, "BoundsSwitchUp", 160f, UpperBounds);
			BoundsSwitch(bounds, "BoundsSwitchDown", 80f, LowerBounds);
		}

		private static CameraBounds Bounds(GameObject parent, string name, Vector3 centre, Vector3 size, float distance)
		{
			GameObject go = Scenes.Child(parent, name);
			go.transform.position = centre;
			var box = go.AddComponent<BoxCollider>();
			box.size = size;
			box.isTrigger = true;
			var bounds = go.AddComponent<CameraBounds>();
			bounds.cameraDistance = distance;
			return bounds;
		}

		private static void BoundsSwitch(GameObject parent, string name, float z, CameraBounds bounds)
		{
			GameObject go = Scenes.Child(parent, name);
			go.transform.position = new Vector3(0f, 5f, z);
			var box = go.AddComponent<BoxCollider>();
			box.size = new Vector3(160f, 10f, 10f);
			box.isTrigger = true;
			go.AddComponent<SwitchBounds>().bounds = bounds.gameObject;
		}

		private void AddOverviewCamera()
		{
			GameObject rig = Scenes.Child(null, "OverviewRig");
			rig.transform.position = new Vector3(0f, 400f, 150f);
			rig.transform.eulerAngles = new Vector3(90f, 0f, 0f);

			GameObject shake = Scenes.Child(rig, "OverviewShake");
			shake.transform.localPosition = Vector3.zero;
			var shakeAnimation = shake.AddComponent<Animation>();
			shakeAnimation.playAutomatically = false;
			if (Level.UniqueID == LevelName.Ironman)
			{
				shakeAnimation.AddClip(new AnimationClip { name = "CameraShake_Ironman", length = 2f, wrapMode = WrapMode.Loop }, "CameraShake_Ironman");
				shake.AddComponent<DoubleShake>();
			}
			else
			{
				var camshake = shake.AddComponent<CamshakeScript>();
				camshake.AnimClip = new AnimationClip { name = "overview_shake", length = 1f, wrapMode = WrapMode.Loop };
			}

			OverviewCamera = Scenes.Child<Camera>(shake, "OverviewCamera");
			OverviewCamera.transform.localPosition = Vector3.zero;
			OverviewCamera.enabled = false;
			var pan = OverviewCamera.gameObject.AddComponent<Animation>();
			pan.playAutomatically = false;
			pan.clip = new AnimationClip { name = "overview_pan", length = 2f };
			Bloom bloom = OverviewCamera.gameObject.AddComponent<Bloom>();
			bloom.bloomIntensity = 0.5f;
			bloom.bloomThreshhold = 0.4f;
			bloom.bloomBlurIterations = 2;
			AxisSorting sorting = OverviewCamera.gameObject.AddComponent<AxisSorting>();
			sorting.SortAxis = Scenes.Child<SortAxis>(rig, "Sort Axis");
			sorting.SortAxis.Axis = Vector3.forward;
		}

		private void AddCameraFsm()
		{
			GameObject cameras = Scenes.Child(null, "Cameras");
			CameraHelper = cameras.AddComponent<CameraHelper>();
			cameras.AddComponent<UpdateCameraTargets>();

			GameObject lookoutPoint = Scenes.Child(Table, "LookoutPoint");
			lookoutPoint.transform.position = new Vector3(0f, 5f, 300f);
			CollisionTrigger lookout = CameraSwitch("LookoutSwitch", new Vector3(-80f, 5f, 0f));
			CollisionTrigger overview = CameraSwitch("OverviewSwitch", new Vector3(80f, 5f, 0f));

			// Aquaman's second ball rests at the check point off the camera until the lookout
			// shows her.
			BallController secondBall = null;
			if (Level.UniqueID == LevelName.Aquaman)
				foreach (BallController ball in Object.FindObjectsOfType(typeof(BallController)))
					if (ball != Ball)
						secondBall = ball;

			CameraFsm = cameras.AddComponent<PlayMakerFSM>();
			Fsm fsm = CameraFsm.Fsm;
			fsm.Name = "Cameras";

			var intro = new System.Collections.Generic.List<FsmStateAction>
			{
				new FadeCameraFromTo { From = Color.black, To = Transparent, Duration = 1f },
			};
			if (Level.UniqueID == LevelName.Hulk)
				intro.Add(Message(MainCamera.gameObject, "PlayHulkIntro"));
			if (secondBall != null)
				intro.Add(new RemoveCameraTarget { BallController = secondBall.gameObject });
			fsm.AddState(CameraIntroState, intro.ToArray());

			fsm.AddState(CameraFollowState,
				new WaitForTrigger { gameTrigger = lookout, timeBetweenTriggers = 0f, FinishEvent = new FsmEvent("LOOKOUT") },
				new WaitForTrigger { gameTrigger = overview, timeBetweenTriggers = 0f, FinishEvent = new FsmEvent("OVERVIEW") });

			var look = new System.Collections.Generic.List<FsmStateAction>
			{
				new SetCameraBounds { bounds = null },
				new CameraShake(),
				new ChangeMomoCamFocus { Target = secondBall != null ? secondBall.gameObject : lookoutPoint, Duration = 2f },
				new SetMomoCamDistance { Distance = 220f, Duration = 3f },
			};
			if (secondBall != null)
				look.Add(new AddCameraTarget { BallController = secondBall.gameObject });
			fsm.AddState(CameraLookoutState, look.ToArray());
			fsm.AddState(CameraLookoutEndState, new SetCameraBounds { bounds = LowerBounds });

			fsm.AddState(CameraOverviewState,
				new SwitchCamera { camera = OverviewCamera },
				new FadeCamera
				{
					FadeInFrom = Color.white, FadeInTo = Transparent, FadeInDuration = 0.25f,
					TimeBetweenFades = 1.5f,
					FadeOutFrom = Transparent, FadeOutTo = Color.black, FadeOutDuration = 0.25f,
					KeepActiveAfterFade = true,
				});
			fsm.AddState(CameraOverviewEndState,
				Message(cameras, "SwitchBack"),
				new FadeCameraFromTo { From = Color.black, To = Transparent, Duration = 0.5f });

			string finished = HutongGames.PlayMaker.Fsm.FinishedEvent;
			fsm.AddTransition(CameraIntroState, finished, CameraFollowState);
			fsm.AddTransition(CameraFollowState, "LOOKOUT", CameraLookoutState);
			fsm.AddTransition(CameraFollowState, "OVERVIEW", CameraOverviewState);
			fsm.AddTransition(CameraLookoutState, finished, CameraLookoutEndState);
			fsm.AddTransition(CameraLookoutEndState, finished, CameraFollowState);
			fsm.AddTransition(CameraOverviewState, finished, CameraOverviewEndState);
			fsm.AddTransition(CameraOverviewEndState, finished, CameraFollowState);
			fsm.StartState = CameraIntroState;
		}

		/// <summary>A switch the ball hits (no points): a box firing on each hit while its state waits.</summary>
		private CollisionTrigger CameraSwitch(string name, Vector3 position)
		{
			GameObject go = Scenes.Child(Table, name);
			go.transform.position = position;
			go.AddComponent<BoxCollider>().size = new Vector3(10f, 10f, 10f);
			return go.AddComponent<CollisionTrigger>();
		}

		private static HutongGames.PlayMaker.Actions.SendMessage Message(GameObject target, string function)
		{
			return new HutongGames.PlayMaker.Actions.SendMessage
			{
				gameObject = new FsmOwnerDefault { OwnerOption = OwnerOption.SpecifyGameObject, GameObject = target },
				functionCall = new FunctionCall { FunctionName = function },
			};
		}
	}
}
