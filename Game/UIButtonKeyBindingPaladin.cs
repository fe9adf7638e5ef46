/*
 * Sends the same press and click messages as a plain key binding, but asks GameInput whether each
 * of two input types fired. keyDown fires the press, and keyUp fires the release followed by the
 * click.
 */
using UnityEngine;

[AddComponentMenu("Game/UI/Button Key Binding")]
public class UIButtonKeyBindingPaladin : MonoBehaviour
{
	public InputType keyDown;
	public InputType keyUp;
	public bool disableForKeyboard = false;


	void Update()
	{
		// When disableForKeyboard is set, nothing fires while GameInput reports keyboard use, even
		// if the UI has no focus.
		if(disableForKeyboard && GameInput.Instance.KeyboardUsed)
		{
			return;
		}

		if (!UICamera.inputHasFocus)
		{
			if (GameInput.Instance.GetInputFromType(keyDown)) SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			if (GameInput.Instance.GetInputFromType(keyUp)) 
			{
				SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
				SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
