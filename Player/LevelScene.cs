using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;

namespace Player
{
	/// <summary>
	/// What every level scene holds, built by one builder for each Level of the chapter (scene name =
	/// Level.Scene): the level FSM, the in-game UI (IngameGUIControllerNgui with the HUD, pause,
	/// game-over, dialog and cutscene panels), the managers of a level, the cameras and a playable
	/// table. Then the partial hooks let later areas add their parts; each gets this LevelScene.
	///
	/// The table lies on the x/z plane, north is +z. The stand-in physics has no floor, walls or
	/// slope, so the ball carries neither gravity nor its ConstantForce: it moves only when
	/// launched, flipped, fired or moved by a script, and it meets things only through
	/// TableContacts (`touch`). Layout: the ball ("Momo") lies in the plunger lane at x 60 and
	/// touches the plunger from the first physics step; the flippers sit at x ±24 around z 0, the
	/// drain cannon ("Drain") below them at z -20 and the level-failing "BallDrain" further down;
	/// "CheckPoint" is at the table centre; "FloatStart"/"FloatEnd" are the flight ramps at z 100
	/// and z 300.
	/// </summary>
	public partial class LevelScene
	{
		/// <summary>States of the level FSM, in order.</summary>
		public const string WaitState = "WaitForLevelStart";
		public const string StartState = "StartLevel";
		public const string PlayState = "Playing";
		public const string EndState = "EndLevel";

		/// <summary>Global event of the level FSM that ends the level as completed (EndLevel).</summary>
		public const string LevelCompletedEvent = "LEVEL_COMPLETED";

		/// <summary>The ball's physics layer, as Flipper and Guard expect.</summary>
		public const int BallLayer = 8;

		public Level Level;

		// The level FSM: Wait (HUD off, flippers and points clock paused, WaitForLevelStart) →
		// FINISHED → Start (HUD on, SetBallActive, flippers on) → FINISHED → Playing; the global
		// event LEVEL_COMPLETED → EndLevel. Hooks may add states and transitions; it starts on Start.
		public PlayMakerFSM Fsm;

		// The managers a level needs: lives, points clock and the game events.
		public GameObject Managers;
		public InventoryManager Inventory;
		public PointsManager Points;
		public GameEventManager Events;

		// The table and its parts.
		public GameObject Table;
		public BallController Ball;
		/// <summary>The ball prefab the BallController spawns its physics ball from (layer 8, tag "Momo").</summary>
		public GameObject BallPrefab;
		public Plunger Plunger;
		public GameObject Flippers;
		public Flipper LeftFlipper;
		public Flipper RightFlipper;
		public CanonDrain Drain;
		public EndGame BallDrain;
		public GameObject CheckPoint;
		public FloatActivationZone FloatStart;
		public FloatDeactivationZone FloatEnd;

		// Cameras.
		public Camera MainCamera;
		public MomoCam MomoCam;

		// The in-game UI.
		public GameObject UiRoot;
		public Camera UiCamera;
		public IngameGUIControllerNgui Gui;
		public HUDController Hud;
		public PlungerSlider PlungerSlider;
		public PausePanelController PausePanel;
		public GameOverPanelController GameOverPanel;
		public DialogPanelController DialogPanel;
		public CutscenePanelController CutscenePanel;

		// Each later area adds its parts to the level scene in its own file.
		static partial void AddPoints(LevelScene scene);
		static partial void AddChallenges(LevelScene scene);
		static partial void AddEnemies(LevelScene scene);
		static partial void AddMechanisms(LevelScene scene);
		static partial void AddArena(LevelScene scene);
		static partial void AddBonusRun(LevelScene scene);
		static partial void AddDialogue(LevelScene scene);
		static partial void AddCameras(LevelScene scene);

		/// <summary>
		/// Builds the scene of a level; runs as the scene's builder.
		/// </summary>
		public static LevelScene Build(Level level)
		{
			var scene = new LevelScene { Level = level };
			scene.BuildManagers();
			scene.BuildCameras();
			scene.BuildTable();
			scene.BuildUi();
			scene.BuildFsm();
			TableContacts.TouchAtFirstStep(scene.Ball.gameObject, scene.Plunger.gameObject);

			AddPoints(scene);
			AddChallenges(scene);
			AddEnemies(scene);
			AddMechanisms(scene);
			AddArena(scene);
			AddBonusRun(scene);
			AddDialogue(scene);
			AddCameras(scene);
			return scene;
		}

		private void BuildManagers()
		{
			Managers = new GameObject("LevelManagers");
			Inventory = Managers.AddComponent<InventoryManager>();
			Events = Managers.AddComponent<GameEventManager>();
			Points = Managers.AddComponent<PointsManager>();
			Points.PointsPlingPrefab = EngineLoop.BuildAsset(() =>
			{
				var pling = new GameObject("PointsPling");
				pling.AddComponent<PointsPling>();
				Scenes.Child<TextMesh>(pling, "Text");
				return pling;
			});
		}

