/*
 * Runs the arena end-of-level sequence: victorySequence fades in a level-specific blurred
 * background, counts the in-game points onto the score label with stars lighting at each
 * threshold, waits for OK, then hands control to IngameGUIControllerNgui. The count runs on a
 * helper object so it can be cancelled without stopping this panel's own sequence. The shared
 * timer links Update, addInGamePoints and wait, and okClicked is set by OnOKClick and consumed by
 * waitForOKClick.
 */
using UnityEngine;
using System.Collections;

public class ArenaVictoryPanelController : UIPanelController<ArenaVictoryPanelController>
{
	public GameObject VictoryContainer;
	public UILabel VictoryLabel;
	
	public UISprite Star1;
	public UISprite Star2;
	public UISprite Star3;

	public UILabel TotalScoreLabel;
	
	public UISprite NewHighscore;
	
	public UILabel NewHighScoreLabel;
	
	public UISprite TotalScoreBackground;
	public UITexture BlurryBackground;

	public AudioClip PointsCounter;
	public AudioClip PointsEnd;	
	public AudioClip TotalPointsEnd;	
	public AudioClip Percentage;
	public AudioClip Medal;
	public AudioClip Medal2;

	public float CountTime = 6.0f;
	public float TimeBetween = 1.0f;
	public float ScaleTime = 0.05f;

	private float bonusPoints; 
	private float shownBonusPoints;
	private float totalPoints; 
	private float timer;
	
	private bool okClicked;
		
	private MonoBehaviour coroutineHelper;
	
	private float previousPoints;
	
	public Animation MomoAnim;
	public UIImageButton okAndSkipButton;
	
	public string oKSpriteName1;
	public string skipSpriteName1;
	
	public GameObject BtnRestart;
	public GameObject BtnHiscore;
	
	private bool completedGame = false;
	
	void Start()
	{
		// A separate object lets scoreSequence call StopAllCoroutines on the count without ending
		// victorySequence, which runs on this component.
		coroutineHelper = new GameObject("arenaCoroutineHelper").AddComponent<CoroutineHelper>();
		BtnRestart.SetActive(false);
		BtnHiscore.SetActive(false);
	}
	
	void Update()
	{
		// The first press sets timer to CountTime, ending the count loop; a later press sets
		// CountTime + TimeBetween, ending the pause after it. With the defaults 6 and 1 that is 6,
		// then 7.
		if(GameInput.Instance.SubmitButtonDown)
		{
			if(timer < CountTime)
				timer = CountTime;
			else
				timer = CountTime + TimeBetween;
		}
	}
	public override void Show()
	{
		base.Show();
		VictoryContainer.SetRecursivelyActive(false);
		StartCoroutine(victorySequence());
		
		if (SingletonMonoBehaviour<ArenaWaveGenerator>.Instance)
			completedGame = SingletonMonoBehaviour<ArenaWaveGenerator>.Instance.completedGame;
		
		if (completedGame)
			MomoAnim.Play("victory jump");
		else
			MomoAnim.Play("ballform to hitdown");
	}
	
	
	IEnumerator victorySequence()
	{
		yield return StartCoroutine(fadeInBlurryBackground());
		yield return StartCoroutine(scoreSequence());
		// A second click is needed here, after stopScoreCountdown has swapped the skip sprite for
		// the OK sprite.
		yield return StartCoroutine(waitForOKClick());
		
		SingletonMonoBehaviour<IngameGUIControllerNgui>.Instance.OnOKClickFromVictory();
	}
	
	IEnumerator fadeInBlurryBackground()
	{
		string levelName = SingletonMonoBehaviour<GameManager>.Instance.CurrentLevel.Scene.ToLower();
		Object loadedAsset = Resources.Load("Materials/"+levelName);
		Material m = (Material)Instantiate(loadedAsset); 	// Clone to prevent failure.
		Resources.UnloadAsset(loadedAsset);
		
		Color c = m.color;
		BlurryBackground.material = m;
				
		// Lerping toward 1 only approaches it, so the loop stops at 0.99; NGUI's RealTime keeps
		// the fade independent of Time.timeScale.
		while (c.a < .99f)
		{
			c.a = Mathf.Lerp(c.a, 1, RealTime.deltaTime * 8f);
			m.color = c;
			yield return new WaitForEndOfFrame();
		}
	}	
	
