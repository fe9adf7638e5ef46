using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;

namespace Player
{
	/// <summary>
	/// The arena (LevelName.Magneto): the ArenaWaveGenerator under "Arena" on the table with its
	/// waves, the reward between them, the arena bonus HUD (the points and "Wave", the wave number)
	/// and the states of the level FSM that run the waves: Playing goes on (FINISHED) into
	/// StartWave (the reward hidden, the generator's StartWave coroutine started), then Wave
	/// (ArenaWaveTrigger): "Completed" leads to Loot (ArenaLootTrigger), whose end starts the next
	/// wave; the final wave's "Endlevel" leads to ArenaCompleted (GameCompleted, EndLevel).
	/// Running out of lives ends the arena as well (InventoryManager), in its victory panel.
	///
	/// Every slot of the run (E1..E4, M1..M4, H1..H4) is a pool of two variants of one kind of
	/// wave; the generator picks one of each. Waves are inactive until started; their parts share
	/// names across waves (the `touch` command finds the active one) and are taken off the table
	/// when the wave is over (defeated owls fade away by themselves):
	/// - targets: "Target1".."TargetN" at z 200 (`touch Momo Target1`);
	/// - loot boxes: "LootBox1".. at z 220, breaking after their hits (touch the box, then something
	///   else, then the box again); the stars they throw ("ArenaLootStar(Clone)") land around them;
	/// - precision strikes: "StrikeTarget1".. at z 240 under the zone "StrikeZone";
	/// - guards: "Guard1".. at z 260, dropping in; they can be hit only while confused, that is after
	///   the ball has been through the drain cannon (`touch Momo Drain`, 3 s; it costs a life);
	///   some drop a heart ("ArenaLootHeart(Clone)") instead of stars;
	/// - Cyvitra's waves: her ball "Cyvitra" is launched north and the targets are Momo's to hit;
	///   once both balls have been in "ArenaTopSwitch" (z 300) the camera takes in the whole arena
	///   ("ArenaBounds", from 200 away);
	/// - bomb waves: targets between "Bomb1".."Bomb3" (z 180), each costing a life when touched;
	/// - reward waves: a loot box, and "HeartOwl", a guard dropping a heart, that drops in only
	///   while Momo has fewer than three lives.
	/// After each wave "WaveReward" (z 140) shows; touching it starts the next wave.
	/// </summary>
	public partial class LevelScene
	{
		public const string ArenaStartWaveState = "StartWave";
		public const string ArenaWaveState = "Wave";
		public const string ArenaLootState = "Loot";
		public const string ArenaCompletedState = "ArenaCompleted";

		/// <summary>Cyvitra's layer, as CanonDrain, SwitchBounds and DeathtrapDoor expect.</summary>
		public const int CyvitraLayer = 12;

		public ArenaWaveGenerator ArenaGenerator;

		private GameObject arenaLootStarPrefab, arenaLootHeartPrefab, cyvitraBallPrefab;

		static partial void AddArena(LevelScene scene)
		{
			if (scene.Level.UniqueID == LevelName.Magneto)
				scene.BuildArena();
		}

