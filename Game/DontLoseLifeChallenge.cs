/*
 * Fails the moment lives drop below three. Each frame it checks Cyvitra when that exists, and
 * InventoryManager every time. Completion is not tracked; OnLevelComplete reports success whenever
 * the challenge has not failed.
 */
using UnityEngine;
public class DontLoseLifeChallenge : Challenge
{
    public override void StartChallenge()
    {
        challengeCompleted = false;
        base.StartChallenge();
    }

    public override void UpdateChallenge()
    {
        if (!challengeFailed)
        {
            if(Cyvitra.Instance != null &&  Cyvitra.Instance.LivesLeft < 3)
            {
                challengeFailed = true;
                SetChallengeText(Formatted_Failed_sentence);
            }
            if (InventoryManager.Instance.LivesLeft < 3)
            {
                challengeFailed = true;
                SetChallengeText(Formatted_Failed_sentence);
            }
        }
        base.UpdateChallenge();
    }

    public override void OnLevelComplete()
    {
        // Replaces the base check, which would also require challengeCompleted, and that flag is
        // still false here.
        if (!challengeFailed)
        {
            SingletonMonoBehaviour<ChallengeManager>.Instance.CompleteChallenge(this);
        }
    }
}
