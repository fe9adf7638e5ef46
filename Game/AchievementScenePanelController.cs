/*
 * Counts every AchievementIcon in the scene once at start, asks AchievementManager which of their
 * achievements are complete, and writes completed and total into a localized format string. Each
 * frame the back input reloads the main scene.
 */
using UnityEngine;

public class AchievementScenePanelController : UIPanelController<AchievementScenePanelController> {

	public UILabel obtainedLabel;
	public string obtainedTranslationFile;
	public string obtainedTranslationID;

	void Start() 
	{
		AchievementIcon[] allIcons = FindObjectsOfType<AchievementIcon>();
		int total = allIcons.Length;
		int completed = 0;
		for (int i=0; i<allIcons.Length; i++)
		{
			// An icon whose achievement lookup returns null still counts toward the total but
			// never as completed.
			MomoAchievement momoAchievement = AchievementManager.Instance.GetMomoAchievement(allIcons[i].AchievementID);
			// The completed count fills the first format slot and the total the second.
			if(momoAchievement != null && momoAchievement.bDidComplete() ){
				completed++;
			}
		}
		obtainedLabel.text = string.Format(LocalizationEngine.GetString(obtainedTranslationFile,obtainedTranslationID), completed, total);
	}
	
	void Update()
	{
		if (GameInput.Instance.BackButtonDown)
		{
			OnBackClicked ();
		}
	}

	void OnBackClicked()
	{
		GameManager.Instance.LoadMain();
	}
}
