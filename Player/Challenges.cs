using UnityEngine;

namespace Player
{
	/// <summary>
	/// The challenges of the ChallengeManager prefab: five ranked challenges for each score level
	/// of Chapter 1, each on its own child, with its texts in the "Challenges" table. Ids are
	/// level * 10 + rank (Mandrake 1..5, Superman 11..15 ... Loki 121..125), so the saved list of
	/// completed ids stays readable.
	/// </summary>
	public static partial class Prefabs
	{
		static partial void FillChallengeManager(GameObject challengeManager)
		{
			GameObject c = challengeManager;
			LevelName l = LevelName.Mandrake;
			Add<LevelCompleteChallenge>(c, l, 1, "LEVEL_COMPLETE");
			Add<GetAllStarsChallenge>(c, l, 2, "GET_ALL_STARS");
			Add<FlipperUsageChallenge>(c, l, 3, "FLIPPER_USAGE").TargetAmount = 10;
			Add<SpeedChallenge>(c, l, 4, "SPEED").TargetTime = 120;
			Add<DontLoseLifeChallenge>(c, l, 5, "DONT_LOSE_LIFE");

			l = LevelName.Superman;
			Add<BellChallenge>(c, l, 1, "BELL");
			Add<ComboChallenge>(c, l, 2, "COMBO").TargetSeconds = 10;
			Add<EfficiencyChallenge>(c, l, 3, "EFFICIENCY").targetAmount = 30;
			Add<DestroyAllBlocksChallenge>(c, l, 4, "DESTROY_ALL_BLOCKS");
			Add<SpeedChallenge>(c, l, 5, "SPEED").TargetTime = 90;

			l = LevelName.Silversurfer;
			Add<LeftFlipperTargets>(c, l, 1, "LEFT_FLIPPER_TARGETS");
			Add<OnTargetChallenge>(c, l, 2, "ON_TARGET").targetAmount = 15;
			Add<ComboChallenge>(c, l, 3, "COMBO").TargetSeconds = 8;
			Add<GetAllStarsChallenge>(c, l, 4, "GET_ALL_STARS");
			Add<DontLoseLifeChallenge>(c, l, 5, "DONT_LOSE_LIFE");

			l = LevelName.Wolverine;
			Add<FindSecretRoomChallenge>(c, l, 1, "FIND_SECRET_ROOM");
			Add<ExplorerChallenge>(c, l, 2, "EXPLORER").targetAmount = 2;
			Add<SlalomChallenge>(c, l, 3, "SLALOM");
			Add<EfficiencyChallenge>(c, l, 4, "EFFICIENCY").targetAmount = 25;
			Add<SpeedChallenge>(c, l, 5, "SPEED").TargetTime = 100;

			l = LevelName.Batman;
			Add<KillingSpreeChallenge>(c, l, 1, "KILLING_SPREE").MaxTimeBetweenKills = 30f;
			Add<OwlStarsChallenge>(c, l, 2, "OWL_STARS");
			Add<KillOwlsOneByOneChallenge>(c, l, 3, "KILL_OWLS_ONE_BY_ONE");
			Add<AccuracyChallenge>(c, l, 4, "ACCURACY");
			Add<GemChallenge>(c, l, 5, "GEM");

			l = LevelName.Catwoman;
			Add<NeedBeforeGreedChallenge>(c, l, 1, "NEED_BEFORE_GREED");
			Add<GolddiggerChallenge>(c, l, 2, "GOLDDIGGER");
			Add<DestroyMultipleBlocksChallenge>(c, l, 3, "DESTROY_MULTIPLE_BLOCKS").numBlocks = 6;
			Add<ComboChallenge>(c, l, 4, "COMBO").TargetSeconds = 6;
			Add<DontLoseLifeChallenge>(c, l, 5, "DONT_LOSE_LIFE");

			l = LevelName.Ironman;
			Add<LevelCompleteChallenge>(c, l, 1, "LEVEL_COMPLETE");
			Add<DestroyAllBlocksChallenge>(c, l, 2, "DESTROY_ALL_BLOCKS");
			Add<BellChallenge>(c, l, 3, "BELL");
			Add<FlipperUsageChallenge>(c, l, 4, "FLIPPER_USAGE").TargetAmount = 8;
			Add<SpeedChallenge>(c, l, 5, "SPEED").TargetTime = 80;

			// The panda's level.
			l = LevelName.Aquaman;
			Add<LevelCompleteChallenge>(c, l, 1, "LEVEL_COMPLETE");
			Add<PandasLeftStickChallenge>(c, l, 2, "PANDAS_LEFT_STICK");
			Add<PandaStarChallenge>(c, l, 3, "PANDA_STAR");
			Add<StarsBeforePandaChallenge>(c, l, 4, "STARS_BEFORE_PANDA");
			Add<DontLoseLifeChallenge>(c, l, 5, "DONT_LOSE_LIFE");

			l = LevelName.Greenlantern;
			Add<LevelCompleteChallenge>(c, l, 1, "LEVEL_COMPLETE");
			Add<BellChallenge>(c, l, 2, "BELL");
			Add<ComboChallenge>(c, l, 3, "COMBO").TargetSeconds = 6;
			SuperKutonChallenge super = Add<SuperKutonChallenge>(c, l, 4, "SUPER_KUTON");
			super.WalkSpeedScalar = super.SlapForceScalar = super.AerialTargetSpeedScalar = 1.5f;
			super.GroundTimeScalar = super.ThrowPreperationTimeScalar = 0.7f;
			super.NumberOfAimedShotsScalar = super.NumberOfRapidShotsScalar = 1.5f;
			Add<DontLoseLifeChallenge>(c, l, 5, "DONT_LOSE_LIFE");

			l = LevelName.Hulk;
			Add<LevelCompleteChallenge>(c, l, 1, "LEVEL_COMPLETE");
			Add<GetAllStarsChallenge>(c, l, 2, "GET_ALL_STARS");
			Add<EfficiencyChallenge>(c, l, 3, "EFFICIENCY").targetAmount = 35;
			Add<SpeedChallenge>(c, l, 4, "SPEED").TargetTime = 110;
			Add<DontLoseLifeChallenge>(c, l, 5, "DONT_LOSE_LIFE");

			// The bonus run: no table, only the run's clock, points and lives.
			l = LevelName.Riddler;
			Add<LevelCompleteChallenge>(c, l, 1, "LEVEL_COMPLETE");
			Add<ComboChallenge>(c, l, 2, "COMBO").TargetSeconds = 5;
			Add<SpeedChallenge>(c, l, 3, "SPEED").TargetTime = 60;
			Add<DontLoseLifeChallenge>(c, l, 4, "DONT_LOSE_LIFE");
			Add<ComboChallenge>(c, l, 5, "COMBO").TargetSeconds = 3;

			l = LevelName.Magneto;
			Add<LevelCompleteChallenge>(c, l, 1, "LEVEL_COMPLETE");
			Add<ComboChallenge>(c, l, 2, "COMBO").TargetSeconds = 8;
			Add<EfficiencyChallenge>(c, l, 3, "EFFICIENCY").targetAmount = 40;
			Add<SpeedChallenge>(c, l, 4, "SPEED").TargetTime = 180;
			Add<DontLoseLifeChallenge>(c, l, 5, "DONT_LOSE_LIFE");

			l = LevelName.Loki;
			Add<LevelCompleteChallenge>(c, l, 1, "LEVEL_COMPLETE");
			Add<PrecisionStrikeChallenge>(c, l, 2, "PRECISION_STRIKE");
			Add<ComboChallenge>(c, l, 3, "COMBO").TargetSeconds = 8;
			Add<SpeedChallenge>(c, l, 4, "SPEED").TargetTime = 150;
			Add<DontLoseLifeChallenge>(c, l, 5, "DONT_LOSE_LIFE");
		}

