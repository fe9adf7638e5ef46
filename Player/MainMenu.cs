using UnityEngine;

namespace Player
{
	/// <summary>
	/// The start screen of the scene "Main": StartScreenController with its buttons, the settings
	/// toggles in a slide-out, the share links in a sideways slide-out, the marketplace window and
	/// the demo panels, each button wired to the controller's handler as NGUI wires them, and the
	/// key navigation (arrow keys move between the buttons, Return presses the selected one,
	/// Escape quits, or closes the marketplace while it is open).
	/// </summary>
	public static class MainMenu
	{
		public static void Build()
		{
			GameObject root = Scenes.UiRoot("UI Root (Main)");
			GameObject panel = Scenes.Child(root, "StartScreen");
			var start = panel.AddComponent<StartScreenController>();

			Scenes.Label(panel, "Title", "Momonga", "MENU_TITLE");

			// The main column.
			GameObject play = MenuButton(panel, "PlayButton", "OnPlayButtonPressed", "MENU_PLAY", 200f);
			start.LeaderboardsButton = MenuButton(panel, "HighscoresButton", "OnHighscoresButtonClicked", "MENU_HIGHSCORES", 100f);
			start.AchievementsBtn = MenuButton(panel, "AchievementsButton", "OnAchievementsButtonClicked", "MENU_ACHIEVEMENTS", 0f);
			var achievementsImage = start.AchievementsBtn.AddComponent<UIImageButton>();
			achievementsImage.target = Scenes.Child<UISprite>(start.AchievementsBtn, "Icon");
			achievementsImage.normalSprite = achievementsImage.hoverSprite = achievementsImage.pressedSprite = "start_achievements_button_state_1";
			GameObject credits = MenuButton(panel, "CreditsButton", "OnCreditsButtonClicked", "MENU_CREDITS", -100f);
			start.QuitBtn = MenuButton(panel, "QuitButton", "OnQuitButtonPressed", "MENU_QUIT", -200f);
			start.QuitButtonBinding = Binding(start.QuitBtn, InputType.QuitDown, InputType.QuitUp);

			// The settings slide-out: its toggles stack upward from the settings button.
			UISlideoutToggle settings = SlideoutButton<UISlideoutToggle>(panel, "SettingsButton", new Vector3(-300f, -320f, 0f), "settings");
			start.MusicToggle = Toggle<UIToggle>(panel, "MusicToggle", "OnMusicToggleClicked", "MENU_MUSIC");
			start.SoundToggle = Toggle<UIToggle>(panel, "SoundToggle", "OnSoundToggleClicked", "MENU_SOUND");
			var dialog = Toggle<UIToggleWithMessage>(panel, "DialogToggle", "OnDialogToggleClicked", "MENU_DIALOG", "dialog_automatic", "dialog_tap", "dialog_skip");
			dialog.Messages = new[] { "DIALOG_AUTOMATIC", "DIALOG_TAP", "DIALOG_SKIP" };
			dialog.popUp = PopUp(panel);
			start.DialogToggle = dialog;
			start.TiltControlToggle = Toggle<UIToggle>(panel, "TiltToggle", "OnTiltToggleClicked", "MENU_TILT");
			start.ScreenToggle = Toggle<UIToggle>(panel, "ScreenToggle", "OnScreenToggleClicked", "MENU_SCREEN");
			settings.slideoutObjects = new[] { start.MusicToggle.gameObject, start.SoundToggle.gameObject, dialog.gameObject, start.TiltControlToggle.gameObject, start.ScreenToggle.gameObject };
			settings.distanceBetweenObjects = 20f;

			// The share slide-out: its link buttons open sideways from the share button.
			UISlideoutToggleSide share = SlideoutButton<UISlideoutToggleSide>(panel, "ShareButton", new Vector3(-150f, -320f, 0f), "share");
			share.slideoutObjects = new[]
			{
				LinkButton(share.gameObject, "FacebookButton", panel, "OnFacebookButtonClicked", "MENU_FACEBOOK"),
				LinkButton(share.gameObject, "TwitterButton", panel, "OnTwitterButtonClicked", "MENU_TWITTER"),
				LinkButton(share.gameObject, "NewsletterButton", panel, "OnNewsletterButtonClicked", "MENU_NEWSLETTER"),
				LinkButton(share.gameObject, "DevblogButton", panel, "OnDevblogButtonClicked", "MENU_DEVBLOG"),
			};
			share.hiddenDemoSlideoutObjects = new GameObject[0];

			GameObject marketplace = LinkButton(panel, "MarketplaceButton", panel, "OnPaladinMarketplaceClicked", "MENU_MORE_GAMES");
			GameObject support = LinkButton(panel, "SupportButton", panel, "OnSupportButtonClicked", "MENU_SUPPORT");
			GameObject connect = LinkButton(panel, "FacebookConnectButton", panel, "OnConnectFacebookButtonClicked", "MENU_CONNECT_FACEBOOK");

			// The marketplace window slides in over the menu.
			GameObject market = Scenes.Child(panel, "MarketWindow");
			start.AnimatedMarketWindow = market.AddComponent<Animation>();
			var slide = new AnimationClip();
			slide.name = "MarketWindowSlide";
			slide.length = 0.5f;
			start.AnimatedMarketWindow.AddClip(slide, slide.name);
			start.AnimatedMarketWindow.clip = slide;
			start.MarketWindowCollider = market.AddComponent<BoxCollider>();
			GameObject jimmy = LinkButton(market, "JimmyButton", panel, "OnJimmyButtonClicked", "MENU_OTHER_GAME");
			GameObject moreGames = LinkButton(market, "MoregamesButton", panel, "OnMoregamesButtonClicked", "MENU_MORE_GAMES");
			GameObject close = LinkButton(market, "CloseButton", panel, "OnClosePaladinMarketplaceClicked", "MENU_CLOSE");
			start.MarketPlaceCloseButtonBinding = Binding(close, InputType.BackButtonDown, InputType.BackButtonUp);
			start.MarketPlaceCloseButtonBinding.enabled = false;

			start.TopButton = ImageButton(panel, "TopButton", panel, "OnTopButtonClicked", "start_website_button");
			start.RightButton = ImageButton(panel, "RightButton", panel, "OnRightButtonClicked", "start_googleplus_button");

			// The demo panels wait off screen (z 1000), where their back buttons put them.
			start.DemoAchievementsPanel = Scenes.Child(panel, "DemoAchievementsPanel");
			start.DemoAchievementsPanel.transform.localPosition = new Vector3(0f, 0f, 1000f);
			start.DemoAchievementsBackButton = LinkButton(start.DemoAchievementsPanel, "DemoAchievementsBackButton", panel, "OnDemoAchievementsBackClicked", "MENU_BACK");
			start.DemoLeaderboardsPanel = Scenes.Child(panel, "DemoLeaderboardsPanel");
			start.DemoLeaderboardsPanel.transform.localPosition = new Vector3(0f, 0f, 1000f);
			start.DemoLeaderboardsBackButton = LinkButton(start.DemoLeaderboardsPanel, "DemoLeaderboardsBackButton", panel, "OnDemoLeaderboardsBackClicked", "MENU_BACK");

			start.DevCheats = Scenes.Child(panel, "DevCheats");
			start.DevCheatsBtn = Scenes.Button(panel, "DevCheatsButton", panel, "ToggleDevCheats", null);
			start.inactiveStartObjects = new GameObject[0];

			// Key navigation. Play starts selected; the column leads down to the row of small
			// buttons; the settings button and its toggles use the slide-out aware keys, so up
			// climbs the toggles only while they are out and left/right close them.
			var settingsKeys = settings.gameObject.AddComponent<UIButtonKeysPaladinToggle>();
			settingsKeys.toggle = settings;
			Keys(play).startsSelected = true;
			Column(play, start.LeaderboardsButton, start.AchievementsBtn, credits, start.QuitBtn, settings.gameObject);
			Row(settings.gameObject, share.gameObject, marketplace, support, connect);
			foreach (GameObject button in new[] { share.gameObject, marketplace, support, connect })
				Keys(button).selectOnUp = Keys(start.QuitBtn);
			Row(share.slideoutObjects);
			Keys(share.gameObject).selectOnRight = Keys(share.slideoutObjects[0]);
			Keys(share.slideoutObjects[0]).selectOnLeft = Keys(share.gameObject);
			Column(jimmy, moreGames, close);
			Keys(marketplace).selectOnClick = Keys(jimmy);
			Keys(close).selectOnClick = Keys(marketplace);
			GameObject below = settings.gameObject;
			foreach (GameObject item in settings.slideoutObjects)
			{
				var keys = item.AddComponent<UIButtonKeysPaladinToggle>();
				keys.toggle = settings;
				keys.selectOnLeft = Keys(start.QuitBtn);
				keys.selectOnRight = Keys(share.gameObject);
				Keys(below).selectOnUp = keys;
				keys.selectOnDown = Keys(below);
				below = item;
			}
			settingsKeys.selectOnClick = settingsKeys.selectOnUp;
		}

