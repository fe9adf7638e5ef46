/*
 * Completes when the player has collected as many loot stars as the scene's Lootbox reports in
 * MaxStars. Collections are counted through the Lootbox's LootStarCollected event. A Lootbox must
 * exist in the scene, and collections after completion are ignored.
 */
using UnityEngine;

public class GolddiggerChallenge: Challenge
{
    int numberOfStars;
    int starsPickedUp;
    

    public override string Formatted_Update_Sentence
    {
        get
        {
            return string.Format(base.Formatted_Update_Sentence, numberOfStars - starsPickedUp);
        }
    }

    public override void StartChallenge()
    {
        Lootbox l = (Lootbox)FindObjectOfType(typeof(Lootbox));
        l.LootStarCollected += onStarCollected;

        starsPickedUp = 0;
        // The update sentence shows MaxStars minus the stars collected, for example 4 left after 6
        // of 10.
        numberOfStars = l.MaxStars;

        base.StartChallenge();
    }

    void onStarCollected(LootStar star)
    {
        if (!challengeCompleted)
        {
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
}
