/*
 * Completes after targetAmount of the objects tagged "Secret Door" are broken open. Each of those
 * objects needs a BreakableEntrance component.
 */
using UnityEngine;
using System;

public class ExplorerChallenge : Challenge
{
    public int targetAmount;
    private int found;

    public override string Formatted_Description
    {
        get
        {
            return string.Format(base.Formatted_Description, targetAmount);
        }
    }

    public override string Formatted_Update_Sentence
    {
        get
        {
            return string.Format(base.Formatted_Update_Sentence, (targetAmount - found));
        }
    }

    public override void StartChallenge()
    {
        found = 0;
        GameObject[] secretDoors = GameObject.FindGameObjectsWithTag("Secret Door");
        foreach (GameObject g in secretDoors)
        {
            g.GetComponent<BreakableEntrance>().Triggered += OnTargetHit;
        }

        base.StartChallenge();
    }

    private void OnTargetHit(GameTrigger trigger, EventArgs args)
    {
        if (!challengeCompleted)
        {
            // The update text is shown before the check, so the last door shows 0 remaining rather
            // than the completed sentence. Doors opened after that are ignored.
            found++;
            SetChallengeText(Formatted_Update_Sentence);
            if (found >= targetAmount)
                challengeCompleted = true;
        }
    }
}
