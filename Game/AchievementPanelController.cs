/*
 * Shows a timed achievement popup. Show activates the panel and starts a coroutine that loads the
 * icon material by ID and plays the animation forward. After four seconds it plays the animation
 * backward, then unloads the material and hides the panel.
 */
using UnityEngine;
using System.Collections;

public class AchievementPanelController : UIPanelController<AchievementPanelController>
{
	public Animation AchievementAnim;
	public UITexture Icon;
	public UILabel Name;
	public AudioClip AchievementSound;
	
	
	private void HideAchievement()
	{
		AchievementAnim.gameObject.SetActive(false);
	}
	
	private IEnumerator ShowAchievement(string ID,string text)
	{			
		Material m = (Material)Resources.Load("Materials/Achievements/"+ID);
		Icon.material = m;
		Name.text = text;
		
		AchievementAnim[AchievementAnim.clip.name].speed = 1;
		AchievementAnim[AchievementAnim.clip.name].time = 0;
		AchievementAnim.Play();
		
		SingletonMonoBehaviour<AudioManager>.Instance.Play(AchievementSound);
		
		yield return new WaitForSeconds(4f);	
		
		
		// Playing the same clip at speed -1 from its end reverses the intro, so no separate outro
		// clip is needed.
		AchievementAnim[AchievementAnim.clip.name].speed = -1;
		AchievementAnim[AchievementAnim.clip.name].time = AchievementAnim.clip.length;
		AchievementAnim.Play();
		
		yield return new WaitForSeconds(AchievementAnim.clip.length + 0.1f);
		
 
		Resources.UnloadAsset(m);
		m = null;
		Icon.material = null;
		Hide();
		
	}
		
	public void Show(string ID,string text)
	{
		Show();
		StartCoroutine(ShowAchievement(ID,text));
	}
}
