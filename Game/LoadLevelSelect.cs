/*
 * On entering, tells GameManager to load the level select, then finishes at once.
 */
using UnityEngine;

[HutongGames.PlayMaker.ActionCategory("_Paladin")]
public class LoadLevelSelect : HutongGames.PlayMaker.FsmStateAction {
	
    public override void OnEnter()
    {
        GameManager.Instance.LoadLevelSelect();
        Finish();
        base.OnEnter();
    }

    public override void Reset()
    {
    }
}
