using System.Collections.Generic;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;

namespace Player
{
	/// <summary>
	/// The table's enemies. The ordinary story tables (Superman to Ironman, but Batman, whose owls
	/// are the challenges') hold owls that drop loot stars when defeated: a homing owl ("Owl"), a
	/// turret owl throwing ninja stars ("TurretOwl"), a standing FryGuard ("FryGuard") and a drop
	/// zone ("OwlDropZone") that sends in two waves: "DropOwl1", then the homing turret owl
	/// "DropOwl2" with the stalker "StalkerOwl". An owl is open to a hit only while the drain's
	/// cannon has left it confused.
	///
	/// Greenlantern, the level of SuperKutonChallenge, holds Kuton's fight: two minions land on the
	/// table ("KutonOwl1", "KutonOwl2", listed on the bell), then the Kuton stages of the level FSM
	/// run one after the other and the last one ends the level. Kuton becomes vulnerable when the
	/// bell is rung with every minion defeated; Fry follows the ball and attacks Kuton meanwhile.
	///
	/// Aquaman, the level of the panda's challenges, holds the panda with its stick and three poles;
	/// PandaStageOne (four hits), PandaStageTwo three times (one hit each; a miss repeats it) and
	/// PandaStageThree (three hits on the poles) end the level.
	/// </summary>
	public partial class LevelScene
	{
		/// <summary>States the enemies add to the level FSM after Playing.</summary>
		public const string KutonMinionsLandState = "KutonMinionsLand";
		public const string KutonMinionsAttackState = "KutonMinionsAttack";
		public const string KutonStageOneState = "KutonStageOne";
		public const string KutonStageTwoState = "KutonStageTwo";
		public const string KutonStageThreeState = "KutonStageThree";
		public const string PandaStageOneState = "PandaStageOne";
		public const string PandaStageTwoState = "PandaStageTwo";
		public const string PandaStageThreeState = "PandaStageThree";

		/// <summary>Events of PandaStageTwo.</summary>
		public const string PandaHitEvent = "PANDA_HIT";
		public const string PandaMissedEvent = "PANDA_MISSED";

		/// <summary>Kuton's lives: three for each of his stages (their LivesOnExit are 6, 3 and 0).</summary>
		public const int KutonLives = 9;

		private GameObject enemies;
		private GameObject ninjaStarPrefab;

		static partial void AddEnemies(LevelScene scene)
		{
			switch (scene.Level.UniqueID)
			{
				case LevelName.Superman:
				case LevelName.Silversurfer:
				case LevelName.Wolverine:
				case LevelName.Catwoman:
				case LevelName.Ironman:
					scene.AddOwls();
					break;
				case LevelName.Greenlantern:
					scene.AddKutonFight();
					break;
				case LevelName.Aquaman:
					scene.AddPandaFight();
					break;
			}
		}

		private GameObject Enemies
		{
			get { return enemies ?? (enemies = Scenes.Child(Table, "Enemies")); }
		}

		private void AddOwls()
		{
			Owl<HomingGuard>("Owl", new Vector3(-50f, 5f, 60f));
			Owl<TurretGuard>("TurretOwl", new Vector3(50f, 5f, 60f)).NinjaStarPrefab = NinjaStarPrefab;
			Owl<FryGuard>("FryGuard", new Vector3(-50f, 5f, 20f));

			var zone = Scenes.Child<GuardSpawnTrigger>(Enemies, "OwlDropZone");
			zone.transform.position = new Vector3(50f, 5f, 20f);
			var box = zone.gameObject.AddComponent<BoxCollider>();
			box.size = new Vector3(20f, 10f, 20f);
			box.isTrigger = true;
			zone.SecondsBetweenWaves = 2f;

			var first = new Wave();
			first.Guards.Add(Owl<HomingGuard>("DropOwl1", new Vector3(40f, 5f, 30f)).gameObject.AddComponent<GuardNormalSpawn>());
			var second = new Wave();
			HomingTurretGuard turret = Owl<HomingTurretGuard>("DropOwl2", new Vector3(60f, 5f, 30f));
			turret.NinjaStarPrefab = NinjaStarPrefab;
			second.Guards.Add(turret.gameObject.AddComponent<GuardNormalSpawn>());
			HomingGuard stalker = Owl<HomingGuard>("StalkerOwl", new Vector3(50f, 5f, 40f));
			GameObject shadow = Scenes.Child(stalker.gameObject, "StalkShadow");
			shadow.AddComponent<MeshRenderer>().sharedMaterial = new Material();
			var stalk = stalker.gameObject.AddComponent<GuardStalkerSpawn>();
			stalk.Shadow = shadow;
			stalk.AreaRadius = 30f;
			stalk.StalkSpeed = 1f;
			second.Guards.Add(stalk);
			zone.Waves = new List<Wave> { first, second };
		}

