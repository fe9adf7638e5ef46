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
		public Func<IGameInput, bool> Reading;
		public List<bool> Frames = new List<bool>();

		void Update()
		{
			Frames.Add(Reading(GameInput.Instance));
		}
	}

	/// <summary>
	/// The game's input classes (GameInput, PcInput, MobileGameInput) and the key navigation of the
	/// menus (UICamera keys, UIButtonKeysPaladin, UIButtonKeyBindingPaladin).
	/// </summary>
	public class InputTests
	{
		public InputTests()
		{
			Host.Boot(TestWorld.NewPrefsFile());
		}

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
			Host.Step();
			probe.Frames.Clear();
			foreach (string command in commands)
				Run(command);
			return probe.Frames;
		}

		public static IEnumerable<object[]> Readings()
		{
			Func<IGameInput, bool> left = i => i.FlipperLeft, leftDown = i => i.FlipperLeftDown, leftUp = i => i.FlipperLeftUp;
			Func<IGameInput, bool> right = i => i.FlipperRight, plunger = i => i.GetInputFromType(InputType.Plunger);
			Func<IGameInput, bool> plungerDown = i => i.GetInputFromType(InputType.PlungerDown), submitDown = i => i.SubmitButtonDown;
			Func<IGameInput, bool> submitUp = i => i.SubmitButtonUp;
			// hold 3 frames (wait 0.04 = 2 more), release: frames = down, held, held, released, after
			yield return new object[] { "LeftArrow", left, new[] { true, true, true, false, false } };
			yield return new object[] { "LeftArrow", leftDown, new[] { true, false, false, false, false } };
			yield return new object[] { "LeftArrow", leftUp, new[] { false, false, false, true, false } };
			yield return new object[] { "RightArrow", right, new[] { true, true, true, false, false } };
			yield return new object[] { "DownArrow", plunger, new[] { true, true, true, false, false } };
			yield return new object[] { "DownArrow", plungerDown, new[] { true, false, false, false, false } };
			yield return new object[] { "Return", submitDown, new[] { true, false, false, false, false } };
			yield return new object[] { "Return", submitUp, new[] { false, false, false, true, false } };
		}

		[Theory]
		[MemberData(nameof(Readings))]
		public void AKeyIsReadForExactlyTheFramesItIsHeldAndNotWhileInputsAreLocked(string key, Func<IGameInput, bool> reading, bool[] frames)
		{
			Assert.Equal(frames, Probe(reading, "hold " + key, "wait 0.04", "release " + key, "wait 0.02"));

			GameInput.Instance.LockInputs = true;
			Assert.DoesNotContain(true, Probe(reading, "hold " + key, "wait 0.04", "release " + key, "wait 0.02"));
		}

		[Fact]
		public void GameInputIsThePcInputAndGameManagerPollsItsAxisEachFrame()
		{
			Assert.IsType<PcInput>(GameInput.Instance);
			Assert.False(GameInput.Instance.supportsTiltControl);
			Input.SetAxis("Left Stick Y-Axis", -1f);
			Host.Step();
			// GameManager.LateUpdate stored the stick, so the stick's press edge has passed.
			Assert.False(GameInput.Instance.GetInputFromType(InputType.PlungerDown));
			Assert.True(GameInput.Instance.GetInputFromType(InputType.Plunger));
			Input.SetAxis("Left Stick Y-Axis", 0f);
			Assert.True(GameInput.Instance.GetInputFromType(InputType.PlungerUp));
			Host.Step();
			Assert.False(GameInput.Instance.GetInputFromType(InputType.PlungerUp));
		}

		[Theory]
		[InlineData("Escape", new[] { InputType.PauseDown, InputType.QuitDown, InputType.BackButtonDown }, new[] { InputType.PauseUp, InputType.QuitUp, InputType.BackButtonUp })]
		[InlineData("Joystick1Button7", new[] { InputType.PauseDown }, new[] { InputType.PauseUp })]
		[InlineData("Joystick1Button1", new[] { InputType.BackButtonDown }, new[] { InputType.BackButtonUp })]
		[InlineData("DownArrow", new[] { InputType.PlungerDown, InputType.Plunger }, new[] { InputType.PlungerUp })]
		public void GetInputFromTypeReportsEachInputOfAKey(string key, InputType[] onDown, InputType[] onUp)
		{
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
			for (int i = 0; i < seconds / 0.02f; i++)
			{
				Host.Step();
				_ = GameInput.Instance.FloatAxis;
			}
			return GameInput.Instance.FloatAxis.x;
		}

		[Fact]
		public void FloatAxisEasesTowardTheHeldSideAndBack()
		{
			Run("hold LeftArrow");
			float previous = 0f;
			for (int i = 0; i < 10; i++)
			{
				float x = FloatAxisAfter(0.02f);
				Assert.True(x < previous, "moves left");
				previous = x;
			}
			Assert.True(previous > -0.92f);
			Assert.Equal(-0.92f, FloatAxisAfter(3f), 2);

			Run("hold RightArrow");
			Assert.Equal(0f, FloatAxisAfter(3f), 2);
			Run("release LeftArrow");
			Assert.Equal(0.92f, FloatAxisAfter(3f), 2);
			Run("release RightArrow");
			Run("hold LeftArrow");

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
			var pc = (PcInput)GameInput.Instance;
			pc.m_LastControllerUsed = PcInput.ELastControllerUsed.eControllerGamepad;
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
			Run("click CreditsButton");
			Run("wait 2");
			Assert.Contains("BackButton/GamepadPrompt: (prompt_pad_b)", Commands.Screen());

			Run("key A");
			Assert.Contains("BackButton/KeyboardPrompt: (prompt_key_escape)", Commands.Screen());
			Assert.DoesNotContain("GamepadPrompt", Commands.Screen());

			Run("key Joystick1Button3");
			Assert.Contains("BackButton/GamepadPrompt: (prompt_pad_b)", Commands.Screen());
		}

		[Theory]
		[InlineData(100f, true, false, false)]
		[InlineData(320f, false, false, false)]
		[InlineData(640f, false, true, false)]
		[InlineData(960f, false, false, false)]
		[InlineData(1200f, false, false, true)]
		public void MobileScreenZonesPressTheFlippersOrTheCentre(float x, bool left, bool centre, bool right)
		{
			var mobile = new MobileGameInput();
			Input.SetTouches(new[] { new Touch { position = new Vector2(x, 300f) } });
			Host.Step();

			Assert.Equal(left, mobile.FlipperLeft);
			Assert.Equal(left, mobile.FlipperLeftDown);
			Assert.Equal(centre, mobile.TouchedCenterOfScreen);
			Assert.Equal(right, mobile.FlipperRight);
			Assert.Equal(right, mobile.FlipperRightDown);

			Input.SetTouches(null);
			Host.Step();
			Assert.False(mobile.FlipperLeft || mobile.FlipperRight);
			Assert.Equal(left, mobile.FlipperLeftUp);
			Assert.Equal(right, mobile.FlipperRightUp);
		}

		[Theory]
		[InlineData(true, true, 0.6f)]
		[InlineData(false, true, 0f)]
		[InlineData(true, false, 0f)]
		public void MobileTiltsWithTheTiltSettingOnAndPressesOtherwise(bool tilt, bool supported, float x)
		{
			var mobile = new MobileGameInput();
			mobile.supportsTiltControl = supported;
			mobile.TapToFly = tilt;
			Input.SetAcceleration(new Vector3(0.4f, 0.2f, -0.9f));
			Host.Step();

			Assert.Equal(x, mobile.FloatAxis.x, 3);

			// Pressing the right side only steers when the accelerometer does not.
			Input.SetTouches(new[] { new Touch { position = new Vector2(1200f, 300f) } });
			for (int i = 0; i < 100; i++)
			{
				Host.Step();
				_ = mobile.FloatAxis;
			}
			Assert.Equal(tilt && supported ? 0.6f : 0.92f, mobile.FloatAxis.x, 2);
		}

		[Fact]
		public void TiltSettingDefaultsToOnAndIsKeptUnderItsKey()
		{
			PlayerPrefs.DeleteKey("UseTiltControl");
			var mobile = new MobileGameInput();
			Assert.True(mobile.TapToFly);

			mobile.TapToFly = false;
			Assert.False(new MobileGameInput().TapToFly);
			Assert.Equal(0, PlayerPrefs.GetInt("UseTiltControl"));
		}

		[Fact]
		public void ArrowKeysMoveBetweenTheMenuButtonsAndReturnPressesTheSelectedOne()
		{
			Assert.Equal("PlayButton", UICamera.selectedObject.name);

			Run("key DownArrow");
			Assert.Equal("HighscoresButton", UICamera.selectedObject.name);
			Run("key DownArrow");
			Run("key UpArrow");
			Assert.Equal("HighscoresButton", UICamera.selectedObject.name);

			Run("key Return");
			Assert.Equal("Leaderboards", GameManager.Instance.CurrentScene);
		}

		[Fact]
		public void KeysOpenTheSettingsSlideoutClimbItsTogglesAndLeaveIt()
		{
			foreach (string key in new[] { "DownArrow", "DownArrow", "DownArrow", "DownArrow", "DownArrow" })
				Run("key " + key);
			Assert.Equal("SettingsButton", UICamera.selectedObject.name);
			Run("key UpArrow");
			Assert.Equal("SettingsButton", UICamera.selectedObject.name);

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
			Run("key Escape");
			Assert.False(Host.QuitRequested);

			binding.disableForKeyboard = false;
			Run("hold Escape");
			Assert.False(Host.QuitRequested);
			Run("release Escape");
			Assert.True(Host.QuitRequested);
		}

		[Fact]
		public void SelectedMenuButtonPulses()
		{
			Transform play = Commands.Find("PlayButton").transform;
			Run("wait 0.2");
			Assert.True(play.localScale.x > 1f);

			Run("key DownArrow");
			Assert.Equal(1f, play.localScale.x);
		}
	}
}