		/// <summary>
		/// A button of the main column: it pulses and flashes its highlight (PaladinButton) while it
		/// holds the selection.
		/// </summary>
		private static GameObject MenuButton(GameObject panel, string name, string function, string textId, float y)
		{
			GameObject button = LinkButton(panel, name, panel, function, textId);
			button.transform.localPosition = new Vector3(0f, y, 0f);
			var pulse = button.AddComponent<TweenScale>();
			pulse.to = new Vector3(1.1f, 1.1f, 1f);
			pulse.duration = 0.5f;
			pulse.style = UITweener.Style.PingPong;
			pulse.enabled = false;
			button.AddComponent<PaladinButton>().tween = pulse;
			// The highlight the button flashes when it gains the selection.
			GameObject highlight = Scenes.Child(button, "Highlight");
			highlight.AddComponent<UISprite>();
			highlight.AddComponent<NGUIColorChanger>();
			var flash = highlight.AddComponent<Animation>();
			flash.AddClip(new AnimationClip { name = "ButtonFlash", length = 0.4f }, "ButtonFlash");
			flash.clip = flash.GetClip("ButtonFlash");
			return button;
		}

		/// <summary>
		/// A captioned button over a background sprite.
		/// </summary>
		private static GameObject LinkButton(GameObject parent, string name, GameObject target, string function, string textId)
		{
			GameObject button = Scenes.Button(parent, name, target, function, textId);
			Scenes.Child<UISprite>(button, "Background").transform.localScale = new Vector3(160f, 60f, 1f);
			return button;
		}

