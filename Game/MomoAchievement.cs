/*
 * Tracks progress toward one achievement. Progress is either a stat's count against target or a
 * value that subclasses set through UpdateProgress and AddProgress. OnUpdate reports the unlock to
 * AchievementManager once progress reaches 100. The empty virtual hooks let subclasses react to
 * level start and completion, targets, stars and owls.
 */
using UnityEngine;

public class MomoAchievement : MonoBehaviour
{
    public string statName = string.Empty;
    public string ID;
    public string gpgId;

    public int target = -1;

    public string translationFile;
    public string nameID;
    public string descriptionID;
    
    private MomoStat _stat;
    public MomoStat stat
    {
        get
        {
            return _stat;
        }
        set
        {
                _stat = value;
        }
    }

    private bool _unlocked = false;
    public bool unlocked
    {
        get
        {
            return _unlocked;
        }
        set
        {
            _unlocked = value;
        }
    }

    private float _progress;

    /// <summary>
    /// Percentage from 0 to 100. Example: count 7 against target 10 gives 70; a target of 0 or
    /// below, or no stat, gives the progress set through UpdateProgress and AddProgress.
    /// </summary>
    public float progress
    {
        get
        {
            if (_unlocked)
                return 100f;
            
            if (target <= 0 || _stat == null)
                return _progress;

            float progress = ((float)_stat.count / target) * 100f;
            if (progress > 100f)
                progress = 100f;
            return progress;
        }
    }

	public virtual void OnUpdate()
	{
		// _unlocked is set after reporting, and progress then reads 100, so each later call skips
		// this block and the achievement is reported only once.
		if (!_unlocked && progress == 100f)
		{
			AchievementManager.Instance.UnlockAchievement(this);
			_unlocked = true;
		}
	}

    /// <summary>
    /// Reports to AchievementManager without setting _unlocked here, so OnUpdate can still report
    /// the same achievement again if its progress reaches 100.
    /// </summary>
    public void Unlock()
    {
        AchievementManager.Instance.UnlockAchievement(this);
    }

	public virtual void OnFixedUpdate()
	{
	}

	public virtual void OnLevelStart()
	{
	}

	public virtual void OnLevelComplete()
	{
	}

	public virtual void OnTargetHit()
	{
	}

	public virtual void OnStarPickup()
	{
	}

	public virtual void OnOwlSlain()
	{
	}

	public bool bDidComplete()
	{
		return progress >= 100;
	}

	protected void UpdateProgress(float newProgress)
	{
		// Clamped to 0–100. For example, AddProgress(30) at 90 stores 100, and AddProgress(-20) at
		// 10 stores 0.
		_progress = Mathf.Clamp(newProgress, 0f, 100f);
	}

	protected void AddProgress(float addedProgress)
	{
		UpdateProgress(_progress + addedProgress);
	}

}
