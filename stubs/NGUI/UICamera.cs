// Stand-in for NGUI 2.x UICamera (see README), with the project's patched
// SetSelectedObjectAndStartObject. Nothing is ray-cast: the host (Player, tests) says which object
// the user clicks, drags, hovers or which key goes to the selection, and UICamera delivers NGUI's
// messages (OnHover, OnPress, OnSelect, OnClick, OnDrag, OnKey) by SendMessage; arrow and submit keys
// pressed (Input) reach the selection as OnKey / a click, as NGUI's keyboard navigation sends them.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	static GameObject mSel;
	static GameObject mStart;
	static GameObject mHover;

	/// <summary>
	/// True while a text input has the keyboard; this stand-in has none, so it stays false unless
	/// the host sets it.
	/// </summary>
	public static bool inputHasFocus = false;

	/// <summary>
	/// The selected object. Setting it sends OnSelect(false) to the old one and OnSelect(true) to
	/// the new one.
	/// </summary>
	public static GameObject selectedObject
	{
		get { return mSel; }
		set
		{
			if (mSel == value) return;
			GameObject old = mSel;
			mSel = value;
			if (old != null) Notify(old, "OnSelect", false);
			// A receiver of OnSelect(false) may already have moved the selection elsewhere.
			if (value != null && mSel == value) Notify(value, "OnSelect", true);
		}
	}

	/// <summary>
	/// Selects go and remembers it as the object key navigation starts from when nothing active
	/// is selected.
	/// </summary>
	public static void SetSelectedObjectAndStartObject(GameObject go)
	{
		mStart = go;
		selectedObject = go;
	}

	static UICamera mKeyCamera;
	static readonly KeyCode[] mNavigationKeys = { KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.RightArrow,
		KeyCode.Return, KeyCode.KeypadEnter, KeyCode.JoystickButton0 };

	/// <summary>
	/// The arrow and submit keys pressed this frame go to the selection as Key sends them, through one UICamera of
	/// the scene (the first one that updates while the one before is gone or switched off).
	/// </summary>
	void Update()
	{
		if (mKeyCamera == null || !mKeyCamera.enabled || !mKeyCamera.gameObject.activeInHierarchy) mKeyCamera = this;
		if (mKeyCamera != this) return;
		foreach (KeyCode key in mNavigationKeys)
			if (Input.GetKeyDown(key)) Key(key);
	}

	// ---- Host API: the Player and the tests stand for the user's pointer and keyboard. ----

	/// <summary>
	/// A mouse click on go: OnHover(true), OnPress(true), selection, OnPress(false), OnClick.
	/// False (nothing sent) when go is missing or inactive.
	/// </summary>
	public static bool Click(GameObject go)
	{
		if (!NGUITools.GetActive(go)) return false;
		Hover(go, true);
		Notify(go, "OnPress", true);
		selectedObject = go;
		Notify(go, "OnPress", false);
		Notify(go, "OnClick", null);
		return true;
	}

	/// <summary>
	/// A key press for the selection. When nothing active is selected, the start object is
	/// selected first. Return, KeypadEnter and JoystickButton0 submit: OnPress(true),
	/// OnPress(false), OnClick; every other key is sent as OnKey(key). False when there is no
	/// active object to send to.
	/// </summary>
	public static bool Key(KeyCode key)
	{
		if (!NGUITools.GetActive(mSel) && NGUITools.GetActive(mStart)) selectedObject = mStart;
		GameObject go = mSel;
		if (!NGUITools.GetActive(go)) return false;

		if (key == KeyCode.Return || key == KeyCode.KeypadEnter || key == KeyCode.JoystickButton0)
		{
			Notify(go, "OnPress", true);
			Notify(go, "OnPress", false);
			Notify(go, "OnClick", null);
		}
		else
		{
			Notify(go, "OnKey", key);
		}
		return true;
	}

	/// <summary>
	/// The pointer enters (on) or leaves go. Entering a new object first sends OnHover(false) to
	/// the one it leaves.
	/// </summary>
	public static void Hover(GameObject go, bool on)
	{
		if (on)
		{
			if (mHover == go) return;
			GameObject old = mHover;
			mHover = go;
			if (old != null) Notify(old, "OnHover", false);
			if (go != null) Notify(go, "OnHover", true);
		}
		else
		{
			if (mHover == go) mHover = null;
			if (go != null) Notify(go, "OnHover", false);
		}
	}

	static void Notify(GameObject go, string message, object arg)
	{
		if (!NGUITools.GetActive(go)) return;
		if (arg == null) go.SendMessage(message, SendMessageOptions.DontRequireReceiver);
		else go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
	}
}
