using UnityEngine;

namespace Player
{
	/// <summary>
	/// The scenes of the level flow: "LevelSelect", the holder scenes GameManager loads a level on
	/// ("NextChallengeGUI" with the next-challenge screen, "LoadScene" without), the loading-screen
	/// prefab, and one scene per Level of Chapter 1, named after its Scene and built by LevelScene.
	/// </summary>
	public static partial class Scenes
	{
		static partial void RegisterLevels()
		{
			// The GameMngr prefab's GameManager shows this while a scene loads.
			Prefabs.GameMngr.GetComponent<GameManager>().LoadingScreen = BuildLoadingScreen();

			EngineLoop.RegisterScene("LevelSelect", LevelSelect.Build);
			EngineLoop.RegisterScene("NextChallengeGUI", BuildNextChallengeGui);
			EngineLoop.RegisterScene("LoadScene", BuildLoadSceneHolder);

			var chapter = (Chapter)Resources.Load("Chapters/Chapter 1", typeof(Chapter));
			foreach (Level level in chapter.Levels)
			{
				LevelName id = level.UniqueID;
				EngineLoop.RegisterScene(level.Scene, () => LevelScene.Build(GameManager.Instance != null ? GameManager.Instance.GetLevel(id) : level));
			}

			// IngameGUIControllerNgui instantiates the level's victory panel at start. The victory
			// screens' own prefabs replace these empty ones where they are registered.
			foreach (string path in new[] { "GUI/VictoryPanel", "GUI/VictoryPanelMagneto", "GUI/VictoryPanelRiddler", "GUI/VictoryPanelLoki" })
			{
				if (Resources.Load(path) == null)
				{
					string name = path.Substring(4);
					EngineLoop.RegisterPrefab(path, EngineLoop.BuildAsset(() => new GameObject(name)));
				}
			}
		}

		/// <summary>
		/// The loading screen: its own UI root (GameManager keeps the root named
		/// "LoadingScreen(Clone)" while it tears the others down) and the fade-out animation it plays
		/// before the next-challenge screen.
		/// </summary>
		private static GameObject BuildLoadingScreen()
		{
			return EngineLoop.BuildAsset(() =>
			{
				GameObject root = UiRoot("LoadingScreen");
				Label(root, "Loading", "Momonga", "MENU_LOADING");
				var fade = Child<Animation>(root, "Fade");
				LevelScene.AddClip(fade, "LoadingScreenFadeOut", 0.5f);
				return root;
			});
		}

		/// <summary>
		/// The screen before a story level: the level's name, its next challenge and the start
		/// button that lets the level begin.
		/// </summary>
		private static void BuildNextChallengeGui()
		{
			GameObject root = UiRoot("UI Root (NextChallenge)");
			GameObject panel = Child(root, "NextChallenge");
			var controller = panel.AddComponent<NextChallengeController>();
			controller.LevelNameLabel = Child<UILabel>(panel, "LevelName");
			controller.ChallengeTitle = Child<UILabel>(panel, "ChallengeTitle");
			controller.ChallengeText = Child<UILabel>(panel, "ChallengeText");
			controller.ChallengeIcon = Child<UISprite>(panel, "ChallengeIcon");
			controller.GenericAtlas = Child<UIAtlas>(panel, "GenericAtlas");
			controller.GenericAtlas.spriteList.Add(new UIAtlas.Sprite { name = "challenges_complete" });
			controller.StartButton = Button(panel, "StartButton", panel, "OnStartButtonPressed", "MENU_START");
		}

		/// <summary>
		/// The empty scene a level or menu is added to when there is no next-challenge screen.
		/// </summary>
		private static void BuildLoadSceneHolder()
		{
			new GameObject("LoadScene");
		}
	}
}
