using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;

namespace Player
{
	/// <summary>
	/// The tables' moving parts, under "Mechanisms" on the table, along its sides (x ±110, clear of
	/// the challenge spots). The states that drive a part are in a PlayMakerFSM of its own (on the
	/// part or on its switch), built through the same host API as the level FSM, whose Playing
	/// state the level's dialogue and bosses go on from; it starts with the scene. Switches are
	/// targets the ball hits (`touch Momo &lt;switch&gt;`); the ball has to leave a switch (touch
	/// something else) before it can hit it again.
	///
	/// - Silversurfer: a Door and a Gate that "DoorSwitch" opens and, hit again, closes
	///   (SetGateOpen). Its switches are plain CollisionTriggers, as the level's left-flipper
	///   challenge counts every Target; Aquaman's too.
	/// - Superman: a Wheel the ball spins (a push north on its east side turns it up) cranking the
	///   Elevator (ActivateWheel, ResetElevator); at the top a hit on "ElevatorLeftTarget" drops
	///   it (DropElevator) and resets it.
	/// - Wolverine: three breakable Pushers run by Pushers; "PusherSwitch" reverses them
	///   (SetDirectionPushers), stops them, starts them again (ActivatePushers).
	/// - Batman: an AnimatedAutoCanon ("SpinCanon") and a PlaymakerAutoCanon ("FsmCanon") that the
	///   FSM arms, fires (PlaymakerAutoCanonAction), rests until "CanonSwitch" is hit and re-arms;
	///   the challenge's gem cannons stand beside them.
	/// - Catwoman: "CaveSwitch" shows the stalactite blocks (ActivateStalactiteGroup, the
	///   challenge's group where it has one) and drops the stalactites "Icicle1", then "Icicle2".
	/// - Ironman: a MovingBlock pushed three times slides and removes "BlockWall"'s colliders
	///   (RemoveColliders) and slows "MovingGate"; "Barrier" lowers and raises
	///   its colliders (DisableColliders / EnableColliders) on "BarrierSwitch"; "RouletteSwitch"
	///   spins the Roulette (PlayMaker's Send Message: StartSpin); a Slider and an ObjectUpAndDown move on their own.
	/// - Aquaman: the DeathtrapDoor creeping south, pushed back by the second ball "Cyvitra"
	///   (`touch Cyvitra DeathtrapDoor`); "TrapSwitch" re-opens it (OnDoorOpenend).
	/// - Loki: the Guachinko board: GuachinkoManager, PachinkoCamera, colour spikes and the
	///   ScoreToggle slots ("Slot100" .. "Slot1000") that end each round.
	/// </summary>
	public partial class LevelScene
	{
		public GameObject Mechanisms;

		private const string Finished = HutongGames.PlayMaker.Fsm.FinishedEvent;

		static partial void AddMechanisms(LevelScene scene)
		{
			switch (scene.Level.UniqueID)
			{
				case LevelName.Silversurfer:
					scene.AddDoorAndGate();
					break;
				case LevelName.Superman:
					scene.AddElevator();
					break;
				case LevelName.Wolverine:
					scene.AddPushers();
					break;
				case LevelName.Batman:
					scene.AddCanons();
					break;
				case LevelName.Catwoman:
					scene.AddStalactites();
					break;
				case LevelName.Ironman:
					scene.AddBlocks();
					break;
				case LevelName.Aquaman:
					scene.AddDeathtrapDoor();
					break;
				case LevelName.Loki:
					scene.AddGuachinko();
					break;
			}
		}

		// ---- Silversurfer: door and gate ----

