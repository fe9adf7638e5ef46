/*
 * Completes when every BreakableBlock present at level start has broken. StartChallenge counts the
 * blocks while subscribing to their Triggered events. onBlockBroke counts breaks and shows the
 * blocks remaining, for example 3 after 7 of 10.
 */
using UnityEngine;
using System;

public class DestroyAllBlocksChallenge : Challenge
{
    int numBlocks;
    int blocksBroke;

    public override string Formatted_Failed_sentence
    {
        get
        {
            // Fills {0} with the blocks broken and {1} with the total found at start.
            return string.Format(base.Formatted_Failed_sentence, blocksBroke, numBlocks);
        }
    }

    public override string Formatted_Update_Sentence
    {
        get
        {
            return string.Format(base.Formatted_Update_Sentence,numBlocks - blocksBroke);
        }
    }

    public override void StartChallenge()
    {
        numBlocks = 0;
        blocksBroke = 0;

        UnityEngine.Object[] blocks = FindObjectsOfType(typeof(BreakableBlock));
        foreach (UnityEngine.Object o in blocks)
        {
            ((BreakableBlock)o).Triggered += onBlockBroke;
            numBlocks++;
        }

        base.StartChallenge();
    }

    void onBlockBroke(GameTrigger trigger, EventArgs args)
    {
        // Not gated on the flags, so each break after completion shows the completed sentence
        // again.
        blocksBroke++;
       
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
