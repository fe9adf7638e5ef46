/*
 * While something stays in this trigger, spawns Waves in order: the first wave at once, and each
 * later wave only after every guard of the previous wave reports IsTriggered, with
 * SecondsBetweenWaves between waves. The trigger deactivates itself when the last wave spawns.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class GuardSpawnTrigger : MonoBehaviour
{
	public List<Wave> Waves;
	public float SecondsBetweenWaves=2.0F;
	int wave = -1;
	bool waitingForNextWave = false;

	// Use this for initialization
	void Start ()
	{
		

	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	void OnTriggerStay()
	{
		if(!waitingForNextWave && areConditionsMet())
		{
			StartCoroutine(spawnWave());
		}
	}

	IEnumerator spawnWave()
	{
		// Set before the yield so later OnTriggerStay calls cannot start another wave in the
		// meantime.
		waitingForNextWave = true;
		wave++;
		for(int i=0; i< Waves[wave].Guards.Count; i++){
			Waves[wave].Guards[i].Spawn();
		}
		if(wave+1 == Waves.Count){
			gameObject.SetRecursivelyActive(false);
		}
		yield return new WaitForSeconds(SecondsBetweenWaves);
		waitingForNextWave = false;
	}

	protected bool areConditionsMet()
	{
		// -1 means no wave has been spawned yet.
		if(wave == -1){
			return true;
		}	
		else if(Waves[wave] != null && Waves[wave].Guards.Count > 0)
		{
			for(int i=0; i < Waves[wave].Guards.Count; i++)
			{
				if(!Waves[wave].Guards[i].Guard.IsTriggered)
				{
					return false;
				}
			}
		}
		else
		{
			return false;
		}
		return true;
	}
}
