/*
 * Defines achievement rules that react to game events, plus a Steam-backed achievement platform.
 * Counting achievements pass a fixed share of 100 to AddProgress on each event. Challenge-based
 * ones recompute a clamped percentage from ChallengeManager's completed count when a level is
 * completed. The rest call Unlock once a condition holds. SteamAchievements copies unlocked flags
 * from Steam in Sync and pushes unlocks with SetAchievement followed by StoreStats.
 */
using UnityEngine;

public class CollectorAchievement : MomoAchievement
{
    private float StarsToCollect = 1000f;

    public override void OnStarPickup()
    {
        // Each pickup adds 100 / 1000 = 0.1, so 1000 pickups sum to 100.
        float numToGain = (100f/StarsToCollect); //max is 100% progress, the user need to collect StarsToCollect stars to complete
        AddProgress(numToGain);
    }
}

public class EnhusiastAchievement : MomoAchievement
{
    private float levelsToPlay = 100f;

    public override void OnLevelStart()
    {
        float numToGain = (100f / levelsToPlay); //max is 100% progress, the user needs to play a total of 'levelsToPlay' levels
        AddProgress(numToGain);
    }
}

public class FinisherAchievement : MomoAchievement
{
    public override void OnLevelComplete()
    {
        // The percentage is recomputed only on a level where a challenge was completed, and it
        // comes from the total NumCompletedChallenges count. For example, 9 completed gives 9 / 45
        // * 100 = 20, while 50 gives about 111 and is clamped to 100.
        if (ChallengeManager.Instance.CompletedChallengeThisLevel != null)
        {
            float ProgressPercentage = ChallengeManager.Instance.NumCompletedChallenges() / 45f * 100;
            ProgressPercentage = Mathf.Clamp(ProgressPercentage, 0f, 100f);
            UpdateProgress(ProgressPercentage); //max is 100% progress, the user needs to complete a total of 45 challenges
        }
    }
}

public class HitmanAchievement : MomoAchievement
{
    private int targetsToHit = 100;

    public override void OnTargetHit()
    {
        // Each hit adds 100 / 100 = 1.
        float numToGain = (100f / targetsToHit); //max is 100% progress, the user needs to hit a total of 'targetsToHit' targets
        AddProgress(numToGain);
    }
}

public class OvertimeAchievement : MomoAchievement
{
    public override void OnLevelComplete()
    {
        if (ChallengeManager.Instance.CompletedChallengeThisLevel != null)
        {
            // For example, 5 completed gives 5 / 20 * 100 = 25, and from 20 upward the value
            // clamps at 100.
            float ProgressPercentage = ChallengeManager.Instance.NumCompletedChallenges() / 20f * 100;
            ProgressPercentage = Mathf.Clamp(ProgressPercentage, 0f, 100f);
            UpdateProgress(ProgressPercentage); //max is 100% progress, the user needs to complete 20 challenges
        }
    }
}

public class PerfectionistAchievement : MomoAchievement
{
    public override void OnLevelComplete()
    {
        bool AllLevelsCompleted = true;

        // Only story levels are checked. If ScoreLevels holds no story levels, the flag stays true
        // and the achievement unlocks.
        foreach (ScoreLevel scoreLevel in GameManager.Instance.ScoreLevels)
        {
            if (scoreLevel.LevelType == LevelType.StoryLevel && !scoreLevel.IsThreeStarUnlocked)
            {
                AllLevelsCompleted = false;
            }
        }

        if (AllLevelsCompleted)
        {
            Unlock();
        }
    }
}

public class SteamAchievements : IAchievementPlatform
{
    public bool bIsActive()
    {
        return true;
    }

    public void Sync(System.Collections.Generic.List<MomoAchievement> momoAchievements)
    {
        // Load data
        foreach (MomoAchievement achievement in momoAchievements)
        {
            bool unlocked = false;

            // On failure the local unlocked flag keeps its previous value and only a warning is
            // logged.
            if (Steamworks.SteamUserStats.GetAchievement(achievement.ID, out unlocked))
            {
                achievement.unlocked = unlocked;
            }
            else
            {
                Debug.LogWarning("Failed to sync '" + achievement.ID + " '");
            }
        }
    }

    public void Unlock(MomoAchievement achievement)
    {
        if (Steamworks.SteamUserStats.SetAchievement(achievement.ID) == false)
        {
            Debug.LogWarning("Failed to unlock '" + achievement.ID + " '");
        }
        else
        {
            // Stats are stored only after SetAchievement has succeeded.
            if (Steamworks.SteamUserStats.StoreStats() == false)
            {
                Debug.LogWarning("Failed to store stats");
            }
        }
    }

    public void ReportAchievementProgress(MomoAchievement achievement)
    {
    }
}
