using UnityEngine;

namespace Player
{
	/// <summary>
	/// What each level scene holds for points and the level's end: a few collectable stars on the
	/// table, the level UI's screen fade (CameraFadeController, which completing a level takes
	/// down) and, in a score level, the goal that completes it (an EndGame of type
	/// LevelCompleted). The victory panels that IngameGUIControllerNgui loads from Resources at
	/// the start of a level are registered here too (see VictoryPanels).
	/// </summary>
	public partial class LevelScene
	{
		/// <summary>The table's collectable stars, "TableStar1".."TableStar3", a row across the table's middle.</summary>
		public Star[] Stars;

		/// <summary>
		/// The goal at the table's north end (z 360) of a score level: the ball reaching it
		/// completes the level.
		/// </summary>
		public EndGame LevelEnd;

		/// <summary>
		/// The screen fade of the level UI; GameManager.CompletedLevel takes it down when the
		/// victory screen comes up.
		/// </summary>
		public CameraFadeController CameraFade;

		static partial void AddPoints(LevelScene scene)
		{
			VictoryPanels.RegisterPrefabs();

			GameObject stars = Scenes.Child(scene.Table, "Stars");
			scene.Stars = new Star[3];
			for (int i = 0; i < scene.Stars.Length; i++)
			{
				GameObject go = Scenes.Child(stars, "TableStar" + (i + 1));
				go.transform.position = new Vector3(-20f + 20f * i, 5f, 40f);
				var collider = go.AddComponent<SphereCollider>();
				collider.radius = 3f;
				collider.isTrigger = true;
				Star star = go.AddComponent<Star>();
				star.Sound = new[] { Clip("star_1"), Clip("star_2"), Clip("star_3") };
				scene.Stars[i] = star;
			}

			scene.CameraFade = Scenes.Child<CameraFadeController>(scene.UiRoot, "CameraFade");
			scene.CameraFade.UIText = Scenes.Child<UITexture>(scene.CameraFade.gameObject, "FadeTexture");
			scene.CameraFade.UIText.material = (Material)Resources.Load("Materials/camera_fade", typeof(Material));
			scene.CameraFade.curve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

			// Only a score level reports a score when it is completed.
			if (scene.Level.GetType() != typeof(ScoreLevel))
				return;
			GameObject end = Scenes.Child(scene.Table, "LevelEnd");
			end.transform.position = new Vector3(0f, 5f, 360f);
			end.AddComponent<BoxCollider>().size = new Vector3(40f, 10f, 10f);
			scene.LevelEnd = end.AddComponent<EndGame>();
			scene.LevelEnd.Type = EndGameType.LevelCompleted;
		}
	}

	/// <summary>
	/// The Resources prefabs of the victory screens: "GUI/VictoryPanel" (VictoryPanelController),
	/// "GUI/VictoryPanelRiddler" (PandaVictoryPanelController), "GUI/VictoryPanelLoki"
	/// (LokiVictoryPanelController) and "GUI/VictoryPanelMagneto" (ArenaVictoryPanelController).
	/// Each panel root also holds a VictoryPanelButtonController for its restart, menu and
	/// highscores buttons; OK goes to the panel's own OnOKClick. Left and right move between OK,
	/// restart and highscores.
	/// </summary>
	public static class VictoryPanels
	{
		public const string VictoryPanelPath = "GUI/VictoryPanel";
		public const string VictoryPanelRiddlerPath = "GUI/VictoryPanelRiddler";
		public const string VictoryPanelLokiPath = "GUI/VictoryPanelLoki";
		public const string VictoryPanelMagnetoPath = "GUI/VictoryPanelMagneto";

		public const string OkSprite = "button_ok";
		public const string SkipSprite = "button_skip";

