using UnityEngine;

/// <summary>
/// The pause menu of a level, shown and hidden by IngameGUIControllerNgui. Its buttons call
/// IngameGUIControllerNgui's OnResumeClick, OnRestartClick and OnMenuClick.
/// </summary>
public class PausePanelController : UIPanelController<PausePanelController>
{
	/// <summary>
	/// Selected when the menu opens, so keys and pads start on it.
	/// </summary>
	public GameObject ButtonToSelect;

	public override void Show()
	{
		base.Show();
		if (ButtonToSelect != null)
			UICamera.selectedObject = ButtonToSelect;
	}
}