		private static UIImageButton ImageButton(GameObject parent, string name, GameObject target, string function, string sprite)
		{
			GameObject button = Scenes.Button(parent, name, target, function, null);
			var image = button.AddComponent<UIImageButton>();
			image.target = Scenes.Child<UISprite>(button, "Image");
			image.normalSprite = image.hoverSprite = sprite;
			image.pressedSprite = sprite + "_pressed";
			return image;
		}

		/// <summary>
		/// A key binding pressing the button on an input of GameInput (InputType).
		/// </summary>
		public static UIButtonKeyBindingPaladin Binding(GameObject button, InputType down, InputType up)
		{
			var binding = button.AddComponent<UIButtonKeyBindingPaladin>();
			binding.keyDown = down;
			binding.keyUp = up;
			return binding;
		}

		/// <summary>
		/// The button that opens a slide-out (UISlideoutToggle or UISlideoutToggleSide): a
		/// collider, its background sprite named after its state, and the items' clips.
		/// </summary>
		private static T SlideoutButton<T>(GameObject panel, string name, Vector3 position, string sprite) where T : MonoBehaviour
		{
			GameObject button = Scenes.Child(panel, name);
			button.transform.localPosition = position;
			button.AddComponent<BoxCollider>();
			UISprite background = Scenes.Child<UISprite>(button, "Background");
			background.transform.localScale = new Vector3(100f, 100f, 1f);
			background.spriteName = sprite + "_closed";
			var outClip = new AnimationClip { name = "SlideoutItemOut", length = 0.3f };
			var inClip = new AnimationClip { name = "SlideoutItemIn", length = 0.3f };
			T slideout = button.AddComponent<T>();
			var vertical = slideout as UISlideoutToggle;
			var side = slideout as UISlideoutToggleSide;
			if (vertical != null)
			{
				vertical.Background = background; vertical.outAnimation = outClip; vertical.inAnimation = inClip;
				vertical.closedSpriteName = sprite + "_closed"; vertical.closedPressedSpriteName = sprite + "_closed_pressed";
				vertical.openSpriteName = sprite + "_open"; vertical.openPressedSpriteName = sprite + "_open_pressed";
			}
			else
			{
				side.Background = background; side.outAnimation = outClip; side.inAnimation = inClip;
				side.closedSpriteName = sprite + "_closed"; side.closedPressedSpriteName = sprite + "_closed_pressed";
				side.openSpriteName = sprite + "_open"; side.openPressedSpriteName = sprite + "_open_pressed";
			}
			return slideout;
		}

