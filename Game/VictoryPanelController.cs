/*
 * Plays the end-of-level victory screen as a chain of coroutines: fade in a blurred background,
 * optionally animate a just-completed challenge, count up each score bonus, then wait for OK and
 * hand control to IngameGUIControllerNgui. The counting and challenge animations run on a separate
 * helper object so that an OK click can stop them with StopAllCoroutines while the main chain
 * keeps running. The timer field is shared by the count loops, wait() and Update, which advances
 * it to skip ahead. OnOKClick sets a latch that waitForOKClick consumes, so each phase needs its
 * own click or the automatic click at the end of the tally.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class VictoryPanelController : UIPanelController<VictoryPanelController>
{
	/// <summary>
	/// Keys looked up in LocalizationEngine for the top message of the challenge screen.
	/// </summary>
	public string TranslationFile = "Challenges";
	public string completedTextID = "CHALLENGE IS COMPLETE";
	public string newTextID = "NEW CHALLENGE";
	
	public GameObject ChallengeContainer;
	public UILabel TopMessage;
	public UILabel Scoreboost;
	public UISprite ScoreboostBG;
	public UILabel OldScoreboost;
	public UILabel ChallengeTitle;
	public UILabel ChallengeText;
	public UISprite ChallengeIcon;
	public UISprite MedalIcon;
	public UISprite BigNewIcon;
	public UILabel BigNewTex;
	/// <summary>
	/// showChallenge indexes these arrays 0 to 4, so each needs at least five entries.
	/// </summary>
	public UISprite[] smallIcons;
	public UISprite[] newIcons;
	public UILabel[] newTexts;
	public UISprite[] CompleteIcons;
	public UIAtlas GenericAtlas;
	public AnimationCurve showCompletedMedalCurve;
	public float showCompletedMedalDuration;
	public AnimationCurve hideCompletedChallengeCurve;
	public float hideCompletedChallengeDuration;
	public AnimationCurve showNewChallengeCurve;
	public float showNewChallengeDuration;
	public Animation ChallengeAnim;
	public GameObject ChallengeOKButton;
	public GameObject DemoLeaderBoardsPanel;

	public GameObject VictoryContainer;
	public UILabel VictoryLabel;
	public UISprite StarMultiplier;
	public UISprite TimeMultiplier;
	public UISlider HeartsMultiplier;
	public UISlider ChallengeMultiplier;
	public UISprite Star1;
	public UISprite Star2;
	public UISprite Star3;
	public UILabel ScoreMultiplierLabel;
	public UILabel TotalBonusScoreLabel;
	public UILabel TotalScoreLabel;
	public UISprite NewHighscore;
	public UILabel NewHighscoreLabel;
	public UISprite BonusScoreBackground;
	public UISprite TotalScoreBackground;
	public UITexture BlurryBackground;

	

	public AudioClip PointsCounter;
	public AudioClip PointsEnd;
	public AudioClip TotalPointsEnd;
	public AudioClip Percentage;
	public AudioClip Medal;
	public AudioClip Medal2;
	
	public UIImageButton okAndSkipSprite;
	public string oKSpriteName1;
	public string skipSpriteName1;
		
	public GameObject BtnRestart;
	public GameObject BtnHiscore;
	public GameObject BtnSkipOK;
	
	/// <summary>
	/// CountTime is the length of each count-up, TimeBetween the pause after it, and ScaleTime the
	/// length of the icon scale-in.
	/// </summary>
	public float CountTime = 1.5f;
	public float TimeBetween = 1f;
	public float ScaleTime = 0.05f;
	
	/// <summary>
	/// bonusPoints holds the current step's bonus. shownBonusPoints is the rounded fraction of it
	/// displayed mid-count.
	/// </summary>
	float bonusPoints;
	float shownBonusPoints;
	
	/// <summary>
	/// Sum of the bonuses whose count-up has finished. Displayed totals add shownBonusPoints to it.
	/// </summary>
	float totalPoints;
	/// <summary>
	/// Shared by the count loops, wait() and Update. wait() never resets it, so a pause lasts only
	/// from the current value up to its target.
	/// </summary>
	float timer;
	
	/// <summary>
	/// Latch set by OnOKClick and cleared by waitForOKClick once seen. A click arriving before a
	/// wait starts is kept and satisfies that wait at once.
	/// </summary>
	bool okClicked;
	/// <summary>
	/// Separate host for the stoppable coroutines, so stopping them leaves this component's own
	/// coroutines running.
	/// </summary>
	private MonoBehaviour coroutineHelper;

	private enum ECurrentSequence {
		eChallengeSequence,
		eScoreSequence
	}
	ECurrentSequence mCurrentSequence;

	// Use this for initialization
	void Start () {
		// The helper lives on a new, separate GameObject created here.
		coroutineHelper = new GameObject().AddComponent<CoroutineHelper>();
		BtnRestart.SetActive(false);
		BtnHiscore.SetActive(false);
		mCurrentSequence = ECurrentSequence.eChallengeSequence;
		if(DemoLeaderBoardsPanel != null) // this panel has to be active in awake for anchors to work
		{
			DemoLeaderBoardsPanel.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Submit while counting (timer below CountTime) ends the current count-up on its next
		// loop. Submit afterwards jumps the timer to CountTime + TimeBetween, ending the pause.
		// With the defaults 1.5 and 1, a press at timer 2.0 sets it to 2.5.
		if(!Hidden && GameInput.Instance.SubmitButtonDown){
			if(timer < CountTime)
			{
				timer = CountTime;
			}
			else
			{
				timer = CountTime + TimeBetween;
			}
		}
	}
	
	public void showDemoLeaderboards(){
		if(DemoLeaderBoardsPanel == null)
			return;
		// Borrows the UI camera from this panel's "Bottom" anchor when the leaderboard anchor has
		// none.
		UIAnchor br = DemoLeaderBoardsPanel.transform.FindChild("anchrBottomLeft").GetComponent<UIAnchor>();
		if(br.uiCamera == null)
			br.uiCamera = this.transform.FindChild("Bottom").GetComponent<UIAnchor>().uiCamera;
		
		// The leaderboard panel is shown and hidden by moving it between these z positions rather
		// than by deactivating it.
		DemoLeaderBoardsPanel.transform.localPosition = new Vector3(0,0,-1500);
		
	}
	
	public void hideDemoLeaderboards() {
		if(DemoLeaderBoardsPanel == null)
		return;
		DemoLeaderBoardsPanel.transform.localPosition = new Vector3(0,0,-5000);
	}
	
	public override void Show ()
	{
		base.Show ();
		if(DemoLeaderBoardsPanel != null) // this panel has to be active in awake for anchors to work
		{
			DemoLeaderBoardsPanel.SetActive(false);
		}
		// Both containers start hidden. The sequences turn on what they need.
		ChallengeContainer.SetRecursivelyActive(false);
		VictoryContainer.SetRecursivelyActive(false);
		StartCoroutine(victorySequence());
	}
	
	
	/// <summary>
	/// The challenge phase runs only when ChallengeManager reports a challenge completed this
	/// level. mCurrentSequence switches before the tally so that waitForOKClick stops reselecting
	/// the challenge button.
	/// </summary>
	IEnumerator victorySequence() {
		yield return StartCoroutine(fadeInBlurryBackground());
		if(SingletonMonoBehaviour<ChallengeManager>.Instance.CompletedChallengeThisLevel)
		{
			yield return StartCoroutine(challengeSequence());
		}
		
		mCurrentSequence = ECurrentSequence.eScoreSequence;
		yield return StartCoroutine(scoreSequence());
		// scoreSequence already consumed one OK, which ends or skips the tally. This second wait
		// needs a fresh click to leave the screen.
		yield return StartCoroutine(waitForOKClick());
		
		
		SingletonMonoBehaviour<IngameGUIControllerNgui>.Instance.OnOKClickFromVictory();
	}
	
	/// <summary>
	/// Loads the material named after the current scene in lower case from Resources/Materials,
	/// assigns it to the background and raises its alpha.
	/// </summary>
	IEnumerator fadeInBlurryBackground() {
		string levelName = SingletonMonoBehaviour<GameManager>.Instance.CurrentLevel.Scene.ToLower();
		
		Object loadedAsset = Resources.Load("Materials/" + levelName);
		// The loaded asset is copied and then unloaded, so fading changes only the copy.
		Material m = (Material)Instantiate(loadedAsset);
		Resources.UnloadAsset(loadedAsset);
		
		Color c = m.color;
		BlurryBackground.material = m;
		// Each frame closes the fraction RealTime.deltaTime × 8 of the gap to full alpha. At 60
		// fps that is about 0.13 per frame, so reaching 0.99 from 0 takes about 32 frames, roughly
		// half a second.
		while(c.a < 0.99f) {
			c.a = Mathf.Lerp(c.a, 1f, RealTime.deltaTime * 8f);
			m.color = c;
			yield return new WaitForEndOfFrame();
		}
	}
	
	/// <summary>
	/// The challenge animation runs on the helper so that an OK click can cut it short.
	/// hideChallenge is started without waiting for it.
	/// </summary>
	IEnumerator challengeSequence() {
		coroutineHelper.StartCoroutine(showChallenge());
		yield return StartCoroutine(waitForOKClick());
		coroutineHelper.StopAllCoroutines();
		StartCoroutine(hideChallenge());
	}
	
	IEnumerator showChallenge() {
		ChallengeContainer.SetRecursivelyActive(true);
		UICamera.selectedObject = ChallengeOKButton;
		MedalIcon.enabled = false;
		BigNewIcon.enabled = false;
		BigNewTex.enabled = false;
		
		Challenge justCompletedChallenge = SingletonMonoBehaviour<ChallengeManager>.Instance.CompletedChallengeThisLevel;
		ScoreLevel level = SingletonMonoBehaviour<GameManager>.Instance.CurrentScoreLevel;
		List<Challenge> completedChallenges = SingletonMonoBehaviour<ChallengeManager>.Instance.GetCompletedChallengesForLevel(SingletonMonoBehaviour<GameManager>.Instance.CurrentScoreLevel);
		
		TopMessage.text = LocalizationEngine.GetString(TranslationFile, completedTextID);
		// Shows the boost as it was before this challenge, then animates to the new value. With
		// three challenges completed it goes from +10% to +15%.
		setScoreboost((completedChallenges.Count - 1) * 5);
		setChallengeVisual (justCompletedChallenge, level);
		
		// setChallengeVisual has just loaded level.ChallengeAtlas, which the small icons use.
		// Small icons are named "1" to "5".
		for(int i = 0; i < 5; i++) {
			smallIcons[i].atlas = level.ChallengeAtlas;
			smallIcons[i].spriteName = (i + 1).ToString();
			// Completion marks start on every slot below the completed count minus one. With three
			// completed, slots 0 and 1 are marked, and the just-completed slot is marked after the
			// delay.
			CompleteIcons[i].enabled = (i + 1) < completedChallenges.Count;
			newIcons[i].enabled = false;
			newTexts[i].enabled = false;
		}
		
		yield return new WaitForSeconds(0.5f);
		// Rank is 1-based, so Rank - 1 is its slot.
		CompleteIcons[justCompletedChallenge.Rank - 1].enabled = true;
		GameObject chalIcon = CompleteIcons[justCompletedChallenge.Rank - 1].gameObject;
		
		SingletonMonoBehaviour<AudioManager>.Instance.Play(Medal);

		
		MedalIcon.enabled = true;
		ChallengeAnim.Play("ChallengeComplete_MedalIn");
		// The icon shrinks from three times its size back to its current scale over ScaleTime.
		yield return StartCoroutine(scaleObject(chalIcon, chalIcon.transform.localScale * 3f, chalIcon.transform.localScale, ScaleTime, showCompletedMedalCurve));
		
		yield return new WaitForSeconds(0.2f);
		
		SingletonMonoBehaviour<AudioManager>.Instance.Play(Percentage);
		yield return StartCoroutine(updateScoreboost(completedChallenges.Count * 5));
		yield return new WaitForSeconds(showCompletedMedalDuration);
		
		MedalIcon.enabled = false;
		ChallengeAnim.Play("ChallengeComplete_ScaleFadeOut");
		
		yield return new WaitForSeconds(hideCompletedChallengeDuration);
		
		// Rank used as a 0-based index is the slot of the next challenge, whose rank is Rank + 1.
		// Rank 2 gives slot 2 and fetches rank 3.
		int newIconIndex = justCompletedChallenge.Rank;
			
		TopMessage.text = LocalizationEngine.GetString(TranslationFile, newTextID);
		Challenge newChallenge = SingletonMonoBehaviour<ChallengeManager>.Instance.GetChallenge(newIconIndex + 1, level);
		// With no next challenge, setChallengeVisual shows the all-completed text and icon.
		setChallengeVisual (newChallenge, level);
		
		Scoreboost.enabled = false;
		ScoreboostBG.enabled = false;
		ChallengeAnim.Play("ChallengeComplete_ScaleFadeIn");
		yield return new WaitForSeconds(0.5f);
		
		// When the completed rank equals the number of new-icon slots (rank 5 of 5), no "new"
		// badge is shown.
		if(newIconIndex < newIcons.Length) {
			BigNewIcon.enabled = true;
			BigNewTex.enabled = true;
			ChallengeAnim.Play("ChallengeComplete_Newin");
			SingletonMonoBehaviour<AudioManager>.Instance.Play(Medal);
			newIcons[newIconIndex].enabled = true;
			newTexts[newIconIndex].enabled = true;
			GameObject newIcon = newIcons[newIconIndex].gameObject;
			GameObject newLabel = newTexts[newIconIndex].gameObject;
			
			StartCoroutine(scaleObject(newLabel, newLabel.transform.localScale * 3f, newLabel.transform.localScale, ScaleTime, showNewChallengeCurve));
			yield return StartCoroutine(scaleObject(newIcon, newIcon.transform.localScale * 3f, newIcon.transform.localScale, ScaleTime, showNewChallengeCurve));	
		}
		yield return new WaitForSeconds(showNewChallengeDuration);
	}
	
	/// <summary>
	/// A challenge shows its title, description and rank-named icon from the level's challenge
	/// atlas. Null shows the level name, the all-completed text and a generic icon.
	/// </summary>
	void setChallengeVisual (Challenge challenge, ScoreLevel level) {
		if(challenge != null) {
			ChallengeTitle.text = challenge.Formatted_Title;
			ChallengeText.text = challenge.Formatted_Description;
			level.LoadChallengeAtlas();
			ChallengeIcon.atlas = level.ChallengeAtlas;
			ChallengeIcon.spriteName = challenge.Rank.ToString();
		} else {
			ChallengeTitle.text = level.FormattedName;
			ChallengeText.text = LocalizationEngine.GetString("Challenges", "ALL CHALLENGES COMPLETED");
			ChallengeIcon.atlas = GenericAtlas;
			ChallengeIcon.spriteName = "challenges_complete";
			
		}
	}
	
	/// <summary>
	/// Sets the final boost text immediately while the highlight animation plays, then waits 0.3 s.
	/// </summary>
	IEnumerator updateScoreboost(int endValue) {
		ChallengeAnim.Play("ChallengeComplete_HighlightScoreboost");
		
		setScoreboost(endValue);
		
		yield return new WaitForSeconds(0.3f);
	}
	
	void setScoreboost(int boostValue) {
		Scoreboost.text = "+" + boostValue + "%";
	}
	
	/// <summary>
	/// Interpolates scale by curve.Evaluate(time / duration) using scaled Time.deltaTime, then
	/// snaps to the target. A zero duration skips the loop and sets the target at once.
	/// </summary>
	IEnumerator scaleObject(GameObject gameObject, Vector3 from, Vector3 to, float duration, AnimationCurve curve) {
		float time = 0;
		
		while(time < duration) {
			float ratio = curve.Evaluate(time / duration);
			gameObject.transform.localScale = (1 - ratio) * from + ratio * to;
			time += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		gameObject.transform.localScale = to;
	}
	
	IEnumerator hideChallenge() {
		ChallengeContainer.SetRecursivelyActive(false);
		yield return new WaitForEndOfFrame();
	}

#region score
	/// <summary>
	/// The OK wait ends either on a player click, which skips the count, or on the automatic
	/// OnOKClick at the end of the tally. stopScoreCountdown then writes the final figures either
	/// way.
	/// </summary>
	IEnumerator scoreSequence() {
		UICamera.selectedObject = BtnSkipOK;
		coroutineHelper.StartCoroutine(startScoreCountdown());
		yield return StartCoroutine(waitForOKClick());
		coroutineHelper.StopAllCoroutines();
		stopScoreCountdown();
	}
	
	/// <summary>
	/// Each step counts up and then waits on the shared timer for the gap, so the gap lasts about
	/// TimeBetween.
	/// </summary>
	IEnumerator startScoreCountdown() {
		enableVictoryWidgets();
		totalPoints = 0;
		if(UICamera.selectedObject == null)
			UICamera.selectedObject = BtnSkipOK;
		
		yield return coroutineHelper.StartCoroutine(addInGamePoints()); // instance points
		yield return coroutineHelper.StartCoroutine(wait(CountTime + TimeBetween));
		// For the Magneto level only the in-game points are counted, and no automatic OK is sent,
		// so the player must click.
		if(SingletonMonoBehaviour<GameManager>.Instance.CurrentLevel.UniqueID != LevelName.Magneto) {
			yield return coroutineHelper.StartCoroutine(addTimeBonus()); // Timer
			yield return coroutineHelper.StartCoroutine(wait(CountTime + TimeBetween));
			yield return coroutineHelper.StartCoroutine(addHeartBonus()); // Heart
			yield return coroutineHelper.StartCoroutine(wait(CountTime + TimeBetween));
			yield return coroutineHelper.StartCoroutine(addChallengeBonus()); // Challenge
	
			// Releases scoreSequence's wait once every bonus has been counted.
			OnOKClick();
		}
	}

	void enableVictoryWidgets()
	{
		// change the OK button to Skip image
		okAndSkipSprite.normalSprite = skipSpriteName1;
		okAndSkipSprite.hoverSprite = skipSpriteName1;
		okAndSkipSprite.pressedSprite = skipSpriteName1;
		okAndSkipSprite.target.spriteName = skipSpriteName1;
		okAndSkipSprite.UpdateImage();		
		
		VictoryContainer.SetRecursivelyActive(true);
		// Activating the container turns on all of its children, so the reset must follow to hide
		// the stars, multipliers and buttons before the backgrounds and labels are turned back on.
		disableVictoryWidgets();
		
		BonusScoreBackground.enabled = true;
		TotalScoreBackground.enabled = true;
		TotalScoreLabel.enabled = true;
		TotalBonusScoreLabel.enabled = true;
		ScoreMultiplierLabel.enabled = true;
	}
	void disableVictoryWidgets()
	{
		NewHighscore.enabled = false;
		NewHighscoreLabel.enabled = false;
		Star1.enabled = false;
		Star2.enabled = false;
		Star3.enabled = false;
		BonusScoreBackground.enabled = false;
		TotalScoreBackground.enabled = false;
		ScoreMultiplierLabel.enabled = false;
		StarMultiplier.enabled = false;
		TimeMultiplier.enabled = false;
		HeartsMultiplier.gameObject.SetRecursivelyActive(false);
		ChallengeMultiplier.gameObject.SetRecursivelyActive(false);
		TotalScoreLabel.enabled = false; TotalScoreLabel.text = "0";
		TotalBonusScoreLabel.enabled = false; TotalBonusScoreLabel.text = "0";
		BtnHiscore.SetActive(false);
		BtnRestart.SetActive(false);
	}
	
	/// <summary>
	/// Counts the multiplier label from 0 to the stars picked up and the bonus from 0 to
	/// InGamePoints over CountTime. A zero bonus skips counting and adds nothing.
	/// </summary>
	IEnumerator addInGamePoints () {
		StarMultiplier.enabled = true;
		bonusPoints = SingletonMonoBehaviour<PointsManager>.Instance.InGamePoints;
		if(bonusPoints > 0) {
			timer = 0;
			SingletonMonoBehaviour<AudioManager>.Instance.Play(PointsCounter, true, this);
			while(timer <= CountTime) {
				timer += Time.deltaTime;
				
				ScoreMultiplierLabel.text = "x " + (int)(SingletonMonoBehaviour<PointsManager>.Instance.TotalStarsPickedUp * (timer / CountTime) + 0.5f);
				// Rounded share of the bonus. With a bonus of 1000, CountTime 1.5 and timer 0.75,
				// it shows 500.
				shownBonusPoints = (int)(bonusPoints * (timer / CountTime) + 0.5f);
				TotalBonusScoreLabel.text = shownBonusPoints.ToString();
				TotalScoreLabel.text = (totalPoints + shownBonusPoints).ToString();
				setScoreStarsVisible(totalPoints + shownBonusPoints);
				yield return new WaitForEndOfFrame();
			}
			SingletonMonoBehaviour<AudioManager>.Instance.Stop(PointsCounter, this);
			SingletonMonoBehaviour<AudioManager>.Instance.Play(PointsEnd);
			totalPoints += bonusPoints;
		}
		yield return null;
	}
	
	/// <summary>
	/// A star shows for each score requirement reached. With requirements 1000, 2000 and 3000, 2500
	/// points lights two stars. Exceptions are logged and ignored.
	/// </summary>
	void setScoreStarsVisible(float points) {
		try {
			Star1.enabled = (points >= SingletonMonoBehaviour<GameManager>.Instance.CurrentScoreLevel.OneStarScoreRequirement);
			Star2.enabled = (points >= SingletonMonoBehaviour<GameManager>.Instance.CurrentScoreLevel.TwoStarScoreRequirement);
			Star3.enabled = (points >= SingletonMonoBehaviour<GameManager>.Instance.CurrentScoreLevel.ThreeStarScoreRequirement);
		} catch {
			Debug.Log("Set score stars exception catched");
		}
	}
	
	/// <summary>
	/// Same count-up as the in-game points, with each block in its own try/catch that logs and
	/// continues.
	/// </summary>
	IEnumerator addTimeBonus() {
		try{
			StarMultiplier.enabled = false;
			TimeMultiplier.enabled = true;
		}catch{
			Debug.Log("add time bonus catch 1");
		}
		bonusPoints = SingletonMonoBehaviour<PointsManager>.Instance.TimeBonusPoints;
		
		if(bonusPoints > 0) {
			try{
				timer = 0;
				SingletonMonoBehaviour<AudioManager>.Instance.Play(PointsCounter, true, this);
			}catch{
				Debug.Log("add time bonus catch 2");
			}
			while(timer <= CountTime) {
				try {
					timer += Time.deltaTime;
				
					// Remaining time counts down to zero as the bonus counts up, shown as m:ss.
					// For example, 125.7 s is shown as 2:05.
					float shownTime = Mathf.Max(SingletonMonoBehaviour<PointsManager>.Instance.RemainingTime
						* (1 - timer / CountTime), 0);
				 int elapsedMinutes = (int)shownTime / 60;
	        	int elapsedSeconds = (int)shownTime % 60;
				ScoreMultiplierLabel.text = string.Format("{0:0}:{1:00}", elapsedMinutes, elapsedSeconds);
				shownBonusPoints = (int)(bonusPoints * (timer / CountTime) + 0.5f);
				TotalBonusScoreLabel.text = shownBonusPoints.ToString();
				
				
				TotalScoreLabel.text = (totalPoints + shownBonusPoints).ToString();
				setScoreStarsVisible(totalPoints + shownBonusPoints);
				}catch{
					Debug.Log("add time bonus catch 3");
				}
				yield return new WaitForEndOfFrame();
			}
			try{
				SingletonMonoBehaviour<AudioManager>.Instance.Stop(PointsCounter, this);
				SingletonMonoBehaviour<AudioManager>.Instance.Play(PointsEnd);
				totalPoints += bonusPoints;
				}catch{
					Debug.Log("add time bonus catch 4");
				}
		}
		yield return null;
	}
	
	/// <summary>
	/// The bonus label shows the heart percentage, while the total still adds the heart bonus
	/// points.
	/// </summary>
	IEnumerator addHeartBonus() {
		ScoreMultiplierLabel.text = string.Empty;
		TimeMultiplier.enabled = false;
		HeartsMultiplier.gameObject.SetRecursivelyActive(true);
		HeartsMultiplier.sliderValue = 0;
		bonusPoints = SingletonMonoBehaviour<PointsManager>.Instance.HeartsBonusPoints;
		if(bonusPoints > 0) {
			timer = 0;
			SingletonMonoBehaviour<AudioManager>.Instance.Play(PointsCounter, true, this);
			while(timer <= CountTime) {
				timer += Time.deltaTime;
				
				float shownHearts = (SingletonMonoBehaviour<InventoryManager>.Instance.LivesLeft) * (timer / CountTime);
				// The slider moves in thirds. With two lives left at half time, round(1.0) = 1
				// gives 0.333.
				HeartsMultiplier.sliderValue = Mathf.Round(shownHearts) / 3;
				shownBonusPoints = (int)(bonusPoints * (timer / CountTime) + 0.5f);
				TotalBonusScoreLabel.text = (int)(SingletonMonoBehaviour<PointsManager>.Instance.HeartBonusPercentage * (timer / CountTime) + 0.5f) + " %";
				
				TotalScoreLabel.text = (totalPoints + shownBonusPoints).ToString();
				setScoreStarsVisible(totalPoints + shownBonusPoints);
				yield return new WaitForEndOfFrame();
			}
			SingletonMonoBehaviour<AudioManager>.Instance.Stop(PointsCounter, this);
			SingletonMonoBehaviour<AudioManager>.Instance.Play(PointsEnd);
			totalPoints += bonusPoints;
		}
		yield return null;
	}
	
	/// <summary>
	/// Shows the completed-challenge count in fifths on the slider and the challenge percentage on
	/// the bonus label.
	/// </summary>
	IEnumerator addChallengeBonus() {
		HeartsMultiplier.gameObject.SetRecursivelyActive(false);
		ChallengeMultiplier.gameObject.SetRecursivelyActive(true);
		ChallengeMultiplier.sliderValue = 0;
		bonusPoints = SingletonMonoBehaviour<PointsManager>.Instance.ChallengeBonusPoints;
		if(bonusPoints > 0) {
			timer = 0;
			SingletonMonoBehaviour<AudioManager>.Instance.Play(PointsCounter, true, this);
			int completedChallenges = SingletonMonoBehaviour<ChallengeManager>.Instance.NumCompletedChallenges(SingletonMonoBehaviour<GameManager>.Instance.CurrentScoreLevel);
			while(timer <= CountTime) {
				timer += Time.deltaTime;
				
				float shownMedals = (completedChallenges) * (timer / CountTime);
				// With four challenges at half time, round(2.0) / 5 = 0.4.
				ChallengeMultiplier.sliderValue = Mathf.Round(shownMedals) / 5;
				shownBonusPoints = (int)(bonusPoints * (timer / CountTime) + 0.5f);
				TotalBonusScoreLabel.text = (int)(SingletonMonoBehaviour<PointsManager>.Instance.ChallengeBonusPercentage * (timer / CountTime) + 0.5f) + " %";
				
				TotalScoreLabel.text = (totalPoints + shownBonusPoints).ToString();
				setScoreStarsVisible(totalPoints + shownBonusPoints);
				yield return new WaitForEndOfFrame();
			}
			SingletonMonoBehaviour<AudioManager>.Instance.Stop(PointsCounter, this);
			totalPoints += bonusPoints;
		}
		yield return null;
	}
	
	/// <summary>
	/// Advances the shared timer until it reaches the target. If the timer is already past it, the
	/// wait returns at once.
	/// </summary>
	IEnumerator wait(float time) {
		while(timer < time) {
			timer += Time.deltaTime;
			yield return null;
		}
	}
	
	/// <summary>
	/// Puts every widget in its final state, so a skipped tally ends the same way as a full one.
	/// </summary>
	void stopScoreCountdown() {
		// change the Skip button to OK image
		okAndSkipSprite.normalSprite = oKSpriteName1;
		okAndSkipSprite.hoverSprite = oKSpriteName1;
		okAndSkipSprite.pressedSprite = oKSpriteName1;
		okAndSkipSprite.target.spriteName = oKSpriteName1;
		okAndSkipSprite.UpdateImage();
	
		ScoreMultiplierLabel.text = string.Empty;
		ScoreMultiplierLabel.enabled = false;
		StarMultiplier.enabled = false;
		TimeMultiplier.enabled = false;
		HeartsMultiplier.gameObject.SetRecursivelyActive(false);
		ChallengeMultiplier.sliderValue = SingletonMonoBehaviour<ChallengeManager>.Instance.NumCompletedChallenges(SingletonMonoBehaviour<GameManager>.Instance.CurrentScoreLevel) / 5f;
		ChallengeMultiplier.gameObject.SetRecursivelyActive(true);
		TotalBonusScoreLabel.text = SingletonMonoBehaviour<PointsManager>.Instance.ChallengeBonusPercentage + " %";
		
		// The total comes from PointsManager.TotalPoints rather than the accumulated totalPoints.
		TotalScoreLabel.text = SingletonMonoBehaviour<PointsManager>.Instance.TotalPoints.ToString();
		setScoreStarsVisible(SingletonMonoBehaviour<PointsManager>.Instance.TotalPoints);
		SingletonMonoBehaviour<AudioManager>.Instance.Stop(PointsCounter, this);
		SingletonMonoBehaviour<AudioManager>.Instance.Play(TotalPointsEnd);
		
		if(SingletonMonoBehaviour<GameManager>.Instance.CurrentScoreLevel.NewHighscore) {
			NewHighscore.enabled = true;
			NewHighscoreLabel.enabled = true;
		}
		
		BtnRestart.SetActive(true);
		BtnHiscore.SetActive(true);
		if(UICamera.selectedObject == null)
			UICamera.selectedObject = BtnSkipOK;
	}
	#endregion

	#region GeneralWaitForOk
	/// <summary>
	/// Called by the OK/Skip button and by startScoreCountdown when the tally finishes.
	/// </summary>
	public void OnOKClick()
	{
		okClicked = true;
	}
	
	private IEnumerator waitForOKClick(){
		while(!okClicked){
			// During the challenge phase, keeps mValidateChallengeButton selected whenever the
			// selection is lost.
			if(mCurrentSequence == ECurrentSequence.eChallengeSequence && UICamera.selectedObject == null) {
				UICamera.selectedObject = mValidateChallengeButton;
			}
			yield return new WaitForEndOfFrame();
		}
		// Clearing the latch here makes the next wait need a new click.
		okClicked = false;
	}
	#endregion
	
	/// <summary>
	/// Fallback selection used only while the challenge sequence is active.
	/// </summary>
	public GameObject mValidateChallengeButton;
	
}
