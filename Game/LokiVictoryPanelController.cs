/*
 * Supplies the Loki level point total to the score victory panel.
 */
using UnityEngine;

public class LokiVictoryPanelController : ScoreVictoryPanelController<LokiVictoryPanelController>
{
	protected override int ReadTotal()
	{
		return SingletonMonoBehaviour<PointsManager>.Instance.TotalPointsLokiLevel;
	}
}
