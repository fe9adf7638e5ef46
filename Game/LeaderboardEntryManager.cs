using UnityEngine;

/// <summary>
/// Holds the three labels of one leaderboard row: rank, user name and score.
/// </summary>
public class LeaderboardEntryManager : MonoBehaviour {

	public UILabel Rank;
	public UILabel UserName;
	public UILabel Score;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