		/// <summary>
		/// A UIToggle with a sprite per state and a caption, calling function on the controller.
		/// Its message goes on press, so the value has changed by the time UIToggle shows the
		/// released sprite (UIToggle redraws on OnPress only).
		/// </summary>
		private static T Toggle<T>(GameObject panel, string name, string function, string textId, params string[] states) where T : UIToggle
		{
			GameObject button = Scenes.Button(panel, name, panel, function, textId);
			button.GetComponent<UIButtonMessage>().trigger = UIButtonMessage.Trigger.OnPress;
			var toggle = button.AddComponent<T>();
			toggle.Target = Scenes.Child<UISprite>(button, "State");
			toggle.Target.transform.localScale = new Vector3(80f, 80f, 1f);
			if (states.Length == 0)
				states = new[] { "toggle_off", "toggle_on" };
			toggle.ButtonSprites = new ButtonSprite[states.Length];
			for (int i = 0; i < states.Length; i++)
				toggle.ButtonSprites[i] = new ButtonSprite { UnpressedName = states[i], PressedName = states[i] + "_pressed" };
			return toggle;
		}

		/// <summary>
		/// The pop-up of a toggle with a message: a label over a background, faded in and out.
		/// </summary>
		private static UIPopUp PopUp(GameObject panel)
		{
			GameObject go = Scenes.Child(panel, "MessagePopUp");
			var popUp = go.AddComponent<UIPopUp>();
			popUp.alphaAnimation = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.2f, 1f), new Keyframe(1.8f, 1f), new Keyframe(2f, 0f));
			Scenes.Child<UISprite>(go, "Background");
			Scenes.Child<UILabel>(go, "Message");
			return popUp;
		}

		private static UIButtonKeysPaladin Keys(GameObject button)
		{
			var keys = button.GetComponent<UIButtonKeysPaladin>();
			return keys != null ? keys : button.AddComponent<UIButtonKeysPaladin>();
		}

		/// <summary>
		/// Up and down move between the buttons in this order.
		/// </summary>
		public static void Column(params GameObject[] buttons)
		{
			for (int i = 0; i + 1 < buttons.Length; i++)
			{
				Keys(buttons[i]).selectOnDown = Keys(buttons[i + 1]);
				Keys(buttons[i + 1]).selectOnUp = Keys(buttons[i]);
			}
		}

		/// <summary>
		/// Left and right move between the buttons in this order.
		/// </summary>
		public static void Row(params GameObject[] buttons)
		{
			for (int i = 0; i + 1 < buttons.Length; i++)
			{
				Keys(buttons[i]).selectOnRight = Keys(buttons[i + 1]);
				Keys(buttons[i + 1]).selectOnLeft = Keys(buttons[i]);
			}
		}
	}
}
