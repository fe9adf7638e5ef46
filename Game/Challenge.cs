/*
 * Base for all challenges. It holds the inspector data that identifies a challenge, builds its HUD
 * sentences from localized strings, and keeps the two result flags that subclasses set. The
 * manager calls StartChallenge when a level begins, UpdateChallenge and FixedUpdateChallenge while
 * it runs, and OnLevelComplete at the end. OnLevelComplete reports success only when
 * challengeCompleted is set and challengeFailed is not. IsActive and Completed hold progression
 * state and are written by ChallengeManager.
 */
using UnityEngine;
public class Challenge : MonoBehaviour
{
    public int ID;
    public int Rank;
    public LevelName LevelID;

    public string TranslationFile;
    public string TitleID;
    public string DescriptionID;
    public string BriefingID;
    public string UpdateStringID;

    /// <summary>
    /// These defaults are used as lookup keys into TranslationFile, like the other IDs.
    /// </summary>
    public string FailedStringID = "CHALLENGE FAILED";
    public string CompletedStringID = "CHALLENGE COMPLETED";

    /// <summary>
    /// Per-attempt result flags, reset by StartChallenge. Subclasses either set challengeCompleted
    /// on success, or set it up front and rely on challengeFailed.
    /// </summary>
    protected bool challengeCompleted;
    protected bool challengeFailed;

    private bool isActive = false;
    private bool completed = false;

    public string Formatted_Title
    {
        get
        {
            return LocalizationEngine.GetString(TranslationFile, TitleID);
        }
    }

    public virtual string Formatted_Description
    {
        get
        {
            return LocalizationEngine.GetString(TranslationFile, DescriptionID);
        }
    }
    public virtual string Formatted_Briefing
    {
        get
        {
            return LocalizationEngine.GetString(TranslationFile, BriefingID);
        }
    }
    /// <summary>
    /// Returns the raw localized text. Subclasses override it to fill placeholders such as {0} with
    /// string.Format.
    /// </summary>
    public virtual string Formatted_Update_Sentence
    {
        get
        {
            return LocalizationEngine.GetString(TranslationFile, UpdateStringID);
        }
    }
    public virtual string Formatted_Failed_sentence
    {
        get
        {
            return LocalizationEngine.GetString(TranslationFile, FailedStringID);
        }
    }
    public virtual string Formatted_Completed_Sentence
    {
        get
        {
            return LocalizationEngine.GetString(TranslationFile, CompletedStringID);
        }
    }

    public bool IsActive
    {
        get
        {
            return isActive;
        }
        set
        {
            isActive = value;
        }
    }

    public bool Completed
    {
        get
        {
            return completed;
        }
        set
        {
            completed = value;
        }
    }

    override public string ToString()
    {
        return "Challenge id = " + ID + ", title = " + Formatted_Title + ", LevelID = " + LevelID + ", Rank = " + Rank + ", IsActive = " + isActive + ", Completed = " + Completed;
    }

    /// <summary>
    /// Called when the level starts
    /// </summary>
    public virtual void StartChallenge()
    {
        // Subclasses that count as completed by default must set challengeCompleted after calling
        // this, or this reset undoes it.
        challengeCompleted = false;
        challengeFailed = false;


        SetChallengeText(Formatted_Briefing);
    }

    /// <summary>
    /// Makes it update the challenge, adjust score etc
    /// </summary>
    public virtual void UpdateChallenge()
    {

    }

    /// <summary>
    /// Called when the level is completed
    /// </summary>
    public virtual void OnLevelComplete()
    {

        if (challengeCompleted && !challengeFailed)
        {
            SingletonMonoBehaviour<ChallengeManager>.Instance.CompleteChallenge(this);
        }
    }
    /// <summary>
    /// Called when the level is failed by wasting all your lives.
    /// </summary>
    public virtual void OnLevelFailed()
    {
        Debug.Log("Challenge failed");
    }

    protected void SetChallengeText(string text)
    {
        // Without a HUD, the text is only logged.
        if (HUDController.Instance)
        {
            HUDController.Instance.UpdateChallengeText(text);
        }
        else
        {
            Debug.Log("There is no HUDController!");
        }
    }


    public virtual void FixedUpdateChallenge()
    {

    }
}
