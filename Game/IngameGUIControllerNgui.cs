/*
 * Central in-game UI hub: on start it loads the victory panel prefab matching the current level
 * and hides every panel, and its callbacks switch between HUD, pause, game-over and victory panels
 * and drive level changes through GameManager. The level's UniqueID selects both the prefab in
 * LoadVictoryPanel and the controller shown in ShowCompletedLevel, and the two switches map the
 * same levels: Riddler to the panda panel, Magneto to the arena panel, Loki to the Loki panel.
 * Leaving for the menu or restarting sends the score through SteamRankingManager when one is found
 * in the scene.
 */
using UnityEngine;

public class IngameGUIControllerNgui : SingletonMonoBehaviour<IngameGUIControllerNgui>
{
	private SteamRankingManager mngr;
	private string VictoryPanelPath = "GUI/VictoryPanel";
	private string VictoryPanelMagnetoPath = "GUI/VictoryPanelMagneto";
	private string VictoryPanelRiddlerPath = "GUI/VictoryPanelRiddler";
	private string VictoryPanelLokiPath = "GUI/VictoryPanelLoki";

	// Use this for initialization
	void Start () 
	{
		Screen.showCursor = false;
		LoadVictoryPanel();
				
		mngr = (SteamRankingManager)FindObjectOfType(typeof(SteamRankingManager));		
		
		// Panels that may be absent are tested before use; the pause, dialog and cutscene panels
		// are used without a check.
		if (SingletonMonoBehaviour<GameOverPanelController>.Instance)
			SingletonMonoBehaviour<GameOverPanelController>.Instance.Hide();
		
		SingletonMonoBehaviour<PausePanelController>.Instance.Hide();	
		SingletonMonoBehaviour<DialogPanelController>.Instance.Hide();	
		
		if (SingletonMonoBehaviour<VictoryPanelController>.Instance)
			SingletonMonoBehaviour<VictoryPanelController>.Instance.Hide();
					
		if (SingletonMonoBehaviour<ArenaVictoryPanelController>.Instance)
			SingletonMonoBehaviour<ArenaVictoryPanelController>.Instance.Hide();
			
		if (SingletonMonoBehaviour<PandaVictoryPanelController>.Instance)
			SingletonMonoBehaviour<PandaVictoryPanelController>.Instance.Hide();
		
		if (SingletonMonoBehaviour<LokiVictoryPanelController>.Instance)
			SingletonMonoBehaviour<LokiVictoryPanelController>.Instance.Hide();
			
		SingletonMonoBehaviour<CutscenePanelController>.Instance.Hide();
		
		if (SingletonMonoBehaviour<AchievementPanelController>.Instance)
			SingletonMonoBehaviour <AchievementPanelController>.Instance.Hide();
			
		if (SingletonMonoBehaviour <ToBeContinuedPanelController>.Instance)
			SingletonMonoBehaviour <ToBeContinuedPanelController>.Instance.Hide();
	}	
	
	
	
	private void LoadVictoryPanel()
	{
		string victoryPanelResPath = string.Empty;		
		
		switch (SingletonMonoBehaviour<GameManager>.Instance.CurrentLevel.UniqueID)
		{
			case LevelName.Riddler: 
				victoryPanelResPath = VictoryPanelRiddlerPath; 
				break;
			case LevelName.Magneto: 
				victoryPanelResPath = VictoryPanelMagnetoPath; 
				break;			
			case LevelName.Loki: 
				victoryPanelResPath = VictoryPanelLokiPath; 
				break;
			default: 
				victoryPanelResPath = VictoryPanelPath; 
				break;
		}
		
		Object victoryPanelAsset = Resources.Load(victoryPanelResPath);		
		// The instance is parented to the child camera at local z 1200 with unit scale.
		GameObject victoryPanel =  (GameObject)Instantiate(victoryPanelAsset);
		victoryPanelAsset = null;
		victoryPanel.transform.parent = GetComponentInChildren<Camera>().transform;
		victoryPanel.transform.localPosition = new Vector3(0, 0, 1200);
		victoryPanel.transform.localScale = Vector3.one;
	}
	
	
	
	// Update is called once per frame
	void Update () 
	{

	}
	
	
	// Callbacks
	
	public void OnToBeContinued()
	{
		SingletonMonoBehaviour <ToBeContinuedPanelController>.Instance.Show();
	}
	
