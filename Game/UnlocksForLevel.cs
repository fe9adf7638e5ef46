/*
 * Applies the progression unlocks for the current level when its state is entered, then finishes
 * at once.
 */
using HutongGames.PlayMaker;

[ActionCategory("_Lumenfield")]
public class UnlocksForLevel : FsmStateAction
{
    public override void OnEnter()
    {
        SingletonMonoBehaviour<ProgressionManager>.Instance.DoUnlocksForLevel(GameManager.Instance.CurrentLevel);

        base.Finish();
        base.OnEnter();
    }
	
	public override void Reset()
	{
	}
}