		private void AddDoorAndGate()
		{
			GameObject doorGo = MechanismPart("Door", new Vector3(-110f, 5f, 220f), new Vector3(30f, 20f, 6f), false);
			var doorAnim = Sub<Animation>(doorGo, "DoorModel");
			doorAnim.playAutomatically = false;
			Door door = doorGo.AddComponent<Door>();
			door.OpeningAnimations = new[] { AddClip(doorAnim, "door_unlock", 0.3f), AddClip(doorAnim, "door_open", 1f) };
			door.OpeningSounds = new[] { Clip("door_unlock", 0.3f), Clip("door_open", 1f) };
			door.OpeningTime = 1.3f;
			door.ClosingAnimations = new[] { AddClip(doorAnim, "door_close", 1f), AddClip(doorAnim, "door_lock", 0.3f) };
			door.ClosingSounds = new[] { Clip("door_close", 1f), Clip("door_lock", 0.3f) };
			door.ClosingTime = 1.3f;

			GameObject gateGo = MechanismPart("Gate", new Vector3(110f, 5f, 220f), new Vector3(30f, 20f, 6f), false);
			var gateAnim = gateGo.AddComponent<Animation>();
			gateAnim.playAutomatically = false;
			Gate gate = gateGo.AddComponent<Gate>();
			gate.OpenAnimation = AddClip(gateAnim, "gate_open", 0.5f);
			gate.CloseAnimation = AddClip(gateAnim, "gate_close", 0.5f);
			gate.OpenSound = Clip("gate_open");
			gate.CloseSound = Clip("gate_close");

			// A plain switch: the level's left-flipper challenge counts every target.
			var doorSwitch = MechanismPart("DoorSwitch", new Vector3(-110f, 5f, 150f), new Vector3(10f, 10f, 10f), false).AddComponent<CollisionTrigger>();

			Fsm fsm = MechanismFsm(doorSwitch.gameObject, "DoorClosed", WaitFor(doorSwitch));
			fsm.AddState("DoorOpening", new SetGateOpen { Door = door }, new SetGateOpen { Gate = gate }, WaitFor(doorSwitch));
			fsm.AddState("DoorClosing", new SetGateOpen { Door = door, SetOpen = false }, new SetGateOpen { Gate = gate, SetOpen = false });
			fsm.AddTransition("DoorClosed", Finished, "DoorOpening");
			fsm.AddTransition("DoorOpening", Finished, "DoorClosing");
			fsm.AddTransition("DoorClosing", Finished, "DoorClosed");
		}

		// ---- Superman: wheel and elevator ----

		private void AddElevator()
		{
			GameObject wheelGo = MechanismPart("Wheel", new Vector3(-110f, 5f, 150f), new Vector3(20f, 10f, 20f), false);
			Wheel wheel = wheelGo.AddComponent<Wheel>();
			wheel.WheelTransform = Sub(wheelGo, "WheelModel").transform;
			wheel.Axis = Vector3.down;
			wheel.IsActive = false;

			GameObject elevatorGo = Sub(Mechanisms, "Elevator");
			elevatorGo.transform.position = new Vector3(-110f, 5f, 250f);
			var path = Sub<Animation>(elevatorGo, "ElevatorPlatform");
			path.playAutomatically = false;
			AddClip(path, "Elevator 1", 1f);
			AddClip(path, "Elevator 2", 1f);
			AddClip(path, "Elevator 3", 1f);
			Elevator elevator = elevatorGo.AddComponent<Elevator>();
			elevator.Wheels = new[] { wheel };
			elevator.ElevatorPath = path;
			elevator.elevateSound = Clip("elevator_up", 1f);
			elevator.LeftTrigger = MechanismTarget("ElevatorLeftTarget", new Vector3(-135f, 5f, 250f));
			elevator.RightTrigger = MechanismTarget("ElevatorRightTarget", new Vector3(-85f, 5f, 250f));

			Fsm fsm = MechanismFsm(elevatorGo, "ElevatorCrank",
				new ResetElevator { Elevator = elevator, Activate = true },
				new ActivateWheel { Wheel = wheel, Activate = true },
				WaitFor(elevator));
			fsm.AddState("ElevatorUp", new ActivateWheel { Wheel = wheel, Activate = false }, WaitFor(elevator.LeftTrigger));
			fsm.AddState("ElevatorDrop", new DropElevator { Elevator = elevator }, WaitFor(elevator));
			fsm.AddState("ElevatorReset", new ResetElevator { Elevator = elevator, Activate = false });
			fsm.AddTransition("ElevatorCrank", Finished, "ElevatorUp");
			fsm.AddTransition("ElevatorUp", Finished, "ElevatorDrop");
			fsm.AddTransition("ElevatorDrop", Finished, "ElevatorReset");
		}