		/// <summary>
		/// One challenge of kind T at rank of level. Title and description are the challenge's own
		/// ("CHALLENGE_&lt;LEVEL&gt;_&lt;RANK&gt;_TITLE"), briefing and update line the kind's
		/// ("CHALLENGE_&lt;KIND&gt;_BRIEFING"); failed and completed keep Challenge's defaults.
		/// </summary>
		private static T Add<T>(GameObject challengeManager, LevelName level, int rank, string kind) where T : Challenge
		{
			string id = "CHALLENGE_" + level.ToString().ToUpperInvariant() + "_" + rank;
			T challenge = Scenes.Child<T>(challengeManager, level + " " + rank + " " + typeof(T).Name);
			challenge.ID = (int)level * 10 + rank;
			challenge.Rank = rank;
			challenge.LevelID = level;
			challenge.TranslationFile = "Challenges";
			challenge.TitleID = id + "_TITLE";
			challenge.DescriptionID = id + "_DESCRIPTION";
			challenge.BriefingID = "CHALLENGE_" + kind + "_BRIEFING";
			challenge.UpdateStringID = "CHALLENGE_" + kind + "_UPDATE";
			return challenge;
		}
	}
}

namespace Player
{
	/// <summary>
	/// The scene side of the challenges: each level scene holds what the challenges of its level
	/// watch, tagged and named as they look it up, in a row of spots at the table's north end
	/// (z 130 to 280, clear of the flight ramps), so `touch Momo &lt;name&gt;` reaches each one.
	/// GetAllStarsChallenge counts the table's own stars (TableStar1..3).
	/// </summary>
	public partial class LevelScene
	{
		private GameObject challengeParts;
		private int challengeSpot;

