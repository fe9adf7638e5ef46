using UnityEngine;

/// <summary>
/// Victory panel of the Panda run (LevelName.Riddler, prefab "GUI/VictoryPanelRiddler"). It shows
/// the distance run, counts the level's score up (distance and points, see
/// PointsManager.TotalPointsBonusLevel) while lighting the stars it earns, then waits for OK before
/// handing back to IngameGUIControllerNgui. The first OK or submit only ends the count.
/// </summary>
public class PandaVictoryPanelController : ScoreVictoryPanelController<PandaVictoryPanelController>
{
	public UILabel DistanceLabel;

	protected override int ReadTotal()
	{
		int total = SingletonMonoBehaviour<PointsManager>.Instance.TotalPointsBonusLevel;
		DistanceLabel.text = SingletonMonoBehaviour<PointsManager>.Instance.TraveledDistance.ToString();
		return total;
	}
}