		// ---- Wolverine: pushers ----

		private void AddPushers()
		{
			GameObject row = Sub(Mechanisms, "Pushers");
			row.transform.position = new Vector3(-110f, 5f, 250f);
			Pushers pushers = row.AddComponent<Pushers>();
			pushers.audioObjectSlidesIn = Sub<InteractiveAudioObject>(row, "SlideInSound");
			pushers.audioObjectSlidesIn.Audio = Clip("pusher_in");
			pushers.audioObjectSlidesOut = Sub<InteractiveAudioObject>(row, "SlideOutSound");
			pushers.audioObjectSlidesOut.Audio = Clip("pusher_out");
			pushers.PusherTransforms = new Transform[3];
			for (int i = 0; i < 3; i++)
			{
				GameObject go = MechanismPart("Pusher" + (i + 1), new Vector3(-110f, 5f, 230f + 20f * i), new Vector3(10f, 10f, 10f), false);
				go.transform.parent = row.transform;
				var slide = go.AddComponent<Animation>();
				slide.playAutomatically = false;
				// Each holds its end pose until the other plays.
				AddClip(slide, "Pusher In", 0.5f);
				AddClip(slide, "Pusher Out", 0.5f);
				slide.wrapMode = WrapMode.ClampForever;
				Pusher pusher = go.AddComponent<Pusher>();
				pusher.LayerMask = 1 << BallLayer;
				pusher.MinimalImpact = 60f;
				pusher.BreakSound = Clip("pusher_break", 1f);
				pusher.staticPusherObject = Sub(go, "Static");
				pusher.staticPusherObject.AddComponent<MeshRenderer>();
				pusher.dynamicPusherObject = Sub(go, "Broken");
				pusher.BreakAnimation = pusher.dynamicPusherObject.AddComponent<Animation>();
				pusher.BreakAnimation.playAutomatically = false;
				AddClip(pusher.BreakAnimation, "pusher_break", 1f);
				// Logs as the broken pusher shows and as it goes.
				pusher.dynamicPusherObject.AddComponent<SeavenCatchEnableDisable>();
				pusher.dynamicPusherObject.SetActive(false);
				pushers.PusherTransforms[i] = go.transform;
			}

			Target pusherSwitch = MechanismTarget("PusherSwitch", new Vector3(-110f, 5f, 180f));

			Fsm fsm = MechanismFsm(row, "PushersForward",
				new ActivatePushers { Pushers = pushers, Activate = true },
				new SetDirectionPushers { Pushers = pushers, Direction = PusherDirection.First },
				WaitFor(pusherSwitch));
			fsm.AddState("PushersBackward", new SetDirectionPushers { Pushers = pushers, Direction = PusherDirection.Last }, WaitFor(pusherSwitch));
			fsm.AddState("PushersStopped", new ActivatePushers { Pushers = pushers, Activate = false }, WaitFor(pusherSwitch));
			fsm.AddTransition("PushersForward", Finished, "PushersBackward");
			fsm.AddTransition("PushersBackward", Finished, "PushersStopped");
			fsm.AddTransition("PushersStopped", Finished, "PushersForward");
		}

		// ---- Batman: cannons ----

