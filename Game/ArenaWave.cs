/*
 * Ties a wave to its GameTriggers. Start subscribes to each trigger, and whenever one fires, the
 * wave checks that every trigger reports IsTriggered before telling ArenaWaveGenerator it is
 * complete. RemoveWaveRemains is the cleanup the generator calls once the wave has completed.
 */
using UnityEngine;
using System;

public class ArenaWave : MonoBehaviour
{
    public int CompletionTime;
    public GameTrigger[] Triggers;

    public bool IsFinalWave;
    public bool IsRewardWave;

    public GameObject[] RemoveOnWaveFinish;

    protected virtual void Start()
    {
        attachEvents();
    }

    protected virtual void attachEvents()
    {
        // With no triggers assigned nothing is subscribed, so this wave never reports completion
        // on its own.
        if (Triggers != null)
        {
            foreach (GameTrigger trigger in Triggers)
            {
                trigger.Triggered += new TriggerEvent(trig_Triggered);
            }
        }
    }

    void trig_Triggered(GameTrigger trigger, EventArgs args)
    {
        if (areConditionsMet())
        {
            ArenaWaveGenerator.Instance.WaveCompleted();
        }
    }

    protected bool areConditionsMet()
    {
        if (Triggers != null)
        {
            foreach (GameTrigger currentTrigger in Triggers)
            {
                if (!currentTrigger.IsTriggered)
                {
                    return false;
                }
            }

            return true;
        }

        return true;
    }

    public virtual void RemoveWaveRemains()
    {
        if (RemoveOnWaveFinish.Length > 0)
        {
            for (int i = 0; i < RemoveOnWaveFinish.Length; i++)
            {
                RemoveOnWaveFinish[i].SetRecursivelyActive(false);
            }
        }
       
        // Bombs anywhere under the wave are disabled, but only the first SpawnObjectWithAnim found
        // on or below it is ended.
        Bomb[] bombs = GetComponentsInChildren<Bomb>();

        foreach (Bomb bomb in bombs)
        bomb.DisableBomb();

        SpawnObjectWithAnim spawnAnim = GetComponentInChildren<SpawnObjectWithAnim>();
        if (spawnAnim)
        {
            spawnAnim.End();
        }
    }
}
