/*
 * Keeps the player's per-table progress in PlayerPrefs and pushes it into the level objects that
 * GameManager holds. On Start it loads stored scores into each ScoreLevel. It then loads the
 * unlock, unlock-animation and been-played flags, and finally opens the tables that scored levels
 * unlock. Stored arrays are indexed by level ID cast to int. ScoreLevel sends new scores back
 * through SaveScore, which also keeps a best total across all tables. Highscore is the plain
 * record that LoadScores returns.
 */
using System;
using UnityEngine;
using System.Collections;  using System.Collections.Generic;

public class ProgressionManager : SingletonMonoBehaviour<ProgressionManager> {
	
	/// <summary>
	/// Length of every stored per-table array: one entry for each LevelName.
	/// </summary>
	private const int levelCount = 14;
	
	private const string PlayerprefsChallengesKey = "challenges";
	private const string PlayerprefsScoresKey = "level{0}";
	private const string PlayerprefsScoreUploadKey = "levelUpload{0}";
	private const string PlayerprefsGlobalScoreKey = "GlobalScore";
	private const string PlayerprefsGlobalScoreUploadedKey = "GlobalScoreUploaded";
	private const string PlayerprefsUnlocksKey = "unlocks";
	private const string PlayerprefsPlayedUnlockAnim = "PlayedUnlockAnim";
	private const string PlayerprefsBeenPlayed = "BeenPlayed";
	
    private float globalScore;
	/// <summary>
	/// True means nothing waits to be uploaded; SaveScore clears it when the best total rises.
	/// </summary>
	private bool globalScoreUploaded = true;
	
	/// <summary>
	/// An entry of true marks a table as unlocked; Level.Locked is set to its negation.
	/// </summary>
	private bool[] lockArray = new bool[levelCount];
	private bool[] PlayedUnlockAnimArray = new bool[levelCount];
	private bool[] BeenPlayedArray = new bool[levelCount];
	
	/// <summary>
	/// Surviving scene loads keeps the in-memory arrays alive across tables.
	/// </summary>
	private void Start() {
		DontDestroyOnLoad(gameObject);
		
		Highscore[] scores = LoadScores();
		// Upload flags are snapshotted first, because each UpdateProgress below goes through
		// SaveScore, which marks that table as not uploaded.
		bool[] storedUploads = PlayerPrefsX.GetBoolArray(PlayerprefsScoreUploadKey, false, levelCount);
		
		foreach (Highscore score in scores) {
			foreach (ScoreLevel l in GameManager.Instance.ScoreLevels) {
				if (score.Level == (int)l.UniqueID) {
					// Overwriting is forced here, so each load re-saves every score through
					// SaveScore; the stored upload flags are written back afterwards.
					l.UpdateProgress((int)score.Score, true);
					// Loading is not a new record, so the flag UpdateProgress just set is cleared.
					l.NewHighscore = false;
				}
			}
		}
		PlayerPrefsX.SetBoolArray(PlayerprefsScoreUploadKey, storedUploads);
		
		// Order matters: UpdateUnlocks needs the highscores set above and the Locked flags from
		// loadLocks, since DoUnlocksForLevel only unlocks levels that are still locked.
		loadLocks();
		loadPlayedUnlockAnim();
		loadBeenPlayed();
		
		UpdateUnlocks();
	}
	