		static partial void AddChallenges(LevelScene scene)
		{
			var kinds = new System.Collections.Generic.HashSet<System.Type>();
			foreach (Challenge challenge in Prefabs.GameMngr.GetComponentsInChildren<Challenge>(true))
			{
				if (challenge.LevelID == scene.Level.UniqueID)
					kinds.Add(challenge.GetType());
			}
			if (kinds.Count == 0)
				return;
			scene.AddChallengeCompletePanel();
			scene.challengeParts = Scenes.Child(scene.Table, "ChallengeParts");

			if (kinds.Contains(typeof(BellChallenge)))
			{
				for (int i = 1; i <= 2; i++)
				{
					var bell = scene.ChallengePart<Bell>("Bell" + i, false);
					bell.RingSound = Clip("bell_ring", 1f);
					AddClip(bell.gameObject.AddComponent<Animation>(), "ring", 1f);
				}
			}
			if (kinds.Contains(typeof(DestroyAllBlocksChallenge)) || kinds.Contains(typeof(DestroyMultipleBlocksChallenge)))
			{
				for (int i = 1; i <= 3; i++)
					scene.ChallengeBlock(scene.challengeParts, "Block" + i);
			}
			if (kinds.Contains(typeof(DestroyMultipleBlocksChallenge)))
			{
				// The stalactites hang shown, so the challenge finds them both as children of the
				// group and among the active blocks.
				GameObject group = Scenes.Child(scene.challengeParts, "Stalactites");
				group.AddComponent<StalactiteGroup>();
				for (int i = 1; i <= 4; i++)
					scene.ChallengeBlock(group, "Stalactite" + i);
			}
			if (kinds.Contains(typeof(ExplorerChallenge)))
			{
				for (int i = 1; i <= 2; i++)
				{
					var door = scene.ChallengePart<BreakableEntrance>("SecretDoor" + i, false);
					door.tag = "Secret Door";
					door.BreakSound = Clip("door_break", 1f);
				}
			}
			if (kinds.Contains(typeof(FindSecretRoomChallenge)))
				scene.ChallengePart<PassTroughTrigger>("SecretRoom", true).tag = "Secret Room Trigger";
			if (kinds.Contains(typeof(SlalomChallenge)))
			{
				for (int i = 1; i <= 3; i++)
					scene.ChallengePart<PassTroughTrigger>("Slalom" + i, true).tag = "Slalom Trigger";
				scene.ChallengeStar("SecretStar", "Secret Star");
			}
			if (kinds.Contains(typeof(LeftFlipperTargets)))
			{
				for (int i = 1; i <= 2; i++)
				{
					var target = scene.ChallengePart<Target>("Target" + i, false);
					target.Points = 100;
					target.HitSound = Clip("target_hit");
				}
				var animated = scene.ChallengePart<AnimatedTarget>("AnimatedTarget", false);
				AddClip(animated.gameObject.AddComponent<Animation>(), "target_fold", 0.5f);
				animated.Points = 100;
				animated.HitSound = Clip("target_hit");
			}
			if (kinds.Contains(typeof(OnTargetChallenge)))
			{
				// OnTargetChallenge leaves one target out of its count: the one by the flippers.
				scene.ChallengePart<ChallengeTarget>("FlipperTarget", false).transform.position = new Vector3(0f, 5f, 30f);
				for (int i = 1; i <= 3; i++)
					scene.ChallengePart<ChallengeTarget>("ChallengeTarget" + i, false);
			}
			if (kinds.Contains(typeof(NeedBeforeGreedChallenge)) || kinds.Contains(typeof(GolddiggerChallenge)))
			{
				var box = scene.ChallengePart<Lootbox>("Lootbox", false, false);
				box.MaxStars = 3;
				box.StarPrefab = scene.LootStarPrefab;
				box.StarLifetime = 30f;
				box.TimeBetweenStars = 0.2f;
				box.Sound = Clip("lootbox_break", 1f);
				box.gameObject.SetActive(true);
			}
			if (kinds.Contains(typeof(PrecisionStrikeChallenge)))
			{
				// The zones stay hidden until the challenge shows them; entering a zone shows its
				// targets, which wait 20 seconds for the ball.
				GameObject strike = Scenes.Child(scene.challengeParts, "PrecisionStrike");
				for (int z = 1; z <= 2; z++)
				{
					var zone = scene.ChallengePart<PrecisionStrikeTrigger>("PrecisionStrikeZone" + z, true);
					zone.transform.parent = strike.transform;
					for (int i = 1; i <= 2; i++)
					{
						var target = scene.ChallengePart<PrecisionStrikeTarget>("PrecisionTarget" + z + i, false);
						target.transform.parent = zone.transform;
						target.TimeLimit = 20f;
						target.Points = 250;
						target.gameObject.SetActive(false);
					}
					zone.gameObject.SetActive(false);
				}
			}
			if (kinds.Contains(typeof(KillingSpreeChallenge)) || kinds.Contains(typeof(OwlStarsChallenge))
				|| kinds.Contains(typeof(KillOwlsOneByOneChallenge)) || kinds.Contains(typeof(AccuracyChallenge))
				|| kinds.Contains(typeof(GemChallenge)))
				scene.AddChallengeOwls();
			if (kinds.Contains(typeof(AccuracyChallenge)) || kinds.Contains(typeof(SuperKutonChallenge)))
				Scenes.Child<Fry>(scene.challengeParts, "Fry").transform.position = new Vector3(60f, 20f, -35f);
			if (kinds.Contains(typeof(GemChallenge)))
			{
				for (int i = 1; i <= 2; i++)
				{
					var canon = scene.ChallengePart<AutoCanon>("GemCanon" + i, false);
					canon.tag = "Gem Canon " + i;
					canon.enabled = false;
					canon.IsActive = false;
					canon.LoadSound = Clip("canon_load");
					canon.FireSound = Clip("canon_fire");
				}
				// Hidden: its collider is off until the gem owl is defeated.
				var gem = scene.ChallengePart<HiddenGem>("HiddenGem", true);
				gem.tag = "Hidden Gem";
				gem.Sound = Clip("gem_pickup");
				gem.collider.enabled = false;
			}
			if (kinds.Contains(typeof(SuperKutonChallenge)))
				scene.AddChallengeKuton();
			if (kinds.Contains(typeof(PandaStarChallenge)) || kinds.Contains(typeof(PandasLeftStickChallenge))
				|| kinds.Contains(typeof(StarsBeforePandaChallenge)))
			{
				Scenes.Child<Panda>(scene.challengeParts, "Panda").transform.position = new Vector3(0f, 5f, 250f);
				var stick = scene.ChallengePart<PandaStick>("PandaStick", false);
				stick.tag = "Panda Stick";
				stick.gameObject.AddComponent<CollisionTrigger>();
				stick.StarPrefab = scene.LootStarPrefab;
				stick.StarLifetime = 30f;
				stick.StarHeight = 5f;
				for (int stage = 1; stage <= 2; stage++)
				{
					for (int i = 1; i <= 2; i++)
						scene.ChallengeStar("Stage" + stage + "Star" + i, "Stage" + stage + " Star");
				}
			}
		}

