/*
 * Handles input on the leaderboard screen. Tab or joystick button 3 switches between the global
 * and friends boards through the SteamRankingManager found at Start. Back returns to the main menu
 * for category 0, or to level select otherwise.
 */
using UnityEngine;

public class SteamLeaderboardController : MonoBehaviour 
{
	enum ELeaderboardType
	{
		eGlobal = 0,
		eFriends = 1,
	}
	public void OnEntryClicked()
	{
		if(UICamera.selectedObject)
		{
			GameObject selected = UICamera.selectedObject;
	
			LeaderboardEntryManager info = selected.GetComponent<LeaderboardEntryManager>();
		}
	}

	private SteamRankingManager mngr;
	ELeaderboardType m_CurrentLeaderboardType;

	void Start()
	{
		// The manager survives scene loads, so the one found here may come from an earlier scene.
		mngr = (SteamRankingManager)(FindObjectOfType(typeof(SteamRankingManager)));
		m_CurrentLeaderboardType = ELeaderboardType.eGlobal;
	}

	public void OnBackClicked()
	{
		if (SteamRankingManager.Category == 0)
        {
            SingletonMonoBehaviour<GameManager>.Instance.LoadMain();
        }
        else
        {
            SingletonMonoBehaviour<GameManager>.Instance.LoadLevelSelect();
        }
	}

	void Update()
	{
		if ( Input.GetKeyDown (KeyCode.Joystick1Button3) || Input.GetKeyDown (KeyCode.Tab))
		{
			// The type starts as global, so the first toggle asks for friends.
			if ( m_CurrentLeaderboardType == ELeaderboardType.eGlobal )
			{
				m_CurrentLeaderboardType = ELeaderboardType.eFriends;
				LoadFriendsScore ();
			}
			else 
			{
				m_CurrentLeaderboardType = ELeaderboardType.eGlobal;
				LoadGlobalScore ();
			}
		}
	}

	public void LoadFriendsScore()
	{
		mngr.getFriendScore();
	}
	
	public void LoadGlobalScore ()
	{
		mngr.getWorldWideScore();
	}
}
