/*
 * Tracks a level's score and play timer and derives the end-of-level bonuses from them. Points
 * arrive through AddPoints or AddPointsWithMultiplier, which clamp the running total at zero and
 * show a pooled popup; the star multiplier grows with each quick pickup and resets after a
 * cooldown. Update advances the play time only while the counter is unpaused, and the bonus
 * properties combine points, remaining time, lives, stars and completed challenges. At Start it
 * seeds a high-score table and fetches each level's best score one request at a time; ReportScore
 * later picks the level's score formula and updates progress and high scores.
 */
using System;
using System.Linq;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using Object = UnityEngine.Object;



public class PointsManager : SingletonMonoBehaviour<PointsManager>
{
	public float StarMultiplier = 0.1f;
	public float StarMultiplierDuration = 1f;

    public GameObject PointsPlingPrefab;
	public float PlingScale = 1.25f;
	public AnimationCurve PitchIncrementationCurve;
	public int CurrentStarMultiplier;



    /// <summary>
    /// Popups waiting for reuse, ten made at Start; when the queue is empty no popup appears, but
    /// the points still count.
    /// </summary>
    private Queue<PointsPling> ppCache;

	private bool _isTimerPaused = true;
	public bool IsTimerPaused {
		get { return _isTimerPaused; }
	}

	private float _playtime;
	private float _deltaPlaytime;
	/// <summary>
	/// Kept as a float so multiplied scores keep fractions; InGamePoints truncates it.
	/// </summary>
	private float _inGamePoints;

	/// <summary>
	/// Captured once at Start, so stars, boxes or guards created later are not counted in any star
	/// total.
	/// </summary>
	Star[] allstars;
	Lootbox[] allBoxes;
	Guard[] allGuards;

	private Dictionary<LevelName, int> highscores;
	/// <summary>
	/// Index into ScoreLevels of the next score request; each callback advances it.
	/// </summary>
	private int highScoreUpdateCounter;

	void Start()
	{
        GameObject ppParent = new GameObject("PointsPlings");
        ppCache = new Queue<PointsPling>(10);
        for (int i = 0; i < 10; i++) {
    	    GameObject pointsPlingObj = (GameObject)Instantiate(PointsPlingPrefab);
    	    pointsPlingObj.transform.localScale = new Vector3(PlingScale, PlingScale, PlingScale);
            pointsPlingObj.transform.parent = ppParent.transform;
            EnqueuePointsPling(pointsPlingObj.GetComponent<PointsPling>());
        }
		allstars = FindObjectsOfType(typeof(Star)) as Star[];
		allBoxes = FindObjectsOfType(typeof(Lootbox)) as Lootbox[];
		allGuards = FindObjectsOfType(typeof(Guard)) as Guard[];

		retreaveHighscores();
	}

	void Update()
	{
		if (!_isTimerPaused)
		{
			_deltaPlaytime = Time.deltaTime;
			_playtime += _deltaPlaytime;
		}
	}

	public int AddPoints(int points)
	{
		// Negative points reduce the total but never below 0, e.g. 30 plus -50 gives 0.
		_inGamePoints = Mathf.Max(_inGamePoints + points, 0);
		return InGamePoints;
	}

	public int AddPoints(int points, Vector3 position)
	{
		_inGamePoints = Mathf.Max(_inGamePoints + points, 0);
		// Only positive gains show a popup.
		if (ppCache.Count > 0 && points > 0) {
		    PointsPling pp = ppCache.Dequeue();
		    pp.Popup(points, position);
		}
		return InGamePoints;
	}
	
	public int AddPointsWithMultiplier(int points, Vector3 position, out int pitch)
	{		
		float delta;
		return AddPointsWithMultiplier(points, position, out pitch, out delta);
	}

	public int AddPointsWithMultiplier(int points, Vector3 position, out int pitch, out float pointsWithMultiplier)
	{
		// Each chained pickup adds StarMultiplier of the base: 10 points with StarMultiplier 0.1
		// and CurrentStarMultiplier 3 give 10 + 10 × 0.1 × 3 = 13.
		float score = points + points*StarMultiplier*CurrentStarMultiplier;
		pointsWithMultiplier = score;
		_inGamePoints = Mathf.Max(_inGamePoints + score, 0);
        if (ppCache.Count > 0 && score > 0) {
            PointsPling poolPointsPling = ppCache.Dequeue();
            poolPointsPling.Popup((int)score, position);
        }
		// pitch receives the value before the increment, so the first pickup in a chain reports 0.
		pitch = CurrentStarMultiplier;
		CurrentStarMultiplier++;
		StartMultiplierCooldown(StarMultiplierDuration);
		return InGamePoints;
	}
    public void EnqueuePointsPling(PointsPling pp) {
        ppCache.Enqueue(pp);
    }


