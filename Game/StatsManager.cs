using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Counts what the player does over all games (levels started and completed, owls slain, stars
/// picked up) as MomoStats, and syncs them with the platform. Achievements read their progress
/// from these stats through GetStat.
/// </summary>
public class StatsManager : SingletonMonoBehaviour<StatsManager>
{
	public string LevelsStartedStat = "levels_started";
	public string LevelsCompletedStat = "levels_completed";
	public string OwlsSlainStat = "owls_slain";
	public string StarsCollectedStat = "stars_collected";

	private Dictionary<string, MomoStat> stats;
	private IStatsPlatform platform;

	protected override void Awake()
	{
		base.Awake();
		// Created only once at boot by InitManagers, so it has to outlive scene loads.
		DontDestroyOnLoad(gameObject);

		stats = new Dictionary<string, MomoStat>();
		addStat(LevelsStartedStat);
		addStat(LevelsCompletedStat);
		addStat(OwlsSlainStat);
		addStat(StarsCollectedStat);
	}

	/// <summary>
	/// The first sync reads the stored counts from the platform.
	/// </summary>
	void Start()
	{
		platform = new StatsSteam();
		sync();
	}

	public MomoStat GetStat(string id)
	{
		MomoStat stat;
		if (id != null && stats.TryGetValue(id, out stat))
			return stat;
		return null;
	}

	/// <summary>
	/// Stats are written to the platform at level start and level end, not on every pickup.
	/// </summary>
	public void OnLevelStart()
	{
		increment(LevelsStartedStat);
		sync();
	}

	public void OnLevelCompleted()
	{
		increment(LevelsCompletedStat);
		sync();
	}

	public void OnOwlSlain()
	{
		increment(OwlsSlainStat);
	}

	public void OnStarPickup()
	{
		increment(StarsCollectedStat);
	}

	private void addStat(string id)
	{
		stats[id] = new MomoStat(id);
	}

	private void increment(string id)
	{
		stats[id].count++;
	}

	private void sync()
	{
		if (platform != null)
			platform.Sync(stats);
	}
}
