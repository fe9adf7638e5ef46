/*
 * Base for challenges about flipper shots. StartChallenge collects every Flipper into a list that
 * subclasses can index. FixedUpdateChallenge detects a shot and passes it to the virtual
 * OnFlipperUsed.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlipperChallenge : Challenge
{

    private bool justFlippered;
    private float timer;

    protected List<Flipper> flippers = new List<Flipper>();


    /// <summary>
    /// Called when the level starts
    /// </summary>
    public override void StartChallenge()
    {
        timer = 0;
        // Cleared first, so a restarted challenge does not list the flippers twice.
        flippers.Clear();
        Object[] flipperObjects = FindObjectsOfType(typeof(Flipper));

        foreach (Object o in flipperObjects)
        {
            flippers.Add((Flipper)o);
        }

        base.StartChallenge();
    }


    public override void FixedUpdateChallenge()
    {
        if (!challengeFailed)
        {
            timer += Time.fixedDeltaTime;
            // Acts as a debounce: after a shot, further shots are ignored for at least 0.15 s of
            // physics time. For example, with a 0.02 s step, the eighth step brings timer to 0.16
            // and re-arms detection.
            if (timer > 0.15f)
            {
                justFlippered = false;
                timer = 0;
            }

            Flipper contactedFlipper = SingletonMonoBehaviour<GameManager>.Instance.LastContactedFlipper;
            if (!justFlippered && contactedFlipper)
            {
                if (contactedFlipper.TouchingMomo)
                {
                    if (contactedFlipper.State == FlipperState.GoingUp)
                    {
                        justFlippered = true;
                        timer = 0;

                        OnFlipperUsed(contactedFlipper);
                    }
                }
            }
        }
    }


    public virtual void OnFlipperUsed(Flipper flipper)
    {

    }
}
