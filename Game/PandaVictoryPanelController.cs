/*
 * Supplies the bonus level total to the panel.
 */
using UnityEngine;

public class PandaVictoryPanelController : ScoreVictoryPanelController<PandaVictoryPanelController>
{
	public UILabel DistanceLabel;

	protected override int ReadTotal()
	{
		int total = SingletonMonoBehaviour<PointsManager>.Instance.TotalPointsBonusLevel;
		// Reading the total also shows the distance traveled; DistanceLabel must be assigned.
		DistanceLabel.text = SingletonMonoBehaviour<PointsManager>.Instance.TraveledDistance.ToString();
		return total;
	}
}
