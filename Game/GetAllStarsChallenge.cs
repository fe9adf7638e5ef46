/*
 * Completes when every star present at level start is picked up. If Tag is set, only objects with
 * that tag count, and each needs a Star component. If Tag is empty, every Star in the scene
 * counts.
 */
using UnityEngine;
using System;

public class GetAllStarsChallenge : Challenge
{
    public string Tag = string.Empty;
    int numberOfStars;
    int starsPickedUp;

    public override string Formatted_Briefing
    {
        get
        {
            return string.Format(base.Formatted_Briefing, numberOfStars);
        }
    }

    public override string Formatted_Update_Sentence
    {
        get
        {
            return string.Format(base.Formatted_Update_Sentence, numberOfStars - starsPickedUp);
        }
    }

    public override void StartChallenge()
    {
        if (Tag != string.Empty)
        {
            GameObject[] stars = GameObject.FindGameObjectsWithTag(Tag);
            numberOfStars = stars.Length;
            foreach (GameObject g in stars)
            {
                g.GetComponent<Star>().Triggered += onStarPickedUp;
            }
        }
        else
        {
            UnityEngine.Object[] stars = FindObjectsOfType(typeof(Star));
            numberOfStars = stars.Length;
            foreach (UnityEngine.Object o in stars)
            {
                ((Star)o).Triggered += onStarPickedUp;
            }
        }
        // The counts are set before base.StartChallenge, which shows the briefing formatted with
        // numberOfStars.
        starsPickedUp = 0;

        base.StartChallenge();
    }

    void onStarPickedUp(GameTrigger trigger, System.EventArgs args)
    {
        // Not gated on the flags, so each pickup after completion shows the completed sentence
        // again. Example: with 5 stars and 2 picked up, the update shows 3 left.
        starsPickedUp++;
        if (starsPickedUp >= numberOfStars)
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
