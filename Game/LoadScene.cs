/*
 * On entering, asks GameManager to load the scene named by Scene, then finishes at once.
 */
using UnityEngine;

[HutongGames.PlayMaker.ActionCategory("_Paladin")]
public class LoadScene : HutongGames.PlayMaker.FsmStateAction {
    [HutongGames.PlayMaker.RequiredField]
    public string Scene;

    public override void OnEnter()
    {
        GameManager.Instance.LoadScene(Scene);
        Finish();
        base.OnEnter();
    }

    public override void Reset()
    {
        // Reset leaves the scene name empty, so it has to be filled in before use.
        Scene = string.Empty;
    }
}
