/*
 * Adds a slide-out toggle to keyboard menu navigation. Left and right moves close the toggle
 * before selecting the neighbour. Up is allowed only while the toggle is open, or when no toggle
 * is set. A click moves on only while the toggle is open. Selecting an inactive target hands the
 * move to that target's own navigation in the same direction.
 */
using UnityEngine;

public class UIButtonKeysPaladinToggle : UIButtonKeysPaladin
{
	public UISlideoutToggle toggle;
	
	/// <summary>
	/// The single-argument selection from the base class comes here, leaves the toggle open and
	/// uses the click direction.
	/// </summary>
	protected override void SelectGameObject(GameObject go)
	{
		SelectGameObject(go, false, MenuDirection.click);
	}
	
	void SelectGameObject(GameObject go, bool closeToggle, MenuDirection dir)
	{ 
		if(closeToggle && toggle != null)
		{
			toggle.Close();
		}
		
		if(go.activeInHierarchy)
		{
			UICamera.SetSelectedObjectAndStartObject(go);
		}
		else
		{
			// An inactive object can't take selection, so its own component picks its neighbour in
			// direction dir and selects that neighbour instead.
			UIButtonKeysPaladin comp = go.GetComponent<UIButtonKeysPaladin>();
			
			comp.SelectGameObject(comp.GetObject(dir).gameObject, dir);
		}
	}
	
	public override void OnKey(KeyCode key)
    {
        // Keys are ignored while this component is disabled or its object is inactive.
        if (enabled && NGUITools.GetActive(gameObject))
        {
            switch (key)
            {
                case KeyCode.LeftArrow:
                    if (selectOnLeft != null)
                    {
                        SelectGameObject(selectOnLeft.gameObject, true, MenuDirection.left);
                    }
                    break;

                case KeyCode.RightArrow:
                    if (selectOnRight != null)
                    {
                        SelectGameObject(selectOnRight.gameObject, true, MenuDirection.right);
                    }
                    break;


                case KeyCode.UpArrow:
                    {
                        if (toggle != null)
                        {
                            if ((selectOnUp != null) && toggle.toggled)
                            {
                                SelectGameObject(selectOnUp.gameObject);
                            }
                        }
                        else if ((selectOnUp != null))
                        {
                            SelectGameObject(selectOnUp.gameObject);
                        }
                    }
                    break;

                // Down, like up, leaves the toggle as it is.
                case KeyCode.DownArrow:
                    {
                        if (selectOnDown != null)
                        {
                            SelectGameObject(selectOnDown.gameObject);
                        }
                    }
                    break;
            }
        }
    }
	
	void OnClick()
    {	
		// With no toggle, or with the toggle closed, a click selects nothing.
		if(toggle != null && toggle.toggled)
		{
			if (enabled && selectOnClick != null)
	        {
	            SelectGameObject(selectOnClick.gameObject);
	        }
		}
    }
}