		/// <summary>
		/// Registers the victory prefabs once per start of the engine (a level scene's build calls
		/// it; it replaces the empty stand-ins the level flow registers).
		/// </summary>
		public static void RegisterPrefabs()
		{
			var current = Resources.Load(VictoryPanelPath) as GameObject;
			if (current != null && current.GetComponent<VictoryPanelController>() != null)
				return;
			EngineLoop.RegisterPrefab(VictoryPanelPath, EngineLoop.BuildAsset(BuildVictoryPanel));
			EngineLoop.RegisterPrefab(VictoryPanelRiddlerPath, EngineLoop.BuildAsset(BuildPandaVictoryPanel));
			EngineLoop.RegisterPrefab(VictoryPanelLokiPath, EngineLoop.BuildAsset(BuildLokiVictoryPanel));
			EngineLoop.RegisterPrefab(VictoryPanelMagnetoPath, EngineLoop.BuildAsset(BuildArenaVictoryPanel));
		}

		/// <summary>
		/// The victory screen of the story levels: the challenge part (shown when a challenge was
		/// completed in the level) and the score part, which counts up the points, time, hearts and
		/// challenge bonus and lights the stars.
		/// </summary>
		private static GameObject BuildVictoryPanel()
		{
			GameObject root = new GameObject("VictoryPanel");
			var panel = root.AddComponent<VictoryPanelController>();
			root.AddComponent<VictoryPanelButtonController>();
			panel.BlurryBackground = Scenes.Child<UITexture>(root, "BlurryBackground");
			panel.GenericAtlas = Scenes.Child<UIAtlas>(root, "GenericAtlas");
			panel.GenericAtlas.spriteList.Add(new UIAtlas.Sprite { name = "challenges_complete" });

			GameObject challenge = panel.ChallengeContainer = Scenes.Child(root, "ChallengeContainer");
			panel.TopMessage = Scenes.Child<UILabel>(challenge, "TopMessage");
			panel.ScoreboostBG = Sprite(challenge, "ScoreboostBG", "scoreboost_bg");
			panel.Scoreboost = Scenes.Child<UILabel>(challenge, "Scoreboost");
			panel.OldScoreboost = Scenes.Child<UILabel>(challenge, "OldScoreboost");
			panel.ChallengeTitle = Scenes.Child<UILabel>(challenge, "ChallengeTitle");
			panel.ChallengeText = Scenes.Child<UILabel>(challenge, "ChallengeText");
			panel.ChallengeIcon = Scenes.Child<UISprite>(challenge, "ChallengeIcon");
			panel.MedalIcon = Sprite(challenge, "MedalIcon", "medal");
			panel.BigNewIcon = Sprite(challenge, "BigNewIcon", "new_big");
			panel.BigNewTex = Scenes.Label(challenge, "BigNewText", "Challenges", "NEW CHALLENGE");
			panel.smallIcons = new UISprite[5];
			panel.CompleteIcons = new UISprite[5];
			panel.newIcons = new UISprite[5];
			panel.newTexts = new UILabel[5];
			for (int i = 0; i < 5; i++)
			{
				GameObject slot = Scenes.Child(challenge, "Slot" + (i + 1));
				panel.smallIcons[i] = Scenes.Child<UISprite>(slot, "Icon");
				panel.CompleteIcons[i] = Sprite(slot, "Complete", "challenge_done");
				panel.newIcons[i] = Sprite(slot, "New", "new_small");
				panel.newTexts[i] = Scenes.Label(slot, "NewText", "Challenges", "NEW CHALLENGE");
			}
			panel.ChallengeAnim = challenge.AddComponent<Animation>();
			foreach (string clip in new[] { "ChallengeComplete_MedalIn", "ChallengeComplete_ScaleFadeOut", "ChallengeComplete_ScaleFadeIn", "ChallengeComplete_Newin", "ChallengeComplete_HighlightScoreboost" })
				LevelScene.AddClip(panel.ChallengeAnim, clip, 0.3f);
			panel.showCompletedMedalCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
			panel.hideCompletedChallengeCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
			panel.showNewChallengeCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
			panel.showCompletedMedalDuration = 1f;
			panel.hideCompletedChallengeDuration = 0.5f;
			panel.showNewChallengeDuration = 1f;
			panel.ChallengeOKButton = Scenes.Button(challenge, "ChallengeOKButton", root, "OnOKClick", "MENU_OK");
			panel.mValidateChallengeButton = panel.ChallengeOKButton;

			GameObject victory = panel.VictoryContainer = Scenes.Child(root, "VictoryContainer");
			panel.VictoryLabel = Scenes.Label(victory, "VictoryLabel", "Momonga", "VICTORY_TITLE");
			panel.StarMultiplier = Sprite(victory, "StarMultiplier", "bonus_stars");
			panel.TimeMultiplier = Sprite(victory, "TimeMultiplier", "bonus_time");
			panel.HeartsMultiplier = Scenes.Child<UISlider>(victory, "HeartsMultiplier");
			Sprite(panel.HeartsMultiplier.gameObject, "Icon", "bonus_hearts");
			panel.ChallengeMultiplier = Scenes.Child<UISlider>(victory, "ChallengeMultiplier");
			Sprite(panel.ChallengeMultiplier.gameObject, "Icon", "bonus_challenges");
			panel.ScoreMultiplierLabel = Scenes.Child<UILabel>(victory, "ScoreMultiplier");
			panel.BonusScoreBackground = Sprite(victory, "BonusScoreBackground", "bonus_bg");
			panel.TotalBonusScoreLabel = Scenes.Child<UILabel>(victory, "BonusScore");
			panel.TotalScoreBackground = Sprite(victory, "TotalScoreBackground", "total_bg");
			panel.TotalScoreLabel = Scenes.Child<UILabel>(victory, "TotalScore");
			panel.Star1 = Sprite(victory, "Star1", "star");
			panel.Star2 = Sprite(victory, "Star2", "star");
			panel.Star3 = Sprite(victory, "Star3", "star");
			panel.NewHighscore = Sprite(victory, "NewHighscore", "new_highscore");
			panel.NewHighscoreLabel = Scenes.Label(victory, "NewHighscoreLabel", "Momonga", "NEW_HIGHSCORE");

			panel.BtnSkipOK = OkButton(victory, root, out panel.okAndSkipSprite);
			panel.oKSpriteName1 = OkSprite;
			panel.skipSpriteName1 = SkipSprite;
			panel.BtnRestart = Scenes.Button(victory, "RestartButton", root, "OnRestartClick", "MENU_RESTART");
			panel.BtnHiscore = Scenes.Button(victory, "HighscoresButton", root, "OnHighscoresClicked", "MENU_HIGHSCORES");
			MainMenu.Row(panel.BtnSkipOK, panel.BtnRestart, panel.BtnHiscore);

			panel.PointsCounter = LevelScene.Clip("points_counter", 0.2f);
			panel.PointsEnd = LevelScene.Clip("points_end");
			panel.TotalPointsEnd = LevelScene.Clip("total_points_end");
			panel.Percentage = LevelScene.Clip("percentage");
			panel.Medal = LevelScene.Clip("medal");
			panel.Medal2 = LevelScene.Clip("medal2");
			return root;
		}

