/*
 * Completes once numBlocks blocks have broken. The blocks counted include every BreakableBlock in
 * the level, even the stalactite blocks that start inactive. StartChallenge gathers blocks from
 * the StalactiteGroup and from the scene into one list without duplicates, and subscribes to each
 * block's Triggered event. onBlockBroke counts breaks and updates the remaining count until the
 * target is reached.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DestroyMultipleBlocksChallenge : Challenge
{
    /// <summary>
    /// The target number of breaks, not the number of blocks found. It may be smaller than the
    /// number of blocks available.
    /// </summary>
    public int numBlocks = 50;
    int blocksBroke;

    public override string Formatted_Failed_sentence
    {
        get
        {
            return string.Format(base.Formatted_Failed_sentence, blocksBroke, numBlocks);
        }
    }

    public override string Formatted_Update_Sentence
    {
        get
        {
            return string.Format(base.Formatted_Update_Sentence, numBlocks - blocksBroke);
        }
    }

    public override string Formatted_Description
    {
        get
        {
            return string.Format(base.Formatted_Description, numBlocks);
        }
    }

    public override string Formatted_Briefing
    {
        get
        {
            return string.Format(base.Formatted_Briefing, numBlocks);
        }
    }

    public override void StartChallenge()
    {
        blocksBroke = 0;

        List<BreakableBlock> blocks = new List<BreakableBlock>();

        // Requires a StalactiteGroup in the scene. Otherwise stals is null and the next call
        // throws.
        StalactiteGroup stals = (StalactiteGroup)FindObjectOfType(typeof(StalactiteGroup));

        // Passing true includes inactive children, which FindObjectsOfType skips. An active
        // stalactite block is found by both calls but is listed once.
        UnityEngine.Object[] stalBlocks = stals.GetComponentsInChildren(typeof(BreakableBlock), true);
        foreach (BreakableBlock b in stalBlocks)
        {
            blocks.Add(b);
        }

        UnityEngine.Object[] otherBlocks = FindObjectsOfType(typeof(BreakableBlock));
        foreach (UnityEngine.Object o in otherBlocks)
        {
            // The Contains check keeps a block from being subscribed twice, which would count its
            // break twice.
            if (!blocks.Contains((BreakableBlock)o))
                blocks.Add((BreakableBlock)o);
        }

        foreach (BreakableBlock b in blocks)
        {
            b.Triggered += onBlockBroke;
        }

        base.StartChallenge();
    }

    void onBlockBroke(GameTrigger trigger, EventArgs args)
    {
        // Incremented before the completion check, so counting continues past the target while the
        // HUD text stops changing.
        blocksBroke++;
        
        if (!challengeCompleted)
        {
            if (blocksBroke >= numBlocks)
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
