using HutongGames.PlayMaker;
using UnityEngine;

namespace Player
{
	/// <summary>
	/// The bonus run: the level whose completion the game scores with
	/// PointsManager.TotalPointsBonusLevel and shows on the Panda victory panel (LevelName.Riddler,
	/// the level select's bonus button). It holds no pinball table: the table (ball, plunger,
	/// flippers, drains) is switched off before it wakes, the main camera follows the run with a
	/// BonusBallCam instead of the MomoCam, and the level FSM's SetBallActive gets the bonus ball.
	///
	/// The ball "BonusBall" (BonusBallController, its physics ball "MomoBall(Clone)" tagged "Momo" on
	/// layer 8) floats at z 0 and steers sideways with the arrow keys; the world comes towards it
	/// (-z). "LaneSpawner" (PlayerEnvironmentSpawner) lays rows of 8 blocks 10 wide across the lane
	/// (x -40..40) at z 200: "Wall" obstacles in closed blocks, "BonusStar" loot in open ones.
	/// "Boundaries" (BoundaryEnvironmentSpawner) keeps solid rows of "BoundaryCube" obstacles beside
	/// the lane (x ±40..60), "Scenery" (IrregularEnvironmentSpawner) drifts "Cloud"s below it, and
	/// the "Ground" tiles (BackgroundObject) under "Background" loop beneath. "Obstacles"
	/// (ObstacleSpawner) sends "ObstacleOwl" walkers from 150 ahead. Touching a wall or cube
	/// (`touch BonusBall Wall(Clone)`) crashes the ball, which completes the level; the HUD's
	/// PandaBonusHUD counts the bonus points (5 a travelled distance unit plus the loot).
	/// </summary>
	public partial class LevelScene
	{
		/// <summary>The level that is the bonus run.</summary>
		public const LevelName BonusRunLevel = LevelName.Riddler;

		public BonusBallController BonusBall;
		public BonusBallCam BonusCam;
		public PlayerEnvironmentSpawner LaneSpawner;
		public BoundaryEnvironmentSpawner BoundarySpawner;
		public IrregularEnvironmentSpawner ScenerySpawner;
		public ObstacleSpawner ObstacleSpawner;

		static partial void AddBonusRun(LevelScene scene)
		{
			if (scene.Level.UniqueID != BonusRunLevel)
				return;

			// What the run does not hold stays asleep: the table and the table camera.
			scene.Table.SetActive(false);
			scene.MomoCam.enabled = false;

			// The spawner the crash destroys (the first EnvironmentSpawner) is the lane's.
			scene.LaneSpawner = Scenes.Child<PlayerEnvironmentSpawner>(null, "LaneSpawner");
			scene.LaneSpawner.transform.position = new Vector3(0f, 5f, 0f);
			scene.LaneSpawner.SceneWidth = 80f;
			scene.LaneSpawner.NumberOfBlocks = 8;
			scene.LaneSpawner.SpawnDistance = 200f;
			scene.LaneSpawner.NumberOfStartRows = 3;
			scene.LaneSpawner.WallObjects = new[] { Block("Wall", 10f) };
			scene.LaneSpawner.LootObjects = new[]
			{
				new LootObject { Prefab = BonusStarPrefab("BonusStar"), Points = 10, DropChance = 5f, DropAcceleration = 0.1f, SpeedMultiplier = 1f },
			};

			scene.BoundarySpawner = Scenes.Child<BoundaryEnvironmentSpawner>(null, "Boundaries");
			scene.BoundarySpawner.transform.position = new Vector3(0f, 5f, 0f);
			scene.BoundarySpawner.SceneWidth = 120f;
			scene.BoundarySpawner.NumberOfBlocks = 2;
			scene.BoundarySpawner.SpawnDistance = 200f;
			scene.BoundarySpawner.NumberOfStartRows = 22;
			scene.BoundarySpawner.overlap = 1f;
			scene.BoundarySpawner.WallObjects = new[] { Block("BoundaryCube", 10f) };

			scene.ScenerySpawner = Scenes.Child<IrregularEnvironmentSpawner>(null, "Scenery");
			scene.ScenerySpawner.transform.position = new Vector3(0f, -40f, 0f);
			scene.ScenerySpawner.SceneWidth = 300f;
			scene.ScenerySpawner.NumberOfBlocks = 10;
			scene.ScenerySpawner.SpawnDistance = 300f;
			scene.ScenerySpawner.distanceBetweenObjects = 30f;
			scene.ScenerySpawner.WallObjects = new[] { EngineLoop.BuildAsset(() => new GameObject("Cloud")) };

			// Turned round, so the tiles' forward is the world's -z: they come towards the ball and
			// jump back ahead once behind it.
			GameObject background = Scenes.Child(null, "Background");
			background.transform.position = new Vector3(0f, -50f, 0f);
			background.transform.eulerAngles = new Vector3(0f, 180f, 0f);
			for (int i = 0; i < 2; i++)
			{
				var tile = Scenes.Child<BackgroundObject>(background, "Ground" + (i + 1));
				tile.ObjectSize = 400f;
				tile.transform.localPosition = new Vector3(0f, 0f, -200f - 400f * i);
			}

			scene.BonusBall = Scenes.Child<BonusBallController>(null, "BonusBall");
			scene.BonusBall.transform.position = new Vector3(0f, 5f, 0f);
			scene.BonusBall.BallMomoPrefab = BuildBonusBallPrefab();
			scene.BonusBall.State = BallState.Floating;
			scene.BonusBall.Speed = 80f;
			scene.BonusBall.Acceleration = 1f;
			scene.BonusBall.FloatAxisSensitivity = 30f;
			scene.BonusBall.FlyTurnStart = Clip("fly_turn_start");
			scene.BonusBall.FlyTurnEnd = Clip("fly_turn_end");
			scene.BonusBall.CrashAnimation = new AnimationClip { name = "crash", length = 1f };
			scene.BonusBall.CrashSound = Clip("momo_crash", 1f);
			scene.Ball = scene.BonusBall;
			foreach (FsmStateAction action in scene.Fsm.Fsm.GetState(StartState).Actions)
			{
				var setBall = action as SetBallActive;
				if (setBall != null)
					setBall.Ball = scene.BonusBall;
			}

			scene.MainCamera.transform.position = new Vector3(0f, 60f, -80f);
			scene.MainCamera.transform.eulerAngles = new Vector3(25f, 0f, 0f);
			scene.BonusCam = scene.MainCamera.gameObject.AddComponent<BonusBallCam>();

			// After the ball, as it looks up the physics ball by its "Momo" tag when it wakes.
			scene.ObstacleSpawner = Scenes.Child<ObstacleSpawner>(null, "Obstacles");
			scene.ObstacleSpawner.ObstaclePrefabs = new[] { ObstacleOwlPrefab() };
			scene.ObstacleSpawner.LootPrefabs = new[] { BonusStarPrefab("ObstacleStar").gameObject };
			scene.ObstacleSpawner.BatchPrefabs = new[] { StarBatchPrefab() };
		}

