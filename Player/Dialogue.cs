using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;

namespace Player
{
	/// <summary>
	/// Dialogue and cutscenes. The speakers' portraits are Resources materials
	/// "Portraits/dialogue_portrait_&lt;Name&gt;" (DialogPanelController clones them as Material). The
	/// cutscene level of Chapter 1 (Level "EpisodeOne", LevelType.Cutscene, between Silversurfer
	/// and Wolverine) plays the scene CutsceneScene: Momo and Fry talk while the CutscenePanel
	/// offers the skip; at its end, or skipped by a click on the panel, it marks itself played,
	/// unlocks Wolverine and loads it. Its names are in the "Dialogue" table.
	/// </summary>
	public static partial class Scenes
	{
		/// <summary>The scene of the cutscene level.</summary>
		public const string CutsceneScene = "EpisodeOneCutscene";

		/// <summary>The cutscene's states, in order.</summary>
		public const string CutsceneWaitState = "WaitForCutsceneStart";
		public const string MomoSpeaksState = "MomoSpeaks";
		public const string FrySpeaksState = "FrySpeaks";
		public const string MomoAnswersState = "MomoAnswers";
		public const string CutsceneEndState = "CutsceneEnd";

		/// <summary>Seconds per character of the dialog panels' typewriter.</summary>
		public const float TextSpeed = 0.03f;

		static partial void RegisterDialogue()
		{
			foreach (string speaker in new[] { "Momo", "Fry" })
			{
				string name = "dialogue_portrait_" + speaker;
				EngineLoop.RegisterPrefab("Portraits/" + name, EngineLoop.BuildAsset(() => new Material { name = name }));
			}
			EngineLoop.RegisterScene(CutsceneScene, BuildCutscene);
		}

		/// <summary>
		/// A speaker: its name in the "Dialogue" table, its text colour and its mumble clips.
		/// </summary>
		internal static Character Speaker(GameObject go, string name, Color color, string mumblePrefix)
		{
			var character = go.AddComponent<Character>();
			character.Name = name;
			character.TranslationFile = "Dialogue";
			character.TranslatedNameID = "CHARACTER_" + name.ToUpperInvariant();
			character.TextColor = color;
			character.mumble = go.AddComponent<Mumble>();
			character.mumble.MumbleClips = new[]
			{
				LevelScene.Clip(mumblePrefix + "_1", 0.4f),
				LevelScene.Clip(mumblePrefix + "_2", 0.6f),
				LevelScene.Clip(mumblePrefix + "_3", 0.5f),
			};
			return character;
		}

		/// <summary>
		/// The dialog panel as the in-game UI has it: the portrait box (200 wide) and the speech box
		/// beside it, placed by the panel itself; nothing shows until a line is said.
		/// </summary>
		internal static DialogPanelController DialogPanel(GameObject parent)
		{
			GameObject dialog = Child(parent, "DialogPanel");
			var panel = dialog.AddComponent<DialogPanelController>();
			panel.textSpeed = TextSpeed;
			GameObject portrait = Child(dialog, "Portrait");
			panel.portraitBackground = Child<UISprite>(portrait, "PortraitBackground");
			panel.portraitBackground.spriteName = "portrait_frame";
			panel.portraitBackground.transform.localScale = new Vector3(200f, 200f, 1f);
			panel.characterPortrait = Child<UITexture>(portrait, "CharacterPortrait");
			GameObject speech = Child(dialog, "Speech");
			panel.dialogBackground = Child<UISprite>(speech, "DialogBackground");
			panel.dialogBackground.spriteName = "dialog_box";
			panel.dialogBackground.transform.localScale = new Vector3(1f, 160f, 1f);
			panel.dialogText = Child<UILabel>(speech, "DialogText");
			panel.characterName = Child<UILabel>(speech, "CharacterName");
			return panel;
		}

		/// <summary>
		/// The hint the cutscene panel shows; a click on the panel skips.
		/// </summary>
		internal static void SkipHint(CutscenePanelController panel)
		{
			if (panel.collider == null)
				panel.gameObject.AddComponent<BoxCollider>();
			Label(panel.gameObject, "SkipHint", "Dialogue", "CUTSCENE_SKIP");
		}

		private static void HideChildren(Component panel)
		{
			foreach (Transform child in panel.transform)
				child.gameObject.SetActive(false);
		}

