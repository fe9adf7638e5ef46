/*
 * On entering, asks GameManager to start the level that matches Scene, then finishes at once.
 */
using UnityEngine;

[HutongGames.PlayMaker.ActionCategory("_Paladin")]
public class LoadGameLevel : HutongGames.PlayMaker.FsmStateAction 
{
    [HutongGames.PlayMaker.RequiredField]
	public LevelName Scene;
	
    public override void OnEnter()
    {
        GameManager.Instance.StartLevel(GameManager.Instance.GetLevel(Scene));
        Finish();
        base.OnEnter();
    }

    public override void Reset()
    {
		// Mandrake is the default level when the action is reset.
		Scene = LevelName.Mandrake;
    }
}