		/// <summary>
		/// The Panda run's victory screen (LevelName.Riddler): distance and score.
		/// </summary>
		private static GameObject BuildPandaVictoryPanel()
		{
			return BuildScoreVictoryPanel<PandaVictoryPanelController>("VictoryPanelRiddler",
				(root, panel) => panel.DistanceLabel = Scenes.Child<UILabel>(root, "Distance"));
		}

		/// <summary>
		/// The Loki level's victory screen: its score.
		/// </summary>
		private static GameObject BuildLokiVictoryPanel()
		{
			return BuildScoreVictoryPanel<LokiVictoryPanelController>("VictoryPanelLoki", null);
		}

		/// <summary>
		/// A victory screen that only counts the score (ScoreVictoryPanelController); addLabels, if
		/// given, adds the panel's own labels under its title.
		/// </summary>
		private static GameObject BuildScoreVictoryPanel<T>(string name, System.Action<GameObject, T> addLabels)
			where T : ScoreVictoryPanelController<T>
		{
			GameObject root = new GameObject(name);
			var panel = root.AddComponent<T>();
			root.AddComponent<VictoryPanelButtonController>();
			Scenes.Label(root, "VictoryLabel", "Momonga", "VICTORY_TITLE");
			if (addLabels != null)
				addLabels(root, panel);
			panel.TotalScoreLabel = Scenes.Child<UILabel>(root, "TotalScore");
			panel.Star1 = Sprite(root, "Star1", "star");
			panel.Star2 = Sprite(root, "Star2", "star");
			panel.Star3 = Sprite(root, "Star3", "star");
			panel.NewHighscore = Sprite(root, "NewHighscore", "new_highscore");
			panel.NewHighScoreLabel = Scenes.Label(root, "NewHighscoreLabel", "Momonga", "NEW_HIGHSCORE");
			panel.BtnOK = Scenes.Button(root, "OKButton", root, "OnOKClick", "MENU_OK");
			MainMenu.Row(panel.BtnOK, Scenes.Button(root, "RestartButton", root, "OnRestartClick", "MENU_RESTART"));
			panel.PointsCounter = LevelScene.Clip("points_counter", 0.2f);
			panel.TotalPointsEnd = LevelScene.Clip("total_points_end");
			return root;
		}

