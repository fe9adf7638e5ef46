using UnityEngine;

/// <summary>
/// Set the current level to 'BeenPlayed' in the Progressionmanager
/// Used when the guide starts the game preferably
/// </summary>
[HutongGames.PlayMaker.ActionCategory("_Paladin")]
public class SetBeenPlayed : HutongGames.PlayMaker.FsmStateAction
{
    /// <summary>
    /// Marks whichever level GameManager reports as current.
    /// </summary>
    public override void OnEnter()
    {
        ProgressionManager.Instance.SetBeenPlayed(GameManager.Instance.CurrentLevel);
        Finish();
        base.OnEnter();;
    }

    public override void Reset()
    {
    }
}
