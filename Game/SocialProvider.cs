using Steamworks;
using UnityEngine;

/// <summary>
/// The game's facade over the platform's social and score service. On this PC build the platform
/// is Steam: Init reports whether the Steam client is there, and GetScore answers with the player's
/// best score saved for a table, which is the score this build posts to Steam's boards
/// (SteamScoreManager).
/// </summary>
public static class SocialProvider
{
	public static void Init()
	{
		if (SteamAPI.IsSteamRunning() && SteamUser.BLoggedOn())
			Debug.Log("SocialProvider: Steam user " + SteamFriends.GetFriendPersonaName(SteamUser.GetSteamID()));
		else
			Debug.LogWarning("SocialProvider: Steam is not running; scores stay on this machine");
	}

	public static void GetScore(LevelName level, PointsManager.ScoresCallbackDelegate callback)
	{
		int score = 0;
		if (ProgressionManager.Instance != null)
		{
			Highscore[] saved = ProgressionManager.Instance.LoadScores();
			if ((int)level >= 0 && (int)level < saved.Length)
				score = (int)saved[(int)level].Score;
		}
		callback(level, score);
	}
}