		/// <summary>
		/// A block of the environment: a cube-sized trigger, made an obstacle by its spawner.
		/// </summary>
		private static GameObject Block(string name, float size)
		{
			return EngineLoop.BuildAsset(() =>
			{
				var block = new GameObject(name);
				var box = block.AddComponent<BoxCollider>();
				box.size = new Vector3(size, size, size);
				box.isTrigger = true;
				block.AddComponent<MeshRenderer>();
				return block;
			});
		}

		/// <summary>
		/// A loot star of the run: a trigger with its model as first child.
		/// </summary>
		private static LootStar BonusStarPrefab(string name)
		{
			return EngineLoop.BuildAsset(() =>
			{
				var star = new GameObject(name);
				var collider = star.AddComponent<SphereCollider>();
				collider.radius = 3f;
				collider.isTrigger = true;
				Scenes.Child(star, "Model");
				var loot = star.AddComponent<LootStar>();
				loot.type = LootType.Stars;
				loot.Sound = new[] { Clip("star_1"), Clip("star_2"), Clip("star_3") };
				return loot;
			});
		}

		private static GameObject ObstacleOwlPrefab()
		{
			return EngineLoop.BuildAsset(() =>
			{
				var owl = new GameObject("ObstacleOwl");
				var body = owl.AddComponent<Rigidbody>();
				body.isKinematic = true;
				body.useGravity = false;
				owl.AddComponent<BoxCollider>().size = new Vector3(8f, 10f, 8f);
				owl.AddComponent<Obstacle>();
				return owl;
			});
		}

		private static GameObject StarBatchPrefab()
		{
			return EngineLoop.BuildAsset(() =>
			{
				var batch = new GameObject("StarBatch");
				for (int i = 0; i < 3; i++)
					Scenes.Child(batch, "Star" + (i + 1)).transform.localPosition = new Vector3(-10f + 10f * i, 0f, 0f);
				return batch;
			});
		}

		/// <summary>
		/// The bonus ball's physics ball: kinematic (the controller moves it), a sphere collider,
		/// tagged "Momo" on the ball layer, with the visual "MomoWithAnims" (Roller) holding the
		/// animated model and the float and crash clips.
		/// </summary>
		private static GameObject BuildBonusBallPrefab()
		{
			return EngineLoop.BuildAsset(() =>
			{
				Rigidbody body = NewBallBody();
				GameObject ball = body.gameObject;

				var roller = Scenes.Child<Roller>(ball, "MomoWithAnims");
				roller.Pinball = body;
				roller.RollSound = Clip("momo_roll", 1f);
				var animation = Scenes.Child<Animation>(roller.gameObject, "Momo");
				foreach (string clip in new[] { "float loop", "ballform to float", "float to ballform", "Roll", "crash" })
					AddClip(animation, clip, clip == "crash" ? 1f : 0.5f);
				return ball;
			});
		}
	}
}
