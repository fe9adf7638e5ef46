/*
 * Allows at most targetAmount flipper shots in the level, using the shot detection from
 * FlipperChallenge. It counts as completed from the start and fails on the first shot past the
 * limit.
 */
using UnityEngine;

public class EfficiencyChallenge : FlipperChallenge
{
    public int targetAmount;
    private int shotsTaken;

    public override string Formatted_Description
    {
        get
        {
            return string.Format(base.Formatted_Description, targetAmount);
        }
    }

    public override string Formatted_Briefing
    {
        get
        {
            return string.Format(base.Formatted_Briefing, targetAmount);
        }
    }

    public override string Formatted_Update_Sentence
    {
        get
        {
            return string.Format(base.Formatted_Update_Sentence, (targetAmount - shotsTaken));
        }
    }


    public override void StartChallenge()
    {
        shotsTaken = 0;
        base.StartChallenge();
        challengeCompleted = true;
    }

    public override void OnFlipperUsed(Flipper flipper)
    {
        shotsTaken++;
        // Example: with targetAmount 5, the fifth shot shows 0 left and the sixth fails. Once the
        // challenge has failed, FlipperChallenge stops reporting shots.
        if (shotsTaken <= targetAmount)
        {
            SetChallengeText(Formatted_Update_Sentence);

        }
        else
        {

            SetChallengeText(Formatted_Failed_sentence);
            challengeFailed = true;
        }
        base.OnFlipperUsed(flipper);
    }
}
