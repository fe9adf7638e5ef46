/*
 * Shows one leaderboard row: assigning Data stores the entry and writes its name, score and
 * ranking into three labels.
 */
using System;
using UnityEngine;
using PlayerIOClient;

public class LeaderboardElement : MonoBehaviour
{
	public UILabel playerNameLabel, scoreLabel, rankingLabel;
	LeaderboardInfo info;
	public LeaderboardInfo Data{
		set{
			info = value;
			playerNameLabel.text = info.name;
			scoreLabel.text = Convert.ToString(info.score);
			// A rank of 3 shows as "3.".
			rankingLabel.text = Convert.ToString(info.ranking) + ".";
		}
		get{
			return info;
		}
	}
	
	void Start()
	{
		
	}

	void Update()
	{
	
	}
}