		/// <summary>
		/// The level UI's challenge-complete panel: the challenge completed in this level with the
		/// five rank slots (done, new). It waits hidden until shown.
		/// </summary>
		private void AddChallengeCompletePanel()
		{
			GameObject panel = Scenes.Child(UiRoot, "ChallengeCompletePanel");
			var controller = panel.AddComponent<ChallengeCompleteController>();
			controller.Scoreboost = Scenes.Child<UILabel>(panel, "Scoreboost");
			controller.ChallengeTitle = Scenes.Child<UILabel>(panel, "ChallengeTitle");
			controller.ChallengeText = Scenes.Child<UILabel>(panel, "ChallengeText");
			controller.ChallengeIcon = Scenes.Child<UISprite>(panel, "ChallengeIcon");
			controller.smallIcons = new UISprite[5];
			controller.newIcons = new UISprite[5];
			controller.CompleteIcons = new UISprite[5];
			for (int i = 0; i < 5; i++)
			{
				GameObject slot = Scenes.Child(panel, "Slot" + (i + 1));
				controller.smallIcons[i] = Scenes.Child<UISprite>(slot, "Icon");
				controller.smallIcons[i].spriteName = (i + 1).ToString();
				controller.newIcons[i] = Scenes.Child<UISprite>(slot, "New");
				controller.newIcons[i].spriteName = "challenge_new";
				controller.CompleteIcons[i] = Scenes.Child<UISprite>(slot, "Complete");
				controller.CompleteIcons[i].spriteName = "challenge_done";
			}
			panel.SetChildrenActive(false);
			controller.Hidden = true;
		}