		/// <summary>
		/// An owl standing on the table: a kinematic body with a box collider, its walking path
		/// turned so that its down axis points forward, hip and shadow, the clips Guard and its
		/// spawners play, and a pool of eight loot stars.
		/// </summary>
		private T Owl<T>(string name, Vector3 position) where T : Guard
		{
			GameObject go = Scenes.Child(Enemies, name);
			go.transform.position = position;
			go.AddComponent<BoxCollider>().size = new Vector3(10f, 20f, 10f);
			var body = go.AddComponent<Rigidbody>();
			body.isKinematic = true;
			body.useGravity = false;
			go.AddComponent<MeshRenderer>();
			Scenes.Child(go, "walking_path").transform.localEulerAngles = new Vector3(-90f, 0f, 0f);
			Scenes.Child(go, "Bone_Hip").transform.localPosition = new Vector3(0f, 8f, 0f);
			Scenes.Child(go, "Shadow").transform.localPosition = new Vector3(0f, -4.5f, 0f);
			var anim = go.AddComponent<Animation>();
			EnemyClip(anim, "idle", 2f, true);
			EnemyClip(anim, "walk", 1f, true);
			EnemyClip(anim, "confused", 1f, true);
			EnemyClip(anim, "skydive", 0.5f, true);
			foreach (string clip in new[] { "recoil", "block", "die", "land", "idle knife throw", "hit bell and laugh" })
				EnemyClip(anim, clip, 1f, false);
			var owl = go.AddComponent<T>();
			owl.anim = anim;
			owl.Speed = 10f;
			owl.ConfusedTime = 10f;
			owl.RecoilDistance = 5f;
			owl.RecoilTime = 0.5f;
			owl.LootType = LootType.Stars;
			owl.LootPrefab = LootStarPrefab;
			owl.MaxLoot = 8;
			owl.LootHeight = 5f;
			owl.WalkSound = Clip("owl_walk", 1f);
			owl.DieSound = Clip("owl_die", 1f);
			// Blinks twice in its last second, then the owl is gone.
			owl.DieCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 0f), new Keyframe(0.75f, 1f), new Keyframe(1f, 0f), new Keyframe(1.25f, 1f), new Keyframe(1.5f, 1f));
			return owl;
		}

		/// <summary>
		/// The thrown star: a trigger that hurts the ball, its preview and its knife.
		/// </summary>
		private GameObject NinjaStarPrefab
		{
			get
			{
				return ninjaStarPrefab ?? (ninjaStarPrefab = EngineLoop.BuildAsset(() =>
				{
					var ninja = new GameObject("NinjaStar");
					var collider = ninja.AddComponent<SphereCollider>();
					collider.radius = 2f;
					collider.isTrigger = true;
					var star = ninja.AddComponent<NinjaStar>();
					star.Preview = Scenes.Child(ninja, "Preview");
					star.Knife = Scenes.Child(ninja, "Knife");
					star.Knife.AddComponent<MeshRenderer>();
					star.KnifeThrow = Clip("knife_throw");
					return ninja;
				}));
			}
		}

		/// <summary>
		/// Kuton in his arena at the table's north end (the challenges' one when they hold him),
		/// with every clip and sound he plays, his bell, Fry, the two minions and the fight's states.
		/// </summary>
		private void AddKutonFight()
		{
			Kuton[] found = Table.GetComponentsInChildren<Kuton>(true);
			Kuton kuton = found.Length > 0 ? found[0] : BuildKuton();
			// His body, sword and stalker marker sit at his own place.
			foreach (Transform part in kuton.transform)
				part.localPosition = Vector3.zero;
			kuton.initLifeCount = KutonLives;
			kuton.TimeBetweenStars = 0.1f;
			kuton.StarPrefab = LootStarPrefab;
			kuton.NinjaStarPrefab = NinjaStarPrefab;
			kuton.WhirlwindSpeedUp = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
			if (kuton.BellTrigger == null)
			{
				kuton.BellTrigger = Scenes.Child<Bell>(Enemies, "KutonBell");
				kuton.BellTrigger.transform.position = new Vector3(-60f, 5f, 220f);
				kuton.BellTrigger.gameObject.AddComponent<BoxCollider>().size = new Vector3(10f, 10f, 10f);
			}
			if (kuton.BellTrigger.RingSound == null)
				kuton.BellTrigger.RingSound = Clip("bell_ring", 1f);

			Animation anim = kuton.GetComponentInChildren<Animation>();
			kuton.idleAnim = EnemyClip(anim, "idle", 2f, true);
			kuton.walkAnim = EnemyClip(anim, "walk", 1f, true);
			kuton.vulnerableAnim = EnemyClip(anim, "vulnerable", 1f, true);
			kuton.hitAnim = EnemyClip(anim, "hit", 1f, false);
			kuton.prepareKnivesAnim = EnemyClip(anim, "prepare knives", 1f, false);
			kuton.throwKnifeAnim = EnemyClip(anim, "throw knife", 1f, false);
			kuton.startWhirlwindAnim = EnemyClip(anim, "start whirlwind", 0.5f, false);
			kuton.whirlwindAnim = EnemyClip(anim, "whirlwind", 0.5f, true);
			kuton.endWhirlwindAnim = EnemyClip(anim, "end whirlwind", 0.5f, false);
			kuton.landAnim = EnemyClip(anim, "land", 1f, false);
			kuton.flyUpAnim = EnemyClip(anim, "fly up", 0.5f, false);
			kuton.chargeDownAnim = EnemyClip(anim, "charge down", 1.5f, false);
			kuton.slapRightAnim = EnemyClip(anim, "slap right", 0.8f, false);
			kuton.slapLeftAnim = EnemyClip(anim, "slap left", 0.8f, false);
			kuton.OnHitSound = Clip("kuton_hit");
			kuton.TakeOffSound = Clip("kuton_take_off");
			kuton.FlySound = Clip("kuton_fly", 1f);
			kuton.LandSound = Clip("kuton_land");
			kuton.SwordDrawnSound = Clip("sword_drawn");
			kuton.SwordStartWhirlSound = Clip("sword_start_whirl");
			kuton.SwordWhirlSound = Clip("sword_whirl", 1f);
			kuton.SwordEndWhirlSound = Clip("sword_end_whirl");
			kuton.SwordHitSound = Clip("sword_hit");
			kuton.ChargeHitSound = Clip("charge_hit");
			kuton.KnifeHitSound = Clip("knife_hit");
			kuton.SlapHit = Clip("slap_hit");

			if (Table.GetComponentsInChildren<Fry>(true).Length == 0)
				Scenes.Child<Fry>(Enemies, "Fry").transform.position = new Vector3(60f, 20f, -35f);

			var minions = new GuardStalkerSpawn[2];
			for (int i = 0; i < minions.Length; i++)
			{
				HomingGuard owl = Owl<HomingGuard>("KutonOwl" + (i + 1), new Vector3(i == 0 ? -30f : 30f, 5f, 230f));
				minions[i] = owl.gameObject.AddComponent<GuardStalkerSpawn>();
				minions[i].EnableByFSM = true;
			}

			HutongGames.PlayMaker.Fsm fsm = Fsm.Fsm;
			var land = new List<FsmStateAction> { new SetHUDActive { Activate = true, ShowBossBar = BossBarType.Kuton } };
			var attack = new List<FsmStateAction>();
			foreach (GuardStalkerSpawn minion in minions)
			{
				land.Add(new LandGuardStalkerSpawn { guardStalkerSpawn = minion, idleAnimation = minion.GetComponent<Animation>().GetClip("idle"), AddToBellTrigger = kuton.BellTrigger });
				attack.Add(new ActivateGuardStalkerSpawn { guardStalkerSpawn = minion });
			}
			fsm.AddState(KutonMinionsLandState, land.ToArray());
			fsm.AddState(KutonMinionsAttackState, attack.ToArray());
			fsm.AddState(KutonStageOneState, new KutonStageOne());
			fsm.AddState(KutonStageTwoState, new KutonStageTwo());
			fsm.AddState(KutonStageThreeState, new KutonStageThree());
			fsm.AddTransition(PlayState, HutongGames.PlayMaker.Fsm.FinishedEvent, KutonMinionsLandState);
			fsm.AddTransition(KutonMinionsLandState, HutongGames.PlayMaker.Fsm.FinishedEvent, KutonMinionsAttackState);
			fsm.AddTransition(KutonMinionsAttackState, HutongGames.PlayMaker.Fsm.FinishedEvent, KutonStageOneState);
			fsm.AddTransition(KutonStageOneState, HutongGames.PlayMaker.Fsm.FinishedEvent, KutonStageTwoState);
			fsm.AddTransition(KutonStageTwoState, HutongGames.PlayMaker.Fsm.FinishedEvent, KutonStageThreeState);
			fsm.AddTransition(KutonStageThreeState, HutongGames.PlayMaker.Fsm.FinishedEvent, EndState);
		}

		/// <summary>
		/// Kuton's body ("KutonBody", with his animation), sword and stalker marker, each relaying the
		/// ball's contacts to him.
		/// </summary>
		private Kuton BuildKuton()
		{
			GameObject go = Scenes.Child(Enemies, "Kuton");
			go.transform.position = new Vector3(0f, 5f, 275f);
			GameObject body = Scenes.Child(go, "KutonBody");
			body.AddComponent<BoxCollider>().size = new Vector3(15f, 20f, 15f);
			body.AddComponent<KutonCollision>();
			body.AddComponent<Animation>();
			var kuton = go.AddComponent<Kuton>();
			kuton.Sword = Scenes.Child(go, "Sword");
			kuton.Sword.AddComponent<BoxCollider>().size = new Vector3(30f, 2f, 2f);
			kuton.Sword.AddComponent<KutonCollision>();
			GameObject stalker = Scenes.Child(go, "KutonStalker");
			stalker.AddComponent<SphereCollider>().isTrigger = true;
			kuton.KutonStalker = stalker.AddComponent<KutonCollision>();
			kuton.areaRadius = 40f;
			return kuton;
		}

		/// <summary>
		/// The panda (the challenges' one when they hold it) holding its stick, the three poles of
		/// its last stage with their markers, and its stages.
		/// </summary>
		private void AddPandaFight()
		{
			Panda[] pandas = Table.GetComponentsInChildren<Panda>(true);
			Panda panda = pandas.Length > 0 ? pandas[0] : Scenes.Child<Panda>(Enemies, "Panda");
			panda.transform.position = new Vector3(0f, 5f, 250f);
			PandaStick[] sticks = Table.GetComponentsInChildren<PandaStick>(true);
			PandaStick stick = sticks.Length > 0 ? sticks[0] : Scenes.Child<PandaStick>(Enemies, "PandaStick");
			if (stick.collider == null)
				stick.gameObject.AddComponent<BoxCollider>().size = new Vector3(10f, 10f, 10f);
			CollisionTrigger trigger = stick.GetComponent<CollisionTrigger>() ?? stick.gameObject.AddComponent<CollisionTrigger>();
			stick.tag = "Panda Stick";
			stick.transform.parent = panda.transform;
			stick.transform.localPosition = new Vector3(0f, 10f, 0f);
			if (stick.StarPrefab == null)
				stick.StarPrefab = LootStarPrefab;
			stick.StarHeight = 5f;

			Animation anim = panda.GetComponent<Animation>() ?? panda.gameObject.AddComponent<Animation>();
			AnimationClip juggleLeft = EnemyClip(anim, "juggle left", 1f, true);
			AnimationClip juggleRight = EnemyClip(anim, "juggle right", 1f, true);
			AnimationClip toLeft = EnemyClip(anim, "swap right to left", 1f, false);
			AnimationClip toRight = EnemyClip(anim, "swap left to right", 1f, false);
			AnimationClip hitLeft = EnemyClip(anim, "hit left", 1f, false);
			AnimationClip hitRight = EnemyClip(anim, "hit right", 1f, false);
			AnimationClip rightToLeft = EnemyClip(anim, "right to left", 1f, false);
			AnimationClip jugglePole = EnemyClip(anim, "juggle pole", 1f, true);
			AnimationClip hitPole = EnemyClip(anim, "hit pole", 1f, false);
			AnimationClip jump = EnemyClip(anim, "jump", 1f, false);

			var poles = new GameObject[3];
			panda.PoleMarkers = new GameObject[poles.Length];
			for (int i = 0; i < poles.Length; i++)
			{
				poles[i] = Scenes.Child(Enemies, "PandaPole" + (i + 1));
				poles[i].transform.position = new Vector3(-40f + 40f * i, 5f, i == 1 ? 290f : 250f);
				poles[i].AddComponent<BoxCollider>().size = new Vector3(6f, 20f, 6f);
				panda.PoleMarkers[i] = Scenes.Child(poles[i], "Marker");
				panda.PoleMarkers[i].transform.localPosition = Vector3.zero;
				panda.PoleMarkers[i].AddComponent<MeshRenderer>();
			}
			AudioClip[] hitSound = { Clip("panda_hit") };

			HutongGames.PlayMaker.Fsm fsm = Fsm.Fsm;
			fsm.AddState(PandaStageOneState,
				new SetHUDActive { Activate = true, ShowBossBar = BossBarType.Panda },
				new PandaStageOne
				{
					PandaModel = panda.gameObject, StickTrigger = trigger, duration = 3f, nTriggersToWait = 4,
					JuggleAnimations = new[] { juggleLeft, juggleRight }, HitAnimations = new[] { hitLeft, hitRight },
					SwapAnimations = new[] { toLeft, toRight }, playMode = PlayMode.StopAll, Sound = hitSound,
				});
			for (int i = 1; i <= 3; i++)
			{
				fsm.AddState(PandaStageTwoState + i, new PandaStageTwo
				{
					PandaModel = panda.gameObject, StickTrigger = trigger, activeTime = 3f,
					JuggleLeftAnimation = juggleLeft, JuggleRightAnimation = juggleRight, RightToLeftAnimation = rightToLeft,
					HitLeftAnimation = hitLeft, HitRightAnimation = hitRight, playMode = PlayMode.StopAll, Sound = hitSound,
					successEvent = new FsmEvent(PandaHitEvent), failEvent = new FsmEvent(PandaMissedEvent),
				});
				fsm.AddTransition(PandaStageTwoState + i, PandaHitEvent, i < 3 ? PandaStageTwoState + (i + 1) : PandaStageThreeState);
				fsm.AddTransition(PandaStageTwoState + i, PandaMissedEvent, PandaStageTwoState + i);
			}
			fsm.AddState(PandaStageThreeState, new PandaStageThree
			{
				PandaModel = panda.gameObject, lookAtTarget = CheckPoint, StickTrigger = trigger, nTriggersToWait = 3,
				CharacterJuggleTime = 4f, JuggleAnimation = jugglePole, HitAnimation = hitPole, CharacterJumpTime = 2f,
				numberOfJumps = 2, JumpAnimations = new[] { jump }, jumpObjects = poles, JumpSound = Clip("panda_jump"),
				playMode = PlayMode.StopAll, Sound = hitSound,
			});
			fsm.AddTransition(PlayState, HutongGames.PlayMaker.Fsm.FinishedEvent, PandaStageOneState);
			fsm.AddTransition(PandaStageOneState, HutongGames.PlayMaker.Fsm.FinishedEvent, PandaStageTwoState + 1);
			fsm.AddTransition(PandaStageThreeState, HutongGames.PlayMaker.Fsm.FinishedEvent, EndState);
		}

		/// <summary>
		/// Adds (or replaces) a clip of the given length; a looping one plays until stopped.
		/// </summary>
		private static AnimationClip EnemyClip(Animation animation, string name, float length, bool loop)
		{
			var clip = new AnimationClip { name = name, length = length, wrapMode = loop ? WrapMode.Loop : WrapMode.Default };
			animation.AddClip(clip, name);
			animation[name].wrapMode = clip.wrapMode;
			if (animation.clip == null)
				animation.clip = clip;
			return clip;
		}
	}
}
