using System.Collections;
using UnityEngine;

//-------------------------------------------------------------------
// 外部公開クラス定義
//-------------------------------------------------------------------
[RequireComponent(typeof(WUNA_Ranking))]
public class WiiURankingManager : MonoBehaviour
{

	//form layout
	public LeaderboardPanel panel;
	/// <summary>
	/// Both colliders stay disabled while a request is in flight so a second request cannot start.
	/// </summary>
	public Collider globalButton, friendsButton;
	public UILabel TitleLabel;

	//string resources
	public string errorStringsFile;
	public string TitleTranslationFile;
	public string LeaderboardTextID;

	//Categories
	public string CategoryTitlesTranslationFile;
	public string[] CategoryTitleIDs;
	
    // 取得モード
	private WUNA_Ranking.RANKING_MODE mode = WUNA_Ranking.RANKING_MODE.MODE_RANGE;
	
	// categoryID
	public float initTime = 3f;
	/// <summary>
	/// Static so the category chosen in another scene survives the scene load.
	/// </summary>
	public static int Category{
		get{
			return category;
		}
		set{
			category = value;
		}
	}
	private static int category = 0;
	
	//check boolean for upload common data
	private static bool commonDataUploaded = false;
	
	//specialized rankings class
	private WUNA_Ranking rnk;
	
	//vars for controlling pile of callbacks
	private bool init = false;
	/// <summary>
	/// Each flag is set by a callback or by a refused call, and getScore waits on them in turn.
	/// </summary>
	private bool _checkedCommonData = false;
	private bool _uploadedScore = false;
	private bool _obtainedRankingData = false;
	private bool _obtainedPlayerRanking = false;
	private bool _appendToData = false;
	private bool _loading = false;
	private bool _errorLaunched = false;
	private bool _refreshCacheNeeded = false;
	private bool _insideRankings = false;
	private LeaderboardInfo[] data;
	
	float elapsedTime = 0;
	
	GameObject globalButtonObject, friendsButtonObject;
	GameObject lastSelectedButton;
	
    // On Awake を使用するときは
    // このクラスをMonoBehaviourクラスから派生させて、
    // そのスクリプトを配置するコンポーネントは、
    // 初期化前に、ゲームオブジェクトをDontDestroyOnLoad()に登録してください。
    void Awake(){
		// Kept across scenes so callbacks arriving during a load still find this object.
		DontDestroyOnLoad (gameObject);
    }
	
    // Start
    void Start()
    {
        rnk = GetComponent<WUNA_Ranking>();
    }
	
	public void Init()
	{		
		// Throws if category is outside CategoryTitleIDs.
		TitleLabel.text = LocalizationEngine.GetString (TitleTranslationFile,LeaderboardTextID) + ": " + LocalizationEngine.GetString (CategoryTitlesTranslationFile,CategoryTitleIDs[category]);
		globalButtonObject = globalButton.gameObject;
		friendsButtonObject = friendsButton.gameObject;
		lastSelectedButton = globalButtonObject;
		
		globalButton.enabled = false;
		friendsButton.enabled = false;
		
		init = true;
		elapsedTime = 0;
		_errorLaunched = false;
	}
	
	void Update(){
	
		elapsedTime += Time.deltaTime;
	
		// The first fetch is delayed by initTime seconds after Init, then runs once.
		if(init && elapsedTime >= initTime){
			init = false;
			getWorldWideScore();
			hightLightLastPressedButton();
		}
		
	}
	
	public void hightLightLastPressedButton(){
		if(lastSelectedButton == globalButtonObject && UICamera.selectedObject != globalButtonObject){
			UICamera.selectedObject = globalButtonObject;
		}else if(lastSelectedButton == friendsButtonObject && UICamera.selectedObject != friendsButtonObject){
			UICamera.selectedObject = friendsButtonObject;
		}
	}
	
