/*
 * A PlayMaker action that pauses or resumes play on entering its state by turning every Flipper in
 * the scene off or on and pausing, resuming or starting the points counter, then finishes at once.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("_Paladin_Gameplay")]
public class SetGameTimePause : FsmStateAction
{
	[HutongGames.PlayMaker.Tooltip("Forces the time to start runnning. Use this to start when there is no plunger")]
	public bool ForceStart;
	
	public bool pause = true;
	
	public SetGameTimePause()
	{
	}
	
	public override void OnEnter()
	{
		Flipper[] flippers = UnityEngine.Object.FindObjectsOfType(typeof(Flipper)) as Flipper[];
		if(pause)
		{
			foreach(Flipper flipper in flippers)
			{
				flipper.enabled = false;
			}	
			
			PointsManager.Instance.PausePointsCounter();
		}
		else
		{
			foreach(Flipper flipper in flippers)
			{
				flipper.enabled = true;
			}
			
			if(ForceStart)
			{
				// A PlayMaker of zero makes ForceStart start the counter; any other value resumes
				// it.
				if(PointsManager.Instance.PlayTime != 0)
				{
					PointsManager.Instance.ResumePointsCounter();
				}
				else
				{
					PointsManager.Instance.StartPointsCounter();
				}
			}
			else
			{
				// Without ForceStart, a zero PlayTime leaves the counter stopped.
				if(PointsManager.Instance.PlayTime != 0)
				{
					PointsManager.Instance.ResumePointsCounter();
				}
			}
		}
		
		base.OnEnter();
		Finish();
	}
	
	public override void Reset()
	{
		// ForceStart keeps its value.
		pause = true;
	}	
}