		private void BuildCameras()
		{
			var main = new GameObject("Main Camera");
			main.tag = "MainCamera";
			MainCamera = main.AddComponent<Camera>();
			MomoCam = main.AddComponent<MomoCam>();
		}

		private void BuildTable()
		{
			Table = new GameObject("Table");

			BallPrefab = BuildBallPrefab();
			Ball = Scenes.Child<BallController>(Table, "Momo");
			Ball.transform.position = new Vector3(60f, 5f, -10f);
			Ball.BallMomoPrefab = BallPrefab;
			Ball.KnifeHit = Clip("momo_hit");
			Ball.FlyTurnStart = Clip("fly_turn_start");
			Ball.FlyTurnEnd = Clip("fly_turn_end");
			Ball.FloatAxisSensitivity = 60f;
			Ball.RampCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
			Ball.CrashFallCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

			GameObject plunger = Scenes.Child(Table, "Plunger");
			plunger.transform.position = new Vector3(60f, 5f, -10f);
			plunger.AddComponent<BoxCollider>().size = new Vector3(12f, 10f, 20f);
			plunger.collider.isTrigger = true;
			GameObject spring = Scenes.Child(plunger, "Spring");
			spring.transform.localPosition = new Vector3(0f, 0f, -12f);
			spring.AddComponent<BoxCollider>().size = new Vector3(10f, 10f, 4f);
			spring.AddComponent<MeshRenderer>();
			Plunger = plunger.AddComponent<Plunger>();
			Plunger.PullClip = Clip("plunger_pull", 1f);
			Plunger.ReleaseClip = Clip("plunger_release", 0.5f);
			Plunger.ShootForce = 100f;
			Plunger.ShootMode = ForceMode.Impulse;

			Flippers = Scenes.Child(Table, "Flippers");
			Flippers.AddComponent<DistanceBetweenFlippers>();
			LeftFlipper = BuildFlipper("LeftFlipper", FlipperDirection.Left);
			RightFlipper = BuildFlipper("RightFlipper", FlipperDirection.Right);

			GameObject drain = Scenes.Child(Table, "Drain");
			drain.transform.position = new Vector3(0f, 5f, -20f);
			drain.AddComponent<BoxCollider>().size = new Vector3(30f, 10f, 10f);
			drain.collider.isTrigger = true;
			Drain = drain.AddComponent<CanonDrain>();
			Drain.ShootPoint = Scenes.Child(drain, "DrainExit").transform;
			Drain.ShootPoint.localPosition = new Vector3(0f, 0f, 30f);

			GameObject ballDrain = Scenes.Child(Table, "BallDrain");
			ballDrain.transform.position = new Vector3(0f, 5f, -60f);
			ballDrain.AddComponent<BoxCollider>().size = new Vector3(120f, 10f, 10f);
			BallDrain = ballDrain.AddComponent<EndGame>();
			BallDrain.Type = EndGameType.BallDrain;

			CheckPoint = Scenes.Child(Table, "CheckPoint");
			CheckPoint.transform.position = new Vector3(0f, 5f, 60f);

			GameObject floatStart = Scenes.Child(Table, "FloatStart");
			floatStart.transform.position = new Vector3(0f, 5f, 100f);
			floatStart.AddComponent<BoxCollider>().size = new Vector3(40f, 100f, 20f);
			FloatStart = floatStart.AddComponent<FloatActivationZone>();

			GameObject floatEnd = Scenes.Child(Table, "FloatEnd");
			floatEnd.transform.position = new Vector3(0f, 5f, 300f);
			floatEnd.AddComponent<BoxCollider>().size = new Vector3(200f, 100f, 20f);
			FloatEnd = floatEnd.AddComponent<FloatDeactivationZone>();
		}

		/// <summary>
		/// A single-hinge flipper with a kinematic body and a mesh collider reaching 20 units from
		/// the pivot towards the table's middle; DistanceBetweenFlippers sets its x.
		/// </summary>
		private Flipper BuildFlipper(string name, FlipperDirection direction)
		{
			GameObject go = Scenes.Child(Flippers, name);
			go.AddComponent<Rigidbody>();
			var mesh = new Mesh();
			mesh.bounds = new Bounds(new Vector3(direction == FlipperDirection.Left ? -10f : 10f, 5f, 0f), new Vector3(20f, 10f, 6f));
			go.AddComponent<MeshCollider>().sharedMesh = mesh;
			var flipper = go.AddComponent<Flipper>();
			flipper.Direction = direction;
			flipper.FlipSound = Clip("flipper", 0.2f);
			return flipper;
		}

