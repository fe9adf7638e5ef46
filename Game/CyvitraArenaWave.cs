/*
 * A wave built around a second BallController. Start subscribes to the wave's triggers and
 * launches that ball, and the cleanup hides the ball, its shadow and its visuals before the shared
 * wave cleanup runs.
 */
using UnityEngine;

public class CyvitraArenaWave : ArenaWave
{
    public BallController cyvitra;

    public override void RemoveWaveRemains()
    {
        cyvitra.StopAllCoroutines();
        cyvitra.RemoveFromCamera();
        cyvitra._roller.stopSound();
        cyvitra.GetComponentInChildren<BallInAirControl>().ShadowObject.gameObject.SetRecursivelyActive(false);
        cyvitra._pinballVisualsTransform.parent.gameObject.SetRecursivelyActive(false);
        cyvitra.gameObject.SetRecursivelyActive(false);
       
        base.RemoveWaveRemains();
    }

    protected override void Start()
    {
        // base.Start is not called, so attachEvents is called directly to keep trigger-based
        // completion working.
        attachEvents();

        cyvitra.ActivatePhysics(110f, ShootDirection.North);
        cyvitra.DeactivateIdling();
    }
}