	private void Update() {
		// Editor only: Shift plus Minus deletes every PlayerPrefs key, not just this class's;
		// in-memory arrays keep their values until the next load.
		if (Application.isEditor && Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.Minus)) {
			Debug.Log("clearing progress");
			PlayerPrefs.DeleteAll();
		}
	}
	
	public int[] GetCompletedChallenges() {
		List<int> challenges = new List<int>();
		
		challenges.AddRange(PlayerPrefsX.GetIntArray(PlayerprefsChallengesKey));
		
		return challenges.ToArray();
	}
	
	public void SaveChallenges(int[] completedChallenges) {
		PlayerPrefsX.SetIntArray(PlayerprefsChallengesKey, completedChallenges);
	}
	
    public float GlobalScore {
        get {
            return globalScore;
        }        
    }
	
	public bool GlobalScoreUploaded {
		get {
			return globalScoreUploaded;
		}
		set {
			globalScoreUploaded = value;
			PlayerPrefs.SetInt(PlayerprefsGlobalScoreUploadedKey, Convert.ToInt32(globalScoreUploaded));
		}
	}

    /// <summary>
    /// Stores the score for this table even when it is lower than before; deciding that is left to
    /// the caller. The best total only rises: table scores summing to 5000 against a globalScore of
    /// 6000 leave it at 6000.
    /// </summary>
    public void SaveScore(LevelName level, float score) {
		float[] scores = PlayerPrefsX.GetFloatArray(PlayerprefsScoresKey, 0f, levelCount);
		bool[] uploads = PlayerPrefsX.GetBoolArray(PlayerprefsScoreUploadKey, false, levelCount);
		
		scores[(int)level] = score;
		// Any change marks the table as waiting for upload until SetScoreUploaded runs.
		uploads[(int)level] = false;
		
		PlayerPrefsX.SetFloatArray(PlayerprefsScoresKey, scores);
		PlayerPrefsX.SetBoolArray(PlayerprefsScoreUploadKey, uploads);
		
		float gscore = 0;
		
		for (int i = 0; i < scores.Length; i++) {
			gscore += scores[i];
		}
		
		if (gscore > globalScore) {
			globalScore = gscore;
			globalScoreUploaded = false;
			
			PlayerPrefs.SetFloat(PlayerprefsGlobalScoreKey, globalScore);
			PlayerPrefs.SetInt(PlayerprefsGlobalScoreUploadedKey, Convert.ToInt32(globalScoreUploaded));
		}
	}
	
	public void SetScoreUploaded(LevelName level) {
		bool[] uploads = PlayerPrefsX.GetBoolArray(PlayerprefsScoreUploadKey, false, levelCount);
		
		uploads[(int)level] = true;
		
		PlayerPrefsX.SetBoolArray(PlayerprefsScoreUploadKey, uploads);
	}
	
	/// <summary>
	/// As a side effect it also reloads globalScore and globalScoreUploaded from storage; with no
	/// stored upload flag the total reads as uploaded.
	/// </summary>
	public Highscore[] LoadScores() {
	    float[] scores = PlayerPrefsX.GetFloatArray(PlayerprefsScoresKey, 0f, levelCount);
		bool[] uploads = PlayerPrefsX.GetBoolArray(PlayerprefsScoreUploadKey, false, levelCount);
		
		Highscore[] highscores = new Highscore[scores.Length];
		
		for (int i = 0; i < scores.Length; i++) {
			// The array index doubles as the level ID.
			highscores[i] = new Highscore(i, scores[i], uploads[i]);
		}
		
		globalScore = PlayerPrefs.GetFloat(PlayerprefsGlobalScoreKey, 0f);
		globalScoreUploaded = Convert.ToBoolean(PlayerPrefs.GetInt(PlayerprefsGlobalScoreUploadedKey, Convert.ToInt32(true)));

		return highscores;
	}
	
	/// <summary>
	/// IDs of levelCount or above are ignored.
	/// </summary>
	public void Unlock (LevelName levelID) {
		if ( (int) levelID < lockArray.Length ) {
			lockArray[(int) levelID] = true;
			
			// The stored flag is saved even when GameManager has no such level.
			Level l = GameManager.Instance.GetLevel(levelID);
			if ( l != null ) {
				l.Locked = false;
			}
			
			saveLocks();
		}
	}
	
	public void Lock(LevelName levelID) {
		lockArray[(int) levelID] = false;
		
		Level l = GameManager.Instance.GetLevel(levelID);
		if ( l != null ) {
			l.Locked = true;
		}
		
		saveLocks();
	}
	
	
	public void saveLocks() {
		PlayerPrefsX.SetBoolArray(PlayerprefsUnlocksKey, lockArray);
	}
	
	/// <summary>
	/// The first level is forced unlocked in memory on every load; that value reaches storage only
	/// when saveLocks next runs.
	/// </summary>
	private void loadLocks() {
		lockArray = PlayerPrefsX.GetBoolArray(PlayerprefsUnlocksKey, false, levelCount);
		
		foreach ( Level l in GameManager.Instance.Levels ) {
			if ( l.IsFirstLevel ) {
				lockArray[(int) l.UniqueID] = true;
			}
			
			l.Locked = !lockArray[(int) l.UniqueID];
		}
	}
	
	/// <summary>
	/// Matches each entry of l.Unlocks to a GameManager level by UniqueID and unlocks only those
	/// still locked, so tables already open cause no extra save.
	/// </summary>
	public void DoUnlocksForLevel ( Level l ) {
		foreach ( Level un in l.Unlocks ) {
			foreach ( Level lv1 in GameManager.Instance.Levels ) {
				if ( un.UniqueID == lv1.UniqueID && lv1.Locked ) {
					Unlock(lv1.UniqueID);
				}	
			}
		}
	}
	
	
	/// <summary>
	/// The first level counts as already animated, since it is never locked.
	/// </summary>
	private void loadPlayedUnlockAnim() {
		PlayedUnlockAnimArray = PlayerPrefsX.GetBoolArray(PlayerprefsPlayedUnlockAnim, false, levelCount);
		
		foreach ( Level l in GameManager.Instance.Levels ) {
			if ( l.IsFirstLevel ) {
				PlayedUnlockAnimArray[(int) l.UniqueID] = true;
			}
			
			l.PlayedUnlockAnim = PlayedUnlockAnimArray[(int) l.UniqueID];
		}
	}
	
	public void setPlayedUnlockAnim ( Level l ) {
		PlayedUnlockAnimArray[(int) l.UniqueID] = true;
		l.PlayedUnlockAnim = true;
		
		PlayerPrefsX.SetBoolArray(PlayerprefsPlayedUnlockAnim, PlayedUnlockAnimArray);
	}
	
	
	private void loadBeenPlayed() {
		BeenPlayedArray = PlayerPrefsX.GetBoolArray(PlayerprefsBeenPlayed, false, levelCount);
		
		foreach ( Level l in GameManager.Instance.Levels ) {
			l.BeenPlayed = BeenPlayedArray[(int) l.UniqueID];
		}
	}
	
	/// <summary>
	/// Saved at once, so the flag survives even if the session ends mid-table.
	/// </summary>
	public void SetBeenPlayed ( Level l ) {
		BeenPlayedArray[(int) l.UniqueID] = true;
		l.BeenPlayed = true;
		
		PlayerPrefsX.SetBoolArray(PlayerprefsBeenPlayed, BeenPlayedArray);
	}
	
	
	/**
	 * Updates status of places where they are mutually dependent.
	 */
	public void UpdateUnlocks() {
		// Only tables with a positive highscore open their followers; a table scored 0 opens
		// nothing.
		foreach ( ScoreLevel l in GameManager.Instance.ScoreLevels ) {
			if ( l.Highscore > 0 ) {
				DoUnlocksForLevel(l);
			}
		}
	}
}