		private void BuildArena()
		{
			GameObject arena = Scenes.Child(Table, "Arena");
			// Cyvitra's life count; CanonDrain takes her lives, which the arena leaves alone.
			arena.AddComponent<Cyvitra>();

			ArenaWaveGenerator generator = ArenaGenerator = Scenes.Child<ArenaWaveGenerator>(arena, "ArenaWaveGenerator");
			generator.WaveNumberLabel = Scenes.Child<UILabel>(Hud.ArenaBonusHUD, "Wave");

			GameObject reward = generator.WaveReward = ArenaPart(generator.gameObject, "WaveReward", new Vector3(0f, 5f, 140f), 12f, false);
			Target rewardTarget = reward.AddComponent<Target>();
			rewardTarget.Points = 1000;
			rewardTarget.HitSound = Clip("wave_reward");
			generator.RewardTrigger = rewardTarget;
			reward.SetActive(false);

			generator.E1 = new[] { TargetWave("E1a Targets", 2), TargetWave("E1b Targets", 3) };
			generator.E2 = new[] { LootBoxWave("E2a LootBox", 1, 1), LootBoxWave("E2b LootBox", 1, 2) };
			generator.E3 = new[] { PrecisionStrikeWave("E3a PrecisionStrike", 2), PrecisionStrikeWave("E3b PrecisionStrike", 3) };
			generator.E4 = new[] { GuardWave("E4a Guards", 1, false, false), GuardWave("E4b Guards", 2, false, false) };
			generator.BombWave1 = BombWave("BombWave1", 2);
			generator.RewardWave1 = RewardWave("RewardWave1");

			generator.M1 = new[] { CyvitraWave("M1a Cyvitra", 2), CyvitraWave("M1b Cyvitra", 3) };
			generator.M2 = new[] { GuardWave("M2a Guards", 2, true, false), GuardWave("M2b Guards", 2, true, true) };
			generator.M3 = new[] { LootBoxWave("M3a LootBox", 2, 2), LootBoxWave("M3b LootBox", 1, 3) };
			generator.M4 = new[] { PrecisionStrikeWave("M4a PrecisionStrike", 3), PrecisionStrikeWave("M4b PrecisionStrike", 4) };
			generator.BombWave2 = BombWave("BombWave2", 3);
			generator.RewardWave2 = RewardWave("RewardWave2");

			generator.H1 = new[] { CyvitraWave("H1a Cyvitra", 3), CyvitraWave("H1b Cyvitra", 4) };
			generator.H2 = new[] { GuardWave("H2a Guards", 3, true, true), GuardWave("H2b Guards", 3, true, false) };
			generator.H3 = new[] { PrecisionStrikeWave("H3a PrecisionStrike", 4), PrecisionStrikeWave("H3b PrecisionStrike", 5) };
			generator.H4 = new[] { LootBoxWave("H4a LootBox", 2, 3), LootBoxWave("H4b LootBox", 3, 2) };
			generator.BombWave3 = BombWave("BombWave3", 4);

			generator.LastWave = GuardWave("LastWave Guards", 3, true, true);
			generator.LastWave.IsFinalWave = true;

			BuildArenaFsm();
		}

		private void BuildArenaFsm()
		{
			GameObject generator = ArenaGenerator.gameObject;
			HutongGames.PlayMaker.Fsm fsm = Fsm.Fsm;
			fsm.AddState(ArenaStartWaveState,
				new ActivateGameObject { gameObject = Specified(ArenaGenerator.WaveReward), activate = false, recursive = true },
				new SendMessage
				{
					gameObject = Specified(generator),
					functionCall = new FunctionCall { FunctionName = "StartWave", ParameterType = "bool", BoolParameter = false },
				});
			fsm.AddState(ArenaWaveState, new ArenaWaveTrigger());
			fsm.AddState(ArenaLootState, new ArenaLootTrigger());
			fsm.AddState(ArenaCompletedState,
				new SendMessage { gameObject = Specified(generator), functionCall = new FunctionCall { FunctionName = "GameCompleted" } },
				new EndLevel());
			fsm.AddTransition(PlayState, HutongGames.PlayMaker.Fsm.FinishedEvent, ArenaStartWaveState);
			fsm.AddTransition(ArenaStartWaveState, HutongGames.PlayMaker.Fsm.FinishedEvent, ArenaWaveState);
			fsm.AddTransition(ArenaWaveState, "Completed", ArenaLootState);
			fsm.AddTransition(ArenaWaveState, "Endlevel", ArenaCompletedState);
			fsm.AddTransition(ArenaLootState, HutongGames.PlayMaker.Fsm.FinishedEvent, ArenaStartWaveState);
		}

		private static FsmOwnerDefault Specified(GameObject go)
		{
			return new FsmOwnerDefault { OwnerOption = OwnerOption.SpecifyGameObject, GameObject = go };
		}

		// ---- the kinds of waves ----