	/// <summary>
	/// Loads the friends score for the current ranking mode.
	/// </summary>
	public void getFriendScore()
	{
		// A request already running makes this a no-op; otherwise the buttons are disabled until
		// returnFromGetScore.
		if(_loading){
			return;
		}
		lastSelectedButton = friendsButtonObject;
		EnableButtons (false);
    	mode = WUNA_Ranking.RANKING_MODE.MODE_FRIEND_RANGE;
		StartCoroutine(getScore());
	}	
	/// <summary>
	/// Loads the world wide score for the current ranking mode.
	/// </summary>
	public void getWorldWideScore()
	{
		if(_loading){
			return;
		}
		lastSelectedButton = globalButtonObject;
		EnableButtons (false);
    	mode = WUNA_Ranking.RANKING_MODE.MODE_RANGE;
		StartCoroutine(getScore());
	}
	/// <summary>
	/// Loads the player score for the current ranking mode.
	/// </summary>
	private void loadPlayerScore()
	{
		// Requests the player's own entry and sets the flag so the callback appends it instead of
		// replacing the list.
		mode = WUNA_Ranking.RANKING_MODE.MODE_USER;
		_appendToData = true;
		loadScore();
	}
	
	/// <summary>
	/// Sets the ranking buttons enabled or disabled
	/// </summary>
	/// <param name="enable">true to enable them, false to disable them</param>
	private void EnableButtons(bool enable)
	{
		if(globalButton != null){
			globalButton.enabled = enable;
		}
		if(friendsButton != null){
			friendsButton.enabled = enable;
		}
	}
	
	/// <summary>
	/// Returns the object to the idle state from the loading state making the ui interactive
	/// </summary>
	private void returnFromGetScore()
	{
		_loading = false;
		EnableButtons (true);
	}
	
	/// <summary>
	/// Loads the score. executes the loading process.
	/// </summary>
	IEnumerator getScore()
	{
		// All step flags are cleared here; a leftover true from a previous run would skip a wait
		// loop.
		_loading = true;
				
		_checkedCommonData = false;
		_uploadedScore = false;
		_obtainedRankingData = false;
		_obtainedPlayerRanking = false;
		_refreshCacheNeeded = false;
		_appendToData = false;
		_errorLaunched = false;
		
		// If the service is not logged in NexEnd is called, but the sequence still continues.
		if(!WiiUNexPlugin.IsNGSLogined()){
			rnk.NexEnd();
		}
			
		//check if an error was produced, and return if it was
		if(_errorLaunched){
			returnFromGetScore();
			yield break;
		}
		
		//set rankings to loading state
		if(panel!=null){
			panel.ResetData();
		}
		// A short pause so the reset panel is drawn before the server calls start.
		yield return new WaitForSeconds(0.1f);

		//starts uploading the score.
		//checkCommodata. mostly probably not needed
		//the callback MyGetCommonCallBack will set the _checkedCommonData flag to true when it finishes
		CheckCommonData();
		// Every path that sets _errorLaunched also sets the awaited flag, so these loops do not
		// hang on a refusal or failure.
		while(!_checkedCommonData){
			yield return null;
		}
		//check if an error was produced, and return if it was
		if(_errorLaunched){
			returnFromGetScore();
			yield break;
		}

		//uploadscore
		//the callback MyUpRnkCallBack will set the _uploadedScore flag to true when it finishes
		UploadScore ();
		while(!_uploadedScore){
			yield return null;
		}
		//check if an error was produced, and return if it was
		if(_errorLaunched){
			returnFromGetScore();
			yield break;
		}
		
		//loadScore
		//the callback MyGetRnkCallBack will set the _obtainedRankingData flag to true when it finishes
		loadScore ();
		while(!_obtainedRankingData){
			yield return null;
		}

		//check if an error was produced, and return if it was
		if(_errorLaunched){
			returnFromGetScore();
			yield break;
		}
		//check if we obtained or not the player ranking
		//if not, then load it, and append it to the data (into MyGetRnkCallBack)
		if(!_obtainedPlayerRanking && mode!=WUNA_Ranking.RANKING_MODE.MODE_FRIEND_RANGE){
			loadPlayerScore ();
			//execute it and set a flag, but append the score to the data like a list of n players, because
			//the wiiu receives it that way...
			while(!_obtainedPlayerRanking){
				yield return null;
			}
		}
		
		//check if an error was produced, and return if it was
		if(_errorLaunched){
			returnFromGetScore();
			yield break;
		}
		
		Debug.Log("setting data on panel");
		
		if(panel!=null){
			//set the info on the panel
			panel.Data = data;
		}
		
		//move on
		returnFromGetScore();
		
		yield break;
	}

