using UnityEngine;

/// <summary>
/// Victory panel of the Loki level (LevelName.Loki, prefab "GUI/VictoryPanelLoki"). It counts the
/// level's score up (PointsManager.TotalPointsLokiLevel) while lighting the stars it earns, then
/// waits for OK before handing back to IngameGUIControllerNgui. The first OK or submit only ends
/// the count.
/// </summary>
public class LokiVictoryPanelController : ScoreVictoryPanelController<LokiVictoryPanelController>
{
	protected override int ReadTotal()
	{
		return SingletonMonoBehaviour<PointsManager>.Instance.TotalPointsLokiLevel;
	}
}