		/// <summary>
		/// The ball prefab: the physics ball (rigidbody, sphere collider, ConstantForce,
		/// BallInAirControl, VelocityLimiter) with the visual "MomoWithAnims" (Roller) holding the
		/// animated model "Momo" with every clip BallController plays.
		/// </summary>
		private static GameObject BuildBallPrefab()
		{
			return EngineLoop.BuildAsset(() =>
			{
				Rigidbody body = NewBallBody();
				GameObject ball = body.gameObject;
				body.drag = 0.2f;
				// BallInAirControl sets its force; it stays off, as there is no slope to roll down.
				ball.AddComponent<ConstantForce>().enabled = false;
				ball.AddComponent<BallInAirControl>();
				ball.AddComponent<VelocityLimiter>();

				var roller = Scenes.Child<Roller>(ball, "MomoWithAnims");
				roller.Pinball = body;
				roller.rollSpeed = 10f;
				roller.TurnSpeed = 5f;
				roller.RollSound = Clip("momo_roll", 1f);
				GameObject model = Scenes.Child(roller.gameObject, "Momo");
				var animation = model.AddComponent<Animation>();
				foreach (string clip in new[] { "Roll", "ballform to idle", "idle", "idle to ballform", "ballform to float", "float loop", "float to ballform", "float to falling", "falling loop", "ballform to hitdown", "vortex drowning loop", "victory jump" })
					AddClip(animation, clip, 0.5f);
				return ball;
			});
		}

		/// <summary>
		/// A physics ball "MomoBall" tagged "Momo" on the ball layer, with a sphere collider: held
		/// still (kinematic) until something moves it, and without gravity, as no floor holds it.
		/// </summary>
		public static Rigidbody NewBallBody()
		{
			var ball = new GameObject("MomoBall");
			ball.layer = BallLayer;
			ball.tag = "Momo";
			var body = ball.AddComponent<Rigidbody>();
			body.isKinematic = true;
			body.useGravity = false;
			ball.AddComponent<SphereCollider>().radius = 5f;
			return body;
		}

		private void BuildUi()
		{
			UiRoot = Scenes.UiRoot("UI Root (Level)");
			UiCamera = UiRoot.GetComponentInChildren<Camera>();
			Gui = UiRoot.AddComponent<IngameGUIControllerNgui>();
			Achievements.AddPanel(UiRoot);

			GameObject hud = Scenes.Child(UiRoot, "HUD");
			Hud = hud.AddComponent<HUDController>();
			Hud.Lives = Scenes.Child(hud, "Lives");
			Hud.LifeIcons = new UISprite[3];
			for (int i = 0; i < Hud.LifeIcons.Length; i++)
			{
				Hud.LifeIcons[i] = Scenes.Child<UISprite>(Hud.Lives, "Life" + (i + 1));
				Hud.LifeIcons[i].spriteName = "life";
			}
			Hud.ChallengeLabel = Scenes.Child<UILabel>(hud, "ChallengeText");
			Hud.BossBar = Scenes.Child(hud, "BossBar");
			Hud.BossBarSlider = Scenes.Child<UISlider>(Hud.BossBar, "BossBarSlider");
			GameObject slider = Scenes.Child(hud, "PlungerSlider");
			slider.AddComponent<BoxCollider>();
			slider.AddComponent<UISprite>().spriteName = "plunger_slider";
			PlungerSlider = slider.AddComponent<PlungerSlider>();
			PlungerSlider.Slider = slider.AddComponent<UISlider>();
			Hud.PlungerSlider = PlungerSlider;
			Hud.ArenaBonusHUD = Scenes.Child(hud, "ArenaBonusHUD");
			Hud.ArenaBonusLabel = Scenes.Child<UILabel>(Hud.ArenaBonusHUD, "Points");
			Hud.GuachinkoBonusHUD = Scenes.Child(hud, "GuachinkoBonusHUD");
			Hud.GuachinkoBonusLabel = Scenes.Child<UILabel>(Hud.GuachinkoBonusHUD, "Points");
			Hud.PandaBonusHUD = Scenes.Child(hud, "PandaBonusHUD");
			Hud.PandaBonusLabel = Scenes.Child<UILabel>(Hud.PandaBonusHUD, "Points");
			GameObject pauseButton = Scenes.Button(hud, "PauseButton", UiRoot, "OnPauseClick", "MENU_PAUSE");
			MainMenu.Binding(pauseButton, InputType.PauseDown, InputType.PauseUp);

			GameObject pause = Scenes.Child(UiRoot, "PausePanel");
			PausePanel = pause.AddComponent<PausePanelController>();
			Scenes.Label(pause, "Title", "Momonga", "MENU_PAUSE");
			PausePanel.ButtonToSelect = Scenes.Button(pause, "ResumeButton", UiRoot, "OnResumeClick", "MENU_RESUME");
			GameObject restart = Scenes.Button(pause, "RestartButton", UiRoot, "OnRestartClick", "MENU_RESTART");
			GameObject menu = Scenes.Button(pause, "MenuButton", UiRoot, "OnMenuClick", "MENU_LEVEL_SELECT");
			MainMenu.Column(PausePanel.ButtonToSelect, restart, menu);

			BuildGameOverPanel();

			GameObject dialog = Scenes.Child(UiRoot, "DialogPanel");
			DialogPanel = dialog.AddComponent<DialogPanelController>();
			GameObject portrait = Scenes.Child(dialog, "Portrait");
			DialogPanel.portraitBackground = Scenes.Child<UISprite>(portrait, "PortraitBackground");
			DialogPanel.characterPortrait = Scenes.Child<UITexture>(portrait, "CharacterPortrait");
			GameObject speech = Scenes.Child(dialog, "Speech");
			DialogPanel.dialogBackground = Scenes.Child<UISprite>(speech, "DialogBackground");
			DialogPanel.dialogText = Scenes.Child<UILabel>(speech, "DialogText");
			DialogPanel.characterName = Scenes.Child<UILabel>(speech, "CharacterName");

			CutscenePanel = Scenes.Child<CutscenePanelController>(UiRoot, "CutscenePanel");
		}