		/// <summary>
		/// The arena's victory screen (LevelName.Magneto): the score count with Momo cheering.
		/// </summary>
		private static GameObject BuildArenaVictoryPanel()
		{
			GameObject root = new GameObject("VictoryPanelMagneto");
			var panel = root.AddComponent<ArenaVictoryPanelController>();
			root.AddComponent<VictoryPanelButtonController>();
			panel.BlurryBackground = Scenes.Child<UITexture>(root, "BlurryBackground");
			panel.MomoAnim = Scenes.Child<Animation>(root, "Momo");
			panel.MomoAnim.playAutomatically = false;
			foreach (string clip in new[] { "victory jump", "ballform to hitdown", "hitdown to ballform", "ballform to idle", "idle IK" })
				LevelScene.AddClip(panel.MomoAnim, clip, 0.5f);

			GameObject victory = panel.VictoryContainer = Scenes.Child(root, "VictoryContainer");
			panel.VictoryLabel = Scenes.Label(victory, "VictoryLabel", "Momonga", "VICTORY_TITLE");
			panel.TotalScoreBackground = Sprite(victory, "TotalScoreBackground", "total_bg");
			panel.TotalScoreLabel = Scenes.Child<UILabel>(victory, "TotalScore");
			panel.Star1 = Sprite(victory, "Star1", "star");
			panel.Star2 = Sprite(victory, "Star2", "star");
			panel.Star3 = Sprite(victory, "Star3", "star");
			panel.NewHighscore = Sprite(victory, "NewHighscore", "new_highscore");
			panel.NewHighScoreLabel = Scenes.Label(victory, "NewHighscoreLabel", "Momonga", "NEW_HIGHSCORE");

			GameObject ok = OkButton(victory, root, out panel.okAndSkipButton);
			panel.oKSpriteName1 = OkSprite;
			panel.skipSpriteName1 = SkipSprite;
			panel.BtnRestart = Scenes.Button(victory, "RestartButton", root, "OnRestartClick", "MENU_RESTART");
			panel.BtnHiscore = Scenes.Button(victory, "HighscoresButton", root, "OnHighscoresClicked", "MENU_HIGHSCORES");
			MainMenu.Row(ok, panel.BtnRestart, panel.BtnHiscore);

			panel.PointsCounter = LevelScene.Clip("points_counter", 0.2f);
			panel.PointsEnd = LevelScene.Clip("points_end");
			panel.TotalPointsEnd = LevelScene.Clip("total_points_end");
			panel.Percentage = LevelScene.Clip("percentage");
			panel.Medal = LevelScene.Clip("medal");
			panel.Medal2 = LevelScene.Clip("medal2");
			return root;
		}

		/// <summary>
		/// The OK button that reads "skip" while the score counts: its image sprite shows the state.
		/// </summary>
		private static GameObject OkButton(GameObject parent, GameObject panel, out UIImageButton image)
		{
			GameObject button = Scenes.Button(parent, "OKButton", panel, "OnOKClick", null);
			image = button.AddComponent<UIImageButton>();
			image.target = Sprite(button, "Background", OkSprite);
			image.normalSprite = image.hoverSprite = image.pressedSprite = OkSprite;
			return button;
		}

		private static UISprite Sprite(GameObject parent, string name, string spriteName)
		{
			var sprite = Scenes.Child<UISprite>(parent, name);
			sprite.spriteName = spriteName;
			return sprite;
		}
	}
}
