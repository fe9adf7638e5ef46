/*
 * Wraps the native WiiUNexPlugin for a Unity scene. Awake turns the inspector settings into plugin
 * values and allocates the unmanaged arrays the plugin fills. Update polls the plugin through
 * UpdateExtNexPluginDX, copies completed asynchronous calls into s_AsyncResultList, and matches
 * them by async id against the pending login, logout and unique-ID argument lists, invoking and
 * removing each matched entry. LateUpdate then zeroes the counts and clears the lists so the next
 * frame starts empty. The buffers, lists, pid and uid are static, so every instance shares them,
 * and s_NexUpdateF lets only one instance poll per frame. Login and unique-ID requests are also
 * recorded by GuidelineSafeCore, which logs when more than 10 of one kind fall within a minute.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.InteropServices;

#pragma warning disable 0219	// 代入されているが、一度もその値が使用されていないという警告の非表示

/// <summary>
/// Unity drives Awake, Update and LateUpdate on this MonoBehaviour. A subclass that overrides them
/// must call the base versions, or the shared buffers are never allocated and completions are never
/// dispatched.
/// </summary>
public class WUNC_Core : MonoBehaviour
{
    // ------------------------------------------------------------------------------------
	// 1.9.0
	// ------------------------------------------------------------------------------------
    public const int WUNC_VERSION = 19;
    public const uint C_WUNC_ERROR_SUCCESS = 0;				//!< NEX error code of a call that succeeded

	// ------------------------------------------------------------------------------------
	// Constant Value Defines
	// ------------------------------------------------------------------------------------
	public bool m_Fold						    = false;
	/// <summary>
	/// Byte count handed to InitializeNex. Awake sets it to m_MemSize times 1024, and the
	/// five-argument NexInit overwrites it with its memSize argument even if initialization then
	/// fails.
	/// </summary>
	private uint m_uMemSize						= 0;
	/// <summary>
	/// Byte count of the reserve memory for InitializeNex, set the same two ways as m_uMemSize.
	/// </summary>
	private uint m_uReserveMemSize				= 0;
	/// <summary>
	/// Filled once in Awake from the server id, access key and timeout fields, then passed to
	/// NGSLogin and NGSLoginAsync. Changing those inspector fields after Awake does not reach it.
	/// </summary>
	private WiiUNexPlugin.WUNP_NGSINFO m_NgsInfo = new WiiUNexPlugin.WUNP_NGSINFO();
	/// <summary>
	/// Parsed in Awake with Convert.ToUInt32(text, 16), so it must be hexadecimal text. That parse
	/// accepts a leading 0x, and any non-hex character throws FormatException during Awake.
	/// </summary>
	[SerializeField] public string m_GameServerId            = "0x1f940002";					//!< GameServer ID [Default(Release):01f94002][Default(Debug):01f9ffff]
	/// <summary>
	/// Reaches the plugin only as the char array that Awake stores in m_NgsInfo.pAccessKey.
	/// </summary>
	[SerializeField] public string m_AccessKey               = "12345678";					//!< Access Key "12345678"
	/// <summary>
	/// Flag set cast to int and then uint for InitializeNex and FinalizeNex. The default SSL | HTTP
	/// is 0x2 | 0x4 = 6.
	/// </summary>
	[SerializeField] public NEX_USE_LIB m_Uselib              = NEX_USE_LIB.SSL | NEX_USE_LIB.HTTP;
	/// <summary>
	/// Counted in units of 1024 bytes. Awake turns the default 2448 into 2448 × 1024 = 2,506,752
	/// bytes.
	/// </summary>
	[SerializeField] public int m_MemSize                    = 2448;							//!< MemSize　Use Nex Memory size
	/// <summary>
	/// Same units as m_MemSize. The default 400 becomes 409,600 bytes in Awake.
	/// </summary>
	[SerializeField] public int m_ReserveMemSize             = 400;                          //!< Use Nex Stream Memory Size
	/// <summary>
	/// Cast to uint in Awake and copied into m_NgsInfo.timeOut without any other change.
	/// </summary>
	[SerializeField] public int m_TimeOut                    = 60000;						//!< Time Out
	/// <summary>
	/// Holds whatever the most recent call wrote, sync or async. Async completions are written by
	/// the instance that polls in Update, which need not be the instance that started the request.
	/// </summary>
	protected uint m_NetErrCode					= 0;											//!< Error Code
	protected int m_ReturnCode					= 0;											//!< Return Code
	
	// ------------------------------------------------------------------------------------
	// struct 
	// ------------------------------------------------------------------------------------
    protected struct GUIDELINE_ACCESS_FREQUENCY
    {
        public int type;
        public float time;
    };

	// ------------------------------------------------------------------------------------
	// GuidlLine Safe
	// ------------------------------------------------------------------------------------
	protected enum GUIDELINE_FACADE
	{
		INVALID								   = 0x0000,

		TEST_CONNECTIVITY					   = 0x0001,				/* FPD単独 */
		ACQUIRE_NEX_UNIQUEID				   = 0x0002,				/* FPD単独 */
	};
	
    /// <summary>
    /// Like the other GUIDELINE_ enums, this one numbers from 1 with 0 as INVALID, so the same
    /// integer means different operations in different enums. Counts must therefore be kept in the
    /// matching list.
    /// </summary>
    protected enum GUIDELINE_MATCHMAKE
	{
		INVALID							 = 0x0000,

		UNREGISTER_GATHERING			 = 0x0001,				/* FPD単独 */
		END_PARTICIPATION				 = 0x0002,				/* FPD単独 */
		FIND_BY_ID						 = 0x0003,				/* FPD単独 */
		FIND_BY_OWNER					 = 0x0004,				/* FPD単独 */
		GET_SESSION_URLS				 = 0x0005,				/* FPD単独 */
		GET_DETAILED_PARTICIPANTS		 = 0x0006,				/* FPD単独 */
		UPDATE_SESSION_HOST				 = 0x0007,				/* FPD単独 */
		MIGRATE_GATHERING_OWNERSHIP		 = 0x0008,				/* FPD単独 */
		GET_PARTICIPANTS_URLS			 = 0x0009,				/* FPD単独 */

		AUTO_MATCHMAKE					 = 0x000A,				/* FPD, BDD */
		CREATE_MATCHMAKE_SESSION		 = 0x000B,				/* FPD, BDD */
		CREATE_PERSISTENT_GATHERING		 = 0x000C,				/* FPD, BDD */
		BROWSE_MATCHMAKE_SESSION		 = 0x000D,				/* FPD, BDD */
		JOIN_MATCHMAKE_SESSION			 = 0x000E,				/* FPD, BDD */
		JOIN_PERSISTENT_GATHERING		 = 0x000F,				/* FPD, BDD */

		CLOSE_PARTICIPATION				 = 0x0010,				/* FPD単独 */
		OPEN_PARTICIPATION				 = 0x0011,				/* FPD単独 */
		MODIFY_MATCHMAKESESSION_ATTRIBUTE= 0x0012,				/* FPD単独 */
		UPDATE_MATCHMAKESESSION_ATTRIBUTE= 0x0013,				/* FPD単独 */
		UPDATE_APPLICATION_BUFFER		 = 0x0014,				/* FPD単独 */
		UPDATE_MATCHMAKESESSION			 = 0x0015,				/* FPD単独 */
		UPDATE_NOTIFICATION_DATA		 = 0x0016,				/* FPD単独 */
		UPDATE_PERSISTENT_GATHERING		 = 0x0017,				/* FPD単独 */

		GET_FRIEND_NOTIFICATION_DATA	 = 0x0018,				/* FPD単独 */
		GET_PLAYING_SESSION				 = 0x0019,				/* FPD単独 */

		UPDATE_PRIVACY_SETTING			 = 0x001A,				/* FPD単独 */

		FIND_OFFICIAL_PERSISTENT_GATHERING		 = 0x001B,		/* FPD単独 */
		FIND_PERSISTENT_GATHERING_BY_GATHERINGID = 0x001C,		/* FPD単独 */
		FIND_PERSISTENT_GATHERING_BY_PARTICIPANT = 0x001D,		/* FPD単独 */
	};
	
	protected enum GUIDELINE_DATASTORE
	{
		INVALID							 = 0x0000,

		GET_RATING						 = 0x0001,				/* FPD単独 */
		RESET_RATING					 = 0x0002,				/* FPD単独 */

		DELETE_OBJECT					 = 0x0003,				/* FPD単独 (BDDは途中でログアウトするため) */

		GET_META						 = 0x0004,				/* FPD単独 */
		CHANGE_META						 = 0x0005,				/* FPD単独 */
		GET_OBJECT						 = 0x0006,				/* FPD単独 */
		POST_OBJECT						 = 0x0007,				/* FPD単独 */
		UPDATE_OBJECT					 = 0x0008,				/* FPD単独 */
		RATE_OBJECT						 = 0x0009,				/* FPD単独 */
		TOUCH_OBJECT					 = 0x000A,				/* FPD単独 */

		PERPETUATE_OBJECT				 = 0x000B,				/* FPD単独 */
		UNPERPETUATE_OBJECT				 = 0x000C,				/* FPD単独 */
		GET_PERSISTENCE_INFO			 = 0x000D,				/* FPD単独 */
		SEARCH_OBJECT					 = 0x000E,				/* FPD単独 */
	};
	
	protected enum GUIDELINE_RANKING
	{
		INVALID							 = 0x0000,

		RANKING_CLIENT					 = 0x0001,				/* FPD, BDD */
	};

    /// <summary>
    /// Newest-first history of GuidelineSafeCore calls, trimmed on each call to entries within 60
    /// seconds of the newest. Being static, all instances add to one shared count.
    /// </summary>
    protected static List<GUIDELINE_ACCESS_FREQUENCY> s_SafeGuidelineCoreList = new List<GUIDELINE_ACCESS_FREQUENCY>();
    /// <summary>
    /// Separate histories for the datastore, ranking and matchmake codes, whose enums reuse the
    /// same numbers as the facade codes.
    /// </summary>
    protected static List<GUIDELINE_ACCESS_FREQUENCY> s_SafeGuidelineDataStoreList = new List<GUIDELINE_ACCESS_FREQUENCY>();
    protected static List<GUIDELINE_ACCESS_FREQUENCY> s_SafeGuidelineRankingList = new List<GUIDELINE_ACCESS_FREQUENCY>();
    protected static List<GUIDELINE_ACCESS_FREQUENCY> s_SafeGuidelineMatchMakeList = new List<GUIDELINE_ACCESS_FREQUENCY>();

	// ------------------------------------------------------------------------------------
	// NEXユーティリティ
	// ------------------------------------------------------------------------------------
	private static uint s_Pid					   = 0;
	/// <summary>
	/// Written by the sync GetUniqueID, cleared when an async request fails to start, and set by
	/// Update when completion code 101 arrives.
	/// </summary>
	private static UInt64 s_Uid					   = 0;
	/// <summary>
	/// While true, each Awake allocates a fresh block of 64 station entries and replaces the static
	/// pointer. SetInitStationInfo(false) before a later Awake skips that allocation.
	/// </summary>
	private static bool s_InitStationInfo		   = true;								//!< 管理リストの初期化
	/// <summary>
	/// Set by the first Update that polls in a frame and cleared by LateUpdate, so the plugin is
	/// polled at most once per frame however many instances exist.
	/// </summary>
	public  static bool s_NexUpdateF			   = false;								//!< NEXライブラリの更新チェックフラグ

    /// <summary>
    /// Static, and rewritten by every Awake. When it is false, Update returns at once, so no
    /// polling or callbacks happen off that OS.
    /// </summary>
    private static bool m_isCafeOS = false;

	/// <summary>
	/// Count and max plus pointers to six parallel native arrays. UpdateExtNexPluginDX receives it
	/// by ref and reports completions through it.
	/// </summary>
	private static WiiUNexPlugin.WUNP_ASYNCRESULT_INT s_AsyncResult;
	private static WiiUNexPlugin.WUNP_NOTIFICATION_INT s_Notification;
	/// <summary>
	/// Station descriptors handed to the plugin by ref each poll. Awake sizes the block at 64
	/// entries, each with its own 32-byte name buffer.
	/// </summary>
	protected static WiiUNexPlugin.WUNP_STATION_INT s_StationResult;
	protected static WiiUNexPlugin.WUNP_DIRECTSTREAM_INT s_DirectStream;
	/// <summary>
	/// Managed copy of this frame's async completions. Other scripts can read it between Update and
	/// LateUpdate, which clears it.
	/// </summary>
	public  static List<WUNC_ASYNCRESULT> s_AsyncResultList = new List<WUNC_ASYNCRESULT>();
	public  static List<WUNC_NOTIFICATION> s_NotificationList = new List<WUNC_NOTIFICATION>();
	/// <summary>
	/// Managed view searched by GetStationInfoToSID and GetStationInfoToPID. Its array is sized to
	/// s_StationResult.max in Awake, and its count is copied as 0 there.
	/// </summary>
	public static WiiUNexPlugin.WUNP_STATION s_Station = new WiiUNexPlugin.WUNP_STATION();

	// ------------------------------------------------------------------------------------
	// NGSライブラリ
	// ------------------------------------------------------------------------------------
	public delegate void NGSLoginCB(bool ret, int async_num, uint pid, uint neterrcode, int returncode, uint async_id);
	public delegate void NGSLogoutCB(bool ret, int async_num, uint neterrcode, int returncode);
	public delegate void GetUIDCB(bool ret, int async_num, UInt64 uid, uint neterrcode, int returncode, uint async_id);

	/// <summary>
	/// Login callback function argument
	/// </summary>
	public struct LOGIN_ARG {
		public int async_num;       //!< asynctask number
		/// <summary>
		/// Passed by ref to the plugin's async call, which can set it. The copy stored in the
		/// pending list carries that value, and Update compares it with each completion's asyncId.
		/// </summary>
		public uint async_id;		//!< cancel_id
		public NGSLoginCB callback; //!< callback function
	}
	
	/// <summary>
	/// Logout callback function argument
	/// </summary>
	public struct LOGOUT_ARG {
		public int async_num;		//!< asynctask number
		public uint async_id;		//!< cancel_id
		public NGSLogoutCB callback;//!< callback function
	}

	/// <summary>
	/// GetNexUniqueID callback function argument
	/// </summary>
	public struct GETUID_ARG {
		public int async_num;         //!< asynctask number
		public uint async_id;		  //!< cancel_id
		public GetUIDCB callback;     //!< callback function
	}
	/// <summary>
	/// Pending async logins. An entry is added only when NGSLoginAsync starts successfully and is
	/// removed when Update dispatches a completion with the same async id.
	/// </summary>
	private static List<LOGIN_ARG>  s_NGSLoginAsyncArgList  = new List<LOGIN_ARG>();		//!< NGS Login管理用
	/// <summary>
	/// Pending async logouts, handled like s_NGSLoginAsyncArgList but matched on completion code
	/// 102.
	/// </summary>
	private static List<LOGOUT_ARG> s_NGSLogoutAsyncArgList = new List<LOGOUT_ARG>();		//!< NGS Logout管理用
	/// <summary>
	/// Pending async unique-ID requests, matched on completion code 101.
	/// </summary>
	private static List<GETUID_ARG> s_GetUIDArgList         = new List<GETUID_ARG>();       //!< GetUniqueID管理用

	/// <summary>
	/// NexInitializeCB
	/// This delegate returns the result of NexInitialize().
	/// </summary>
	public delegate void NexInitCB(bool ret, uint neterrcode, int returncode);            //!< Return Value Before Callback
	
	/// <summary>
	/// NexFinalizeCB
	/// This delegate returns the result of NexFinalize().
	/// </summary>
	public delegate void NexEndCB(bool ret, uint neterrcode, int returncode);             //!< Return Value Before Callback

	/// <summary>
	/// Function usage status.
	/// </summary>
	public enum NEX_USE_LIB {
		/// <summary>
		/// Bit flags meant to be OR-ed together. The combined value is what InitializeNex and
		/// FinalizeNex receive.
		/// </summary>
		SO   = 0x1,	                    //!< 暗号化処理を行なわない通信を行う場合
		SSL  = 0x2,	                    //!< 暗号化処理を行う通信を行う場合
		HTTP = 0x4	                    //!< HTTP通信を行う場合
	}

	/// <summary>
	/// NexInitialize argument
	/// </summary>
	public struct NEXINIT_ARG {
		public NexInitCB callback;	    //!< NexInitializeCB
	}
	
	/// <summary>
	/// NexFinalize callback function argument
	/// </summary>
	public struct NEXEND_ARG {
		public NexEndCB callback;     //!< callback function
	}

	/// -------------------------------------------------------------
	/// <summary>
    /// callback的なの
	/// </summary>
	/// -------------------------------------------------------------
	public struct WUNC_ASYNCRESULT {
		/// <summary>
		/// Operation code of the completion: 100 is login, 101 is unique ID, 102 is logout. -1 is
		/// the value Awake writes into unused slots, and the dispatch switch skips any other code.
		/// </summary>
		public int num;
		public uint netErrCode;
		public int returnCode;
		public uint asyncId;
		/// <summary>
		/// Native pointer to result data. The login case reads a 32-bit pid from it and the
		/// unique-ID case a 64-bit id. A zero pointer means no value is read.
		/// </summary>
		public IntPtr pParam1;
		public IntPtr pParam2;
	};

	public struct WUNC_NOTIFICATION {
		/// <summary>
		/// Awake initialises every slot's type to -1 before the plugin writes any notifications.
		/// </summary>
		public int type;
		public IntPtr pParam1;
		public IntPtr pParam2;
		public IntPtr pParam3;
	};

	// ------------------------------------------------------------------------------------
	// Mono使わない
	// ------------------------------------------------------------------------------------
	#region Mono
	// ========================================================================
	// Mono-起動
	// ========================================================================
	public virtual void Awake()
	{
		// unsigned->PHP/PHP3の場合に-1と判定してしまうため
		m_uMemSize								   = (uint)(m_MemSize * 1024);
		// Both inspector sizes become byte counts here. With the defaults 2448 and 400 this gives
		// 2,506,752 and 409,600.
		m_uReserveMemSize						   = (uint)(m_ReserveMemSize * 1024);

		// NGS Info
		m_NgsInfo.gameServerId					   = Convert.ToUInt32(m_GameServerId, 16);
		// The access key travels as a char array. gameServerId above is the base-16 parse of
		// m_GameServerId, so startup fails here on non-hex text.
		m_NgsInfo.pAccessKey					   = m_AccessKey.ToCharArray();
		m_NgsInfo.timeOut						   = (uint)m_TimeOut;
		
		// Result
		m_NetErrCode							   = 0;
		m_ReturnCode							   = 0;

        // Check CafeOs
        m_isCafeOS = SystemInfo.operatingSystem.ToUpper().Contains("CAFE OS");

		// 非同期処理通知管理
		s_AsyncResult.count						   = 0;
		// Twenty slots per parallel array. The plugin's count tells how many of them
		// CalcAsyncResult turns into list entries.
		s_AsyncResult.max						   = 20;
		// 4 bytes × 20 slots = 80 bytes, and the same size is used for all six arrays.
		int size								   = Marshal.SizeOf(typeof(int)) * (int)s_AsyncResult.max;
		// Each Awake allocates a new set and overwrites these static pointers, so the plugin works
		// with the arrays from whichever instance woke last.
		s_AsyncResult.pNum						   = Marshal.AllocHGlobal(size);
		s_AsyncResult.pNetErrCode				   = Marshal.AllocHGlobal(size);
		s_AsyncResult.pReturnCode				   = Marshal.AllocHGlobal(size);
		s_AsyncResult.pAsyncId					   = Marshal.AllocHGlobal(size);
		s_AsyncResult.pParam1					   = Marshal.AllocHGlobal(size);
		s_AsyncResult.pParam2					   = Marshal.AllocHGlobal(size);

		int[] initNums							   = new int[s_AsyncResult.max];
		int[] initErrCodes						   = new int[s_AsyncResult.max];
		int[] init								   = new int[s_AsyncResult.max];
		for (int i = 0; i < s_AsyncResult.max; i++)
		{
			// -1 marks an empty op-code slot, which the dispatch switch in Update ignores.
			initNums[i]							   = -1;
			// The chained assignment zeroes both the error-code array and the shared zero array
			// used for the other four fields.
			initErrCodes[i] = init[i]			   = 0;
		}
		// Marshal.Copy writes max ints starting at offset 0 of each unmanaged array, priming every
		// slot before the first poll.
		Marshal.Copy(initNums, 0,   s_AsyncResult.pNum,		    (int)s_AsyncResult.max);
		Marshal.Copy(initErrCodes,0,s_AsyncResult.pNetErrCode,  (int)s_AsyncResult.max);
		Marshal.Copy(init,0,		s_AsyncResult.pReturnCode,  (int)s_AsyncResult.max);
		Marshal.Copy(init,0,		s_AsyncResult.pAsyncId,	    (int)s_AsyncResult.max);
		Marshal.Copy(init,0,		s_AsyncResult.pParam1,	    (int)s_AsyncResult.max);
		Marshal.Copy(init,0,		s_AsyncResult.pParam2,	    (int)s_AsyncResult.max);

		// 通知管理
		s_Notification.count					   = 0;
		// Notifications use their own 20-slot set of four parallel arrays.
		s_Notification.max						   = 20;
		size									   = Marshal.SizeOf(typeof(int)) * (int)s_Notification.max;
		s_Notification.pType					   = Marshal.AllocHGlobal(size);
		s_Notification.pParam1					   = Marshal.AllocHGlobal(size);
		s_Notification.pParam2					   = Marshal.AllocHGlobal(size);
		s_Notification.pParam3					   = Marshal.AllocHGlobal(size);

		int[] initNotification					   = new int[s_Notification.max];
		init									   = new int[s_Notification.max];
		for (int i = 0; i < s_Notification.max; i++)
		{
			// -1 as the initial type marks a slot that has never been written.
			initNotification[i]					   = -1;
			init[i]								   = 0;
		}
		Marshal.Copy(initNotification, 0, s_Notification.pType,  (int)s_Notification.max);
		Marshal.Copy(init, 0, s_Notification.pParam1,			 (int)s_Notification.max);
		Marshal.Copy(init, 0, s_Notification.pParam2,			 (int)s_Notification.max);
		Marshal.Copy(init, 0, s_Notification.pParam3,			 (int)s_Notification.max);

		if (s_InitStationInfo == true) 
		{
			// NEX管理クライアントリスト
			s_StationResult.count				   = 0;
			// 64 station descriptors, each the marshalled size of WUNP_STATIONINFO_INT, allocated
			// as one contiguous block.
			s_StationResult.max					   = 64;
			size								   = Marshal.SizeOf(typeof(WiiUNexPlugin.WUNP_STATIONINFO_INT));
			s_StationResult.pInfo				   = Marshal.AllocHGlobal(size * (int)s_StationResult.max);
			// Each descriptor gets a separate 32-byte unmanaged buffer for its player name.
			int size_char						   = 32;
			// pptr walks the block one descriptor (size bytes) at a time, using 32-bit address
			// arithmetic through ToInt32.
			IntPtr pptr							   = new IntPtr(s_StationResult.pInfo.ToInt32());
			// One managed struct serves as a template, and only its pPlayerName changes each pass.
			// StructureToPtr with fDeleteOld false writes it into the slot without freeing
			// anything there.
			WiiUNexPlugin.WUNP_STATIONINFO_INT stationInfo = new WiiUNexPlugin.WUNP_STATIONINFO_INT();
			for (int i = 0; i < s_StationResult.max; i++)
			{
				stationInfo.pPlayerName			   = Marshal.AllocHGlobal(size_char);
				Marshal.StructureToPtr(stationInfo, pptr, false);
				pptr						= new IntPtr(pptr.ToInt32() + size);
			}
			
			// count is 0 at this point, so the lookup methods find nothing until s_Station.count
			// is raised.
			s_Station.count						   = s_StationResult.count;
			s_Station.max						   = s_StationResult.max;
			s_Station.pInfo						   = new WiiUNexPlugin.WUNP_STATIONINFO[s_StationResult.max];
		}
		
		// ダイレクト通信管理リスト
		s_DirectStream.count					   = 0;
		// 64 direct-stream entries, laid out like the station block.
		s_DirectStream.max						   = 64;
		size									   = Marshal.SizeOf(typeof(WiiUNexPlugin.WUNP_DIRECTSTREAMDATA_INT));
		// Allocated by the first Awake only; later instances share the static buffers.
		if (s_DirectStream.pData == IntPtr.Zero)
		{
			s_DirectStream.pData					   = Marshal.AllocHGlobal(size * (int)s_DirectStream.max);
			// 32,768 bytes per stream buffer, so the 64 buffers come to 2,097,152 bytes plus the
			// descriptor block.
			int size_buf							   = 32768;
			// Same pointer walk as the station block: the descriptor template is rewritten into
			// each slot with a new pBuf.
			IntPtr streamPtr						   = new IntPtr(s_DirectStream.pData.ToInt32());
			WiiUNexPlugin.WUNP_DIRECTSTREAMDATA_INT streamData    = new WiiUNexPlugin.WUNP_DIRECTSTREAMDATA_INT();
			for (int i = 0; i < s_DirectStream.max; i++)
			{
				streamData.pBuf						   = Marshal.AllocHGlobal(size_buf);
				Marshal.StructureToPtr(streamData, streamPtr, false);
				streamPtr							   = new IntPtr(streamPtr.ToInt32() + size);
			}
		}
	}

	// ========================================================================
	// Mono-Start
	// ========================================================================
	public virtual void Start()
	{
	}


	#endregion


