/*
 * Contract for an achievement backend: an activity check, progress reporting, unlocking, and bulk
 * sync.
 */
using System.Collections.Generic;

public interface IAchievementPlatform
{
    bool bIsActive();
    void ReportAchievementProgress(MomoAchievement achievement);
    void Sync(List<MomoAchievement> momoAchievements);
    void Unlock(MomoAchievement achievement);
}