		private T Wave<T>(string name) where T : ArenaWave
		{
			GameObject go = Scenes.Child(ArenaGenerator.gameObject, name);
			go.SetActive(false);
			T wave = go.AddComponent<T>();
			wave.RemoveOnWaveFinish = new GameObject[0];
			return wave;
		}

		private ArenaWave TargetWave(string name, int count)
		{
			ArenaWave wave = Wave<ArenaWave>(name);
			AddTargets(wave, count, 200f);
			return wave;
		}

		/// <summary>Targets are the wave's triggers, taken off the table when it is over.</summary>
		private void AddTargets(ArenaWave wave, int count, float z)
		{
			var targets = new GameTrigger[count];
			var parts = new GameObject[count];
			for (int i = 0; i < count; i++)
			{
				parts[i] = ArenaPart(wave.gameObject, "Target" + (i + 1), Row(i, count, z), 10f, false);
				Target target = parts[i].AddComponent<Target>();
				target.Points = 500;
				target.HitSound = Clip("target_hit");
				targets[i] = target;
			}
			wave.Triggers = targets;
			wave.RemoveOnWaveFinish = parts;
		}

		private ArenaWave LootBoxWave(string name, int boxes, int hits)
		{
			ArenaWave wave = Wave<ArenaWave>(name);
			var triggers = new GameTrigger[boxes];
			for (int i = 0; i < boxes; i++)
				triggers[i] = LootBox(wave, "LootBox" + (i + 1), Row(i, boxes, 220f), hits);
			wave.Triggers = triggers;
			return wave;
		}

		/// <summary>A box that, broken, throws five stars around it and goes.</summary>
		private Lootbox LootBox(ArenaWave wave, string name, Vector3 position, int hits)
		{
			GameObject go = ArenaPart(wave.gameObject, name, position, 12f, false);
			Lootbox box = go.AddComponent<Lootbox>();
			box.HitsTillBreak = hits;
			box.MaxStars = 5;
			box.StarPrefab = ArenaLootStarPrefab;
			box.StarLifetime = 30f;
			box.TimeBetweenStars = 0.2f;
			box.Sound = Clip("lootbox_break", 1f);
			return box;
		}

		/// <summary>The targets wait for the ball as long as the wave lasts (no time limit).</summary>
		private PrecisionStrikeArenaWave PrecisionStrikeWave(string name, int count)
		{
			PrecisionStrikeArenaWave wave = Wave<PrecisionStrikeArenaWave>(name);
			GameObject zone = ArenaPart(wave.gameObject, "StrikeZone", new Vector3(0f, 5f, 170f), 20f, true);
			zone.AddComponent<PrecisionStrikeTrigger>();
			var targets = new GameTrigger[count];
			for (int i = 0; i < count; i++)
			{
				GameObject go = ArenaPart(zone, "StrikeTarget" + (i + 1), Row(i, count, 240f), 8f, false);
				PrecisionStrikeTarget target = go.AddComponent<PrecisionStrikeTarget>();
				target.Points = 250;
				target.HitSound = Clip("target_hit");
				targets[i] = target;
			}
			wave.Triggers = targets;
			wave.RemoveOnWaveFinish = new[] { zone };
			return wave;
		}

		private ArenaWave GuardWave(string name, int count, bool homing, bool lastDropsHeart)
		{
			ArenaWave wave = Wave<ArenaWave>(name);
			var guards = new GameTrigger[count];
			for (int i = 0; i < count; i++)
			{
				bool heart = lastDropsHeart && i == count - 1;
				Vector3 position = Row(i, count, 260f);
				guards[i] = homing
					? (Guard)ArenaGuard<HomingGuard>(wave.gameObject, "Guard" + (i + 1), position, heart)
					: ArenaGuard<Guard>(wave.gameObject, "Guard" + (i + 1), position, heart);
			}
			// Defeated, they fade away by themselves; the first one sinks as well.
			wave.Triggers = guards;
			return wave;
		}

