/*
 * Tracks a level in which every attack by Fry must defeat at least one guard. StartChallenge
 * subscribes to each Guard's Triggered event and counts the guards. onGuardDefeated counts defeats
 * and marks the current attack as successful. UpdateChallenge compares Fry's attack state from
 * frame to frame and judges each attack when it ends. The challenge completes only once every
 * guard found at start is defeated.
 */
using UnityEngine;

public class AccuracyChallenge : Challenge
{
    public override string Formatted_Update_Sentence
    {
        get
        {
            return string.Format(base.Formatted_Update_Sentence, numberOfGuards - guardsDefeated);
        }
    }
    /// <summary>
    /// Holds the previous frame's attack state, so UpdateChallenge can spot where an attack begins
    /// and ends.
    /// </summary>
    bool fryIsAttacking = false;
    bool guardDefeated = false;
    int numberOfGuards;
    int guardsDefeated;


    public override void StartChallenge()
    {
        Object[] guards = FindObjectsOfType(typeof(Guard));
        Guard[] myGuards = new Guard[guards.Length];
        for (int i = 0; i < guards.Length; i++)
        {
            myGuards[i] = (Guard)guards[i];
            myGuards[i].Triggered += onGuardDefeated;
        }

        numberOfGuards = myGuards.Length;
        guardsDefeated = 0;
        base.StartChallenge();
    }

    void onGuardDefeated(GameTrigger trigger, System.EventArgs args)
    {
        if (!challengeFailed)
        {
            // Marks the attack in progress as having hit. UpdateChallenge clears this when the
            // next attack begins.
            guardDefeated = true;
            guardsDefeated++;
            if (guardsDefeated >= numberOfGuards)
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


    public override void UpdateChallenge()
    {
        if (!challengeFailed)
        {
            if (Fry.Instance.IsAttacking && !fryIsAttacking)
            {
                fryIsAttacking = true;
                guardDefeated = false;
            }
            else
            {
                if (!Fry.Instance.IsAttacking && fryIsAttacking)
                {
                    fryIsAttacking = false;
                    if (!guardDefeated)
                    {
                        challengeFailed = true;
                        SetChallengeText(Formatted_Failed_sentence);
                    }
                }
            }
        }
        base.UpdateChallenge();
    }
}
