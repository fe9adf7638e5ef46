using UnityEngine;

namespace Player
{
	/// <summary>
	/// The scene "Leaderboards": the SteamRankingManager (a root of its own, which it keeps across
	/// loads) and the UI that SetRankingManagerProperties hands to it: the title, the list title
	/// and the toggle hint (UILabelTranslation), the LeaderboardPanel with its rows, loading and
	/// wait messages and scroll bar. SteamLeaderboardController toggles the lists (Tab) and goes
	/// back (also on the back key); arrow keys on the selected row move the selection (KeypressOnDown).
	/// </summary>
	public static class Leaderboards
	{
		public const string TranslationFile = "Momonga";
		public const int Rows = 10;

		public static void Register()
		{
			EngineLoop.RegisterScene("Leaderboards", BuildScene);
		}

		private static void BuildScene()
		{
			Scenes.MenuMusic();
			var manager = new GameObject("SteamRankingManager").AddComponent<SteamRankingManager>();
			manager.TitleTranslationFile = TranslationFile;
			manager.LeaderboardTextID = "LEADERBOARDS";
			manager.CategoryTitlesTranslationFile = TranslationFile;
			manager.CategoryTitleIDs = CategoryTitleIDs();
			manager.errorStringsFile = TranslationFile;

			GameObject root = Scenes.UiRoot("UI Root (Leaderboards)");
			GameObject screen = Scenes.Child(root, "Leaderboards");
			var properties = screen.AddComponent<SetRankingManagerProperties>();
			screen.AddComponent<SteamLeaderboardController>();
			properties.titleLabelEU_US = Scenes.Child<UILabel>(screen, "Title");
			properties.m_TitleTranslation = Scenes.Label(screen, "ListTitle", TranslationFile, null).GetComponent<UILabelTranslation>();
			Scenes.Label(screen, "ShortcutKey", TranslationFile, "LEADERBOARD_SHORTCUT_KEY");
			properties.m_ShortCutTranslation = Scenes.Label(screen, "Shortcut", TranslationFile, null).GetComponent<UILabelTranslation>();

			GameObject list = Scenes.Child(screen, "List");
			list.AddComponent<UIPanel>();
			var panel = list.AddComponent<LeaderboardPanel>();
			properties.panel = panel;
			panel.LoadingObject = Scenes.Label(list, "Loading", TranslationFile, "LEADERBOARD_LOADING").gameObject;
			panel.labelWait = Scenes.Label(list, "Wait", TranslationFile, "LEADERBOARD_WAIT").gameObject;
			GameObject header = Scenes.Child(list, "Header");
			Scenes.Label(header, "Rank", TranslationFile, "LEADERBOARD_RANK");
			Scenes.Label(header, "UserName", TranslationFile, "LEADERBOARD_NAME");
			Scenes.Label(header, "Score", TranslationFile, "LEADERBOARD_SCORE");

			GameObject rows = Scenes.Child(list, "Rows");
			panel.m_AllScoreEntries = new GameObject[Rows];
			for (int i = 0; i < Rows; i++)
			{
				GameObject row = Scenes.Child(rows, "Row" + i);
				row.AddComponent<BoxCollider>();
				var entry = row.AddComponent<LeaderboardEntryManager>();
				entry.Rank = Scenes.Child<UILabel>(row, "Rank");
				entry.UserName = Scenes.Child<UILabel>(row, "UserName");
				entry.Score = Scenes.Child<UILabel>(row, "Score");
				row.AddComponent<KeypressOnDown>().m_LeaderboardPanel = panel;
				panel.m_AllScoreEntries[i] = row;
			}

			GameObject bar = Scenes.Child(list, "ScrollBar");
			bar.AddComponent<BoxCollider>();
			panel.m_ScrollBar = bar.AddComponent<UIScrollBar>();
			var keys = bar.AddComponent<scrollKey>();
			keys.scroll = panel.m_ScrollBar;
			keys.dragPanel = rows.transform;

			GameObject back = Scenes.Button(screen, "BackButton", screen, "OnBackClicked", "MENU_BACK");
			MainMenu.Binding(back, InputType.BackButtonDown, InputType.BackButtonUp);
		}

		/// <summary>
		/// Category 0 is the whole game; category n is the level whose LevelNumber is n, titled by
		/// its name.
		/// </summary>
		private static string[] CategoryTitleIDs()
		{
			Level[] levels = GameManager.Instance ? GameManager.Instance.Levels : new Level[0];
			int count = 1;
			foreach (Level level in levels)
				count = Mathf.Max(count, level.LevelNumber + 1);
			var ids = new string[count];
			ids[0] = "LEADERBOARD_ALL_TABLES";
			foreach (Level level in levels)
				ids[level.LevelNumber] = level.NameID;
			return ids;
		}
	}

	public static partial class Scenes
	{
		static partial void RegisterLeaderboards()
		{
			Leaderboards.Register();
		}
	}
}
