// Stand-in for NGUI 2.x UIImageButton (see README): swaps its target's sprite name by button state.
using UnityEngine;

public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;

	[SerializeField] bool mHovered;
	[SerializeField] bool mPressed;

	void OnEnable()
	{
		if (target == null) target = GetComponentInChildren<UISprite>();
		UpdateImage();
	}

	void OnHover(bool isOver)
	{
		mHovered = isOver;
		UpdateImage();
	}

	void OnPress(bool pressed)
	{
		mPressed = pressed;
		UpdateImage();
	}

	void OnSelect(bool selected)
	{
		UpdateImage();
	}

	/// <summary>
	/// Shows the pressed sprite while pressed, the hover sprite while hovered or selected, else
	/// the normal one. Public: the scripts call it after changing the sprite names.
	/// </summary>
	public void UpdateImage()
	{
		if (target == null) return;

		if (mPressed) target.spriteName = pressedSprite;
		else if (mHovered || UICamera.selectedObject == gameObject) target.spriteName = hoverSprite;
		else target.spriteName = normalSprite;
	}
}
