/*
 * Runs a hidden-gem sequence. Triggering the guard under the object tagged "Gem Owl" enables the
 * first auto cannon and reveals the gem. Picking up the gem completes the challenge and enables
 * the second cannon. StartChallenge looks up all four tagged objects, so each must exist in the
 * scene.
 */
using UnityEngine;
using System;

public class GemChallenge : Challenge
{
    AutoCanon autoCanon1;
    AutoCanon autoCanon2;
    GameObject gem;
    public override void StartChallenge()
    {
        GameObject owlStart = GameObject.FindGameObjectWithTag("Gem Owl");
        owlStart.GetComponentInChildren<Guard>().Triggered += onGuardTriggered;

        GameObject cannonObject = GameObject.FindGameObjectWithTag("Gem Canon 1");
        autoCanon1 = cannonObject.GetComponentInChildren<AutoCanon>();
        cannonObject = GameObject.FindGameObjectWithTag("Gem Canon 2");
        autoCanon2 = cannonObject.GetComponentInChildren<AutoCanon>();

        gem = GameObject.FindGameObjectWithTag("Hidden Gem");
        gem.GetComponentInChildren<HiddenGem>().Triggered += OnGemPickedup;

        base.StartChallenge();
    }

    void onGuardTriggered(GameTrigger trigger, EventArgs args)
    {
        autoCanon1.Enable();
        autoCanon1.MakeActive();
        spawnGem();
    }

    void spawnGem()
    {
        // Activates the gem hierarchy and enables its collider.
        gem.SetRecursivelyActive(true);
        gem.collider.enabled = true;
    }

    void OnGemPickedup(GameTrigger trigger, EventArgs args)
    {
        challengeCompleted = true;
        SetChallengeText(Formatted_Completed_Sentence);
        autoCanon2.Enable();
        autoCanon2.MakeActive();
    }
}
