using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Owns the achievements (the MomoAchievement components on its prefab's children), passes game
/// events to them, and reports unlocks to the platform and to the in-level achievement popup.
/// An achievement with a statName takes its progress from that StatsManager stat.
/// </summary>
public class AchievementManager : SingletonMonoBehaviour<AchievementManager>
{
	private List<MomoAchievement> achievements;
	private IAchievementPlatform platform;

	protected override void Awake()
	{
		base.Awake();
		// Created only once at boot by InitManagers, so it has to outlive scene loads.
		DontDestroyOnLoad(gameObject);

		achievements = new List<MomoAchievement>(GetComponentsInChildren<MomoAchievement>());
		platform = new SteamAchievements();
	}

	void Start()
	{
		foreach (MomoAchievement achievement in achievements)
		{
			if (!string.IsNullOrEmpty(achievement.statName) && StatsManager.Instance)
			{
				achievement.stat = StatsManager.Instance.GetStat(achievement.statName);
			}
		}

		if (platform.bIsActive())
			platform.Sync(achievements);
	}

	void Update()
	{
		foreach (MomoAchievement achievement in achievements)
		{
			achievement.OnUpdate();
		}
	}

	void FixedUpdate()
	{
		foreach (MomoAchievement achievement in achievements)
		{
			achievement.OnFixedUpdate();
		}
	}

	public MomoAchievement GetMomoAchievement(string id)
	{
		foreach (MomoAchievement achievement in achievements)
		{
			if (achievement.ID == id)
				return achievement;
		}
		return null;
	}

	/// <summary>
	/// Reports an achievement once: an unlocked one is ignored, so achievements that call Unlock
	/// more than once are reported only the first time.
	/// </summary>
	public void UnlockAchievement(MomoAchievement achievement)
	{
		if (achievement.unlocked)
			return;
		achievement.unlocked = true;

		if (platform.bIsActive())
			platform.Unlock(achievement);

		// The popup exists only in level scenes.
		if (IngameGUIControllerNgui.Instance && AchievementPanelController.Instance)
		{
			IngameGUIControllerNgui.Instance.OnAchievementComplete(achievement.ID, LocalizationEngine.GetString(achievement.translationFile, achievement.nameID));
		}
	}

	public void OnLevelStart(ScoreLevel level)
	{
		foreach (MomoAchievement achievement in achievements)
		{
			achievement.OnLevelStart();
		}
	}

	/// <summary>
	/// GameManager also calls OnLevelComplete on "perfectionist" and "to_be_continued" itself;
	/// UnlockAchievement ignores the second unlock.
	/// </summary>
	public void OnLevelCompleted()
	{
		foreach (MomoAchievement achievement in achievements)
		{
			achievement.OnLevelComplete();
		}
	}

	public void OnPauseGame()
	{
		if (!platform.bIsActive())
			return;

		foreach (MomoAchievement achievement in achievements)
		{
			if (!achievement.unlocked)
				platform.ReportAchievementProgress(achievement);
		}
	}

	public void OnOwlSlain()
	{
		foreach (MomoAchievement achievement in achievements)
		{
			achievement.OnOwlSlain();
		}
	}

	public void OnStarPickup()
	{
		foreach (MomoAchievement achievement in achievements)
		{
			achievement.OnStarPickup();
		}
	}
}
