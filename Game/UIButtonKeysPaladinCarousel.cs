/*
 * Keeps a carousel in step with menu navigation. When this button becomes selected, the carousel
 * moves to the index held by the parent's level button.
 */
using UnityEngine;
using System;

public class UIButtonKeysPaladinCarousel : UIButtonKeysPaladin
{
	public UICarousel carousel;
	
	public override void SelectGameObject(GameObject go, MenuDirection dir)
	{
		base.SelectGameObject(go, dir);
	}
	
	void OnSelect(bool b)
    {
        if (b)
        {
            carousel.SetSelectedIndex(base.transform.parent.GetComponent<UILevelButtonNgui>().Index, true, false);
        }
    }
}
