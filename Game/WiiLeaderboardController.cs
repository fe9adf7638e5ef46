using UnityEngine;

public class WiiLeaderboardController : MonoBehaviour {

	private WiiURankingManager mngr;

	void Start () {
		mngr = (WiiURankingManager)FindObjectOfType(typeof(WiiURankingManager));
	}

	/// <summary>
	/// Called when back button has been pressed. Return to the previous scene.
	/// </summary>
	public void OnBackClicked(){
		// Category 0 is the global ranking reached from the main menu; other categories return to
		// level select.
		if (WiiURankingManager.Category == 0) {
			SingletonMonoBehaviour<GameManager>.Instance.LoadMain ();
		} else {
			SingletonMonoBehaviour<GameManager>.Instance.LoadLevelSelect ();
		}
	}

	/// <summary>
	/// Loads the friends score on the screen.
	/// </summary>
	public void LoadFriendsScore()
	{
		mngr.getFriendScore ();
	}

	/// <summary>
	/// Loads the global score on the screen.
	/// </summary>
	public void LoadGlobalScore()
	{
		mngr.getWorldWideScore ();
	}
}
