/*
 * Forwards the victory panel's restart, menu and highscore button clicks to the
 * IngameGUIControllerNgui singleton.
 */
using UnityEngine;

public class VictoryPanelButtonController : MonoBehaviour {

	public void OnRestartClick()
	{
		SingletonMonoBehaviour<IngameGUIControllerNgui>.Instance.OnRestartClick();
	}
	public void OnMenuClick()
	{
		SingletonMonoBehaviour<IngameGUIControllerNgui>.Instance.OnMenuClick();
	}
	public void OnHighscoresClicked()
	{
		SingletonMonoBehaviour<IngameGUIControllerNgui>.Instance.OnHighscoresClicked();
	}
}
