/*
 * More achievement rules driven by game events. One accumulates progress per level start and one
 * per owl slain. Two unlock outright: one on completing a specific level, the other on a target
 * hit with no new flipper contact since the previous hit.
 */
using UnityEngine;

public class ProfessionalAchievement : MomoAchievement
{
    private float levelsToPlay = 500f;

    public override void OnLevelStart()
    {
        // Each level start adds 100 / 500 = 0.2, so 500 starts reach 100.
        float numToGain = (100f / levelsToPlay); //max is 100% progress, the user needs to play a total of 'levelsToPlay' levels
        AddProgress(numToGain);
    }
}

public class Skillshot1Achievement : MomoAchievement
{
    private float LastContactedFlipperTime = 0f;
    private Flipper LastContactedFlipper = null;

    public override void OnTargetHit()
    {
        // A matching flipper and contact time mean two targets were hit in a row off a single
        // flipper contact. Otherwise the current contact is remembered and compared on the next
        // hit.
        if (LastContactedFlipper == GameManager.Instance.LastContactedFlipper && LastContactedFlipperTime == GameManager.Instance.LastContactedFlipperTime)
        {
            Unlock();
        }
        else
        {
            LastContactedFlipper = GameManager.Instance.LastContactedFlipper;
            LastContactedFlipperTime = GameManager.Instance.LastContactedFlipperTime;
        }
    }
}

public class ToBeContinuedAchievement : MomoAchievement
{
    public override void OnLevelComplete()
    {
        if (GameManager.Instance.CurrentLevel.UniqueID == LevelName.Hulk)
        {
            Unlock();
        }
    }
}

public class WarriorAchievement : MomoAchievement
{
    private float OwlsToSlay = 100f;

    public override void OnOwlSlain()
    {
        float numToGain = (100f / OwlsToSlay); //max is 100% progress, the user needs to slay a total of 'OwlsToSlay' owls
        AddProgress(numToGain);
    }
}
