using UnityEngine;

namespace Player
{
	/// <summary>
	/// The start screen of the scene "Main": StartScreenController with its buttons, toggles and
	/// demo panels, each button wired to the controller's handler.
	/// </summary>
	public static class MainMenu
	{
		public static void Build()
		{
			GameObject root = Scenes.UiRoot("UI Root (Main)");
			GameObject panel = Scenes.Child(root, "StartScreen");
			var start = panel.AddComponent<StartScreenController>();

			Scenes.Label(panel, "Title", "Momonga", "MENU_TITLE");
			Scenes.Button(panel, "PlayButton", panel, "OnPlayButtonPressed", "MENU_PLAY");
			start.LeaderboardsButton = Scenes.Button(panel, "HighscoresButton", panel, "OnHighscoresButtonClicked", "MENU_HIGHSCORES");
			start.AchievementsBtn = Scenes.Button(panel, "AchievementsButton", panel, "OnAchievementsButtonClicked", "MENU_ACHIEVEMENTS");
			start.AchievementsBtn.AddComponent<UIImageButton>().target = Scenes.Child<UISprite>(start.AchievementsBtn, "Icon");
			Scenes.Button(panel, "CreditsButton", panel, "OnCreditsButtonClicked", "MENU_CREDITS");
			start.QuitBtn = Scenes.Button(panel, "QuitButton", panel, "OnQuitButtonPressed", "MENU_QUIT");
			start.QuitButtonBinding = start.QuitBtn.AddComponent<UIButtonKeyBindingPaladin>();

			start.MusicToggle = Toggle(panel, "MusicToggle", "OnMusicToggleClicked", "MENU_MUSIC");
			start.SoundToggle = Toggle(panel, "SoundToggle", "OnSoundToggleClicked", "MENU_SOUND");
			start.DialogToggle = Toggle(panel, "DialogToggle", "OnDialogToggleClicked", "MENU_DIALOG", "dialog_automatic", "dialog_tap", "dialog_skip");
			start.TiltControlToggle = Toggle(panel, "TiltToggle", "OnTiltToggleClicked", "MENU_TILT");
			start.ScreenToggle = Toggle(panel, "ScreenToggle", "OnScreenToggleClicked", "MENU_SCREEN");

			start.DemoAchievementsPanel = Scenes.Child(panel, "DemoAchievementsPanel");
			start.DemoAchievementsBackButton = Scenes.Button(start.DemoAchievementsPanel, "BackButton", panel, "OnDemoAchievementsBackClicked", "MENU_BACK");
			start.DemoLeaderboardsPanel = Scenes.Child(panel, "DemoLeaderboardsPanel");
			start.DemoLeaderboardsBackButton = Scenes.Button(start.DemoLeaderboardsPanel, "BackButton", panel, "OnDemoLeaderboardsBackClicked", "MENU_BACK");

			GameObject market = Scenes.Child(panel, "MarketWindow");
			start.AnimatedMarketWindow = market.AddComponent<Animation>();
			var slide = new AnimationClip();
			slide.name = "MarketWindowSlide";
			slide.length = 0.5f;
			start.AnimatedMarketWindow.AddClip(slide, slide.name);
			start.AnimatedMarketWindow.clip = slide;
			start.MarketWindowCollider = market.AddComponent<BoxCollider>();
			start.MarketPlaceCloseButtonBinding = Scenes.Button(market, "CloseButton", panel, "OnClosePaladinMarketplaceClicked", "MENU_CLOSE").AddComponent<UIButtonKeyBindingPaladin>();
			start.MarketPlaceCloseButtonBinding.enabled = false;
			Scenes.Button(panel, "MarketplaceButton", panel, "OnPaladinMarketplaceClicked", "MENU_MORE_GAMES");

			start.TopButton = Scenes.Button(panel, "TopButton", panel, "OnTopButtonClicked", null).AddComponent<UIImageButton>();
			start.RightButton = Scenes.Button(panel, "RightButton", panel, "OnRightButtonClicked", null).AddComponent<UIImageButton>();
			Scenes.Button(panel, "FacebookButton", panel, "OnFacebookButtonClicked", "MENU_FACEBOOK");
			Scenes.Button(panel, "TwitterButton", panel, "OnTwitterButtonClicked", "MENU_TWITTER");
			Scenes.Button(panel, "SupportButton", panel, "OnSupportButtonClicked", "MENU_SUPPORT");

			start.DevCheats = Scenes.Child(panel, "DevCheats");
			start.DevCheatsBtn = Scenes.Child(panel, "DevCheatsButton");
			start.inactiveStartObjects = new GameObject[0];
		}

		/// <summary>
		/// A UIToggle with a sprite per state and a caption, calling function on the controller.
		/// </summary>
		private static UIToggle Toggle(GameObject panel, string name, string function, string textId, params string[] states)
		{
			GameObject button = Scenes.Button(panel, name, panel, function, textId);
			var toggle = button.AddComponent<UIToggle>();
			toggle.Target = Scenes.Child<UISprite>(button, "State");
			if (states.Length == 0)
				states = new[] { "toggle_off", "toggle_on" };
			toggle.ButtonSprites = new ButtonSprite[states.Length];
			for (int i = 0; i < states.Length; i++)
				toggle.ButtonSprites[i] = new ButtonSprite { UnpressedName = states[i], PressedName = states[i] + "_pressed" };
			return toggle;
		}
	}
}
