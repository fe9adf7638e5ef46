using System.Collections.Generic;
using UnityEngine;

namespace Player
{
	/// <summary>
	/// The Resources prefab "Chapters/Chapter 1": a Chapter with a ScoreLevel for each of its
	/// levels and the cutscene EpisodeOne; Riddler is the bonus run (PointsManager and the level select treat it so). Every
	/// level unlocks the next; names come from the "Momonga" table.
	/// </summary>
	public static class Chapters
	{
		public static Chapter BuildChapterOne()
		{
			return EngineLoop.BuildAsset(() =>
			{
				var chapter = new GameObject("Chapter 1").AddComponent<Chapter>();
				chapter.Name = "Chapter 1";
				chapter.Number = 1;
				chapter.Levels = new List<Level>();
				for (LevelName id = LevelName.Mandrake; id <= LevelName.Loki; id++)
				{
					if (id == LevelName.Wolverine)
						chapter.Levels.Add(BuildCutscene(chapter));
					Level level = Scenes.Child<ScoreLevel>(chapter.gameObject, id.ToString());
					int n = (int)id + 1;
					level.UniqueID = id;
					level.LevelNumber = n;
					level.Scene = id.ToString();
					level.LevelType = id == LevelName.Riddler ? LevelType.BonusLevel : LevelType.StoryLevel;
					level.TranslationFile = "Momonga";
					level.NameID = "LEVEL_" + id.ToString().ToUpperInvariant() + "_NAME";
					level.DescriptionID = "LEVEL_" + id.ToString().ToUpperInvariant() + "_DESCRIPTION";
					level.MusicString = "music_level";
					level.AmbientString = "ambient_level";
					level.IsFirstLevel = id == LevelName.Mandrake;
					var score = level as ScoreLevel;
					if (score != null)
					{
						score.TargetTime = 120;
						score.OneStarScoreRequirement = 1000 * n;
						score.TwoStarScoreRequirement = 2000 * n;
						score.ThreeStarScoreRequirement = 3000 * n;
						score.UnlockTextID = "LEVEL_UNLOCK";
					}
					chapter.Levels.Add(level);
				}
				for (int i = 0; i < chapter.Levels.Count; i++)
					chapter.Levels[i].Unlocks = i + 1 < chapter.Levels.Count ? new[] { chapter.Levels[i + 1] } : new Level[0];
				return chapter;
			});
		}

		/// <summary>
		/// The cutscene between Silversurfer and Wolverine: a plain Level playing Scenes.CutsceneScene.
		/// </summary>
		private static Level BuildCutscene(Chapter chapter)
		{
			Level level = Scenes.Child<Level>(chapter.gameObject, "EpisodeOne");
			level.UniqueID = LevelName.EpisodeOne;
			level.LevelNumber = (int)LevelName.EpisodeOne + 1;
			level.Scene = Scenes.CutsceneScene;
			level.LevelType = LevelType.Cutscene;
			level.TranslationFile = "Momonga";
			level.NameID = "LEVEL_EPISODEONE_NAME";
			level.DescriptionID = "LEVEL_EPISODEONE_CUTSCENE_DESCRIPTION";
			level.MusicString = "music_level";
			level.AmbientString = "ambient_level";
			return level;
		}
	}
}