		private void AddCanons()
		{
			GameObject spinGo = MechanismPart("SpinCanon", new Vector3(-110f, 5f, 150f), new Vector3(12f, 10f, 12f), false);
			var spinAnim = spinGo.AddComponent<Animation>();
			AddClip(spinAnim, "canon_turn", 2f);
			spinAnim.wrapMode = WrapMode.Loop;
			AnimatedAutoCanon spin = spinGo.AddComponent<AnimatedAutoCanon>();
			spin.animationComponent = spinAnim;
			spin.LockPoint = Sub(spinGo, "Mouth").transform;
			spin.Force = new Vector3(0f, 0f, 120f);
			spin.LoadTime = 1f;
			spin.LoadSound = Clip("canon_load");
			spin.FireSound = Clip("canon_fire");

			GameObject fsmGo = MechanismPart("FsmCanon", new Vector3(110f, 5f, 150f), new Vector3(12f, 10f, 12f), false);
			PlaymakerAutoCanon canon = fsmGo.AddComponent<PlaymakerAutoCanon>();
			canon.LockPoint = Sub(fsmGo, "Mouth").transform;
			canon.Force = new Vector3(-60f, 0f, 90f);
			canon.LoadSound = Clip("canon_load");
			canon.FireSound = Clip("canon_fire");
			// Off until the level's FSM arms it.
			canon.enabled = false;
			canon.IsActive = false;

			Target canonSwitch = MechanismTarget("CanonSwitch", new Vector3(110f, 5f, 100f));

			Fsm fsm = MechanismFsm(fsmGo, "CanonArmed",
				new SetAutoCannonActive { AutoCannon = canon, Activate = true },
				new PlaymakerAutoCanonAction { AutoCannon = canon });
			fsm.AddState("CanonResting", new MakeAutoCanonInactive { AutoCanon = canon }, WaitFor(canonSwitch));
			fsm.AddState("CanonRearmed", new MakeAutoCanonActive { AutoCanon = canon });
			fsm.AddTransition("CanonArmed", Finished, "CanonResting");
			fsm.AddTransition("CanonResting", Finished, "CanonRearmed");
			fsm.AddTransition("CanonRearmed", Finished, "CanonArmed");
		}

		// ---- Catwoman: stalactites ----

		private void AddStalactites()
		{
			// The blocks challenge's group where the level has one, else a group of hidden blocks.
			StalactiteGroup group = Table.GetComponentInChildren<StalactiteGroup>();
			if (group == null)
			{
				group = Sub<StalactiteGroup>(Mechanisms, "Stalactites");
				for (int i = 0; i < 3; i++)
				{
					GameObject go = MechanismPart("StalactiteBlock" + (i + 1), new Vector3(-80f + 15f * i, 5f, 300f), new Vector3(10f, 10f, 10f), false);
					go.transform.parent = group.transform;
					BreakableBlock block = go.AddComponent<BreakableBlock>();
					block.Points = 200;
					block.HitSound = Clip("block_hit");
					block.BreakSound = Clip("block_break", 1f);
					go.SetActive(false);
				}
			}

			var icicles = new Stalactite[2];
			for (int i = 0; i < icicles.Length; i++)
			{
				GameObject go = MechanismPart("Icicle" + (i + 1), new Vector3(-110f, 40f, 200f + 40f * i), new Vector3(6f, 20f, 6f), false);
				var body = go.AddComponent<Rigidbody>();
				body.useGravity = false;
				// The table's gravity is the ball's (none on the ground), so its weight pulls it
				// down once it is let go.
				go.AddComponent<ConstantForce>().force = new Vector3(0f, -50f, 0f);
				icicles[i] = go.AddComponent<Stalactite>();
				icicles[i].DropSound = Clip("icicle_crack");
				icicles[i].LandSound = Clip("icicle_land");
			}
			MechanismPart("CaveFloor", new Vector3(-110f, -10f, 220f), new Vector3(40f, 10f, 80f), false);

			Target caveSwitch = MechanismTarget("CaveSwitch", new Vector3(110f, 5f, 120f));

			Fsm fsm = MechanismFsm(caveSwitch.gameObject, "CaveQuiet", WaitFor(caveSwitch));
			fsm.AddState("CaveQuake",
				new ActivateStalactiteGroup { StalactiteGroup = group, Activate = true },
				new DropStalactite { Stalactite = icicles[0] },
				WaitFor(caveSwitch));
			fsm.AddState("CaveAftershock",
				new ActivateStalactiteGroup { StalactiteGroup = group, Activate = true },
				new DropStalactite { Stalactite = icicles[1] },
				WaitFor(caveSwitch));
			fsm.AddTransition("CaveQuiet", Finished, "CaveQuake");
			fsm.AddTransition("CaveQuake", Finished, "CaveAftershock");
			fsm.AddTransition("CaveAftershock", Finished, "CaveQuake");
		}