	//-------------------------------------------------------------------
	//  ローカルユーザ共通データアップロード
	//-------------------------------------------------------------------
	
	private void CheckCommonData()
	{
		// Common data is fetched once per run; commonDataUploaded is static and stays true
		// afterwards.
		if(commonDataUploaded){
			_checkedCommonData = true;
		}else{
			GetCommonData ();
		}
	}
	
	/// <summary>
	/// Uploads the commonData to the wiiu server.
	/// Commond Data is the country that the player is logged in at the moment...
	/// </summary>
	void UploadCommonData()
	{
		WUNA_Ranking.UPLOADCOMMON_ARG uploadCommonArg = new WUNA_Ranking.UPLOADCOMMON_ARG();
		uploadCommonArg.param = new WiiUNexPlugin.WUNP_RANKINGCOMMON();
		
		// アップロード用共通データパラメータを取得
		rnk.GetCommonParam( ref uploadCommonArg.param );
		
		// アップロード時共通データの種類を指定します。
		uploadCommonArg.uniqueIdUseCurrentLogin = false;
		uploadCommonArg.uniqueId                = 0;

		uploadCommonArg.callback = MyUpCommonCallBack;
		
		// Every server call first checks the shared limiter; if refused, the wait message shows
		// and the sequence ends through _errorLaunched.
		if(RankingCallCounter.CanMakeCall()){
			RankingCallCounter.StoreCall();
			rnk.SendMessage("UploadCommon", uploadCommonArg);
		}else{
			if(panel!=null){
				panel.ShowWaitMessage();
			}
			_checkedCommonData = true;
			_errorLaunched = true;
		}
	}
	
	/// <summary>
	/// Obtains the commonData from the Wiiu Server
	/// Commond Data is the country that the player is logged in at the moment...
	/// </summary>
	void GetCommonData()
	{
		WUNA_Ranking.GETCOMMON_ARG getCommonArg = new WUNA_Ranking.GETCOMMON_ARG();
		
		getCommonArg.uniqueIdUseCurrentLogin = false;
		getCommonArg.uniqueId = 0;
		
		getCommonArg.callback = MyGetCommonCallBack;
		
		if(RankingCallCounter.CanMakeCall()){
			RankingCallCounter.StoreCall();
			rnk.SendMessage("GetCommon", getCommonArg);
		}else{
			if(panel!=null){
				panel.ShowWaitMessage();
			}
			_checkedCommonData = true;
			_errorLaunched = true;
		}
	}
	//-------------------------------------------------------------------
	//  ランキングアップロード
	//-------------------------------------------------------------------
	
	/// <summary>
	/// Uploads the score to the global ranking
	/// </summary>
	void UploadScore()
	{
		// Already uploaded scores are skipped, so each score goes up once.
		if( (category==0 && WiiUScoreManager.IsGlobalScoreUploaded()) || 
		   (category!=0 && WiiUScoreManager.IsScoreUploaded(category))){
			_uploadedScore = true;
			return;
		}
		
		rnk.m_UpCategory = category.ToString();
		
		WUNA_Ranking.UPLOADRANK_ARG uploadRankArg = new WUNA_Ranking.UPLOADRANK_ARG();
		uploadRankArg.param = new WiiUNexPlugin.WUNP_RANKINGSCORE();

		rnk.GetScoreParam( ref uploadRankArg.param );
		
		if(category==0){
			uploadRankArg.param.score = WiiUScoreManager.GetGlobalScore();
		}else{
			uploadRankArg.param.score = WiiUScoreManager.GetScore(category);
		}
		
		// A zero score is never uploaded and counts as done.
		if(uploadRankArg.param.score==0){
			_uploadedScore = true;
			return;
		}
		
		uploadRankArg.uniqueIdUseCurrentLogin = false;
		uploadRankArg.uniqueId                = 0;
			
		uploadRankArg.callback = MyUpRnkCallBack;
		
		//execute the uploading process
		if(RankingCallCounter.CanMakeCall()){
			RankingCallCounter.StoreCall();
			//force a refresh on the cached rankings, since we already uploaded
			_refreshCacheNeeded = true;
			rnk.SendMessage("Upload", uploadRankArg);
		}else{
			if(panel!=null){
				panel.ShowWaitMessage();
			}
			_uploadedScore = true;
			_errorLaunched = true;
		}
	}

