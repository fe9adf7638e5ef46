/*
 * Tracks a life count that starts at 3. LoseLife does nothing in the Magneto level. Elsewhere it
 * takes one life and raises LifeLostEvent. When the count reaches zero it tells GameManager the
 * level failed, except in the Loki level, where the count just keeps going down past zero.
 */
using UnityEngine;

public class Cyvitra : SingletonMonoBehaviour<Cyvitra>
{
    public delegate void LifeLostCallback();
    public event LifeLostCallback LifeLostEvent;
	
    private int _lifeCount = 3;
	
    public void Update()
    {
    }
	
    public int LivesLeft
    {
        get
        {
            return _lifeCount;
        }
	}

	public void SetLifeCount(int numberOfLives)
	{
		_lifeCount = numberOfLives;
	}
	
	public bool HasNoLife
	{
		get { return _lifeCount < 1; }
	}
	
	public void LoseLife(string cause)
	{
        if (GameManager.Instance.CurrentLevel.UniqueID != LevelName.Magneto)
        {
            _lifeCount--;
            if (LifeLostEvent != null)
            {
                LifeLostEvent();
            }
            if (_lifeCount <= 0 && GameManager.Instance.CurrentLevel.UniqueID != LevelName.Loki)
            {                
                GameManager.Instance.FailedLevel();
            }
        }
	}
}
