/*
 * Opens or closes Gate if it is set. Otherwise it does the same to Door, where Instant opens at
 * once and Silent is passed on closing. Gate takes priority when both are set, and the action
 * finishes on entry.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("_Paladin_Gameplay")]
public class SetGateOpen : FsmStateAction
{
    public Gate Gate;
	public Door Door;
	public bool SetOpen = true;
	public bool Instant;
	public bool Silent;

    public override void OnEnter() 
	{   
		if (Gate != null)
		{
            if (SetOpen)
                Gate.OpenGate();
            else
                Gate.CloseGate();
		}
		else if (Door != null)
		{
			if (SetOpen)
			{
				if (Instant)
				{
					Door.OpenDoorInstant();
				}
				else
				{
                	Door.OpenDoor();
				}
			}
			else
            	Door.CloseDoor(Silent);
		}
		else
		{
			Debug.Log("There is no Gate selected!");             
		}   

		base.OnEnter();
		Finish();
	}

	public override void Reset()
	{
	}
}
