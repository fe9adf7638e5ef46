/*
 * Fails if any bell is struck twice, and otherwise counts as completed. StartChallenge subscribes
 * to every Bell's Triggered event, and onBellTriggered records each bell hit, failing on a repeat.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BellChallenge : Challenge
{
    List<Bell> allBells = new List<Bell>();
    List<Bell> bellsHit = new List<Bell>();
    public override void StartChallenge()
    {
        UnityEngine.Object[] bells = FindObjectsOfType(typeof(Bell));
        foreach (UnityEngine.Object b in bells)
        {
            allBells.Add((Bell)b);
            ((Bell)b).Triggered += onBellTriggered;
        }
        base.StartChallenge();

        // Set after base.StartChallenge, which resets it to false, so the challenge succeeds
        // unless a repeated hit fails it.
        challengeCompleted = true;

    }

    void onBellTriggered(GameTrigger trigger, EventArgs args)
    {
        if (!challengeFailed)
        {
            if (!bellsHit.Contains((Bell)trigger))
            {
                bellsHit.Add((Bell)trigger);
                SetChallengeText(Formatted_Update_Sentence);
            }
            else
            {
                challengeFailed = true;
                SetChallengeText(Formatted_Failed_sentence);
            }
        }
    }
}
