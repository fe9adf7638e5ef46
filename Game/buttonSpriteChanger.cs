/*
 * Shows keyboard or gamepad variants of a button and a back sprite, following
 * GameInput.Instance.KeyboardUsed at start and each frame. A switch activates one pair,
 * deactivates the other, and moves a UI selection on the hidden button to its visible counterpart.
 */
using UnityEngine;

public class buttonSpriteChanger : MonoBehaviour
{
	private enum EControllerType
	{
		eControllerTypeKeyboard = 0,
		eControllerTypeGamepad = 1
	}

	public GameObject m_ButtonSpriteKeyboard;

	public GameObject m_ButtonSpriteGamepad;

	public GameObject m_ButtonBackSpriteKeyboard;

	public GameObject m_ButtonBackSpriteGamepad;

	private EControllerType m_ControllerType = EControllerType.eControllerTypeGamepad;

	private void Start()
	{
		if (GameInput.Instance.KeyboardUsed)
		{
			SwitchToKeyboard();
		}
		else
		{
			SwitchToGamepad();
		}
	}

	private void SwitchToKeyboard()
	{
		m_ControllerType = EControllerType.eControllerTypeKeyboard;
		// Unity object truthiness skips unassigned or destroyed fields, so any of the four may be
		// left empty.
		if (m_ButtonSpriteKeyboard)
		{
			m_ButtonSpriteKeyboard.SetRecursivelyActive(true);
		}
		if (m_ButtonSpriteGamepad)
		{
			m_ButtonSpriteGamepad.SetRecursivelyActive(false);
		}
		if (m_ButtonBackSpriteKeyboard)
		{
			m_ButtonBackSpriteKeyboard.SetRecursivelyActive(true);
		}
		if (m_ButtonBackSpriteGamepad)
		{
			m_ButtonBackSpriteGamepad.SetRecursivelyActive(false);
		}
		// Only the front button's selection is carried over; a selected back sprite is left as is.
		if (UICamera.selectedObject == m_ButtonSpriteGamepad)
		{
			UICamera.selectedObject = m_ButtonSpriteKeyboard;
		}
	}

	private void SwitchToGamepad()
	{
		m_ControllerType = EControllerType.eControllerTypeGamepad;
		if (m_ButtonSpriteKeyboard)
		{
			m_ButtonSpriteKeyboard.SetRecursivelyActive(false);
		}
		if (m_ButtonSpriteGamepad)
		{
			m_ButtonSpriteGamepad.SetRecursivelyActive(true);
		}
		if (m_ButtonBackSpriteKeyboard)
		{
			m_ButtonBackSpriteKeyboard.SetRecursivelyActive(false);
		}
		if (m_ButtonBackSpriteGamepad)
		{
			m_ButtonBackSpriteGamepad.SetRecursivelyActive(true);
		}
		if (UICamera.selectedObject == m_ButtonSpriteKeyboard)
		{
			UICamera.selectedObject = m_ButtonSpriteGamepad;
		}
	}

	/// <summary>
	/// Reapplies the mode every frame with no change check, so a switch of input device shows
	/// within one frame.
	/// </summary>
	private void Update()
	{
		if (GameInput.Instance.KeyboardUsed)
		{
			SwitchToKeyboard();
		}
		else if (!GameInput.Instance.KeyboardUsed)
		{
			SwitchToGamepad();
		}
	}
}
