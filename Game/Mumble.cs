/*
 * Holds a character's set of mumble clips and picks a clip at random or among the shortest ones.
 * Start adds one zero counter per clip to nClipsPlayedList.
 */
using UnityEngine;
using System.Collections.Generic;

public class Mumble : MonoBehaviour
{
	#region Public members
	public AudioClip[] MumbleClips;
	#endregion

	#region Private members
	List<int> nClipsPlayedList = new List<int>();
	#endregion

	void Start ()
	{
		for( int i = 0; i < MumbleClips.Length; ++i )
			nClipsPlayedList.Add( 0 );
	}

	/// <summary>
	/// Returns the second-shortest clip length, and float.MaxValue when there are fewer than two
	/// clips.
	/// </summary>
	public float GetSmallMumbleMaxDuration()
	{
		// Tracks the two smallest lengths seen so far. For example, lengths 3, 1, 2 leave {1, 2},
		// and the method returns 2.
		float[] durations = { float.MaxValue, float.MaxValue };
		foreach( AudioClip audioClip in MumbleClips )
		{
			if( durations[0] > audioClip.length )
			{
				durations[1] = durations[0];
				durations[0] = audioClip.length;
			}
			else if( durations[1] > audioClip.length )
				durations[1] = audioClip.length;
		}
		return durations[1];
	}

	public AudioClip GetSmallMumble()
	{
		int smallIndex = -1;
		int secondSmallIndex = -1;
		float smallDuration = float.MaxValue;
		float secondSmallDuration = float.MaxValue;
		// Only a new minimum updates the pair, so secondSmallIndex holds the previous minimum in
		// array order. For example, lengths 1, 3, 2 leave it at -1.
		for( int i = 0; i < MumbleClips.Length; ++i )
		{
			if( smallDuration > MumbleClips[i].length )
			{
				secondSmallIndex = smallIndex;
				smallIndex = i;

				secondSmallDuration = smallDuration;
				smallDuration = MumbleClips[i].length;
			}
		}
		int rand = Random.Range( 0, 1 );
		
		if( rand == 0 )
			return MumbleClips[smallIndex];
		else
			return MumbleClips[secondSmallIndex];
		
	}

	public AudioClip GetRandom()
	{
		// Integer Random.Range excludes its upper bound, so any index from 0 to Length − 1 can be
		// chosen.
		return MumbleClips[Random.Range( 0, MumbleClips.Length )];
	}

	void OnDestroy() {
		MumbleClips = null;
		nClipsPlayedList = null;
	}
}
