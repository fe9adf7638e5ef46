/*
 * Counts keys and lives; lives start at 3. LoseLife runs a coroutine that does nothing at zero
 * lives. Otherwise it takes one life and raises LifeLostEvent, and when the last life is gone it
 * ends the level one second later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InventoryManager : SingletonMonoBehaviour<InventoryManager>
{
    public delegate void LifeGainedCallback();
    public event LifeGainedCallback LifeGainedEvent;

    public delegate void LifeLostCallback();
    public event LifeLostCallback LifeLostEvent;

    private int _keyCount;
    private int _lifeCount = 3;
	
	public int KeyCount
	{
		get	{ return _keyCount; }
	}
	
	public void AddKey()
	{
		_keyCount++;
	}
	
	public	void RemoveKey()
	{
		_keyCount--;
	}
	
	public int LivesLeft
	{
		get	{ return _lifeCount; }
    }

	public void SetLifeCount(int numberOfLives)
	{
        // LifeGainedEvent fires only when the new count is higher than the current one. It fires
        // before the count changes, so handlers still read the old LivesLeft.
        if (_lifeCount < numberOfLives && LifeGainedEvent != null)
        {
            LifeGainedEvent();
        }
		_lifeCount = numberOfLives;
	}

	public bool HasNoLife
	{
		get { return _lifeCount < 1; }
	}
	
	public void LoseLife(string cause)
	{
		StartCoroutine(LoseLifeRoutine(cause));
	}

	public IEnumerator LoseLifeRoutine(string cause)
	{
        if (_lifeCount > 0)
        {
            _lifeCount--;

            if (LifeLostEvent != null)
            {
                LifeLostEvent();
            }
            
            if (_lifeCount <= 0)
            {
                yield return new WaitForSeconds(1f);
                // In Magneto, losing the last life ends the arena wave and counts as completing
                // the level. In every other level it counts as a failure.
                if (GameManager.Instance.CurrentLevel.UniqueID == LevelName.Magneto)
                {
                    ArenaWaveGenerator.Instance.GameOver();
                    GameManager.Instance.CompletedLevel();
                }
                else
                {
                    GameManager.Instance.FailedLevel();
                }
            }
        }
	}
}