[Serializable]
public class ScoreLevel : Level {
	public UIAtlas ChallengeAtlas;
	public string TextureName;
	
	public int TargetTime;
	
	public int OneStarScoreRequirement;
	public int TwoStarScoreRequirement;
	public int ThreeStarScoreRequirement;
	
	public string UnlockTextID;
	
	private int _highscore;
	[HideInInspector] public bool NewHighscore;
	
	public delegate void OnHighscoreChangedDelegate(Level changed); 
	public event OnHighscoreChangedDelegate HighscoreChangedEvent;
	
	public int Highscore {
		get { return _highscore;}
		private set { _highscore = value; }
	}
	
	/// <summary>
	/// The comparison is inclusive: a requirement of 1000 and a highscore of 1000 give true.
	/// </summary>
	public bool IsOneStarUnlocked {
		get { return _highscore >= OneStarScoreRequirement;}
	}
	
	public bool IsTwoStarUnlocked {
		get { return _highscore >= TwoStarScoreRequirement;}
	}
	
	public bool IsThreeStarUnlocked {
		get { return _highscore >= ThreeStarScoreRequirement;}
	}
	
	public bool WouldUnlockOneStar(int score) {
		return score >= OneStarScoreRequirement;
	}
	
	public bool WouldUnlockTwoStars(int score) {
		return score >= TwoStarScoreRequirement;
	}
	
	public bool WouldUnlockThreeStars(int score) {
		return score >= ThreeStarScoreRequirement;
	}
	
    /// <summary>
    /// With OverWriteLowerScores true the score replaces the record even when lower, as Start does
    /// on load. Otherwise only a strictly higher score counts, so matching the record leaves
    /// NewHighscore false. A new record is saved through ProgressionManager before
    /// HighscoreChangedEvent fires.
    /// </summary>
    public void UpdateProgress(int score, bool OverWriteLowerScores) {		
        if (OverWriteLowerScores || score > _highscore) {
			Highscore = score;
			NewHighscore = true;
			
            ProgressionManager.Instance.SaveScore(UniqueID, score);
			
			if ( HighscoreChangedEvent != null ) {
				HighscoreChangedEvent(this);
			}
        } else {
			NewHighscore = false;
		}
    }
	
	public override string ToString ()
	{
		// Highscore is argument 6 even though it appears earlier in the text.
		return string.Format ("Level: {0} uses scene {1} Highscore: {6} Target {2}sec Bronze: {3}p Silver: {4}p Gold: {5}p",
			FormattedName, Scene, TargetTime, OneStarScoreRequirement, TwoStarScoreRequirement, ThreeStarScoreRequirement, Highscore);
	}
	
	/// <summary>
	/// Loads only when the material has no texture yet, from Resources under ChallengeAtlasses plus
	/// TextureName; if nothing is found the texture stays null.
	/// </summary>
	public void LoadChallengeAtlas() {
		if (ChallengeAtlas != null && ChallengeAtlas.spriteMaterial.mainTexture == null) {
			UnityEngine.Object o =  Resources.Load("ChallengeAtlasses/" + TextureName);
			ChallengeAtlas.spriteMaterial.mainTexture = (Texture2D)o;		
		}
	}
	
	/// <summary>
	/// Only drops the material's reference to the texture.
	/// </summary>
	public void UnloadChallengeAtlas() {
		if (ChallengeAtlas != null && ChallengeAtlas.spriteMaterial.mainTexture != null) {
			ChallengeAtlas.spriteMaterial.mainTexture = null;
		}
	}
}

/// <summary>
/// Level and score stay at -1 when built with the parameterless constructor.
/// </summary>
public class Highscore {
	private int _level = -1;
	private float _score = -1;
	private bool _uploaded;
	
	public Highscore() {
	}
	
	public Highscore(int level, float score, bool uploaded) {
		_level = level;
		_score = score;
		_uploaded = uploaded;
	}
	
	public int Level {
		get {return _level;}
		set {_level = value;}
	}
	
	public float Score {
		get {return _score;}
		set {_score = value;}
	}
	
	public bool Uploaded {
		get {return _uploaded;}
		set {_uploaded = value;}
	}
}
