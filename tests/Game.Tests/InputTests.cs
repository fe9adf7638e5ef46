/*
 * Drives the game's input layer with Player commands (hold, release, key, wait) and checks both
 * what it reports frame by frame and how the menus react to keys. InputProbe is added to the scene
 * and records one boolean reading of GameInput.Instance per Update into Frames. Probe clears the
 * menu selection, switches off the main UI root, lets the probe run one discarded frame and then
 * runs the commands, so the returned list starts at the first command's frame. xunit builds a new
 * InputTests for every test, so each test boots on its own new prefs file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Reads GameInput once a frame from its Update, as the game's scripts read it.
	/// </summary>
	public class InputProbe : MonoBehaviour
	{
		/// <summary>
		/// Probe sets this right after AddComponent and before the first step, so Update never runs
		/// with it null.
		/// </summary>
		public Func<IGameInput, bool> Reading;
		/// <summary>
		/// One entry per Update, in frame order; Probe clears it once after its first step.
		/// </summary>
		public List<bool> Frames = new List<bool>();

		void Update()
		{
			Frames.Add(Reading(GameInput.Instance));
		}
	}

	/// <summary>
	/// The game's input classes (GameInput, PcInput) and the key navigation of the
	/// menus (UICamera keys, UIButtonKeysPaladin, UIButtonKeyBindingPaladin).
	/// </summary>
	public class InputTests
	{
		public InputTests()
		{
			Host.Boot(TestWorld.NewPrefsFile());
		}

		/// <summary>
		/// Output goes to TextWriter.Null, so any message Commands writes is dropped and never
		/// fails the test.
		/// </summary>
		private static void Run(string command)
		{
			new Commands(TextWriter.Null).Execute(command);
		}

		private static List<bool> Probe(Func<IGameInput, bool> reading, params string[] commands)
		{
			// The menu stays out of it: nothing is selected and its objects are off.
			UICamera.SetSelectedObjectAndStartObject(null);
			Commands.Find("UI Root (Main)").SetActive(false);
			var probe = new GameObject("Probe").AddComponent<InputProbe>();
			probe.Reading = reading;
			// This frame's reading is taken before any command has run and is cleared on the next
			// line, so frames[0] is the frame of the first command.
			Host.Step();
			probe.Frames.Clear();
			foreach (string command in commands)
				Run(command);
			return probe.Frames;
		}

		public static IEnumerable<object[]> Readings()
		{
			Func<IGameInput, bool> left = i => i.FlipperLeft;
			// hold 3 frames (wait 0.04 = 2 more), release: frames = down, held, held, released, after
			yield return new object[] { "LeftArrow", left, new[] { true, true, true, false, false } };
		}

		[Theory]
		[MemberData(nameof(Readings))]
		public void AKeyIsReadForExactlyTheFramesItIsHeldAndNotWhileInputsAreLocked(string key, Func<IGameInput, bool> reading, bool[] frames)
		{
			// Only the flipper key changes here, so the five readings trace down, held, held,
			// released and one frame after.
			Assert.Equal(frames, Probe(reading, "hold " + key, "wait 0.04", "release " + key, "wait 0.02"));

			// The second probe must never read true, even on the frames where the key is down.
			GameInput.Instance.LockInputs = true;
			Assert.DoesNotContain(true, Probe(reading, "hold " + key, "wait 0.04", "release " + key, "wait 0.02"));
		}

		[Theory]
		[InlineData("Escape", new[] { InputType.PauseDown, InputType.QuitDown, InputType.BackButtonDown }, new[] { InputType.PauseUp, InputType.QuitUp, InputType.BackButtonUp })]
		[InlineData("Joystick1Button7", new[] { InputType.PauseDown }, new[] { InputType.PauseUp })]
		[InlineData("Joystick1Button1", new[] { InputType.BackButtonDown }, new[] { InputType.BackButtonUp })]
		[InlineData("DownArrow", new[] { InputType.PlungerDown, InputType.Plunger }, new[] { InputType.PlungerUp })]
		public void GetInputFromTypeReportsEachInputOfAKey(string key, InputType[] onDown, InputType[] onUp)
		{
			// Every InputType gets its own probe over a single "key" press, where frame 0 must be
			// true only for the key's down inputs and frame 1 only for its up inputs; for
			// DownArrow, Plunger is true on frame 0 and false on frame 1.
			foreach (InputType type in Enum.GetValues(typeof(InputType)))
			{
				List<bool> frames = Probe(i => i.GetInputFromType(type), "key " + key);
				bool[] expected = { Array.IndexOf(onDown, type) >= 0, Array.IndexOf(onUp, type) >= 0 };
				Assert.True(expected[0] == frames[0] && expected[1] == frames[1], type + " on " + key);
			}
		}

		/// <summary>
		/// The float axis after some seconds, read each frame as the ball reads it.
		/// </summary>
		private static float FloatAxisAfter(float seconds)
		{
			// One step per 0.02 s of requested time, so 0.02 gives exactly one step and 3 gives
			// about 150.
			for (int i = 0; i < seconds / 0.02f; i++)
			{
				Host.Step();
				// The value is thrown away; the axis is read every frame, as a caller that polls
				// it each frame would.
				_ = GameInput.Instance.FloatAxis;
			}
			return GameInput.Instance.FloatAxis.x;
		}

		[Fact]
		public void FloatAxisEasesTowardTheHeldSideAndBack()
		{
			Run("hold LeftArrow");
			float previous = 0f;
			// Ten single-frame reads must each move further left and still end above -0.92, so the
			// axis eases toward the held side instead of jumping there.
			for (int i = 0; i < 10; i++)
			{
				float x = FloatAxisAfter(0.02f);
				Assert.True(x < previous, "moves left");
				previous = x;
			}
			Assert.True(previous > -0.92f);
			Assert.Equal(-0.92f, FloatAxisAfter(3f), 2);

			// With both arrows held the axis settles at 0; releasing left then lets it settle at
			// +0.92.
			Run("hold RightArrow");
			Assert.Equal(0f, FloatAxisAfter(3f), 2);
			Run("release LeftArrow");
			Assert.Equal(0.92f, FloatAxisAfter(3f), 2);
			Run("release RightArrow");
			Run("hold LeftArrow");

			// Left is held again here, yet with inputs locked the axis is expected to stay at 0.
			GameInput.Instance.LockInputs = true;
			Assert.Equal(0f, FloatAxisAfter(3f), 2);
		}

		[Theory]
		[InlineData(new[] { "A" }, new string[0], true)]
		[InlineData(new[] { "Joystick1Button0" }, new string[0], false)]
		[InlineData(new[] { "A" }, new[] { "Joystick1Button0" }, false)]
		[InlineData(new[] { "A", "Joystick1Button0" }, new string[0], false)]
		[InlineData(new[] { "A" }, new[] { "Joystick1Button0", "A" }, true)]
		public void KeyboardUsedFollowsTheLastDeviceUsedAlone(string[] first, string[] then, bool keyboard)
		{
			// The test relies on GameInput.Instance being a PcInput and starts every case from the
			// gamepad as the last device.
			var pc = (PcInput)GameInput.Instance;
			pc.m_LastControllerUsed = PcInput.ELastControllerUsed.eControllerGamepad;
			// Keys of one group are held together for a single frame; holding A and button 0
			// together leaves the last device as it was, so row four stays on the gamepad and row
			// five stays on the keyboard.
			foreach (string[] keys in new[] { first, then })
			{
				foreach (string key in keys)
					Run("hold " + key);
				Host.Step();
				_ = GameInput.Instance.FloatAxis;
				foreach (string key in keys)
					Run("release " + key);
			}
			Assert.Equal(keyboard, GameInput.Instance.KeyboardUsed);
		}

		[Fact]
		public void CreditsBackPromptShowsTheKeyOfTheDeviceLastUsed()
		{
			// After the credits open, the gamepad back prompt is expected; key A swaps it for the
			// keyboard prompt and removes the gamepad one, and a gamepad button brings the gamepad
			// prompt back.
			Run("click CreditsButton");
			Run("wait 2");
			Assert.Contains("BackButton/GamepadPrompt: (prompt_pad_b)", Commands.Screen());

			Run("key A");
			Assert.Contains("BackButton/KeyboardPrompt: (prompt_key_escape)", Commands.Screen());
			Assert.DoesNotContain("GamepadPrompt", Commands.Screen());

			Run("key Joystick1Button3");
			Assert.Contains("BackButton/GamepadPrompt: (prompt_pad_b)", Commands.Screen());
		}

		[Fact]
		public void ArrowKeysMoveBetweenTheMenuButtonsAndReturnPressesTheSelectedOne()
		{
			Assert.Equal("PlayButton", UICamera.selectedObject.name);

			Run("key DownArrow");
			Assert.Equal("HighscoresButton", UICamera.selectedObject.name);
			// Down then Up lands on HighscoresButton again, and Return on it loads the
			// Leaderboards scene.
			Run("key DownArrow");
			Run("key UpArrow");
			Assert.Equal("HighscoresButton", UICamera.selectedObject.name);

			Run("key Return");
			Assert.Equal("Leaderboards", GameManager.Instance.CurrentScene);
		}

		[Fact]
		public void KeysOpenTheSettingsSlideoutClimbItsTogglesAndLeaveIt()
		{
			// Five Downs reach SettingsButton, and an Up from there keeps the selection on it.
			foreach (string key in new[] { "DownArrow", "DownArrow", "DownArrow", "DownArrow", "DownArrow" })
				Run("key " + key);
			Assert.Equal("SettingsButton", UICamera.selectedObject.name);
			Run("key UpArrow");
			Assert.Equal("SettingsButton", UICamera.selectedObject.name);

			// Return opens the slideout on MusicToggle; Up climbs to SoundToggle, whose Return
			// mutes the audio, and two Downs lead back to SettingsButton.
			Run("key Return");
			Assert.Equal("MusicToggle", UICamera.selectedObject.name);
			Run("wait 1");
			Run("key UpArrow");
			Assert.Equal("SoundToggle", UICamera.selectedObject.name);
			Run("key Return");
			Assert.True(AudioManager.Instance.Mute);
			Run("key DownArrow");
			Run("key DownArrow");
			Assert.Equal("SettingsButton", UICamera.selectedObject.name);

			// Up and then Left leave the slideout for QuitButton, and a second later the toggles
			// are inactive.
			Run("key UpArrow");
			Run("key LeftArrow");
			Assert.Equal("QuitButton", UICamera.selectedObject.name);
			Run("wait 1");
			Assert.False(Commands.Find("MusicToggle").activeInHierarchy);
		}

		[Fact]
		public void SelectingAnInactiveButtonPassesTheSelectionOnInTheSameDirection()
		{
			Run("key DownArrow");
			Run("key DownArrow");
			// The selection is on the button above CreditsButton, so with Credits inactive a Down
			// is expected to pass on to QuitButton.
			Commands.Find("CreditsButton").SetActive(false);

			Run("key DownArrow");

			Assert.Equal("QuitButton", UICamera.selectedObject.name);
		}

		[Fact]
		public void KeyBindingPressesItsButtonOnItsInputAndNotWhenKeyboardBindingsAreOffForKeyboard()
		{
			var binding = Commands.Find("QuitButton").GetComponent<UIButtonKeyBindingPaladin>();
			binding.disableForKeyboard = true;
			((PcInput)GameInput.Instance).m_LastControllerUsed = PcInput.ELastControllerUsed.eControllerMouseKeyboard;
			// With keyboard bindings off and the keyboard as the last device, a full Escape press
			// must not quit.
			Run("key Escape");
			Assert.False(Host.QuitRequested);

			binding.disableForKeyboard = false;
			// Once the binding is allowed, holding Escape does nothing yet; the quit comes on
			// release.
			Run("hold Escape");
			Assert.False(Host.QuitRequested);
			Run("release Escape");
			Assert.True(Host.QuitRequested);
		}

		[Fact]
		public void SelectedMenuButtonPulses()
		{
			// Only the selected button is scaled above 1, and moving the selection away returns it
			// to exactly 1.
			Transform play = Commands.Find("PlayButton").transform;
			Run("wait 0.2");
			Assert.True(play.localScale.x > 1f);

			Run("key DownArrow");
			Assert.Equal(1f, play.localScale.x);
		}
	}
}