	private void StartMultiplierCooldown(float seconds)
	{
		// Restarting the cooldown on every pickup means the multiplier falls back to 0 only after
		// StarMultiplierDuration seconds with no multiplied pickup. StopAllCoroutines halts every
		// coroutine on this component, and the cooldown is the only one started here.
		StopAllCoroutines();
    	StartCoroutine(cooldown (seconds));
	}

	private IEnumerator cooldown(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		CurrentStarMultiplier = 0;
	}



	public void StartPointsCounter()
	{
		_isTimerPaused = false;
        Loot.UnPauseLoot();
	}

	public void PausePointsCounter()
	{
		_isTimerPaused = true;
        Loot.PauseLoot();
	}

	public void ResumePointsCounter()
	{
		_isTimerPaused = false;
		Loot.UnPauseLoot();
	}

	/// <summary>
	/// The star multiplier is left untouched.
	/// </summary>
	public void ResetPointsCounter()
	{
		_playtime = 0f;
		_isTimerPaused = true;
		Loot.PauseLoot();
		_inGamePoints = 0f;
	}

	public void ReportScore()
	{
		int score = 0;
		// The bonus, arena and Loki levels each use their own score formula; every other level
		// uses TotalPoints.
		if(GameManager.Instance.CurrentLevel.UniqueID == LevelName.Riddler) {
			score = PointsManager.Instance.TotalPointsBonusLevel;
		} else if (GameManager.Instance.CurrentLevel.UniqueID == LevelName.Magneto) {
			score = PointsManager.Instance.TotalPointsArenaLevel;
		} else if (GameManager.Instance.CurrentLevel.UniqueID == LevelName.Loki) {
			score = PointsManager.Instance.TotalPointsLokiLevel;
		} else {
			score = PointsManager.Instance.TotalPoints;
		}

		GameManager.Instance.CurrentScoreLevel.UpdateProgress(score, false);
		// Outside the editor, the overall total is summed before this level's high score is raised
		// below, so it uses the previously stored bests.
		if( !Application.isEditor ) {
            ReportScoreToLeaderboard(0, score, GameManager.Instance.CurrentLevel);
			reportOverallScore();
		}

		// The current level's ID must be among the ScoreLevels IDs, or the dictionary lookup
		// throws.
		if(score > highscores[GameManager.Instance.CurrentLevel.UniqueID]) {
			highscores[GameManager.Instance.CurrentLevel.UniqueID] = score;
		}
	}

    private void ReportScoreToLeaderboard(int requestIndex, int reportScore, Level currentLevel) {
        PaladinArena.Instance.Leaderboard.ForceRefresh();
    }

	private void reportOverallScore() {
		int score=0;
		foreach(KeyValuePair<LevelName, int> pair in highscores) {
			score += pair.Value;
		}
		// The overall score is reported under a Level object built here with the EpisodeOne ID and
		// its GPG ID.
		Level fullVersionLevel = new Level();
		fullVersionLevel.UniqueID = LevelName.EpisodeOne;
		fullVersionLevel.GPGUniqueID = GameManager.Instance.EpisodeOneGPGId;
        ReportScoreToLeaderboard(3, score, fullVersionLevel);
	}

	private void ScoreReportedCallback(int requestId, bool succes, String message) {
		print ("Score Send: " + requestId + " - " + succes + " - " + message);
        if (requestId == 5) {
            PaladinArena.Instance.Leaderboard.StoreUnsendRequests();
        }
	}

	private void retreaveHighscores() {
		// Every score level starts at 0 so ReportScore can compare before remote scores arrive.
		// Only the first request is sent here, and ScoresCallback sends the rest one by one;
		// ScoreLevels needs at least one entry.
		highscores = new Dictionary<LevelName, int>();
		foreach(ScoreLevel lvl in GameManager.Instance.ScoreLevels) {
			highscores.Add(lvl.UniqueID, 0);
		}
		
		SocialProvider.GetScore(GameManager.Instance.ScoreLevels[highScoreUpdateCounter].UniqueID, new ScoresCallbackDelegate(ScoresCallback));


	}

	public delegate void ScoresCallbackDelegate(LevelName l, int score);
	/// <summary>
	/// Scores for unknown levels are ignored but still move the chain forward.
	/// </summary>
	public void ScoresCallback(LevelName l, int score) {
		if(highscores.ContainsKey(l)) {
			highscores[l] = score;
		}
		highScoreUpdateCounter++;
		if(highScoreUpdateCounter < GameManager.Instance.ScoreLevels.Length) {
			SocialProvider.GetScore(GameManager.Instance.ScoreLevels[highScoreUpdateCounter].UniqueID, new ScoresCallbackDelegate(ScoresCallback));	
		}
		print (l + "   " + score);

	}

	public float PlayTime
	{
		get { return _playtime; }
	}

