using UnityEngine;

/// <summary>
/// The size of NGUI's virtual screen, in UI units. The UI is laid out for 1024 x 768 (4:3): the
/// height stays 768 on every screen, and the width follows the screen's aspect, so a 4:3 screen
/// gives 1024 and a 16:9 screen about 1365.
/// </summary>
public static class CameraAdjusterNGUI
{
	private const float designHeight = 768f;
	private const float designAspect = 4f / 3f;

	public static float GameWidth
	{
		get
		{
			if (Screen.width <= 0 || Screen.height <= 0)
				return designHeight * designAspect;
			return designHeight * Screen.width / Screen.height;
		}
	}

	public static float GameHeight
	{
		get { return designHeight; }
	}
}
