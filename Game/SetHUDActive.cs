/*
 * On entry shows or hides the HUD, and activates the boss bar of type ShowBossBar or deactivates
 * it for None. Without a HUDController it only logs, and it finishes at once.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("_Paladin_Interface")]
public class SetHUDActive : FsmStateAction
{
	public bool Activate = true;
	public BossBarType ShowBossBar;
	
	public override void OnEnter() 
	{   
		if (HUDController.Instance)
		{
			if (Activate)
				HUDController.Instance.Show();
			else
				HUDController.Instance.Hide();
			
			// The boss bar call runs whether the HUD was shown or hidden.
			if (ShowBossBar != BossBarType.None)
				HUDController.Instance.ActivateBossBar(ShowBossBar);
			else
				HUDController.Instance.DeactivateBossBar();
			}
		else
		{
			Debug.Log("There is no HUDController!");             
		}   
		
		Finish();
		base.OnEnter();
	}
	
	public override void Reset()
	{
		Activate = true;
	}
}