		private ArenaWave BombWave(string name, int targets)
		{
			ArenaWave wave = Wave<ArenaWave>(name);
			AddTargets(wave, targets, 200f);
			for (int i = 0; i < 3; i++)
			{
				GameObject go = ArenaPart(wave.gameObject, "Bomb" + (i + 1), Row(i, 3, 180f), 8f, false);
				go.AddComponent<SpawnObjectWithAnim>();
				go.AddComponent<Bomb>().ExplosionSound = Clip("bomb_explosion", 1f);
			}
			return wave;
		}

		private ArenaWave RewardWave(string name)
		{
			ArenaWave wave = Wave<ArenaWave>(name);
			wave.IsRewardWave = true;
			wave.Triggers = new GameTrigger[] { LootBox(wave, "LootBox1", new Vector3(0f, 5f, 220f), 1) };
			Guard owl = ArenaGuard<Guard>(wave.gameObject, "HeartOwl", new Vector3(40f, 5f, 260f), true);
			owl.GetComponent<SpawnObjectWithAnim>().OnlyDropOnLessThen3Hearts = true;
			wave.RemoveOnWaveFinish = new[] { owl.gameObject };
			return wave;
		}

		/// <summary>
		/// Cyvitra's wave: her ball waits at the table's west side until the wave launches it;
		/// Momo has to hit the targets.
		/// </summary>
		private CyvitraArenaWave CyvitraWave(string name, int targets)
		{
			CyvitraArenaWave wave = Wave<CyvitraArenaWave>(name);
			AddTargets(wave, targets, 200f);

			BallController cyvitra = Scenes.Child<BallController>(wave.gameObject, "Cyvitra");
			cyvitra.transform.position = new Vector3(-60f, 5f, 60f);
			cyvitra.BallMomoPrefab = CyvitraBallPrefab;
			cyvitra.RampCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
			cyvitra.CrashFallCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
			cyvitra.gameObject.AddComponent<InventoryManagerCyvitra>();
			var strip = cyvitra.gameObject.AddComponent<StripVisualsCyvitra>();
			strip.gameObjectsToCull = new[] { Scenes.Child(cyvitra.gameObject, "Sparkles") };
			wave.cyvitra = cyvitra;

			GameObject bounds = ArenaPart(wave.gameObject, "ArenaBounds", new Vector3(0f, 5f, 150f), 1f, true);
			((BoxCollider)bounds.collider).size = new Vector3(240f, 10f, 420f);
			bounds.AddComponent<CameraBounds>().cameraDistance = 200f;
			SwitchBounds top = ArenaPart(wave.gameObject, "ArenaTopSwitch", new Vector3(0f, 5f, 300f), 30f, true).AddComponent<SwitchBounds>();
			top.bounds = bounds;
			top.RequireCyvitra = true;
			return wave;
		}

		// ---- parts ----

		/// <summary>A part with a cubic box collider (a trigger volume or a solid the ball bumps into).</summary>
		private static GameObject ArenaPart(GameObject parent, string name, Vector3 position, float size, bool trigger)
		{
			GameObject go = Scenes.Child(parent, name);
			go.transform.position = position;
			var box = go.AddComponent<BoxCollider>();
			box.size = new Vector3(size, size, size);
			box.isTrigger = trigger;
			return go;
		}

		/// <summary>The i-th of count spots in a row across the table at z, 25 apart.</summary>
		private static Vector3 Row(int i, int count, float z)
		{
			return new Vector3((i - (count - 1) / 2f) * 25f, 5f, z);
		}