		// ---- Ironman: blocks, barrier, roulette, slider, up-and-down ----

		private void AddBlocks()
		{
			GameObject slide = Sub(Mechanisms, "BlockSlide");
			slide.transform.position = new Vector3(110f, 5f, 150f);
			GameObject blockGo = MechanismPart("MovingBlock", new Vector3(110f, 5f, 150f), new Vector3(10f, 10f, 10f), true);
			blockGo.transform.parent = slide.transform;
			MovingBlock block = blockGo.AddComponent<MovingBlock>();
			block.MaxHits = 3;
			block.Distance = 30f;

			GameObject wall = Sub(Mechanisms, "BlockWall");
			RemoveColliders remove = wall.AddComponent<RemoveColliders>();
			remove.Triggers = new GameTrigger[] { block };
			for (int i = 0; i < 2; i++)
			{
				GameObject part = MechanismPart("WallPart" + (i + 1), new Vector3(95f + 30f * i, 5f, 200f), new Vector3(30f, 10f, 6f), false);
				part.transform.parent = wall.transform;
				part.AddComponent<MeshRenderer>();
			}

			GameObject gateGo = MechanismPart("MovingGate", new Vector3(110f, 5f, 250f), new Vector3(30f, 10f, 6f), false);
			var sweep = gateGo.AddComponent<Animation>();
			AddClip(sweep, "gate_sweep", 2f);
			sweep.wrapMode = WrapMode.Loop;
			gateGo.AddComponent<MovingGate>().Triggers = new GameTrigger[] { block };

			GameObject barrier = Sub(Mechanisms, "Barrier");
			for (int i = 0; i < 2; i++)
			{
				GameObject post = MechanismPart("BarrierPost" + (i + 1), new Vector3(-10f + 20f * i, 5f, 320f), new Vector3(6f, 10f, 6f), false);
				post.transform.parent = barrier.transform;
			}
			Target barrierSwitch = MechanismTarget("BarrierSwitch", new Vector3(110f, 5f, 100f));
			Fsm barrierFsm = MechanismFsm(barrier, "BarrierUp", new EnableColliders(), WaitFor(barrierSwitch));
			barrierFsm.AddState("BarrierDown", new DisableColliders(), WaitFor(barrierSwitch));
			barrierFsm.AddTransition("BarrierUp", Finished, "BarrierDown");
			barrierFsm.AddTransition("BarrierDown", Finished, "BarrierUp");

			GameObject rouletteGo = Sub(Mechanisms, "Roulette");
			rouletteGo.transform.position = new Vector3(-110f, 5f, 250f);
			Roulette roulette = rouletteGo.AddComponent<Roulette>();
			GameObject pocket = MechanismPart("RoulettePocket", new Vector3(-110f, 5f, 265f), new Vector3(8f, 10f, 8f), true);
			pocket.transform.parent = rouletteGo.transform;
			roulette.childCollider = pocket.collider;
			roulette.resetPosition = Sub(Mechanisms, "RouletteExit").transform;
			roulette.resetPosition.position = new Vector3(-80f, 5f, 280f);
			roulette.spinDuration = 5f;
			Target rouletteSwitch = MechanismTarget("RouletteSwitch", new Vector3(-110f, 5f, 200f));

			Fsm fsm = MechanismFsm(rouletteGo, "RouletteIdle", WaitFor(rouletteSwitch));
			fsm.AddState("RouletteSpin", new HutongGames.PlayMaker.Actions.SendMessage
			{
				functionCall = new FunctionCall { FunctionName = "StartSpin" },
			});
			fsm.AddTransition("RouletteIdle", Finished, "RouletteSpin");
			fsm.AddTransition("RouletteSpin", Finished, "RouletteIdle");

			GameObject sliderGo = Sub(Mechanisms, "Slider");
			sliderGo.transform.position = new Vector3(0f, 5f, 340f);
			Slider slider = sliderGo.AddComponent<Slider>();
			slider.objects = new GameObject[3];
			for (int i = 0; i < slider.objects.Length; i++)
			{
				string name = "SliderBlock" + (i + 1);
				slider.objects[i] = EngineLoop.BuildAsset(() =>
				{
					var go = new GameObject(name);
					go.AddComponent<BoxCollider>().size = new Vector3(10f, 10f, 10f);
					go.AddComponent<MeshRenderer>();
					return go;
				});
			}

			GameObject bobber = MechanismPart("Bobber", new Vector3(-110f, 5f, 320f), new Vector3(10f, 10f, 10f), false);
			var upAndDown = bobber.AddComponent<ObjectUpAndDown>();
			upAndDown.delay = 2f;
			upAndDown.height = 10f;
		}