		private void BuildGameOverPanel()
		{
			GameObject panel = Scenes.Child(UiRoot, "GameOverPanel");
			GameOverPanel = panel.AddComponent<GameOverPanelController>();
			Scenes.Label(panel, "Title", "Momonga", "MENU_GAME_OVER");
			GameOverPanel.BlurryBackground = Scenes.Child<UITexture>(panel, "BlurryBackground");
			GameOverPanel.MomoAnimation = Scenes.Child<Animation>(panel, "MomoPortrait");
			GameOverPanel.clip = AddClip(GameOverPanel.MomoAnimation, "gameover_fall", 1f);
			GameOverPanel.clip2 = AddClip(GameOverPanel.MomoAnimation, "gameover_sad", 1f);
			GameOverPanel.InfoText = Scenes.Child<UILabel>(panel, "InfoText");
			GameOverPanel.RestartButton = Scenes.Button(panel, "RetryButton", UiRoot, "OnRestartClick", "MENU_RESTART");
			GameOverPanel.MainMenuButton = Scenes.Button(panel, "MainMenuButton", UiRoot, "OnMenuClick", "MENU_LEVEL_SELECT");
			GameOverPanel.ButtonToSelect = GameOverPanel.RestartButton;
			MainMenu.Row(GameOverPanel.RestartButton, GameOverPanel.MainMenuButton);
			GameOverPanel.fadeInObjects = new[]
			{
				GameOverPanel.RestartButton.AddComponent<TweenColor>(),
				GameOverPanel.MainMenuButton.AddComponent<TweenColor>(),
			};
		}

		private void BuildFsm()
		{
			Fsm = new GameObject("LevelFSM").AddComponent<PlayMakerFSM>();
			HutongGames.PlayMaker.Fsm fsm = Fsm.Fsm;
			fsm.Name = Level.Scene;
			fsm.AddState(WaitState,
				new SetHUDActive { Activate = false },
				new SetGameTimePause { pause = true },
				new WaitForLevelStart());
			fsm.AddState(StartState,
				new SetHUDActive { Activate = true },
				new SetBallActive { Ball = Ball, Activate = true, StartVelocity = 0f, Direction = ShootDirection.North },
				new SetGameTimePause { pause = false });
			fsm.AddState(PlayState);
			fsm.AddState(EndState, new EndLevel());
			fsm.AddTransition(WaitState, HutongGames.PlayMaker.Fsm.FinishedEvent, StartState);
			fsm.AddTransition(StartState, HutongGames.PlayMaker.Fsm.FinishedEvent, PlayState);
			fsm.AddGlobalTransition(LevelCompletedEvent, EndState);
			fsm.StartState = WaitState;
		}

		/// <summary>
		/// A sound of the given length (the Audio folder's placeholders are silent and 0 s long).
		/// </summary>
		internal static AudioClip Clip(string name, float length = 0.5f)
		{
			return new AudioClip { name = name, length = length };
		}

		internal static AnimationClip AddClip(Animation animation, string name, float length)
		{
			var clip = new AnimationClip { name = name, length = length };
			animation.AddClip(clip, name);
			if (animation.clip == null)
				animation.clip = clip;
			return clip;
		}
	}
}
