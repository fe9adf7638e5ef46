/*
 * Fails if any single flipper is used more than TargetAmount times, and otherwise counts as
 * completed from the start. flipperUses holds one counter per flipper, at the same index as that
 * flipper in the inherited flippers list.
 */
using UnityEngine;
using System.Collections.Generic;
public class FlipperUsageChallenge : FlipperChallenge
{
    public int TargetAmount = 5;
    private List<int> flipperUses = new List<int>();


    public override string Formatted_Description
    {
        get
        {
            return string.Format(base.Formatted_Description, TargetAmount);
        }
    }

    public override string Formatted_Briefing
    {
        get
        {
            return string.Format(base.Formatted_Briefing, TargetAmount);
        }
    }

    public override void StartChallenge()
    {
        // Must run first, because it fills flippers, and the count of flippers sets the size of
        // flipperUses.
        base.StartChallenge();

        flipperUses.Clear();
        for (int i = 0; i < flippers.Count; i++)
        {
            flipperUses.Add(0);
        }

        challengeCompleted = true;

    }

    public override void OnFlipperUsed(Flipper flipper)
    {
        // Relies on the flipper having been found at start. Example: with TargetAmount 5, a
        // flipper's fifth use shows 0 left and its sixth use fails the challenge.
        int flipperID = flippers.IndexOf(flipper);
        flipperUses[flipperID]++;
        if (flipperUses[flipperID] <= TargetAmount)
        {
            SetChallengeText(string.Format(Formatted_Update_Sentence,(TargetAmount - flipperUses[flipperID])));
        }
        else
        {
            challengeFailed = true;
            SetChallengeText(Formatted_Failed_sentence);

        }
        base.OnFlipperUsed(flipper);
    }
}