	IEnumerator scaleObject(GameObject gameObject, Vector3 from, Vector3 to, float duration, AnimationCurve curve)
	{
		float time = 0f;
		
		while(time < duration)
		{
			// Blends by the curve value at the elapsed fraction, then snaps to the target because
			// the loop exits before the fraction reaches 1.
			float ratio = curve.Evaluate(time / duration);
			
			gameObject.transform.localScale = (1f - ratio) * from + ratio * to;
			time += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		
		gameObject.transform.localScale = to;
	}	
	
	IEnumerator scoreSequence()
	{			
		coroutineHelper.StartCoroutine(startScoreCountdown());
		// Ends on the player's click or when startScoreCountdown calls OnOKClick after the count
		// and pause; either way the count is stopped and the final totals are shown.
		yield return coroutineHelper.StartCoroutine(waitForOKClick());
		
		coroutineHelper.StopAllCoroutines();
		stopScoreCountdown();
	}
	
	IEnumerator startScoreCountdown()
	{		
		enableVictoryWidgets();
		yield return coroutineHelper.StartCoroutine(addInGamePoints());
		yield return coroutineHelper.StartCoroutine(wait(CountTime + TimeBetween));
		
		OnOKClick();
	}
		
	void enableVictoryWidgets()
	{		
		okAndSkipButton.normalSprite = skipSpriteName1;
		okAndSkipButton.hoverSprite = skipSpriteName1;
		okAndSkipButton.pressedSprite = skipSpriteName1;
		okAndSkipButton.target.spriteName = skipSpriteName1;
		okAndSkipButton.UpdateImage();
		
		VictoryContainer.SetRecursivelyActive(true);
		// Activating the container turns every widget on, so all are hidden again before only the
		// score row returns.
		disableVictoryWidgets();
		
		TotalScoreBackground.enabled = true;
		TotalScoreLabel.enabled = true;
	}
	
	void disableVictoryWidgets()
	{		
		NewHighscore.enabled = false;
		NewHighScoreLabel.enabled = false;
		Star1.enabled = false;
		Star2.enabled = false;
		Star3.enabled = false;
		TotalScoreBackground.enabled = false;
		TotalScoreLabel.enabled = false;
		
		TotalScoreLabel.text = "0";
		
		BtnRestart.SetActive(false);
		BtnHiscore.SetActive(false);
	}
	
	IEnumerator addInGamePoints()
	{
		bonusPoints = SingletonMonoBehaviour<PointsManager>.Instance.InGamePoints;
		
		if(bonusPoints > 0)
		{
			timer = 0f;
			
			SingletonMonoBehaviour<AudioManager>.Instance.Play(PointsCounter, true, this);
			
			while(timer <= CountTime)
			{
				timer += Time.deltaTime;
				// Rounded by adding 0.5 before truncating: 1000 points at curve value 0.4567 give
				// 456.7 + 0.5, shown as 457.
				shownBonusPoints = (int)(bonusPoints * SingletonMonoBehaviour<AnimationCurves>.Instance.EaseIn.Evaluate(timer/CountTime) + 0.5f);
				TotalScoreLabel.text = (totalPoints + shownBonusPoints).ToString();
				
				setScoreStarsVisible(totalPoints + shownBonusPoints);
				
				yield return new WaitForEndOfFrame();
			}
			
			SingletonMonoBehaviour<AudioManager>.Instance.Stop(PointsCounter, this);
			SingletonMonoBehaviour<AudioManager>.Instance.Play(PointsEnd);
			
			// An OK click during the count stops this coroutine before this line;
			// stopScoreCountdown then reads the final total from PointsManager instead.
			totalPoints += bonusPoints;
		}
		
		yield return null;
	}
	
	void setScoreStarsVisible(float points)
	{
		Star1.enabled = points >= SingletonMonoBehaviour<GameManager>.Instance.CurrentScoreLevel.OneStarScoreRequirement;
		Star2.enabled = points >= SingletonMonoBehaviour<GameManager>.Instance.CurrentScoreLevel.TwoStarScoreRequirement;
		Star3.enabled = points >= SingletonMonoBehaviour<GameManager>.Instance.CurrentScoreLevel.ThreeStarScoreRequirement;

		// Without a completed game the character starts knocked down; crossing two stars queues
		// its recovery to idle, and crossing three adds a victory jump, at once if already idle.
		// previousPoints makes each fire only on the call where its threshold is first crossed.
		if (!completedGame)
		{
			if (previousPoints < SingletonMonoBehaviour<GameManager>.Instance.CurrentScoreLevel.TwoStarScoreRequirement && points >= SingletonMonoBehaviour<GameManager>.Instance.CurrentScoreLevel.TwoStarScoreRequirement)
			{
				MomoAnim.CrossFadeQueued("hitdown to ballform", 0.15f);
				MomoAnim.CrossFadeQueued("ballform to idle", 0.48f);
				MomoAnim.CrossFadeQueued("idle IK", 0.05f);
			}
			
			if (previousPoints < SingletonMonoBehaviour<GameManager>.Instance.CurrentScoreLevel.ThreeStarScoreRequirement && points >= SingletonMonoBehaviour<GameManager>.Instance.CurrentScoreLevel.ThreeStarScoreRequirement)
			{
				if (MomoAnim.IsPlaying("idle IK"))
					MomoAnim.CrossFade("victory jump", 0.25f);
				else
					MomoAnim.CrossFadeQueued("victory jump", 0.25f);
			}
		}
		
		previousPoints = points;
	}
	
	IEnumerator wait(float time)
	{
		// timer is not reset here, so the wait continues from wherever addInGamePoints left it.
		while(timer < time)
		{						
			timer += Time.deltaTime;
			yield return null;
		}
	}
	
	void stopScoreCountdown()
	{		
		okAndSkipButton.normalSprite = oKSpriteName1;
		okAndSkipButton.hoverSprite = oKSpriteName1;
		okAndSkipButton.pressedSprite = oKSpriteName1;
		okAndSkipButton.target.spriteName = oKSpriteName1;
		okAndSkipButton.UpdateImage();
				
		TotalScoreLabel.text = SingletonMonoBehaviour<PointsManager>.Instance.TotalPointsArenaLevel.ToString();
		setScoreStarsVisible(SingletonMonoBehaviour<PointsManager>.Instance.TotalPointsArenaLevel);
		
		SingletonMonoBehaviour<AudioManager>.Instance.Stop(PointsCounter, this);
		SingletonMonoBehaviour<AudioManager>.Instance.Play(TotalPointsEnd);
				
		if (SingletonMonoBehaviour<GameManager>.Instance.CurrentScoreLevel.NewHighscore)
		{
			NewHighscore.enabled = true;
			NewHighScoreLabel.enabled = true;
		}
		BtnRestart.SetActive(true);
	}
	
	public void OnOKClick()
	{		
		okClicked = true;
	}
	
	IEnumerator waitForOKClick()
	{
		while(!okClicked)
		{
			yield return new WaitForEndOfFrame();
		}
		
		// Clearing the flag makes the next waitForOKClick need a fresh click.
		okClicked = false;
	}
}