#pragma warning restore 0219	// 代入されているが、一度もその値が使用されていないという警告の非表示

	// ========================================================================
	// Mono-Update
	// ========================================================================
	public virtual void Update()
	{
        // CafeOs以外では動作しないようにする
        if (m_isCafeOS == false) return;

		if (s_NexUpdateF == true) return;	// 既に更新チェック済み

		// Set before the plugin call, so the Update of every other instance this frame returns at
		// the check above. LateUpdate clears it.
		s_NexUpdateF							   = true;
		// err and returncode describe the polling call itself. They are only logged and do not
		// stop the dispatch below.
		uint err								   = 0;
		int returncode                             = 0;

		// ------------------------------------------------------
		// NEXからの通知
		// ------------------------------------------------------
		WiiUNexPlugin.UpdateExtNexPluginDX(ref s_Notification, ref s_AsyncResult, ref s_StationResult, ref s_DirectStream, ref err, ref returncode);
		if (err != 0) {
			WUNC_LOG("WUNC:: *** NetworkErrorCode:" + err);
			WUNC_LOG("WUNC:: *** ReturnCode      :0x" + returncode.ToString("x"));
		}

		// ------------------------------------------------------
		// 非同期処理 完了
		// ------------------------------------------------------
		int count = (int)s_AsyncResult.count;
		if (count >= (int)s_AsyncResult.max) {
			count = (int)s_AsyncResult.max;
		}
		if (count > 0) {
			// Rebuilds s_AsyncResultList from the native arrays, then each entry is dispatched by
			// its num code.
			CalcAsyncResult();
			foreach (WUNC_ASYNCRESULT async in s_AsyncResultList) {
				switch (async.num) {
				case -1: // INVALID
				default: // それ以外は処理せず、スルー
					break;

				// ==================================================
				// NGSLoginAsync
				// ==================================================
				case 100:
					WUNC_LOG("LoginAsync End res.asyncId:" + async.asyncId.ToString());
					WUNC_LOG("s_NGSLoginAsyncArgList.Count:" + s_NGSLoginAsyncArgList.Count);
					// Walks backwards so that removing an entry doesn't shift the ones still to
					// visit. Every pending login with a matching async_id is completed.
					for (int i = s_NGSLoginAsyncArgList.Count - 1; i >= 0; --i) {
						if (s_NGSLoginAsyncArgList[i].async_id == async.asyncId) {
							bool ret  = false;
							// Reset first, so a network error or a zero pParam1 leaves the pid at
							// 0.
							s_Pid     = 0;
							// These go to the polling instance's fields, and the callback receives
							// the same values.
							m_NetErrCode = async.netErrCode;
							m_ReturnCode = async.returnCode;
							if (m_NetErrCode != 0) {
								ret = false;
								WUNC_LOG("WUNC:: *** NetworkErrorCode:" + m_NetErrCode);
								WUNC_LOG("WUNC:: *** ReturnCode      :0x" + m_ReturnCode.ToString("x"));
							}
							else {
								ret = true;
								// Success with a zero pointer still reports ret true with pid 0.
								if (async.pParam1.ToInt32() != 0) {
									s_Pid = (uint)Marshal.ReadInt32(async.pParam1);
								}
							}
							// The callback gets the shared s_Pid, which at this moment holds this
							// completion's pid.
							if (s_NGSLoginAsyncArgList[i].callback != null) {
								s_NGSLoginAsyncArgList[i].callback(ret, s_NGSLoginAsyncArgList[i].async_num, s_Pid, m_NetErrCode, m_ReturnCode, s_NGSLoginAsyncArgList[i].async_id);
							}
							// The request is dropped after its callback, so a completion can't
							// fire it twice in later frames.
							s_NGSLoginAsyncArgList.Remove(s_NGSLoginAsyncArgList[i]);
							WUNC_LOG("s_NGSLoginAsyncArgList Remove Count:" + s_NGSLoginAsyncArgList.Count);
						}
					}
					break;
					
				// ==================================================
				// NGSGetUniqueIDAsync
				// ==================================================
				case 101:
					WUNC_LOG("GetUniqueIDAsync End res.asyncId:" + async.asyncId.ToString());
					WUNC_LOG("s_GetUIDArgList.Count:" + s_GetUIDArgList.Count);
					for (int i = s_GetUIDArgList.Count - 1; i >= 0; --i) {
						if (s_GetUIDArgList[i].async_id == async.asyncId)
						{
							bool ret		= false;
							// Reset so a failed or pointer-less completion reports uid 0.
							s_Uid			= 0;
							m_NetErrCode	= async.netErrCode;
							m_ReturnCode	= async.returnCode;
							if (async.netErrCode != 0) {
								WUNC_LOG("WUNC:: *** NetworkErrorCode:" + m_NetErrCode);
								WUNC_LOG("WUNC:: *** ReturnCode      :0x" + m_ReturnCode.ToString("x"));
							}
							else {
								ret = true;
								// pParam1 points to a 64-bit id, read with ReadInt64 and
								// reinterpreted as unsigned.
								if (async.pParam1.ToInt64() != 0) {
									s_Uid = (UInt64)Marshal.ReadInt64(async.pParam1);
								}
							}
							if (s_GetUIDArgList[i].callback != null) {
								// Called with the shared s_Uid and this completion's error codes,
								// then the entry is removed from the pending list.
								s_GetUIDArgList[i].callback(ret, s_GetUIDArgList[i].async_num, s_Uid, m_NetErrCode, m_ReturnCode, s_GetUIDArgList[i].async_id);
							}
							s_GetUIDArgList.Remove(s_GetUIDArgList[i]);
							WUNC_LOG("s_GetUIDArgList Remove Count:" + s_GetUIDArgList.Count);
						}
					}
					break;
					
				// ==================================================
				// NGSLogoutAsync
				// ==================================================
				case 102:
					WUNC_LOG("LogoutAsync End res.asyncId:" + async.asyncId.ToString());
					WUNC_LOG("s_NGSLogoutAsyncArgList.Count:" + s_NGSLogoutAsyncArgList.Count);
					// Same backward match-and-remove as the login case. No id is read here, and
					// success again depends only on the network error code.
					for (int i = s_NGSLogoutAsyncArgList.Count - 1; i >= 0; --i) {
						if (s_NGSLogoutAsyncArgList[i].async_id == async.asyncId)
						{
							bool ret = false;
							m_NetErrCode = async.netErrCode;
							m_ReturnCode = async.returnCode;
							if (m_NetErrCode != 0) {
								ret = false;
								WUNC_LOG("WUNC:: *** NetworkErrorCode:" + m_NetErrCode);
								WUNC_LOG("WUNC:: *** ReturnCode      :0x" + m_ReturnCode.ToString("x"));
							}
							else {
								ret = true;
							}
							if (s_NGSLogoutAsyncArgList[i].callback != null) {
								s_NGSLogoutAsyncArgList[i].callback(ret, s_NGSLogoutAsyncArgList[i].async_num, m_NetErrCode, m_ReturnCode);
							}
							s_NGSLogoutAsyncArgList.Remove(s_NGSLogoutAsyncArgList[i]);
							WUNC_LOG("s_NGSLogoutAsyncArgList Remove Count:" + s_NGSLogoutAsyncArgList.Count);
						}
					}
					break;
				}
			}
		}
			
		// ------------------------------------------------------
		// NEX通知
		// ------------------------------------------------------
		if (s_Notification.count != 0)
		{
			count = (int)s_Notification.count;
			if (count >= (int)s_Notification.max)
				count = (int)s_Notification.max;
			
			// CalcNotificationResult copies all max slots rather than count. Slots at or past
			// s_Notification.count hold whatever the native arrays last contained.
			CalcNotificationResult();
		}
	}

	// ========================================================================
	// Mono-late update
	// ========================================================================
	public virtual void LateUpdate()
	{
		// Clears only when a poll happened this frame. It zeroes the counts the plugin reads on
		// the next UpdateExtNexPluginDX and empties both managed lists.
		if (s_NexUpdateF == true) {
			s_NexUpdateF						   = false;	// 更新チェック済みフラグクリア
			s_AsyncResult.count					   = 0;
			s_AsyncResultList.Clear();
			s_Notification.count				   = 0;
			s_NotificationList.Clear();
		}
	}
	
	/// <summary>
	/// Copies every slot of the six native arrays into managed arrays, then appends entries for the
	/// first count slots. Ids and error codes are stored as int and cast to uint, so -1 would
	/// become 4294967295.
	/// </summary>
	private static void CalcAsyncResult()
	{
		int[] num = new int[s_AsyncResult.max];
		Marshal.Copy(s_AsyncResult.pNum, num, 0, (int)s_AsyncResult.max);
		
		int[] errCode = new int[s_AsyncResult.max];
		Marshal.Copy(s_AsyncResult.pNetErrCode, errCode, 0, (int)s_AsyncResult.max);

		int[] returnCode = new int[s_AsyncResult.max];
		Marshal.Copy(s_AsyncResult.pReturnCode, returnCode, 0, (int)s_AsyncResult.max);
		
		int[] asyncId = new int[s_AsyncResult.max];
		Marshal.Copy(s_AsyncResult.pAsyncId, asyncId, 0, (int)s_AsyncResult.max);
		
		IntPtr[] param1 = new IntPtr[s_AsyncResult.max];
		Marshal.Copy(s_AsyncResult.pParam1, param1, 0, (int)s_AsyncResult.max);
		
		IntPtr[] param2 = new IntPtr[s_AsyncResult.max];
		Marshal.Copy(s_AsyncResult.pParam2, param2, 0, (int)s_AsyncResult.max);
		
		WUNC_ASYNCRESULT[] asyncResults = new WUNC_ASYNCRESULT[s_AsyncResult.max];	// 値返却用

		// Cleared first, so the list holds only the latest poll's completions.
		s_AsyncResultList.Clear();
		for (int i = 0; i < (int)s_AsyncResult.count; ++i)
		{
			asyncResults[i].num		= num[i];
			asyncResults[i].netErrCode = (uint)errCode[i];
			asyncResults[i].returnCode = returnCode[i];
			asyncResults[i].asyncId	= (uint)asyncId[i];
			asyncResults[i].pParam1	= param1[i];
			asyncResults[i].pParam2	= param2[i];

			s_AsyncResultList.Add(asyncResults[i]);
		}
	}
	
	/// <summary>
	/// Builds one list entry for each of the max notification slots, in slot order, regardless of
	/// the reported count.
	/// </summary>
	private static void CalcNotificationResult()
	{
		int[] type			= new int[s_Notification.max];
		Marshal.Copy(s_Notification.pType, type, 0, (int)s_Notification.max);

		IntPtr[] param1		= new IntPtr[s_Notification.max];
		Marshal.Copy(s_Notification.pParam1, param1, 0, (int)s_Notification.max);
		
		IntPtr[] param2		= new IntPtr[s_Notification.max];
		Marshal.Copy(s_Notification.pParam2, param2, 0, (int)s_Notification.max);

		IntPtr[] param3		= new IntPtr[s_Notification.max];
		Marshal.Copy(s_Notification.pParam3, param3, 0, (int)s_Notification.max);

		WUNC_NOTIFICATION[] notifications	= new WUNC_NOTIFICATION[s_Notification.max];	// 値返却用
		s_NotificationList.Clear();
		for (int i = 0; i < s_Notification.max; ++i)
		{
			notifications[i].type   = type[i];
			notifications[i].pParam1 = param1[i];
			notifications[i].pParam2 = param2[i];
			notifications[i].pParam3 = param3[i];

			s_NotificationList.Add(notifications[i]);
		}
	}

	// ------------------------------------------------------------------------------------
	// WUNCエントリ関数
	// ------------------------------------------------------------------------------------

	// ========================================================================
	// NxInit
	// ========================================================================
	/// <summary>
	/// NexInitialize
	/// This function starts the NEX server.
	/// </summary>
	/// <param name="arg">NexInitialize()arg.</param>
	/// <returns>void.</returns>
	/// -------------------------------------------------------------
	public void NexInit(NEXINIT_ARG arg)
	{
		bool ret = false;
		// Without a callback nothing is initialised; the call only logs and returns.
		if (arg.callback == null) {
			WUNC_LOG("WUNC_Core::NexInit: Error! no callback");
			return;
		}
			
		// Uses the byte sizes prepared in Awake and the current m_Uselib. Errors land in this
		// instance's fields, and the callback runs before NexInit returns.
		ret = NexInit(m_uMemSize, m_uReserveMemSize, (int)m_Uselib, ref m_NetErrCode, ref m_ReturnCode);
		arg.callback(ret, m_NetErrCode, m_ReturnCode);
	}
	
	/// <summary>
	/// NexInitialize
	/// This function starts the NEX server.
	/// </summary>
	/// <returns>If Success Return [TRUE].</returns>
	/// -------------------------------------------------------------
	public bool NexInit()
	{
		bool ret = false;
		
		ret = NexInit(m_uMemSize, m_uReserveMemSize, (int)m_Uselib, ref m_NetErrCode, ref m_ReturnCode);
		return ret;
	}

	/// <summary>
	/// NexInitialize
	/// This function starts the NEX server.
	/// </summary>
	/// <param name="memSize">Use Memory Size</param>
	/// <param name="resmemSize">Reserv Memory Size</param>
	/// <param name="useLib">Function usage status(If use SSL,SO,HTTP,Specification=>[NEX_USE_LIB_SSL | NEX_USE_LIB_SO | NEX_USE_LIB_HTTP])</param>
	/// <param name="neterrcode">ret=false ErrorCode</param>
	/// <returns>If Success Return [TRUE].</returns>
	/// -------------------------------------------------------------
	public bool NexInit(uint memSize, uint resmemSize, int useLib, ref uint neterrcode, ref int returncode)
	{
		bool ret = false;
		// The stored sizes and flags are replaced before InitializeNex runs. Later NexEnd calls
		// and the automatic init in Login reuse them even if this call fails.
		m_uMemSize								   = memSize;
		m_uReserveMemSize						   = resmemSize;
		m_Uselib								   = (NEX_USE_LIB)useLib;
		ret										   = WiiUNexPlugin.InitializeNex(memSize, resmemSize, (uint)useLib, ref neterrcode, ref returncode);
		return ret;
	}

	// ========================================================================
	// NxEnd
	// ========================================================================
	/// <summary>
	/// NexFinalize
	/// This function frees the NEX server.
	/// </summary>
	/// <param name="arg">NexFinalize()arg.</param>
	/// <returns>void.</returns>
	/// -------------------------------------------------------------
	public void NexEnd(NEXEND_ARG arg)
	{
		bool ret = false;
		if (arg.callback == null) {
			WUNC_LOG("WUNC_Core::NexEnd: Error! no callback");
			return;
		}
			
		// Finalizes with m_Uselib, which NexInit last set or the inspector supplied.
		ret = NexEnd((int)m_Uselib, ref m_NetErrCode, ref m_ReturnCode);
		arg.callback(ret, m_NetErrCode, m_ReturnCode);
	}

	/// <summary>
	/// NexFinalize
	/// This function frees the NEX server.
	/// </summary>
	/// <returns>If Success Return [TRUE].</returns>
	/// -------------------------------------------------------------
	public bool NexEnd()
	{
		bool ret = false;
		
		ret = NexEnd((int)m_Uselib, ref m_NetErrCode, ref m_ReturnCode);
		return ret;
	}

	/// <summary>
	/// NexFinalize
	/// This function frees the NEX server.
	/// </summary>
	/// <param name="useLib">Function usage status(If use SSL,SO,HTTP,Specification=>[NEX_USE_LIB_SSL | NEX_USE_LIB_SO | NEX_USE_LIB_HTTP])</param>
	/// <param name="neterrcode">ret=false ErrorCode</param>
	/// <returns>If Success Return [TRUE].</returns>
	/// -------------------------------------------------------------
	public bool NexEnd(int useLib, ref uint neterrcode, ref int returncode)
	{
		bool ret								   = false;
		ret										   = WiiUNexPlugin.FinalizeNex((uint)useLib, ref neterrcode, ref returncode);
		return ret;
	}
	
	// ========================================================================
	// Login
	// ========================================================================
	/// <summary>
	/// NGSLogin on sync
	/// </summary>
	/// <param name="arg">The callback function</param>
	/// <returns>void.</returns>
	/// -------------------------------------------------------------
	public void Login(LOGIN_ARG arg)
	{
		bool ret = false;
		if (arg.callback == null) {
			WUNC_LOG("WUNC_Core::Login: Error! no callback");
			return;
		}
		
		// Synchronous: the callback runs before this method returns, with s_Pid as written by
		// NGSLogin.
		ret = Login(ref s_Pid, ref m_NetErrCode, ref m_ReturnCode);
		arg.callback(ret, arg.async_num, s_Pid, m_NetErrCode, m_ReturnCode, arg.async_id);
	}

	/// <summary>
	/// NGSLogin on sync
	/// </summary>
	/// <returns>NGSLoginに成功したらTrue</returns>
	/// -------------------------------------------------------------
	public bool Login()
	{
		bool ret = false;
		
		ret = Login(ref s_Pid, ref m_NetErrCode, ref m_ReturnCode);
		return ret;
	}

	/// <summary>
	/// NGSLogin on sync
	/// This function connects to the NEX server.
	/// The server for connection is specified by GameServerID and AccessKey.
	/// </summary>
	/// <returns>ログインに成功したらTrueを返す．</returns>
	/// -------------------------------------------------------------
	public bool Login(ref uint pid, ref uint neterrcode, ref int returncode)
	{
		bool ret = false;
		// Initializes NEX on demand with the stored settings. A failed init returns false without
		// a login attempt, and the init's codes are left in neterrcode and returncode.
		if (WiiUNexPlugin.IsInitializedNex() == false) {
			ret = NexInit(m_uMemSize, m_uReserveMemSize, (int)m_Uselib, ref neterrcode, ref returncode);
			if (ret == false)
				return ret;
		}
		
		ret = WiiUNexPlugin.NGSLogin(m_NgsInfo, ref pid, ref neterrcode, ref returncode);
        // The attempt is recorded for the one-minute count on success or when a network error code
        // is set. A false result with code 0 is not recorded.
        if (ret == true)
        {
            GuidelineSafeCore((int)GUIDELINE_FACADE.TEST_CONNECTIVITY);
        }
        else if (neterrcode != 0)
        {
            GuidelineSafeCore((int)GUIDELINE_FACADE.TEST_CONNECTIVITY);
        }

		WUNC_LOG("WUNC::NGS Login res:" + ret);
		return ret;
	}
	
	/// <summary>
	/// NGSLogin on async
	/// This function connects to the NEX server.
	/// The server for connection is specified by GameServerID and AccessKey.
	/// </summary>
	/// <param name="arg">The callback function</param>
	public void LoginAsync(LOGIN_ARG arg)
	{
		bool ret = false;
		if (arg.callback == null) {
			WUNC_LOG("WUNC_Core::LoginAsync: Error! no callback");
			return;
		}
		
		// Cleared first, so any failure callback from this call reports pid 0.
		s_Pid									   = 0;
		if (WiiUNexPlugin.IsInitializedNex() == false)
		{
			// A failed automatic init is reported through the callback at once, and nothing is
			// queued.
			ret									   = NexInit(m_uMemSize, m_uReserveMemSize, (int)m_Uselib, ref m_NetErrCode, ref m_ReturnCode);
			if (ret == false) {
				arg.callback(ret, arg.async_num, s_Pid, m_NetErrCode, m_ReturnCode, arg.async_id);
				return;
			}
		}	
		
		// arg is a local copy, so the async id the plugin writes lives in the copy that is queued
		// below for Update to match against completion code 100.
		ret = WiiUNexPlugin.NGSLoginAsync(m_NgsInfo, ref m_NetErrCode, ref m_ReturnCode, ref arg.async_id);
        if (ret == true)
        {
            GuidelineSafeCore((int)GUIDELINE_FACADE.TEST_CONNECTIVITY);

            s_NGSLoginAsyncArgList.Add(arg);
            WUNC_LOG("s_NGSLoginAsyncArgList Add Count:" + s_NGSLoginAsyncArgList.Count);
        }
        else
        {
            if (m_NetErrCode != 0)
            {
                GuidelineSafeCore((int)GUIDELINE_FACADE.TEST_CONNECTIVITY);
            }
            // A request that fails to start is not queued, so no later completion will invoke this
            // callback.
            arg.callback(ret, arg.async_num, s_Pid, m_NetErrCode, m_ReturnCode, arg.async_id);
        }
	}
	
	/// <summary>
	/// NGSLogin on async
	/// This function connects to the NEX server.
	/// The server for connection is specified by GameServerID and AccessKey.
	/// </summary>
	/// <returns>ログインに成功したらTrueを返す．</returns>
	protected bool LoginAsync(ref LOGIN_ARG arg)
	{
		// Works like the public form, but the caller's arg receives the async id and the result
		// comes back as a bool. When starting fails, the callback is not called.
		bool ret = false;
		if (arg.callback == null) {
			WUNC_LOG("WUNC::LoginAsync(ref): Error! no callback");
			return ret;
		}
		
		s_Pid									   = 0;
		if (WiiUNexPlugin.IsInitializedNex() == false)
		{
			ret									   = NexInit(m_uMemSize, m_uReserveMemSize, (int)m_Uselib, ref m_NetErrCode, ref m_ReturnCode);
			if (ret == false)
				return ret;
		}
        // Recorded here before the request and again on success or network error. One successful
        // call therefore adds two TEST_CONNECTIVITY entries, and six calls within a minute exceed
        // the limit of 10.
        GuidelineSafeCore((int)GUIDELINE_FACADE.TEST_CONNECTIVITY);
		
		ret = WiiUNexPlugin.NGSLoginAsync(m_NgsInfo, ref m_NetErrCode, ref m_ReturnCode, ref arg.async_id);
		if (ret == true)
        {
			GuidelineSafeCore((int)GUIDELINE_FACADE.TEST_CONNECTIVITY);

			s_NGSLoginAsyncArgList.Add(arg);
			WUNC_LOG("s_NGSLoginAsyncArgList Add Count:" + s_NGSLoginAsyncArgList.Count);
		}
		else if (m_NetErrCode != 0)
        {
			GuidelineSafeCore((int)GUIDELINE_FACADE.TEST_CONNECTIVITY);
		}
		
		return ret;
	}
	
	// ========================================================================
	// Logout
	// ========================================================================
	/// <summary>
	/// NGSLogout on sync
	/// This function disconnects from the NEX server.
	/// </summary>
	/// <param name="arg">logout_ret:returnValue</param>
	/// <returns>void.</returns>
	/// -------------------------------------------------------------
	public void Logout(LOGOUT_ARG arg)
	{
		bool ret = false;
		if (arg.callback == null) {
			WUNC_LOG("WUNC_Core::Logout: Error! no callback");
			return;
		}
		
		// Synchronous: the callback receives NGSLogout's result and codes before this method
		// returns.
		ret = Logout(ref m_NetErrCode, ref m_ReturnCode);
		arg.callback(ret, arg.async_num, m_NetErrCode, m_ReturnCode);
	}

	/// <summary>
	/// NGSLogout on sync
	/// This function disconnects from the NEX server.
	/// </summary>
	/// <returns>ログアウトに成功したらTrueを返す．</returns>
	/// -------------------------------------------------------------
	public bool Logout(ref uint neterrcode, ref int returncode)
	{
		bool ret = false;
		ret = WiiUNexPlugin.NGSLogout(ref neterrcode, ref returncode);
		WUNC_LOG("WUNC::NGS Logout res:" + ret);
		return ret;
	}

	/// <summary>
	/// NGSLogout on async
	/// This function disconnects from the NEX server.
	/// </summary>
	/// <param name="arg">logout_ret:returnValue</param>
	/// <returns>void.</returns>
	/// -------------------------------------------------------------
	public void LogoutAsync(LOGOUT_ARG arg)
	{
		bool ret = false;
		if (arg.callback == null) {
			WUNC_LOG("WUNC::LogoutAsync: Error! no callback");
			return;
		}
		
		// Logouts are not recorded in the guideline history. A started request is queued for
		// Update's code 102 case.
		ret = WiiUNexPlugin.NGSLogoutAsync(ref m_NetErrCode, ref m_ReturnCode, ref arg.async_id);
		if (ret == true) {
			s_NGSLogoutAsyncArgList.Add(arg);
			WUNC_LOG("s_NGSLogoutAsyncArgList Add Count:" + s_NGSLogoutAsyncArgList.Count);
		}
		else {
			// A logout that fails to start reports at once through the callback and is not queued.
			arg.callback(ret, arg.async_num, m_NetErrCode, m_ReturnCode);
		}
	}

	/// <summary>
	/// NGSLogout on async
	/// This function disconnects from the NEX server.
	/// </summary>
	/// <returns>ログアウトに成功したらTrueを返す．</returns>
	/// -------------------------------------------------------------
	protected bool LogoutAsync(ref LOGOUT_ARG arg)
	{
		bool ret = false;
		if (arg.callback == null) {
			WUNC_LOG("WUNC::LogoutAsync(ref): Error! no callback");
			return ret;
		}
		
		// On failure this returns false without invoking the callback, unlike the public
		// LogoutAsync.
		ret = WiiUNexPlugin.NGSLogoutAsync(ref m_NetErrCode, ref m_ReturnCode, ref arg.async_id);
		if (ret == true) {
			s_NGSLogoutAsyncArgList.Add(arg);
			WUNC_LOG("s_NGSLogoutAsyncArgList Add Count:" + s_NGSLogoutAsyncArgList.Count);
		}

		return ret;
	}
	
	// ========================================================================
	// GetUniqueID
	// ========================================================================
	/// <summary>
	/// NGSGetUniqueID on sync
	/// This function gets the Unique ID from NEX.
	/// </summary>
	/// <param name="arg">get unique id info</param>
	/// -------------------------------------------------------------
	public void GetUniqueID(GETUID_ARG arg)
	{
		bool ret = false;
		if (arg.callback == null) {
			WUNC_LOG("WUNC_Core::GetUniqueID: Error! no callback");
			return;
		}
		
		// Synchronous: the callback gets s_Uid as written by GetNexUniqueID.
		ret = GetUniqueID(ref s_Uid, ref m_NetErrCode, ref m_ReturnCode);
		arg.callback(ret, arg.async_num, s_Uid, m_NetErrCode, m_ReturnCode, arg.async_id);
	}

	/// <summary>
	/// NGSGetUniqueID on sync
	/// This function gets the Unique ID from NEX.
	/// </summary>
	/// <returns>If Success Return [TRUE].</returns>
	/// -------------------------------------------------------------
	public bool GetUniqueID()
	{
		bool ret = false;
		
		ret = GetUniqueID(ref s_Uid, ref m_NetErrCode, ref m_ReturnCode);
		return ret;
	}

	/// <summary>
	/// NGSGetUniqueID on sync
	/// This function gets the Unique ID from NEX.
	/// </summary>
	/// <param name="uid">Value of NEX unique ID acquired</param>
	/// <param name="neterrcode">0=Success else=Error</param>
	/// <returns>If Success Return [TRUE].</returns>
	/// -------------------------------------------------------------
	public bool GetUniqueID(ref UInt64 uid, ref uint neterrcode, ref int returncode)
	{
		bool ret = false;
        // Counted both before the call and again on success or network error, so each successful
        // call adds two ACQUIRE_NEX_UNIQUEID entries; six in a minute pass the limit of 10.
        GuidelineSafeCore((int)GUIDELINE_FACADE.ACQUIRE_NEX_UNIQUEID);

		ret = WiiUNexPlugin.GetNexUniqueID(ref uid, ref neterrcode, ref returncode);
        if (ret == true)
        {
            GuidelineSafeCore((int)GUIDELINE_FACADE.ACQUIRE_NEX_UNIQUEID);
        }
        else if (neterrcode != 0)
        {
            GuidelineSafeCore((int)GUIDELINE_FACADE.ACQUIRE_NEX_UNIQUEID);
        }

		WUNC_LOG("WUNC::Get NexUniqueID res:" + ret);
		return ret;
	}

	/// <summary>
	/// NGSGetUniqueIDAsync on async
	/// This function gets the Unique ID from NEX.
	/// </summary>
	/// <param name="arg">get unique id info</param>
	/// -------------------------------------------------------------
	public void GetUniqueIDAsync(GETUID_ARG arg)
	{
		bool ret = false;
		if (arg.callback == null) {
			WUNC_LOG("WUNC::GetUniqueIDAsync: Error! no callback");
			return;
		}
		
		// Only the async id is exchanged with the plugin. The copy of arg holding it is what gets
		// queued for completion code 101.
		ret = WiiUNexPlugin.GetNexUniqueIDAsync(ref arg.async_id);
		if (ret == true) {
            GuidelineSafeCore((int)GUIDELINE_FACADE.ACQUIRE_NEX_UNIQUEID);

			s_GetUIDArgList.Add(arg);
			WUNC_LOG("s_GetUIDArgList Add Count:" + s_GetUIDArgList.Count);
		}	
		else {
			// Cleared so the immediate failure callback reports uid 0.
			s_Uid = 0;
            if (m_NetErrCode != 0)
            {
                GuidelineSafeCore((int)GUIDELINE_FACADE.ACQUIRE_NEX_UNIQUEID);
            }
			WUNC_LOG("WUNC::NGS GetUniqueIDAsync res:" + ret);
			arg.callback(ret, arg.async_num, s_Uid, m_NetErrCode, m_ReturnCode, arg.async_id);
		}
	}
	
	/// <summary>
	/// NGSGetUniqueIDAsync on async
	/// This function gets the Unique ID from NEX.
	/// </summary>
	/// <param name="arg">get unique id info</param>
	/// <returns>If call process successed return [TRUE].</returns>
	/// -------------------------------------------------------------
	protected bool GetUniqueIDAsync(ref GETUID_ARG arg)
	{
		bool ret = false;
		if (arg.callback == null) {
			WUNC_LOG("WUNC::GetUniqueIDAsync(ref): Error! no callback");
			return ret;
		}
		
		// Unlike the ref LoginAsync, a failure here both invokes the callback and returns false.
		ret = WiiUNexPlugin.GetNexUniqueIDAsync(ref arg.async_id);
		if (ret == true) {
            GuidelineSafeCore((int)GUIDELINE_FACADE.ACQUIRE_NEX_UNIQUEID);

			s_GetUIDArgList.Add(arg);
			WUNC_LOG("s_GetUIDArgList Add Count:" + s_GetUIDArgList.Count);
		}	
		else {
			s_Uid = 0;
            if (m_NetErrCode != 0)
            {
                GuidelineSafeCore((int)GUIDELINE_FACADE.ACQUIRE_NEX_UNIQUEID);
            }
			arg.callback(ret, arg.async_num, s_Uid, m_NetErrCode, m_ReturnCode, arg.async_id);
		}

		return ret;
	}

    #region Get&Set

    /// <summary>
    /// Get Use Memory Size
    /// </summary>
    /// <returns>メモリー使用量</returns>
    public uint GetMemSize()
    {
        return m_uMemSize;
    }

    /// <summary>
    /// Get Use Function Value
    /// </summary>
    public int GetUselib()
    {
        return (int)m_Uselib;
    }
	
	/// <summary>
	/// Get Ngs Info Value
	/// </summary>
	/// <returns>Ngs</returns>
	public WiiUNexPlugin.WUNP_NGSINFO GetNgsInfo()
	{
		return m_NgsInfo;
	}
	
	/// <summary>
	/// Get PID Value
	/// </summary>
	public static uint GetPid()
	{
		// Holds the latest value written by any login path. After LoginAsync starts it reads 0
		// until Update handles the completion.
		return s_Pid;
	}
	
	/// <summary>
	/// Get UID Value
	/// </summary>
	public static UInt64 GetUid()
	{
		return s_Uid;
	}
	
	/// <summary>
	/// Get EroreCode Value
	/// </summary>
	public uint GetNetErrCode()
	{
		return m_NetErrCode;
	}
	
	/// <summary>
	/// Get returnCode Value
	/// </summary>
	public int GetReturnCode()
	{
		return m_ReturnCode;
	}
	
	/// <summary>
	/// Set Initialize Station Value
	/// </summary>
	/// <returns>No.</returns>
	public static void SetInitStationInfo(bool init)
	{
		// Affects only Awake calls made after it. false stops later instances from allocating a
		// new station block.
		s_InitStationInfo = init;
	}
	
	/// <summary>
	/// Get StaionInfo Value
	/// </summary>
	/// <param name="stationId">STID</param>
	public static WiiUNexPlugin.WUNP_STATIONINFO GetStationInfoToSID(uint stationId)
	{
		// Linear scan over the first count entries. A miss returns a default struct, so callers
		// must compare its ids to tell a miss from a hit.
		for (int i = 0; i < (int)s_Station.count; i++)
		{
			if (stationId == s_Station.pInfo[i].stationId) {
				return s_Station.pInfo[i];
			}
		}
		
		return new WiiUNexPlugin.WUNP_STATIONINFO();
	}

	/// <summary>
	/// Get StaionInfo Value
	/// </summary>
	/// <param name="principalId">PID</param>
	public static WiiUNexPlugin.WUNP_STATIONINFO GetStationInfoToPID(uint principalId)
	{
		// Same scan as GetStationInfoToSID, matched on principalId; the first match wins if ids
		// repeat.
		for (int i = 0; i < (int)s_Station.count; i++)
		{
			if (principalId == s_Station.pInfo[i].principalId) {
				return s_Station.pInfo[i];
			}
		}
		
		return new WiiUNexPlugin.WUNP_STATIONINFO();
	}
	
	/// <summary>
	/// Get Station Value
	/// </summary>
	/// <returns>Station</returns>
	public static WiiUNexPlugin.WUNP_STATION GetStation()
	{
		return s_Station;
	}

	protected static void WUNC_LOG(string str)
	{
        // Writes to standard output through Console.WriteLine rather than Unity's Debug log.
        Console.WriteLine(str);
	}
    #endregion

    /// <summary>
    /// Records one call of the given type at the current time. It returns true and logs when more
    /// than 10 calls of that type remain in the list after trimming.
    /// </summary>
    private bool GuidelineSafeCore(int type)
    {
        bool returnResult = false;

        GUIDELINE_ACCESS_FREQUENCY access = new GUIDELINE_ACCESS_FREQUENCY();
        access.type = type;
        // realtimeSinceStartup keeps counting when Time.timeScale is 0, so paused frames still age
        // entries.
        access.time = Time.realtimeSinceStartup;
        // Inserted at the front, so index 0 is always the newest entry and times decrease along
        // the list.
        s_SafeGuidelineCoreList.Insert(0, access);

        // Finds the first entry more than 60 seconds older than the newest and drops it and
        // everything after. For times 100, 70, 39 and 20, the gap at index 2 is 61, so 39 and 20
        // are removed.
        for (int i = 0; i < s_SafeGuidelineCoreList.Count; i++)
        {
            if (s_SafeGuidelineCoreList[0].time - s_SafeGuidelineCoreList[i].time > 60f)
            {
                s_SafeGuidelineCoreList.RemoveRange(i, s_SafeGuidelineCoreList.Count - i);
                break;
            }
        }

        // The new entry is included in the count, and entries of other types in the same list are
        // skipped.
        int count = 0;
        for (int i = 0; i < s_SafeGuidelineCoreList.Count; i++)
        {
            if (s_SafeGuidelineCoreList[i].type == type)
            {
                count++;
            }
        }

        // The eleventh entry of a type within the window triggers this. Entries are kept either
        // way, so the result stays true until older ones age out.
        if (count > 10)
        {
            returnResult = true;
            switch (type)
            {
                case (int)GUIDELINE_FACADE.TEST_CONNECTIVITY:
                    WUNC_LOG("The login frequency exceeds 10 times in a one-minute span.");
                    break;
                
                case (int)GUIDELINE_FACADE.ACQUIRE_NEX_UNIQUEID:
                    WUNC_LOG("The frequency of unique ID retrieval exceeds 10 times in a one-minute span.");
                    break;
				
				default:
					break;
            }
        }

        return returnResult;
    }

}
