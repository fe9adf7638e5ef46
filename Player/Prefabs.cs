using UnityEngine;

namespace Player
{
	/// <summary>
	/// The manager prefabs that InitManagers instantiates at boot.
	/// </summary>
	public static partial class Prefabs
	{
		private static GameObject _gameMngr, _statsManager, _achievementManager, _animationCurves;

		public static void Clear()
		{
			_gameMngr = _statsManager = _achievementManager = _animationCurves = null;
		}

		/// <summary>
		/// GameManager with the managers that live as long as it does: progression, challenges,
		/// sound effects and the online layer (each menu scene holds its own MusicPlayer).
		/// </summary>
		public static GameObject GameMngr
		{
			get
			{
				return _gameMngr ?? (_gameMngr = EngineLoop.BuildAsset(() =>
				{
					var root = new GameObject("GameMngr");
					root.AddComponent<GameManager>();
					Scenes.Child<ProgressionManager>(root, "ProgressionManager");
					var challenges = Scenes.Child<ChallengeManager>(root, "ChallengeManager").gameObject;
					FillChallengeManager(challenges);
					var audio = Scenes.Child<AudioManager>(root, "AudioManager").gameObject;
					for (int i = 0; i < 8; i++)
					{
						var player = Scenes.Child(audio, "AudioPlayer " + i);
						player.AddComponent<AudioSource>();
						player.AddComponent<AudioPlayer>();
					}
					FillAudio(audio);
					var arena = Scenes.Child<PaladinArena>(root, "PaladinArena").gameObject;
					FillPaladinArena(arena);
					return root;
				}));
			}
		}

		// Each area fills the prefab parts it owns in its own file. The objects are made before the
		// calls: a call to a partial method without a body is dropped with its arguments.
		static partial void FillChallengeManager(GameObject challengeManager);
		static partial void FillAudio(GameObject audioManager);
		static partial void FillPaladinArena(GameObject paladinArena);
		static partial void FillStatsManager(GameObject statsManager);
		static partial void FillAchievementManager(GameObject achievementManager);

		public static GameObject StatsManager
		{
			get
			{
				return _statsManager ?? (_statsManager = EngineLoop.BuildAsset(() =>
				{
					var root = new GameObject("StatsManager");
					root.AddComponent<global::StatsManager>();
					FillStatsManager(root);
					return root;
				}));
			}
		}

		public static GameObject AchievementManager
		{
			get
			{
				return _achievementManager ?? (_achievementManager = EngineLoop.BuildAsset(() =>
				{
					var root = new GameObject("AchievementManager");
					root.AddComponent<global::AchievementManager>();
					FillAchievementManager(root);
					return root;
				}));
			}
		}

		public static GameObject AnimationCurves
		{
			get
			{
				return _animationCurves ?? (_animationCurves = EngineLoop.BuildAsset(() =>
				{
					var root = new GameObject("AnimationCurves");
					var curves = root.AddComponent<global::AnimationCurves>();
					curves.EaseIn = new AnimationCurve(new Keyframe(0f, 0f, 0f, 0f), new Keyframe(1f, 1f, 2f, 2f));
					curves.EaseOut = new AnimationCurve(new Keyframe(0f, 0f, 2f, 2f), new Keyframe(1f, 1f, 0f, 0f));
					return root;
				}));
			}
		}
	}
}