	public float DeltaPlayTime
	{
		get {
			// _deltaPlaytime keeps its last value while paused, so 0 is returned explicitly.
			if (_isTimerPaused) return 0f;
			return _deltaPlaytime; 
		}
	}



	public int InGamePoints
	{
		get { return (int) _inGamePoints; }

	}

	public int TimeBonusPoints
	{
		get { return RemainingTime*10; }
	}

	public int RemainingTime
	{
		// Play time is truncated to whole seconds: a TargetTime of 120 with 95.7 s played gives
		// 25, so TimeBonusPoints is 250. The result never goes below 0.
		get { return Mathf.Max(GameManager.Instance.CurrentScoreLevel.TargetTime - (int) PlayTime, 0); }
	}

	public int HeartsBonusPoints
	{
		// Example: 1000 in-game points plus a 250 time bonus with 2 lives left gives 20%, so 250.
		get { return (int) (((InGamePoints + TimeBonusPoints) / 100.0f) * (HeartBonusPercentage)); }
	}

	public int HeartBonusPercentage
	{
		get { return InventoryManager.Instance.LivesLeft * 10; }
	}

	public int StarBonusPoints
	{
		get { return (int) (((InGamePoints + TimeBonusPoints) / 100.0f) * StarBonusPercentage); }
	}

	public int StarBonusPercentage
	{
		get
		{
			// Tiers: under 50% gives 0, 50 to 69 gives 10, 70 to 89 gives 20, 90 to 99 gives 30,
			// and 100 or more gives 50.
			if (StarPickupPercentage >= 0 && StarPickupPercentage < 50)
				return 0;
			if (StarPickupPercentage >= 50 && StarPickupPercentage < 70)
				return 10;
			if (StarPickupPercentage >= 70 && StarPickupPercentage < 90)
				return 20;
			if (StarPickupPercentage >= 90 && StarPickupPercentage <= 99)
				return 30;
			if (StarPickupPercentage > 99)
				return 50;
			return 0;
		}
	}

	public int StarPickupPercentage
	{
		get { 
			int starsPickedup = 0;
			int maxPossibleStars = 0;

			foreach (Star star in allstars) {
				if(star.HasBeenPickedUp) {
					starsPickedup++;
				}
				maxPossibleStars++;
			}

			foreach (Lootbox box in allBoxes) {
				starsPickedup += box.NumberOfStarsPickedUp;
				maxPossibleStars += box.MaxStars;
			}

			foreach (Guard guard in allGuards) {
				if(guard.LootType == LootType.Stars) {
					starsPickedup += guard.NumberOfStarsPickedUp;
					maxPossibleStars += guard.MaxLoot;
				}
			}


			// Truncated percentage, e.g. 17 of 20 stars gives 85.
			return (int)((TotalStarsPickedUp / (float)TotalStars) * 100f );
		}
	}

	public int TotalStars
	{
		// Each loose star counts once, lootboxes add their MaxStars, and only star-carrying guards
		// add their MaxLoot; TotalStarsPickedUp counts the same sources.
		get {
			int amount = allstars.Length;
			foreach (Lootbox box in allBoxes) {
				amount += box.MaxStars;
			}
			foreach (Guard guard in allGuards) {
				if(guard.LootType == LootType.Stars) {
					amount += guard.MaxLoot;
				}
			}
			return amount;
		}
	}

	public int TotalStarsPickedUp
	{
		get {
			
			int total= 0;
			foreach (Star star in allstars) {
				if(star.HasBeenPickedUp) {
					total++;
				}
			}
			
			foreach (Lootbox box in allBoxes) {
				total += box.NumberOfStarsPickedUp;
			}
			
			foreach (Guard guard in allGuards) {
				if(guard.LootType == LootType.Stars) {
					total += guard.NumberOfStarsPickedUp;
				}
			}
			return total;
		}
	}

	public int ChallengeBonusPoints
	{
		get { return (int) (((InGamePoints + TimeBonusPoints) / 100.0f) * (ChallengeBonusPercentage)); }
	}

	public int ChallengeBonusPercentage
	{
		// Worth 5% per completed challenge of the current score level.
		get { return ChallengeManager.Instance.NumCompletedChallenges(GameManager.Instance.CurrentScoreLevel)*5; }
	}

	public int TotalPoints
	{
		get { return InGamePoints + TimeBonusPoints + HeartsBonusPoints + ChallengeBonusPoints; }
	}
	
	public int TotalPointsBonusLevel 
	{
		// Example: a distance of 300 with 200 points gives 1700.
		get {return 5*PointsManager.Instance.TraveledDistance + PointsManager.Instance.InGamePoints;}
	}

	public int TotalPointsArenaLevel {
		get {return PointsManager.Instance.InGamePoints;}
	}

	public int TotalPointsLokiLevel {
		get {return PointsManager.Instance.InGamePoints;}
	}

	private int distance;
	public int TraveledDistance {
		get {return distance;}
		set {distance = value;}
	}
}