	//-------------------------------------------------------------------
	//  ランキング取得
	//-------------------------------------------------------------------
	
	/// <summary>
	/// loads the Score from the wiiu servers
	/// </summary>
	void loadScore()
	{
		// The cache is used only when it is fresh, no upload happened in this run and this is not
		// the player lookup.
		if(!RankingCache.RankingNeedsUpdate(category.ToString(),mode) && !_refreshCacheNeeded && !_appendToData){
			Debug.Log("Loaded rankings from cache");
			data = RankingCache.getStoredRanking(category.ToString(), mode).data;
			_obtainedRankingData = true;
			// A cache hit also marks the player ranking as found, so the player lookup is skipped.
			_obtainedPlayerRanking = true;
			return;
		}
		
		rnk.m_GetMode = mode;
		rnk.m_GetCategory = category.ToString();
		
		WUNA_Ranking.GETRANK_ARG getRankArg = new WUNA_Ranking.GETRANK_ARG();
		getRankArg.param = new WiiUNexPlugin.WUNP_RANKINGORDER();

		rnk.GetOrderParam( ref getRankArg.param );
		getRankArg.uniqueIdUseCurrentLogin = false;
		getRankArg.uniqueId                = 0;
		getRankArg.principalIdUseCurrentLogin = false;
		getRankArg.principalId                = 0;

		getRankArg.callback = MyGetRnkCallBack;
		if(RankingCallCounter.CanMakeCall()){
			RankingCallCounter.StoreCall();
			rnk.SendMessage("GetRank", getRankArg);
		}else{
			if(panel!=null){
				panel.ShowWaitMessage();
			}
			_obtainedRankingData = true;
			_errorLaunched = true;
		}
	}



	//-------------------------------------------------------------------
	//  コールバック ランキング取得
	//-------------------------------------------------------------------
	/// <summary>
	/// Callbacks the function called when the load score finishes.
	/// Stores the info retrieved in data
	/// </summary>
	/// <param name="ret">If set to <c>true</c>, has no errors.</param>
	/// <param name="result">The result data.</param>
	/// <param name="neterrcode">Neterrcode.</param>
	/// <param name="returncode">Returncode.</param>
	void MyGetRnkCallBack(bool ret, WiiUNexPlugin.WUNP_RANKINGRESULT result, uint neterrcode, int returncode)
	{
		// On failure both flags are set so getScore leaves its wait loop and reads _errorLaunched.
		if ( ret == false )
		{
			DisplayError(neterrcode, returncode);
			_obtainedRankingData = true;
			_obtainedPlayerRanking = true;
			EnableButtons(true);
			return;
		}
		
		// Empty, so only entries with a missing or blank name match as the player.
		string playerName = string.Empty;
		
		Debug.Log("Player.name='"+playerName+"'");
		
		int insertIdx = 0;
		
		if(!_appendToData){
			// Sized from rankData.Length, which the loop runs over.
			data = new LeaderboardInfo[result.rankData.Length];
			
		}else{
			//Create a new data array
			LeaderboardInfo[] newData = new LeaderboardInfo[data.Length+result.rankData.Length];
			//Copy the elements of the old data array into it
			data.CopyTo(newData, 0);
			//The player score is appended after the existing elements
			insertIdx = data.Length;
			//store the new data array on the data element
			data = newData;
		}

		for(int i = 0; i < result.rankData.Length; ++i){
			WiiUNexPlugin.WUNP_RANKINGRANKDATA rankData = result.rankData[i];
			
			LeaderboardInfo info = new LeaderboardInfo();
			info.ranking = rankData.order;
			info.score = rankData.score;
			
			WiiUNexPlugin.WUNP_RANKINGCOMMON commonData = rankData.commonData;
			
			if(commonData.data!=null){
				// Names are decoded as UTF-16 and trimmed.
				info.name = System.Text.Encoding.Unicode.GetString(commonData.data).Trim();
			}else{
				info.name = string.Empty;
			}

			if(info.name.Equals(playerName)){
				_obtainedPlayerRanking = true;
			}
			
			data[insertIdx + i] = info;
		}
		
		if(!_appendToData){
			RankingCache.StoreRanking(category.ToString(), rnk.m_GetMode,data);
		}else{
			// The appended list is stored under MODE_RANGE, replacing the global ranking in the
			// cache.
			RankingCache.StoreRanking(category.ToString(), WUNA_Ranking.RANKING_MODE.MODE_RANGE,data);
		}
		
		Debug.Log("DAta loadaded from rankings");
		if(_appendToData){
			_obtainedPlayerRanking = true;
		}
		
		_obtainedRankingData = true;
	}
	