		/// <summary>
		/// The owls: two standing guards ("Owl1" is the gem owl) and two homing turret owls tagged
		/// "Challenge Owl" that drop in one wave each while the ball is in "OwlSpawnZone". Each
		/// drops three stars when defeated; the drain's cannon leaves them open to a hit for a
		/// minute.
		/// </summary>
		private void AddChallengeOwls()
		{
			ChallengeOwl<Guard>("Owl1").tag = "Gem Owl";
			ChallengeOwl<Guard>("Owl2");
			var trigger = ChallengePart<GuardSpawnTrigger>("OwlSpawnZone", true);
			trigger.Waves = new System.Collections.Generic.List<Wave>();
			trigger.SecondsBetweenWaves = 1f;
			for (int i = 1; i <= 2; i++)
			{
				var owl = ChallengeOwl<HomingTurretGuard>("ChallengeOwl" + i);
				owl.tag = "Challenge Owl";
				var wave = new Wave();
				wave.Guards.Add(owl.gameObject.AddComponent<GuardNormalSpawn>());
				trigger.Waves.Add(wave);
			}
		}

		private T ChallengeOwl<T>(string name) where T : Guard
		{
			GameObject go = Scenes.Child(challengeParts, name);
			go.transform.position = NextChallengeSpot();
			go.AddComponent<BoxCollider>().size = new Vector3(10f, 10f, 10f);
			var body = go.AddComponent<Rigidbody>();
			body.isKinematic = true;
			body.useGravity = false;
			go.AddComponent<MeshRenderer>();
			Scenes.Child(go, "walking_path");
			var anim = go.AddComponent<Animation>();
			foreach (string clip in new[] { "idle", "walk", "confused", "recoil", "block", "die", "skydive", "land", "idle knife throw" })
				AddClip(anim, clip, 1f);
			var owl = go.AddComponent<T>();
			owl.anim = anim;
			owl.LootType = LootType.Stars;
			owl.LootPrefab = LootStarPrefab;
			owl.MaxLoot = 3;
			owl.LootHeight = 5f;
			owl.LootLifetime = 30f;
			owl.ConfusedTime = 60f;
			owl.RecoilTime = 0.3f;
			owl.DieSound = Clip("owl_die");
			owl.DieCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
			return owl;
		}

