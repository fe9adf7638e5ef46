/*
 * Keeps the level catalogue from the "Chapters/Chapter 1" resource and tracks the current level,
 * its index and the current scene. It sequences every scene change. StartLevel records the level,
 * resets Time.timeScale and picks the menu flag, then LoadScene runs the loadSceneSequence
 * coroutine. The static IsLoading flag lets only one such sequence run at a time. Pause and resume
 * save and restore Time.timeScale. Completion and failure stop points and sounds, notify the
 * challenge, achievement and stats managers, and show the result GUI. The object survives scene
 * loads and keeps the dialog setting in PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using System;

public class GameManager : SingletonMonoBehaviour<GameManager>
{
	/// <summary>
	/// Static, so it is shared by every GameManager. It is true from the start of loadSceneSequence
	/// until its very end, and any load requested meanwhile only logs "duplicate load level call".
	/// </summary>
	public static bool IsLoading = false;
	public GameObject LoadingScreen;

	private Level _currentLevel;
	// Access to this is necessary but that pollute the design
	public string EpisodeOneGPGId;

    public LevelName EpisodeOneId;

    /// <summary>
    /// StartLevel sets this from the level type, and LoadLevelSelect and LoadMain force it to true.
    /// When it is true the loading screen has no minimum display time; otherwise it stays for at
    /// least 3 seconds.
    /// </summary>
    public bool m_bIsAMenu = true;

	public Level CurrentLevel
	{
		get { return _currentLevel; }
		// The check is an exact type match, so only an object whose runtime type is exactly
		// ScoreLevel fills CurrentScoreLevel. The value must not be null, because GetType is
		// called on it.
		set 
		{
			_currentLevel = value;
			if (value.GetType() == typeof(ScoreLevel))
			{
				_currentScoreLevel = value as ScoreLevel;
			}
			else
			{
				_currentScoreLevel = null;
			}
		}
	}
	
	private ScoreLevel _currentScoreLevel;
	public ScoreLevel CurrentScoreLevel
	{
		get { return _currentScoreLevel; }
	}

	/// <summary>
	/// StartLevel sets this to false and OnLevelStart sets it back to true.
	/// </summary>
	public static bool LevelStarted = false;
	private Level[] _levels;
	public Level[] Levels
	{
		get { return _levels; }
	}

	private ScoreLevel[] _scoreLevels;
	public ScoreLevel[] ScoreLevels
	{
		get { return _scoreLevels; }
	}
	
	private Chapter[] _chapters;
	public Chapter[] Chapters
	{
		get { return _chapters; }
	}
	
	public FidelityLevel Fidelity;
    //ackward name since current scene is a unity property
	private string _currentScene;
	public string CurrentScene
	{
		get { return _currentScene; }
		set { _currentScene = value; }
	}

    public bool ReadyToStartLevel = true;

	/// <summary>
	/// The position of CurrentLevel in _levels, which StartNextLevel advances.
	/// </summary>
	private int _currentLevelIndex;
	/// <summary>
	/// Time scale saved by PauseLevel and restored by ResumeLevel.
	/// </summary>
	private float _timeScale;

	private string cheatString = string.Empty;
	public AsyncOperation levelLoadingAsync;

	private const string PlayerprefsDialogKey = "com.paladin.momo.dialog.type";

	private float cheatTimer = 0;

	private Camera mainCamera;

	public Flipper LastContactedFlipper;
	public float LastContactedFlipperTime = 0;
 
    /// <summary>
    /// _findCurrentLevel must run last because it reads _levels, which is built from the loaded
    /// chapter just before it. loadSettings runs first, so the dialog setting is in place before
    /// anything else.
    /// </summary>
    private void Awake()
    {
        loadSettings();

        DontDestroyOnLoad(gameObject);
        Debug.Log(string.Format("Momo Pinball v{0}", 1.1), this);
		base.Awake();

		Chapter mainChapter = (Chapter)Resources.Load("Chapters/Chapter 1", typeof(Chapter));
		_chapters = new Chapter[]{ mainChapter };
		_levels = mainChapter.Levels.ToArray();

		var scoreLevelsList = new List<ScoreLevel>();
		foreach (var level in _levels)
		{
			// The match is on exact type, as in the CurrentLevel setter, so ScoreLevels holds only
			// objects whose type is exactly ScoreLevel.
			if (level.GetType() == typeof(ScoreLevel))
			{
				scoreLevelsList.Add(level as ScoreLevel);
			}
		}
		_scoreLevels = scoreLevelsList.ToArray();

		_findCurrentLevel();
    }

	private void Start()
	{
        SocialProvider.Init();
	}

	private void Update()
	{
		Screen.lockCursor = false;
		Screen.showCursor = false;
	}

    void OnApplicationPause(bool pause)
    {
    }


	public void OnLevelStart()
	{
		// Caches the camera that EnableCamera and DisableCamera use, so those two work only after
		// this method has run.
		mainCamera = Camera.main;
		ChallengeManager.Instance.OnLevelStart(CurrentScoreLevel);
		AchievementManager.Instance.OnLevelStart(CurrentScoreLevel);
		ProgressionManager.Instance.SetBeenPlayed(CurrentLevel);

		StatsManager.Instance.OnLevelStart();

		LevelStarted = true;
		ReadyToStartLevel = false;
	}

    public void SetLevelReadyToStart()
    {
        ReadyToStartLevel = true;
    }

	public void EnableCamera()
	{
		mainCamera.enabled = true;
	}

	public void DisableCamera()
	{
		mainCamera.enabled = false;
	}

	/// <summary>
	/// A linear search that returns the first level with a matching UniqueID. If none matches it
	/// logs an error and returns null.
	/// </summary>
	public Level GetLevel(LevelName uniqId)
	{
		foreach (var level in _levels)
		{
			if (level.UniqueID == uniqId)
			{
				return level;
			}
		}

		Debug.LogError("Cannot find level with uniqueId: " + uniqId);
		return null;
	}

	public void StartLevel(Level l)
	{
		StartLevel(l, true);
	}

	public void StartLevel(Level l, bool showNextChallenge)
	{
		var props = new Dictionary<string, string>();
		
		// The level is recorded before loading starts. The loader compares l.Scene with
		// CurrentScene to detect a restart, not with CurrentLevel.
		CurrentLevel = l;
		if (l.GetType() == typeof(ScoreLevel)) 
		{	
			var challenge = ChallengeManager.Instance.ActiveChallenge((ScoreLevel)l);
			if (challenge != null)
			{
				props.Add("Challenge", challenge.Rank.ToString());
			}
		}

		LevelStarted = false;
		
		// If the level is not in Levels, the previous index is kept.
		for (int i = 0; i < Levels.Length; i++)
		{
			if (Levels[i].UniqueID == l.UniqueID)
			{
				_currentLevelIndex = i;
				break;
			}
		}

		// The loading coroutine waits with WaitForSeconds, which runs on scaled time, so a load
		// started while the game is paused at time scale 0 would stall without this reset.
		Time.timeScale = 1f;
		switch (l.LevelType)
		{
			case LevelType.Cutscene:
                m_bIsAMenu = false;
				LoadScene(l.Scene);
				break;
			// Only story levels pass showNextChallenge on. Every other type loads without the
			// next-challenge screen.
			case LevelType.StoryLevel:
                m_bIsAMenu = false;
				LoadScene(l.Scene, showNextChallenge);
				break;
			case LevelType.BonusLevel:
                m_bIsAMenu = false;
				LoadScene(l.Scene);
				break;
			default:
                m_bIsAMenu = true;
				LoadScene(l.Scene);
				break;
		}
	}

	public void LoadScene(string scene)
	{
		LoadScene(scene, false);
	}

	public void LoadScene(string scene, bool showNextChallenge)
	{
		StartCoroutine(loadSceneSequence(scene, showNextChallenge));
	}

	/// <summary>
	/// Example: if the requested scene equals CurrentScene, the scene is reloaded in place.
	/// Otherwise the old level is torn down, an intermediate scene is loaded, and the target scene
	/// is added on top of it later in the sequence.
	/// </summary>
	private IEnumerator loadSceneSequence(string scene, bool showNextChallenge)
	{
		bool levelRestart = scene == CurrentScene;
		// While the next-challenge screen is shown, the level is not ready to start.
		ReadyToStartLevel = !showNextChallenge;

		if (!IsLoading)
		{
			IsLoading = true;
			_currentScene = scene;
			//Disable any currently enabled cams
			foreach (var cam in Camera.allCameras)
			{
				cam.enabled = false;
			}

            if (MusicPlayer.Instance)
            {
                // Music keeps playing only when the same scene is restarted and level music is the
                // current music type.
                if (!levelRestart || MusicPlayer.currentPlayingMusicType != MusicPlayer.MusicType.LevelMusic)
                    MusicPlayer.Instance.StopMusic();
            }

            AudioManager.Instance.StopAllSounds();

			// The loading screen is marked DontDestroyOnLoad so it survives the level loads below.
			// Later it is destroyed either after its animation or at the end of the sequence.
			GameObject loadingScreen = (GameObject)Instantiate(LoadingScreen, new Vector3(2000, 0, 0), Quaternion.identity);
            DontDestroyOnLoad(loadingScreen);

			// Real time since startup is used, so Time.timeScale does not affect the minimum
			// loading time.
			float StartLoadTime = Time.realtimeSinceStartup;
			float MinLoadingTime = 3.0f;
			if (m_bIsAMenu)
			{
				MinLoadingTime = 0f;
			}


			// !!!!!!!! HACK ALERT !!!!!!!!
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			// !!!!!!!! HACK ALERT !!!!!!!!

			
			if (!levelRestart)
			{
				UnloadLevelAssets();
				for (int i = 0; i < UIRoot.list.Count; i++)
				{
					if (UIRoot.list[i].name != "LoadingScreen(Clone)")
					{
						Destroy(UIRoot.list[i].gameObject);
					}
				}
				yield return new WaitForEndOfFrame();
				
				if (showNextChallenge)
				{
					Application.LoadLevel("NextChallengeGUI");
				}
				else
				{
					Application.LoadLevel("LoadScene");
				}
				
				var unloadASync = Resources.UnloadUnusedAssets();
                if (NextChallengeController.Instance && showNextChallenge)
                    NextChallengeController.Instance.HideStartButton();

                while (Application.isLoadingLevel || !unloadASync.isDone)
				{
					yield return new WaitForEndOfFrame();

				}
			}
			else
			{
                // On restart, the intermediate LoadScene is loaded only when Fidelity has its
                // default value. The same scene is then reloaded asynchronously and the
                // next-challenge GUI is added on top of it.
                if (GameManager.Instance.Fidelity == default(FidelityLevel))
                    Application.LoadLevel("LoadScene");
                yield return new WaitForSeconds(0.5f);
				levelLoadingAsync = Application.LoadLevelAsync(scene);
				yield return levelLoadingAsync;
                if(MusicPlayer.Instance && !MusicPlayer.Instance.LocalPlayer.isPlaying)
    				MusicPlayer.Instance.loadMusic();
                if (showNextChallenge)
                {
                    AsyncOperation loadNextChallengeScene = Application.LoadLevelAdditiveAsync("NextChallengeGUI");
                    yield return loadNextChallengeScene;

                    if (NextChallengeController.Instance && showNextChallenge)
                        NextChallengeController.Instance.HideStartButton();
                }
			}
			// this block needs to be at the same time location no matter what we do
			if (Time.realtimeSinceStartup < StartLoadTime + MinLoadingTime) 
			{
				yield return new WaitForSeconds(StartLoadTime + MinLoadingTime-Time.realtimeSinceStartup);
			}

			// With the next-challenge screen, the loading screen plays its animation, is destroyed
			// after 0.55 s, and the challenge view appears. Another 0.65 s then passes before the
			// scene continues.
			if (showNextChallenge)
			{
				Animation anim = loadingScreen.GetComponentInChildren<Animation>();
				anim.Play();
				yield return new WaitForSeconds(0.55f);
				Destroy(loadingScreen);
                if (NextChallengeController.Instance)
    				NextChallengeController.Instance.Show();
				yield return new WaitForSeconds(0.65f);
			}

            // For a new scene, the target is only now loaded additively over the intermediate
            // scene, after the minimum wait and any challenge screen.
            if (!levelRestart)
			{
				levelLoadingAsync = Application.LoadLevelAdditiveAsync(scene);
				yield return levelLoadingAsync;
                if (MusicPlayer.Instance)
    				MusicPlayer.Instance.loadMusic();
			}

			if (AudioManager.Instance)
            	AudioManager.Instance.StartAmbient();
			
			if (!showNextChallenge)
			{
				Destroy(loadingScreen);
			}

			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();

            // The start button is shown only after five more frames, and IsLoading is cleared only
            // after that, so new loads stay blocked until here.
            if (NextChallengeController.Instance)
                NextChallengeController.Instance.ShowStartButton();

			IsLoading = false;
		}
		else
		{
			Debug.Log ("duplicate load level call");
		}


	}

	public void LoadLevelSelect()
	{
        m_bIsAMenu = true;
		LoadScene("LevelSelect");
	}

	public void LoadMain()
	{
        m_bIsAMenu = true;
		LoadScene("Main");
	}

	public void PauseLevel()
	{
		ChallengeManager.Instance.PauseChallenges();
		AchievementManager.Instance.OnPauseGame();
		PointsManager.Instance.PausePointsCounter();
		AudioManager.Instance.PauseSounds();
		
		// PauseLevel and ResumeLevel go in pairs. A second PauseLevel before ResumeLevel saves 0,
		// and ResumeLevel then restores 0.
		_timeScale = Time.timeScale;
		Time.timeScale = 0f;
	}

	public void ResumeLevel()
	{
		ChallengeManager.Instance.ResumeChallenges();
		PointsManager.Instance.ResumePointsCounter();
		AudioManager.Instance.ResumeSounds();
		
		//should always be 1... hopefully...
		Time.timeScale = _timeScale;
	}

	public void RestartLevel(bool showNextChallenge)
	{
		// Because the scene equals CurrentScene, the loader takes the in-place reload path.
		StartLevel(CurrentLevel, showNextChallenge);
	}

	public void StartNextLevel()
	{
		// Example: with 5 levels, index 4 is the last one and only logs. Any smaller index moves
		// to the next entry, and StartLevel then recomputes the index.
		if (_currentLevelIndex != _levels.Length-1)
		{
			_currentLevelIndex++;
			StartLevel(_levels[_currentLevelIndex]);
		}
		else
		{
			Debug.Log("Can't load next level. This is the last level of the world");
		}
	}

	/// <summary>
	/// Points are paused before ReportScore so nothing is added in between. The unlocks are applied
	/// before SavePCGame writes the save flag.
	/// </summary>
	public void CompletedLevel()
	{
		//stop the timers
		PointsManager.Instance.PausePointsCounter();
		
		//stop all the sound effects
		AudioManager.Instance.StopAllSounds();
		
		//do all the unlock logic stuff
		ProgressionManager.Instance.DoUnlocksForLevel(GameManager.Instance.CurrentLevel);

		//do all the cleaning up on the challenge
		ChallengeManager.Instance.OnLevelCompleted();
		AchievementManager.Instance.OnLevelCompleted();

		var perfectionist = (PerfectionistAchievement)AchievementManager.Instance.GetMomoAchievement("perfectionist");
		if (perfectionist)
		{
			perfectionist.OnLevelComplete();
		}

		var toBeContinued = (ToBeContinuedAchievement)AchievementManager.Instance.GetMomoAchievement("to_be_continued");
		if (toBeContinued)
		{
			toBeContinued.OnLevelComplete();
		}

		StatsManager.Instance.OnLevelCompleted();

		//add the points for being done
		PointsManager.Instance.ReportScore();
		
		IngameGUIControllerNgui.Instance.ShowCompletedLevel();
        CameraFadeController.Instance.Remove();

        SavePCGame();
	}

    public static void SavePCGame()
    {
        // Sets the save flag and flushes PlayerPrefs to disk, which also stores any dialog setting
        // written with SetInt.
        PlayerPrefs.SetInt("FirstGameSaved", 1);
        PlayerPrefs.Save();
    }

	/// <summary>
	/// Unlike CompletedLevel, this applies no unlocks, reports no score, notifies no achievements
	/// and does not save.
	/// </summary>
	public void FailedLevel()
	{
		PointsManager.Instance.PausePointsCounter();
		AudioManager.Instance.StopAllSounds();
		
		ChallengeManager.Instance.OnLevelFailed();
		
		IngameGUIControllerNgui.Instance.ShowFailedLevel();
	}

	public enum PlayDialogType
	{
		Automatic,
		Tap,
		Skip
	}
	
	private PlayDialogType dialogType;
	public PlayDialogType playDialogType
	{
		get
		{
			return dialogType;
		}
		// Every assignment, including the one made in loadSettings, writes the value back to
		// PlayerPrefs.
		set
		{
			dialogType = value;
			saveSettings();
		}
	}


	/// <summary>
	/// Defaults to the first level, so _levels must not be empty. It then picks the first level
	/// whose Scene matches the scene currently loaded.
	/// </summary>
	private void _findCurrentLevel()
	{
		CurrentLevel = _levels[0];
		for (int i = 0; i < _levels.Length; i++)
		{
			var level = _levels[i];
			if (level.Scene == Application.loadedLevelName)
			{
				CurrentLevel = level;
				_currentLevelIndex = i;
                break;
            }
        }
	}

	private void UpdateCheats()
	{
		if (Application.isEditor)
		{
			if (Input.GetKeyDown(KeyCode.B))
			{
				GameManager.Instance.CompletedLevel();
			}
		}
		
		cheatString += Input.inputString;
		if (cheatString != string.Empty)
		{
			if (Input.inputString != string.Empty)
			{
				cheatTimer = 0;
			}
			if (cheatString == "momo")
			{
				InventoryManager.Instance.SetLifeCount(int.MaxValue);
				if (Cyvitra.Instance)
					Cyvitra.Instance.SetLifeCount(int.MaxValue);
				cheatString = string.Empty;
			}
			if (cheatString == "win")
			{
				
				UnityEngine.Object[] ballsComponents = FindObjectsOfType(typeof(BallController));
				BallController[] balls = new BallController[ballsComponents.Length];
				for (int i = 0; i < ballsComponents.Length; i++)
				{
					balls[i] = (BallController)ballsComponents[i];
					if (balls[i])
					{
						balls[i].DeactivatePhysics();
						balls[i].ActivateIdling();
					}
				}
				
				cheatString = string.Empty;
				CompletedLevel();
			}
			if (cheatString.Contains("score"))
			{
				cheatString = cheatString.Remove(cheatString.Length-5);
				int score = 0;
				if (int.TryParse(cheatString, out score))
				{
					PointsManager.Instance.AddPoints(score);
					CompletedLevel();
				}
			}
			
			if (cheatString == "r")
			{
				cheatString = string.Empty;
				RestartLevel(false);
			}
			
			
			cheatTimer += Time.deltaTime;
			if (cheatTimer > 0.5f)
			{
				cheatString = string.Empty;
				cheatTimer = 0;
			}
		}
	}

	private void UnloadLevelAssets()
	{
		// Every action of every state in every PlayMakerFSM is reset before the FSM component is
		// destroyed. The cached flipper is then cleared so it does not outlive the level.
		if (_currentScoreLevel != null)
		{
			_currentScoreLevel.UnloadChallengeAtlas();
		}

		if (MusicPlayer.Instance)
		{
			MusicPlayer.Instance.UnloadMusic();
		}
		var playMakerFsms = FindObjectsOfType(typeof(PlayMakerFSM));
		for (int i = 0; i < playMakerFsms.Length; i++)
		{
			var fsm = (PlayMakerFSM)playMakerFsms[i];
			for (int f = 0; f < fsm.FsmStates.Length; f++)
			{
				var state = fsm.FsmStates[f];
				for (int a = 0; a < state.Actions.Length; a++)
				{
					state.Actions[a].Reset();
				}
			}
			Destroy(playMakerFsms[i]);
		}
		LastContactedFlipper = null;
	}

    void loadSettings()
    {
		// A stored value is read back. With no key, Automatic is used, and assigning it through
		// the property writes the key, so the key exists after the first run.
		if(PlayerPrefs.HasKey(PlayerprefsDialogKey))
		{
			playDialogType = (PlayDialogType)PlayerPrefs.GetInt(PlayerprefsDialogKey, (int)PlayDialogType.Tap);
		}
		else
		{
			playDialogType = PlayDialogType.Automatic;
		}
    }

	void saveSettings()
	{
		PlayerPrefs.SetInt(PlayerprefsDialogKey, (int)playDialogType);
	}


	public bool IsPlaying
	{
		// False while PauseLevel has set the time scale to 0.
		get { return Time.timeScale > 0f; }
	}


    /// <summary>
    /// Runs in LateUpdate so the input axes update after every Update call of the frame.
    /// </summary>
    void LateUpdate()
    {
        // Handle input after all other layers
        if (GameInput.Instance != null) GameInput.Instance.UpdateAxis();
    }
}