		// ---- Aquaman: deathtrap door ----

		private void AddDeathtrapDoor()
		{
			// The second ball, Cyvitra's, on her layer 12; it rests at the check point until the
			// door's opening sets it rolling.
			BallController cyvitra = Sub<BallController>(Mechanisms, "Cyvitra");
			cyvitra.BallMomoPrefab = EngineLoop.BuildAsset(() =>
			{
				var ball = new GameObject("CyvitraBall");
				ball.layer = 12;
				var body = ball.AddComponent<Rigidbody>();
				body.isKinematic = true;
				body.useGravity = false;
				ball.AddComponent<SphereCollider>().radius = 5f;
				var roller = Sub<Roller>(ball, "CyvitraWithAnims");
				roller.Pinball = body;
				GameObject model = Sub(roller.gameObject, "Cyvitra");
				var animation = model.AddComponent<Animation>();
				foreach (string clip in new[] { "Roll", "ballform to idle", "idle", "idle to ballform" })
					AddClip(animation, clip, 0.5f);
				return ball;
			});

			GameObject doorGo = MechanismPart("DeathtrapDoor", new Vector3(0f, 5f, 330f), new Vector3(60f, 20f, 6f), false);
			var doorBody = doorGo.AddComponent<Rigidbody>();
			doorBody.isKinematic = true;
			doorBody.useGravity = false;
			DeathtrapDoor door = doorGo.AddComponent<DeathtrapDoor>();
			door.Cyvitra = cyvitra;
			door.Momo = Ball;

			// A plain switch: the level's left-flipper challenge counts every target.
			var trapSwitch = MechanismPart("TrapSwitch", new Vector3(110f, 5f, 120f), new Vector3(10f, 10f, 10f), false).AddComponent<CollisionTrigger>();
			Fsm fsm = MechanismFsm(doorGo, "TrapClosing", WaitFor(trapSwitch));
			fsm.AddState("TrapOpened", new HutongGames.PlayMaker.Actions.SendMessage
			{
				functionCall = new FunctionCall { FunctionName = "OnDoorOpenend" },
			});
			fsm.AddTransition("TrapClosing", Finished, "TrapOpened");
			fsm.AddTransition("TrapOpened", Finished, "TrapClosing");
		}

		// ---- Loki: Guachinko ----

