using UnityEngine;

namespace Player
{
	/// <summary>
	/// The menu scenes besides "Main" that the start screen loads: "CreditsScreen".
	/// </summary>
	public static partial class Scenes
	{
		static partial void RegisterMenus()
		{
			EngineLoop.RegisterScene("CreditsScreen", BuildCredits);
		}

		/// <summary>
		/// The credits: the lines of the credits table and a back button, pressed by a click,
		/// Return, Escape or the pad's back button, that takes the player back to the main menu
		/// (the panel's OnBackClicked loads "Main" while the panel is shown).
		/// </summary>
		private static void BuildCredits()
		{
			MenuMusic();
			GameObject root = UiRoot("UI Root (Credits)");
			GameObject panel = Child(root, "CreditsPanel");
			panel.AddComponent<DemoBuyScenePanelController>();
			Label(panel, "Title", "Momonga", "CREDITS_TITLE");
			string[] lines = { "CREDITS_DEVELOPED_BY", "CREDITS_PROGRAMMING", "CREDITS_ART", "CREDITS_MUSIC", "CREDITS_THANKS" };
			for (int i = 0; i < lines.Length; i++)
				Label(panel, "Line" + (i + 1), "Momonga", lines[i]).transform.localPosition = new Vector3(0f, 150f - 60f * i, 0f);
			GameObject back = Button(panel, "BackButton", panel, "OnBackClicked", "MENU_BACK");
			back.transform.localPosition = new Vector3(0f, -250f, 0f);
			back.AddComponent<UIButtonKeysPaladin>().startsSelected = true;
			var binding = back.AddComponent<UIButtonKeyBindingPaladin>();
			binding.keyDown = InputType.BackButtonDown;
			binding.keyUp = InputType.BackButtonUp;
			// The back key's prompt shows the key of the device last used; the selection stays on
			// the back button.
			var prompts = panel.AddComponent<buttonSpriteChanger>();
			prompts.m_ButtonBackSpriteKeyboard = Child<UISprite>(back, "KeyboardPrompt").gameObject;
			prompts.m_ButtonBackSpriteKeyboard.GetComponent<UISprite>().spriteName = "prompt_key_escape";
			prompts.m_ButtonBackSpriteGamepad = Child<UISprite>(back, "GamepadPrompt").gameObject;
			prompts.m_ButtonBackSpriteGamepad.GetComponent<UISprite>().spriteName = "prompt_pad_b";
			var focus = panel.AddComponent<ButtonFocusHack>();
			focus.m_DefaultButton = back;
			focus.m_AllButtons = new[] { back };
			new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";
		}
	}
}
