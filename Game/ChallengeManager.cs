/*
 * Keeps the list of every challenge, tracks which challenge of each level is active and which are
 * completed, and runs the active one during play. The challenges are the Challenge components
 * under this persistent object. Start loads the completed IDs from ProgressionManager, and
 * UpdateList derives completion and the active rank per level from them. OnLevelStart arms a flag
 * so the next Update starts the level's active challenge; after that, Update and FixedUpdate
 * forward to it until OnLevelCompleted or OnLevelFailed. A successful challenge calls
 * CompleteChallenge, which moves activity to the next rank and saves the completed IDs.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Collections.Generic;
using System;

/// <summary>
/// Challenge manager. This manages challenges
/// Challenges can be requested per level
/// or individually
/// </summary>

public class ChallengeManager : SingletonMonoBehaviour<ChallengeManager>
{

    public const int ChallengesPerLevel = 5;

    private List<Challenge> challenges;
    private ScoreLevel currentLevel;
    private Challenge currentChallenge;
    private Challenge nextActiveChallenge;
    /// <summary>
    /// True from the frame the challenge starts until the level ends. It gates all forwarding to
    /// currentChallenge.
    /// </summary>
    private bool IsPlayingWithChallenge = false;
    /// <summary>
    /// Set by OnLevelStart and consumed by the next Update, which performs the actual start.
    /// </summary>
    private bool CallStartChallengeThisFrame = false;
	public Challenge overrideChallengeFromEditor = null;
	/// <summary>
	/// The challenge completed in the current level, or null. It is cleared on level start and on
	/// level failure.
	/// </summary>
	public Challenge CompletedChallengeThisLevel = null;
	private bool challengesPaused =  false;


    public Challenge CurrentChallenge
    {
        get
        {
            return currentChallenge;
        }
    }

    public Challenge NextActiveChallenge
    {
        get
        {
            return nextActiveChallenge;
        }
    }
	
	public bool ChallengesPaused
	{
		get
		{
			return challengesPaused;
		}
	}

  

    void Start()
    {
        // Keeps the manager and its child challenges alive across scene loads.
        DontDestroyOnLoad(gameObject);

        Challenge[] childChallenges = GetComponentsInChildren<Challenge>();
        challenges = new List<Challenge>(childChallenges);

        int[] completed = SingletonMonoBehaviour<ProgressionManager>.Instance.GetCompletedChallenges();
        UpdateList(completed);
    }

	/// <summary>
	/// Runs the same step as Unity's Update, so a caller can start or advance the challenge without
	/// waiting for the next frame.
	/// </summary>
	public void UpdateChallenge()
	{
		Update();
	}

    void Update()
    {
        if (CallStartChallengeThisFrame)
        {
            CallStartChallengeThisFrame = false;
            // Relies on currentLevel, which OnLevelStart sets. If the level has no active
            // challenge, nothing starts.
            currentChallenge = ActiveChallenge(currentLevel);
            if (currentChallenge != null)
            {
                currentChallenge.StartChallenge();
                // Read while the new challenge is still active, so this yields the rank after it.
                nextActiveChallenge = NextChallenge(currentLevel);
                IsPlayingWithChallenge = true;
            }
        }

        if (IsPlayingWithChallenge && currentChallenge != null)
        {
            currentChallenge.UpdateChallenge();
        }
    }

    void FixedUpdate()
    {
        if (IsPlayingWithChallenge && currentChallenge != null)
        {
            currentChallenge.FixedUpdateChallenge();
        }
    }

    /// <summary>
    /// Rebuilds Completed and IsActive from saved IDs. The ID loop runs after each reset, so after
    /// the last pass of the outer loop every challenge whose ID is listed is Completed and the rest
    /// are not, whatever the list order. An ID that matches no challenge is ignored.
    /// </summary>
    public void UpdateList(int[] completed)
    {
        foreach (Challenge c in challenges)
        {
            c.IsActive = false;
            c.Completed = false;
            foreach (int id in completed)
            {
                Challenge challenge = GetChallenge(id);
                if (challenge != null)
                    challenge.Completed = true;
            }
        }

        foreach (ScoreLevel l in SingletonMonoBehaviour<GameManager>.Instance.ScoreLevels)
        {
            // Highest completed rank in the level, or 0 when none. Example: ranks 1 to 5 with 1
            // and 3 completed give 3, so rank 4 becomes active. With none completed, rank 1
            // becomes active. If no challenge has the next rank, none in the level is active.
            int lastFilled = 0;
            List<Challenge> levelChallenges = GetChallenges(l);
            foreach (Challenge ch in levelChallenges)
            {
                if (ch.Completed && ch.Rank > lastFilled)
                {
                    lastFilled = ch.Rank;
                }
            }
            Challenge forward = GetChallenge(lastFilled + 1, l);
            if (forward != null)
                forward.IsActive = true;
        }
    }

    public List<Challenge> GetCompletedChallengesForLevel(ScoreLevel l)
    {
        List<Challenge> levelChallenges = GetChallenges(l);
        List<Challenge> filledOut = new List<Challenge>();
        foreach (Challenge c in levelChallenges)
        {
            if (c.Completed)
                filledOut.Add(c);
        }
        return filledOut;
    }


    /// <summary>
    /// Finds a challenge by rank within one level, using the sorted list. Returns null if no
    /// challenge has that rank.
    /// </summary>
    public Challenge GetChallenge(int Rank, ScoreLevel l)
    {
        Challenge thisOne = null;

        foreach (Challenge ch in GetChallenges(l))
        {
            if (Rank == ch.Rank)
            {
                thisOne = ch;
                break;
            }
        }

        return thisOne;
    }


    Challenge GetChallenge(int id)
    {
        Challenge thisOne = null;

        foreach (Challenge ch in challenges)
        {
            if (id == ch.ID)
            {
                thisOne = ch;
                break;
            }
        }

        return thisOne;
    }


    public List<Challenge> GetChallenges(ScoreLevel l)
    {
        //Get all challenges for a level
        List<Challenge> levelChallenges = new List<Challenge>();
        foreach (Challenge ch in challenges)
        {
            if (l.UniqueID == ch.LevelID)
                levelChallenges.Add(ch);
        }

        //sort them so rank is in order
        levelChallenges.Sort(delegate(Challenge n1, Challenge n2)
        {
            return n1.Rank.CompareTo(n2.Rank);
        });

        return levelChallenges;
    }

    /// <summary>
    /// Called by a challenge that succeeded. The next challenge is looked up while c is still
    /// active, because NextChallenge finds it by searching for the active one. Then c is
    /// deactivated and marked completed, and all completed IDs are saved.
    /// </summary>
    public void CompleteChallenge(Challenge c)
    {
        // This local hides the field of the same name, so the NextActiveChallenge property keeps
        // the value set when the level started.
        Challenge nextActiveChallenge = null;
        //find next challenge
        ScoreLevel l = GetLevel(c.LevelID);

        nextActiveChallenge = NextChallenge(l);
        if (nextActiveChallenge != null)
            nextActiveChallenge.IsActive = true;
        else
            Debug.Log("No more challenges in this level.");
		
		c.IsActive = false;
		c.Completed = true;
		CompletedChallengeThisLevel = c;
        //save lists to server
        SingletonMonoBehaviour<ProgressionManager>.Instance.SaveChallenges(completedChallenges());
    }

    /// <summary>
    /// Returns the first challenge in list order that belongs to the level and is active, or null.
    /// </summary>
    public Challenge ActiveChallenge(ScoreLevel l)
    {
        Challenge thisOne = null;
        foreach (Challenge ch in challenges)
        {
            if (l.UniqueID == ch.LevelID && ch.IsActive == true)
            {
                thisOne = ch;
                break;
            }
        }
        return thisOne;
    }

    /// <summary>
    /// Returns the challenge ranked one above the level's active one, or null if none is active or
    /// no such rank exists.
    /// </summary>
    public Challenge NextChallenge(ScoreLevel level)
    {
        Challenge current = ActiveChallenge(level);
        Challenge next = null;
        if (current != null)
        {
            foreach (Challenge c in GetChallenges(level))
            {
                if (current.Rank + 1 == c.Rank)
                {
                    next = c;
                    break;
                }
            }
        }
        return next;
    }

    public ScoreLevel GetLevel(LevelName levelID)
    {
        ScoreLevel l = null;

        foreach (ScoreLevel thisLevel in SingletonMonoBehaviour<GameManager>.Instance.ScoreLevels)
        {
            if (thisLevel.UniqueID == levelID)
            {
                l = thisLevel;
                break;
            }
        }
        return l;
    }

    private int[] completedChallenges()
    {
        List<int> i = new List<int>();
        foreach (Challenge c in challenges)
        {
            if (c.Completed == true)
            {
                i.Add(c.ID);
            }
        }

        return i.ToArray();
    }

    public int NumCompletedChallenges(ScoreLevel currentLevel)
    {
        int numCompleted = 0;

        foreach (Challenge c in GetChallenges(currentLevel))
        {
            if (c.Completed == true)
            {
                numCompleted++;
            }
        }
        return numCompleted;
    }

    public int NumCompletedChallenges()
    {
        int numCompleted = 0;

        foreach (ScoreLevel l in SingletonMonoBehaviour<GameManager>.Instance.ScoreLevels)
        {
            numCompleted += NumCompletedChallenges(l);
        }

        return numCompleted;
    }

    void DebugList()
    {
        Debug.Log("Complete list");
        foreach (Challenge c in challenges)
        {
            Debug.Log(c);
        }
        Debug.Log(" ");
        Debug.Log("Active list");
        // display active challenges
        foreach (Challenge c in challenges)
        {
            if (c.IsActive == true)
                Debug.Log(c);
        }
    }

    /// <summary>
    /// Compares every ordered pair, so each clash is logged twice, once from each side. It flags
    /// equal rank within a level, and equal ID, TitleID or DescriptionID anywhere.
    /// </summary>
    bool ListHasErrors()
    {
        bool hasErrors = false;

        // test for doubles
        foreach (Challenge c in challenges)
        {
            foreach (Challenge other in challenges)
            {
                if (c != other)
                {
                    if (c.Rank == other.Rank && c.LevelID == other.LevelID)
                    {
                        Debug.Log("error in list: duplicate ranks in level: " + c.LevelID);
                        hasErrors = true;
                    }
                    if (c.ID == other.ID)
                    {
                        Debug.Log("error in list: duplicate ID's: ID" + c.ID);
                        hasErrors = true;
                    }
                    if (c.TitleID == other.TitleID)
                    {
                        Debug.Log("error in list: duplicate Title: Title" + c.TitleID);
                        hasErrors = true;
                    }
                    if (c.DescriptionID == other.DescriptionID)
                    {
                        Debug.Log("error in list: duplicate Description: Description" + c.DescriptionID);
                        hasErrors = true;
                    }
                }
            }
        }

        return hasErrors;
    }
	

	
    public void OnLevelStart(ScoreLevel l)
    {
        // Only arms the start. currentLevel must be assigned here because the deferred start in
        // Update reads it.
        CallStartChallengeThisFrame = true;
        currentLevel = l;
        CompletedChallengeThisLevel = null;
    }

    public void OnLevelCompleted()
    {
        // The challenge judges itself in OnLevelComplete and may call back into CompleteChallenge.
        if (IsPlayingWithChallenge && currentChallenge != null)
        {
            currentChallenge.OnLevelComplete();
        }
        IsPlayingWithChallenge = false;
    }

    public void OnLevelFailed()
    {
        IsPlayingWithChallenge = false;
        CompletedChallengeThisLevel = null;
    }

	
	public void PauseChallenges()
	{
		// Only stored and exposed through ChallengesPaused. Update and FixedUpdate here do not
		// read it.
		challengesPaused = true;
	}
	
	public void ResumeChallenges()
	{
		challengesPaused = false;
	}
}
