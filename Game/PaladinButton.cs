/*
 * Gives a button selection and press feedback by toggling a scale tween, fixed scales and a child
 * NGUIColorChanger's animation from Update and OnPress.
 */
using UnityEngine;

public class PaladinButton : MonoBehaviour
{
	public UITweener tween;

	private NGUIColorChanger changer;

	private bool isPressed;

	public Vector3 unpressedScale = Vector3.one;

	public Vector3 pressedScale = new Vector3(0.9f, 0.9f, 0.9f);

	private void Awake()
	{
		if (tween == null)
		{
			tween = GetComponent<UITweener>();
		}
		changer = GetComponentInChildren<NGUIColorChanger>();
	}

	private void Update()
	{
		if (tween != null)
		{
			if (UICamera.selectedObject == base.gameObject)
			{
				// The tween's enabled state doubles as a started flag, so the animation plays once
				// per selection rather than every frame.
				if (!tween.enabled)
				{
					tween.enabled = true;
					if (changer != null)
					{
						changer.gameObject.SetActive(true);
						StartCoroutine(AnimationExtensions.Play(changer.gameObject.animation, changer.gameObject.animation.clip.name, false, null));
					}
				}
			}
			else
			{
				// Leaving selection stops the tween and resets the scale, which also re-arms the
				// start above.
				tween.enabled = false;
				tween.gameObject.transform.localScale = unpressedScale;
			}
		}
	}

	private void OnPress(bool b)
	{
		isPressed = b;
		if (b && !(tween == null))
		{
			// Disabling the tween lets pressedScale hold; if the button is still selected, the
			// next Update re-enables it.
			tween.enabled = false;
			tween.gameObject.transform.localScale = pressedScale;
			if (changer != null && changer.gameObject != null && changer.gameObject.animation != null && changer.gameObject.animation.clip != null)
			{
				StartCoroutine(AnimationExtensions.Play(changer.gameObject.animation, changer.gameObject.animation.clip.name, false, null));
			}
		}
	}
}
