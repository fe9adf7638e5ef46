/*
 * Syncs game stats with Steam user stats: stats marked initialized are pushed and stored, while
 * the rest take their counts from Steam. Nothing happens while Steam is not running, and failures
 * are only logged.
 */
using System.Collections.Generic;
using Steamworks;
using UnityEngine;

public class StatsSteam : IStatsPlatform
{
    public StatsSteam()
    {
		if (!SteamAPI.IsSteamRunning() ||
			!SteamUserStats.RequestCurrentStats()) {
			
			Debug.LogWarning("Failed request current stats");
		}
    }

    public void Sync(Dictionary<string, MomoStat> momoStats)
    {
		if (!SteamAPI.IsSteamRunning()) {
			return;
		}
		
	 	// StoreStats runs after each stat is set, not once at the end.
	 	foreach (MomoStat stat in momoStats.Values) {
			if (stat.initialized) {
				if (!SteamUserStats.SetStat(stat.ID, stat.count)) {
					Debug.LogWarning("Failed to set stat '" + stat.ID + "'");
				}
				if (!SteamUserStats.StoreStats()) {
					Debug.LogWarning("Failed to store stats");
				}
			} else {
				int count = 0;
				if (SteamUserStats.GetStat(stat.ID, out count)) {
					stat.count = count;
				} else {
					Debug.LogWarning("Failed to get stat '" + stat.ID + "'");
				}
			}
		}
    }
}
