/*
 * Finishes as soon as its state is entered, doing nothing else.
 */
using HutongGames.PlayMaker;

[ActionCategory("Lumenfield_DontUse")]
public class StopMomo : FsmStateAction
{
    public override void OnEnter()
    {
        base.OnEnter();
        this.Finish();
    }

    public override void Reset(){}
}
