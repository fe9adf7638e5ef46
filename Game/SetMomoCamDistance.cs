/*
 * Sets MomoCam's distance to Distance. With a positive Duration it keeps the old distance and
 * restores it after Duration seconds, or at once when the back button is pressed, and then
 * finishes. With zero Duration the change stays and the action finishes on entry.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("Paladin_DontUse")]
public class SetMomoCamDistance : FsmStateAction
{
	public FsmFloat Distance = 100;
	public FsmFloat Duration = 0;
	public bool Skippable = true;
	
	private float oldDistance = 0;
	private float timer = 0;
	
	public override void OnEnter()
	{
		if (Duration.Value > 0)
		{
			timer = 0;
			oldDistance = MomoCam.Instance.DistanceCameraMomo;
			MomoCam.Instance.SetDistance(Distance.Value);
		}
		else
		{
			MomoCam.Instance.SetDistance(Distance.Value);
			Finish();
		}
		
		base.OnEnter();
	}
	
	public override void OnUpdate()
	{
		if (GameInput.Instance.BackButtonDown){
                    // timer set to Duration passes the check below this frame, because deltaTime
                    // is added first.
                    timer = Duration.Value;
                }
		
		timer += Time.deltaTime;
		
		if (timer > Duration.Value)
		{	
			MomoCam.Instance.SetDistance(oldDistance);
			Finish();
		}
		
		base.OnUpdate();
	}
	
	public override void Reset()
	{
		Distance = 100;
		Duration = 0;
		Skippable = true;
		
		oldDistance = 0;
		timer = 0;
	}
}