		/// <summary>
		/// The cutscene scene: the UI (dialog and cutscene panels), Momo as the ball's visual holds
		/// him ("Momo_Visual/MomoWithAnims/Momo", as Dialogue and StartMomoAnimation find him), Fry, an
		/// owlet walking about the campfire, and the cutscene's state machine.
		/// </summary>
		private static void BuildCutscene()
		{
			GameObject root = UiRoot("UI Root (Cutscene)");
			DialogPanelController dialog = DialogPanel(root);
			dialog.Hidden = true;
			HideChildren(dialog);
			var cutscenePanel = Child<CutscenePanelController>(root, "CutscenePanel");
			SkipHint(cutscenePanel);
			cutscenePanel.Hidden = true;
			HideChildren(cutscenePanel);

			new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";

			GameObject momoVisual = new GameObject("Momo_Visual");
			GameObject momoWithAnims = Child(momoVisual, "MomoWithAnims");
			Character momo = Speaker(momoWithAnims, "Momo", new Color(1f, 0.9f, 0.6f, 1f), "mumble_momo");
			var momoAnimation = Child<Animation>(momoWithAnims, "Momo");
			momo.idleAnimation = Clip(momoAnimation, "idle", 1f, WrapMode.Loop);
			momo.talkAnimation = Clip(momoAnimation, "talk", 1f, WrapMode.Loop);
			AnimationClip wave = Clip(momoAnimation, "wave", 1f, WrapMode.Once);
			var talkExcited = new AnimationClip { name = "talk_excited", length = 1f, wrapMode = WrapMode.Loop };

			GameObject fryObject = new GameObject("Fry");
			fryObject.transform.position = new Vector3(20f, 0f, 0f);
			Character fry = Speaker(fryObject, "Fry", new Color(0.6f, 0.9f, 1f, 1f), "mumble_fry");
			var fryAnimation = fryObject.AddComponent<Animation>();
			fry.idleAnimation = Clip(fryAnimation, "idle", 1f, WrapMode.Loop);
			fry.talkAnimation = Clip(fryAnimation, "talk", 1f, WrapMode.Loop);
			Clip(fryAnimation, "point", 1f, WrapMode.Once);
			Child(Child(fryObject, "root"), "upper_body");

			GameObject owlet = new GameObject("Owlet");
			owlet.transform.position = new Vector3(-30f, 0f, 20f);
			var owletAnimation = owlet.AddComponent<Animation>();
			Clip(owletAnimation, "walk", 1f, WrapMode.Loop);
			var campfire = Child<Animation>(null, "Campfire");
			Clip(campfire, "flicker_low", 1f, WrapMode.Loop);
			Clip(campfire, "flicker_high", 1f, WrapMode.Loop);

			// The owlet wanders round the campfire, whose flames flicker, for as long as the scene
			// lasts: each of the two actions waits for the other to finish.
			Fsm ambient = new GameObject("AmbientFSM").AddComponent<PlayMakerFSM>().Fsm;
			ambient.Name = "Ambient";
			ambient.AddState("Wander",
				new GotoRandomPositionOnCircle { gameObject = owlet, centerPosition = new Vector3(-30f, 0f, 20f), areaRadius = 12f, minimumDistance = 4f, objectSpeed = 5f, walkAnimation = "walk", blendTime = 0.2f },
				new CycleAnimations { gameObject = campfire.gameObject, duration = 0.8f, animations = new FsmString[] { "flicker_low", "flicker_high" }, blendTime = 0f });

			Fsm fsm = new GameObject("CutsceneFSM").AddComponent<PlayMakerFSM>().Fsm;
			fsm.Name = CutsceneScene;
			fsm.AddState(CutsceneWaitState, new WaitForLevelStart { IsCutsceneScene = true });
			fsm.AddState(MomoSpeaksState,
				new SkippableState(),
				new SetDialogAnimations { Character = momo, TalkAnim = talkExcited },
				new StartMomoAnimation { animationClip = wave, blendTime = 0f },
				Lines(momo, true, 0.5f, "EPISODE_ONE_MOMO_1", 3f, "EPISODE_ONE_MOMO_2", 3f));
			fsm.AddState(FrySpeaksState,
				new SkippableState(),
				new AddMixingTransform { gameObject = new FsmOwnerDefault { OwnerOption = OwnerOption.SpecifyGameObject, GameObject = fryObject }, animationName = "point", transform = "root/upper_body", recursive = true },
				Lines(fry, false, 0f, "EPISODE_ONE_FRY_1", 3f, "EPISODE_ONE_FRY_2", 3f));
			fsm.AddState(MomoAnswersState,
				new SkippableState(),
				Lines(momo, true, 0f, "EPISODE_ONE_MOMO_3", 2f));
			fsm.AddState(CutsceneEndState, new SetBeenPlayed(), new UnlocksForLevel(), new LoadGameLevel { Scene = LevelName.Wolverine });
			fsm.AddTransition(CutsceneWaitState, Fsm.FinishedEvent, MomoSpeaksState);
			fsm.AddTransition(MomoSpeaksState, Fsm.FinishedEvent, FrySpeaksState);
			fsm.AddTransition(FrySpeaksState, Fsm.FinishedEvent, MomoAnswersState);
			fsm.AddTransition(MomoAnswersState, Fsm.FinishedEvent, CutsceneEndState);
			foreach (string state in new[] { MomoSpeaksState, FrySpeaksState, MomoAnswersState })
				fsm.AddTransition(state, "SKIPPED", CutsceneEndState);
			fsm.StartState = CutsceneWaitState;
		}