		/// <summary>
		/// Kuton standing in his arena, with the parts he looks up at start: his body and stalker
		/// marker, his sword, the bell that makes him vulnerable ("Bell1"), Fry, and the star and
		/// ninja-star pools. His fight is driven by the Kuton stages of the level's state machine.
		/// </summary>
		private void AddChallengeKuton()
		{
			Bell bell = challengeParts.GetComponentInChildren<Bell>();
			if (bell == null)
			{
				bell = ChallengePart<Bell>("Bell1", false);
				bell.RingSound = Clip("bell_ring", 1f);
			}
			GameObject go = Scenes.Child(challengeParts, "Kuton");
			go.transform.position = new Vector3(0f, 5f, 275f);
			GameObject body = Scenes.Child(go, "KutonBody");
			body.AddComponent<BoxCollider>().size = new Vector3(15f, 20f, 15f);
			body.AddComponent<KutonCollision>();
			var anim = body.AddComponent<Animation>();
			var kuton = go.AddComponent<Kuton>();
			kuton.idleAnim = AddClip(anim, "idle", 2f);
			kuton.walkAnim = AddClip(anim, "walk", 1f);
			kuton.vulnerableAnim = AddClip(anim, "vulnerable", 1f);
			kuton.hitAnim = AddClip(anim, "hit", 1f);
			kuton.Sword = Scenes.Child(go, "Sword");
			kuton.Sword.AddComponent<BoxCollider>();
			kuton.Sword.AddComponent<KutonCollision>();
			GameObject stalker = Scenes.Child(go, "KutonStalker");
			stalker.AddComponent<SphereCollider>().isTrigger = true;
			kuton.KutonStalker = stalker.AddComponent<KutonCollision>();
			kuton.BellTrigger = bell;
			kuton.StarPrefab = LootStarPrefab;
			kuton.NinjaStarPrefab = EngineLoop.BuildAsset(() =>
			{
				var ninja = new GameObject("NinjaStar");
				ninja.AddComponent<SphereCollider>().isTrigger = true;
				var star = ninja.AddComponent<NinjaStar>();
				star.Preview = Scenes.Child(ninja, "Preview");
				star.Knife = Scenes.Child(ninja, "Knife");
				star.Knife.AddComponent<MeshRenderer>();
				return ninja;
			});
			kuton.areaRadius = 40f;
		}

		/// <summary>
		/// The next free spot: rows of seven, 25 apart.
		/// </summary>
		private Vector3 NextChallengeSpot()
		{
			int i = challengeSpot++;
			return new Vector3(-75f + 25f * (i % 7), 5f, 130f + 25f * (i / 7));
		}

		/// <summary>
		/// A part with a 10-unit box collider (a trigger volume or a solid the ball bumps into).
		/// </summary>
		private T ChallengePart<T>(string name, bool trigger, bool active = true) where T : Component
		{
			GameObject go = Scenes.Child(challengeParts, name);
			go.SetActive(active);
			go.transform.position = NextChallengeSpot();
			var box = go.AddComponent<BoxCollider>();
			box.size = new Vector3(10f, 10f, 10f);
			box.isTrigger = trigger;
			return go.AddComponent<T>();
		}

		private Star ChallengeStar(string name, string tag)
		{
			var star = ChallengePart<Star>(name, true);
			star.tag = tag;
			star.Points = 100;
			star.Sound = new[] { Clip("star_1"), Clip("star_2"), Clip("star_3") };
			return star;
		}

		private BreakableBlock ChallengeBlock(GameObject parent, string name)
		{
			var block = ChallengePart<BreakableBlock>(name, false);
			block.transform.parent = parent.transform;
			block.Points = 200;
			block.HitSound = Clip("block_hit");
			block.BreakSound = Clip("block_break", 1f);
			return block;
		}

		private GameObject lootStarPrefab;

		/// <summary>
		/// The loot star that loot boxes, owls and the panda's stick of this scene drop: a trigger
		/// with the star model as its first child, picked up once it has landed.
		/// </summary>
		private GameObject LootStarPrefab
		{
			get
			{
				return lootStarPrefab ?? (lootStarPrefab = EngineLoop.BuildAsset(() =>
				{
					var star = new GameObject("LootStar");
					var collider = star.AddComponent<SphereCollider>();
					collider.radius = 3f;
					collider.isTrigger = true;
					Scenes.Child(star, "Model");
					var loot = star.AddComponent<LootStar>();
					loot.type = LootType.Stars;
					loot.Points = 100;
					loot.Sound = new[] { Clip("star_1"), Clip("star_2"), Clip("star_3") };
					return star;
				}));
			}
		}
	}
}
