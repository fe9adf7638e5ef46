/*
 * Controls a cutscene overlay whose skip flag is set by a click and read through IsSkipped; Show
 * clears the flag, and Hide resets every child NGUIColorChanger to transparent white.
 */
using UnityEngine;
using System.Collections;

public class CutscenePanelController : UIPanelController<CutscenePanelController>
{
	private bool localSkip = false;
	private bool isVisible = false;
	
	void Start () 
	{		
	}
	
	void Update () 
	{
		
	}
	
	void Exit()
	{
	}
	
	public override void Show()
	{
		isVisible = true;
		DisableSkip();
		base.Show();
	}
	
	public void UnforcedHide()
	{
		isVisible = false;
		StartCoroutine(waitBeforeHide());
	}

	public override void Hide()
	{
		isVisible = false;
		
		foreach (NGUIColorChanger ngui in GetComponentsInChildren<NGUIColorChanger>())
		{
			ngui.color = new Color(1,1,1,0);
		}
		
		base.Hide();
	}
		
	
	private void OnClick()
	{
		EnableSkip();
		UnforcedHide();
	}
	
	public bool IsSkipped()
	{
		return localSkip;
	}
		
	public void EnableSkip()
	{
		localSkip = true;
	}
	
	public void DisableSkip()
	{
		localSkip = false;
	}
	
	private IEnumerator waitBeforeHide()
	{
		// Waiting one frame lets a Show in the same frame set isVisible again and cancel this
		// hide.
		yield return new WaitForEndOfFrame();
       
		if (!isVisible)
		{
			Hide();
		}
	}	
}
