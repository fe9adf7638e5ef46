/*
 * Requires the player, once play time starts, to keep scoring points with no gap longer than
 * TargetSeconds plus a quarter-second grace. UpdateChallenge polls PointsManager each frame and
 * restarts the gap whenever InGamePoints rises. It also shows a whole-second countdown. The
 * challenge counts as completed unless a gap runs out.
 */
using UnityEngine;

public class ComboChallenge : Challenge
{
    int previousPoints;
    float previousTime;
    /// <summary>
    /// The last countdown value shown. It starts at 0, so the first nonzero computed value differs
    /// from it and is displayed.
    /// </summary>
    int secondsLeft;
    bool challengeStarted = false;

    public int TargetSeconds = 3;

    public override string Formatted_Description
    {
        get
        {
            return string.Format(base.Formatted_Description, TargetSeconds);
        }
    }

    public override string Formatted_Briefing
    {
        get
        {
            return string.Format(base.Formatted_Briefing, TargetSeconds);
        }
    }

    public override string Formatted_Update_Sentence
    {
        get
        {
            return string.Format(base.Formatted_Update_Sentence, secondsLeft);
        }
    }


    public override void StartChallenge()
    {
        challengeStarted = false;
        previousTime = SingletonMonoBehaviour<PointsManager>.Instance.PlayTime;
        base.StartChallenge();
        challengeCompleted = true;
    }

    public override void UpdateChallenge()
    {
        // Waits for the clock to run, so no gap is measured before play time starts.
        if (!challengeStarted && !challengeFailed && SingletonMonoBehaviour<PointsManager>.Instance.PlayTime > 0)
        {
            //time is started
            challengeStarted = true;
            previousPoints = SingletonMonoBehaviour<PointsManager>.Instance.InGamePoints;
            previousTime = SingletonMonoBehaviour<PointsManager>.Instance.PlayTime;
        }
        if(challengeStarted && !challengeFailed)
        {
            if (SingletonMonoBehaviour<PointsManager>.Instance.InGamePoints > previousPoints)
            {
                //player scored points
                previousPoints = SingletonMonoBehaviour<PointsManager>.Instance.InGamePoints;
                previousTime = SingletonMonoBehaviour<PointsManager>.Instance.PlayTime;
            }
            float timeDifference = TargetSeconds - (SingletonMonoBehaviour<PointsManager>.Instance.PlayTime - previousTime);
            // Truncates the elapsed time. Example: with TargetSeconds 3 and 1.4 s since the last
            // score, this gives 3 - 1 = 2, while timeDifference is 1.6. At 3.1 s this gives 0, and
            // the text is left as it was.
            int timeDifferenceSeconds = TargetSeconds - (int)(SingletonMonoBehaviour<PointsManager>.Instance.PlayTime - previousTime);

            //give the player a quarter of a second extra
            float offsetTimeDifference = -0.25f;
            if (timeDifferenceSeconds != secondsLeft)
            {
                secondsLeft = timeDifferenceSeconds;
                if (secondsLeft != 0)
                {
                    SetChallengeText(Formatted_Update_Sentence);
                }
            }

            // Fails once more than TargetSeconds + 0.25 s pass without a score, for example after
            // 3.25 s with a target of 3.
            if (timeDifference < offsetTimeDifference)
            {
                //no points scored within the target time
                challengeFailed = true;
                SetChallengeText(Formatted_Failed_sentence);
            }
        }
        base.UpdateChallenge();
    }
}
