/*
 * A wave that completes by counting hit reports instead of checking every trigger's IsTriggered
 * state. Each trigger event whose origin reports a hit adds one, and the wave completes when the
 * count reaches the number of triggers.
 */
using UnityEngine;
using System;

public class PrecisionStrikeArenaWave : ArenaWave
{
    private int targetsHit = 0;
    private int totalTargets = 0;

    protected override void attachEvents()
    {
        if (Triggers != null)
        {
            foreach (GameTrigger trigger in Triggers)
            {
                trigger.Triggered += new TriggerEvent(precision_Triggered);
            }

            totalTargets = Triggers.Length;
        }
    }

    void precision_Triggered(GameTrigger trigger, EventArgs args)
    {
        // Events are counted, not distinct triggers, so one target firing twice counts twice. With
        // 4 triggers, the fourth hit event completes the wave and later ones pass 4 without
        // completing again. The args must be PrecisionStrikeTargetEventArgs, or the cast throws.
        if (((PrecisionStrikeTargetEventArgs)args).origin.hit)
        {
            if (++targetsHit == totalTargets)
            {
                ArenaWaveGenerator.Instance.WaveCompleted();
            }
        }
    }
}
