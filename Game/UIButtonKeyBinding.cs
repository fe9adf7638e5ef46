/*
 * Turns a keyboard key into button messages: while no input has UI focus, key down sends
 * OnPress(true), and key up sends OnPress(false) and then OnClick.
 */
using UnityEngine;

[AddComponentMenu("Game/UI/Button Key Binding")]
public class UIButtonKeyBinding : MonoBehaviour
{
	public KeyCode keyCode;

	void Update()
	{
		if (!UICamera.inputHasFocus)
		{
			// KeyCode.None leaves the binding inactive, so no messages are sent.
			if (keyCode == KeyCode.None) return;

			if (UnityEngine.Input.GetKeyDown(keyCode)) SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			if (UnityEngine.Input.GetKeyUp(keyCode)) 
			{
				SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
				SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
