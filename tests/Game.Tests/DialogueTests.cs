using System.Collections.Generic;
using System.IO;
using System.Linq;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Dialogue lines and cutscenes, driven as the Player drives them: the dialog setting chosen in
	/// the main menu, levels started, lines read off the screen, taps and clicks.
	/// </summary>
	public class DialogueTests
	{
		static readonly string[] CutsceneLines =
		{
			"Momo EPISODE_ONE_MOMO_1", "Momo EPISODE_ONE_MOMO_2", "Fry EPISODE_ONE_FRY_1", "Fry EPISODE_ONE_FRY_2", "Momo EPISODE_ONE_MOMO_3",
		};

		static void Boot()
		{
			Host.Boot(TestWorld.NewPrefsFile());
		}

		static void Do(params string[] lines)
		{
			var output = new StringWriter();
			var commands = new Commands(output);
			foreach (string line in lines)
				commands.Execute(line);
			Assert.Equal(string.Empty, output.ToString());
		}

		/// <summary>The dialog setting, chosen with the main menu's dialog toggle.</summary>
		static void Choose(GameManager.PlayDialogType mode)
		{
			Do("click SettingsButton", "wait 0.5");
			for (int i = 0; i < 3 && GameManager.Instance.playDialogType != mode; i++)
				Do("click DialogToggle");
			Assert.Equal(mode, GameManager.Instance.playDialogType);
		}

		/// <summary>Starts the level; a story level is begun with its start button.</summary>
		static void Start(LevelName id)
		{
			Level level = GameManager.Instance.GetLevel(id);
			GameManager.Instance.StartLevel(level);
			Host.RunSeconds(level.LevelType == LevelType.Cutscene ? 3.3f : 6f);
			if (level.LevelType != LevelType.Cutscene)
				Do("click StartButton");
		}

		/// <summary>The line on the screen, as "speaker: text so far"; null when none shows.</summary>
		static string Line()
		{
			string[] screen = Commands.Screen().Split('\n').Select(l => l.TrimEnd('\r')).ToArray();
			string name = screen.FirstOrDefault(l => l.Contains("DialogPanel/Speech/CharacterName: "));
			string text = screen.FirstOrDefault(l => l.Contains("DialogPanel/Speech/DialogText: "));
			if (name == null || text == null)
				return null;
			return name.Substring(name.IndexOf(": ") + 2) + ": " + text.Substring(text.IndexOf(": ") + 2);
		}

		/// <summary>"speaker ID" as the screen shows the whole line.</summary>
		static string Whole(string speakerAndId)
		{
			string[] parts = speakerAndId.Split(' ');
			return parts[0] + ": " + LocalizationEngine.GetString("Dialogue", parts[1]);
		}

		static Fsm FsmOf(string name)
		{
			return Commands.Find(name).GetComponent<PlayMakerFSM>().Fsm;
		}

		[Fact]
		public void TheCutsceneFromLevelSelectSaysItsLinesInOrderWithTheirSpeakersAsTheirTimesRunOut()
		{
			Boot();
			ProgressionManager.Instance.SetBeenPlayed(GameManager.Instance.GetLevel(LevelName.Mandrake));
			ProgressionManager.Instance.Unlock(LevelName.EpisodeOne);
			Do("click PlayButton", "wait 1", "click EpisodeOne", "wait 3.3");

			var started = new List<string>();
			var startTimes = new List<float>();
			var whole = new HashSet<string>();
			bool mumbledAndTalked = false;
			for (int frame = 0; frame < 1000 && GameManager.Instance.CurrentScene == Scenes.CutsceneScene; frame++)
			{
				string line = Line();
				string next = started.Count < CutsceneLines.Length ? Whole(CutsceneLines[started.Count]) : null;
				if (line != null && next != null && line.Length > next.IndexOf(": ") + 2 && next.StartsWith(line) && (started.Count == 0 || !Whole(CutsceneLines[started.Count - 1]).StartsWith(line)))
				{
					started.Add(CutsceneLines[started.Count]);
					startTimes.Add(Time.time);
				}
				if (line != null)
					whole.Add(line);
				if (started.Count == 1)
				{
					var momo = GameObject.Find("Momo_Visual/MomoWithAnims").GetComponent<Character>();
					mumbledAndTalked |= momo.isMumbling && momo.GetComponentInChildren<Animation>().IsPlaying("talk_excited");
				}
				Host.Step();
			}

			Assert.Equal(CutsceneLines, started);
			Assert.All(CutsceneLines, l => Assert.Contains(Whole(l), whole));
			// Each line comes once the one before has had its 3 s and its speaker's mumble has ended
			// (to the frame).
			for (int i = 1; i < startTimes.Count; i++)
				Assert.InRange(startTimes[i] - startTimes[i - 1], 2.97f, 3.3f);
			Assert.True(mumbledAndTalked);
			Host.RunSeconds(6f);
			Assert.Equal("Wolverine", GameManager.Instance.CurrentScene);
		}

		[Fact]
		public void WithTapEachLineOfAStoryLevelWaitsForATapAndTheLastTapEndsTheIntro()
		{
			Boot();
			Choose(GameManager.PlayDialogType.Tap);
			Start(LevelName.Silversurfer);
			Fsm fsm = FsmOf("LevelFSM");

			Host.RunSeconds(2f);
			Assert.Equal(LevelScene.SilversurferIntroState, fsm.ActiveState.Name);
			Assert.Equal(Whole("Momo SILVERSURFER_INTRO_1"), Line());

			// By time the second line would come at 3.5 s; without a tap the first one stays.
			Host.RunSeconds(3f);
			Assert.Equal(Whole("Momo SILVERSURFER_INTRO_1"), Line());
			Do("key Return");
			Assert.StartsWith("Momo: L", Line());
			Assert.StartsWith(Line(), Whole("Momo SILVERSURFER_INTRO_2"));

			Do("key Return", "wait 0.1");
			Assert.Equal(LevelScene.PlayState, fsm.ActiveState.Name);
			Assert.Null(Line());
		}

		[Theory]
		[InlineData(LevelName.Silversurfer, false)]
		[InlineData(LevelName.EpisodeOne, true)]
		public void TheSkipSettingSkipsAStoryLevelsLinesButNotACutscenes(LevelName id, bool said)
		{
			Boot();
			Choose(GameManager.PlayDialogType.Skip);
			Start(id);
			Host.RunSeconds(1.5f);

			if (said)
			{
				Assert.StartsWith("Momo: Fry!", Line());
				Assert.Equal(Scenes.MomoSpeaksState, FsmOf("CutsceneFSM").ActiveState.Name);
			}
			else
			{
				Assert.Null(Line());
				Assert.Equal(LevelScene.PlayState, FsmOf("LevelFSM").ActiveState.Name);
			}
		}

		[Fact]
		public void AClickOnTheCutscenePanelSkipsTheCutsceneAndMovesOnToTheNextLevel()
		{
			Boot();
			Start(LevelName.EpisodeOne);
			Fsm fsm = FsmOf("CutsceneFSM");
			Host.RunSeconds(1f);
			Assert.Equal(Scenes.MomoSpeaksState, fsm.ActiveState.Name);
			Assert.Contains("CutscenePanel/SkipHint: " + LocalizationEngine.GetString("Dialogue", "CUTSCENE_SKIP"), Commands.Screen());

			Do("click CutscenePanel");

			// Straight to the end, not on to Fry's lines: the skippable state sent SKIPPED.
			Assert.Equal(Scenes.CutsceneEndState, fsm.ActiveState.Name);
			Assert.True(GameManager.Instance.GetLevel(LevelName.EpisodeOne).BeenPlayed);
			Assert.False(GameManager.Instance.GetLevel(LevelName.Wolverine).Locked);
			Do("wait 6");
			Assert.Equal("Wolverine", GameManager.Instance.CurrentScene);
			Assert.Contains("NextChallenge/StartButton", Commands.Screen());
		}

		/// <summary>
		/// The typewriter types a character each TextSpeed (0.03 s) of frame time (0.02 s a frame):
		/// ShowDialog types the frame before, then each frame's end adds its time.
		/// </summary>
		[Theory]
		[InlineData(10, "Hello t")]
		[InlineData(40, "Hello there, Fry")]
		public void TheTypewriterShowsTheTextTypedSoFar(int frames, string shown)
		{
			Boot();
			Start(LevelName.Mandrake);
			var momo = GameObject.Find("Momo_Visual/MomoWithAnims").GetComponent<Character>();
			DialogPanelController panel = DialogPanelController.Instance;

			panel.ShowDialog(momo, "Hello there, Fry", 3f);
			for (int i = 0; i < frames; i++)
				Host.Step();

			Assert.Equal(shown, panel.dialogText.text);
			Assert.Equal(shown.Length == 16, panel.TextDrawn);
		}

		[Theory]
		[InlineData("Momo", false, true)]
		[InlineData("Fry", true, true)]
		[InlineData("Fry", false, false)]
		public void MomosPortraitIsAlwaysOnTheLeftOthersWhereTheLineSays(string speaker, bool portraitLeft, bool left)
		{
			Boot();
			Start(LevelName.Mandrake);
			Character character = GameObject.Find("Momo_Visual/MomoWithAnims").GetComponent<Character>();
			if (speaker != "Momo")
			{
				character = new GameObject(speaker).AddComponent<Character>();
				character.Name = speaker;
				character.TranslationFile = "Dialogue";
				character.TranslatedNameID = "CHARACTER_FRY";
			}

			DialogPanelController.Instance.ShowDialog(character, "Hello", 3f, portraitLeft);
			Host.Step();

			Assert.Equal(left, Commands.Find("Portrait").transform.localPosition.x < 0f);
			Assert.Equal(left, Commands.Find("Speech").transform.localPosition.x > 0f);
			Assert.Equal("dialogue_portrait_" + speaker + "(Clone)", DialogPanelController.Instance.characterPortrait.material.name);
			Assert.Contains("DialogPanel/Speech/CharacterName: " + speaker, Commands.Screen());
		}

		[Fact]
		public void CycleAnimationsStopsTheClipItPlayedWhenItsStateIsLeft()
		{
			Boot();
			var go = new GameObject("Cycled");
			var animation = go.AddComponent<Animation>();
			foreach (string name in new[] { "first", "second" })
				animation.AddClip(new AnimationClip { name = name, length = 1f, wrapMode = WrapMode.Loop }, name);
			Fsm fsm = go.AddComponent<PlayMakerFSM>().Fsm;
			fsm.AddState("Cycle", new CycleAnimations { gameObject = go, duration = 0f, animations = new FsmString[] { "first", "second" } });
			fsm.AddState("After");
			fsm.AddTransition("Cycle", Fsm.FinishedEvent, "After");

			// Alone in its state it plays "first" on its first update, finishes and is left.
			Host.Step();

			Assert.Equal("After", fsm.ActiveState.Name);
			Assert.False(animation.IsPlaying("first"));
		}
	}
}