	/// <summary>
	/// Callbacks the function called when the uploading of score finishes.
	/// </summary>
	/// <param name="ret">If set to <c>true</c>, has no errors.</param>
	/// <param name="neterrcode">Neterrcode.</param>
	/// <param name="returncode">Returncode.</param>
    void MyUpRnkCallBack(bool ret, uint neterrcode, int returncode)
    {
	    if ( ret == false )
		{
			DisplayError(neterrcode, returncode);
			_uploadedScore = true;
			EnableButtons(true);
			return;
		}
		_uploadedScore = true;
		// The uploaded flag is stored so UploadScore skips this score next time.
		if(category==0){
			SingletonMonoBehaviour<ProgressionManager>.Instance.GlobalScoreUploaded = true;
		}else{
			SingletonMonoBehaviour<ProgressionManager>.Instance.SetScoreUploaded((LevelName)category);	
		}
        
    }
	
	/// <summary>
	/// Callbacks the function called when the getting of common data finishes.
	/// </summary>
	/// <param name="ret">If set to <c>true</c>, has no errors.</param>
	/// <param name="commonData">Common data.</param>
	/// <param name="neterrcode">Neterrcode.</param>
	/// <param name="returncode">Returncode.</param>
	void MyGetCommonCallBack(bool ret, WiiUNexPlugin.WUNP_RANKINGCOMMON commonData, uint neterrcode, int returncode)
	{
		if ( ret == false )
		{
			DisplayError(neterrcode, returncode);
			_checkedCommonData = true;
			EnableButtons(true);
			return;
		}
		//no errors. data is checked, move forward
		_checkedCommonData = true;
		commonDataUploaded = true;
	}
	
	/// <summary>
	/// Callbacks the function called when the uploading of common data finishes.
	/// </summary>
	/// <param name="ret">If set to <c>true</c>, has no errors.</param>
	/// <param name="neterrcode">Neterrcode.</param>
	/// <param name="returncode">Returncode.</param>
	void MyUpCommonCallBack(bool ret, uint neterrcode, int returncode)
	{
		if ( ret == false )
		{
			DisplayError(neterrcode, returncode);
			_checkedCommonData = true;
			EnableButtons (true);
			return;
		}
		//no errors. data is checked, move forward
		_checkedCommonData = true;
		commonDataUploaded = true;
	}
	/// <summary>
	/// Flags the error unless its code is one to be ignored
	/// </summary>
	/// <param name="netErrCode">Net err code.</param>
	/// <param name="returnCode">Return code.</param>
	private void DisplayError(uint netErrCode,int returnCode)
	{
		// This code is ignored, so the step counts as finished without error.
		if(netErrCode == 0x001030F1){
			return; //ignored error code
		}else{
			_errorLaunched = true;
		}
	}
	
}
