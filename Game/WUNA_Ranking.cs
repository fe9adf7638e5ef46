/*
 * Wraps the plugin's ranking calls for a Unity component: score upload, fetch and delete,
 * per-player shared data, and stats. It also draws fetched rankings as a scrollable scoreboard.
 * The blocking methods resolve init, login and IDs inline and answer through the caller's delegate
 * before they return. The Async methods park their argument struct in a per-operation list, and
 * MyLoginCallBack or MyGetUidCallBack re-enter the same method until the plugin request itself is
 * queued. Update then matches completed results by asyncId, fires the delegate, drops the entry
 * and caches the latest ranking and shared data for RankingGUI. Issued requests, and failures that
 * carry a network error code, are counted by GuidelineSafeRanking over a 300 second window.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using System.Text;

/// <summary>
/// Ranking component layered on WUNC_Core. Each operation has a blocking form, which runs init,
/// login, UID lookup and the request in one call, and an Async form, which parks its argument
/// struct in a per-operation list until a matching async id comes back.
/// </summary>
public class WUNA_Ranking : WUNC_Core
{
	// Ranking GUI----------------
	private const int MENU_WIDTH 	= 480;
	/// <summary>
	/// MENU_WIDTH and MENU_HEIGHT only seed the default of m_RnkBoardSize. COLUMN_SIZE is the
	/// default width of every column except UID, which starts at the wider COLUMN_SIZE_L.
	/// </summary>
	private const int MENU_HEIGHT	= 440;
	private const int COLUMN_SIZE	= 128;
	private const int COLUMN_SIZE_L	= 192;
	/// <summary>
	/// Kept as a field because GUILayout.BeginScrollView returns the scrolled position each frame,
	/// and the next frame must pass it back in. A local would reset the scroll to the top on every
	/// draw.
	/// </summary>
	Vector2 m_ScrollBarPosition;

	/// <summary>
	/// Written only by GetInspectorPID, which also returns the same value. It caches the last parse
	/// of m_StrGetRankPid.
	/// </summary>
	uint m_GetRankPid;
	/// <summary>
	/// Fetch state for RankingGUI(GETRANK_ARG). Awake and ResetGUI set it to NONE, RankingGUI sets
	/// NOW before it starts a fetch, and Update or the wrapper callback set SUCCESS or ERROR.
	/// Update sets it on any get-rank completion, including ones RankingGUI did not start.
	/// </summary>
	private GETRNK_PROGRESS m_GetResult;
	//----------------
	// Label for GUI---
	private string 						m_CommonLabel 				= string.Empty;
	//----------------

	private WiiUNexPlugin.WUNP_RANKINGCOMMON 	m_CommonData = new WiiUNexPlugin.WUNP_RANKINGCOMMON();
	/// <summary>
	/// The last get-rank result that Update matched. RankingGUI(GETRANK_ARG) draws this, so a later
	/// fetch from any caller replaces what the board shows.
	/// </summary>
	private WiiUNexPlugin.WUNP_RANKINGRESULT	m_RnkResult	 = new WiiUNexPlugin.WUNP_RANKINGRESULT();

	/// <summary>
	/// Scoreboard column order. Start fills it, sorted by ascending priority, and InrRankingGUI
	/// walks it left to right.
	/// </summary>
	private List<COLUMN_AGR> m_ColomunList = new List<COLUMN_AGR>();


	//Ranking Get
	public bool					m_GetParamFold		= false;
	/// <summary>
	/// Inspector-facing fetch settings. GetOrderParam copies them into a WUNP_RANKINGORDER, casting
	/// the enums to their numeric values and parsing the string fields as unsigned numbers.
	/// </summary>
	public RANKING_MODE 		m_GetMode 			= RANKING_MODE.MODE_RANGE;
	/// <summary>
	/// Held as text so the field can be left blank in the inspector. GetInspectorPID turns a blank
	/// or unparsable value into 0.
	/// </summary>
	public string				m_StrGetRankPid;
	/// <summary>
	/// Parsed with uint.TryParse in GetOrderParam. "7" gives 7, while "-1" or "abc" fall back to 0.
	/// </summary>
	public string 				m_GetCategory 		= "0";
	public ORDER_CALCULATION	m_GetOrdercalc		= ORDER_CALCULATION.CALCULATION_113;
	public FILTER_GROUP_INDEX	m_GetGroupindex		= FILTER_GROUP_INDEX.INDEX_NONE;
	/// <summary>
	/// Narrowed to a byte in GetOrderParam, so only 0 to 255 survive intact. For example, 256 is
	/// sent as 0.
	/// </summary>
	public int					m_GetGroupnum		= 0;
	/// <summary>
	/// 0 matches no named RANKING_FLAG member, so by default no flag bits are sent. Members can be
	/// OR-ed, for example TOTAL | MAX gives 9.
	/// </summary>
	public RANKING_FLAG			m_GetFlag			= 0;
	public TIME_SCOPE			m_GetTimescope		= TIME_SCOPE.SCOPE_ALL;
	/// <summary>
	/// Parsed with uint.TryParse in GetOrderParam, so a negative or non-numeric offset becomes 0.
	/// </summary>
	public string				m_GetOffset			= "0";
	/// <summary>
	/// Sent as a byte length. GetOrderParam keeps only the low 8 bits, so 300 would arrive as 44.
	/// </summary>
	public int					m_GetLength			= 10;

	//Ranking Upload
	public bool					m_UpParamFold		= false;
	/// <summary>
	/// Inspector-facing upload settings, which GetScoreParam copies into a WUNP_RANKINGSCORE. The
	/// category is parsed like the fetch category, and bad text gives 0.
	/// </summary>
	public string 				m_UpCategory		= "0";
	public ORDER_BY 			m_UpOrderby			= ORDER_BY.BY_DESC;
	public UPDATE_MODE 			m_UpMode			= UPDATE_MODE.MODE_NORMAL;
	/// <summary>
	/// Both group values are narrowed to a byte by GetScoreParam. For example, 300 becomes 44 and
	/// -1 becomes 255.
	/// </summary>
	public int					m_UpGroup0			= 0;
	public int					m_UpGroup1			= 0;
	/// <summary>
	/// Parsed as a ulong, so the full 64-bit range is accepted. A negative or non-numeric string
	/// gives 0.
	/// </summary>
	public string				m_UpParam			= "0";

	//Ranking GUI
	public bool					m_GuiFold			= false;
	/// <summary>
	/// Text of the title box drawn across the whole board. m_TitleHight is how far the content area
	/// is pushed down below that box, and also how much shorter it is made.
	/// </summary>
	public string 				m_ScoreboardTitle 	= "title";
	public int					m_TitleHight	 	= 24;
	/// <summary>
	/// Bit mask of GUIINDEX flags. A column is drawn only when its bit is set here, whatever its
	/// priority.
	/// </summary>
	public GUIINDEX				m_GuiIndex			= GUIINDEX.PID | GUIINDEX.ORDER | GUIINDEX.SCORE;
	/// <summary>
	/// When true, the title box shows the title, " : " and m_CommonLabel, the last decoded
	/// shared-data text. When false, only the title is shown.
	/// </summary>
	public bool					m_CommonGui			= false;
	/// <summary>
	/// INPUT places the board at m_RnkBoardPosition exactly. ALIGN computes the position from the
	/// screen size, the two align enums and the two margins, and ignores m_RnkBoardPosition.
	/// </summary>
	public	GUIPOSITION_TYPE	m_GuiPosType 		= GUIPOSITION_TYPE.INPUT;

	/// <summary>
	/// Margins are read only in ALIGN mode. TOP and LEFT measure them from the near edge, CENTER
	/// adds them as an offset, and BOTTOM and RIGHT subtract them from the far edge.
	/// </summary>
	public	int					m_GuiPosMargin_v	= 0;
	public	int					m_GuiPosMargin_h	= 0;

	public	GUIPOSITION_ALIGN_V	m_GuiPosAlign_v		= GUIPOSITION_ALIGN_V.CENTER;
	public	GUIPOSITION_ALIGN_H	m_GuiPosAlign_h		= GUIPOSITION_ALIGN_H.CENTER;

	/// <summary>
	/// PIXEL sizes the board from m_RnkBoardSize, and PERCENTAGE sizes it from m_RnkBoardPercentage
	/// against the screen. InrRankingGUIError reads m_RnkBoardPosition and m_RnkBoardSize directly,
	/// whatever the position and size settings say.
	/// </summary>
	public	GUISIZE_TYPE		m_GuiSizeType		= GUISIZE_TYPE.PIXEL;

	public	Vector2				m_RnkBoardPosition	= new Vector2( 0, 0 );
	public	Vector2				m_RnkBoardSize		= new Vector2( MENU_WIDTH, MENU_HEIGHT );
	public	Vector2				m_RnkBoardPercentage= new Vector2( 100.0f, 100.0f );

	/// <summary>
	/// Each column has a priority, a width and a header. Priorities are read once in Start to order
	/// m_ColomunList, while widths and headers are read on every draw. Whether a column appears at
	/// all depends on m_GuiIndex.
	/// </summary>
	public	int					m_ColumnPidPriority		= 0;
	public	int					m_ColumnPid				= COLUMN_SIZE;
	public	string				m_ColumnPidTitle		= "PID";

	public	int					m_ColumnUidPriority		= 0;
	public	int					m_ColumnUid				= COLUMN_SIZE_L;
	public	string				m_ColumnUidTitle		= "UID";

	public	int					m_ColumnCategoryPriority	= 0;
	public	int					m_ColumnCategory			= COLUMN_SIZE;
	public	string				m_ColumnCategoryTitle		= "Category";

	public	int					m_ColumnOrderPriority	= 0;
	public	int					m_ColumnOrder			= COLUMN_SIZE;
	public	string				m_ColumnOrderTitle		= "Order";

	public	int					m_ColumnScorePriority	= 0;
	public	int					m_ColumnScore			= COLUMN_SIZE;
	public	string				m_ColumnScoreTitle		= "Score";

	public	int					m_ColumnGroup0Priority	= 0;
	public	int					m_ColumnGroup0			= COLUMN_SIZE;
	public	string				m_ColumnGroup0Title		= "Group0";

	public	int					m_ColumnGroup1Priority	= 0;
	public	int					m_ColumnGroup1			= COLUMN_SIZE;
	public	string				m_ColumnGroup1Title		= "Group1";

	public	int					m_ColumnParamPriority	= 0;
	public	int					m_ColumnParam			= COLUMN_SIZE;
	public	string				m_ColumnParamTitle		= "Param";

	public	int					m_ColumnCommonPriority	= 0;
	public	int					m_ColumnCommon			= COLUMN_SIZE;
	public	string				m_ColumnCommonTitle		= "Common";

	/// <summary>
	/// Assigned to the global GUI.skin at the start of each scoreboard draw when set. The skin is
	/// not restored afterwards, so later GUI code in the same pass draws with it too.
	/// </summary>
	public	GUISkin				m_GuiSkin;

	//Ranking Common
	public string				m_CommonText		= string.Empty;

	// API Callbacks --------
	public delegate void RankingGetCB( bool ret, WiiUNexPlugin.WUNP_RANKINGRESULT result, uint neterrcode, int returncode );
	/// <summary>
	/// Arguments for GetRank and GetRankAsync. When a UseCurrentLogin flag is true, the matching id
	/// field is overwritten with the logged-in player's value before the request is sent.
	/// </summary>
	public struct GETRANK_ARG
	{
		/// <summary>
		/// The async methods overwrite this before queuing, with the login id, the UID request id
		/// or the plugin's own request id, and GetRank never reads it. A value set by the caller
		/// therefore has no effect.
		/// </summary>
		public uint asyncId;
		/// <summary>
		/// The fetch settings, for example filled from the inspector fields by GetOrderParam. They
		/// are passed by ref to the plugin calls.
		/// </summary>
		public WiiUNexPlugin.WUNP_RANKINGORDER param;
		public bool uniqueIdUseCurrentLogin;
		public ulong uniqueId;
		public bool principalIdUseCurrentLogin;
		public uint principalId;
		/// <summary>
		/// Required: every entry point returns after only a log line when it is null, so the caller
		/// gets no notification at all.
		/// </summary>
		public RankingGetCB callback;
	}

	/// <summary>
	/// Upload, delete and shared-data callbacks report only success and the two codes. The
	/// get-style callbacks also carry a result struct, which is default-constructed whenever the
	/// call fails.
	/// </summary>
	public delegate void RankingUploadCB( bool ret, uint neterrcode, int returncode );
	/// <summary>
	/// Like GETRANK_ARG but without a principal id. Only the unique id, or the logged-in one when
	/// the flag is set, identifies whose score is uploaded.
	/// </summary>
	public struct UPLOADRANK_ARG
	{
		public uint asyncId;
		public WiiUNexPlugin.WUNP_RANKINGSCORE param;
		public bool uniqueIdUseCurrentLogin;
		public ulong uniqueId;
		public RankingUploadCB callback;
	}

	public delegate void RankingDeleteCB( bool ret, uint neterrcode, int returncode );
	/// <summary>
	/// Carries no request struct. The unique id alone is passed to the plugin's delete calls.
	/// </summary>
	public struct DELETERANK_ARG
	{
		public uint asyncId;
		public bool uniqueIdUseCurrentLogin;
		public ulong uniqueId;
		public RankingDeleteCB callback;
	}

	public delegate void UploadCommonCB( bool ret, uint neterrcode, int returncode );
	/// <summary>
	/// Upload payload for shared data. param.data and param.size are what GetCommonParam fills from
	/// m_CommonText.
	/// </summary>
	public struct UPLOADCOMMON_ARG
	{
		public uint asyncId;
		public WiiUNexPlugin.WUNP_RANKINGCOMMON param;
		public bool uniqueIdUseCurrentLogin;
		public ulong uniqueId;
		public UploadCommonCB callback;
	}

	public delegate void GetCommonCB( bool ret, WiiUNexPlugin.WUNP_RANKINGCOMMON common, uint neterrcode, int returncode );
	/// <summary>
	/// Get-style argument with only an id. The fetched data comes back through the callback and is
	/// also decoded into m_CommonLabel.
	/// </summary>
	public struct GETCOMMON_ARG
	{
		public uint asyncId;
		public bool uniqueIdUseCurrentLogin;
		public ulong uniqueId;
		public GetCommonCB callback;
	}

	public delegate void DeleteCommonCB( bool ret, uint neterrcode, int returncode );
	/// <summary>
	/// Same shape as GETCOMMON_ARG, but its callback has no data parameter.
	/// </summary>
	public struct DELETECOMMON_ARG
	{
		public uint asyncId;
		public bool uniqueIdUseCurrentLogin;
		public ulong uniqueId;
		public DeleteCommonCB callback;
	}

	public delegate void GetStatsCB( bool ret, WiiUNexPlugin.WUNP_RANKINGSTATS result, uint neterrcode, int returncode );
	/// <summary>
	/// Has no unique-id fields, so GetStats and GetStatsAsync skip the UID step and go from login
	/// straight to the request.
	/// </summary>
	public struct GETSTATS_ARG
	{
		public uint asyncId;
		public WiiUNexPlugin.WUNP_RANKINGORDER param;
		public GetStatsCB callback;
	}

	// ----------------------

	// Get Ranking Enumeration---
	// API parameter
	public enum RANKING_MODE
	{
		/// <summary>
		/// GetOrderParam sends the numeric value of the chosen member as the order's mode field.
		/// </summary>
		MODE_RANGE						= 0,
		MODE_NEAR						= 1,
		MODE_FRIEND_RANGE				= 2,
		MODE_FRIEND_NEAR				= 3,
		MODE_USER						= 4,
	}

	public enum ORDER_CALCULATION
	{
		/// <summary>
		/// Sent as a byte in orderCalc, so only the numeric value 0 or 1 reaches the plugin.
		/// </summary>
		CALCULATION_113					= 0,
		CALCULATION_123					= 1,
	}

	public enum FILTER_GROUP_INDEX
	{
		INDEX_0 						= 0,
		INDEX_1 						= 1,
		/// <summary>
		/// 0xff is passed through unchanged as the group index byte in GetOrderParam.
		/// </summary>
		INDEX_NONE						= 0xff,
	}

	/// <summary>
	/// Values are powers of two, so flags can be combined; they are sent as a uint in
	/// GetOrderParam.
	/// </summary>
	public enum RANKING_FLAG
	{
		TOTAL							= 1,
		SUM								= 2,
		MIN								= 4,
		MAX								= 8,
		AVERAGE							= 16,
	}

	public enum TIME_SCOPE
	{
		/// <summary>
		/// Sent as the timeScope byte. SCOPE_ALL is 2.
		/// </summary>
		SCOPE_CUSTOM_0					= 0,
		SCOPE_CUSTOM_1					= 1,
		SCOPE_ALL						= 2,
	}

	//------------------------

	// Upload Enumeration----
	// API parameter
	public enum ORDER_BY
	{
		/// <summary>
		/// Written into the score's orderBy byte by GetScoreParam.
		/// </summary>
		BY_ASC							= 0,
		BY_DESC							= 1,
	}

	public enum UPDATE_MODE
	{
		/// <summary>
		/// Written into the score's updateMode byte by GetScoreParam.
		/// </summary>
		MODE_NORMAL						= 0,
		MODE_DELETE_OLD					= 1,
	}
	//------------------------

	// GUI Enumeration-------
	// API parameter
	public enum GUIINDEX
	{
		/// <summary>
		/// One bit per column, tested against m_GuiIndex; see GUIINDEX_NUM for the matching column
		/// ids.
		/// </summary>
		PID								= 0x1 << 0,
		UID								= 0x1 << 1,
		CATEGORY						= 0x1 << 2,
		ORDER							= 0x1 << 3,
		SCORE							= 0x1 << 4,
		GROUP0							= 0x1 << 5,
		GROUP1							= 0x1 << 6,
		PARAM							= 0x1 << 7,
		COMMON							= 0x1 << 8,
	}

	/// <summary>
	/// Column identifiers used in m_ColomunList. These are plain indices, not bits, unlike
	/// GUIINDEX.
	/// </summary>
	private enum GUIINDEX_NUM
	{
		ORDER							= 0,
		PID								= 1,
		UID								= 2,
		CATEGORY						= 3,
		SCORE							= 4,
		GROUP0							= 5,
		GROUP1							= 6,
		PARAM							= 7,
		COMMON							= 8,
		/// <summary>
		/// Implicitly 9, one past the last column id. It is not added to m_ColomunList by Start.
		/// </summary>
		MAX,
	}

	public enum GUISIZE_TYPE
	{
		/// <summary>
		/// Picks which inspector field supplies the board size in InrRankingGUI.
		/// </summary>
		PIXEL							= 0,
		PERCENTAGE						= 1,
	}

	public enum GUIPOSITION_TYPE
	{
		/// <summary>
		/// Picks between computed alignment and the explicit m_RnkBoardPosition in InrRankingGUI.
		/// </summary>
		ALIGN							= 0,
		INPUT							= 1,
	}
	public enum GUIPOSITION_ALIGN_V
	{
		/// <summary>
		/// Vertical anchor used only when m_GuiPosType is ALIGN.
		/// </summary>
		TOP								= 0,
		CENTER							= 1,
		BOTTOM							= 2,
	}

	public enum GUIPOSITION_ALIGN_H
	{
		/// <summary>
		/// Horizontal anchor used only when m_GuiPosType is ALIGN.
		/// </summary>
		LEFT							= 0,
		CENTER							= 1,
		RIGHT							= 2,
	}

	/// <summary>
	/// One scoreboard column entry: which column it is and its sort key.
	/// </summary>
	private struct COLUMN_AGR
	{
		/// <summary>
		/// Selects which case of the switch in InrRankingGUI draws this column.
		/// </summary>
		public GUIINDEX_NUM indexType;
		/// <summary>
		/// Copied from the matching m_Column*Priority field in Start. Lower values sort further
		/// left.
		/// </summary>
		public int priority;
	}

	// ----------------------

	// API--
	List<GETRANK_ARG>	m_GetRnkAsyncStructList 		= new List<GETRANK_ARG>();
	/// <summary>
	/// Pending async requests, one list per operation. An entry is matched by asyncId, first
	/// against a login or UID async id and then against the request's own async id.
	/// </summary>
	List<UPLOADRANK_ARG>	m_UploadRnkAsyncStructList 		= new List<UPLOADRANK_ARG>();
	/// <summary>
	/// Each list holds struct copies, so the callbacks read an entry back, change the copy and
	/// re-enter the async method rather than editing the entry in place.
	/// </summary>
	List<DELETERANK_ARG>	m_DeleteRnkAsyncStructList 		= new List<DELETERANK_ARG>();
	List<UPLOADCOMMON_ARG>	m_UploadCommonAsyncStructList	= new List<UPLOADCOMMON_ARG>();
	List<GETCOMMON_ARG>	m_GetCommonAsyncStructList 		= new List<GETCOMMON_ARG>();
	List<DELETECOMMON_ARG> m_DeleteCommonAsyncStructList 	= new List<DELETECOMMON_ARG>();
	List<GETSTATS_ARG>	m_GetStatsAsyncStructList 		= new List<GETSTATS_ARG>();

	/// <summary>
	/// Calls the base first and then resets the fetch state, so the first RankingGUI(GETRANK_ARG)
	/// call starts a request.
	/// </summary>
	public override void Awake()
	{
		base.Awake();

		// NONE is the only state in which RankingGUI issues GetRankAsync.
		m_GetResult = GETRNK_PROGRESS.NONE;

	}

	/// <summary>
	/// Builds the left-to-right column order from the priority fields. Until this runs the list is
	/// empty, and a successful result would draw an empty box row.
	/// </summary>
	public override void Start()
	{
		base.Start();

		// Clearing first keeps a second Start call from doubling every column.
		m_ColomunList.Clear();

		// ORDER is appended first without going through CreateColumn. On equal priorities
		// CreateColumn places later columns after it, so ORDER stays leftmost unless another
		// column has a lower priority.
		COLUMN_AGR column_order = new COLUMN_AGR();
		column_order.indexType 	= GUIINDEX_NUM.ORDER;
		column_order.priority 	= m_ColumnOrderPriority;
		m_ColomunList.Add( column_order );

		// With every priority at 0, the walk gives ORDER, PID, UID, CATEGORY, SCORE, GROUP0,
		// GROUP1, PARAM, COMMON, which is this insertion order. Raising the PID priority to 5
		// alone moves PID to the far right.
		COLUMN_AGR column_pid = new COLUMN_AGR();
		column_pid.indexType 	= GUIINDEX_NUM.PID;
		column_pid.priority 	= m_ColumnPidPriority;
		CreateColumn( ref column_pid );

		COLUMN_AGR column_uid = new COLUMN_AGR();
		column_uid.indexType 	= GUIINDEX_NUM.UID;
		column_uid.priority	 	= m_ColumnUidPriority;
		CreateColumn( ref column_uid );

		COLUMN_AGR column_category = new COLUMN_AGR();
		column_category.indexType 	= GUIINDEX_NUM.CATEGORY;
		column_category.priority 	= m_ColumnCategoryPriority;
		CreateColumn( ref column_category );

		COLUMN_AGR column_score = new COLUMN_AGR();
		column_score.indexType 	= GUIINDEX_NUM.SCORE;
		column_score.priority 	= m_ColumnScorePriority;
		CreateColumn( ref column_score );

		COLUMN_AGR column_group0 = new COLUMN_AGR();
		column_group0.indexType 	= GUIINDEX_NUM.GROUP0;
		column_group0.priority 	= m_ColumnGroup0Priority;
		CreateColumn( ref column_group0 );

		COLUMN_AGR column_group1  = new COLUMN_AGR();
		column_group1.indexType 	= GUIINDEX_NUM.GROUP1;
		column_group1.priority 	= m_ColumnGroup1Priority;
		CreateColumn( ref column_group1 );

		COLUMN_AGR column_param   = new COLUMN_AGR();
		column_param.indexType 		= GUIINDEX_NUM.PARAM;
		column_param.priority 		= m_ColumnParamPriority;
		CreateColumn( ref column_param );

		COLUMN_AGR column_common  = new COLUMN_AGR();
		column_common.indexType 	= GUIINDEX_NUM.COMMON;
		column_common.priority 		= m_ColumnCommonPriority;
		CreateColumn( ref column_common );
	}

	/// <summary>
	/// Inserts before the first entry with a strictly greater priority, otherwise appends, so ties
	/// keep insertion order. Example: ORDER 0, PID 2, UID 1 gives ORDER, UID, PID.
	/// </summary>
	private void CreateColumn( ref COLUMN_AGR columnArg )
	{
		// Set only when a strictly greater priority is found. Otherwise the column goes to the end
		// of the list.
		bool inserted = false;
		for( int i = 0; i < m_ColomunList.Count; i++ )
		{
			// A strict comparison, so an equal priority is passed over and the new column lands
			// after every column of the same priority.
			if( m_ColomunList[i].priority > columnArg.priority )
			{
				m_ColomunList.Insert( i, columnArg );
				inserted = true;
				break;
			}
		}

		if( !inserted )
		{
			m_ColomunList.Add( columnArg );
		}
	}

	// Update is called once per frame
	public override void Update()
	{
		// The base update runs before the scan below. Each result is then looked at once per frame
		// by this loop.
		base.Update();

		// Each completed plugin result is dispatched to the list for its operation. Entries whose
		// asyncId does not match are left waiting.
		foreach( WUNC_ASYNCRESULT result in s_AsyncResultList )
		{
			// Reset for each result, so one result's outcome never carries into the next.
			bool ret = false;
			// Only ranking async numbers are handled. Results with any other number are skipped
			// here.
			switch( result.num )
			{
			//Get Ranking
			case UNITY_ASYNCNUM_Ranking.ASYNCNUM_RNKGETRANK:
			case UNITY_ASYNCNUM_Ranking.ASYNCNUM_RNKGETRANKPID:
			case UNITY_ASYNCNUM_Ranking.ASYNCNUM_RNKGETRANKUID:

					// All three get-rank numbers share m_GetRnkAsyncStructList and the same
					// handling, and only the log line differs.
					if( result.num == UNITY_ASYNCNUM_Ranking.ASYNCNUM_RNKGETRANK )
					{
						WUNC_LOG( "WUNA:: GetRankAsync End res.asyncId:" + result.asyncId );
					}
					else if( result.num == UNITY_ASYNCNUM_Ranking.ASYNCNUM_RNKGETRANKPID )
					{
						WUNC_LOG( "WUNA:: GetRankPIDAsync End res.asyncId:" + result.asyncId );
					}
					else if( result.num == UNITY_ASYNCNUM_Ranking.ASYNCNUM_RNKGETRANKUID )
					{
						WUNC_LOG( "WUNA:: GetRankUIDAsync End res.asyncId:" + result.asyncId );
					}
					WUNC_LOG( "WUNA:: m_GetRnkAsyncStructList.Count:" + m_GetRnkAsyncStructList.Count );

					// The loop walks backwards so removing the matched entry does not shift
					// indices that are still to be visited.
					for( int i = m_GetRnkAsyncStructList.Count - 1; i >= 0; i-- )
					{
						// Matching uses asyncId alone, not the async number. If several entries
						// hold the same id, each is answered and removed.
						if( m_GetRnkAsyncStructList[ i ].asyncId == result.asyncId )
						{
							// A fresh struct per match, so an earlier result never leaks into a
							// failed one.
							WiiUNexPlugin.WUNP_RANKINGRESULT result_out = new WiiUNexPlugin.WUNP_RANKINGRESULT();

							// The shared code fields are overwritten by every matched completion,
							// so they hold the codes of the last completion handled, whichever
							// operation it was.
							m_NetErrCode		= result.netErrCode;
							m_ReturnCode		= result.returnCode;

							// Any nonzero network error code is treated as failure; the return
							// code alone does not decide success.
							if( m_NetErrCode != 0 )
							{
								ret = false;
								// ERROR makes RankingGUI draw the error view on the following
								// frames until ResetGUI is called.
								m_GetResult = GETRNK_PROGRESS.ERROR;
								WUNC_LOG( "WUNA:: *** NetworkErrorCode:" + m_NetErrCode );
								WUNC_LOG( "WUNA:: *** ReturnCode      :0x" + m_ReturnCode.ToString( "x" ) );
							}
							else
							{
								ret = true;
								m_GetResult = GETRNK_PROGRESS.SUCCESS;
								// The result is converted from the native pointer only on success.
								// On failure the callback gets a freshly constructed, empty
								// result.
								WiiUNexPlugin.Ranking_ExchangeRankingResult( ref result_out, result.pParam1 );
							}

							// Entries reach the list only after a non-null callback check, so this
							// test is a second guard.
							if( m_GetRnkAsyncStructList[ i ].callback != null )
							{
								m_GetRnkAsyncStructList[ i ].callback( ret, result_out, m_NetErrCode, m_ReturnCode );
							}

							// List.Remove takes the first element equal to this struct value. That
							// is entry i unless an earlier entry holds identical fields.
							m_GetRnkAsyncStructList.Remove( m_GetRnkAsyncStructList[ i ] );
							WUNC_LOG( "WUNA:: m_GetRnkAsyncStructList Remove Count:" + m_GetRnkAsyncStructList.Count );

							// The last received result, empty on error, is what RankingGUI draws.
							m_RnkResult = result_out;
						}
					}
					break;

			//Upload Score
			case UNITY_ASYNCNUM_Ranking.ASYNCNUM_RNKUPLOADSCORE:
					// Same pattern as get-rank, but no result struct is produced and nothing is
					// cached.
					WUNC_LOG( "WUNA:: UploadAsync End res.asyncId:" + result.asyncId );
					WUNC_LOG( "WUNA:: m_UploadRnkAsyncStructList.Count:" + m_UploadRnkAsyncStructList.Count );

					for( int i = m_UploadRnkAsyncStructList.Count - 1; i >= 0; i-- )
					{
						if( m_UploadRnkAsyncStructList[ i ].asyncId == result.asyncId )
						{
							// These codes go to the callback unchanged, and the return code is
							// passed through even on success.
							m_NetErrCode		= result.netErrCode;
							m_ReturnCode		= result.returnCode;

							// Success is decided only by a zero network error code.
							if( m_NetErrCode != 0 )
							{
								ret = false;
								WUNC_LOG( "WUNA:: *** NetworkErrorCode:" + m_NetErrCode );
								WUNC_LOG( "WUNA:: *** ReturnCode      :0x" + m_ReturnCode.ToString( "x" ) );
							}
							else
							{
								ret = true;
							}

							if( m_UploadRnkAsyncStructList[ i ].callback != null )
							{
								m_UploadRnkAsyncStructList[ i ].callback( ret, m_NetErrCode, m_ReturnCode );
							}

							m_UploadRnkAsyncStructList.Remove( m_UploadRnkAsyncStructList[ i ] );
							WUNC_LOG( "WUNA:: m_UploadRnkAsyncStructList Remove Count:" + m_UploadRnkAsyncStructList.Count );
						}
					}
					break;

			//Delete Score
			case UNITY_ASYNCNUM_Ranking.ASYNCNUM_RNKDELETESCORE:
					// Delete completions follow the upload pattern exactly and carry no payload.
					WUNC_LOG( "WUNA:: DeleteAsync End res.asyncId:" + result.asyncId );
					WUNC_LOG( "WUNA:: m_DeleteRnkAsyncStructList.Count:" + m_DeleteRnkAsyncStructList.Count );

					for( int i = m_DeleteRnkAsyncStructList.Count - 1; i >= 0; i-- )
					{
						if( m_DeleteRnkAsyncStructList[ i ].asyncId == result.asyncId )
						{
							m_NetErrCode		= result.netErrCode;
							m_ReturnCode		= result.returnCode;

							if( m_NetErrCode != 0 )
							{
								ret = false;
								WUNC_LOG( "WUNA:: *** NetworkErrorCode:" + m_NetErrCode );
								WUNC_LOG( "WUNA:: *** ReturnCode      :0x" + m_ReturnCode.ToString( "x" ) );
							}
							else
							{
								ret = true;
							}

							if( m_DeleteRnkAsyncStructList[ i ].callback != null )
							{
								m_DeleteRnkAsyncStructList[ i ].callback( ret, m_NetErrCode, m_ReturnCode );
							}

							m_DeleteRnkAsyncStructList.Remove( m_DeleteRnkAsyncStructList[ i ] );
							WUNC_LOG( "WUNA:: m_DeleteRnkAsyncStructList Remove Count:" + m_DeleteRnkAsyncStructList.Count );
						}
					}
					break;
			//Upload Common Data
			case UNITY_ASYNCNUM_Ranking.ASYNCNUM_RNKUPLOADCOMMONDATA:
					// Upload-common completions also only report the outcome and the codes.
					WUNC_LOG( "WUNA:: UploadCommonAsync End res.asyncId:" + result.asyncId );
					WUNC_LOG( "WUNA:: m_UploadCommonAsyncStructList.Count:" + m_UploadCommonAsyncStructList.Count );

					for( int i = m_UploadCommonAsyncStructList.Count - 1; i >= 0; i-- )
					{
						if( m_UploadCommonAsyncStructList[ i ].asyncId == result.asyncId )
						{
							m_NetErrCode		= result.netErrCode;
							m_ReturnCode		= result.returnCode;

							if( m_NetErrCode != 0 )
							{
								ret = false;
								WUNC_LOG( "WUNA:: *** NetworkErrorCode:" + m_NetErrCode );
								WUNC_LOG( "WUNA:: *** ReturnCode      :0x" + m_ReturnCode.ToString( "x" ) );
							}
							else
							{
								ret = true;
							}

							if( m_UploadCommonAsyncStructList[ i ].callback != null )
							{
								m_UploadCommonAsyncStructList[ i ].callback( ret, m_NetErrCode, m_ReturnCode );
							}

							m_UploadCommonAsyncStructList.Remove( m_UploadCommonAsyncStructList[ i ] );
							WUNC_LOG( "WUNA:: m_UploadCommonAsyncStructList Remove Count:" + m_UploadCommonAsyncStructList.Count );
						}
					}
					break;

			//Get Common Data
			case UNITY_ASYNCNUM_Ranking.ASYNCNUM_RNKGETCOMMONDATA:
					// Besides calling back, this case updates m_CommonLabel and m_CommonData,
					// which the title box and ResetCommonParam use.
					WUNC_LOG( "WUNA:: GetCommonAsync End res.asyncId:" + result.asyncId );
					WUNC_LOG( "WUNA:: m_GetCommonAsyncStructList.Count:" + m_GetCommonAsyncStructList.Count );

					for( int i = m_GetCommonAsyncStructList.Count - 1; i >= 0; i-- )
					{
						if( m_GetCommonAsyncStructList[i].asyncId == result.asyncId )
						{
							// Stays default-constructed when the network code is nonzero, so its
							// data field is then left unset.
							WiiUNexPlugin.WUNP_RANKINGCOMMON result_out = new WiiUNexPlugin.WUNP_RANKINGCOMMON();

							m_NetErrCode		= result.netErrCode;
							m_ReturnCode		= result.returnCode;
							if( m_NetErrCode != 0 )
							{
								ret = false;
								WUNC_LOG( "WUNA:: *** NetworkErrorCode:" + m_NetErrCode );
								WUNC_LOG( "WUNA:: *** ReturnCode      :0x" + m_ReturnCode.ToString( "x" ) );
							}
							else
							{
								ret = true;
								WiiUNexPlugin.Ranking_ExchangeCommonData( ref result_out, result.pParam1 );

								// Common data is decoded as UTF-16 (Encoding.Unicode), matching
								// how GetCommonParam encodes it.
								if( result_out.data != null )
								{
									// Updated only when the converted data is non-null. A
									// successful result without data keeps the previous label.
									m_CommonLabel = System.Text.Encoding.Unicode.GetString( result_out.data );
									WUNC_LOG( "WUNA:: *** Common Text:" + m_CommonLabel );
								}
							}

							if( m_GetCommonAsyncStructList[ i ].callback != null )
							{
								m_GetCommonAsyncStructList[ i ].callback( ret, result_out, m_NetErrCode, m_ReturnCode );
							}

							m_GetCommonAsyncStructList.Remove( m_GetCommonAsyncStructList[ i ] );
							WUNC_LOG( "WUNA:: m_GetCommonAsyncStructList Remove Count:" + m_GetCommonAsyncStructList.Count );

							// Keeps the last received common data, including an empty one after a
							// failure.
							m_CommonData = result_out;
						}
					}
					break;

			//Delete Common Data
			case UNITY_ASYNCNUM_Ranking.ASYNCNUM_RNKDELETECOMMONDATA:
					// Delete-common completions only report the outcome and the codes.
					WUNC_LOG( "WUNA:: DeleteCommonAsync End res.asyncId:" + result.asyncId );
					WUNC_LOG( "WUNA:: m_DeleteCommonAsyncStructList.Count:" + m_DeleteCommonAsyncStructList.Count );

					for( int i = m_DeleteCommonAsyncStructList.Count - 1; i >= 0; i-- )
					{
						if( m_DeleteCommonAsyncStructList[ i ].asyncId == result.asyncId )
						{
							m_NetErrCode		= result.netErrCode;
							m_ReturnCode		= result.returnCode;

							if( m_NetErrCode != 0 )
							{
								ret = false;
								WUNC_LOG( "WUNA:: *** NetworkErrorCode:" + m_NetErrCode );
								WUNC_LOG( "WUNA:: *** ReturnCode      :0x" + m_ReturnCode.ToString( "x" ) );
							}
							else
							{
								ret = true;
							}

							if( m_DeleteCommonAsyncStructList[ i ].callback != null )
							{
								m_DeleteCommonAsyncStructList[ i ].callback( ret, m_NetErrCode, m_ReturnCode );
							}

							m_DeleteCommonAsyncStructList.Remove( m_DeleteCommonAsyncStructList[ i ] );
							WUNC_LOG( "WUNA:: m_DeleteCommonAsyncStructList Remove Count:" + m_DeleteCommonAsyncStructList.Count );
						}
					}
					break;
			//GET Ranking Stats
			case UNITY_ASYNCNUM_Ranking.ASYNCNUM_RNKGETSTATS:
					// Stats completions are matched the same way. The payload is read from native
					// memory instead of through an exchange helper.
					WUNC_LOG( "WUNA:: GetStatsAsync End res.asyncId:" + result.asyncId );
					WUNC_LOG( "WUNA:: m_GetStatsAsyncStructList.Count:" + m_GetStatsAsyncStructList.Count );

					for(int i = ( m_GetStatsAsyncStructList.Count - 1 ); i >= 0; i-- )
					{
						if( m_GetStatsAsyncStructList[ i ].asyncId == result.asyncId )
						{
							m_NetErrCode		= result.netErrCode;
							m_ReturnCode		= result.returnCode;
							// Created before the branch so a failed request still hands the
							// callback a default stats struct.
							WiiUNexPlugin.WUNP_RANKINGSTATS result_out = new WiiUNexPlugin.WUNP_RANKINGSTATS();
							if( m_NetErrCode != 0 )
							{
								ret = false;
								WUNC_LOG( "WUNA:: *** NetworkErrorCode:" + m_NetErrCode );
								WUNC_LOG( "WUNA:: *** ReturnCode      :0x" + m_ReturnCode.ToString( "x" ) );
							}
							else
							{
								ret = true;
								// The stats struct is copied out of native memory only when the
								// request succeeded.
								result_out = (WiiUNexPlugin.WUNP_RANKINGSTATS)Marshal.PtrToStructure( result.pParam1, typeof(WiiUNexPlugin.WUNP_RANKINGSTATS) );
							}

							if( m_GetStatsAsyncStructList[ i ].callback != null )
							{
								m_GetStatsAsyncStructList[ i ].callback( ret, result_out, m_NetErrCode, m_ReturnCode );
							}

							// This struct holds only the id, param and callback, so removal by
							// value matches entry i unless an identical one sits earlier.
							m_GetStatsAsyncStructList.Remove( m_GetStatsAsyncStructList[ i ] );
							WUNC_LOG( "WUNA:: m_GetStatsAsyncStructList Remove Count:" + m_GetStatsAsyncStructList.Count );
						}
					}
					break;
			}
		}
	}

	// LateUpdate is called once per frame
	public override void LateUpdate()
	{
		// call WUNC_Core
		base.LateUpdate();
	}

	// Get Ranking -------------------------------------------------------

	public void GetRank( GETRANK_ARG getrnkarg )
	{
		// Blocking fetch. Each step stops at the first failure and reports through the callback,
		// so the callback fires exactly once for any call with a non-null callback.
		bool ret       					= false;
		uint neterrcode					= 0;
		int returncode					= 0;

		// With no callback there is nowhere to report to, so the call does nothing beyond the log.
		if( getrnkarg.callback == null )
		{
			WUNC_LOG( "WUNA::GetRank: Error! no callback" );
			return;
		}

		// Handed to the callback unchanged on every early failure, so callers get an empty result
		// rather than stale data.
		WiiUNexPlugin.WUNP_RANKINGRESULT result_out = new WiiUNexPlugin.WUNP_RANKINGRESULT();

		// Initialize
		if( !WiiUNexPlugin.IsInitializedNex() )
		{
			// Runs only when the plugin reports it is not yet initialized. After a failure the
			// codes are read through GetNetErrCode and GetReturnCode.
			ret = NexInit();
			if( !ret )
			{
				neterrcode	= GetNetErrCode();
				returncode	= GetReturnCode();
				getrnkarg.callback( ret, result_out, neterrcode, returncode );
				return;
			}
		}

		// Login
		if( !WiiUNexPlugin.IsNGSLogined() )
		{
			// The blocking login is attempted only when not already logged in, so repeated calls
			// do not log in again.
			ret = Login();
			if( !ret )
			{
				neterrcode	= GetNetErrCode();
				returncode	= GetReturnCode();
				getrnkarg.callback( ret, result_out, neterrcode, returncode );
				return;
			}
		}

		// Get PID
		if( getrnkarg.principalIdUseCurrentLogin )
		{
			// Unlike the UID, the PID is read directly with no network step, so it cannot fail
			// here.
			getrnkarg.principalId		= GetPid();
		}

		// Get UID
		if( getrnkarg.uniqueIdUseCurrentLogin )
		{
			// Two steps: GetUniqueID performs the lookup and reports success, then GetUid reads
			// the value the lookup produced. Skipping the first would read whatever value was held
			// before.
			ret = GetUniqueID();
			if( !ret )
			{
				neterrcode	= GetNetErrCode();
				returncode	= GetReturnCode();
				getrnkarg.callback( ret, result_out, neterrcode, returncode );
				return;
			}

			// This overwrites any uniqueId the caller set whenever the flag is true.
			getrnkarg.uniqueId			= GetUid();
		}
		// The call passes PID and UID explicitly, so the UseCurrentLogin flags must already be
		// resolved by this point.
		ret = WiiUNexPlugin.Ranking_GetRanking( ref getrnkarg.param, ref result_out, ref neterrcode, ref returncode, getrnkarg.uniqueId, getrnkarg.principalId );

		// The access counter is bumped on success, or on failure with a network error code. A
		// local failure with code 0 is not counted as a server access.
		if( !ret )
		{
			// Only failures with a nonzero network code are counted. A local failure with code 0
			// leaves the counter untouched.
			if( neterrcode != 0 )
			{
				GuidelineSafeRanking( GUIDELINE_RANKINGTYPE.API_COMMON );
			}
		}
		else
		{
			GuidelineSafeRanking( GUIDELINE_RANKINGTYPE.API_COMMON );
		}

		// Reached after the request whatever its outcome, so success and server failure both
		// report here.
		getrnkarg.callback( ret, result_out, neterrcode, returncode );
	}

	/// <summary>
	/// Async fetch, run as a chain. If not logged in, the arg waits under the login async id and
	/// MyLoginCallBack calls this method again. If a UID is needed, it waits under the UID async id
	/// and MyGetUidCallBack calls again. Only the final step queues it under the request's own
	/// async id for Update.
	/// </summary>
	public void GetRankAsync( GETRANK_ARG getrnkarg )
	{
		// Each pass resolves at most one missing prerequisite, either init, login or UID. It then
		// either parks the arg and returns or reaches the plugin request.
		bool ret       					= false;
		uint neterrcode					= 0;
		int returncode					= 0;

		if( getrnkarg.callback == null )
		{
			WUNC_LOG( "WUNA::GetRankAsync: Error! no callback" );
			return;
		}

		WiiUNexPlugin.WUNP_RANKINGRESULT result_out = new WiiUNexPlugin.WUNP_RANKINGRESULT();

		// Initialize
		if( !WiiUNexPlugin.IsInitializedNex() )
		{
			// Initialization stays blocking even in the async form. Only login and UID lookup are
			// deferred.
			ret = NexInit();
			if( !ret )
			{
				neterrcode	= GetNetErrCode();
				returncode	= GetReturnCode();
				getrnkarg.callback( ret, result_out, neterrcode, returncode );
				return;
			}
		}

		// Login
		if( !WiiUNexPlugin.IsNGSLogined() )
		{
			// async_num is the key MyLoginCallBack switches on to find the list that holds the
			// parked arg.
			LOGIN_ARG	loginArg	= new LOGIN_ARG();
			loginArg.async_num		= UNITY_ASYNCNUM_Ranking.ASYNCNUM_RNKGETRANK;
			loginArg.callback		= MyLoginCallBack;
			// When LoginAsync returns true, the arg is queued under the id it wrote into
			// loginArg.async_id.
			if( LoginAsync( ref loginArg ) )
			{
				// The login async id becomes the matching key until MyLoginCallBack reissues the
				// request.
				getrnkarg.asyncId	= loginArg.async_id;
				m_GetRnkAsyncStructList.Add( getrnkarg );
				WUNC_LOG( "WUNA:: m_GetRnkAsyncStructList Add Count:" + m_GetRnkAsyncStructList.Count );
			}
			else
			{
				// After LoginAsync fails, the codes come from the member fields rather than
				// GetNetErrCode and GetReturnCode, unlike the init failure path.
				neterrcode	= m_NetErrCode;
				returncode	= m_ReturnCode;
				getrnkarg.callback( ret, result_out, neterrcode, returncode );
			}
			// Returns here on every login path. The actual request is sent only on re-entry after
			// login completes.
			return;
		}

		// Get PID
		if( getrnkarg.principalIdUseCurrentLogin )
		{
			// Resolved on every pass. After the UID re-entry the PID flag is still set, so GetPid
			// is read again at that point.
			getrnkarg.principalId		= GetPid();
		}

		// Get UID
		if( getrnkarg.uniqueIdUseCurrentLogin )
		{
			// Tagged with the get-rank number, so MyGetUidCallBack searches
			// m_GetRnkAsyncStructList for the parked entry.
			GETUID_ARG	getuidArg		= new GETUID_ARG();
			getuidArg.async_num			= UNITY_ASYNCNUM_Ranking.ASYNCNUM_RNKGETRANK;
			getuidArg.callback			= MyGetUidCallBack;
			if( GetUniqueIDAsync( ref getuidArg ) )
			{
				// Until MyGetUidCallBack runs, the entry is keyed by the UID request's async id.
				getrnkarg.asyncId		= getuidArg.async_id;
				m_GetRnkAsyncStructList.Add( getrnkarg );
				WUNC_LOG( "WUNA:: m_GetRnkAsyncStructList Add Count:" + m_GetRnkAsyncStructList.Count );
			}
			else
			{
				neterrcode	= m_NetErrCode;
				returncode	= m_ReturnCode;
				getrnkarg.callback( ret, result_out, neterrcode, returncode );
			}
			// Re-entry from MyGetUidCallBack clears uniqueIdUseCurrentLogin, so the second pass
			// goes past this block to the real request.
			return;
		}

		// asyncId is filled by the plugin. The struct is added to the list only after this call,
		// so it carries the id that Update will match.
		ret = WiiUNexPlugin.Ranking_GetRankingAsync( ref getrnkarg.param, getrnkarg.uniqueId, getrnkarg.principalId, ref getrnkarg.asyncId );

		// The access is counted when the request is issued, not when it completes. A request that
		// later fails is still counted once here.
		if( ret )
		{
			GuidelineSafeRanking( GUIDELINE_RANKINGTYPE.API_COMMON );
			m_GetRnkAsyncStructList.Add( getrnkarg );
			WUNC_LOG( "WUNA:: m_GetRnkAsyncStructList Add Count:" + m_GetRnkAsyncStructList.Count );
		}
		else
		{
			// A local failure with network code 0 is reported through the callback but is not
			// counted as a server access.
			neterrcode	= GetNetErrCode();
			returncode	= GetReturnCode();
			if( neterrcode != 0 )
			{
				GuidelineSafeRanking( GUIDELINE_RANKINGTYPE.API_COMMON );
			}

			getrnkarg.callback( ret, result_out, neterrcode, returncode );
		}
	}
	//-------------------------------------------------------------------

	// Upload Score ------------------------------------------------------
	public void Upload( UPLOADRANK_ARG uploadarg )
	{
		// Blocking upload, with the same init, login and UID steps as GetRank. There is no PID
		// step, since the arg has no principal id.
		bool  ret						= false;
		uint neterrcode					= 0;
		int returncode					= 0;

		if( uploadarg.callback == null )
		{
			WUNC_LOG( "WUNA::Upload: Error! no callback" );
			return;
		}

		// Initialize
		if( !WiiUNexPlugin.IsInitializedNex() )
		{
			ret = NexInit();
			if( !ret )
			{
				neterrcode	= GetNetErrCode();
				returncode	= GetReturnCode();
				uploadarg.callback( ret, neterrcode, returncode );
				return;
			}
		}

		// Login
		if( !WiiUNexPlugin.IsNGSLogined() )
		{
			ret = Login();
			if( !ret )
			{
				neterrcode	= GetNetErrCode();
				returncode	= GetReturnCode();
				uploadarg.callback( ret, neterrcode, returncode );
				return;
			}
		}

		// Get UID
		if( uploadarg.uniqueIdUseCurrentLogin )
		{
			ret = GetUniqueID();
			if( !ret )
			{
				neterrcode	= GetNetErrCode();
				returncode	= GetReturnCode();
				uploadarg.callback( ret, neterrcode, returncode );
				return;
			}

			uploadarg.uniqueId			= GetUid();
		}
		// param is passed by ref straight from the arg. Its score and other fields are whatever
		// the caller put there, for example via GetScoreParam.
		ret = WiiUNexPlugin.Ranking_UploadScore( ref uploadarg.param, ref neterrcode, ref returncode, uploadarg.uniqueId );
		if( ret )
		{
			GuidelineSafeRanking( GUIDELINE_RANKINGTYPE.API_COMMON );
		}
		else if( neterrcode != 0 )
		{
			GuidelineSafeRanking( GUIDELINE_RANKINGTYPE.API_COMMON );
		}

		// Fires exactly once per call that got past the null check, with ret, the network code and
		// the return code.
		uploadarg.callback( ret, neterrcode, returncode );
	}


	/// <summary>
	/// Async upload, with the same login and UID re-entry chain as GetRankAsync.
	/// </summary>
	public void UploadAsync( UPLOADRANK_ARG uploadarg )
	{
		// On the first pass only the login step or the UID step can run. Re-entry from the
		// callbacks carries the arg forward until the plugin request is queued.
		bool  ret						= false;
		uint neterrcode					= 0;
		int returncode					= 0;

		if( uploadarg.callback == null )
		{
			WUNC_LOG( "WUNA::UploadAsync: Error! no callback" );
			return;
		}

		// Initialize
		if( !WiiUNexPlugin.IsInitializedNex() )
		{
			ret = NexInit();
			if( !ret )
			{
				neterrcode	= GetNetErrCode();
				returncode	= GetReturnCode();
				uploadarg.callback( ret, neterrcode, returncode );
				return;
			}
		}

		// Login
		if( !WiiUNexPlugin.IsNGSLogined() )
		{
			LOGIN_ARG		loginArg	= new LOGIN_ARG();
			// The upload number routes the login completion to the upload case in MyLoginCallBack.
			loginArg.async_num			= UNITY_ASYNCNUM_Ranking.ASYNCNUM_RNKUPLOADSCORE;
			loginArg.callback			= MyLoginCallBack;
			if( LoginAsync( ref loginArg ) )
			{
				uploadarg.asyncId		= loginArg.async_id;
				m_UploadRnkAsyncStructList.Add( uploadarg );
				WUNC_LOG( "WUNA:: m_UploadRnkAsyncStructList Add Count:" + m_UploadRnkAsyncStructList.Count );
			}
			else
			{
				neterrcode	= m_NetErrCode;
				returncode	= m_ReturnCode;
				uploadarg.callback( ret, neterrcode, returncode );
			}
			return;
		}

		// Get UID
		if( uploadarg.uniqueIdUseCurrentLogin )
		{
			GETUID_ARG		getuidArg	= new GETUID_ARG();
			getuidArg.async_num			= UNITY_ASYNCNUM_Ranking.ASYNCNUM_RNKUPLOADSCORE;
			getuidArg.callback			= MyGetUidCallBack;
			if( GetUniqueIDAsync( ref getuidArg ) )
			{
				uploadarg.asyncId		= getuidArg.async_id;
				m_UploadRnkAsyncStructList.Add( uploadarg );
				WUNC_LOG( "WUNA:: m_UploadRnkAsyncStructList Add Count:" + m_UploadRnkAsyncStructList.Count );
			}
			else
			{
				neterrcode	= m_NetErrCode;
				returncode	= m_ReturnCode;
				uploadarg.callback( ret, neterrcode, returncode );
			}
			return;
		}

		// The plugin writes the new request id into uploadarg.asyncId, and that value is what
		// Update matches later.
		ret = WiiUNexPlugin.Ranking_UploadScoreAsync( ref uploadarg.param, uploadarg.uniqueId, ref uploadarg.asyncId );
		if( ret )
		{
			// Queued before counting. The order does not matter, as neither step reads the other's
			// state.
			m_UploadRnkAsyncStructList.Add( uploadarg );
			GuidelineSafeRanking( GUIDELINE_RANKINGTYPE.API_COMMON );
			WUNC_LOG( "WUNA:: m_UploadRnkAsyncStructList Add Count:" + m_UploadRnkAsyncStructList.Count );
		}
		else
		{
			neterrcode	= GetNetErrCode();
			returncode	= GetReturnCode();
			if( neterrcode != 0 )
			{
				GuidelineSafeRanking( GUIDELINE_RANKINGTYPE.API_COMMON );
			}

			uploadarg.callback( ret, neterrcode, returncode );
		}
	}

	//-------------------------------------------------------------------

	// Delete Score ------------------------------------------------------
	public void Delete( DELETERANK_ARG deletearg )
	{
		// Blocking delete of the identified player's score. The steps are init, login, UID, then
		// the request.
		bool  ret						= false;
		uint neterrcode					= 0;
		int returncode					= 0;

		if( deletearg.callback == null )
		{
			WUNC_LOG( "WUNA::Delete: Error! no callback" );
			return;
		}

		// Initialize
		if( !WiiUNexPlugin.IsInitializedNex() )
		{
			ret = NexInit();
			if( !ret )
			{
				neterrcode	= GetNetErrCode();
				returncode	= GetReturnCode();
				deletearg.callback( ret, neterrcode, returncode );
				return;
			}
		}

		// Login
		if( !WiiUNexPlugin.IsNGSLogined() )
		{
			ret = Login();
			if( !ret )
			{
				neterrcode	= GetNetErrCode();
				returncode	= GetReturnCode();
				deletearg.callback( ret, neterrcode, returncode );
				return;
			}
		}

		// Get UID
		if( deletearg.uniqueIdUseCurrentLogin )
		{
			ret = GetUniqueID();
			if( !ret )
			{
				neterrcode	= GetNetErrCode();
				returncode	= GetReturnCode();
				deletearg.callback( ret, neterrcode, returncode );
				return;
			}

			deletearg.uniqueId			= GetUid();
		}

		// Only the unique id identifies the target, and after the UID step it is the logged-in one
		// when the flag is set.
		ret = WiiUNexPlugin.Ranking_DeleteScore( ref neterrcode, ref returncode, deletearg.uniqueId );

		if( ret )
		{
			GuidelineSafeRanking( GUIDELINE_RANKINGTYPE.API_COMMON );
		}
		else if( neterrcode != 0 )
		{
			GuidelineSafeRanking( GUIDELINE_RANKINGTYPE.API_COMMON );
		}

		deletearg.callback( ret, neterrcode, returncode );
	}

	/// <summary>
	/// Async delete, with the same re-entry chain as GetRankAsync.
	/// </summary>
	public void DeleteAsync( DELETERANK_ARG deletearg )
	{
		// Async delete: it parks under the login id or the UID request id first, then under the
		// plugin's own request id.
		bool  ret						= false;
		uint neterrcode					= 0;
		int returncode					= 0;

		if( deletearg.callback == null )
		{
			WUNC_LOG( "WUNA::DeleteAsync: Error! no callback" );
			return;
		}

		// Initialize
		if( !WiiUNexPlugin.IsInitializedNex() )
		{
			ret = NexInit();
			if( !ret )
			{
				neterrcode	= GetNetErrCode();
				returncode	= GetReturnCode();
				deletearg.callback( ret, neterrcode, returncode );
				return;
			}
		}

		// Login
		if( !WiiUNexPlugin.IsNGSLogined() )
		{
			LOGIN_ARG	loginArg	= new LOGIN_ARG();
			loginArg.async_num		= UNITY_ASYNCNUM_Ranking.ASYNCNUM_RNKDELETESCORE;
			loginArg.callback		= MyLoginCallBack;
			if( LoginAsync( ref loginArg ) )
			{
				deletearg.asyncId	= loginArg.async_id;
				m_DeleteRnkAsyncStructList.Add( deletearg );
				WUNC_LOG( "WUNA:: m_DeleteRnkAsyncStructList Add Count:" + m_DeleteRnkAsyncStructList.Count );
			}
			else
			{
				neterrcode	= m_NetErrCode;
				returncode	= m_ReturnCode;
				deletearg.callback( ret, neterrcode, returncode );
			}
			return;
		}

		// Get UID
		if( deletearg.uniqueIdUseCurrentLogin )
		{
			GETUID_ARG	getuidArg	= new GETUID_ARG();
			getuidArg.async_num		= UNITY_ASYNCNUM_Ranking.ASYNCNUM_RNKDELETESCORE;
			getuidArg.callback		= MyGetUidCallBack;
			if( GetUniqueIDAsync( ref getuidArg ) )
			{
				deletearg.asyncId		= getuidArg.async_id;
				m_DeleteRnkAsyncStructList.Add( deletearg );
				WUNC_LOG( "WUNA:: m_DeleteRnkAsyncStructList Add Count:" + m_DeleteRnkAsyncStructList.Count );
			}
			else
			{
				neterrcode	= m_NetErrCode;
				returncode	= m_ReturnCode;
				deletearg.callback( ret, neterrcode, returncode );
			}
			return;
		}

		// The plugin fills deletearg.asyncId, and the struct is queued below only when the call
		// reports success.
		ret = WiiUNexPlugin.Ranking_DeleteScoreAsync( deletearg.uniqueId, ref deletearg.asyncId );

		if( ret )
		{
			m_DeleteRnkAsyncStructList.Add( deletearg );
			GuidelineSafeRanking( GUIDELINE_RANKINGTYPE.API_COMMON );
			WUNC_LOG( "WUNA:: m_DeleteRnkAsyncStructList Add Count:" + m_DeleteRnkAsyncStructList.Count );
		}
		else
		{
			neterrcode	= GetNetErrCode();
			returncode	= GetReturnCode();
			if( neterrcode != 0 )
			{
				GuidelineSafeRanking( GUIDELINE_RANKINGTYPE.API_COMMON );
			}

			deletearg.callback( ret, neterrcode, returncode );
		}
	}

	//-------------------------------------------------------------------

	// Upload Common Data---------------------------------------------------
	public void UploadCommon( UPLOADCOMMON_ARG commonarg )
	{
		// Blocking shared-data upload with the same init, login and UID steps.
		bool ret       					= false;
		uint neterrcode					= 0;
		int returncode					= 0;

		if( commonarg.callback == null )
		{
			WUNC_LOG( "WUNA::UploadCommon: Error! no callback" );
			return;
		}

		// Initialize
		if( !WiiUNexPlugin.IsInitializedNex() )
		{
			ret = NexInit();
			if( !ret )
			{
				neterrcode	= GetNetErrCode();
				returncode	= GetReturnCode();
				commonarg.callback( ret, neterrcode, returncode );
				return;
			}
		}

		// Login
		if( !WiiUNexPlugin.IsNGSLogined() )
		{
			ret = Login();
			if( !ret )
			{
				neterrcode	= GetNetErrCode();
				returncode	= GetReturnCode();
				commonarg.callback( ret, neterrcode, returncode );
				return;
			}
		}

		// Get UID
		if( commonarg.uniqueIdUseCurrentLogin )
		{
			ret = GetUniqueID();
			if( !ret )
			{
				neterrcode	= GetNetErrCode();
				returncode	= GetReturnCode();
				commonarg.callback( ret, neterrcode, returncode );
				return;
			}

			commonarg.uniqueId			= GetUid();
		}
		// param.data and param.size go to the plugin as given. GetCommonParam is one way to fill
		// them from m_CommonText.
		ret = WiiUNexPlugin.Ranking_UploadCommonData( ref commonarg.param, ref neterrcode, ref returncode, commonarg.uniqueId );

		if( ret )
		{
			GuidelineSafeRanking( GUIDELINE_RANKINGTYPE.API_COMMON );
		}
		else if( neterrcode != 0 )
		{
			GuidelineSafeRanking( GUIDELINE_RANKINGTYPE.API_COMMON );
		}

		commonarg.callback( ret, neterrcode, returncode );
	}


	/// <summary>
	/// Async shared-data upload, with the same re-entry chain as GetRankAsync.
	/// </summary>
	public void UploadCommonAsync( UPLOADCOMMON_ARG commonarg )
	{
		// Async shared-data upload, queued in m_UploadCommonAsyncStructList at each stage of the
		// chain.
		bool ret       					= false;
		uint neterrcode					= 0;
		int returncode					= 0;

		if( commonarg.callback == null )
		{
			WUNC_LOG( "WUNA::UploadCommonAsync: Error! no callback" );
			return;
		}

		// Initialize
		if( !WiiUNexPlugin.IsInitializedNex() )
		{
			ret = NexInit();
			if( !ret )
			{
				neterrcode	= GetNetErrCode();
				returncode	= GetReturnCode();
				commonarg.callback( ret, neterrcode, returncode );
				return;
			}
		}

		// Login
		if( !WiiUNexPlugin.IsNGSLogined() )
		{
			LOGIN_ARG		loginArg	= new LOGIN_ARG();
			loginArg.async_num			= UNITY_ASYNCNUM_Ranking.ASYNCNUM_RNKUPLOADCOMMONDATA;
			loginArg.callback			= MyLoginCallBack;
			if( LoginAsync( ref loginArg ) )
			{
				commonarg.asyncId		= loginArg.async_id;
				m_UploadCommonAsyncStructList.Add( commonarg );
				WUNC_LOG( "WUNA:: m_UploadCommonAsyncStructList Add Count:" + m_UploadCommonAsyncStructList.Count );
			}
			else
			{
				neterrcode	= m_NetErrCode;
				returncode	= m_ReturnCode;
				commonarg.callback( ret, neterrcode, returncode );
			}
			return;
		}

		// Get UID
		if( commonarg.uniqueIdUseCurrentLogin )
		{
			GETUID_ARG		getuidArg	= new GETUID_ARG();
			getuidArg.async_num			= UNITY_ASYNCNUM_Ranking.ASYNCNUM_RNKUPLOADCOMMONDATA;
			getuidArg.callback			= MyGetUidCallBack;
			if( GetUniqueIDAsync( ref getuidArg ) )
			{
				commonarg.asyncId			= getuidArg.async_id;
				m_UploadCommonAsyncStructList.Add( commonarg );
				WUNC_LOG( "WUNA:: m_UploadCommonAsyncStructList Add Count:" + m_UploadCommonAsyncStructList.Count );
			}
			else
			{
				neterrcode	= m_NetErrCode;
				returncode	= m_ReturnCode;
				commonarg.callback( ret, neterrcode, returncode );
			}
			return;
		}

		// asyncId is filled by the plugin and becomes the key Update matches for this upload.
		ret = WiiUNexPlugin.Ranking_UploadCommonDataAsync( ref commonarg.param, commonarg.uniqueId, ref commonarg.asyncId );

		if( ret )
		{
			m_UploadCommonAsyncStructList.Add( commonarg );
			GuidelineSafeRanking( GUIDELINE_RANKINGTYPE.API_COMMON );
			WUNC_LOG( "WUNA:: m_UploadCommonAsyncStructList Add Count:" + m_UploadCommonAsyncStructList.Count );
		}
		else
		{
			neterrcode	= GetNetErrCode();
			returncode	= GetReturnCode();
			if( neterrcode != 0 )
			{
				GuidelineSafeRanking( GUIDELINE_RANKINGTYPE.API_COMMON );
			}

			commonarg.callback( ret, neterrcode, returncode );
		}
	}


	//-------------------------------------------------------------------

	// Get Common Data---------------------------------------------------
	public void GetCommon( GETCOMMON_ARG getCommonarg )
	{
		// Blocking shared-data fetch. On success it also refreshes m_CommonLabel, as the async
		// path does in Update, but it leaves m_CommonData unchanged.
		bool ret       					= false;
		uint neterrcode					= 0;
		int returncode					= 0;

		if( getCommonarg.callback == null )
		{
			WUNC_LOG( "WUNA::GetCommon: Error! no callback" );
			return;
		}

		// Stays empty on any early failure, and that is what the callback receives.
		WiiUNexPlugin.WUNP_RANKINGCOMMON result_out = new WiiUNexPlugin.WUNP_RANKINGCOMMON();

		// Initialize
		if( !WiiUNexPlugin.IsInitializedNex() )
		{
			ret = NexInit();
			if( !ret )
			{
				neterrcode	= GetNetErrCode();
				returncode	= GetReturnCode();
				getCommonarg.callback( ret, result_out, neterrcode, returncode );
				return;
			}
		}

		// Login
		if( !WiiUNexPlugin.IsNGSLogined() )
		{
			ret = Login();
			if( !ret )
			{
				neterrcode	= GetNetErrCode();
				returncode	= GetReturnCode();
				getCommonarg.callback( ret, result_out, neterrcode, returncode );
				return;
			}
		}

		// Get UID
		if( getCommonarg.uniqueIdUseCurrentLogin )
		{
			ret = GetUniqueID();
			if( !ret )
			{
				neterrcode	= GetNetErrCode();
				returncode	= GetReturnCode();
				getCommonarg.callback( ret, result_out, neterrcode, returncode );
				return;
			}

			getCommonarg.uniqueId			= GetUid();
		}

		// On success the plugin fills result_out directly, with no pointer conversion as in the
		// async path.
		ret = WiiUNexPlugin.Ranking_GetCommonData( ref result_out, ref neterrcode, ref returncode, getCommonarg.uniqueId );

		if( ret )
		{
			GuidelineSafeRanking( GUIDELINE_RANKINGTYPE.API_COMMON );
			//Show Label
			if( result_out.data != null )
			{
				// Decoded with Encoding.Unicode, so a buffer of 6 bytes yields 3 characters. A
				// null buffer leaves the previous label.
				m_CommonLabel = System.Text.Encoding.Unicode.GetString( result_out.data );
			}
		}
		else if( neterrcode != 0 )
		{
			GuidelineSafeRanking( GUIDELINE_RANKINGTYPE.API_COMMON );
		}

		getCommonarg.callback( ret, result_out, neterrcode, returncode );
	}

	/// <summary>
	/// Async fetch of shared data. Update decodes the label when the result arrives.
	/// </summary>
	public void GetCommonAsync( GETCOMMON_ARG getCommonarg )
	{
		// Async shared-data fetch. Success and failure are reported from Update, or from the
		// callbacks when login or UID lookup fails.
		bool ret       					= false;
		uint neterrcode					= 0;
		int returncode					= 0;

		if( getCommonarg.callback == null )
		{
			WUNC_LOG( "WUNA::GetCommonAsync: Error! no callback" );
			return;
		}

		WiiUNexPlugin.WUNP_RANKINGCOMMON result_out = new WiiUNexPlugin.WUNP_RANKINGCOMMON();

		// Initialize
		if( !WiiUNexPlugin.IsInitializedNex() )
		{
			ret = NexInit();
			if( !ret )
			{
				neterrcode	= GetNetErrCode();
				returncode	= GetReturnCode();
				getCommonarg.callback( ret, result_out, neterrcode, returncode );
				return;
			}
		}

		// Login
		if( !WiiUNexPlugin.IsNGSLogined() )
		{
			LOGIN_ARG		loginArg	= new LOGIN_ARG();
			loginArg.async_num			= UNITY_ASYNCNUM_Ranking.ASYNCNUM_RNKGETCOMMONDATA;
			loginArg.callback			= MyLoginCallBack;
			if( LoginAsync( ref loginArg ) )
			{
				getCommonarg.asyncId	= loginArg.async_id;
				m_GetCommonAsyncStructList.Add( getCommonarg );
				WUNC_LOG( "WUNA:: m_GetCommonAsyncStructList Add Count:" + m_GetCommonAsyncStructList.Count );
			}
			else
			{
				neterrcode	= m_NetErrCode;
				returncode	= m_ReturnCode;
				getCommonarg.callback( ret, result_out, neterrcode, returncode );
			}
			return;
		}

		// Get UID
		if( getCommonarg.uniqueIdUseCurrentLogin )
		{
			GETUID_ARG		getuidArg	= new GETUID_ARG();
			getuidArg.async_num			= UNITY_ASYNCNUM_Ranking.ASYNCNUM_RNKGETCOMMONDATA;
			getuidArg.callback			= MyGetUidCallBack;
			if( GetUniqueIDAsync( ref getuidArg ) )
			{
				getCommonarg.asyncId	= getuidArg.async_id;
				m_GetCommonAsyncStructList.Add( getCommonarg );
				WUNC_LOG( "WUNA:: m_GetCommonAsyncStructList Add Count:" + m_GetCommonAsyncStructList.Count );
			}
			else
			{
				neterrcode	= m_NetErrCode;
				returncode	= m_ReturnCode;
				getCommonarg.callback( ret, result_out, neterrcode, returncode );
			}
			return;
		}

		// Only the unique id and the async id slot are passed, and the data comes back later
		// through result.pParam1 in Update.
		ret = WiiUNexPlugin.Ranking_GetCommonDataAsync( getCommonarg.uniqueId, ref getCommonarg.asyncId );

		if( ret )
		{
			m_GetCommonAsyncStructList.Add( getCommonarg );
			GuidelineSafeRanking( GUIDELINE_RANKINGTYPE.API_COMMON );
			WUNC_LOG( "WUNA:: m_GetCommonAsyncStructList Add Count:" + m_GetCommonAsyncStructList.Count );
		}
		else
		{
			neterrcode	= GetNetErrCode();
			returncode	= GetReturnCode();
			if( neterrcode != 0 )
			{
				GuidelineSafeRanking( GUIDELINE_RANKINGTYPE.API_COMMON );
			}

			getCommonarg.callback( ret, result_out, neterrcode, returncode );
		}
	}


	//-------------------------------------------------------------------

	// DELETE Common Data---------------------------------------------------
	public void DeleteCommon( DELETECOMMON_ARG delCommonarg )
	{
		// Blocking delete of shared data, with the same step order as the other blocking calls.
		bool  ret						= false;
		uint neterrcode					= 0;
		int returncode					= 0;

		if( delCommonarg.callback == null )
		{
			WUNC_LOG( "WUNA::DeleteCommon: Error! no callback" );
			return;
		}

		// Initialize
		if( !WiiUNexPlugin.IsInitializedNex() )
		{
			ret = NexInit();
			if( !ret )
			{
				neterrcode	= GetNetErrCode();
				returncode	= GetReturnCode();
				delCommonarg.callback( ret, neterrcode, returncode );
				return;
			}
		}

		// Login
		if( !WiiUNexPlugin.IsNGSLogined() )
		{
			ret = Login();
			if( !ret )
			{
				neterrcode	= GetNetErrCode();
				returncode	= GetReturnCode();
				delCommonarg.callback( ret, neterrcode, returncode );
				return;
			}
		}

		// Get UID
		if( delCommonarg.uniqueIdUseCurrentLogin )
		{
			ret = GetUniqueID();
			if( !ret )
			{
				neterrcode	= GetNetErrCode();
				returncode	= GetReturnCode();
				delCommonarg.callback( ret, neterrcode, returncode );
				return;
			}

			delCommonarg.uniqueId			= GetUid();
		}

		// The outcome is counted like every other request, on success or on a failure with a
		// network code.
		ret = WiiUNexPlugin.Ranking_DeleteCommonData( ref neterrcode, ref returncode, delCommonarg.uniqueId );

		if( ret )
		{
			GuidelineSafeRanking( GUIDELINE_RANKINGTYPE.API_COMMON );
		}
		else if( neterrcode != 0 )
		{
			GuidelineSafeRanking( GUIDELINE_RANKINGTYPE.API_COMMON );
		}

		delCommonarg.callback( ret, neterrcode, returncode );
	}

	/// <summary>
	/// Async delete of shared data, with the same re-entry chain as GetRankAsync.
	/// </summary>
	public void DeleteCommonAsync( DELETECOMMON_ARG delCommonarg )
	{
		// Async shared-data delete, following the same park-and-reissue chain.
		bool  ret						= false;
		uint neterrcode					= 0;
		int returncode					= 0;

		if( delCommonarg.callback == null )
		{
			WUNC_LOG( "WUNA::DeleteCommonAsync: Error! no callback" );
			return;
		}

		// Initialize
		if( !WiiUNexPlugin.IsInitializedNex() )
		{
			ret = NexInit();
			if( !ret )
			{
				neterrcode	= GetNetErrCode();
				returncode	= GetReturnCode();
				delCommonarg.callback( ret, neterrcode, returncode );
				return;
			}
		}

		// Login
		if( !WiiUNexPlugin.IsNGSLogined() )
		{
			LOGIN_ARG		loginArg	= new LOGIN_ARG();
			loginArg.async_num			= UNITY_ASYNCNUM_Ranking.ASYNCNUM_RNKDELETECOMMONDATA;
			loginArg.callback			= MyLoginCallBack;
			if( LoginAsync( ref loginArg ) )
			{
				delCommonarg.asyncId	= loginArg.async_id;
				m_DeleteCommonAsyncStructList.Add( delCommonarg );
				WUNC_LOG( "WUNA:: m_DeleteCommonAsyncStructList Add Count:" + m_DeleteCommonAsyncStructList.Count );
			}
			else
			{
				neterrcode	= m_NetErrCode;
				returncode	= m_ReturnCode;
				delCommonarg.callback( ret, neterrcode, returncode );
			}
			return;
		}

		// Get UID
		if( delCommonarg.uniqueIdUseCurrentLogin )
		{
			GETUID_ARG		getuidArg	= new GETUID_ARG();
			getuidArg.async_num			= UNITY_ASYNCNUM_Ranking.ASYNCNUM_RNKDELETECOMMONDATA;
			getuidArg.callback			= MyGetUidCallBack;
			if( GetUniqueIDAsync( ref getuidArg ) )
			{
				delCommonarg.asyncId	= getuidArg.async_id;
				m_DeleteCommonAsyncStructList.Add( delCommonarg );
				WUNC_LOG( "WUNA:: m_DeleteCommonAsyncStructList Add Count:" + m_DeleteCommonAsyncStructList.Count );
			}
			else
			{
				neterrcode	= m_NetErrCode;
				returncode	= m_ReturnCode;
				delCommonarg.callback( ret, neterrcode, returncode );
			}
			return;
		}

		// The plugin fills delCommonarg.asyncId before the struct is copied into the list.
		ret = WiiUNexPlugin.Ranking_DeleteCommonDataAsync( delCommonarg.uniqueId, ref delCommonarg.asyncId );

		if( ret )
		{
			m_DeleteCommonAsyncStructList.Add( delCommonarg );
			GuidelineSafeRanking( GUIDELINE_RANKINGTYPE.API_COMMON );
			WUNC_LOG( "WUNA:: m_DeleteCommonAsyncStructList Add Count:" + m_DeleteCommonAsyncStructList.Count );
		}
		else
		{
			neterrcode	= GetNetErrCode();
			returncode	= GetReturnCode();
			if( neterrcode != 0 )
			{
				GuidelineSafeRanking( GUIDELINE_RANKINGTYPE.API_COMMON );
			}

			delCommonarg.callback( ret, neterrcode, returncode );
		}
	}


	//-------------------------------------------------------------------

	// Get Ranking Stats---------------
	public void GetStats( GETSTATS_ARG statsArg )
	{
		// Blocking stats fetch. There is no UID step because GETSTATS_ARG carries no player ids.
		bool ret       					= false;
		uint neterrcode					= 0;
		int returncode					= 0;

		if( statsArg.callback == null )
		{
			WUNC_LOG ( "WUNA::GetStats: Error! no callback" );
			return;
		}

		WiiUNexPlugin.WUNP_RANKINGSTATS result_out = new WiiUNexPlugin.WUNP_RANKINGSTATS();

		// Initialize
		if( !WiiUNexPlugin.IsInitializedNex() )
		{
			ret = NexInit();
			if( !ret )
			{
				neterrcode	= GetNetErrCode();
				returncode	= GetReturnCode();
				statsArg.callback( ret, result_out, neterrcode, returncode );
				return;
			}
		}

		// Login
		if( !WiiUNexPlugin.IsNGSLogined() )
		{
			ret = Login();
			if( !ret )
			{
				neterrcode	= GetNetErrCode();
				returncode	= GetReturnCode();
				statsArg.callback( ret, result_out, neterrcode, returncode );
				return;
			}
		}

		// Both the order settings and the stats result go by ref, so the plugin fills result_out
		// in place.
		ret = WiiUNexPlugin.Ranking_GetStats( ref statsArg.param, ref result_out, ref neterrcode, ref returncode );

		if( ret )
		{
			GuidelineSafeRanking( GUIDELINE_RANKINGTYPE.API_COMMON );
		}
		else if( neterrcode != 0 )
		{
			GuidelineSafeRanking( GUIDELINE_RANKINGTYPE.API_COMMON );
		}

		statsArg.callback( ret, result_out, neterrcode, returncode );
	}

	/// <summary>
	/// Async stats fetch. It has only the login re-entry step, which is why MyGetUidCallBack has no
	/// stats case.
	/// </summary>
	public void GetStatsAsync( GETSTATS_ARG statsArg )
	{
		// Async stats fetch. At most one parking step, for login, comes before the plugin request.
		bool ret       					= false;
		uint neterrcode					= 0;
		int returncode					= 0;

		if( statsArg.callback == null )
		{
			WUNC_LOG ( "WUNA::GetStatsAsync: Error! no callback" );
			return;
		}

		WiiUNexPlugin.WUNP_RANKINGSTATS result_out = new WiiUNexPlugin.WUNP_RANKINGSTATS();

		// Initialize
		if( !WiiUNexPlugin.IsInitializedNex() )
		{
			ret = NexInit();
			if( !ret )
			{
				neterrcode	= GetNetErrCode();
				returncode	= GetReturnCode();
				statsArg.callback( ret, result_out, neterrcode, returncode );
				return;
			}
		}

		// Login
		if( !WiiUNexPlugin.IsNGSLogined() )
		{
			LOGIN_ARG		loginArg	= new LOGIN_ARG();
			loginArg.async_num			= UNITY_ASYNCNUM_Ranking.ASYNCNUM_RNKGETSTATS;
			loginArg.callback			= MyLoginCallBack;
			if( LoginAsync( ref loginArg ) )
			{
				statsArg.asyncId		= loginArg.async_id;
				m_GetStatsAsyncStructList.Add( statsArg );
				WUNC_LOG( "WUNA:: m_GetStatsAsyncStructList Add Count:" + m_GetStatsAsyncStructList.Count );
			}
			else
			{
				neterrcode	= m_NetErrCode;
				returncode	= m_ReturnCode;
				statsArg.callback( ret, result_out, neterrcode, returncode );
			}
			return;
		}

		// statsArg.asyncId is filled by the plugin and later matched against the stats results in
		// Update.
		ret = WiiUNexPlugin.Ranking_GetStatsAsync( ref statsArg.param, ref statsArg.asyncId );

		if( ret )
		{
			m_GetStatsAsyncStructList.Add( statsArg );
			GuidelineSafeRanking( GUIDELINE_RANKINGTYPE.API_COMMON );
			WUNC_LOG( "WUNA:: m_GetStatsAsyncStructList Add Count:" + m_GetStatsAsyncStructList.Count );
		}
		else
		{
			neterrcode	= GetNetErrCode();
			returncode	= GetReturnCode();
			if( neterrcode != 0 )
			{
				GuidelineSafeRanking( GUIDELINE_RANKINGTYPE.API_COMMON );
			}

			statsArg.callback( ret, result_out, neterrcode, returncode );
		}
	}


	// Callbacks--------------------------
	// Login Async Callback
	void MyLoginCallBack( bool ret, int async_num, uint pid, uint neterrcode, int returncode, uint async_id )
	{
		// Stored so that a synchronous failure during reissue reads these codes.
		m_NetErrCode			= neterrcode;
		m_ReturnCode			= returncode;

		WUNC_LOG( "WUNA:: Ranking:: Login Async End" );
		WUNC_LOG( "WUNA:: ret             :" + ret );
		WUNC_LOG( "WUNA:: Async Num       :" + async_num );
		WUNC_LOG( "WUNA:: PID             : " + pid );
		WUNC_LOG( "WUNA:: NetworkErrorCode:" + neterrcode );
		WUNC_LOG( "WUNA:: ReturnCode      :0x" + returncode.ToString( "x" ) );
		WUNC_LOG( "WUNA:: Async ID        :" + async_id );

		// GET Ranking
		switch( async_num )
		{
		// async_num is the value the async method stored in LOGIN_ARG, so each case searches only
		// its own list for entries parked under this login id.
		case UNITY_ASYNCNUM_Ranking.ASYNCNUM_RNKGETRANK:
			WUNC_LOG( "WUNA:: For GetRanking:" + m_GetRnkAsyncStructList.Count );

			for( int i = m_GetRnkAsyncStructList.Count - 1; i >= 0; i-- )
			{
				if( m_GetRnkAsyncStructList[ i ].asyncId == async_id )
				{
					if( ret )
					{
						// A copy of the parked struct. Changing it does not alter the entry still
						// at index i, which is removed below.
						GETRANK_ARG	getrnkarg				= m_GetRnkAsyncStructList[ i ];
						if( getrnkarg.principalIdUseCurrentLogin )
						{
							// The PID from the login result is copied into the arg before
							// reissuing.
							getrnkarg.principalId			= pid;
						}
						// Reissuing appends a new entry to the end of the list, so index i still
						// points at the old entry, which is removed just below.
						GetRankAsync( getrnkarg );
					}
					else
					{
						// Error!!
						if( m_GetRnkAsyncStructList[ i ].callback != null )
						{
							WiiUNexPlugin.WUNP_RANKINGRESULT result_out = new WiiUNexPlugin.WUNP_RANKINGRESULT();

							m_GetRnkAsyncStructList[ i ].callback( ret, result_out, neterrcode, returncode );
						}
					}
					// The parked entry is removed whether or not the login succeeded. On success,
					// the reissued copy is now the one being tracked.
					m_GetRnkAsyncStructList.Remove( m_GetRnkAsyncStructList[ i ] );
					WUNC_LOG( "WUNA:: m_GetRnkAsyncStructList Remove Count:" + m_GetRnkAsyncStructList.Count );
				}
			}

			break;

		// Upload Score
		case UNITY_ASYNCNUM_Ranking.ASYNCNUM_RNKUPLOADSCORE:
			WUNC_LOG( "WUNA:: For Upload Score:" + m_UploadRnkAsyncStructList.Count );

			for( int i = m_UploadRnkAsyncStructList.Count - 1; i >= 0; i-- )
			{
				if( m_UploadRnkAsyncStructList[ i ].asyncId == async_id )
				{
					if( ret )
					{
						// Re-entered unchanged. If uniqueIdUseCurrentLogin is set, UploadAsync now
						// parks a new entry under a UID request id instead of uploading.
						UploadAsync( m_UploadRnkAsyncStructList[ i ] );
					}
					else
					{
						// Error!!
						if( m_UploadRnkAsyncStructList[ i ].callback != null )
						{
							m_UploadRnkAsyncStructList[ i ].callback( ret, neterrcode, returncode );
						}
					}
					// The old entry under the login id goes in every case. On success a new entry
					// with a different id already tracks the request.
					m_UploadRnkAsyncStructList.Remove( m_UploadRnkAsyncStructList[ i ] );
					WUNC_LOG( "WUNA:: m_UploadRnkAsyncStructList Remove Count:" + m_UploadRnkAsyncStructList.Count );
				}
			}

			break;

		// Delete Score
		case UNITY_ASYNCNUM_Ranking.ASYNCNUM_RNKDELETESCORE:
			WUNC_LOG( "WUNA:: For Delete Score:" + m_DeleteRnkAsyncStructList.Count );

			for( int i = m_DeleteRnkAsyncStructList.Count - 1; i >= 0; i-- )
			{
				if( m_DeleteRnkAsyncStructList[ i ].asyncId == async_id )
				{
					if( ret )
					{
						// Re-entry either starts the UID step or issues the delete. Either way a
						// new entry is added at the end of the list.
						DeleteAsync( m_DeleteRnkAsyncStructList[ i ] );
					}
					else
					{
						// Error!!
						if( m_DeleteRnkAsyncStructList[ i ].callback != null )
						{
							m_DeleteRnkAsyncStructList[ i ].callback( ret, neterrcode, returncode );
						}
					}
					m_DeleteRnkAsyncStructList.Remove( m_DeleteRnkAsyncStructList[ i ] );
					WUNC_LOG( "WUNA:: m_DeleteRnkAsyncStructList Remove Count:" + m_DeleteRnkAsyncStructList.Count );
				}
			}

			break;

		//Upload Common Data
		case UNITY_ASYNCNUM_Ranking.ASYNCNUM_RNKUPLOADCOMMONDATA:
			WUNC_LOG( "WUNA:: For Upload Common:" + m_UploadCommonAsyncStructList.Count );

			for( int i = m_UploadCommonAsyncStructList.Count - 1; i >= 0; i-- )
			{
				if( m_UploadCommonAsyncStructList[ i ].asyncId == async_id )
				{
					if( ret )
					{
						// The same re-entry as the upload case. The parked struct already holds
						// the shared data to send.
						UploadCommonAsync( m_UploadCommonAsyncStructList[ i ] );
					}
					else
					{
						// Error!!
						if( m_UploadCommonAsyncStructList[ i ].callback != null )
						{
							m_UploadCommonAsyncStructList[ i ].callback( ret, neterrcode, returncode );
						}
					}
					m_UploadCommonAsyncStructList.Remove( m_UploadCommonAsyncStructList[ i ] );
					WUNC_LOG( "WUNA:: m_UploadCommonAsyncStructList Remove Count:" + m_UploadCommonAsyncStructList.Count );
				}
			}

			break;

		//Get Common Data
		case UNITY_ASYNCNUM_Ranking.ASYNCNUM_RNKGETCOMMONDATA:
			WUNC_LOG( "WUNA:: For Get Common:" + m_GetCommonAsyncStructList.Count );

			for( int i = m_GetCommonAsyncStructList.Count - 1; i >= 0; i-- )
			{
				if( m_GetCommonAsyncStructList[i].asyncId == async_id )
				{
					if( ret )
					{
						// Re-entry with the stored arg. If the UID flag is set, GetCommonAsync
						// parks again under a UID request id.
						GetCommonAsync( m_GetCommonAsyncStructList[ i ] );
					}
					else
					{
						if( m_GetCommonAsyncStructList[ i ].callback != null )
						{
							WiiUNexPlugin.WUNP_RANKINGCOMMON result_out = new WiiUNexPlugin.WUNP_RANKINGCOMMON();

							m_GetCommonAsyncStructList[ i ].callback( ret, result_out, neterrcode, returncode );
						}
					}
					m_GetCommonAsyncStructList.Remove( m_GetCommonAsyncStructList[ i ] );
					WUNC_LOG( "WUNA:: m_GetCommonAsyncStructList Remove Count:" + m_GetCommonAsyncStructList.Count );
				}
			}

			break;

		//Delete Common Data
		case UNITY_ASYNCNUM_Ranking.ASYNCNUM_RNKDELETECOMMONDATA:
			WUNC_LOG( "WUNA:: For Delete Common:" + m_DeleteCommonAsyncStructList.Count );

			for( int i = m_DeleteCommonAsyncStructList.Count - 1; i >= 0; i-- )
			{
				if( m_DeleteCommonAsyncStructList[ i ].asyncId == async_id )
				{
					if( ret )
					{
						DeleteCommonAsync( m_DeleteCommonAsyncStructList[ i ] );
					}
					else
					{
						// Error!!
						if( m_DeleteCommonAsyncStructList[ i ].callback != null )
						{
							m_DeleteCommonAsyncStructList[ i ].callback( ret, neterrcode, returncode );
						}
					}
					m_DeleteCommonAsyncStructList.Remove( m_DeleteCommonAsyncStructList[ i ] );
					WUNC_LOG( "WUNA:: m_DeleteCommonAsyncStructList Remove Count:" + m_DeleteCommonAsyncStructList.Count );
				}
			}

			break;
		//GET Ranking Stats
		case UNITY_ASYNCNUM_Ranking.ASYNCNUM_RNKGETSTATS:
			WUNC_LOG( "WUNA:: For Get Stats:" + m_GetStatsAsyncStructList.Count );

			for( int i = ( m_GetStatsAsyncStructList.Count - 1 ); i >= 0; i-- )
			{
				if( m_GetStatsAsyncStructList[ i ].asyncId == async_id )
				{
					if( ret )
					{
						// Stats have no UID step. Once IsNGSLogined reports true, this re-entry
						// goes straight to Ranking_GetStatsAsync.
						GetStatsAsync( m_GetStatsAsyncStructList[i] );
					}
					else
					{
						// Error!!
						if( m_GetStatsAsyncStructList[i].callback != null )
						{
							WiiUNexPlugin.WUNP_RANKINGSTATS result_out = new WiiUNexPlugin.WUNP_RANKINGSTATS();

							m_GetStatsAsyncStructList[ i ].callback( ret, result_out, neterrcode, returncode );
						}
					}
					m_GetStatsAsyncStructList.Remove( m_GetStatsAsyncStructList[i] );
					WUNC_LOG( "WUNA:: m_GetStatsAsyncStructList Remove Count:" + m_GetStatsAsyncStructList.Count );
				}
			}
			break;
		}
	}

	// uid Async Callback
	void MyGetUidCallBack( bool ret, int async_num, ulong uid, uint neterrcode, int returncode, uint async_id )
	{
		// Stored here as well so that a failed re-entry, which reads m_NetErrCode and m_ReturnCode
		// on its LoginAsync and UID failure branches, sees the codes from this lookup.
		m_NetErrCode			= neterrcode;
		m_ReturnCode			= returncode;

		WUNC_LOG( "WUNA:: Ranking:: GetUniqueID Async End" );
		WUNC_LOG( "WUNA:: ret             :" + ret );
		WUNC_LOG( "WUNA:: Async Num       :" + async_num );
		WUNC_LOG( "WUNA:: UID             : " + uid );
		WUNC_LOG( "WUNA:: NetworkErrorCode:" + neterrcode );
		WUNC_LOG( "WUNA:: ReturnCode      :0x" + returncode.ToString("x") );

		// GET Ranking
		switch( async_num )
		{
		// Each case finds the entry parked under the UID request id, fills in the looked-up id and
		// re-enters the async method, which now reaches the plugin call.
		case UNITY_ASYNCNUM_Ranking.ASYNCNUM_RNKGETRANK:
			WUNC_LOG( "WUNA:: For GetRanking:" + m_GetRnkAsyncStructList.Count );
			for( int i = m_GetRnkAsyncStructList.Count - 1; i >= 0; i-- )
			{
				if( m_GetRnkAsyncStructList[ i ].asyncId == async_id )
				{
					if( ret )
					{
						GETRANK_ARG	getrnkarg						= m_GetRnkAsyncStructList[ i ];
						// Clearing the flag stops the reissued call from requesting the UID again
						// and parking once more.
						getrnkarg.uniqueIdUseCurrentLogin			= false;
						// The looked-up value replaces any uniqueId the caller supplied, because
						// the flag asked for the logged-in player's id.
						getrnkarg.uniqueId							= uid;
						GetRankAsync( getrnkarg );
					}
					else
					{
						// Error!!
						if( m_GetRnkAsyncStructList[ i ].callback != null )
						{
							WiiUNexPlugin.WUNP_RANKINGRESULT result_out = new WiiUNexPlugin.WUNP_RANKINGRESULT();

							m_GetRnkAsyncStructList[ i ].callback( ret, result_out, neterrcode, returncode );
						}
					}
					m_GetRnkAsyncStructList.Remove( m_GetRnkAsyncStructList[ i ] );
					WUNC_LOG( "WUNA:: m_GetRnkAsyncStructList Remove Count:" + m_GetRnkAsyncStructList.Count );
				}
			}

			break;

		// Upload Score
		case UNITY_ASYNCNUM_Ranking.ASYNCNUM_RNKUPLOADSCORE:
			WUNC_LOG( "WUNA:: For Upload Score:" + m_UploadRnkAsyncStructList.Count );
			for( int i = m_UploadRnkAsyncStructList.Count - 1; i >= 0; i-- )
			{
				if( m_UploadRnkAsyncStructList[ i ].asyncId == async_id )
				{
					if( ret )
					{

						// The flag is cleared and the id filled on the copy, so UploadAsync skips
						// the UID step and queues the upload itself.
						UPLOADRANK_ARG	uploadarg						= m_UploadRnkAsyncStructList[ i ];
						uploadarg.uniqueIdUseCurrentLogin			= false;
						uploadarg.uniqueId							= uid;
						UploadAsync( uploadarg );;
					}
					else
					{
						// Error!!
						if( m_UploadRnkAsyncStructList[ i ].callback != null )
						{
							m_UploadRnkAsyncStructList[ i ].callback( ret, neterrcode, returncode );
						}
					}
					m_UploadRnkAsyncStructList.Remove( m_UploadRnkAsyncStructList[ i ] );
					WUNC_LOG( "WUNA:: m_UploadRnkAsyncStructList Remove Count:" + m_UploadRnkAsyncStructList.Count );
				}
			}

			break;

		// Delete Score
		case UNITY_ASYNCNUM_Ranking.ASYNCNUM_RNKDELETESCORE:
			WUNC_LOG( "WUNA:: For Delete Score:" + m_DeleteRnkAsyncStructList.Count );
			for( int i = m_DeleteRnkAsyncStructList.Count - 1; i >= 0; i-- )
			{
				if( m_DeleteRnkAsyncStructList[ i ].asyncId == async_id )
				{
					if( ret )
					{
						// The same flag clear and id fill as the other cases, so DeleteAsync goes
						// straight to the plugin's delete call.
						DELETERANK_ARG	deletearg					= m_DeleteRnkAsyncStructList[ i ];
						deletearg.uniqueIdUseCurrentLogin			= false;
						deletearg.uniqueId							= uid;
						DeleteAsync( deletearg );
					}
					else
					{
						// Error!!
						if( m_DeleteRnkAsyncStructList[ i ].callback != null )
						{
							m_DeleteRnkAsyncStructList[ i ].callback( ret, neterrcode, returncode );
						}
					}
					m_DeleteRnkAsyncStructList.Remove( m_DeleteRnkAsyncStructList[ i ] );
					WUNC_LOG( "WUNA:: m_DeleteRnkAsyncStructList Remove Count:" + m_DeleteRnkAsyncStructList.Count );
				}
			}

			break;

		//Upload Common Data
		case UNITY_ASYNCNUM_Ranking.ASYNCNUM_RNKUPLOADCOMMONDATA:
			WUNC_LOG( "WUNA:: For Upload Common:" + m_UploadCommonAsyncStructList.Count );
			for( int i = m_UploadCommonAsyncStructList.Count - 1; i >= 0; i-- )
			{
				if( m_UploadCommonAsyncStructList[ i ].asyncId == async_id )
				{
					if( ret )
					{

						// Clearing the flag on the copy stops UploadCommonAsync from requesting
						// the UID again.
						UPLOADCOMMON_ARG	commonarg				= m_UploadCommonAsyncStructList[ i ];
						commonarg.uniqueIdUseCurrentLogin			= false;
						commonarg.uniqueId							= uid;
						UploadCommonAsync( commonarg );
					}
					else
					{
						// Error!!
						if( m_UploadCommonAsyncStructList[ i ].callback != null )
						{
							m_UploadCommonAsyncStructList[ i ].callback( ret, neterrcode, returncode );
						}
					}
					m_UploadCommonAsyncStructList.Remove( m_UploadCommonAsyncStructList[ i ] );
					WUNC_LOG( "WUNA:: m_UploadCommonAsyncStructList Remove Count:" + m_UploadCommonAsyncStructList.Count );
				}
			}

			break;

		//Get Common Data
		case UNITY_ASYNCNUM_Ranking.ASYNCNUM_RNKGETCOMMONDATA:
			WUNC_LOG( "WUNA:: For Get Common:" + m_GetCommonAsyncStructList.Count );
			for( int i = m_GetCommonAsyncStructList.Count - 1; i >= 0; i-- )
			{
				if( m_GetCommonAsyncStructList[i].asyncId == async_id )
				{
					if( ret )
					{
						// The copy carries the looked-up id into GetCommonAsync, which then queues
						// the fetch that Update completes.
						GETCOMMON_ARG	getCommonarg						= m_GetCommonAsyncStructList[ i ];
						getCommonarg.uniqueIdUseCurrentLogin			= false;
						getCommonarg.uniqueId							= uid;
						GetCommonAsync( getCommonarg );
					}
					else
					{
						if( m_GetCommonAsyncStructList[ i ].callback != null )
						{
							WiiUNexPlugin.WUNP_RANKINGCOMMON result_out = new WiiUNexPlugin.WUNP_RANKINGCOMMON();

							m_GetCommonAsyncStructList[ i ].callback( ret, result_out, neterrcode, returncode );
						}
					}
					m_GetCommonAsyncStructList.Remove( m_GetCommonAsyncStructList[ i ] );
					WUNC_LOG( "WUNA:: m_GetCommonAsyncStructList Remove Count:" + m_GetCommonAsyncStructList.Count );
				}
			}

			break;

		//Delete Common Data
		case UNITY_ASYNCNUM_Ranking.ASYNCNUM_RNKDELETECOMMONDATA:
			WUNC_LOG( "WUNA:: For Delete Common:" + m_DeleteCommonAsyncStructList.Count );
			for( int i = m_DeleteCommonAsyncStructList.Count - 1; i >= 0; i-- )
			{
				if( m_DeleteCommonAsyncStructList[ i ].asyncId == async_id )
				{
					if( ret )
					{
						// After this re-entry, DeleteCommonAsync has no prerequisite left and
						// issues the request.
						DELETECOMMON_ARG	delCommonarg						= m_DeleteCommonAsyncStructList[ i ];
						delCommonarg.uniqueIdUseCurrentLogin			= false;
						delCommonarg.uniqueId							= uid;
						DeleteCommonAsync( delCommonarg );
					}
					else
					{
						// Error!!
						if( m_DeleteCommonAsyncStructList[ i ].callback != null )
						{
							m_DeleteCommonAsyncStructList[ i ].callback( ret, neterrcode, returncode );
						}
					}
					m_DeleteCommonAsyncStructList.Remove( m_DeleteCommonAsyncStructList[ i ] );
					WUNC_LOG( "WUNA:: m_DeleteCommonAsyncStructList Remove Count:" + m_DeleteCommonAsyncStructList.Count );
				}
			}

			break;
		}
	}
	//-------------------------------------------------------------------

	// GUI ---------------------------------------------------------------
	public void RankingGUI( GETRANK_ARG getArg )
	{
		// Drives the fetch per call, typically once per GUI pass. The first call issues the
		// request, calls while NOW draw nothing, and later calls draw the result or the error
		// until ResetGUI returns the state to NONE.
		if( m_GetResult == GETRNK_PROGRESS.NONE )
		{
			// Set before the request is issued, so later frames do not start a second fetch while
			// this one is pending.
			m_GetResult = GETRNK_PROGRESS.NOW;
			RankingGetCB userCallback = getArg.callback;
			// Wraps the caller's callback. A failure reported either immediately or from Update
			// sets ERROR. SUCCESS is set only by Update, not by this wrapper.
			getArg.callback = ( bool ret, WiiUNexPlugin.WUNP_RANKINGRESULT result, uint neterrcode, int returncode ) =>
			{
				if( !ret )
				{
					m_GetResult = GETRNK_PROGRESS.ERROR;
				}
				if( userCallback != null )
				{
					userCallback( ret, result, neterrcode, returncode );
				}
			};
			// getArg is a local copy, so the caller's struct keeps its original callback.
			GetRankAsync( getArg );
		}
		else if( m_GetResult == GETRNK_PROGRESS.NOW )
		{
		}
		else if( m_GetResult == GETRNK_PROGRESS.ERROR )
		{
			// The error view ignores the result data and only shows the title and a fixed message.
			InrRankingGUIError( m_RnkResult );
		}
		else if( m_GetResult == GETRNK_PROGRESS.SUCCESS )
		{
			InrRankingGUI( m_RnkResult );
		}
	}

	/*
	 * public Ranking Gui output
	 * output GUI from input result
	 */
	public void RankingGUI( WiiUNexPlugin.WUNP_RANKINGRESULT rnkResult )
	{
		// Draws the given result directly without touching m_GetResult, so a caller can show any
		// result it holds.
		InrRankingGUI( rnkResult );
	}

	private enum GETRNK_PROGRESS
	{
		NONE		= 0,
		NOW			= 1,
		SUCCESS		= 2,
		ERROR		= 3,
		/// <summary>
		/// RankingGUI has no branch for this value, so a state of INVLID would draw nothing.
		/// </summary>
		INVLID		= 4
	}

	/*
	 * internal Ranking Gui output
	 */
	private void InrRankingGUI( WiiUNexPlugin.WUNP_RANKINGRESULT rnkResult )
	{
		// GUI Skin
		if( m_GuiSkin != null )
		{
			GUI.skin = m_GuiSkin;
		}

		Rect rect, rectC;

		// Start at 0 and are replaced by the position logic below. Both branches of the size type
		// are covered, so the size is always set.
		float marginWidth	= 0;
		float marginHeight	= 0;
		float GUI_Width		= 0;
		float GUI_Height	= 0;

		// PIXEL uses the stored size as-is. For example, the default board is 480 by 440.
		if( m_GuiSizeType == GUISIZE_TYPE.PIXEL )
		{
			GUI_Width		= m_RnkBoardSize.x;
			GUI_Height		= m_RnkBoardSize.y;
		}
		else if( m_GuiSizeType == GUISIZE_TYPE.PERCENTAGE )
		{
			// Percentage mode scales to the screen. Example: 50% of a 1280-wide screen gives a
			// width of 640.
			GUI_Width		= Screen.width * ( m_RnkBoardPercentage.x / 100.0f );
			GUI_Height		= Screen.height * ( m_RnkBoardPercentage.y / 100.0f );
		}

		// In ALIGN mode both axes are computed from the current screen size, so the board follows
		// resolution changes each frame.
		if( m_GuiPosType == GUIPOSITION_TYPE.ALIGN )
		{
			if( m_GuiPosAlign_v == GUIPOSITION_ALIGN_V.TOP )
			{
				marginHeight		= m_GuiPosMargin_v;
			}
			else if( m_GuiPosAlign_v == GUIPOSITION_ALIGN_V.CENTER )
			{
				// CENTER places the board's middle at the screen's middle, then shifts it by the
				// margin. Example: a 720-high screen, height 440 and margin 0 give 360 - 220 =
				// 140.
				marginHeight		= ( Screen.height / 2 ) - ( GUI_Height / 2.0f ) + m_GuiPosMargin_v;
			}
			else if( m_GuiPosAlign_v == GUIPOSITION_ALIGN_V.BOTTOM )
			{
				// BOTTOM and RIGHT measure the margin inward from the far edge, so a larger margin
				// moves the board up or left.
				marginHeight		= Screen.height - GUI_Height - m_GuiPosMargin_v;
			}

			if( m_GuiPosAlign_h == GUIPOSITION_ALIGN_H.LEFT )
			{
				marginWidth			= m_GuiPosMargin_h;
			}
			else if( m_GuiPosAlign_h == GUIPOSITION_ALIGN_H.CENTER )
			{
				// Screen.width is an int, so the division truncates. On a 1281-wide screen with a
				// width of 480 and a margin of 0, this gives 640 - 240 = 400.
				marginWidth			= ( Screen.width / 2 ) - ( GUI_Width / 2.0f ) + m_GuiPosMargin_h;
			}
			else if( m_GuiPosAlign_h == GUIPOSITION_ALIGN_H.RIGHT )
			{
				marginWidth			= Screen.width - GUI_Width - m_GuiPosMargin_h;
			}
		}
		else
		{
			// INPUT mode copies the stored position directly, with no clamping to the screen.
			marginWidth		= m_RnkBoardPosition.x;
			marginHeight	= m_RnkBoardPosition.y;

		}

		// The full board rect holds the title box. The content rect below covers all but the top
		// m_TitleHight pixels of it.
		rect	= new Rect( marginWidth, marginHeight, GUI_Width, GUI_Height );
		// Content area starts below the title strip and is shortened by the same height.
		rectC	= new Rect( marginWidth, marginHeight + m_TitleHight, GUI_Width, GUI_Height - m_TitleHight );

		// The title box fills the whole board, and the content area is then laid over its lower
		// part as a separate area.
		GUILayout.BeginArea( rect );
		GUILayout.Box( m_CommonGui?m_ScoreboardTitle+" : "+m_CommonLabel:m_ScoreboardTitle, GUILayout.Width( GUI_Width ), GUILayout.Height( GUI_Height ) );

		GUILayout.EndArea();

		GUILayout.BeginArea( rectC );
		// The row count decides between the table and the empty message. Each column then iterates
		// rankData.Length.
		if( rnkResult.rankDataCount > 0 )
		{
			// Sized to the content area, so rows that do not fit scroll instead of overflowing the
			// board.
			m_ScrollBarPosition = GUILayout.BeginScrollView( m_ScrollBarPosition, GUILayout.Width( GUI_Width ), GUILayout.Height( GUI_Height - m_TitleHight ) );
			// Columns sit side by side in one horizontal group, and each column is its own
			// vertical box of labels.
			GUILayout.BeginHorizontal( "box" );

			// Walks m_ColomunList in its sorted order, so the inspector priorities decide
			// left-to-right placement.
			for( int i = 0; i < m_ColomunList.Count; i++ )
			{
				switch( m_ColomunList[i].indexType )
				{
				case GUIINDEX_NUM.ORDER:
					// A bit test against the mask. With the default mask of PID, ORDER and SCORE,
					// only those three columns are drawn.
					if( ( m_GuiIndex & GUIINDEX.ORDER ) > 0 )
					{
						GUILayout.BeginVertical( "box", GUILayout.Width( m_ColumnOrder ) );
						GUILayout.Label( m_ColumnOrderTitle );
						// Every column loops over the same rankData array, so row n in each column
						// belongs to the same entry and the rows line up.
						for( int rankObj = 0; rankObj < rnkResult.rankData.Length; rankObj++ )
						{
							// Prefixing string.Empty turns the numeric value into its text for the
							// label.
							GUILayout.Label( string.Empty + rnkResult.rankData[rankObj].order );
						}
						GUILayout.EndVertical();
					}
					break;
				case GUIINDEX_NUM.PID:
					if( ( m_GuiIndex & GUIINDEX.PID ) > 0 )
					{
						GUILayout.BeginVertical( "box", GUILayout.Width( m_ColumnPid ) );
						GUILayout.Label( m_ColumnPidTitle );
						for( int rankObj = 0; rankObj < rnkResult.rankData.Length; rankObj++ )
						{
							GUILayout.Label( string.Empty + rnkResult.rankData[rankObj].principalId );
						}
						GUILayout.EndVertical();
					}
					break;
				case GUIINDEX_NUM.UID:
					if( ( m_GuiIndex & GUIINDEX.UID ) > 0 )
					{
						GUILayout.BeginVertical( "box", GUILayout.Width( m_ColumnUid ) );
						GUILayout.Label( m_ColumnUidTitle );
						for( int rankObj = 0; rankObj < rnkResult.rankData.Length; rankObj++ )
						{
							GUILayout.Label( string.Empty + rnkResult.rankData[rankObj].nexUniqueId );
						}
						GUILayout.EndVertical();
					}
					break;
				case GUIINDEX_NUM.CATEGORY:
					if( ( m_GuiIndex & GUIINDEX.CATEGORY ) > 0 )
					{
						GUILayout.BeginVertical( "box", GUILayout.Width( m_ColumnCategory ) );
						GUILayout.Label( m_ColumnCategoryTitle );
						for( int rankObj = 0; rankObj < rnkResult.rankData.Length; rankObj++ )
						{
							GUILayout.Label( string.Empty + rnkResult.rankData[rankObj].category );
						}
						GUILayout.EndVertical();
					}
					break;
				case GUIINDEX_NUM.SCORE:
					if( ( m_GuiIndex & GUIINDEX.SCORE ) > 0 )
					{
						GUILayout.BeginVertical( "box", GUILayout.Width( m_ColumnScore ) );
						GUILayout.Label( m_ColumnScoreTitle );
						for( int rankObj = 0; rankObj < rnkResult.rankData.Length; rankObj++ )
						{
							GUILayout.Label( string.Empty + rnkResult.rankData[rankObj].score );
						}
						GUILayout.EndVertical();
					}
					break;
				case GUIINDEX_NUM.GROUP0:
					if( ( m_GuiIndex & GUIINDEX.GROUP0 ) > 0 )
					{
						GUILayout.BeginVertical( "box", GUILayout.Width( m_ColumnGroup0 ) );
						GUILayout.Label( m_ColumnGroup0Title );
						for( int rankObj = 0; rankObj < rnkResult.rankData.Length; rankObj++ )
						{
							GUILayout.Label( string.Empty + rnkResult.rankData[rankObj].group0 );
						}
						GUILayout.EndVertical();
					}
					break;
				case GUIINDEX_NUM.GROUP1:
					if( ( m_GuiIndex & GUIINDEX.GROUP1 ) > 0 )
					{
						GUILayout.BeginVertical( "box", GUILayout.Width( m_ColumnGroup1 ) );
						GUILayout.Label( m_ColumnGroup1Title );
						for( int rankObj = 0; rankObj < rnkResult.rankData.Length; rankObj++ )
						{
							GUILayout.Label( string.Empty + rnkResult.rankData[rankObj].group1 );
						}
						GUILayout.EndVertical();
					}
					break;
				case GUIINDEX_NUM.PARAM:
					if( ( m_GuiIndex & GUIINDEX.PARAM ) > 0 )
					{
						GUILayout.BeginVertical( "box", GUILayout.Width( m_ColumnParam ) );
						GUILayout.Label( m_ColumnParamTitle );
						for( int rankObj = 0; rankObj < rnkResult.rankData.Length; rankObj++ )
						{
							GUILayout.Label( string.Empty + rnkResult.rankData[rankObj].param );
						}
						GUILayout.EndVertical();
					}
					break;
				case GUIINDEX_NUM.COMMON:
					if( ( m_GuiIndex & GUIINDEX.COMMON ) > 0 )
					{
						GUILayout.BeginVertical( "box", GUILayout.Width( m_ColumnCommon ) );
						GUILayout.Label( m_ColumnCommonTitle );
						for( int rankObj = 0; rankObj < rnkResult.rankData.Length; rankObj++ )
						{
							// Starts empty so a row without shared data still takes a label slot
							// and keeps rows aligned with the other columns.
							string  label = string.Empty;
							// Shared data for each row is decoded as UTF-16. A null buffer shows
							// an empty cell.
							if( rnkResult.rankData[rankObj].commonData.data != null )
							{
								label = System.Text.Encoding.Unicode.GetString( rnkResult.rankData[rankObj].commonData.data );
							}
							GUILayout.Label( string.Empty + label );
						}
						GUILayout.EndVertical();
					}
					break;
				}
			}

			GUILayout.EndHorizontal();

			GUILayout.EndScrollView();
		}
		else
		{
			// Shown when the result reports zero rows, including the empty result stored after a
			// failed fetch.
			GUILayout.BeginVertical( "box" );
			GUILayout.Label( "None Ranking Result" );
			GUILayout.EndVertical();
		}
		GUILayout.EndArea();
	}

	// Internal Error Ranking GUI ----
	private void InrRankingGUIError( WiiUNexPlugin.WUNP_RANKINGRESULT rnkResult )
	{
		// GUI Skin
		if( m_GuiSkin != null )
		{
			GUI.skin = m_GuiSkin;
		}

		Rect rect, rectC;

		// Always built from the pixel position and size fields, without the align or percentage
		// logic used for the normal board.
		rect		= new Rect(	m_RnkBoardPosition.x,
								m_RnkBoardPosition.y,
								m_RnkBoardSize.x,
								m_RnkBoardSize.y );
		rectC		= new Rect(	m_RnkBoardPosition.x,
								m_RnkBoardPosition.y + m_TitleHight,
								m_RnkBoardSize.x,
								m_RnkBoardSize.y - m_TitleHight );

		GUILayout.BeginArea( rect );
		GUILayout.Box( m_CommonGui?m_ScoreboardTitle+" : "+m_CommonLabel:m_ScoreboardTitle, GUILayout.Width( m_RnkBoardSize.x ), GUILayout.Height( m_RnkBoardSize.y ) );

		GUILayout.EndArea();

		GUILayout.BeginArea( rectC );
		GUILayout.BeginVertical( "box" );
		// A fixed message. The codes of the failure are not shown here and are only available
		// through the callback.
		GUILayout.Label( "Error Get Ranking" );
		GUILayout.EndVertical();

		GUILayout.EndArea();
	}

	// Get Ranking Params
	public void GetOrderParam( ref WiiUNexPlugin.WUNP_RANKINGORDER pRnkOrder )
	{
		// The enum goes through int and then uint. MODE_USER, which is 4, is sent as 4.
		pRnkOrder.mode			= (uint)(int)m_GetMode;

		uint tmpCategory		= 0;
		// TryParse already leaves 0 on failure, and the explicit reset keeps that rule visible.
		// "12" gives 12, while "" or "-3" give 0.
		if( !uint.TryParse( m_GetCategory, out tmpCategory ) )
		{
			tmpCategory			= 0;
		}
		pRnkOrder.category		= tmpCategory;

		// The score is written as 0 on every call, replacing any value the struct held before.
		pRnkOrder.score			= 0;
		pRnkOrder.flags			= (uint)(int)m_GetFlag;
		pRnkOrder.orderCalc		= (byte)(int)m_GetOrdercalc;
		// INDEX_NONE, which is 0xff, fits a byte exactly, so all three members reach the plugin
		// unchanged.
		pRnkOrder.groupIndex	= (byte)(int)m_GetGroupindex;
		// A plain byte cast that keeps the low 8 bits. For example, 257 is sent as 1.
		pRnkOrder.groupNum		= (byte)m_GetGroupnum;
		pRnkOrder.timeScope		= (byte)(int)m_GetTimescope;

		uint tmpOffset			= 0;
		// Parsed like the category. "20" gives 20, while an empty or negative string gives 0.
		if( !uint.TryParse( m_GetOffset, out tmpOffset ) )
		{
			tmpOffset			= 0;
		}
		pRnkOrder.offset		= tmpOffset;
		// The byte cast keeps only the low 8 bits of m_GetLength. The default of 10 fits.
		pRnkOrder.length		= (byte)m_GetLength;
	}

	/// <summary>
	/// Parses the inspector PID string, caches it in m_GetRankPid and returns it. An unparsable or
	/// empty string gives 0.
	/// </summary>
	public uint GetInspectorPID()
	{
		// A blank inspector field gives 0 because TryParse fails on an empty string.
		uint tmpPid = 0;

		if( !uint.TryParse( m_StrGetRankPid, out tmpPid ) )
		{
			tmpPid = 0;
		}

		m_GetRankPid = tmpPid;

		return m_GetRankPid;
	}

	// Upload Score Params
	public void GetScoreParam( ref WiiUNexPlugin.WUNP_RANKINGSCORE pRnkScore )
	{
		// Copies the upload inspector fields into the score struct, parsing the category like
		// GetOrderParam does.
		uint tmpCategory		= 0;
		if( !uint.TryParse( m_UpCategory, out tmpCategory ) )
		{
			tmpCategory			= 0;
		}
		pRnkScore.category		= tmpCategory;

		// The score is written as 0 on every call, so any value stored in the struct before this
		// call is replaced.
		pRnkScore.score			= 0;
		pRnkScore.orderBy		= (byte)(int)m_UpOrderby;
		pRnkScore.updateMode	= (byte)(int)m_UpMode;
		// Plain byte casts that keep the low 8 bits. For example, m_UpGroup0 = 258 is sent as 2.
		pRnkScore.group0		= (byte)m_UpGroup0;
		pRnkScore.group1		= (byte)m_UpGroup1;

		ulong tmpParam				= 0;
		// Parsed as unsigned 64-bit. "18446744073709551615" is accepted, while "-5" and "abc" give
		// 0.
		if( !ulong.TryParse( m_UpParam, out tmpParam ) )
		{
			tmpParam = 0;
		}
		pRnkScore.param				= tmpParam;
	}

	// Common Params
	/*
	 * Reset Common Params
	 */
	public void ResetCommonParam()
	{
		// Re-encodes m_CommonText into m_CommonData, replacing whatever the last GetCommonAsync
		// completion stored there.
		GetCommonParam( ref m_CommonData );
	}

	/*
	 * Get Common Params
	 */
	public void GetCommonParam( ref WiiUNexPlugin.WUNP_RANKINGCOMMON pCommon )
	{
		// Encoding.Unicode writes two bytes per UTF-16 code unit, so "abc" becomes 6 bytes. A null
		// m_CommonText would make GetBytes throw, and the default empty string gives an empty
		// array.
		pCommon.data = System.Text.Encoding.Unicode.GetBytes( m_CommonText );
		// size is a byte. For example, 100 characters give 200, but 128 characters give 256, which
		// wraps to 0.
		pCommon.size = (byte)( m_CommonText.Length * 2 );
	}
	/// <summary>
	/// Returning to NONE makes the next RankingGUI call fetch again.
	/// </summary>
	public void ResetGUI()
	{
		// Only the state is reset. m_RnkResult and the scroll position stay until the next fetch
		// replaces them.
		m_GetResult = GETRNK_PROGRESS.NONE;
	}

	/*
	 * Access Frequency Report Requirement /  Type to Safe Guideline
	 */
	private bool GuidelineSafeRanking( int type )
	{
		// Records one access of the given type. It returns true when more than 15 accesses of that
		// type fall inside the 300 second window, and every caller here ignores that value.
		bool result = false;

		// realtimeSinceStartup is not scaled by Time.timeScale, so pausing the game does not
		// stretch the window.
		GUIDELINE_ACCESS_FREQUENCY guidelineAccessRanking = new GUIDELINE_ACCESS_FREQUENCY();
		guidelineAccessRanking.type = type;
		guidelineAccessRanking.time = Time.realtimeSinceStartup;
		// The list is kept newest first, so index 0 is the time that every other entry is compared
		// against.
		s_SafeGuidelineRankingList.Insert( 0, guidelineAccessRanking );

		int delIndex;
		// With entries at 400, 350, 90 and 10 seconds, index 2 is the first whose gap from 400
		// exceeds 300. That entry and the one after it are removed, leaving 400 and 350.
		for ( delIndex = 0; delIndex < s_SafeGuidelineRankingList.Count; delIndex++ )
		{
			// Entries are in time order, so the first one older than 300 s marks where the tail
			// starts, and the whole tail from there is dropped.
			if ( (s_SafeGuidelineRankingList[ 0 ].time - s_SafeGuidelineRankingList[ delIndex ].time) > 300.0f )
			{
				s_SafeGuidelineRankingList.RemoveRange( delIndex, s_SafeGuidelineRankingList.Count - delIndex );
				break;
			}
		}

		// Only entries of the given type are counted, so other access types share the list without
		// adding to this count.
		int typeCount = 0;
		for ( delIndex = 0; delIndex < s_SafeGuidelineRankingList.Count; delIndex++ )
		{
			if ( s_SafeGuidelineRankingList[ delIndex ].type == type )
			{
				typeCount++;
			}
		}

		// The limit is exceeded on the 16th access of a type inside the window. The message is
		// logged again on every later access while the count stays above 15.
		if ( typeCount > 15 )
		{
			result = true;

			// Only API_COMMON has a message. Any other type value still returns true but logs
			// nothing.
			switch ( type )
			{
			case GUIDELINE_RANKINGTYPE.API_COMMON:
				WUNC_LOG( "The ranking server was accessed more than 15 times during a five minute span." );
				break;
			}
		}

		return result;
	}
}
