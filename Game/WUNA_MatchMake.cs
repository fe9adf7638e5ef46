/*
 * Runs matchmaking on a native plugin for a Unity component. It covers ten operations: auto match,
 * create, update, search, join, leave, delete, open, close and participant details. Each has a
 * blocking form that reports through its callback before returning, and an async form that keeps
 * its argument struct in a per-operation pending list. Both forms first make sure the library is
 * initialized and the player is logged in; an async form that must wait for login is queued under
 * the login id, and MyLoginCallBack sends it again. Each frame, UpdateAsyncResult matches plugin
 * results to the pending lists by request id, then UpdateNofitcation forwards lobby, text and
 * binary notifications and keeps m_SessionInfoList, the gathering ids and keys of sessions made or
 * joined, up to date. Successful calls, and failed ones that carry a network error code, are
 * counted per type in a one-minute window, and the rest of the class fills plugin parameter
 * structs from inspector fields and draws debug IMGUI panels.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

public class WUNA_MatchMake : WUNC_Core
{
		private const uint DEBUGGUI_WIDTH				= 540;	// DebugLobbyListGUIの横幅
		private const uint DEBUGGUI_HEIGHT				= 400;	// DebugLobbyListGUIの高さ
		private const uint DEBUGINFOGUI_WIDTH			= 600;	// DebugLobbyInfoGUIの横幅
		private const uint DEBUGINFOGUI_HEIGHT			= 540;	// DebugLobbyInfoGUIの高さ
		/// <summary>
		/// Besides the button height, this is the gap between DEBUGGUI_POS_Y and the top of each
		/// debug panel's body, and it is taken off each scroll view's height.
		/// </summary>
		private const uint DEBUGGUI_TITLE_HEIGHT		= 24;	// DebugLobbyListGUIの起動ボタンの高さ
		private const uint DEBUGGUI_POS_Y				= 32;	// DebugLobbyListGUIのY座標
		/// <summary>
		/// Every key buffer this class allocates, and every copy it makes out of plugin memory,
		/// uses this length, so changing it changes both sides at once.
		/// </summary>
		private const int SESSION_KEY_SIZE				= 32;	// セッションキーのバイト数

		/// <summary>
		/// Only the debug lobby list and async search results touch this. LobbyDebugGUI moves it
		/// from NONE to NOW, a search result moves it to SUCCESS or ERROR, and ResetGUI puts it
		/// back to NONE.
		/// </summary>
		private SEARCH_PROGRESS							m_SearchProgress			= SEARCH_PROGRESS.NONE;	// サーチ状態管理変数
		/// <summary>
		/// Holds the last async search result that was handed to a callback, so the debug list can
		/// redraw it every frame without sending a new request.
		/// </summary>
		private WiiUNexPlugin.WUNP_MATCHMAKEBROWSEEXRESULT	m_SearchResult			= new WiiUNexPlugin.WUNP_MATCHMAKEBROWSEEXRESULT();	// サーチ結果
		/// <summary>
		/// GUILayout.BeginScrollView returns the new scroll offset, so this field keeps it from one
		/// GUI frame to the next; a local would put the view back at the top each frame.
		/// </summary>
		private Vector2									m_InfoScrollBarPosition		= Vector2.zero;						// Watchスクロールバー用
		/// <summary>
		/// The list view's offset is kept apart from the info view's, so scrolling one debug panel
		/// does not move the other.
		/// </summary>
		private Vector2									m_SearchScrollBarPosition	= Vector2.zero;						// Listスクロールバー用

		//----------------------------------------------------------
		// UnityEngine
		//----------------------------------------------------------
		public override void Awake()
		{
			base.Awake();
			// Awake starts with no tracked sessions and no debug search in progress.
			m_SessionInfoList.Clear();
			
			m_SearchProgress = SEARCH_PROGRESS.NONE;
		}
		
		public override void Start()
		{
			base.Start();
		}

		public override void Update()
		{
			// The base update runs first, so whatever it does with the shared result and
			// notification lists is done before the two steps below read them.
			base.Update();
			// Async results are handled before notifications in each frame, so a join's session
			// entry exists before a deletion notification for the same frame could remove it.
			UpdateAsyncResult();
			UpdateNofitcation();
		}

		public override void LateUpdate()
		{
			base.LateUpdate();
		}


		//----------------------------------------------------------
		// Public Function
		//----------------------------------------------------------
		/*!
		 *	@brief		自動でセッションを作成します。
		 */
		public void AutoMatch( AUTOMATCH_ARG	autoMatchArg )
		{
			// ret is also the success flag passed to the callback, and it stays false on every
			// early return.
			bool		ret					= false;
			// The network and return codes stay 0 unless a failed initialization or login fills
			// them from the base class getters, or the plugin writes them through ref.
			uint		neterrcode			= 0;
			int			returncode			= 0;
			// On an early failure the callback gets this freshly constructed session, with nothing
			// filled in by the plugin.
			WiiUNexPlugin.WUNP_MATCHMAKESESSION matchMakeSession	= new WiiUNexPlugin.WUNP_MATCHMAKESESSION();
			// Session key buffers are 32 bytes long. That matches the 32 bytes copied out of the
			// plugin result in UpdateAsyncResult. Callers get this zero-filled buffer when a step
			// fails.
			byte[]		sessionKey			= new byte[SESSION_KEY_SIZE];
			
			// Initialization happens on first use. If it fails, the stored codes from the base
			// class go to the callback and the method stops before trying to log in.
			if (!WiiUNexPlugin.IsInitializedNex())
			{
				ret = NexInit();
				if (!ret)
				{
					neterrcode				= GetNetErrCode();
					returncode				= GetReturnCode();
					if( autoMatchArg.callback != null )
					{
						autoMatchArg.callback( ret, matchMakeSession, sessionKey, neterrcode, returncode );
					}
					
					return;
				}
			}

			// The login here blocks the caller, unlike AutoMatchAsync, which waits for an async
			// login and then sends the request again.
			if (!WiiUNexPlugin.IsNGSLogined())
			{
				ret = Login();
				if (!ret)
				{
					neterrcode				= GetNetErrCode();
					returncode				= GetReturnCode();
					if( autoMatchArg.callback != null )
					{
						autoMatchArg.callback( ret, matchMakeSession, sessionKey, neterrcode, returncode );
					}
					return;
				}
			}
		
			// The search criteria and the session parameters go to the plugin in one call, and the
			// resulting session and its key come back through ref.
			ret = WiiUNexPlugin.Matchmake_AutoSearchMatchmake(autoMatchArg.searchParam, autoMatchArg.param, ref matchMakeSession, ref sessionKey, autoMatchArg.strMsg, ref neterrcode, ref returncode);
			if (ret)
			{
				// Type 10 is the auto-matchmaking counter in GuidelineSafeMatchMake, and its log
				// line fires on the eleventh counted call within a minute.
				GuidelineSafeMatchMake(10);

				// The recorded entry leaves asyncid at its default of 0, because a blocking call
				// has no request id.
				SESSION_STRUCT sessionInfo				= new SESSION_STRUCT();
				sessionInfo.gatheringId					= matchMakeSession.gatheringId;
				// The same array is stored here and passed to the callback, so a caller that
				// writes into it also changes the key stored in m_SessionInfoList.
				sessionInfo.sessionKey					= sessionKey;
				m_SessionInfoList.Add(sessionInfo);
			}
			else
			{
				// A failed call counts toward the limit only when a network error code was
				// returned. This rule is the same in every method below.
				if (neterrcode != 0)
				{
					GuidelineSafeMatchMake(10);
				}
			}

			// Success and plugin failure both end here, and each early return reports once too, so
			// a set callback runs exactly once per call.
			if( autoMatchArg.callback != null )
			{
				autoMatchArg.callback( ret, matchMakeSession, sessionKey, neterrcode, returncode );
			}
		}
		

		/*!
		 *	@brief		自動でセッションを作成します。（非同期実行版）
		 */
		public void AutoMatchAsync( AUTOMATCH_ARG autoMatchArg )
		{
			// These locals only feed the callbacks for an immediate failure; a request the plugin
			// accepts reports later, from UpdateAsyncResult.
			bool		ret				= false;
			uint		neterrcode		= 0;
			int			returncode		= 0;
			WiiUNexPlugin.WUNP_MATCHMAKESESSION matchMakeSession	= new WiiUNexPlugin.WUNP_MATCHMAKESESSION();
			byte[]		sessionKey		= new byte[SESSION_KEY_SIZE];
			
			// Initialization is still blocking in the async form; only the login and the request
			// itself are left to finish later.
			if (!WiiUNexPlugin.IsInitializedNex())
			{
				ret = NexInit();
				if (!ret)
				{
					neterrcode				= GetNetErrCode();
					returncode				= GetReturnCode();
					if( autoMatchArg.callback != null )
					{
						autoMatchArg.callback( ret, matchMakeSession, sessionKey, neterrcode, returncode );
					}
					return;
				}
			}
			
			if (!WiiUNexPlugin.IsNGSLogined())
			{
				// A new login argument is built for each waiting request, so each request is
				// queued under whatever id this LoginAsync call gives back.
				LOGIN_ARG loginArg		= new LOGIN_ARG();
				// The async_num tags the pending login with the operation waiting on it.
				// MyLoginCallBack switches on this value to find the right pending list, so each
				// async method must use its own number: 500 auto match, 501 create, 502 update,
				// 504 search, 507 join, 508 end, 509 open, 510 close, 511 delete, 517 detail.
				loginArg.async_num		= 500;
				loginArg.callback		= MyLoginCallBack;
				// loginArg is passed by ref so LoginAsync can write async_id into it, and the next
				// lines read that value back.
				LoginAsync(ref loginArg);
				// The request is stored under the login's async id. When the login finishes,
				// MyLoginCallBack matches on that id, removes the entry, and calls this method
				// again with the same argument. The retry then finds the player logged in.
				autoMatchArg.asyncid	= loginArg.async_id;
				// The stored copy gets no callback now. MyLoginCallBack answers it later, either
				// by sending the request again or by calling its callback with a failure.
				m_AutoMatchAsyncStructList.Add(autoMatchArg);
				return;
			}
		
			// asyncid is overwritten with the id of the matchmaking request, so UpdateAsyncResult
			// can match the result against the copy added to the list just below.
			ret = WiiUNexPlugin.Matchmake_AutoSearchMatchmakeAsync(autoMatchArg.searchParam, autoMatchArg.param, autoMatchArg.strMsg, ref autoMatchArg.asyncid);
			if (ret)
			{
				m_AutoMatchAsyncStructList.Add(autoMatchArg);

				// Counting happens only once the plugin accepts the request, so a request that
				// first waited for login is counted once, when MyLoginCallBack sends it again.
				GuidelineSafeMatchMake(10);
			}
			else
			{
				if (neterrcode != 0)
				{
					GuidelineSafeMatchMake(10);
				}

				// An immediately rejected request reports here with default data and zero codes,
				// because nothing in this path fills neterrcode or returncode.
				if( autoMatchArg.callback != null )
				{
					autoMatchArg.callback( ret, matchMakeSession, sessionKey, neterrcode, returncode );
				}
			}
		}
		

		/*!
		 *	@brief		セッションを作成します。
		 */
		public void CreateLobby( CREATELOBBY_ARG lobbyArg )
		{
			bool		ret				= false;
			uint		neterrcode		= 0;
			int			returncode		= 0;
			// gatheringId starts at 0, which is what callers see when initialization or login
			// fails before the plugin is reached.
			uint		gatheringId		= 0;
			byte[]		sessionKey		= new byte[SESSION_KEY_SIZE];
			
			if (!WiiUNexPlugin.IsInitializedNex())
			{
				ret = NexInit();
				if (!ret)
				{
					neterrcode				= GetNetErrCode();
					returncode				= GetReturnCode();
					if( lobbyArg.callback != null )
					{
						lobbyArg.callback( ret, gatheringId, sessionKey, neterrcode, returncode );
					}
					return;
				}
			}
			
			if (!WiiUNexPlugin.IsNGSLogined())
			{
				ret = Login();
				if (!ret)
				{
					neterrcode				= GetNetErrCode();
					returncode				= GetReturnCode();
					if( lobbyArg.callback != null )
					{
						lobbyArg.callback( ret, gatheringId, sessionKey, neterrcode, returncode );
					}
					return;
				}
			}
		
			// The new gathering's id and session key come back through ref, and the message string
			// is passed along with the request.
			ret = WiiUNexPlugin.Matchmake_CreateSession(lobbyArg.param, ref gatheringId, ref sessionKey, lobbyArg.strMsg, ref neterrcode, ref returncode);				
			if (ret)
			{
				// Type 11 is the gathering-creation counter, logged once more than ten creations
				// fall inside one minute.
				GuidelineSafeMatchMake(11);

				// The new session is recorded so that GetSessionKey, the leave and delete paths,
				// and the type 12 notification can find it by gathering id.
				SESSION_STRUCT sessionInfo				= new SESSION_STRUCT();
				sessionInfo.gatheringId					= gatheringId;
				sessionInfo.sessionKey					= sessionKey;
				m_SessionInfoList.Add(sessionInfo);
			}
			else
			{
				if (neterrcode != 0)
				{
					GuidelineSafeMatchMake(11);
				}
			}

			// Callers get the gathering id here; it is 0 on the initialization and login failure
			// paths.
			if( lobbyArg.callback != null )
			{
				lobbyArg.callback( ret, gatheringId, sessionKey, neterrcode, returncode );
			}
		}
		
		/*!
		 *	@brief		セッションを作成します。（非同期実行版）
		 */
		public void CreateLobbyAsync( CREATELOBBY_ARG lobbyArg )
		{
			bool		ret				= false;
			uint		neterrcode		= 0;
			int			returncode		= 0;
			uint		gatheringId		= 0;
			byte[]		sessionKey		= new byte[SESSION_KEY_SIZE];
			
			if (!WiiUNexPlugin.IsInitializedNex())
			{
				ret = NexInit();
				if (!ret)
				{
					neterrcode				= GetNetErrCode();
					returncode				= GetReturnCode();
					if( lobbyArg.callback != null )
					{
						lobbyArg.callback( ret, gatheringId, sessionKey, neterrcode, returncode );
					}
					return;
				}
			}
			
			// The login path is the same as in AutoMatchAsync; number 501 sends the finished login
			// to m_CreateLobbyAsyncStructList.
			if (!WiiUNexPlugin.IsNGSLogined())
			{
				LOGIN_ARG loginArg		= new LOGIN_ARG();
				loginArg.async_num		= 501;
				loginArg.callback		= MyLoginCallBack;
				LoginAsync(ref loginArg);
				lobbyArg.asyncid		= loginArg.async_id;
				m_CreateLobbyAsyncStructList.Add(lobbyArg);
				return;
			}
		
			// UpdateAsyncResult case 501 later compares result.asyncId against the id written
			// here, then reads the gathering id and key from the result's pointers.
			ret = WiiUNexPlugin.Matchmake_CreateSessionAsync(lobbyArg.param, lobbyArg.strMsg, ref lobbyArg.asyncid);
			if (ret)
			{
				GuidelineSafeMatchMake(11);

				m_CreateLobbyAsyncStructList.Add(lobbyArg);
			}
			else
			{	
				if (neterrcode != 0)
				{
					GuidelineSafeMatchMake(11);
				}

				// An immediate rejection reports gatheringId 0 and keeps no pending entry.
				if( lobbyArg.callback != null )
				{
					lobbyArg.callback( ret, gatheringId, sessionKey, neterrcode, returncode );
				}
			}
		}
		
		
		/*!
		 *	@brief		セッション情報を更新します。
		 */
		public void UpdateLobby( UPDATELOBBY_ARG updateArg )
		{
			bool		ret				= false;
			uint		neterrcode		= 0;
			int			returncode		= 0;
			
			if (!WiiUNexPlugin.IsInitializedNex())
			{
				ret = NexInit();
				if (!ret)
				{
					neterrcode				= GetNetErrCode();
					returncode				= GetReturnCode();
					if( updateArg.callback != null )
					{
						updateArg.callback( ret, neterrcode, returncode );
					}
					return;
				}
			}
			
			if (!WiiUNexPlugin.IsNGSLogined())
			{
				ret = Login();
				if (!ret)
				{
					neterrcode				= GetNetErrCode();
					returncode				= GetReturnCode();
					if( updateArg.callback != null )
					{
						updateArg.callback( ret, neterrcode, returncode );
					}
					return;
				}
			}
		
			// No separate gathering id is passed to the plugin here, unlike the end, delete, open
			// and close calls; only the session parameters go.
			ret = WiiUNexPlugin.Matchmake_UpdateSession(updateArg.param, ref neterrcode, ref returncode);				
			if (ret)
			{
				// Type 21 has no log case in GuidelineSafeMatchMake, so updates are counted in the
				// shared window but never produce a log line.
				GuidelineSafeMatchMake(21);
			}
			else
			{
				if (neterrcode != 0)
				{
					GuidelineSafeMatchMake(21);
				}
			}

			// m_SessionInfoList is left as it is, since an update changes neither the gathering id
			// nor the key stored here.
			if( updateArg.callback != null )
			{
				updateArg.callback( ret, neterrcode, returncode );
			}
		}
		
		
		/*!
		 *	@brief		セッション情報を更新します。（非同期実行版）
		 */
		public void UpdateLobbyAsync( UPDATELOBBY_ARG updateArg )
		{
			bool		ret				= false;
			uint		neterrcode		= 0;
			int			returncode		= 0;
			
			if (!WiiUNexPlugin.IsInitializedNex())
			{
				ret = NexInit();
				if (!ret)
				{
					neterrcode				= GetNetErrCode();
					returncode				= GetReturnCode();
					if( updateArg.callback != null )
					{
						updateArg.callback( ret, neterrcode, returncode );
					}
					return;
				}
			}
			
			if (!WiiUNexPlugin.IsNGSLogined())
			{
				LOGIN_ARG loginArg		= new LOGIN_ARG();
				loginArg.async_num		= 502;
				loginArg.callback		= MyLoginCallBack;
				LoginAsync(ref loginArg);
				// The request waits under the login id; when login succeeds, MyLoginCallBack case
				// 502 calls this method again with the stored copy.
				updateArg.asyncid		= loginArg.async_id;
				m_UpdateLobbyAsyncStructList.Add(updateArg);
				return;
			}
		
			// The plugin writes the request id into this method's copy of updateArg, and that copy
			// is what goes into the pending list.
			ret = WiiUNexPlugin.Matchmake_UpdateSessionAsync(updateArg.param, ref updateArg.asyncid);
			if (ret)
			{
				GuidelineSafeMatchMake(21);

				m_UpdateLobbyAsyncStructList.Add(updateArg);
			}
			else
			{
				if (neterrcode != 0)
				{
					GuidelineSafeMatchMake(21);
				}
				
				// An immediate rejection reports false with zero codes and keeps no pending entry.
				if( updateArg.callback != null )
				{
					updateArg.callback( ret, neterrcode, returncode );
				}
			}
		}
		
		
		/*!
		 *	@brief		セッションを検索します。
		 */
		public void SearchLobby( SEARCHLOBBY_ARG searchArg )
		{
			bool		ret				= false;
			uint		neterrcode		= 0;
			int			returncode		= 0;
			// The early failure paths hand back this result untouched.
			WiiUNexPlugin.WUNP_MATCHMAKEBROWSEEXRESULT result	= new WiiUNexPlugin.WUNP_MATCHMAKEBROWSEEXRESULT();
			
			if (!WiiUNexPlugin.IsInitializedNex())
			{
				ret = NexInit();
				if (!ret)
				{
					neterrcode				= GetNetErrCode();
					returncode				= GetReturnCode();
					if( searchArg.callback != null )
					{
						searchArg.callback( ret, result, neterrcode, returncode );
					}
					return;
				}
			}
			
			if (!WiiUNexPlugin.IsNGSLogined())
			{
				ret = Login();
				if (!ret)
				{
					neterrcode				= GetNetErrCode();
					returncode				= GetReturnCode();
					if( searchArg.callback != null )
					{
						searchArg.callback( ret, result, neterrcode, returncode );
					}
					return;
				}
			}
		
			// param and range are fields of searchArg, which is a copy passed by value, so
			// anything the plugin writes back through these refs stays inside this method.
			ret = WiiUNexPlugin.MatchmakeBrowseSessionEX(ref searchArg.param, ref searchArg.range, ref result, ref neterrcode, ref returncode);
			if (ret)
			{
				// Type 13 is the gathering-search counter; the eleventh counted search within a
				// minute logs a warning.
				GuidelineSafeMatchMake(13);
			}
			else
			{
				if (neterrcode != 0)
				{
					GuidelineSafeMatchMake(13);
				}
			}

			// A blocking search leaves m_SessionInfoList, m_SearchProgress and m_SearchResult
			// alone; only async search results change the debug search state.
			if( searchArg.callback != null )
			{
				searchArg.callback( ret, result, neterrcode, returncode );
			}
		}
		
		
		/*!
		 *	@brief		セッションを検索します。（非同期実行版）
		 */
		public void SearchLobbyAsync( SEARCHLOBBY_ARG searchArg )
		{
			bool		ret				= false;
			uint		neterrcode		= 0;
			int			returncode		= 0;
			WiiUNexPlugin.WUNP_MATCHMAKEBROWSEEXRESULT result	= new WiiUNexPlugin.WUNP_MATCHMAKEBROWSEEXRESULT();
			
			if (!WiiUNexPlugin.IsInitializedNex())
			{
				ret = NexInit();
				if (!ret)
				{
					neterrcode				= GetNetErrCode();
					returncode				= GetReturnCode();
					if( searchArg.callback != null )
					{
						searchArg.callback( ret, result, neterrcode, returncode );
					}
					return;
				}
			}
			
			if (!WiiUNexPlugin.IsNGSLogined())
			{
				LOGIN_ARG loginArg		= new LOGIN_ARG();
				loginArg.async_num		= 504;
				loginArg.callback		= MyLoginCallBack;
				LoginAsync(ref loginArg);
				searchArg.asyncid		= loginArg.async_id;
				// Number 504 tells MyLoginCallBack to look for this entry in
				// m_SearchLobbyAsyncStructList once the login finishes.
				m_SearchLobbyAsyncStructList.Add(searchArg);
				return;
			}
		
			// No result is returned here. UpdateAsyncResult case 504 later converts it out of
			// plugin memory and sets the debug search state.
			ret = WiiUNexPlugin.Matchmake_BrowseSessionEXAsync(ref searchArg.param, ref searchArg.range, ref searchArg.asyncid);
			if (ret)
			{
				GuidelineSafeMatchMake(13);
				m_SearchLobbyAsyncStructList.Add(searchArg);
			}
			else
			{
				if (neterrcode != 0)
				{
					GuidelineSafeMatchMake(13);
				}
				
				// An immediate rejection reports the default result and leaves m_SearchResult
				// unchanged.
				if( searchArg.callback != null )
				{
					searchArg.callback( ret, result, neterrcode, returncode );
				}
			}
		}
		

		/*!
		 *	@brief		セッションに参加します。
		 */
		public void JoinLobby( JOINLOBBY_ARG joinArg )
		{
			bool		ret					= false;
			uint		neterrcode			= 0;
			int			returncode			= 0;
			byte[]		sessionKey			= new byte[SESSION_KEY_SIZE];
			
			if (!WiiUNexPlugin.IsInitializedNex())
			{
				ret = NexInit();
				if (!ret)
				{
					neterrcode				= GetNetErrCode();
					returncode				= GetReturnCode();
					if( joinArg.callback != null )
					{
						joinArg.callback( ret, sessionKey, neterrcode, returncode );
					}
					return;
				}
			}
			
			if (!WiiUNexPlugin.IsNGSLogined())
			{
				ret = Login();
				if (!ret)
				{
					neterrcode				= GetNetErrCode();
					returncode				= GetReturnCode();
					if( joinArg.callback != null )
					{
						joinArg.callback( ret, sessionKey, neterrcode, returncode );
					}
					return;
				}
			}
		
			// The gathering to join is given by joinArg.gatheringId, and only its session key
			// comes back through ref.
			ret = WiiUNexPlugin.Matchmake_JoinSession(joinArg.gatheringId, ref sessionKey, joinArg.strMsg, ref neterrcode, ref returncode);
			if (ret)
			{
				// Type 14 is the join counter, logged once more than ten joins fall inside one
				// minute.
				GuidelineSafeMatchMake(14);

				// The entry uses the requested gathering id, because the blocking join returns
				// only a key and no session struct.
				SESSION_STRUCT sessionInfo			= new SESSION_STRUCT();
				sessionInfo.gatheringId				= joinArg.gatheringId;
				sessionInfo.sessionKey				= sessionKey;
				m_SessionInfoList.Add(sessionInfo);
			}
			else
			{
				if (neterrcode != 0)
				{
					GuidelineSafeMatchMake(14);
				}
			}

			if( joinArg.callback != null )
			{
				joinArg.callback( ret, sessionKey, neterrcode, returncode );
			}
		}
		
		
		/*!
		 *	@brief		セッションに参加します。（非同期実行版）
		 */
		public void JoinLobbyAsync( JOINLOBBY_ARG joinArg )
		{
			bool		ret					= false;
			uint		neterrcode			= 0;
			int			returncode			= 0;
			byte[]		sessionKey			= new byte[SESSION_KEY_SIZE];
			
			if (!WiiUNexPlugin.IsInitializedNex())
			{
				ret = NexInit();
				if (!ret)
				{
					neterrcode				= GetNetErrCode();
					returncode				= GetReturnCode();
					if( joinArg.callback != null )
					{
						joinArg.callback( ret, sessionKey, neterrcode, returncode );
					}
					return;
				}
			}
			
			if (!WiiUNexPlugin.IsNGSLogined())
			{
				LOGIN_ARG loginArg		= new LOGIN_ARG();
				loginArg.async_num		= 507;
				loginArg.callback		= MyLoginCallBack;
				LoginAsync(ref loginArg);
				joinArg.asyncid			= loginArg.async_id;
				// Case 507 in MyLoginCallBack runs this method again with the stored copy once
				// login succeeds, and that second run adds the placeholder session entry.
				m_JoinLobbyAsyncStructList.Add(joinArg);
				return;
			}
		
			// The request id written here also tags the placeholder session entry added below,
			// which links the later join result to that entry.
			ret = WiiUNexPlugin.Matchmake_JoinSessionAsync(joinArg.gatheringId, joinArg.strMsg, ref joinArg.asyncid);
			if (ret)
			{
				GuidelineSafeMatchMake(14);

				m_JoinLobbyAsyncStructList.Add(joinArg);

				// The session is recorded now under the request id but without a key. The join
				// result in UpdateAsyncResult replaces this entry with one that holds the key,
				// found by the same asyncid.
				SESSION_STRUCT sessionInfo			= new SESSION_STRUCT();
				sessionInfo.asyncid					= joinArg.asyncid;
				sessionInfo.gatheringId				= joinArg.gatheringId;
				// Until the join result arrives, a GetSessionKey lookup for this gathering finds
				// this entry and returns its null key.
				m_SessionInfoList.Add(sessionInfo);
			}
			else
			{
				if (neterrcode != 0)
				{
					GuidelineSafeMatchMake(14);
				}

				// A rejected join adds no placeholder and reports false right away.
				if( joinArg.callback != null )
				{
					joinArg.callback( ret, sessionKey, neterrcode, returncode );
				}
			}
		}
		

		/*!
		 *	@brief		セッションから退出します。
		 */
		public void EndLobby( ENDLOBBY_ARG endArg )
		{
			bool		ret					= false;
			uint		neterrcode			= 0;
			int			returncode			= 0;
			
			if (!WiiUNexPlugin.IsInitializedNex())
			{
				ret = NexInit();
				if (!ret)
				{
					neterrcode				= GetNetErrCode();
					returncode				= GetReturnCode();
					if( endArg.callback != null )
					{
						endArg.callback( ret, neterrcode, returncode );
					}
					return;
				}
			}
			
			if (!WiiUNexPlugin.IsNGSLogined())
			{
				ret = Login();
				if (!ret)
				{
					neterrcode				= GetNetErrCode();
					returncode				= GetReturnCode();
					if( endArg.callback != null )
					{
						endArg.callback( ret, neterrcode, returncode );
					}
					return;
				}
			}
		
			// Leaves the gathering named by endArg.gatheringId, passing the message string along
			// to the plugin.
			ret = WiiUNexPlugin.Matchmake_EndParticipation(endArg.gatheringId, endArg.strMsg, ref neterrcode, ref returncode);
			if (ret)
			{
				// Type 2 is the leave counter in GuidelineSafeMatchMake.
				GuidelineSafeMatchMake(2);
			}
			else
			{
				if (neterrcode != 0)
				{
					GuidelineSafeMatchMake(2);
				}
			}

			// Matching session entries are dropped even when the call failed, so the local list no
			// longer tracks this gathering afterward.
			for (int i = 0; i < m_SessionInfoList.Count; i++)
			{
				if (m_SessionInfoList[i].gatheringId == endArg.gatheringId)
				{
					m_SessionInfoList.Remove(m_SessionInfoList[i]);
				}
			}

			// The callback runs after the list is trimmed, so during the callback the gathering is
			// already gone from m_SessionInfoList.
			if( endArg.callback != null )
			{
				endArg.callback( ret, neterrcode, returncode );
			}
		}
		
		/*!
		 *	@brief		セッションから退出します。（非同期実行版）
		 */
		public void EndLobbyAsync( ENDLOBBY_ARG endArg )
		{
			bool		ret					= false;
			uint		neterrcode			= 0;
			int			returncode			= 0;
			
			if (!WiiUNexPlugin.IsInitializedNex())
			{
				ret = NexInit();
				if (!ret)
				{
					neterrcode				= GetNetErrCode();
					returncode				= GetReturnCode();
					if( endArg.callback != null )
					{
						endArg.callback( ret, neterrcode, returncode );
					}
					return;
				}
			}
			
			if (!WiiUNexPlugin.IsNGSLogined())
			{
				LOGIN_ARG loginArg		= new LOGIN_ARG();
				loginArg.async_num		= 508;
				loginArg.callback		= MyLoginCallBack;
				LoginAsync(ref loginArg);
				endArg.asyncid			= loginArg.async_id;
				// Case 508 in MyLoginCallBack runs this method again once login succeeds; the
				// local session entries are dropped only on that second run, because this branch
				// returns first.
				m_EndLobbyAsyncStructList.Add(endArg);
				return;
			}
		
			ret = WiiUNexPlugin.Matchmake_EndParticipationAsync(endArg.gatheringId, endArg.strMsg, ref endArg.asyncid);

			// The local session entries are removed before the result of the request is known, so
			// the session is gone from the list even if the server call later fails.
			for (int i = m_SessionInfoList.Count - 1; i >= 0; i--)
			{
				if (m_SessionInfoList[i].gatheringId == endArg.gatheringId)
				{
					m_SessionInfoList.Remove(m_SessionInfoList[i]);
				}
			}

			// The list was trimmed by gathering id above, so UpdateAsyncResult case 508 only
			// removes entries whose asyncid equals this end request's id.
			if (ret)
			{
				GuidelineSafeMatchMake(2);

				m_EndLobbyAsyncStructList.Add(endArg);
			}
			else
			{
				if (neterrcode != 0)
				{
					GuidelineSafeMatchMake(2);
				}

				if( endArg.callback != null )
				{
					endArg.callback( ret, neterrcode, returncode );
				}
			}
		}
		

		/*!
		 *	@brief		セッションを削除します。
		 */
		public void DeleteLobby( DELETELOBBY_ARG delArg )
		{
			bool		ret					= false;
			uint		neterrcode			= 0;
			int			returncode			= 0;
			
			if (!WiiUNexPlugin.IsInitializedNex())
			{
				ret = NexInit();
				if (!ret)
				{
					neterrcode				= GetNetErrCode();
					returncode				= GetReturnCode();
					if( delArg.callback != null )
					{
						delArg.callback( ret, neterrcode, returncode );
					}
					return;
				}
			}
			
			if (!WiiUNexPlugin.IsNGSLogined())
			{
				ret = Login();
				if (!ret)
				{
					neterrcode				= GetNetErrCode();
					returncode				= GetReturnCode();
					if( delArg.callback != null )
					{
						delArg.callback( ret, neterrcode, returncode );
					}
					return;
				}
			}
		
			// Unregisters the gathering on the server; unlike leaving, no message string goes with
			// it.
			ret = WiiUNexPlugin.Matchmake_UnregisterGathering(delArg.gatheringId, ref neterrcode, ref returncode);
			if (ret)
			{
				// Type 1 is the gathering-deletion counter.
				GuidelineSafeMatchMake(1);
			}
			else
			{
				if (neterrcode != 0)
				{
					GuidelineSafeMatchMake(1);
				}
			}

			// Walking backward means a removal never shifts an entry that has not been checked
			// yet.
			for (int i = m_SessionInfoList.Count - 1; i >= 0; i--)
			{
				if (m_SessionInfoList[i].gatheringId == delArg.gatheringId)
				{
					m_SessionInfoList.Remove(m_SessionInfoList[i]);
				}
			}

			// As in EndLobby, the callback sees the list already trimmed, whether or not the
			// server call succeeded.
			if( delArg.callback != null )
			{
				delArg.callback( ret, neterrcode, returncode );
			}
		}
		
		
		/*!
		 *	@brief		セッションを削除します。（非同期実行版）
		 */
		public void DeleteLobbyAsync( DELETELOBBY_ARG delArg )
		{
			bool		ret					= false;
			uint		neterrcode			= 0;
			int			returncode			= 0;
			
			if (!WiiUNexPlugin.IsInitializedNex())
			{
				ret = NexInit();
				if (!ret)
				{
					neterrcode				= GetNetErrCode();
					returncode				= GetReturnCode();
					if( delArg.callback != null )
					{
						delArg.callback( ret, neterrcode, returncode );
					}
					return;
				}
			}
			
			if (!WiiUNexPlugin.IsNGSLogined())
			{
				LOGIN_ARG loginArg		= new LOGIN_ARG();
				loginArg.async_num		= 511;
				loginArg.callback		= MyLoginCallBack;
				LoginAsync(ref loginArg);
				delArg.asyncid			= loginArg.async_id;
				// Number 511 sends the finished login back to this list, and MyLoginCallBack then
				// runs this method again.
				m_DelLobbyAsyncStructList.Add(delArg);
				return;
			}
		
			ret = WiiUNexPlugin.Matchmake_UnregisterGatheringAsync(delArg.gatheringId, ref delArg.asyncid);

			// The local entries for the gathering are dropped before the outcome is known, as in
			// EndLobbyAsync.
			for (int i = m_SessionInfoList.Count - 1; i >= 0; i--)
			{
				if (m_SessionInfoList[i].gatheringId == delArg.gatheringId)
				{
					m_SessionInfoList.Remove(m_SessionInfoList[i]);
				}
			}

			if (ret)
			{
				GuidelineSafeMatchMake(1);

				// This stored entry is answered in UpdateAsyncResult case 511, which reports
				// success whenever the result has no network error code.
				m_DelLobbyAsyncStructList.Add(delArg);
			}
			else
			{
				if (neterrcode != 0)
				{
					GuidelineSafeMatchMake(1);
				}

				if( delArg.callback != null )
				{
					delArg.callback( ret, neterrcode, returncode );
				}
			}
		}
		

		/*!
		 *	@brief		セッションを開放します。
		 */
		public void OpenLobby( OPENLOBBY_ARG openArg )
		{
			bool		ret					= false;
			uint		neterrcode			= 0;
			int			returncode			= 0;
			
			if (!WiiUNexPlugin.IsInitializedNex())
			{
				ret = NexInit();
				if (!ret)
				{
					neterrcode				= GetNetErrCode();
					returncode				= GetReturnCode();
					if( openArg.callback != null )
					{
						openArg.callback( ret, neterrcode, returncode );
					}
					return;
				}
			}
			
			if (!WiiUNexPlugin.IsNGSLogined())
			{
				ret = Login();
				if (!ret)
				{
					neterrcode				= GetNetErrCode();
					returncode				= GetReturnCode();
					if( openArg.callback != null )
					{
						openArg.callback( ret, neterrcode, returncode );
					}
					return;
				}
			}
		
			// Only the gathering id is sent, and opening a gathering does not change
			// m_SessionInfoList.
			ret = WiiUNexPlugin.Matchmake_OpenParticipation(openArg.gatheringId, ref neterrcode, ref returncode);
			if (ret)
			{
				// Type 17 has no log case, so opens are counted but never logged.
				GuidelineSafeMatchMake(17);
			}
			else
			{
				if (neterrcode != 0)
				{
					GuidelineSafeMatchMake(17);
				}
			}

			if( openArg.callback != null )
			{
				openArg.callback( ret, neterrcode, returncode );
			}
		}
		
		/*!
		 *	@brief		セッションを開放します。（非同期実行版）
		 */
		public void OpenLobbyAsync( OPENLOBBY_ARG openArg )
		{
			bool		ret					= false;
			uint		neterrcode			= 0;
			int			returncode			= 0;
			
			if (!WiiUNexPlugin.IsInitializedNex())
			{
				ret = NexInit();
				if (!ret)
				{
					neterrcode				= GetNetErrCode();
					returncode				= GetReturnCode();
					if( openArg.callback != null )
					{
						openArg.callback( ret, neterrcode, returncode );
					}
					return;
				}
			}
			
			if (!WiiUNexPlugin.IsNGSLogined())
			{
				LOGIN_ARG loginArg		= new LOGIN_ARG();
				loginArg.async_num		= 509;
				loginArg.callback		= MyLoginCallBack;
				LoginAsync(ref loginArg);
				openArg.asyncid			= loginArg.async_id;
				m_OpenLobbyAsyncStructList.Add(openArg);
				// Case 509 in MyLoginCallBack runs this method again with the stored copy after
				// login.
				return;
			}
		
			// UpdateAsyncResult case 509 matches the id written here and reports success whenever
			// the result has no network error code.
			ret = WiiUNexPlugin.Matchmake_OpenParticipationAsync(openArg.gatheringId, ref openArg.asyncid);
			if (ret)
			{
				GuidelineSafeMatchMake(17);

				m_OpenLobbyAsyncStructList.Add(openArg);
			}
			else
			{
				if (neterrcode != 0)
				{
					GuidelineSafeMatchMake(17);
				}

				if( openArg.callback != null )
				{
					openArg.callback( ret, neterrcode, returncode );
				}
			}
		}
		

		/*!
		 *	@brief		セッションを閉鎖します。
		 */
		public void CloseLobby( CLOSELOBBY_ARG closeArg )
		{
			bool		ret					= false;
			uint		neterrcode			= 0;
			int			returncode			= 0;
			
			if (!WiiUNexPlugin.IsInitializedNex())
			{
				ret = NexInit();
				if (!ret)
				{
					neterrcode				= GetNetErrCode();
					returncode				= GetReturnCode();
					if( closeArg.callback != null )
					{
						closeArg.callback( ret, neterrcode, returncode );
					}
					return;
				}
			}
			
			if (!WiiUNexPlugin.IsNGSLogined())
			{
				ret = Login();
				if (!ret)
				{
					neterrcode				= GetNetErrCode();
					returncode				= GetReturnCode();
					if( closeArg.callback != null )
					{
						closeArg.callback( ret, neterrcode, returncode );
					}
					return;
				}
			}
		
			// This is the same as OpenLobby, using the close call, and it too leaves
			// m_SessionInfoList alone.
			ret = WiiUNexPlugin.Matchmake_CloseParticipation(closeArg.gatheringId, ref neterrcode, ref returncode);
			if (ret)
			{
				// Type 16 is counted in the shared window, but no log line is defined for it.
				GuidelineSafeMatchMake(16);
			}
			else
			{
				if (neterrcode != 0)
				{
					GuidelineSafeMatchMake(16);
				}
			}

			if( closeArg.callback != null )
			{
				closeArg.callback( ret, neterrcode, returncode );
			}
		}

		/*!
		 *	@brief		セッションを閉鎖します。（非同期実行版）
		 */
		public void CloseLobbyAsync( CLOSELOBBY_ARG closeArg )
		{
			bool		ret					= false;
			uint		neterrcode			= 0;
			int			returncode			= 0;
			
			if (!WiiUNexPlugin.IsInitializedNex())
			{
				ret = NexInit();
				if (!ret)
				{
					neterrcode				= GetNetErrCode();
					returncode				= GetReturnCode();
					if( closeArg.callback != null )
					{
						closeArg.callback( ret, neterrcode, returncode );
					}
					return;
				}
			}
			
			if (!WiiUNexPlugin.IsNGSLogined())
			{
				LOGIN_ARG loginArg		= new LOGIN_ARG();
				loginArg.async_num		= 510;
				loginArg.callback		= MyLoginCallBack;
				LoginAsync(ref loginArg);
				closeArg.asyncid		= loginArg.async_id;
				// Case 510 in MyLoginCallBack runs this method again after login.
				m_CloseLobbyAsyncStructList.Add(closeArg);
				return;
			}
		
			// The id written here is matched by UpdateAsyncResult case 510, which passes no data
			// beyond the success flag and codes.
			ret = WiiUNexPlugin.Matchmake_CloseParticipationAsync(closeArg.gatheringId, ref closeArg.asyncid);
			if (ret)
			{
				GuidelineSafeMatchMake(16);

				m_CloseLobbyAsyncStructList.Add(closeArg);
			}
			else
			{
				if (neterrcode != 0)
				{
					GuidelineSafeMatchMake(16);
				}

				if( closeArg.callback != null )
				{
					closeArg.callback( ret, neterrcode, returncode );
				}
			}
		}


		/*!
		 *	@brief		セッション参加者の一覧を取得します。
		 */
		public void GetDetailedParticipants( GETDETAIL_ARG getdetailArg )
		{
			bool		ret					= false;
			uint		neterrcode			= 0;
			int			returncode			= 0;
			WiiUNexPlugin.WUNP_MATCHMAKEGETDETAILPARTICIPANTSRESULT result		= new WiiUNexPlugin.WUNP_MATCHMAKEGETDETAILPARTICIPANTSRESULT();
			
			if (!WiiUNexPlugin.IsInitializedNex())
			{
				ret = NexInit();
				if (!ret)
				{
					neterrcode				= GetNetErrCode();
					returncode				= GetReturnCode();
					if( getdetailArg.callback != null )
					{
						getdetailArg.callback( ret, result, neterrcode, returncode );
					}
					return;
				}
			}
			
			if (!WiiUNexPlugin.IsNGSLogined())
			{
				ret = Login();
				if (!ret)
				{
					neterrcode				= GetNetErrCode();
					returncode				= GetReturnCode();
					if( getdetailArg.callback != null )
					{
						getdetailArg.callback( ret, result, neterrcode, returncode );
					}
					return;
				}
			}
		
			// onlyActive is passed to the plugin as the last argument, and the participant list
			// comes back in result through ref.
			ret = WiiUNexPlugin.Matchmake_GetDetailedParticipants(getdetailArg.gatheringId, ref result, ref neterrcode, ref returncode, getdetailArg.onlyActive);
			if (ret)
			{
				// Type 6 is the participant-information counter.
				GuidelineSafeMatchMake(6);
			}
			else
			{
				if (neterrcode != 0)
				{
					GuidelineSafeMatchMake(6);
				}
			}

			if( getdetailArg.callback != null )
			{
				getdetailArg.callback( ret, result, neterrcode, returncode );
			}
		}
		
		
		/*!
		 *	@brief		セッション参加者の一覧を取得します。（非同期実行版）
		 */
		public void GetDetailedParticipantsAsync( GETDETAIL_ARG getdetailArg )
		{
			bool		ret					= false;
			uint		neterrcode			= 0;
			int			returncode			= 0;
			WiiUNexPlugin.WUNP_MATCHMAKEGETDETAILPARTICIPANTSRESULT result		= new WiiUNexPlugin.WUNP_MATCHMAKEGETDETAILPARTICIPANTSRESULT();
			
			if (!WiiUNexPlugin.IsInitializedNex())
			{
				ret = NexInit();
				if (!ret)
				{
					neterrcode				= GetNetErrCode();
					returncode				= GetReturnCode();
					if( getdetailArg.callback != null )
					{
						getdetailArg.callback( ret, result, neterrcode, returncode );
					}
					return;
				}
			}
			
			if (!WiiUNexPlugin.IsNGSLogined())
			{
				LOGIN_ARG loginArg		= new LOGIN_ARG();
				loginArg.async_num		= 517;
				loginArg.callback		= MyLoginCallBack;
				LoginAsync(ref loginArg);
				getdetailArg.asyncid	= loginArg.async_id;
				// Number 517 selects this list both in MyLoginCallBack and in UpdateAsyncResult.
				m_GetDetailAsyncStructList.Add(getdetailArg);
				return;
			}
		
			// The async call takes onlyActive before the request id, a different argument order
			// from the blocking call.
			ret = WiiUNexPlugin.Matchmake_GetDetailedParticipantsAsync(getdetailArg.gatheringId, getdetailArg.onlyActive, ref getdetailArg.asyncid);
			if (ret)
			{
				GuidelineSafeMatchMake(6);

				m_GetDetailAsyncStructList.Add(getdetailArg);
			}
			else
			{
				if (neterrcode != 0)
				{
					GuidelineSafeMatchMake(6);
				}

				if( getdetailArg.callback != null )
				{
					getdetailArg.callback( ret, result, neterrcode, returncode );
				}
			}
		}
		
		/*!
		 *	@brief		Login Async完了コールバック
		 */
		private void MyLoginCallBack(bool ret, int async_num, uint pid, uint neterrcode, int returncode, uint async_id)
		{
			// The codes are kept in the members, so they hold this login's values until a later
			// result or login overwrites them.
			m_NetErrCode = neterrcode;
			m_ReturnCode = returncode;
			
			// These defaults are what the failure callbacks receive, since a failed login brings
			// no matchmaking data.
			uint											gatheringId		= 0;
			byte[]											sessionKey		= new byte[SESSION_KEY_SIZE];
			WiiUNexPlugin.WUNP_MATCHMAKESESSION					matchMakeSession= new WiiUNexPlugin.WUNP_MATCHMAKESESSION();
			WiiUNexPlugin.WUNP_MATCHMAKEGETDETAILPARTICIPANTSRESULT	details			= new WiiUNexPlugin.WUNP_MATCHMAKEGETDETAILPARTICIPANTSRESULT();
			WiiUNexPlugin.WUNP_MATCHMAKEBROWSEEXRESULT				searchResult	= new WiiUNexPlugin.WUNP_MATCHMAKEBROWSEEXRESULT();
			WUNC_LOG("WUNA_MatchMake:: Login Async End");
			WUNC_LOG("ret             :" + ret);
			WUNC_LOG("Async Num       :" + async_num);
			WUNC_LOG(string.Format("PID             : {0}", pid));
			WUNC_LOG(string.Format("NetworkErrorCode:{0}", neterrcode));
			WUNC_LOG(string.Format("ReturnCode      :0x{0:x}", returncode));
			
			// Every entry waiting on this login is re-issued if the login succeeded, or failed
			// through its callback if it did not. Either way it is removed here. A successful
			// re-issue adds a new entry under the new request id, so the list is walked from the
			// end and the new entry is added past the current index.
			switch(async_num)
			{
			case 500:	// auto matchmake
				{
					WUNC_LOG(string.Format("For AutoMatch"));
					// login終了
					for( int i = m_AutoMatchAsyncStructList.Count - 1; i >= 0; i-- )
					{
						if( m_AutoMatchAsyncStructList[i].asyncid != async_id )
						{
							continue;
						}
						if( ret )
						{
							// List.Remove compares these structs field by field, and the copy sent
							// again is stored with its own request id written in. The Remove below
							// therefore takes the waiting entry and not the new one, as long as
							// the two ids differ.
							AutoMatchAsync( m_AutoMatchAsyncStructList[i] );
						}
						else
						{
							if( m_AutoMatchAsyncStructList[i].callback != null )
							{
								// Failure callbacks get the login's own codes from the arguments,
								// not values read back from the base class.
								m_AutoMatchAsyncStructList[i].callback( ret, matchMakeSession, sessionKey, neterrcode, returncode );
							}
						}
						m_AutoMatchAsyncStructList.Remove( m_AutoMatchAsyncStructList[i] );
					}
				}
				break;
			case 501:	// createlobby
				{
					WUNC_LOG(string.Format("For CreateLobby"));
					// login終了
					for( int i = m_CreateLobbyAsyncStructList.Count - 1; i >= 0; i-- )
					{
						if( m_CreateLobbyAsyncStructList[i].asyncid != async_id )
						{
							continue;
						}
						if( ret )
						{
							CreateLobbyAsync( m_CreateLobbyAsyncStructList[i] );
						}
						else
						{
							if( m_CreateLobbyAsyncStructList[i].callback != null )
							{
								m_CreateLobbyAsyncStructList[i].callback( ret, gatheringId, sessionKey, neterrcode, returncode );
							}
						}
						m_CreateLobbyAsyncStructList.Remove( m_CreateLobbyAsyncStructList[i] );
					}
				}
				break;
			case 502:	// updatelobby
				{
					WUNC_LOG(string.Format("For UpdateLobby"));
					// login終了
					for( int i = m_UpdateLobbyAsyncStructList.Count - 1; i >= 0; i-- )
					{
						if( m_UpdateLobbyAsyncStructList[i].asyncid != async_id )
						{
							continue;
						}
						if( ret )
						{
							UpdateLobbyAsync( m_UpdateLobbyAsyncStructList[i] );
						}
						else
						{
							if( m_UpdateLobbyAsyncStructList[i].callback != null )
							{
								m_UpdateLobbyAsyncStructList[i].callback( ret, neterrcode, returncode );
							}
						}
						m_UpdateLobbyAsyncStructList.Remove( m_UpdateLobbyAsyncStructList[i] );
					}
				}
				break;
			case 504:	// searchlobby
				{
					WUNC_LOG(string.Format("For SearchLobby"));
					// login終了
					for( int i = m_SearchLobbyAsyncStructList.Count - 1; i >= 0; i-- )
					{
						if( m_SearchLobbyAsyncStructList[i].asyncid != async_id )
						{
							continue;
						}
						if( ret )
						{
							SearchLobbyAsync( m_SearchLobbyAsyncStructList[i] );
						}
						else
						{
							if( m_SearchLobbyAsyncStructList[i].callback != null )
							{
								m_SearchLobbyAsyncStructList[i].callback( ret, searchResult, neterrcode, returncode );
							}
						}
						m_SearchLobbyAsyncStructList.Remove( m_SearchLobbyAsyncStructList[i] );
					}
				}
				break;
			case 507:	// joinlobby
				{
					WUNC_LOG(string.Format("For JoinLobby"));
					// login終了
					for( int i = m_JoinLobbyAsyncStructList.Count - 1; i >= 0; i-- )
					{
						if( m_JoinLobbyAsyncStructList[i].asyncid != async_id )
						{
							continue;
						}
						if( ret )
						{
							JoinLobbyAsync( m_JoinLobbyAsyncStructList[i] );
						}
						else
						{
							if( m_JoinLobbyAsyncStructList[i].callback != null )
							{
								m_JoinLobbyAsyncStructList[i].callback( ret, sessionKey, neterrcode, returncode );
							}
						}
						m_JoinLobbyAsyncStructList.Remove( m_JoinLobbyAsyncStructList[i] );
					}
				}
				break;
			case 508:	// endlobby
				{
					WUNC_LOG(string.Format("For EndLobby"));
					// login終了
					for( int i = m_EndLobbyAsyncStructList.Count - 1; i >= 0; i-- )
					{
						if( m_EndLobbyAsyncStructList[i].asyncid != async_id )
						{
							continue;
						}
						if( ret )
						{
							EndLobbyAsync( m_EndLobbyAsyncStructList[i] );
						}
						else
						{
							if( m_EndLobbyAsyncStructList[i].callback != null )
							{
								m_EndLobbyAsyncStructList[i].callback( ret, neterrcode, returncode );
							}
						}
						m_EndLobbyAsyncStructList.Remove( m_EndLobbyAsyncStructList[i] );
					}
				}
				break;
			case 511:	// deletelobby
				{
					WUNC_LOG(string.Format("For DeleteLobby"));
					// login終了
					for( int i = m_DelLobbyAsyncStructList.Count - 1; i >= 0; i-- )
					{
						if( m_DelLobbyAsyncStructList[i].asyncid != async_id )
						{
							continue;
						}
						if( ret )
						{
							DeleteLobbyAsync( m_DelLobbyAsyncStructList[i] );
						}
						else
						{
							if( m_DelLobbyAsyncStructList[i].callback != null )
							{
								m_DelLobbyAsyncStructList[i].callback( ret, neterrcode, returncode );
							}
						}
						m_DelLobbyAsyncStructList.Remove( m_DelLobbyAsyncStructList[i] );
					}
				}
				break;
			case 509:	// openlobby
				{
					WUNC_LOG(string.Format("For OpenLobby"));
					// login終了
					for( int i = m_OpenLobbyAsyncStructList.Count - 1; i >= 0; i-- )
					{
						if( m_OpenLobbyAsyncStructList[i].asyncid != async_id )
						{
							continue;
						}
						if( ret )
						{
							OpenLobbyAsync( m_OpenLobbyAsyncStructList[i] );
						}
						else
						{
							if( m_OpenLobbyAsyncStructList[i].callback != null )
							{
								m_OpenLobbyAsyncStructList[i].callback( ret, neterrcode, returncode );
							}
						}
						m_OpenLobbyAsyncStructList.Remove( m_OpenLobbyAsyncStructList[i] );
					}
				}
				break;
			case 510:	// closelobby
				{
					WUNC_LOG(string.Format("For CloseLobby"));
					// login終了
					for( int i = m_CloseLobbyAsyncStructList.Count - 1; i >= 0; i-- )
					{
						if( m_CloseLobbyAsyncStructList[i].asyncid != async_id )
						{
							continue;
						}
						if( ret )
						{
							CloseLobbyAsync( m_CloseLobbyAsyncStructList[i] );
						}
						else
						{
							if( m_CloseLobbyAsyncStructList[i].callback != null )
							{
								m_CloseLobbyAsyncStructList[i].callback( ret, neterrcode, returncode );
							}
						}
						m_CloseLobbyAsyncStructList.Remove( m_CloseLobbyAsyncStructList[i] );
					}
				}
				break;
			case 517:	// getdetail
				{
					WUNC_LOG(string.Format("For GetDetail"));
					// login終了
					for( int i = m_GetDetailAsyncStructList.Count - 1; i >= 0; i-- )
					{
						if( m_GetDetailAsyncStructList[i].asyncid != async_id )
						{
							continue;
						}
						if( ret )
						{
							GetDetailedParticipantsAsync( m_GetDetailAsyncStructList[i] );
						}
						else
						{
							if( m_GetDetailAsyncStructList[i].callback != null )
							{
								// This branch passes the member error fields. They were set from
								// the same arguments at the top of this method, so the values
								// match the other cases.
								m_GetDetailAsyncStructList[i].callback( ret, details, m_NetErrCode, m_ReturnCode );
							}
						}
						m_GetDetailAsyncStructList.Remove( m_GetDetailAsyncStructList[i] );
					}
				}
				break;

			// A number with no case is only logged above, and no pending list is touched.
			default:
				break;
			}
		}
		
		
		
		/*!
		 *	@brief		プレイリスト検索用パラメータをセットします。
		 */
		public void GetAutoMatchParam( ref WiiUNexPlugin.WUNP_MATCHMAKESESSION pParam, ref WiiUNexPlugin.WUNP_MATCHMAKESEARCHCRITERIA pSearchParam )
		{
			// Builds both halves of an auto-matchmaking request from the inspector fields, using
			// the same two builders that the create and search parameter paths use.
			GetSessionParam( ref pParam );
			GetCriteriaParam( ref pSearchParam );
		}

		/*!
		 *	@brief		プレイリスト作成用パラメータをセットします。
		 */
		public void GetSessionParam( ref WiiUNexPlugin.WUNP_MATCHMAKESESSION pParam )
		{
			uint		work	= 0;
			
			// Text that does not parse becomes 0, so an empty or non-numeric game mode is sent as
			// mode 0. The same rule applies to every TryParse below.
			if( !uint.TryParse( m_GameMode, out work ) )
			{
				work		= 0;
			}
			pParam.gameMode							= work;
			pParam.attributeCnt						= m_AttrCnt;
			// The attribute arrays always have six slots whenever any attribute is used. m_AttrCnt
			// above 6, or above the number of entries in m_AttrBute, goes past the end.
			if( pParam.attributeCnt > 0 )
			{
				// With a count of zero, the arrays are not allocated here and keep whatever pParam
				// held before.
				pParam.useAttribute						= new bool[ 6 ];
				pParam.attribute						= new uint[ 6 ];
			}
			for( int i = 0; i < pParam.attributeCnt; i++ )
			{
				// Only the first attributeCnt slots are marked used, and the later slots keep the
				// false and 0 defaults of the new arrays.
				pParam.useAttribute[ i ]				= true;
				work									= 0;
				if( !uint.TryParse( m_AttrBute[ i ], out work ) )
				{
					work								= 0;
				}
				pParam.attribute[ i ]					= work;
			}
			// These three are copied through as their enum numbers; for example, FRIEND is sent as
			// 2 and WITHOUT_CLOSE as 1.
			pParam.usePolicyArg						= m_UsePolicyArg;
			pParam.systemType						= ( uint )m_SystemType;
			pParam.policyArg						= ( uint )m_PolicyArg;
			pParam.useAppBuf						= m_UseAppBuf;
			if( pParam.useAppBuf )
			{
				// The size is two bytes per UTF-16 character. Example: "abc" gives 6, the same
				// length that Encoding.Unicode.GetBytes returns. The buffer allocated on the next
				// line is replaced by the encoded bytes.
				pParam.appBufSize						= ( uint )( m_AppBuf.Length * 2 );
				if( pParam.appBufSize > 0 )
				{
					pParam.appBuf							= new byte[ pParam.appBufSize ];
					pParam.appBuf							= Encoding.Unicode.GetBytes( m_AppBuf );
				}
				else
				{
					// An empty m_AppBuf with useAppBuf set sends a null buffer with size 0.
					pParam.appBuf							= null;
				}
			}
			else
			{
				pParam.appBufSize						= 0;
				pParam.appBuf							= null;
			}
			pParam.openParticipation				= m_OpenParticipation;
			pParam.useDescription					= m_UseDescription;
			pParam.description						= m_Description;
			// The description size is in UTF-16 bytes and is capped at 256, which is 128
			// characters. The string itself is not shortened.
			pParam.descriptionSize					= ( uint )( pParam.description.Length * 2 );
			if( pParam.descriptionSize > 256 )
			{
				// Example: a 200-character description gives 400 bytes, which is capped to 256
				// here.
				pParam.descriptionSize					= 256;
			}
			// These casts keep only the low 16 bits unless checked arithmetic is on, so 70000
			// would be sent as 4464.
			pParam.minParticipants					= ( ushort )m_MinParticipants;
			pParam.maxParticipants					= ( ushort )m_MaxParticipants;
			// Flags start at 0 and each inspector bit adds its plugin constant, so with no bits
			// set in m_GatheringFlag the value 0 is sent.
			uint		pluginFlags	= 0;
			// This maps the editor's flag bits 1, 2 and 4 to the values the plugin uses, which are
			// 16, 64 and 128. Example: MIGRATE_OWNER together with ALLOW_NO_PARTICIPATION gives 16
			// | 128 = 144.
			if( ( m_GatheringFlag & GATHERING_FLAG.MIGRATE_OWNER ) > 0 )
			{
				pluginFlags								|= WiiUNexPlugin.MigrateOwner;
			}
			if( ( m_GatheringFlag & GATHERING_FLAG.NO_RERSISTENT_PARTICIPATION ) > 0 )
			{
				pluginFlags								|= WiiUNexPlugin.NoPersistentParticipation;
			}
			if( ( m_GatheringFlag & GATHERING_FLAG.ALLOW_NO_PARTICIPATION ) > 0 )
			{
				pluginFlags								|= WiiUNexPlugin.AllowNoParticipant;
			}
			pParam.flag								= pluginFlags;
		}


		/*!
		 *	@brief		ロビー検索用パラメータをセットします。
		 */
		public void GetSearchParam( ref WiiUNexPlugin.WUNP_MATCHMAKESEARCHCRITERIA pParam, ref WiiUNexPlugin.WUNP_MATCHMAKERESULTRANGE pRange )
		{
			// The criteria and the range are built separately; the range comes only from the text
			// fields m_SearchOffset and m_SearchSize.
			GetCriteriaParam( ref pParam );
			GetRangeParam( ref pRange );
		}

		/*!
		 *	@brief		ロビー検索条件用パラメータをセットします。
		 */
		public void GetCriteriaParam( ref WiiUNexPlugin.WUNP_MATCHMAKESEARCHCRITERIA pParam )
		{
			uint		work	= 0;
			
			// useGameMode is only a flag; gameMode is filled from m_SearchGameMode either way.
			pParam.useGameMode						= m_UseGameMode;
			if( !uint.TryParse( m_SearchGameMode, out work ) )
			{
				work		= 0;
			}
			pParam.gameMode							= work;
			// The type is stored as its number, 0, 1 or 2, and it then decides which of the bound
			// fields below are written.
			pParam.minParticipantsType				= ( uint )m_MinParticipantsType;
			// With NONE, neither participant bound is written, so any earlier value in the struct
			// passed in by ref is kept.
			if( m_MinParticipantsType == SEARCHCRITERIA_TYPE.NORMAL )
			{
				// NORMAL writes only the first bound, so min1Participants keeps whatever value the
				// struct already had.
				pParam.min0Participants					= ( ushort )m_SearchMinParticipants;
			}
			else if( m_MinParticipantsType == SEARCHCRITERIA_TYPE.RANGE )
			{
				pParam.min0Participants					= ( ushort )m_SearchMin0Participants;
				pParam.min1Participants					= ( ushort )m_SearchMin1Participants;
			}
			pParam.maxParticipantsType				= ( uint )m_MaxParticipantsType;
			if( m_MaxParticipantsType == SEARCHCRITERIA_TYPE.NORMAL )
			{
				pParam.max0Participants					= ( ushort )m_SearchMaxParticipants;
			}
			else if( m_MaxParticipantsType == SEARCHCRITERIA_TYPE.RANGE )
			{
				pParam.max0Participants					= ( ushort )m_SearchMax0Participants;
				pParam.max1Participants					= ( ushort )m_SearchMax1Participants;
			}
			pParam.attributeCnt						= ( uint )m_SearchAttributeCnt;
			// These arrays are sized from m_SearchAttributeCnt. The per-attribute lists must hold
			// at least that many entries.
			pParam.attributeType					= new uint[ pParam.attributeCnt ];
			pParam.attribute0						= new uint[ pParam.attributeCnt ];
			pParam.attribute1						= new uint[ pParam.attributeCnt ];
			// For a NONE entry both arrays keep 0 at that index, and for a NORMAL entry attribute1
			// keeps 0.
			for( int i = 0; i < pParam.attributeCnt; i++ )
			{
				pParam.attributeType[ i ]				= ( uint )m_SearchAttributeType[ i ];
				if( m_SearchAttributeType[ i ] == SEARCHCRITERIA_TYPE.NORMAL )
				{
					work									= 0;
					// Example: attribute text "12" gives 12, while "abc" or "-3" fails to parse as
					// uint and gives 0.
					if( !uint.TryParse( m_SearchAttribute[ i ], out work ) )
					{
						work									= 0;
					}
					pParam.attribute0[ i ]					= work;
				}
				else if( m_SearchAttributeType[ i ] == SEARCHCRITERIA_TYPE.RANGE )
				{
					work									= 0;
					if( !uint.TryParse( m_SearchAttribute0[ i ], out work ) )
					{
						work									= 0;
					}
					pParam.attribute0[ i ]					= work;
					work									= 0;
					if( !uint.TryParse( m_SearchAttribute1[ i ], out work ) )
					{
						work									= 0;
					}
					pParam.attribute1[ i ]					= work;
				}
			}
			// systemType is written whether or not useSystemType is set, so the plugin gets the
			// inspector value in both cases.
			pParam.useSystemType					= m_UseSystemType;
			pParam.systemType						= ( uint )m_SearchSystemType;
			pParam.excludeLock						= m_ExcludeLock;
			pParam.vacantOnly						= m_VacantOnly;
			pParam.excludeNonHostPrincipalId		= m_ExcludeNonHostPrincipalId;
			// selectionMethod is sent as its MATCHMAKE_SELECTION_METHOD number, 0 through 4.
			pParam.selectionMethod					= ( uint )m_SelectionMethod;
		}

		/*!
		 *	@brief		検索結果の範囲用パラメータをセットします。
		 */
		public void GetRangeParam( ref WiiUNexPlugin.WUNP_MATCHMAKERESULTRANGE pRange )
		{
			uint		work	= 0;
			
			// With the default texts "0" and "10", this gives an offset of 0 and a size of 10.
			if( !uint.TryParse( m_SearchOffset, out work ) )
			{
				work		= 0;
			}
			pRange.offset							= work;
			work									= 0;
			if( !uint.TryParse( m_SearchSize, out work ) )
			{
				work		= 0;
			}
			pRange.size								= work;
		}
		
		

		/*!
		 *	@brief		ロビーイベント通知用コールバックを設定します。
		 */
		public void SetNotification_LobbyCB( NotificationLobbyCB callback )
		{
			// Only one lobby callback is kept, and setting another replaces it. With null, lobby
			// events are no longer forwarded, but the type 12 session cleanup still runs.
			m_NotificationCBStruct.lobbyCallback	= callback;
		}
		
		/*!
		 *	@brief		バイナリーメッセージイベント通知用コールバックを設定します。
		 */
		public void SetNotification_BinMsgCB( NotificationBinCB callback )
		{
			// Binary messages are still converted each frame while this is null; only the
			// forwarding is skipped.
			m_NotificationCBStruct.binCallback		= callback;
		}
		
		/*!
		 *	@brief		テキストメッセージイベント通知用コールバックを設定します。
		 */
		public void SetNotification_TextMsgCB( NotificationTextCB callback )
		{
			// Text notifications are still marshalled into a struct while no text callback is set.
			m_NotificationCBStruct.textCallback		= callback;
		}

		/*!
		 *	@brief		作成・参加したセッション情報を取得します。
		 */
		public SESSION_STRUCT GetSessionInfo( int index )
		{
			SESSION_STRUCT ret	= new SESSION_STRUCT();
			// A negative index is not checked. An index past the end returns an empty struct with
			// a null key.
			if (index < m_SessionInfoList.Count)
			{
				// The struct is returned as a copy, but its sessionKey array is shared with the
				// stored entry.
				ret = m_SessionInfoList[index];
			}
			
			return ret;
		}

		/*!
		 *	@brief		作成・参加したセッションのセッションキーを取得します。
		 */
		public byte[] GetSessionKey( int index )
		{
			// An index past the end returns a zero-filled 32-byte key instead of null.
			byte[] key = new byte[SESSION_KEY_SIZE];
			if( index < m_SessionInfoList.Count )
			{
				// The stored array itself is returned, not a copy, and it is null for an async
				// join that is still waiting for its result.
				key		= m_SessionInfoList[index].sessionKey;
			}
			
			return key;
		}

		/*!
		 *	@brief		作成・参加したセッションのセッションキーを取得します。
		 */
		public byte[] GetSessionKey( uint gid )
		{
			// An unknown gathering id returns a zero-filled 32-byte key. If an id appears more
			// than once, the first entry wins.
			byte[] key = new byte[SESSION_KEY_SIZE];
			for( int i = 0; i < m_SessionInfoList.Count; i++ )
			{
				if( m_SessionInfoList[i].gatheringId != gid )
				{
					continue;
				}
				// Returns the stored array, so a waiting async join's null key takes the place of
				// the zero-filled default.
				key		= m_SessionInfoList[i].sessionKey;
				break;
			}
			
			return key;
		}

		/*!
		 *	@brief		作成・参加したセッションのセッションキーを取得します。
		 */
		public void GetSessionKey( uint gid, ref byte[] key )
		{
			// Unlike the other two overloads, this one leaves the caller's key untouched on a miss
			// instead of handing back a new buffer.
			for( int i = 0; i < m_SessionInfoList.Count; i++ )
			{
				if( m_SessionInfoList[i].gatheringId != gid )
				{
					continue;
				}
				key		= m_SessionInfoList[i].sessionKey;
				break;
			}
			
		}
		


		/*!
		 *	@brief		取得したロビー情報をデバック表示します。
		 */
		public void LobbyDebugGUI(SEARCHLOBBY_ARG searchArg)
		{
			// This is called every GUI frame. The first call starts one async search. NOW waits,
			// SUCCESS draws the stored result, and ERROR draws nothing until ResetGUI sets the
			// state back to NONE.
			switch (m_SearchProgress)
			{
				case SEARCH_PROGRESS.NONE:
					{
						m_SearchProgress = SEARCH_PROGRESS.NOW;
						// The state is set to NOW before the request goes out, so later GUI frames
						// do not start a second search while this one is waiting.
						SearchLobbyAsync( searchArg );
						break;
					}
				case SEARCH_PROGRESS.NOW:
					{
						break;
					}
				case SEARCH_PROGRESS.ERROR:
					{
						// error
						break;
					}
				case SEARCH_PROGRESS.SUCCESS:
					{
						InrLobbyDebugGUI(m_SearchResult);
						break;
					}
				default:
					break;
			}
		}
		
		/*!
		 *	@brief		取得したロビー情報をデバック表示します。
		 */
		public void LobbyDebugGUI(WiiUNexPlugin.WUNP_MATCHMAKEBROWSEEXRESULT result)
		{
			// This overload bypasses the search state machine and draws the given result directly
			// on every call.
			InrLobbyDebugGUI(result);
		}
		
		/// <summary>
		/// Draws a read-only IMGUI panel for one session struct. Like any GUILayout call it has to
		/// run during OnGUI, and its scroll offset is kept in m_InfoScrollBarPosition.
		/// </summary>
		public void LobbyInfoDebugGUI(WiiUNexPlugin.WUNP_MATCHMAKESESSION matchMakeSession)
		{
			// タイトル
			Rect titlePos = new Rect((Screen.width / 2) - (DEBUGINFOGUI_WIDTH / 2), DEBUGGUI_POS_Y, DEBUGINFOGUI_WIDTH, DEBUGINFOGUI_HEIGHT);
			// The panel is centered horizontally. On a 1280-pixel-wide screen its left edge is at
			// 640 - 300 = 340, and the body starts at y 32 + 24 = 56.
			Rect infoPos = new Rect((Screen.width / 2) - (DEBUGINFOGUI_WIDTH / 2), DEBUGGUI_POS_Y + DEBUGGUI_TITLE_HEIGHT, DEBUGINFOGUI_WIDTH, DEBUGINFOGUI_HEIGHT);

			GUILayout.BeginArea(titlePos);
			GUILayout.Box("Lobby Info", GUILayout.Width(DEBUGINFOGUI_WIDTH), GUILayout.Height(32));
			GUILayout.EndArea();

			GUILayout.BeginArea(infoPos);
			// The scroll view's height leaves room for the title strip: 540 - 24 = 516 pixels.
			m_InfoScrollBarPosition = GUILayout.BeginScrollView(m_InfoScrollBarPosition,
															GUILayout.Width(DEBUGINFOGUI_WIDTH),
															GUILayout.Height(DEBUGINFOGUI_HEIGHT - DEBUGGUI_TITLE_HEIGHT));
			GUILayout.BeginVertical("box");
			{
				GUILayout.BeginHorizontal("box");
				GUILayout.Label("Game Mode : ");
				GUILayout.Label("" + matchMakeSession.gameMode);
				GUILayout.EndHorizontal();

				GUILayout.BeginHorizontal("box");
				GUILayout.Label("Attribute[" + matchMakeSession.attributeCnt + "] : ");
				// useAttribute is read for each counted slot, so attributeCnt has to stay within
				// the array's length; a slot not in use is skipped and leaves no placeholder.
				for (int i = 0; i < matchMakeSession.attributeCnt; i++)
				{
					if (matchMakeSession.useAttribute[i])
					{
						GUILayout.Label("" + matchMakeSession.attribute[i] + " ");
					}
				}
				GUILayout.EndHorizontal();
				
				string	work = string.Empty;
				// The labels follow the numbers in MATCHMAKE_SYSTEM_TYPE. A value of 0 hides the
				// row, and any other value not listed shows an empty label.
				if (matchMakeSession.systemType != 0)
				{
					if (matchMakeSession.systemType == 1)
					{
						work = "ANYBODY";
					}
					else if (matchMakeSession.systemType == 2)
					{
						work = "FRIEND";
					}
					else if (matchMakeSession.systemType == 5)
					{
						work = "PERSISTENT_GATHERING";
					}
					else if (matchMakeSession.systemType == 6)
					{
						work = "OLV_COMMUNITY";
					}
		
					GUILayout.BeginHorizontal("box");
					GUILayout.Label("System Type : ");
					GUILayout.Label(work);
					GUILayout.EndHorizontal();
				}

				if (matchMakeSession.usePolicyArg)
				{
					work = string.Empty;

					// The values follow FRIEND_POLICY, and any other value shows an empty label.
					if (matchMakeSession.policyArg == 0)
					{
						work = "CLOSE_ON_OWNER_MIGRATION";
					}
					else if (matchMakeSession.policyArg == 1)
					{
						work = "WITHOUT_CLOSE";
					}
					GUILayout.BeginHorizontal("box");
					GUILayout.Label("Policy : ");
					GUILayout.Label(work);
					GUILayout.EndHorizontal();
				}

				if (matchMakeSession.useAppBuf && matchMakeSession.appBufSize > 0)
				{
					GUILayout.BeginHorizontal("box");
					GUILayout.Label("AppBuf :");
					uint	max_size = matchMakeSession.appBufSize;
					// At most the first eight bytes of the app buffer are shown, followed by "..."
					// when there are more.
					if (max_size > 8) max_size = 8;

					// Bytes are printed as decimal numbers, so a first byte of 97 shows as " 97".
					for (int i = 0; i < max_size; i++)
					{
						GUILayout.Label(" " + matchMakeSession.appBuf[i] + (string.Empty));
					}
					if (matchMakeSession.appBufSize > 8)
					{
						GUILayout.Label("...");
					}

					GUILayout.EndHorizontal();
				}

				GUILayout.BeginHorizontal("box");
				GUILayout.Label("Participation : ");
				if (matchMakeSession.openParticipation)
				{
					GUILayout.Label("Open");
				}
				else
				{
					GUILayout.Label("Close");
				}
				GUILayout.EndHorizontal();

				GUILayout.BeginHorizontal("box");
				GUILayout.Label("Gathering ID : ");
				GUILayout.Label("" + matchMakeSession.gatheringId);
				GUILayout.EndHorizontal();

				if (matchMakeSession.useDescription)
				{
					//	LongStringRemake
					string shouldStr = matchMakeSession.description;
					// The description is cut to 32 characters, and "..." marks that it was
					// shortened.
					if (shouldStr.Length > 32)
					{
						shouldStr = shouldStr.Remove(32);
					}

					GUILayout.BeginHorizontal("box");
					GUILayout.Label("Description : ");
					//	LongStringRemake
					if (matchMakeSession.description.Length > 32)
					{
						GUILayout.Label("" + shouldStr + "...");
					}
					else
					{
						GUILayout.Label("" + shouldStr);
					}
					GUILayout.EndHorizontal();
				}

				GUILayout.BeginHorizontal("box");
				GUILayout.Label("Owner PID : ");
				GUILayout.Label("" + matchMakeSession.ownerPrincipalId);
				GUILayout.EndHorizontal();

				GUILayout.BeginHorizontal("box");
				GUILayout.Label("Host PID : ");
				GUILayout.Label("" + matchMakeSession.hostPrincipalId);
				GUILayout.EndHorizontal();

				GUILayout.BeginHorizontal("box");
				GUILayout.Label("Min Participants : ");
				GUILayout.Label("" + matchMakeSession.minParticipants);
				GUILayout.EndHorizontal();

				GUILayout.BeginHorizontal("box");
				GUILayout.Label("Max Participants : ");
				GUILayout.Label("" + matchMakeSession.maxParticipants);
				GUILayout.EndHorizontal();

				// The flag text is built from the GATHERING_FLAG bits 1, 2 and 4. With only
				// ALLOW_NO_PARTICIPATION set it reads " : ALLOW_NO_PARTICIPATION", including the
				// leading separator.
				work			= string.Empty;
				int	cnt			= 0;
				if ((matchMakeSession.flag & (uint)GATHERING_FLAG.MIGRATE_OWNER) > 0)
				{
					work += "MIGRATE_OWNER";
					cnt ++;
				}
				if ((matchMakeSession.flag & (uint)GATHERING_FLAG.NO_RERSISTENT_PARTICIPATION) > 0)
				{
					work += " : NO_RERSISTENT_PARTICIPATION";
					cnt ++;
				}
				if ((matchMakeSession.flag & (uint)GATHERING_FLAG.ALLOW_NO_PARTICIPATION) > 0)
				{
					work += " : ALLOW_NO_PARTICIPATION";
					cnt ++;
				}
				// The row appears only when at least one of the three bits is set.
				if (cnt > 0)
				{
					GUILayout.BeginHorizontal("box");
					GUILayout.Label("Gathering Flag : ");
					GUILayout.Label(work);
					GUILayout.EndHorizontal();
				}
			}
			GUILayout.EndVertical();
			GUILayout.EndScrollView();
			GUILayout.EndArea();
		}
		

		
		/*!
		 *	@brief		ロビー情報表示用デバックGUIのリセット。
		 */
		public void ResetGUI()
		{
			// Setting NONE makes the next LobbyDebugGUI call start a new search, even if an
			// earlier one has not returned yet.
			m_SearchProgress = SEARCH_PROGRESS.NONE;
		}
		
		
		
		/*!
		 *	@brief		Async処理結果のチェック・取得処理
		 */
		private void UpdateAsyncResult()
		{
			uint												gatheringId		= 0;
			byte[]												sessionKey;
			WiiUNexPlugin.WUNP_MATCHMAKESESSION					matchMakeSession;
			WiiUNexPlugin.WUNP_MATCHMAKEGETDETAILPARTICIPANTSRESULT	details;
			WiiUNexPlugin.WUNP_MATCHMAKEBROWSEEXRESULT				searchResult	= new WiiUNexPlugin.WUNP_MATCHMAKEBROWSEEXRESULT();
			// Each result from the shared async result list is sent to the pending list that its
			// num identifies, then matched by asyncId. The member error codes are overwritten for
			// every result, so they reflect the last result handled in this frame.
			foreach(WUNC_ASYNCRESULT result in s_AsyncResultList)
			{
				// 汎用的処理
				bool	ret				= false;
				m_NetErrCode			= result.netErrCode;
				m_ReturnCode			= result.returnCode;
				
				// ネットワークエラー発生時の処理
				if (m_NetErrCode != 0)
				{
					// ret is already false here; this branch only logs the codes, so each failure
					// shows in the log before the per-type handling.
					ret = false;
					WUNC_LOG("U:: *** NetworkErrorCode:" + m_NetErrCode);
					WUNC_LOG(string.Format("U:: *** ReturnCode      :0x{0:x}", m_ReturnCode));
				}
			
				// 非同期処理別の処理
				switch(result.num)
				{
				// Each case walks one pending list. A num with no case falls through to default
				// and is ignored.
				case 500:	// auto matchmake
					{
						// The backward walk lets the matched entry be removed in place, and if
						// several entries shared the id, each would get this same result.
						for( int asyncstructCnt = m_AutoMatchAsyncStructList.Count - 1; asyncstructCnt >= 0; asyncstructCnt-- )
						{
							if( m_AutoMatchAsyncStructList[ asyncstructCnt ].asyncid != result.asyncId )
							{
								continue;
							}
							// A fresh key buffer and session are made for every match, so a failed
							// result reports zeroed data and does not reuse buffers from earlier
							// results.
							sessionKey					= new byte[SESSION_KEY_SIZE];
							matchMakeSession			= new WiiUNexPlugin.WUNP_MATCHMAKESESSION();
							if (m_NetErrCode == 0)
							{
								ret								= true;
								// The session struct is converted out of the plugin memory at
								// pParam1, and the key is read from pParam2.
								WiiUNexPlugin.Matchmake_ExchangeSession(ref matchMakeSession, result.pParam1);
								// Exactly 32 bytes are copied, the size of the session key buffer.
								Marshal.Copy(result.pParam2, sessionKey, 0, SESSION_KEY_SIZE);
								
								SESSION_STRUCT sessionInfo	= new SESSION_STRUCT();
								sessionInfo.gatheringId		= matchMakeSession.gatheringId;
								sessionInfo.sessionKey		= sessionKey;
								// The session is recorded before the callback runs, so the
								// callback can already look up the key with GetSessionKey.
								m_SessionInfoList.Add(sessionInfo);
							}
							
							if( m_AutoMatchAsyncStructList[ asyncstructCnt ].callback != null )
							{
								m_AutoMatchAsyncStructList[ asyncstructCnt ].callback( ret, matchMakeSession, sessionKey, m_NetErrCode, m_ReturnCode );
							}
							m_AutoMatchAsyncStructList.Remove( m_AutoMatchAsyncStructList[ asyncstructCnt ] );
						}
					}
					break;
				case 501:	// CreateLobby
					{
						for( int asyncstructCnt = m_CreateLobbyAsyncStructList.Count - 1; asyncstructCnt >= 0; asyncstructCnt-- )
						{
							if( m_CreateLobbyAsyncStructList[ asyncstructCnt ].asyncid != result.asyncId )
							{
								continue;
							}
							sessionKey					= new byte[SESSION_KEY_SIZE];
							if (m_NetErrCode == 0)
							{
								ret							= true;
								// A null result pointer leaves gatheringId at its previous value,
								// which starts at 0 for this frame. It is not read through.
								if( result.pParam1.ToInt32() != 0 )
								{
									// The gathering id is read as a 32-bit int and then treated as
									// uint, so a bit pattern read as -1 becomes 4294967295.
									gatheringId					= ( uint )Marshal.ReadInt32(result.pParam1);
								}
								Marshal.Copy(result.pParam2, sessionKey, 0, SESSION_KEY_SIZE);
								SESSION_STRUCT sessionInfo	= new SESSION_STRUCT();
								sessionInfo.gatheringId		= gatheringId;
								sessionInfo.sessionKey		= sessionKey;
								m_SessionInfoList.Add(sessionInfo);
							}
							
							if( m_CreateLobbyAsyncStructList[ asyncstructCnt ].callback != null )
							{
								m_CreateLobbyAsyncStructList[ asyncstructCnt ].callback( ret, gatheringId, sessionKey, m_NetErrCode, m_ReturnCode );
							}
							m_CreateLobbyAsyncStructList.Remove( m_CreateLobbyAsyncStructList[ asyncstructCnt ] );
						}
					}
					break;
				case 502:	// UpdateLobby
					{
						for( int asyncstructCnt = m_UpdateLobbyAsyncStructList.Count - 1; asyncstructCnt >= 0; asyncstructCnt-- )
						{
							if( m_UpdateLobbyAsyncStructList[ asyncstructCnt ].asyncid != result.asyncId )
							{
								continue;
							}
							if (m_NetErrCode == 0)
							{
								// Update, open and close results carry no data, so success means
								// only that the result had no network error code.
								ret = true;
							}
							if( m_UpdateLobbyAsyncStructList[ asyncstructCnt ].callback != null )
							{
								m_UpdateLobbyAsyncStructList[ asyncstructCnt ].callback( ret, m_NetErrCode, m_ReturnCode );
							}
							m_UpdateLobbyAsyncStructList.Remove( m_UpdateLobbyAsyncStructList[ asyncstructCnt ] );
						}
					}
					break;
				case 504:	// searchlobby
					{
						for( int asyncstructCnt = m_SearchLobbyAsyncStructList.Count - 1; asyncstructCnt >= 0; asyncstructCnt-- )
						{
							if( m_SearchLobbyAsyncStructList[ asyncstructCnt ].asyncid != result.asyncId )
							{
								continue;
							}
							if (m_NetErrCode == 0)
							{
								ret = true;
								// This progress value drives LobbyDebugGUI. SUCCESS makes it draw
								// m_SearchResult, and ERROR stops it from searching again until
								// ResetGUI is called.
								m_SearchProgress = SEARCH_PROGRESS.SUCCESS;
								// The browse result in plugin memory is converted into the managed
								// struct only on success.
								WiiUNexPlugin.Matchmake_ExchangeBrowseResultEX(ref searchResult, result.pParam1);
							}
							else
							{
								m_SearchProgress = SEARCH_PROGRESS.ERROR;
							}

							if( m_SearchLobbyAsyncStructList[ asyncstructCnt ].callback != null )
							{
								// The stored result used by the debug view is updated only when
								// the search request had a callback.
								m_SearchResult					= searchResult;
								m_SearchLobbyAsyncStructList[ asyncstructCnt ].callback( ret, searchResult, m_NetErrCode, m_ReturnCode );
							}
							m_SearchLobbyAsyncStructList.Remove( m_SearchLobbyAsyncStructList[ asyncstructCnt ] );
						}
					}
					break;
				case 507:	// joinlobby
					{
						for( int asyncstructCnt = m_JoinLobbyAsyncStructList.Count - 1; asyncstructCnt >= 0; asyncstructCnt-- )
						{
							if( m_JoinLobbyAsyncStructList[ asyncstructCnt ].asyncid != result.asyncId )
							{
								continue;
							}
							sessionKey					= new byte[SESSION_KEY_SIZE];
							if (m_NetErrCode == 0)
							{
								ret							= true;
								// A null key pointer still counts as success. In that case the
								// placeholder keeps its null key, and the callback gets the
								// zero-filled buffer created above.
								if( result.pParam1.ToInt32() != 0 )
								{
									Marshal.Copy(result.pParam1, sessionKey, 0, SESSION_KEY_SIZE);
									// The placeholder entry from JoinLobbyAsync is swapped for a
									// new struct that carries the session key. The gathering id is
									// kept, and asyncid is left at zero in the new entry.
									for (int i = m_SessionInfoList.Count - 1; i >= 0; i--)
									{
										if (m_SessionInfoList[i].asyncid == result.asyncId)
										{
											SESSION_STRUCT sessionInfo	= new SESSION_STRUCT();
											sessionInfo.sessionKey		= sessionKey;
											sessionInfo.gatheringId		= m_SessionInfoList[i].gatheringId;
											m_SessionInfoList.Remove(m_SessionInfoList[i]);
											// The replacement is appended at the end of the list,
											// so a joined session can move to a new position for
											// GetSessionInfo(int) and GetSessionKey(int).
											m_SessionInfoList.Add(sessionInfo);
										}
									}
								}
							}
							else
							{
								// A failed join drops its placeholder, so no entry without a key
								// is left for that request.
								for (int i = m_SessionInfoList.Count - 1; i >= 0; i--)
								{
									if (m_SessionInfoList[i].asyncid == result.asyncId)
									{
										m_SessionInfoList.Remove(m_SessionInfoList[i]);
									}
								}
							}
							
							if( m_JoinLobbyAsyncStructList[ asyncstructCnt ].callback != null )
							{
								m_JoinLobbyAsyncStructList[ asyncstructCnt ].callback( ret, sessionKey, m_NetErrCode, m_ReturnCode );
							}
							m_JoinLobbyAsyncStructList.Remove( m_JoinLobbyAsyncStructList[ asyncstructCnt ] );
						}
					}
					break;
				case 508:	// endlobby
					{
						for( int asyncstructCnt = m_EndLobbyAsyncStructList.Count - 1; asyncstructCnt >= 0; asyncstructCnt-- )
						{
							if( m_EndLobbyAsyncStructList[ asyncstructCnt ].asyncid != result.asyncId )
							{
								continue;
							}
							// On success, entries tagged with this end request's id are removed.
							// Entries for the gathering were already removed by gathering id when
							// the request was sent.
							if (m_NetErrCode == 0)
							{
								ret = true;
								for (int i = 0; i < m_SessionInfoList.Count; i++)
								{
									if (m_SessionInfoList[i].asyncid == result.asyncId)
									{
										m_SessionInfoList.Remove(m_SessionInfoList[i]);
									}
								}
							}
							if( m_EndLobbyAsyncStructList[ asyncstructCnt ].callback != null )
							{
								m_EndLobbyAsyncStructList[ asyncstructCnt ].callback( ret, m_NetErrCode, m_ReturnCode );
							}
							m_EndLobbyAsyncStructList.Remove( m_EndLobbyAsyncStructList[ asyncstructCnt ] );
						}
					}
					break;
				case 509:	// OpenLobby
					{
						for( int asyncstructCnt = m_OpenLobbyAsyncStructList.Count - 1; asyncstructCnt >= 0; asyncstructCnt-- )
						{
							if( m_OpenLobbyAsyncStructList[ asyncstructCnt ].asyncid != result.asyncId )
							{
								continue;
							}
							if (m_NetErrCode == 0)
							{
								ret = true;
							}
							if( m_OpenLobbyAsyncStructList[ asyncstructCnt ].callback != null )
							{
								m_OpenLobbyAsyncStructList[ asyncstructCnt ].callback( ret, m_NetErrCode, m_ReturnCode );
							}
							m_OpenLobbyAsyncStructList.Remove( m_OpenLobbyAsyncStructList[ asyncstructCnt ] );
						}
					}
					break;
				case 510:	// closelobby
					{
						for( int asyncstructCnt = m_CloseLobbyAsyncStructList.Count - 1; asyncstructCnt >= 0; asyncstructCnt-- )
						{
							if( m_CloseLobbyAsyncStructList[ asyncstructCnt ].asyncid != result.asyncId )
							{
								continue;
							}
							if (m_NetErrCode == 0)
							{
								ret = true;
							}
							if( m_CloseLobbyAsyncStructList[ asyncstructCnt ].callback != null )
							{
								m_CloseLobbyAsyncStructList[ asyncstructCnt ].callback( ret, m_NetErrCode, m_ReturnCode );
							}
							m_CloseLobbyAsyncStructList.Remove( m_CloseLobbyAsyncStructList[ asyncstructCnt ] );
						}
					}
					break;
				case 511:	// deletelobby
					{
						for( int asyncstructCnt = m_DelLobbyAsyncStructList.Count - 1; asyncstructCnt >= 0; asyncstructCnt-- )
						{
							if( m_DelLobbyAsyncStructList[ asyncstructCnt ].asyncid != result.asyncId )
							{
								continue;
							}
							if (m_NetErrCode == 0)
							{
								ret = true;
								// The same tag-based cleanup as for leaving; the entries for the
								// gathering itself were removed by id when DeleteLobbyAsync sent
								// the request.
								for (int i = m_SessionInfoList.Count - 1; i >= 0; i--)
								{
									if (m_SessionInfoList[i].asyncid == result.asyncId)
									{
										m_SessionInfoList.Remove(m_SessionInfoList[i]);
									}
								}
							}
							
							if( m_DelLobbyAsyncStructList[ asyncstructCnt ].callback != null )
							{
								m_DelLobbyAsyncStructList[ asyncstructCnt ].callback( ret, m_NetErrCode, m_ReturnCode );
							}
							m_DelLobbyAsyncStructList.Remove( m_DelLobbyAsyncStructList[ asyncstructCnt ] );
						}
					}
					break;
				case 517:	// getdetail
					{
						for( int asyncstructCnt = m_GetDetailAsyncStructList.Count - 1; asyncstructCnt >= 0; asyncstructCnt-- )
						{
							if( m_GetDetailAsyncStructList[ asyncstructCnt ].asyncid != result.asyncId )
							{
								continue;
							}
							// A new details struct for each matched entry keeps one result's
							// participants out of another request's callback.
							details = new WiiUNexPlugin.WUNP_MATCHMAKEGETDETAILPARTICIPANTSRESULT();
							if (m_NetErrCode == 0)
							{
								ret = true;
								// Participant details are converted only for a non-null pointer.
								// Otherwise the callback receives an empty result with ret still
								// true.
								if( result.pParam1.ToInt32() != 0 )
								{
									WiiUNexPlugin.Matchmake_ExchangeGetDetailParticipant(ref details, result.pParam1);
								}
							}
							if( m_GetDetailAsyncStructList[ asyncstructCnt ].callback != null )
							{
								m_GetDetailAsyncStructList[ asyncstructCnt ].callback( ret, details, m_NetErrCode, m_ReturnCode );
							}
							m_GetDetailAsyncStructList.Remove( m_GetDetailAsyncStructList[ asyncstructCnt ] );
						}
					}
					break;

				default:
					break;
				}
			}
		}

		/*!
		 *	@brief		Notification受信の処理
		 */
		private void UpdateNofitcation()
		{
			int													param1			= 0;
			int													param2			= 0;
			string												msg				= String.Empty;
			WiiUNexPlugin.WUNP_NOTIFICATION_STRINGPARAM				stringParam;
			WiiUNexPlugin.WUNP_MESSAGEBINARYMESSAGE					binmsg;
			WiiUNexPlugin.WUNP_MESSAGETEXTMESSAGE					textmsg;
			
			// 受信した通知を種類ごとに処理する
			foreach(WUNC_NOTIFICATION notification in s_NotificationList)
			{
				// Types 0 to 14 are lobby events that share one unpacking path, 15 is a text
				// message and 16 a binary message; any other type is skipped.
				switch(notification.type)
				{
				// Lobby Event
				case 0:
				case 1:
				case 2:
				case 3:
				case 4:
				case 5:
				case 6:
				case 7:
				case 8:
				case 9:
				case 10:
				case 11:
				case 12:
				case 13:
				case 14:
					{
						// Null pointers leave param1 and param2 as they were. These values are
						// declared outside the loop, so they may carry over from an earlier
						// notification in the same frame, and so may msg.
						if( notification.pParam1.ToInt32() != 0 )
						{
							// Each pointer is read as a 32-bit int, and the lobby callback later
							// receives both values reinterpreted as uint.
							param1			= Marshal.ReadInt32(notification.pParam1);
						}
						if( notification.pParam2.ToInt32() != 0 )
						{
							param2			= Marshal.ReadInt32(notification.pParam2);
						}
						stringParam			= new WiiUNexPlugin.WUNP_NOTIFICATION_STRINGPARAM();
						if( notification.pParam3.ToInt32() != 0 )
						{
							// The string parameter is copied out as a struct whose textLen and
							// pText fields describe the text in plugin memory.
							stringParam			= ( WiiUNexPlugin.WUNP_NOTIFICATION_STRINGPARAM )Marshal.PtrToStructure(notification.pParam3, typeof( WiiUNexPlugin.WUNP_NOTIFICATION_STRINGPARAM ) );
							if( stringParam.textLen > 0 )
							{
								// textLen is used as a count of UTF-16 characters, not bytes.
								msg					= Marshal.PtrToStringUni( stringParam.pText, ( int )stringParam.textLen );
							}
						}
						
						if( m_NotificationCBStruct.lobbyCallback != null )
						{
							// The lobby callback runs before the type 12 cleanup, so while it
							// runs, m_SessionInfoList still holds the deleted gathering.
							m_NotificationCBStruct.lobbyCallback( notification.type, ( uint )param1, ( uint )param2, msg );
						}

						// セッションが削除されたらリストから消す
						if (notification.type == 12)
						{
							// param1 is taken as the gathering id. Both sides are compared as int,
							// so ids above int.MaxValue still match bit for bit; for example,
							// 3000000000 becomes -1294967296 on both sides.
							for (int i = m_SessionInfoList.Count - 1; i >= 0; i--)
							{
								if (( int )m_SessionInfoList[i].gatheringId == param1)
								{
									m_SessionInfoList.Remove(m_SessionInfoList[i]);
								}
							}
						}
					}
					break;
				// Message //
				case 15:
					{
						// The text message pointer is read with no null check, unlike the
						// lobby-event pointers above.
						textmsg	 				= ( WiiUNexPlugin.WUNP_MESSAGETEXTMESSAGE )Marshal.PtrToStructure(notification.pParam1, typeof( WiiUNexPlugin.WUNP_MESSAGETEXTMESSAGE ) );
						if( m_NotificationCBStruct.textCallback != null )
						{
							m_NotificationCBStruct.textCallback( textmsg );
						}
					}
					break;
				case 16:
					{
						binmsg					= new WiiUNexPlugin.WUNP_MESSAGEBINARYMESSAGE();
						// The binary message is converted through a plugin call rather than
						// Marshal.PtrToStructure, and this happens before the callback check.
						WiiUNexPlugin.Message_ExchangeBinData( ref binmsg, notification.pParam1 );
						if( m_NotificationCBStruct.binCallback != null )
						{
							m_NotificationCBStruct.binCallback( binmsg );
						}
					}
					break;
				default:
					break;
				}
			}
		}

		

		/// <summary>
		/// Draws the search results as one boxed block per gathering, keeping its scroll offset in
		/// m_SearchScrollBarPosition; like LobbyInfoDebugGUI it must run during OnGUI.
		/// </summary>
		private void InrLobbyDebugGUI(WiiUNexPlugin.WUNP_MATCHMAKEBROWSEEXRESULT result)
		{
			// タイトル
			Rect titlePos = new Rect((Screen.width / 2) - (DEBUGGUI_WIDTH / 2) , DEBUGGUI_POS_Y, DEBUGGUI_WIDTH, DEBUGGUI_HEIGHT);
			// On a 1280-pixel-wide screen, x is 640 - 270 = 370; the title sits at y 32 and the
			// body at y 56.
			Rect infoPos = new Rect((Screen.width / 2) - (DEBUGGUI_WIDTH / 2) , DEBUGGUI_POS_Y + DEBUGGUI_TITLE_HEIGHT, DEBUGGUI_WIDTH, DEBUGGUI_HEIGHT);

			// 取得したロビー情報の一覧
			GUILayout.BeginArea(titlePos);
			GUILayout.Box("Lobby List", GUILayout.Width(DEBUGGUI_WIDTH) , GUILayout.Height(DEBUGGUI_TITLE_HEIGHT));
			GUILayout.EndArea();

			GUILayout.BeginArea(infoPos);
			// An empty result draws "None Lobby" and no scroll view, so BeginScrollView and
			// EndScrollView stay paired only inside this branch.
			if (result.count > 0)
			{
				// The scroll view is 400 - 24 = 376 pixels tall.
				m_SearchScrollBarPosition = GUILayout.BeginScrollView(m_SearchScrollBarPosition, GUILayout.Width(DEBUGGUI_WIDTH), GUILayout.Height(DEBUGGUI_HEIGHT - DEBUGGUI_TITLE_HEIGHT));
				// result.result has to hold at least count entries, since every index below count
				// is read.
				for (int i = 0; i < result.count; i++)
				{
					GUILayout.BeginVertical("box");
					// Each gathering's fields sit in a horizontal row of boxes inside its own
					// vertical box, and every Begin is closed by its End before the next
					// gathering.
					GUILayout.BeginHorizontal("box");
					
					GUILayout.BeginHorizontal("box");
					GUILayout.Label("Gathering ID : ");
					GUILayout.Label("" + result.result[i].gatheringId);
					GUILayout.EndHorizontal();

					GUILayout.BeginHorizontal("box");
					GUILayout.Label("Owner PID : ");
					GUILayout.Label("" + result.result[i].ownerPrincipalId);
					GUILayout.EndHorizontal();

					GUILayout.BeginHorizontal("box");
					GUILayout.Label("game Mode : ");
					GUILayout.Label("" + result.result[i].gameMode);
					GUILayout.EndHorizontal();

					if (result.result[i].useDescription)
					{
						GUILayout.BeginHorizontal("box");
						GUILayout.Label("Description : ");
						// The description is shown in full here, without the 32-character cut used
						// in LobbyInfoDebugGUI.
						GUILayout.Label("" + result.result[i].description);
						GUILayout.EndHorizontal();
					}

					GUILayout.EndHorizontal();
					GUILayout.EndVertical();
				}
				GUILayout.EndScrollView();
			}
			else
			{
				GUILayout.BeginVertical("box");
				GUILayout.Label("None Lobby");
				GUILayout.EndVertical();
			}
			GUILayout.EndArea();
		}

		/*!
		 *	@brief		ギャザリング関連GL制限（毎分10回まで）guidelineより
		 */
		private bool GuidelineSafeMatchMake(int type)
		{
			// Returns true only when this call takes its type over the limit, after the warning is
			// logged; otherwise it returns false.
			bool ret = false;

			GUIDELINE_ACCESS_FREQUENCY data = new GUIDELINE_ACCESS_FREQUENCY();
			data.type = type;
			// This uses realtimeSinceStartup rather than scaled game time, so pausing the game or
			// changing the time scale does not stretch the one-minute window.
			data.time = Time.realtimeSinceStartup;

			// The newest call is inserted at index 0, so the list runs from newest to oldest. That
			// ordering lets the pruning loop below compare every entry against element 0 and cut
			// off everything from the first entry older than 60 seconds.
			s_SafeGuidelineMatchMakeList.Insert(0, data);

			// 1分以上前になったらそれ以前をすべて見ない
			for (int i = 0; i < s_SafeGuidelineMatchMakeList.Count; i++)
			{
				// Once an entry is more than 60 seconds older than the newest one, every later
				// entry is older still, so the rest of the list is removed in one step. Example:
				// with times 100, 70 and 30, the entry at 30 is 70 seconds old, so it and
				// everything after it are dropped.
				if (s_SafeGuidelineMatchMakeList[0].time - s_SafeGuidelineMatchMakeList[i].time > 60.0f) 
				{
					s_SafeGuidelineMatchMakeList.RemoveRange(i, s_SafeGuidelineMatchMakeList.Count - i);
					break;
				}
			}

			// カウント
			int count = 0;
			// Only calls of the same type count toward the limit. The list is shared across types,
			// so it is static and each type is counted separately.
			for (int i = 0; i < s_SafeGuidelineMatchMakeList.Count; i++)
			{
				if (s_SafeGuidelineMatchMakeList[i].type == type) 
				{
					count ++;
				}
			}

			// 10回を超えてたら警告を発する
			if (count > 10) 
			{
				// Example: ten type 14 calls within one minute give a count of 10 and no warning,
				// and an eleventh gives 11 and logs.
				ret = true;

				// Types with no case here, such as 16, 17 and 21 used by close, open and update,
				// still return true over the limit but log nothing.
				switch (type) 
				{
					case 1: 	WUNC_LOG(string.Format("Calls to delete gatherings exceeded 10 in one minute.")); break;																		// ギャザリング削除(NN_NPS_ERROE_GATHERING_OVER_LIMITED_TIME)
					case 2: 	WUNC_LOG(string.Format("Calls to leave gatherings exceeded 10 in one minute.")); break;																		// ギャザリング脱退(NN_NPS_ERROE_GATHERING_OVER_LIMITED_TIME)
					// Type 3 uses the same leave message as type 2.
					case 3: 	WUNC_LOG(string.Format("Calls to leave gatherings exceeded 10 in one minute.")); break;
					case 4: 	WUNC_LOG(string.Format("Calls to search for gatherings based on owner IDs exceeded 10 in one minute.")); break;												// Ownerで検索(NN_NPS_ERROE_GATHERING_OVER_LIMITED_TIME)
					case 5: 	WUNC_LOG(string.Format("Calls to get session URLs exceeded 10 in one minute.")); break;																		// セッションURL取得(NN_NPS_ERROE_GATHERING_OVER_LIMITED_TIME)
					case 6: 	WUNC_LOG(string.Format("Calls to get participant information exceeded 10 in one minute.")); break;																// 参加者情報取得(NN_NPS_ERROE_GATHERING_OVER_LIMITED_TIME)
					case 7: 	WUNC_LOG(string.Format("Calls to update session exceeded 10 in one minute.")); break;																			// セッション更新(NN_NPS_ERROE_GATHERING_OVER_LIMITED_TIME)
					case 8: 	WUNC_LOG(string.Format("Calls to change the gathering owner exceeded 10 in one minute.")); break;																// ギャザリングオーナー変更(NN_NPS_ERROE_GATHERING_OVER_LIMITED_TIME)
					case 9: 	WUNC_LOG(string.Format("Calls to get participant URLs exceeded 10 in one minute.")); break;																	// 参加者URL(NN_NPS_ERROE_GATHERING_OVER_LIMITED_TIME)
					case 10: 	WUNC_LOG(string.Format("Calls to perform automatic matchmaking exceeded 10 in one minute.")); break;															// 自動マッチメイク(NN_NPS_ERROE_GATHERING_OVER_LIMITED_TIME)
					case 11: 	WUNC_LOG(string.Format("Calls to create a gathering exceeded 10 in one minute.")); break;																		// セッション作成(NN_NPS_ERROE_GATHERING_OVER_LIMITED_TIME)
					case 12: 	WUNC_LOG(string.Format("Calls to create a persistent gathering exceeded 10 in one minute.")); break;															// 永続セッション作成(?)
					case 13: 	WUNC_LOG(string.Format("Calls to search for gatherings exceeded 10 in one minute.")); break;																	// セッション検索(NN_NPS_ERROE_GATHERING_OVER_LIMITED_TIME)
					case 14: 	WUNC_LOG(string.Format("Calls to join a gathering exceeded 10 in one minute.")); break;																			// セッション参加(NN_NPS_ERROE_GATHERING_OVER_LIMITED_TIME)
				}
			}

			return ret;
		}
		
		
		//----------------------------------------------------------
		// public define
		//----------------------------------------------------------
		public struct AUTOMATCH_ARG
		{
			/// <summary>
			/// The async methods fill this, first with a login id while waiting for login and then
			/// with the plugin's request id; the blocking methods never read it.
			/// </summary>
			public uint										asyncid;
			/// <summary>
			/// Session parameters sent with the auto-matchmaking request, which GetAutoMatchParam
			/// can fill from the inspector fields.
			/// </summary>
			public WiiUNexPlugin.WUNP_MATCHMAKESESSION						param;
			/// <summary>
			/// Search criteria sent with the same request, also filled by GetAutoMatchParam.
			/// </summary>
			public WiiUNexPlugin.WUNP_MATCHMAKESEARCHCRITERIA				searchParam;
			/// <summary>
			/// Passed to the plugin unchanged by both AutoMatch and AutoMatchAsync.
			/// </summary>
			public string									strMsg;
			/// <summary>
			/// May be null; each place that reports a result checks it first.
			/// </summary>
			public AutoMatchCB								callback;
		}
		
		public struct CREATELOBBY_ARG
		{
			/// <summary>
			/// Goes through the same login-id, then request-id steps as AUTOMATCH_ARG.asyncid, and
			/// UpdateAsyncResult case 501 matches on it.
			/// </summary>
			public uint										asyncid;
			public WiiUNexPlugin.WUNP_MATCHMAKESESSION						param;
			public string									strMsg;
			/// <summary>
			/// Receives the new gathering id and key, or gathering id 0 when initialization or
			/// login fails.
			/// </summary>
			public CreateLobbyCB							callback;
		}
		
		public struct UPDATELOBBY_ARG
		{
			public uint										asyncid;
			public WiiUNexPlugin.WUNP_MATCHMAKESESSION						param;
			public UpdateLobbyCB							callback;
		}
		
		public struct SEARCHLOBBY_ARG
		{
			public uint										asyncid;
			public WiiUNexPlugin.WUNP_MATCHMAKESEARCHCRITERIA				param;
			public WiiUNexPlugin.WUNP_MATCHMAKERESULTRANGE					range;
			public SearchLobbyCB							callback;
		}
		
		public struct JOINLOBBY_ARG
		{
			public uint										asyncid;
			/// <summary>
			/// The gathering to join. It is also recorded as the session's id, since a join result
			/// carries only the key.
			/// </summary>
			public uint										gatheringId;
			public string									strMsg;
			public JoinLobbyCB								callback;
		}
		
		
		public struct ENDLOBBY_ARG
		{
			public uint										asyncid;
			/// <summary>
			/// Entries with this gathering id are dropped from m_SessionInfoList when the leave
			/// call is made.
			/// </summary>
			public uint										gatheringId;
			public string									strMsg;
			public EndLobbyCB								callback;
		}
		
		public struct DELETELOBBY_ARG
		{
			public uint										asyncid;
			public uint										gatheringId;
			public DeleteLobbyCB							callback;
		}
		
		public struct OPENLOBBY_ARG
		{
			public uint										asyncid;
			public uint										gatheringId;
			public OpenLobbyCB								callback;
		}
		
		
		public struct CLOSELOBBY_ARG
		{
			public uint										asyncid;
			public uint										gatheringId;
			public CloseLobbyCB								callback;
		}
		
		public struct GETDETAIL_ARG
		{
			public uint										asyncid;
			public uint										gatheringId;
			public bool										onlyActive;
			public GetDetailCB								callback;
		}

		/// <summary>
		/// asyncid is set only for entries created by JoinLobbyAsync, so asynchronous end and
		/// delete results can find them. It is 0 for every other entry.
		/// </summary>
		public struct SESSION_STRUCT
		{
			public uint										asyncid;
			public uint										gatheringId;
			/// <summary>
			/// Null for an async join that is still waiting for its result; otherwise the key array
			/// taken from the plugin.
			/// </summary>
			public byte[]									sessionKey;
		}

		public struct NOTIFICATION_CB_STRUCT
		{
			public NotificationLobbyCB 						lobbyCallback;
			public NotificationBinCB 						binCallback;
			public NotificationTextCB 						textCallback;
		}

		public enum MATCHMAKE_SYSTEM_TYPE
		{
			INVALID							= 0,
			ANYBODY							= 1,
			FRIEND							= 2,
			PERSISTENT_GATHERING			= 5,	// GeneralTest対象外
			OLV_COMMUNITY					= 6,	// GeneralTest対象外
		}

		public enum FRIEND_POLICY
		{
			CLOSE_ON_OWNER_MIGRATION		= 0,
			WITHOUT_CLOSE					= 1,
		}

		public enum GATHERING_FLAG
		{
			MIGRATE_OWNER					= 1,	// オーナー移譲フラグ
			NO_RERSISTENT_PARTICIPATION		= 2,	// 永続参加しないフラグ
			ALLOW_NO_PARTICIPATION			= 4,	// 後から参加フラグ
		}
		/// <summary>
		/// This combines all three gathering flags, giving 1 | 2 | 4 = 7.
		/// </summary>
		public const GATHERING_FLAG GATHERING_FLAG_ALL = GATHERING_FLAG.MIGRATE_OWNER | GATHERING_FLAG.NO_RERSISTENT_PARTICIPATION | GATHERING_FLAG.ALLOW_NO_PARTICIPATION;

		// 検索条件打ち分け用
		public enum SEARCHCRITERIA_TYPE
		{
			NONE							= 0,	// 検索条件の設定を無効
			NORMAL							= 1,	// 検索条件を単一の値(min0Participantsなど)で行うことを示す
			RANGE							= 2,	// 検索条件を値の範囲(min0Participants以上min1Participants未満)で行うことを示す
		}

		public enum MATCHMAKE_SELECTION_METHOD
		{
			RANDOM							= 0,	// GL対応不要
			NEAREST_NEIGHBOR				= 1,	// GL対応不要
			BROADEN_RANGE					= 2,	// GL対応不要
			PROGRESS_SCORE					= 3,	// GL対応不要
			BROADEN_RANGE_WITH_PROGRESS_SCORE = 4,	// GL対応不要
		}

		//	パラメータ
		public string									m_GameMode					= "0";
		/// <summary>
		/// The number of attribute slots GetSessionParam fills, each read from the entry at the
		/// same index in m_AttrBute.
		/// </summary>
		public byte										m_AttrCnt;
		public List< bool >								m_AttrUse					= new List< bool >();
		public List< string >							m_AttrBute					= new List< string >();
		public bool										m_FoldMatchParam;
		public bool										m_UsePolicyArg;
		public FRIEND_POLICY							m_PolicyArg;
		/// <summary>
		/// Defaults to ANYBODY, which is sent to the plugin as 1.
		/// </summary>
		public MATCHMAKE_SYSTEM_TYPE					m_SystemType				= MATCHMAKE_SYSTEM_TYPE.ANYBODY;
		public bool										m_UseAppBuf;
		/// <summary>
		/// Encoded as UTF-16 and sent as the app buffer only while m_UseAppBuf is set.
		/// </summary>
		public string									m_AppBuf					= string.Empty;
		public bool										m_OpenParticipation			= true;
		public bool										m_UseDescription;
		public string									m_Description				= string.Empty;
		public GATHERING_FLAG							m_GatheringFlag;
		/// <summary>
		/// With the defaults, a created session asks for 1 to 4 participants.
		/// </summary>
		public int										m_MinParticipants			= 1;
		public int										m_MaxParticipants			= 4;

		//	検索条件
		public bool										m_FoldSearchParam;
		public bool										m_UseGameMode;
		/// <summary>
		/// Parsed in the same way as m_GameMode, so text that does not parse searches mode 0.
		/// </summary>
		public string									m_SearchGameMode			= "0";
		public SEARCHCRITERIA_TYPE						m_MinParticipantsType;
		/// <summary>
		/// Used only when m_MinParticipantsType is NORMAL; the two fields below it are used only
		/// for RANGE.
		/// </summary>
		public int										m_SearchMinParticipants		= 1;
		public int										m_SearchMin0Participants	= 1;
		public int										m_SearchMin1Participants	= 1;
		public SEARCHCRITERIA_TYPE						m_MaxParticipantsType;
		public int										m_SearchMaxParticipants		= 4;
		public int										m_SearchMax0Participants	= 4;
		public int										m_SearchMax1Participants	= 4;
		public List< SEARCHCRITERIA_TYPE >				m_SearchAttributeType		= new List<SEARCHCRITERIA_TYPE>();
		public List< string >							m_SearchAttribute			= new List< string >();
		public List< string >							m_SearchAttribute0			= new List< string >();
		public List< string >							m_SearchAttribute1			= new List< string >();
		/// <summary>
		/// Sets the size of the three criteria arrays built by GetCriteriaParam, and the attribute
		/// lists above are indexed up to this count.
		/// </summary>
		public int										m_SearchAttributeCnt;
		public bool										m_UseSystemType;
		public MATCHMAKE_SYSTEM_TYPE					m_SearchSystemType;
		public bool										m_ExcludeLock;
		public bool										m_VacantOnly;
		public bool										m_ExcludeNonHostPrincipalId;
		public MATCHMAKE_SELECTION_METHOD				m_SelectionMethod;
		public string									m_SearchOffset				= "0";
		public string									m_SearchSize				= "10";

		/// <summary>
		/// These are the sessions created or joined by this component, each a gathering id with its
		/// 32-byte key. Entries are removed on end, delete, or a type 12 notification.
		/// </summary>
		private List<SESSION_STRUCT>					m_SessionInfoList			= new List<SESSION_STRUCT>();					// 作成・参加したセッションの情報格納用
		
		/// <summary>
		/// Holds the three notification callbacks; the setters write straight into this field, and
		/// UpdateNofitcation reads them every frame.
		/// </summary>
		private NOTIFICATION_CB_STRUCT					m_NotificationCBStruct		= new NOTIFICATION_CB_STRUCT();						// Notification用のコールバック格納用

		/// <summary>
		/// Each list holds the requests waiting on either a login or an async matchmaking result,
		/// keyed by asyncid.
		/// </summary>
		private List<AUTOMATCH_ARG>						m_AutoMatchAsyncStructList		= new List<AUTOMATCH_ARG>();
		private List<CREATELOBBY_ARG>					m_CreateLobbyAsyncStructList	= new List<CREATELOBBY_ARG>();
		private List<SEARCHLOBBY_ARG>					m_SearchLobbyAsyncStructList	= new List<SEARCHLOBBY_ARG>();
		private List<UPDATELOBBY_ARG>					m_UpdateLobbyAsyncStructList	= new List<UPDATELOBBY_ARG>();
		private List<JOINLOBBY_ARG>						m_JoinLobbyAsyncStructList		= new List<JOINLOBBY_ARG>();
		private List<ENDLOBBY_ARG>						m_EndLobbyAsyncStructList		= new List<ENDLOBBY_ARG>();
		private List<DELETELOBBY_ARG>					m_DelLobbyAsyncStructList		= new List<DELETELOBBY_ARG>();
		private List<OPENLOBBY_ARG>						m_OpenLobbyAsyncStructList		= new List<OPENLOBBY_ARG>();
		private List<CLOSELOBBY_ARG>					m_CloseLobbyAsyncStructList		= new List<CLOSELOBBY_ARG>();
		private List<GETDETAIL_ARG>						m_GetDetailAsyncStructList		= new List<GETDETAIL_ARG>();
		

		//----------------------------------------------------------
		// delegate
		//----------------------------------------------------------
		/*!
		 *	@brief		automatchのコールバック
		 */
		public delegate void AutoMatchCB( bool ret, WiiUNexPlugin.WUNP_MATCHMAKESESSION result, byte[] sessionKey, uint neterrcode, int returncode );
		/*!
		 *	@brief		CreateLobbyのコールバック
		 */
		public delegate void CreateLobbyCB( bool ret, uint gatheringId, byte[] sessionKey, uint neterrcode, int returncode );
		/*!
		 *	@brief		DeleteLobbyのコールバック
		 */
		public delegate void DeleteLobbyCB( bool ret, uint neterrcode, int returncode );
		/*!
		 *	@brief		EndLobbyのコールバック
		 */
		public delegate void EndLobbyCB( bool ret, uint neterrcode, int returncode );
		/*!
		 *	@brief		OpenLobbyのコールバック
		 */
		public delegate void OpenLobbyCB( bool ret, uint neterrcode, int returncode );
		/*!
		 *	@brief		CloseLobbyのコールバック
		 */
		public delegate void CloseLobbyCB( bool ret, uint neterrcode, int returncode );
		/*!
		 *	@brief		Get Detail参加者のコールバック
		 */
		public delegate void GetDetailCB( bool ret, WiiUNexPlugin.WUNP_MATCHMAKEGETDETAILPARTICIPANTSRESULT result, uint neterrcode, int returncode );
		/*!
		 *	@brief		Searchで見つかったセッションのコールバック
		 */
		public delegate void SearchLobbyCB( bool ret, WiiUNexPlugin.WUNP_MATCHMAKEBROWSEEXRESULT result, uint neterrcode, int returncode );
		/*!
		 *	@brief		Joinのコールバック
		 */
		public delegate void JoinLobbyCB( bool ret, byte[] sessionKey, uint neterrcode, int returncode );
		/*!
		 *	@brief		Updateのコールバック
		 */
		public delegate void UpdateLobbyCB( bool ret, uint neterrcode, int returncode );
		/*!
		 *	@brief		ネットワークイベントのコールバック
		 */
		public delegate void NotificationLobbyCB( int type, uint param1, uint param2, string msg );
		/*!
		 *	@brief		テキストメッセージのコールバック
		 */
		public delegate void NotificationTextCB( WiiUNexPlugin.WUNP_MESSAGETEXTMESSAGE textMsg );
		/*!
		 *	@brief		バイナリメッセージのコールバック
		 */
		public delegate void NotificationBinCB( WiiUNexPlugin.WUNP_MESSAGEBINARYMESSAGE binMsg );

		
				
		/// <summary>
		/// Drives the debug lobby list. The values count up from 0, so NOW is 1, SUCCESS is 2 and
		/// ERROR is 3.
		/// </summary>
		enum SEARCH_PROGRESS : int
		{
			NONE											= 0,
			NOW,
			SUCCESS,
			ERROR,
			INVLID,
		}

}
