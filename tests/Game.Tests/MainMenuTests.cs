/*
 * Tests that boot the game on a prefs file, drive the main menu through text commands (click, key,
 * wait) and then check the loaded scene, the game's singletons, saved PlayerPrefs and logged
 * output. Boot returns the prefs path, so a test can quit and boot again on the same save to see
 * what was kept. State such as the singletons, Host.QuitRequested and SteamRankingManager.Category
 * lives in statics shared across tests, so every test boots or prepares the host before touching
 * it. The last two tests build lone toggles on inactive objects instead of using the menu.
 */
using System;
using System.IO;
using Arena.Services;
using FB;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The main menu ("Main") as the Player builds it: its buttons clicked as NGUI delivers clicks.
	/// </summary>
	public class MainMenuTests
	{
		/// <summary>
		/// Uses a new prefs file when none is given and returns the path, so a later Boot(prefs)
		/// restarts on the same save.
		/// </summary>
		private static string Boot(string prefs = null)
		{
			prefs = prefs ?? TestWorld.NewPrefsFile();
			Host.Boot(prefs);
			return prefs;
		}

		private static void Run(string command)
		{
			// Command output goes to TextWriter.Null, so only the asserts that follow can catch a
			// command that had no effect.
			new Commands(TextWriter.Null).Execute(command);
		}

		/// <summary>
		/// What the game logs while the commands run.
		/// </summary>
		private static string Log(params string[] commands)
		{
			// Keeps the real Console.Out so the finally block can restore it even if a command
			// throws; otherwise later tests would keep writing into this StringWriter.
			TextWriter console = Console.Out;
			var log = new StringWriter();
			Console.SetOut(log);
			try
			{
				foreach (string command in commands)
					Run(command);
			}
			finally
			{
				Console.SetOut(console);
			}
			// Everything written to Console while the commands ran, such as the
			// "Application.OpenURL: ..." lines the link tests search for.
			return log.ToString();
		}

		private static GameObject Inactive(string name)
		{
			// Deactivated before it is returned, so the toggle tests set their fields on
			// components that are not active in a scene.
			var go = new GameObject(name);
			go.SetActive(false);
			return go;
		}

		private static string Sprite(string toggle)
		{
			// The toggle's shown state is the sprite name of its child "State", for example
			// "toggle_on" or "dialog_skip".
			return Commands.Find(toggle).transform.Find("State").GetComponent<UISprite>().spriteName;
		}

		[Theory]
		[InlineData(false, "Mandrake")]
		[InlineData(true, "LevelSelect")]
		public void PlayStartsTheFirstLevelUntilItWasPlayedThenOpensLevelSelect(bool played, string scene)
		{
			Boot();
			Level first = GameManager.Instance.GetLevel(LevelName.Mandrake);
			// With played false, the expected scene becomes the level's own scene and the
			// InlineData value is ignored; with true it stays "LevelSelect". Either way the
			// current level must be the first one.
			if (played)
				ProgressionManager.Instance.SetBeenPlayed(first);
			else
				scene = first.Scene;

			Run("click PlayButton");

			Assert.Equal(scene, GameManager.Instance.CurrentScene);
			Assert.Same(first, GameManager.Instance.CurrentLevel);
		}

		[Theory]
		[InlineData("CreditsButton", "CreditsScreen")]
		[InlineData("AchievementsButton", "AchievementsScene")]
		[InlineData("HighscoresButton", "Leaderboards")]
		public void MenuButtonsLoadTheirScenes(string button, string scene)
		{
			Boot();
			// Set to 3 so the Leaderboards case can show that opening the leaderboards reset it to
			// 0.
			SteamRankingManager.Category = 3;

			Run("click " + button);
			// The wait lets the scene load finish before Application.loadedLevelName is read.
			Run("wait 2");

			Assert.Equal(scene, GameManager.Instance.CurrentScene);
			Assert.True(GameManager.Instance.m_bIsAMenu);
			Assert.Equal(scene, Application.loadedLevelName);
			if (scene == "Leaderboards")
				Assert.Equal(0, SteamRankingManager.Category);
		}

		[Theory]
		[InlineData("click BackButton")]
		[InlineData("key Return")]
		[InlineData("key Escape")]
		public void CreditsBackButtonReturnsToTheMainMenu(string command)
		{
			Boot();
			Run("click CreditsButton");
			Run("wait 2");

			// Clicking back, Return and Escape each have to leave the credits screen.
			Run(command);
			Run("wait 2");

			Assert.Equal("Main", Application.loadedLevelName);
			// Finding PlayButton shows the menu itself was rebuilt, not just that the scene name
			// changed.
			Assert.NotNull(Commands.Find("PlayButton"));
		}

		[Fact]
		public void TheMoreGamesButtonOpensTheStudiosGames()
		{
			Boot(TestWorld.NewPrefsFile());
			// MoregamesButton is inside the marketplace window, so the window is opened and
			// allowed to slide in first.
			Run("click MarketplaceButton");
			Run("wait 1");
			Assert.Contains("Application.OpenURL: https://itunes.apple.com/en/artist/example-studio/id365722946" + Environment.NewLine, Log("click MoregamesButton"));
		}

		[Theory]
		[InlineData("TwitterButton", "Twitter", "https://twitter.com/examplestudio")]
		public void LinkButtonsOpenTheirUrlOrTheOneTheRemoteConfigGives(string button, string key, string url)
		{
			string prefs = TestWorld.NewPrefsFile();
			Boot(prefs);
			// The share slide-out and the marketplace are opened before the link button is
			// clicked.
			Run("click ShareButton");
			Run("click MarketplaceButton");
			Run("wait 1");
			Assert.Contains("Application.OpenURL: " + url + Environment.NewLine, Log("click " + button));

			// Writes a config mapping the key to an address under config.example. Rebooting on the
			// same prefs should then make the button open that address instead of its built-in
			// one.
			File.WriteAllText(Arena.Config.ExternalConfig.FilePath, "{\"" + key + "\": \"http://config.example/" + key + "\"}");
			Boot(prefs);
			Run("click ShareButton");
			Run("click MarketplaceButton");
			Run("wait 1");
			Assert.Contains("Application.OpenURL: http://config.example/" + key + Environment.NewLine, Log("click " + button));
		}

		[Theory]
		[InlineData("OnExitButtonClicked")]
		[InlineData("OnExitGameButtonClicked")]
		public void ExitHandlersQuit(string handler)
		{
			Boot();

			// RequireReceiver makes Unity report an error if no component on the controller
			// handles the named message.
			StartScreenController.Instance.SendMessage(handler, SendMessageOptions.RequireReceiver);

			Assert.True(Host.QuitRequested);
		}

		[Fact]
		public void QuitButtonQuitsOnClickAndOnEscape()
		{
			Boot();
			Run("click QuitButton");
			Assert.True(Host.QuitRequested);

			// Boots again on a new save before the Escape case.
			Boot();
			Run("key Escape");
			Assert.True(Host.QuitRequested);
		}

		[Fact]
		public void SettingsAreSavedAndShownAgainAfterARestart()
		{
			string prefs = Boot();
			Run("click SettingsButton");
			Run("wait 1");
			Run("click MusicToggle");
			Run("click SoundToggle");
			Run("click DialogToggle");
			// Two clicks move the three-state dialog toggle two steps, which the asserts expect to
			// be Skip, showing the "Dialogue: skipped" pop-up.
			Run("click DialogToggle");
			Assert.True(MusicPlayer.Instance.Mute);
			Assert.True(AudioManager.Instance.Mute);
			Assert.Equal(GameManager.PlayDialogType.Skip, GameManager.Instance.playDialogType);
			Assert.Equal("toggle_on", Sprite("MusicToggle"));
			Assert.Equal("dialog_skip", Sprite("DialogToggle"));
			Assert.Equal("Dialogue: skipped", Commands.Find("MessagePopUp").GetComponentInChildren<UILabel>().text);
			Application.Quit();
			// One frame is stepped so the quit is handled before the game boots again on the same
			// prefs file.
			Host.Step();

			Boot(prefs);
			Assert.True(MusicPlayer.Instance.Mute);
			Assert.True(AudioManager.Instance.Mute);
			Assert.Equal(GameManager.PlayDialogType.Skip, GameManager.Instance.playDialogType);
			Run("click SettingsButton");
			Run("wait 1");
			Assert.Equal("toggle_on", Sprite("MusicToggle"));
			Assert.Equal("toggle_on", Sprite("SoundToggle"));
			Assert.Equal("dialog_skip", Sprite("DialogToggle"));
		}

		[Fact]
		public void TiltToggleSetsTheTiltSettingAndSavesIt()
		{
			Boot();
			Run("click SettingsButton");
			Run("wait 1");

			Run("click TiltToggle");
			Assert.True(GameInput.Instance.TapToFly);
			Assert.Equal(1, PlayerPrefs.GetInt("UseTiltControl", 0));

			Run("click TiltToggle");
			Assert.False(GameInput.Instance.TapToFly);
			// GetInt defaults to 0, so this passes whether the key was written back as 0 or
			// removed.
			Assert.Equal(0, PlayerPrefs.GetInt("UseTiltControl", 0));
		}

		[Fact]
		public void SlideoutsOpenAndCloseWithTheirAnimation()
		{
			Boot();
			GameObject music = Commands.Find("MusicToggle");
			GameObject twitter = Commands.Find("TwitterButton");
			Assert.False(music.activeInHierarchy);

			Run("click SettingsButton");
			Assert.True(music.activeInHierarchy);
			Assert.True(music.animation.IsPlaying("SlideoutItemOut"));
			// Items cannot be clicked while they slide out; their collider is enabled only once
			// the second has passed.
			Assert.False(music.collider.enabled);
			Run("wait 1");
			Assert.True(music.collider.enabled);
			Assert.Equal("settings_open", Commands.Find("SettingsButton").GetComponentInChildren<UISprite>().spriteName);
			// Opened items sit above the settings button.
			Assert.True(music.transform.localPosition.y > Commands.Find("SettingsButton").transform.localPosition.y);

			// Opening the share slide-out closes the settings one.
			Run("click ShareButton");
			Run("wait 1");
			Assert.True(twitter.activeInHierarchy);
			Assert.False(music.activeInHierarchy);
			Assert.Equal("settings_closed", Commands.Find("SettingsButton").GetComponentInChildren<UISprite>().spriteName);

			Run("click ShareButton");
			Run("wait 1");
			Assert.False(twitter.activeInHierarchy);

			// Pressed open, shut and open again while it opens, each group ends open with its
			// items shown; so does the settings group reopened while it closes.
			foreach (string press in new[] { "click ShareButton", "wait 0.05", "click ShareButton", "wait 0.05", "click ShareButton", "wait 2" })
				Run(press);
			// Open, shut and open again with 0.05 s gaps, followed by a long wait, leaves the
			// share group open.
			Assert.True(twitter.activeInHierarchy);
			foreach (string press in new[] { "click SettingsButton", "wait 0.05", "click SettingsButton", "wait 0.05", "click SettingsButton", "wait 2" })
				Run(press);
			Assert.True(music.activeInHierarchy);
			// Shutting and then reopening while it shuts also leaves the settings group open.
			foreach (string press in new[] { "click SettingsButton", "wait 0.05", "click SettingsButton", "wait 2" })
				Run(press);
			Assert.True(music.activeInHierarchy);
		}

		[Fact]
		public void FacebookConnectButtonLogsInAndTheLoginIsRetriedOnTheNextStart()
		{
			string prefs = Boot();
			var facebook = PaladinArena.Instance.Services.GetService(Service.Facebook);

			Run("click FacebookConnectButton");
			Run("wait 0.1");
			Assert.True(facebook.isAuthenticated());
			Assert.Equal(1, PlayerPrefs.GetInt("DidLoginToFacebook", 0));
			Application.Quit();
			Host.Step();

			// Logged out before the reboot, so the authenticated service after Boot can only come
			// from the login retried because DidLoginToFacebook is 1.
			FacebookSignIn.LogOut();
			Boot(prefs);
			Assert.True(PaladinArena.Instance.Services.GetService(Service.Facebook).isAuthenticated());
			Assert.Equal(1, PlayerPrefs.GetInt("DidLoginToFacebook", 0));
		}

		[Fact]
		public void FailedFacebookLoginClearsTheFlag()
		{
			Boot();
			PlayerPrefs.SetInt("DidLoginToFacebook", 1);

			// With FB_OFFLINE set to "1" the login fails, and the flag must then be deleted, not
			// just set to 0.
			LeaderboardsTests.WithSetting("FB_OFFLINE", "1", () => { Run("click FacebookConnectButton"); Run("wait 0.1"); });

			Assert.False(PlayerPrefs.HasKey("DidLoginToFacebook"));
		}

		[Fact]
		public void MarketplaceSlidesInAndOutMovingTheEscapeBinding()
		{
			Boot();
			var start = StartScreenController.Instance;

			Run("click MarketplaceButton");
			Assert.True(start.AnimatedMarketWindow.isPlaying);
			Assert.False(start.QuitButtonBinding.enabled);
			Assert.True(start.MarketPlaceCloseButtonBinding.enabled);
			// While the window slides in, Escape moves from the quit binding to the close binding
			// and the selection moves into the window.
			Assert.Equal("JimmyButton", UICamera.selectedObject.name);
			Run("wait 1");
			Assert.Equal(-20f, start.MarketWindowCollider.transform.localPosition.z);

			// Escape now closes the window instead of quitting.
			Run("key Escape");
			Run("wait 1");
			// Escape closed the window instead of quitting, and the selection went back to the
			// button that opened it.
			Assert.False(Host.QuitRequested);
			Assert.False(start.MarketWindowCollider.enabled);
			Assert.True(start.QuitButtonBinding.enabled);
			Assert.False(start.MarketPlaceCloseButtonBinding.enabled);
			Assert.Equal("MarketplaceButton", UICamera.selectedObject.name);
		}

		[Theory]
		[InlineData("DemoAchievementsBackButton", "DemoAchievementsPanel", "AchievementsButton")]
		[InlineData("DemoLeaderboardsBackButton", "DemoLeaderboardsPanel", "HighscoresButton")]
		public void DemoBackButtonsHideTheirPanelAndReselectTheOpeningButton(string button, string panel, string opener)
		{
			Boot();
			// Moves the panel to the origin so the back button's move to z 1000 can be seen.
			Commands.Find(panel).transform.localPosition = Vector3.zero;

			Run("click " + button);

			Assert.Equal(1000f, Commands.Find(panel).transform.localPosition.z);
			Assert.Equal(opener, UICamera.selectedObject.name);
			// Return presses the selected object, so the loaded scene shows the opener really was
			// reselected.
			Run("key Return");
			Assert.Equal(opener == "AchievementsButton" ? "AchievementsScene" : "Leaderboards", GameManager.Instance.CurrentScene);
		}

		[Fact]
		public void NAndVSwapTheAchievementsIcon()
		{
			Boot();
			UISprite icon = Commands.Find("AchievementsButton").transform.Find("Icon").GetComponent<UISprite>();

			// N and V switch the icon between its two sprite names.
			Run("key N");
			Assert.Equal("start_gamecenter_button_state_1", icon.spriteName);
			Run("key V");
			Assert.Equal("start_achievements_button_state_1", icon.spriteName);
		}

		[Theory]
		[InlineData(3, new[] { 1, 2, 0, 1 })]
		public void ToggleCyclesThroughItsStates(int states, int[] values)
		{
			// Prepare is used instead of Boot because no menu is needed, only a host on a prefs
			// file.
			Host.Prepare(TestWorld.NewPrefsFile());
			var toggle = Inactive("Toggle").AddComponent<UIToggle>();
			// Only the length matters here. With 3 sprites, ToggleIntClick goes 1, 2, 0, 1,
			// wrapping at the count, and toggleBool is true for any value other than 0.
			toggle.ButtonSprites = new ButtonSprite[states];

			foreach (int value in values)
			{
				Assert.Equal(value, toggle.ToggleIntClick());
				Assert.Equal(value > 0, toggle.toggleBool);
			}
			toggle.toggleValue = 0;
			// From value 0, ToggleBoolClick turns the toggle on and returns true.
			Assert.True(toggle.ToggleBoolClick());
		}

		[Theory]
		[InlineData(3, 2, new[] { "DIALOG_TAP", "DIALOG_TAP", "DIALOG_AUTOMATIC" })]
		public void ToggleWithMessageShowsTheMessageOfItsState(int states, int messages, string[] shown)
		{
			Host.Prepare(TestWorld.NewPrefsFile());
			LocalizationEngine.Load();
			var toggle = Inactive("Toggle").AddComponent<UIToggleWithMessage>();
			toggle.ButtonSprites = new ButtonSprite[states];
			toggle.Messages = new[] { "DIALOG_AUTOMATIC", "DIALOG_TAP", "DIALOG_SKIP" };
			// Keeps two messages (AUTOMATIC, TAP) for three states. Value 1 shows TAP, value 2 has
			// no message of its own and still shows TAP, the last one, and value 0 shows
			// AUTOMATIC.
			Array.Resize(ref toggle.Messages, messages);
			toggle.popUp = Inactive("PopUp").AddComponent<UIPopUp>();

			foreach (string id in shown)
			{
				toggle.ToggleIntClick();
				// The pop-up holds the localized text of the id, not the id itself.
				Assert.Equal(LocalizationEngine.GetString("Momonga", id), toggle.popUp.message);
			}
		}
	}
}
