/*
 * Uploads the player's score to a Steam leaderboard and downloads entries for a LeaderboardPanel.
 * After Init, Update waits initTime seconds and then requests the global board. getWorldWideScore,
 * getFriendScore and sendScore start coroutines that chain asynchronous Steam calls. Each step
 * first calls FindLeaderboard, and OnFindLeaderboard then issues an upload or a download chosen by
 * m_Operation and m_Mode. The callbacks set the flags that the coroutine polls each frame. Error
 * paths set the awaited flag together with _errorLaunched, so a wait loop ends and the coroutine
 * stops. The static category picks the board and survives scene loads.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;
using System.Text;
using Steamworks;

public class SteamRankingManager : MonoBehaviour
{
    private const string GLOBAL_RANKING_NAME = "GlobalScore";
    /// <summary>
    /// Passed to DisplayError when a download returns no entries; DisplayError ignores this code,
    /// so an empty board is not treated as an error.
    /// </summary>
    private const uint kNoPlayerAvailableInRankings = 1061105;

    public LeaderboardPanel panel;
    public UILabelTranslation m_TitleTranslation;
    public UILabelTranslation m_ShortCutTranslation;
    public UILabel TitleLabel;
    public String errorStringsFile;

    public String TitleTranslationFile;
    public String LeaderboardTextID;
    public String CategoryTitlesTranslationFile;
    public String[] CategoryTitleIDs;

    /// <summary>
    /// A value of 0 selects the global board and global score; any other value N selects the
    /// "LevelNScore" board and the score for category N.
    /// </summary>
    private static int category = 0;

    public static int Category
    {
        get
        {
            return category;
        }
        set
        {
            category = value;
        }
    }

	void Awake() {
		// Keeps the manager alive across scene loads; the leaderboard controller looks it up with
		// FindObjectOfType.
		DontDestroyOnLoad (gameObject);
	}

    void Start()
    {
    }

    public void Init()
    {
        // CategoryTitleIDs is indexed by category, so it needs an entry at index 0 and one for
        // each level category used.
        TitleLabel.text = LocalizationEngine.GetString (TitleTranslationFile, LeaderboardTextID) + ": " + LocalizationEngine.GetString(CategoryTitlesTranslationFile, CategoryTitleIDs[category]);
        if (m_TitleTranslation)
            m_TitleTranslation.TextID = "GLOBAL";
        
        if (m_ShortCutTranslation)
            m_ShortCutTranslation.TextID = "FRIENDS";

        // Update waits initTime seconds after this before the first global request, and clears
        // init so that request happens once.
        init = true;
        elapsedTime = 0;
        _errorLaunched = false;   
    }

    enum ERankingMode
    {
        eGlobal,
        eFriends,
        eMyScore
    }
    private ERankingMode m_Mode;
    enum ERankingOperation
    {
        eUploadingScore,
        eRetrievingEntries
    }
    private ERankingOperation m_Operation;
    public float initTime = 3f;
    private static bool commonDataUploaded = false;

    void Update()
    {
        elapsedTime += Time.deltaTime;
        // init stays false until Init is called, so nothing is requested automatically before
        // then.
        if(init && elapsedTime >= initTime)
        {
            init = false;
            getWorldWideScore();
            hightLightLastPressedButton();
        }
    }

    public void hightLightLastPressedButton()
    {
    }

    public void sendScore()
    {
        // While any coroutine is running, new requests are dropped rather than queued, so only one
        // chain of Steam calls and one set of flags is live at a time.
        if (_loading)
            return;
        StartCoroutine(setScore());
    }

    public void getFriendScore()
    {
        if (_loading)
            return;
        EnableButtons(false);
        if (m_TitleTranslation)
            m_TitleTranslation.TextID = "FRIENDS";

        if (m_ShortCutTranslation)
            m_ShortCutTranslation.TextID = "GLOBAL";
        
        // m_Mode must be set before getScore starts, because OnFindLeaderboard reads it later to
        // pick the download request.
        m_Mode = ERankingMode.eFriends;
        StartCoroutine(getScore());
    }

    public void getWorldWideScore()
    {
        if (_loading)
            return;
        EnableButtons(false);
        if (m_TitleTranslation)
            m_TitleTranslation.TextID = "GLOBAL";
        
        if (m_ShortCutTranslation)
            m_ShortCutTranslation.TextID = "FRIENDS";
        
        m_Mode = ERankingMode.eGlobal;
        StartCoroutine(getScore());
    }

    void loadPlayerScore()
    {
        m_Mode = ERankingMode.eMyScore;
        // Append mode makes OnScoresDownloaded grow the existing array by one slot instead of
        // replacing it.
        _appendToData = true;
        DownloadScores();
    }

    void EnableButtons(bool enable)
    {
    }

    void returnFromGetScore()
    {
        _loading = false;
        EnableButtons(true);
    }

    /// <summary>
    /// Uploads only when the Steam user is logged on; otherwise it just releases _loading.
    /// </summary>
    IEnumerator setScore()
    {
        _loading = true;

        _uploadedScore = false;
        _errorLaunched = false;
        if ( SteamUser.BLoggedOn() )
        {
            UploadScore();
            while ( !_uploadedScore )
                yield return null;
        }
        _loading = false;
    }

    IEnumerator getScore()
    {
        // The order is: upload, download the board, then fetch the player's own entry if the board
        // lacks it. Each wait yields one frame at a time until a callback sets its flag.
        _loading = true;
        
        _uploadedScore = false;
        _obtainedRankingData = false;
        _obtainedPlayerRanking = false;
        _appendToData = false;
        _errorLaunched = false;

        
        // When the user is not logged on, DisplayError(0, -1) sets _errorLaunched, so the check
        // below ends the coroutine before any Steam call is made.
        if ( !SteamUser.BLoggedOn() )
        {
            if(panel != null)
                panel.ShowWaitMessage();
            DisplayError ( 0, -1 );
            _obtainedRankingData = true;
            _obtainedPlayerRanking = true;
        }

        if ( _errorLaunched )
        {
            returnFromGetScore();
            yield break;
        }

        if(panel != null)
            panel.ResetData();
        yield return new WaitForSeconds(0.1f);

        // The score is uploaded before the download so the board can include it; UploadScore
        // returns at once if this category was already uploaded.
        UploadScore();
        while (!_uploadedScore )
            yield return null;
        if ( _errorLaunched )
        {
            returnFromGetScore();
            yield break;
        }

        DownloadScores ();
        while ( !_obtainedRankingData )
            yield return null;

        if ( _errorLaunched )
        {
            returnFromGetScore();
            yield break;
        }

        // Friends mode never asks for the player separately. In other modes, a player whose name
        // is not among the downloaded entries is requested alone and appended at the end.
        if ( !_obtainedPlayerRanking && m_Mode != ERankingMode.eFriends )
        {
            loadPlayerScore ();
            while (!_obtainedPlayerRanking)
                yield return null;
        }
        if ( _errorLaunched )
        {
            returnFromGetScore();
            yield break;
        }
        
        Debug.Log("setting data on panel");
        // The panel receives the whole array, including any appended player entry.
        if(panel!=null)
            panel.Data = data;

        returnFromGetScore ();
    }

    private bool _checkedCommonData = false;
    private bool _uploadedScore = false;
    private bool _obtainedRankingData = false;
    private bool _obtainedPlayerRanking = false;
    private bool _appendToData = false;
    private bool _loading = false;
    private bool _errorLaunched = false;
    private bool init = false;
	private bool _insideRankings = false;

    private LeaderboardInfo[] data;

    /// <summary>
    /// A success records the upload in ProgressionManager: globally for category 0, otherwise per
    /// level; category is the level's LevelNumber, one more than its LevelName.
    /// </summary>
    void OnScoreUploaded(LeaderboardScoreUploaded_t pScoreUploaded, bool pFailure)
    {
        // This is set before pFailure is checked so the waiting loop ends in both cases; on
        // failure, _errorLaunched then stops the coroutine.
        _uploadedScore = true;
        if (pFailure)
        {
            if(panel != null)
            panel.ShowWaitMessage();
            _errorLaunched = true;
        }
        else
        {
            if (category == 0) {

				SingletonMonoBehaviour<ProgressionManager>.Instance.GlobalScoreUploaded = true;
			}
			else {
				SingletonMonoBehaviour<ProgressionManager>.Instance.SetScoreUploaded((LevelName)(category - 1));
			}
        }
    }
    void OnScoresDownloaded(LeaderboardScoresDownloaded_t pScoreDownloaded, bool pFailure)
    {
        _obtainedRankingData = true;
        if (pFailure)
        {
            DisplayError(0, -1);
            _obtainedRankingData = true;
            _obtainedPlayerRanking = true;
            EnableButtons(true);
            return;
        }

        // For an empty result, both flags end the waits and DisplayError leaves _errorLaunched
        // false, so getScore still goes on and hands data to the panel.
        if (pScoreDownloaded.m_cEntryCount == 0)
        {
            DisplayError(kNoPlayerAvailableInRankings, -1);
            _obtainedRankingData = true;
            _obtainedPlayerRanking = true;
            
            EnableButtons(true);
            return;
        }

        // The player is recognised by comparing persona names, not Steam IDs, with each downloaded
        // entry.
        string name = SteamFriends.GetFriendPersonaName(SteamUser.GetSteamID());
        Debug.Log ("Player.name='" + name + "'");
        int iDataAppendStart = 0;
        // A normal download replaces data with an array sized to the entry count. Append mode adds
        // one slot after the existing entries; for example, 1000 global entries become 1001, with
        // the player's entry at index 1000.
        if (!_appendToData)
        {
            data = new LeaderboardInfo[pScoreDownloaded.m_cEntryCount];
        }
        else
        {
            LeaderboardInfo[] newdata = new LeaderboardInfo[data.Length + 1];
            data.CopyTo(newdata, 0);
            iDataAppendStart = data.Length;
            data = newdata;
        }
        for (int i = 0; i < pScoreDownloaded.m_cEntryCount; i++ )
        {
            LeaderboardEntry_t leaderboardEntry;
            leaderboardEntry = new LeaderboardEntry_t();
            LeaderboardInfo info = new LeaderboardInfo();

            SteamUserStats.GetDownloadedLeaderboardEntry(pScoreDownloaded.m_hSteamLeaderboardEntries, i, out leaderboardEntry, null, 0);

            info.name = SteamFriends.GetFriendPersonaName(leaderboardEntry.m_steamIDUser);
            info.ranking = (uint)leaderboardEntry.m_nGlobalRank;
            info.score = (uint)leaderboardEntry.m_nScore;

            if (info.name == name )
            {
                _obtainedPlayerRanking = true;
            }
            data[iDataAppendStart + i] = info;
        }
        Debug.Log("Data loaded from rankings");
        // The single-user request counts as the player's ranking even if no name matched.
        if (_appendToData)
        {
            _obtainedPlayerRanking = true;
        }
        _obtainedRankingData = true;
    }

    void OnFindLeaderboard(LeaderboardFindResult_t pFindResult, bool pFailure)
    {
        // A failed call, or a zero m_bLeaderboardFound when no board has that name, takes the
        // error branch.
        if (!pFailure && pFindResult.m_bLeaderboardFound != 0)
        {
            SteamLeaderboard_t hLeaderboard = pFindResult.m_hSteamLeaderboard;
            if (m_Operation == ERankingOperation.eUploadingScore)
            {
                uint score = 0;
                if (category == 0)
                {
                    score = SteamScoreManager.GetGlobalScore();
                }
                else
                {
                    score = SteamScoreManager.GetScore(category);
                }
				
				// KeepBest has Steam keep the better of the stored score and the new one, so
				// re-uploading a lower score does not lower the entry.
				SteamAPICall_t hSteamAPICall_t = SteamUserStats.UploadLeaderboardScore (hLeaderboard, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, (int)score, null, 0);
                if (hSteamAPICall_t != SteamAPICall_t.Invalid)
                {
                    m_LeaderboardScoreUploaded = CallResult<LeaderboardScoreUploaded_t>.Create(OnScoreUploaded);
                    m_LeaderboardScoreUploaded.Set(hSteamAPICall_t);
                }
            }
            else if (m_Operation == ERankingOperation.eRetrievingEntries)
            {
                if (m_Mode == ERankingMode.eMyScore)
                {
					// Asks only for the current user's entry, which OnScoresDownloaded then
					// appends.
					CSteamID[] user = new CSteamID[1];
					user[0] = SteamUser.GetSteamID ();
					SteamAPICall_t hSteamAPICall_DownT = SteamUserStats.DownloadLeaderboardEntriesForUsers (hLeaderboard, user, 1);
                    if (hSteamAPICall_DownT != SteamAPICall_t.Invalid)
                    {
                        m_LeaderboardScoresDownloaded = CallResult<LeaderboardScoresDownloaded_t>.Create(OnScoresDownloaded);
                        m_LeaderboardScoresDownloaded.Set(hSteamAPICall_DownT);
                    }
                }
                else if (m_Mode == ERankingMode.eFriends)
                {
                    SteamAPICall_t hSteamAPICall_DownT = SteamUserStats.DownloadLeaderboardEntries ( 
																									hLeaderboard,
																									ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends,
																									0, 
																									1000);
                    if (hSteamAPICall_DownT != SteamAPICall_t.Invalid)
                    {
                        m_LeaderboardScoresDownloaded = CallResult<LeaderboardScoresDownloaded_t>.Create(OnScoresDownloaded);
                        m_LeaderboardScoresDownloaded.Set(hSteamAPICall_DownT);
                    }
                }
                else if (m_Mode == ERankingMode.eGlobal)
                {
                    // The global request passes the range 0 to 1000; a player not found in what
                    // comes back is fetched afterwards by loadPlayerScore.
                    SteamAPICall_t hSteamAPICall_DownT = SteamUserStats.DownloadLeaderboardEntries(hLeaderboard,
                                                                                                    ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal,
                                                                                                    0,
                                                                                                    1000);
                    if (hSteamAPICall_DownT != SteamAPICall_t.Invalid)
                    {
                        m_LeaderboardScoresDownloaded = CallResult<LeaderboardScoresDownloaded_t>.Create(OnScoresDownloaded);
                        m_LeaderboardScoresDownloaded.Set(hSteamAPICall_DownT);
                    }
                }
            }
        }
        else
        {
            if(panel != null)
                panel.ShowWaitMessage();
            // Marks whichever result the current operation's coroutine is waiting on, so its loop
            // exits and then sees _errorLaunched.
            switch ( m_Operation)
            {
                case ERankingOperation.eUploadingScore:
                    _uploadedScore = true;
                    break;
                case ERankingOperation.eRetrievingEntries:
                    _obtainedRankingData = true;
                    _obtainedPlayerRanking = true;
                    break;
            }
            _errorLaunched = true;
        }
    }

    /// <summary>
    /// Starts with an asynchronous lookup by name, and stores the operation so OnFindLeaderboard
    /// knows what to do once the board handle arrives.
    /// </summary>
    void StartOperationOnLeaderboard(string LeaderboardName, ERankingOperation Operation)
    {
        SteamAPICall_t hSteamAPICall_t = SteamAPICall_t.Invalid;

        hSteamAPICall_t = SteamUserStats.FindLeaderboard(LeaderboardName);
        if (hSteamAPICall_t != SteamAPICall_t.Invalid)
        {
            m_Operation = Operation;
            m_LeaderboardFindResult = CallResult<LeaderboardFindResult_t>.Create(OnFindLeaderboard);
            m_LeaderboardFindResult.Set(hSteamAPICall_t);
        }
        else
        {
            // Unblocks the waiting coroutine in the same way as OnFindLeaderboard does when the
            // lookup call cannot even be issued.
            if(panel != null)
            panel.ShowWaitMessage();
            switch (Operation)
            {
                case ERankingOperation.eUploadingScore:
                    _uploadedScore = true;
                    break;
                case ERankingOperation.eRetrievingEntries:
                    _obtainedRankingData = true;
                    _obtainedPlayerRanking = true;
                    break;
            }
            _errorLaunched = true;
        }
    }
    
    void UploadScore()
    {
        // Skips the upload, and marks it done, when SteamScoreManager reports this category's
        // score as already uploaded.
        if ((category == 0 && SteamScoreManager.IsGlobalScoreUploaded()) || (category != 0 && SteamScoreManager.IsScoreUploaded(category)))
        {
            _uploadedScore = true;
            return;
        }

        if (category == 0)
        {
            StartOperationOnLeaderboard(GLOBAL_RANKING_NAME, ERankingOperation.eUploadingScore);
        }
        else
        {
            // Level boards are named from the category number; for example, category 3 uses
            // "Level3Score".
            StartOperationOnLeaderboard("Level" + category + "Score", ERankingOperation.eUploadingScore);
        }
    }

    void DownloadScores()
    {
        if (category == 0)
        {
            StartOperationOnLeaderboard(GLOBAL_RANKING_NAME, ERankingOperation.eRetrievingEntries);
        }
        else
        {
            StartOperationOnLeaderboard("Level" + category + "Score", ERankingOperation.eRetrievingEntries);
        }
    }

    /// <summary>
    /// These fields keep each CallResult referenced until Steam delivers its result, and a new
    /// request replaces the previous object.
    /// </summary>
    private CallResult<LeaderboardFindResult_t> m_LeaderboardFindResult;
    private CallResult<LeaderboardScoreUploaded_t> m_LeaderboardScoreUploaded;
    private CallResult<LeaderboardScoresDownloaded_t> m_LeaderboardScoresDownloaded;
    
    float elapsedTime;

    void DisplayError(uint netErrCode, int returnCode)
    {
        // Only this one code is ignored; every other code, including 0, sets _errorLaunched and
        // ends the current coroutine.
        if (netErrCode == kNoPlayerAvailableInRankings)
        {
            return;
        }
        _errorLaunched = true;
    }
}