		private void AddGuachinko()
		{
			GameObject board = Sub(Mechanisms, "Guachinko");
			GuachinkoManager manager = board.AddComponent<GuachinkoManager>();
			manager.resetPosition = Sub(board, "BallReset").transform;
			manager.resetPosition.position = Plunger.transform.position;

			GameObject cameraGo = Sub(board, "PachinkoCamera");
			cameraGo.AddComponent<Camera>();
			PachinkoCamera pachinko = cameraGo.AddComponent<PachinkoCamera>();
			pachinko.introDuration = 3f;
			pachinko.toPlungerDuration = 1f;
			pachinko.plungerView = View(board, "PlungerView", new Vector3(60f, 80f, -60f), 40f);
			pachinko.topSpikeView = View(board, "TopSpikeView", new Vector3(0f, 150f, 220f), 70f);
			pachinko.bottomSpikeView = View(board, "BottomSpikeView", new Vector3(0f, 150f, 20f), 70f);
			pachinko.cameraField = Sub(board, "CameraField").transform;
			pachinko.cameraField.position = new Vector3(0f, 5f, 150f);
			pachinko.cameraField.localScale = new Vector3(200f, 1f, 200f);

			// Spikes in three colours; three hit spikes of one colour score together.
			GameObject spikes = Sub(board, "Spikes");
			var controller = spikes.AddComponent<SpikeToggleController>();
			controller.maxCount = 3;
			controller.spikeColors = new SpikeColor[3];
			string[] colours = { "red", "blue", "green" };
			for (int i = 0; i < colours.Length; i++)
			{
				controller.spikeColors[i] = new SpikeColor
				{
					colorEnum = (SpikeColor.ColorEnum)i,
					normalMaterial = new Material { name = "spike_" + colours[i] },
					hitMaterial = new Material { name = "spike_" + colours[i] + "_hit" },
					score = 100 * (i + 1),
				};
			}
			for (int i = 0; i < 9; i++)
			{
				GameObject spike = MechanismPart("Spike" + (i + 1), new Vector3(-40f + 40f * (i % 3), 5f, 120f + 40f * (i / 3)), new Vector3(4f, 10f, 4f), false);
				spike.transform.parent = spikes.transform;
				spike.AddComponent<MeshRenderer>();
				var sound = spike.AddComponent<InteractiveAudioObject>();
				sound.Audio = Clip("spike_hit");
			}

			int[] scores = { 100, 500, 1000, 500, 100 };
			string[] slots = { "Slot100", "Slot500", "Slot1000", "Slot500b", "Slot100b" };
			for (int i = 0; i < scores.Length; i++)
			{
				GameObject slot = MechanismPart(slots[i], new Vector3(-80f + 40f * i, 5f, 80f), new Vector3(20f, 10f, 10f), true);
				Sub<TextMesh>(slot, "Score");
				var toggle = slot.AddComponent<ScoreToggle>();
				toggle.scoreToGive = scores[i];
				toggle.sound = Clip("slot_score");
			}
		}

		private Transform View(GameObject parent, string name, Vector3 position, float pitch)
		{
			Transform view = Sub(parent, name).transform;
			view.position = position;
			view.rotation = Quaternion.Euler(pitch, 0f, 0f);
			return view;
		}

		// ---- helpers ----

		/// <summary>
		/// A child lying at its parent's position.
		/// </summary>
		private static GameObject Sub(GameObject parent, string name)
		{
			GameObject go = Scenes.Child(parent, name);
			go.transform.localPosition = Vector3.zero;
			return go;
		}

		private static T Sub<T>(GameObject parent, string name) where T : Component
		{
			return Sub(parent, name).AddComponent<T>();
		}

		/// <summary>
		/// A part under "Mechanisms" with a box collider (a trigger volume or a solid).
		/// </summary>
		private GameObject MechanismPart(string name, Vector3 position, Vector3 size, bool trigger)
		{
			if (Mechanisms == null)
				Mechanisms = Sub(Table, "Mechanisms");
			GameObject go = Sub(Mechanisms, name);
			go.transform.position = position;
			var box = go.AddComponent<BoxCollider>();
			box.size = size;
			box.isTrigger = trigger;
			return go;
		}

		/// <summary>
		/// A switch: a target the ball hits, worth 100 points.
		/// </summary>
		private Target MechanismTarget(string name, Vector3 position)
		{
			Target target = MechanismPart(name, position, new Vector3(10f, 10f, 10f), false).AddComponent<Target>();
			target.Points = 100;
			target.HitSound = Clip("target_hit");
			return target;
		}

		/// <summary>
		/// Waits for one firing of the trigger, then finishes.
		/// </summary>
		private static WaitForTrigger WaitFor(GameTrigger trigger)
		{
			return new WaitForTrigger { gameTrigger = trigger, timeBetweenTriggers = 0f };
		}

		/// <summary>
		/// The state machine of a part, on its own object as PlayMaker has it (the level FSM's
		/// Playing state stays the level's): it starts with the scene, in the given first state.
		/// </summary>
		private static Fsm MechanismFsm(GameObject owner, string firstState, params FsmStateAction[] actions)
		{
			Fsm fsm = owner.AddComponent<PlayMakerFSM>().Fsm;
			fsm.Name = owner.name;
			fsm.AddState(firstState, actions);
			return fsm;
		}
	}
}
