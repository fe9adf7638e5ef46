/*
 * Runs the arena's sequence of waves. In normal mode, Start builds a list of 18 waves: one from
 * each shuffled easy, medium and hard pool, with fixed bomb, reward and final waves in between. In
 * test mode the list is just a test wave and a reward wave. A wave reports completion through
 * WaveCompleted, which clears hazards, fires Completed, cleans up the wave and shows the reward.
 * Picking up the reward advances waveNumber, which StartWave then uses to index the list and
 * activate the next wave.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;


public class ArenaWaveGenerator : SingletonMonoBehaviour<ArenaWaveGenerator>
{
    /// <summary>
    /// Zero-based index into waveList; it advances only when the reward trigger fires.
    /// </summary>
    private int waveNumber = 0;

    public ArenaWave[] E1;
    public ArenaWave[] E2;
    public ArenaWave[] E3;
    public ArenaWave[] E4;

    public ArenaWave BombWave1;
    public ArenaWave RewardWave1;

    public ArenaWave[] M1;
    public ArenaWave[] M2;
    public ArenaWave[] M3;
    public ArenaWave[] M4;

    public ArenaWave BombWave2;
    public ArenaWave RewardWave2;

    public ArenaWave[] H1;
    public ArenaWave[] H2;
    public ArenaWave[] H3;
    public ArenaWave[] H4;

    public ArenaWave BombWave3;

    public ArenaWave LastWave;

    private ArenaWave currentWave;

    public UILabel TimeLabel;

    public GameObject WaveReward;
    public GameTrigger RewardTrigger;

    private BallController MomoBallController;

    public UILabel WaveNumberLabel;

    public bool UseTestWave = false;
    public ArenaWave testWave;

    /// <summary>
    /// Copied from the current wave in StartWave.
    /// </summary>
    [HideInInspector] public bool IsFinalWave = false;
    public bool IsRewardWave = false;

    [HideInInspector] public bool completedGame = false;

    private List<ArenaWave> waveList;
    private List<ArenaWave> E1WavesList, E2WavesList, E3WavesList, E4WavesList;
    private List<ArenaWave> M1WavesList, M2WavesList, M3WavesList, M4WavesList;
    private List<ArenaWave> H1WavesList, H2WavesList, H3WavesList, H4WavesList;

    public virtual event WaveTriggerEvent Failed;
    public virtual event WaveTriggerEvent Completed;
    public virtual event WaveTriggerEvent RewardPickedUp;

    public int WaveNumber
    {
        get { return waveNumber; }
    }

    public ArenaWave CurrentWave
    {
        get { return currentWave; }
    }

    void Start()
    {
        HUDController.Instance.ShowArenaBonusHUD();

        waveList = new List<ArenaWave>();

        if (!UseTestWave)
        {
            E1WavesList = new List<ArenaWave>(E1);
            E2WavesList = new List<ArenaWave>(E2);
            E3WavesList = new List<ArenaWave>(E3);
            E4WavesList = new List<ArenaWave>(E4);

            M1WavesList = new List<ArenaWave>(M1);
            M2WavesList = new List<ArenaWave>(M2);
            M3WavesList = new List<ArenaWave>(M3);
            M4WavesList = new List<ArenaWave>(M4);

            H1WavesList = new List<ArenaWave>(H1);
            H2WavesList = new List<ArenaWave>(H2);
            H3WavesList = new List<ArenaWave>(H3);
            H4WavesList = new List<ArenaWave>(H4);

            // Each pool passes through ListP.Shuffle before its element 0 is taken, so which wave
            // of a pool plays depends on that call.
            ListP.Shuffle(E1WavesList);
            ListP.Shuffle(E2WavesList);
            ListP.Shuffle(E3WavesList);
            ListP.Shuffle(E4WavesList);

            ListP.Shuffle(M1WavesList);
            ListP.Shuffle(M2WavesList);
            ListP.Shuffle(M3WavesList);
            ListP.Shuffle(M4WavesList);

            ListP.Shuffle(H1WavesList);
            ListP.Shuffle(H2WavesList);
            ListP.Shuffle(H3WavesList);
            ListP.Shuffle(H4WavesList);

            // Resulting order by index: E1 to E4 at 0 to 3, BombWave1 at 4, RewardWave1 at 5, M1
            // to M4 at 6 to 9, BombWave2 at 10, RewardWave2 at 11, H1 to H4 at 12 to 15, BombWave3
            // at 16, LastWave at 17.
            waveList.Add(E1WavesList[0]);
            waveList.Add(E2WavesList[0]);
            waveList.Add(E3WavesList[0]);
            waveList.Add(E4WavesList[0]);
            waveList.Add(BombWave1);
            waveList.Add(RewardWave1);
            waveList.Add(M1WavesList[0]);
            waveList.Add(M2WavesList[0]);
            waveList.Add(M3WavesList[0]);
            waveList.Add(M4WavesList[0]);
            waveList.Add(BombWave2);
            waveList.Add(RewardWave2);
            waveList.Add(H1WavesList[0]);
            waveList.Add(H2WavesList[0]);
            waveList.Add(H3WavesList[0]);
            waveList.Add(H4WavesList[0]);
            waveList.Add(BombWave3);
            waveList.Add(LastWave);

            // Only the chosen waves stay referenced, through waveList.
            E1WavesList = null;
            E2WavesList = null;
            E3WavesList = null;
            E4WavesList = null;
            M1WavesList = null;
            M2WavesList = null;
            M3WavesList = null;
            M4WavesList = null;
            H1WavesList = null;
            H2WavesList = null;
            H3WavesList = null;
            H4WavesList = null;
        }
        else
        {
            waveList.Add(testWave);
            waveList.Add(RewardWave2);
        }
        // Subscribed in both modes, so RewardTrigger must be assigned either way.
        RewardTrigger.Triggered += new TriggerEvent(RewardTrigger_Triggered);
    }

    void RewardTrigger_Triggered(GameTrigger trigger, EventArgs args)
    {
        // Advancing here rather than in WaveCompleted makes the next StartWave pick the wave after
        // the one just finished.
        this.waveNumber++;
        fireRewardPickedUpEvent(null);
    }


    void Update()
    {
        

    }

    IEnumerator StartWave(bool CompletedLastWave)
    {
        // The label is one-based: waveNumber 0 shows 1.
        WaveNumberLabel.text = (waveNumber + 1).ToString();

        yield return new WaitForSeconds(0.5f);

        // waveNumber must stay below waveList.Count, which is 18 normally and 2 in test mode.
        currentWave = waveList[waveNumber];
        this.IsFinalWave = currentWave.IsFinalWave;
        this.IsRewardWave = currentWave.IsRewardWave;

        currentWave.gameObject.SetRecursivelyActive(true);
    }
     
    public void WaveCompleted()
    {
        // Hazards are searched across the whole scene, not only under the current wave, so ones
        // left by any wave are stopped or removed.
        foreach (CanonDrain drain in UnityEngine.Object.FindObjectsOfType(typeof(CanonDrain)))
        {
            drain.AbortCyvitraDrain();
        }

        foreach (AutoCanon cannon in UnityEngine.Object.FindObjectsOfType(typeof(AutoCanon)))
        {
            cannon.StopCoroutines();
        }

        foreach (TurretGuard turret in UnityEngine.Object.FindObjectsOfType(typeof(TurretGuard)))
        {
            turret.Remove();
        }

        // Completed fires before the wave's own remains are removed and the reward is shown.
        fireCompletedEvent(null);

        currentWave.RemoveWaveRemains();
        SpawnWaveReward();
    }

    void RemoveWaveRemains()
    {
        // Hides the first FryRageParticles object found in the scene, then runs the current wave's
        // cleanup.
        UnityEngine.Object flipreParticles = UnityEngine.Object.FindObjectOfType(typeof(FryRageParticles));
        
        if (flipreParticles)
        {
            ((FryRageParticles)flipreParticles).gameObject.SetRecursivelyActive(false);
        }

        currentWave.RemoveWaveRemains();
    }

    void SpawnWaveReward()
    {
        WaveReward.SetRecursivelyActive(true);
    }

    protected void fireFailedEvent(EventArgs args)
    {
        if (Failed != null)
        {
            Failed(args);
        }
    }

    protected void fireCompletedEvent(EventArgs args)
    {
        if (Completed != null)
        {
            Completed(args);
        }
    }

    protected void fireRewardPickedUpEvent(EventArgs args)
    {
        if (RewardPickedUp != null)
        {
            RewardPickedUp(args);
        }
    }

    public void GameOver()
    {
        completedGame = false;

        // Deactivates the generator's whole hierarchy, including anything parented under it.
        gameObject.SetRecursivelyActive(false);
    }
    // Player managed to beat the last level of the game
    public void GameCompleted()
    {
        completedGame = true;
        
    }
}
