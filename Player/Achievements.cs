using System;
using UnityEngine;

namespace Player
{
	/// <summary>
	/// What the achievements parts hold: the achievements of the AchievementManager prefab (every
	/// MomoAchievement kind of the game, with its id, stat and target), the stat names of the
	/// StatsManager prefab, the scene "AchievementsScene" (an icon per achievement, the obtained
	/// count, Back to "Main") and the in-level popup panel (AddPanel, for the level scenes' UI).
	/// </summary>
	public static class Achievements
	{
		public const string TranslationFile = "Momonga";

		/// <summary>
		/// One achievement of the prefab. Progress comes from the stat (count / target); the ones
		/// without a stat unlock by their own rule (Unlock) or not at all here.
		/// </summary>
		public sealed class Kind
		{
			public readonly Type Type;
			public readonly string ID;
			public readonly string Stat;
			public readonly int Target;

			public Kind(Type type, string id, string stat, int target)
			{
				Type = type;
				ID = id;
				Stat = stat;
				Target = target;
			}

			public string NameID { get { return "ACHIEVEMENT_" + ID.ToUpperInvariant(); } }
			public string DescriptionID { get { return NameID + "_DESCRIPTION"; } }
		}

		/// <summary>
		/// The targets are the counts the classes name (OwlsToSlay 100, StarsToCollect 1000,
		/// levelsToPlay 100 and 500); "perfectionist" and "to_be_continued" are the ids GameManager
		/// asks for. Finisher, overtime and hitman count what no stat of StatsManager counts.
		/// </summary>
		public static readonly Kind[] All =
		{
			new Kind(typeof(WarriorAchievement), "warrior", "owls_slain", 100),
			new Kind(typeof(CollectorAchievement), "collector", "stars_collected", 1000),
			new Kind(typeof(EnhusiastAchievement), "enthusiast", "levels_started", 100),
			new Kind(typeof(ProfessionalAchievement), "professional", "levels_started", 500),
			new Kind(typeof(FinisherAchievement), "finisher", null, -1),
			new Kind(typeof(OvertimeAchievement), "overtime", null, -1),
			new Kind(typeof(HitmanAchievement), "hitman", null, -1),
			new Kind(typeof(Skillshot1Achievement), "skillshot1", null, -1),
			new Kind(typeof(PerfectionistAchievement), "perfectionist", null, -1),
			new Kind(typeof(ToBeContinuedAchievement), "to_be_continued", null, -1),
		};

		public static void Register()
		{
			EngineLoop.RegisterScene("AchievementsScene", BuildScene);
		}

		/// <summary>
		/// Each achievement on its own child of the AchievementManager prefab.
		/// </summary>
		public static void FillManager(GameObject achievementManager)
		{
			foreach (Kind kind in All)
			{
				var achievement = (MomoAchievement)Scenes.Child(achievementManager, kind.ID).AddComponent(kind.Type);
				achievement.ID = kind.ID;
				achievement.statName = kind.Stat ?? string.Empty;
				achievement.target = kind.Target;
				achievement.translationFile = TranslationFile;
				achievement.nameID = kind.NameID;
				achievement.descriptionID = kind.DescriptionID;
			}
		}

		public static void FillStats(GameObject statsManager)
		{
			var stats = statsManager.GetComponent<StatsManager>();
			stats.LevelsStartedStat = "levels_started";
			stats.LevelsCompletedStat = "levels_completed";
			stats.OwlsSlainStat = "owls_slain";
			stats.StarsCollectedStat = "stars_collected";
		}

		/// <summary>
		/// The scene "AchievementsScene": the obtained count and an icon with name and description
		/// per achievement; Back (or the back key) returns to "Main".
		/// </summary>
		private static void BuildScene()
		{
			Scenes.MenuMusic();
			GameObject root = Scenes.UiRoot("UI Root (Achievements)");
			GameObject panel = Scenes.Child(root, "AchievementsPanel");
			var controller = panel.AddComponent<AchievementScenePanelController>();
			Scenes.Label(panel, "Title", TranslationFile, "MENU_ACHIEVEMENTS");
			controller.obtainedLabel = Scenes.Child<UILabel>(panel, "Obtained");
			controller.obtainedTranslationFile = TranslationFile;
			controller.obtainedTranslationID = "ACHIEVEMENTS_OBTAINED";

			GameObject icons = Scenes.Child(panel, "Icons");
			foreach (Kind kind in All)
			{
				var icon = Scenes.Child<AchievementIcon>(icons, kind.ID);
				icon.AchievementID = kind.ID;
				Scenes.Child<UITexture>(icon.gameObject, "Icon").material = (Material)Resources.Load("Materials/Achievements/" + kind.ID);
				Scenes.Label(icon.gameObject, "Name", TranslationFile, kind.NameID);
				Scenes.Label(icon.gameObject, "Description", TranslationFile, kind.DescriptionID);
			}

			Scenes.Button(panel, "BackButton", panel, "OnBackClicked", "MENU_BACK");
		}

		/// <summary>
		/// The popup that AchievementPanelController slides in when an achievement unlocks during
		/// a level: its animation, icon, name and sound, under the level's UI root. It starts
		/// hidden.
		/// </summary>
		public static AchievementPanelController AddPanel(GameObject uiRoot)
		{
			GameObject panel = Scenes.Child(uiRoot, "AchievementPanel");
			var controller = panel.AddComponent<AchievementPanelController>();
			GameObject popup = Scenes.Child(panel, "Popup");
			controller.AchievementAnim = popup.AddComponent<Animation>();
			var slide = new AnimationClip();
			slide.name = "AchievementSlide";
			slide.length = 0.5f;
			controller.AchievementAnim.AddClip(slide, slide.name);
			controller.AchievementAnim.clip = slide;
			controller.AchievementAnim.playAutomatically = false;
			Scenes.Label(popup, "Title", TranslationFile, "ACHIEVEMENT_UNLOCKED");
			controller.Icon = Scenes.Child<UITexture>(popup, "Icon");
			controller.Name = Scenes.Child<UILabel>(popup, "Name");
			controller.AchievementSound = (AudioClip)Resources.Load("Audio/achievement", typeof(AudioClip));
			panel.SetChildrenActive(false);
			controller.Hidden = true;
			return controller;
		}
	}

	public static partial class Scenes
	{
		static partial void RegisterAchievements()
		{
			Achievements.Register();
		}
	}

	public static partial class Prefabs
	{
		static partial void FillAchievementManager(GameObject achievementManager)
		{
			Achievements.FillManager(achievementManager);
		}

		static partial void FillStatsManager(GameObject statsManager)
		{
			Achievements.FillStats(statsManager);
		}
	}
}