		/// <summary>
		/// An owl that drops in: three stars or a heart as loot; it stays open to a hit for 30
		/// seconds after the drain cannon has fired the ball. Its walking path faces where it
		/// looks, so a homing owl walks towards Momo.
		/// </summary>
		private T ArenaGuard<T>(GameObject wave, string name, Vector3 position, bool heart) where T : Guard
		{
			GameObject go = ArenaPart(wave, name, position, 10f, false);
			var body = go.AddComponent<Rigidbody>();
			body.isKinematic = true;
			body.useGravity = false;
			Scenes.Child<MeshRenderer>(go, "Body");
			Scenes.Child(go, "walking_path").transform.localRotation = Quaternion.Euler(-90f, 0f, 0f);
			var anim = go.AddComponent<Animation>();
			foreach (string clip in new[] { "idle", "walk", "confused", "recoil", "block", "die", "skydive", "land" })
				AddClip(anim, clip, 1f);
			go.AddComponent<SpawnObjectWithAnim>();
			T owl = go.AddComponent<T>();
			owl.anim = anim;
			owl.Speed = 10f;
			owl.LootType = heart ? LootType.Heart : LootType.Stars;
			owl.LootPrefab = heart ? ArenaLootHeartPrefab : ArenaLootStarPrefab;
			owl.MaxLoot = heart ? 1 : 3;
			owl.LootHeight = 5f;
			owl.LootLifetime = 30f;
			owl.ConfusedTime = 30f;
			owl.RecoilTime = 0.3f;
			owl.RecoilDistance = 5f;
			owl.WalkSound = Clip("owl_walk", 1f);
			owl.DieSound = Clip("owl_die");
			owl.DieCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
			return owl;
		}

		/// <summary>The star that the arena's boxes and owls drop, picked up once it has landed.</summary>
		private GameObject ArenaLootStarPrefab
		{
			get
			{
				return arenaLootStarPrefab ?? (arenaLootStarPrefab = EngineLoop.BuildAsset(() =>
				{
					GameObject star = LootObject("ArenaLootStar");
					var loot = star.AddComponent<LootStar>();
					loot.type = LootType.Stars;
					loot.Points = 100;
					loot.Sound = new[] { Clip("star_1"), Clip("star_2"), Clip("star_3") };
					return star;
				}));
			}
		}

		/// <summary>The heart an owl drops: a life back, below three lives.</summary>
		private GameObject ArenaLootHeartPrefab
		{
			get
			{
				return arenaLootHeartPrefab ?? (arenaLootHeartPrefab = EngineLoop.BuildAsset(() =>
				{
					GameObject heart = LootObject("ArenaLootHeart");
					var loot = heart.AddComponent<LootHeart>();
					loot.type = LootType.Heart;
					loot.Sound = Clip("heart_pickup");
					return heart;
				}));
			}
		}

		/// <summary>A loot trigger with its model as its first child.</summary>
		private static GameObject LootObject(string name)
		{
			var loot = new GameObject(name);
			var collider = loot.AddComponent<SphereCollider>();
			collider.radius = 3f;
			collider.isTrigger = true;
			Scenes.Child(loot, "Model");
			return loot;
		}

		/// <summary>
		/// Cyvitra's ball, built as Momo's on her layer 12: the physics ball with its shadow and
		/// the visual "CyvitraWithAnims" holding her animated model.
		/// </summary>
		private GameObject CyvitraBallPrefab
		{
			get
			{
				return cyvitraBallPrefab ?? (cyvitraBallPrefab = EngineLoop.BuildAsset(() =>
				{
					var ball = new GameObject("CyvitraBall");
					ball.layer = CyvitraLayer;
					var body = ball.AddComponent<Rigidbody>();
					body.isKinematic = true;
					body.useGravity = false;
					body.drag = 0.2f;
					ball.AddComponent<SphereCollider>().radius = 5f;
					ball.AddComponent<ConstantForce>().enabled = false;
					var air = ball.AddComponent<BallInAirControl>();
					air.ShadowObject = Scenes.Child<MeshRenderer>(ball, "CyvitraShadow").transform;

					var roller = Scenes.Child<Roller>(ball, "CyvitraWithAnims");
					roller.Pinball = body;
					roller.rollSpeed = 10f;
					roller.TurnSpeed = 5f;
					roller.RollSound = Clip("cyvitra_roll", 1f);
					GameObject model = Scenes.Child(roller.gameObject, "Cyvitra");
					var animation = model.AddComponent<Animation>();
					foreach (string clip in new[] { "Roll", "ballform to idle", "idle", "idle to ballform", "ballform to float", "float loop", "float to ballform", "float to falling", "falling loop", "ballform to hitdown", "vortex drowning loop", "victory jump" })
						AddClip(animation, clip, 0.5f);
					return ball;
				}));
			}
		}
	}
}