	public void OnAchievementComplete(string ID,string text)
	{
		SingletonMonoBehaviour <AchievementPanelController>.Instance.Show(ID,text);
	}

	public void OnGameOver()
	{		
		SingletonMonoBehaviour<HUDController>.Instance.Hide();		
		SingletonMonoBehaviour<GameOverPanelController>.Instance.Show();
		// Game over also disables the game camera, unlike pause.
		SingletonMonoBehaviour<GameManager>.Instance.DisableCamera();
	}
	
	public 	void OnPauseClick()
	{
		// Pause hides the HUD, shows the pause panel and then pauses the level; OnResumeClick
		// reverses these and also hides a game-over panel if present.
		SingletonMonoBehaviour<HUDController>.Instance.Hide();
		SingletonMonoBehaviour<PausePanelController>.Instance.Show();
		SingletonMonoBehaviour<GameManager>.Instance.PauseLevel();
	}


	public 	void OnResumeClick()
	{	
		SingletonMonoBehaviour<HUDController>.Instance.Show();
		SingletonMonoBehaviour<PausePanelController>.Instance.Hide();
				
		if (SingletonMonoBehaviour<GameOverPanelController>.Instance)
			SingletonMonoBehaviour<GameOverPanelController>.Instance.Hide();

	
		SingletonMonoBehaviour<GameManager>.Instance.ResumeLevel();
	}
	
	
	public void OnRestartClick()
	{
		// A restart counts as coming from a challenge when ChallengeManager recorded a completed
		// challenge this level.
		bool fromChallenge = (SingletonMonoBehaviour<ChallengeManager>.Instance.CompletedChallengeThisLevel != null);
		
		if (mngr)
		{
			mngr.sendScore();
		}
		
		SingletonMonoBehaviour<GameManager>.Instance.RestartLevel(fromChallenge);
	}
	
	public void OnMenuClick()
	{
		// Restores normal game time before leaving the level.
		Time.timeScale = 1;
		GoToMenu();
	}
	
	
	// Victory panels	
	public void ShowCompletedLevel()
	{
		SingletonMonoBehaviour<HUDController>.Instance.Hide();
		
		// MusicPlayer may be absent, so winning music is optional.
		if (SingletonMonoBehaviour<MusicPlayer>.Instance)
			SingletonMonoBehaviour<MusicPlayer>.Instance.PlayWinning();
			
		switch (SingletonMonoBehaviour<GameManager>.Instance.CurrentLevel.UniqueID)
		{
			case LevelName.Riddler: 
				
				SingletonMonoBehaviour<PandaVictoryPanelController>.Instance.Show();  
				break;

			case LevelName.Magneto: 
				SingletonMonoBehaviour<ArenaVictoryPanelController>.Instance.Show();  
				break;
				
			case LevelName.Loki: 
				SingletonMonoBehaviour<LokiVictoryPanelController>.Instance.Show();  
				break;
				
			default: 
				SingletonMonoBehaviour<VictoryPanelController>.Instance.Show();  
				break;

		}	
	}
	
	public void ShowFailedLevel()
	{
		SingletonMonoBehaviour<HUDController>.Instance.Hide();
	  	SingletonMonoBehaviour<GameOverPanelController>.Instance.Show();
	  	
	  	if (SingletonMonoBehaviour<MusicPlayer>.Instance)
	  		SingletonMonoBehaviour<MusicPlayer>.Instance.PlayDrama();
	}
	
	public void OnOKClickFromVictory()
	{
		GoToMenu();
	}
	
	private void GoToMenu()
	{	
		// Leaving through the menu, including after a victory, reports the level to
		// ChallengeManager as failed before the score is sent and level select loads.
		SingletonMonoBehaviour<ChallengeManager>.Instance.OnLevelFailed();
		if (mngr)
			mngr.sendScore();
		SingletonMonoBehaviour<GameManager>.Instance.LoadLevelSelect();
	}
	
	public void OnHighscoresClicked()
	{
		// The leaderboard category is taken from the level number, and the flag on GameManager
		// marks the next scene as a menu.
		SteamRankingManager.Category = SingletonMonoBehaviour<GameManager>.Instance.CurrentLevel.LevelNumber;
		SingletonMonoBehaviour<GameManager>.Instance.m_bIsAMenu = true;
		SingletonMonoBehaviour<GameManager>.Instance.LoadScene("Leaderboards");
	}
}
