/*
 * Requires the owls tagged "Challenge Owl" to be defeated one at a time. The challenge fails if
 * two or more have landed and are undefeated at once, and completes when all have been hit. Each
 * tagged object needs a HomingTurretGuard. UpdateChallenge polls the owls' state each frame, while
 * onHitGuard counts defeats.
 */
using UnityEngine;
using System;

public class KillOwlsOneByOneChallenge : Challenge
{
    HomingTurretGuard[] allGuards;
    int numberOfGuards;
    int guardsDefeated;

    public KillOwlsOneByOneChallenge()
    {
    }

    public override void StartChallenge()
    {
        GameObject[] challengeOwls = GameObject.FindGameObjectsWithTag("Challenge Owl");
        allGuards = new HomingTurretGuard[challengeOwls.Length];
        numberOfGuards = challengeOwls.Length;
        for (int i = 0; i < challengeOwls.Length; i++)
        {
            allGuards[i] = challengeOwls[i].GetComponent<HomingTurretGuard>();
            allGuards[i].Triggered += onHitGuard;
        }

        guardsDefeated = 0;

        base.StartChallenge();
    }

    public override void UpdateChallenge()
    {
        if (!challengeFailed && !challengeCompleted)
        {
            int count = 0;
            foreach (HomingTurretGuard g in allGuards)
            {
                if (!g.Defeated && g.Landed)
                    count++;
            }


            // Example: one owl landed and undefeated is allowed. If a second lands before the
            // first is defeated, count becomes 2 and the challenge fails.
            if (count > 1)
            {
                challengeFailed = true;
                SetChallengeText(Formatted_Failed_sentence);
            }
        }
        base.UpdateChallenge();
    }

    void onHitGuard(GameTrigger trigger, EventArgs args)
    {
        if (!challengeFailed && !challengeCompleted)
        {
            guardsDefeated++;
            // The flag checks above stop counting at numberOfGuards, so this exact comparison is
            // reached.
            if (guardsDefeated == numberOfGuards)
            {
                challengeCompleted = true;
                SetChallengeText(Formatted_Completed_Sentence);
            }
            else
            {
                SetChallengeText(Formatted_Update_Sentence);
            }
        }
    }

    public override string Formatted_Update_Sentence
    {
        get
        {
            return string.Format(base.Formatted_Update_Sentence, numberOfGuards - guardsDefeated);
        }
    }
}
