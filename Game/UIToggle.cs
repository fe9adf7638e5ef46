/*
 * Cycles a button through the ButtonSprites entries, showing on Target the pressed or unpressed
 * sprite name for the current index; toggleBool reads any index above 0 as on.
 */
using UnityEngine;
using System;

[Serializable]
public class ButtonSprite
{
	public String UnpressedName;
	public String PressedName;
}

public class UIToggle : MonoBehaviour {
	
	public UISprite Target;
	public ButtonSprite[] ButtonSprites;
	
	public int toggleValue;
	public bool toggleBool {
		get{
			return toggleValue>0;
		}
		set{
			toggleValue = Convert.ToInt32(value);
		}
	}
	
	// Use this for initialization
	void OnEnable () {
		updateSprite(false);
	}
	
	void OnPress (bool isPressed) {
		updateSprite(isPressed);
	}

	public bool ToggleBoolClick()
	{
		return ToggleIntClick() > 0;	
	}
	
	public virtual int ToggleIntClick()
	{
		// Wraps around: with three sprites, 0 goes to 1, then 2, then back to 0.
		toggleValue = (toggleValue + 1) % ButtonSprites.Length;
		return toggleValue;	
	}
	
	public void updateSprite(bool isPressed)
	{
		if(isPressed)
		{
			Target.spriteName = ButtonSprites[toggleValue].PressedName;
		}
		else
		{
			Target.spriteName = ButtonSprites[toggleValue].UnpressedName;
		}
	}
	
	public void LoadState(bool pressed)
	{
		// Sets index 0 or 1 and shows the pressed sprite when true.
		toggleValue = Convert.ToInt32(pressed);
		updateSprite(pressed);
	}
}
