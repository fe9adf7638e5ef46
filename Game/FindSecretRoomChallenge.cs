/*
 * Completes the first time the player passes the trigger tagged "Secret Room Trigger". That object
 * must exist in the scene with a PassTroughTrigger component.
 */
using UnityEngine;
using System;

public class FindSecretRoomChallenge : Challenge
{
    public override void StartChallenge()
    {
        challengeCompleted = false;

        GameObject secretTrigger = GameObject.FindGameObjectWithTag("Secret Room Trigger");
        secretTrigger.GetComponent<PassTroughTrigger>().Triggered += FindSecretRoomChallenge_Triggered;

        base.StartChallenge();
    }

    void FindSecretRoomChallenge_Triggered(GameTrigger trigger, System.EventArgs args)
    {
        // Later passes change nothing.
        if (!challengeCompleted)
        {
            challengeCompleted = true;
            SetChallengeText(Formatted_Completed_Sentence);
        }
    }
}
