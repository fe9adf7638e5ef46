/*
 * Instantiates the stats, game, achievement and animation-curve prefabs in that order, and only
 * while no GameManager exists. GameManager survives scene loads, so this happens once.
 */
using UnityEngine;

public class InitManagers : MonoBehaviour
{
	public GameObject GameMngr;
	public GameObject AchievementManager;
	public GameObject AnimationCurves;
    public GameObject StatsManager;
	
	void Awake ()
	{
		if (GameManager.Instance == null)
		{
            Instantiate(StatsManager);
			Instantiate(GameMngr);
            Instantiate(AchievementManager);
            Instantiate(AnimationCurves);
		}
	}
}