		/// <summary>
		/// A Dialogue action: the speaker's lines from the "Dialogue" table, each an id followed
		/// by its duration.
		/// </summary>
		internal static Dialogue Lines(Character speaker, bool portraitLeft, float delay, params object[] linesAndDurations)
		{
			int n = linesAndDurations.Length / 2;
			var dialogue = new Dialogue { Character = speaker, setPortraitToLeft = portraitLeft, TextDelay = delay, Lines = new string[n], TextDuration = new float[n] };
			for (int i = 0; i < n; i++)
			{
				dialogue.Lines[i] = (string)linesAndDurations[2 * i];
				dialogue.TextDuration[i] = (float)linesAndDurations[2 * i + 1];
			}
			return dialogue;
		}

		private static AnimationClip Clip(Animation animation, string name, float length, WrapMode wrapMode)
		{
			var clip = new AnimationClip { name = name, length = length, wrapMode = wrapMode };
			animation.AddClip(clip, name);
			return clip;
		}
	}

	/// <summary>
	/// Dialogue in the level scenes: Momo's speaker on the ball's visual "MomoWithAnims" (where
	/// Dialogue finds him), the dialog panel's typewriter and layout, the cutscene panel's skip
	/// hint; and Silversurfer's intro, which Momo says as play begins (StartLevel → intro →
	/// Playing; skippable, and skipped at once with the Skip setting).
	/// </summary>
	public partial class LevelScene
	{
		public const string SilversurferIntroState = "SilversurferIntro";

		static partial void AddDialogue(LevelScene scene)
		{
			GameObject momoWithAnims = scene.BallPrefab.transform.Find("MomoWithAnims").gameObject;
			EngineLoop.BuildAsset(() => Scenes.Speaker(momoWithAnims, "Momo", new Color(1f, 0.9f, 0.6f, 1f), "mumble_momo"));

			scene.DialogPanel.textSpeed = Scenes.TextSpeed;
			scene.DialogPanel.portraitBackground.transform.localScale = new Vector3(200f, 200f, 1f);
			scene.DialogPanel.dialogBackground.transform.localScale = new Vector3(1f, 160f, 1f);
			Scenes.SkipHint(scene.CutscenePanel);

			if (scene.Level.UniqueID == LevelName.Silversurfer)
			{
				Fsm fsm = scene.Fsm.Fsm;
				Dialogue intro = Scenes.Lines(null, true, 0.5f, "SILVERSURFER_INTRO_1", 3f, "SILVERSURFER_INTRO_2", 3f);
				// Momo is the ball: his rolling animations go on while he talks.
				intro.DoNotPlayTalkAnim = true;
				fsm.AddState(SilversurferIntroState, new SkippableState(), intro);
				foreach (FsmTransition transition in fsm.GetState(StartState).Transitions)
				{
					if (transition.EventName == HutongGames.PlayMaker.Fsm.FinishedEvent)
						transition.ToState = SilversurferIntroState;
				}
				fsm.AddTransition(SilversurferIntroState, HutongGames.PlayMaker.Fsm.FinishedEvent, PlayState);
				fsm.AddTransition(SilversurferIntroState, "SKIPPED", PlayState);
			}
		}
	}
}
