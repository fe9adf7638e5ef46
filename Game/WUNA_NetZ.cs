/*
 * Wraps the session, NAT and messaging calls of WiiUNexPlugin in a Unity component derived from
 * WUNC_Core. Synchronous methods report through the caller's callback before they return.
 * Asynchronous methods keep their argument struct, holding the asyncId filled by the plugin, in a
 * pending list for that operation. Each Update matches WUNC_Core.s_AsyncResultList entries by
 * operation number and asyncId, runs the stored callback and drops the pending entry. Update also
 * copies native station records into s_Station and s_UserTable when the station count changes, and
 * turns received direct-stream buffers into chat entries. Send methods append to the same static
 * chat list, which Update trims after adding received messages.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The user table and chat list are static, so Initialize or Finalize on any instance clears them
/// for every reader.
/// </summary>
public class WUNA_NetZ : WUNC_Core
{
	#region 定義
	//ネットワーク接続時のコールバック
	public delegate void InitCB(bool ret, uint neterrcode, int returncode);
	//ネットワーク切断時のコールバック
	public delegate void FinalizeCB(bool ret, uint neterrcode, int returncode);
	//ネットワーク作成時のコールバック
	public delegate void CreateCB(bool ret, uint neterrcode, int returncode);
	//NatType取得時のコールバック
	public delegate void NatStartCB(bool ret, uint neterrcode, int returncode);
	//URL取得時のコールバック
	public delegate void UrlCB(bool ret, uint neterrcode, int returncode);
	//ネットワーク参加取得時のコールバック
	public delegate void JoinCB(bool ret, uint neterrcode, int returncode);
	//UnreliableConnection送信時のコールバック
	public delegate void UnreliableCB(bool ret, uint neterrcode, int returncode);
	//ReliableConnection送信時のコールバック
	public delegate void ReliableCB(bool ret, uint stationid, byte substreamid, uint neterrcode, int returncode);

	//ネットワーク接続引数
	public struct INIT_ARG
	{
		public string name;
		public int language;
		/// <summary>
		/// Passed unchanged to NetZ_Initialize together with topology, useDirectStream and
		/// maxSubStreams.
		/// </summary>
		public byte[] sessionKey;
		public UInt32 topology;
		public bool useDirectStream;
		public byte maxSubStreams;
		public InitCB callback;
	};
	//ネットワーク切断引数
	public struct FINAL_ARG
	{
		/// <summary>
		/// Output only: FinalizeAsync passes it by ref for the plugin to fill, and Update matches
		/// completions against it, so callers need not set it.
		/// </summary>
		public uint asyncId;
		public FinalizeCB callback;
	};
	//ネットワーク作成引数
	public struct CREATE_ARG
	{
		public string name;
		public CreateCB callback;
	};
	//NatType取得引数
	public struct NATSTART_ARG
	{
		/// <summary>
		/// Filled by the plugin in StartNATSessionAsync and used by Update to find this entry
		/// again.
		/// </summary>
		public uint asyncId;
		/// <summary>
		/// Forwarded unchanged as the first argument of both NetZ_StartNATSession variants.
		/// </summary>
		public uint num;
		public NatStartCB callback;
	};
	//URL取得引数
	public struct URL_ARG
	{
		public uint asyncId;
		/// <summary>
		/// Both session URL methods send only this id to the plugin.
		/// </summary>
		public uint gatheringId;
		public UrlCB callback;
	};
	//ネットワーク参加引数
	public struct JOIN_ARG
	{
		/// <summary>
		/// Filled by NetZ_JoinSessionAsync; the join calls take no session name, so the callback is
		/// the only other input.
		/// </summary>
		public uint asyncId;
		public JoinCB callback;
	};
	//Unreliable送信引数
	public struct UNRELIABLE_ARG
	{
		public uint stationid;
		/// <summary>
		/// Encoded as UTF-8 before it is handed to the plugin.
		/// </summary>
		public string message;
		public UnreliableCB callback;
	};
	//Reliable送信引数
	public struct RELIABLE_ARG
	{
		/// <summary>
		/// Filled by NetZ_SendReliableAsync and also copied into the chat entry, which lets Update
		/// find that entry when the send completes.
		/// </summary>
		public uint asyncId;
		public uint stationid;
		/// <summary>
		/// The synchronous send echoes this value to its callback, while the async path reports the
		/// low byte of the value the plugin returns.
		/// </summary>
		public byte substreamid;
		public string message;
		public ReliableCB callback;
	};

	//ユーザーデータ
	public struct USER_DATA
	{
		/// <summary>
		/// Stored in s_UserTable under the station id and never updated once added.
		/// </summary>
		public uint principalId;
		public string playerName;
	}

	//チャットデータの状態
	public enum CHAT_STATE
	{
		SEND_ERROR,
		/// <summary>
		/// Only ReliableSendMsgAsync sets this; Update replaces it with SEND_RERIABLE_SUCCESS or
		/// SEND_ERROR when the result arrives.
		/// </summary>
		SEND_NOW,
		SEND_UNRERIABLE_SUCCESS,
		SEND_RERIABLE_SUCCESS,
		RECEIVE
	};
	public struct CHAT_DATA
	{
		public WUNA_NetZ.CHAT_STATE state;
		/// <summary>
		/// Set only by ReliableSendMsgAsync; other entries keep the default 0.
		/// </summary>
		public uint asyncId;
		public uint stationId;
		public string message;
		/// <summary>
		/// Built from separate DateTime.Now reads for each field, using the local clock of this
		/// machine.
		/// </summary>
		public WiiUNexPlugin.WUNP_DATETIME date;
	}

	#endregion

	#region
	//非同期関数
	private List<NATSTART_ARG>	m_NatStartAsyncStructList	= new List<NATSTART_ARG>();
	/// <summary>
	/// Pending async requests, one list per operation; an entry stays until Update sees a result
	/// with the same asyncId.
	/// </summary>
	private List<FINAL_ARG>		m_FinalStructList			= new List<FINAL_ARG>();
	private List<URL_ARG>		m_UrlStructList				= new List<URL_ARG>();
	private List<JOIN_ARG>		m_JoinStructList			= new List<JOIN_ARG>();
	private List<RELIABLE_ARG>	m_ReliableStructList		= new List<RELIABLE_ARG>();
	#endregion

	#region　パブリックメンバ関数

	// Public --------------------------
	/// <summary>
	/// ユーザーリスト
	/// </summary>
	public static Hashtable s_UserTable = new Hashtable();

	/// <summary>
	/// チャットデータ
	/// </summary>
	public static List<CHAT_DATA> s_ChatDataList = new List<CHAT_DATA>();
	#endregion

	#region MonoBehaviourメンバ関数
	public override void Awake()
	{
		base.Awake();
	}
	public override void Start()
	{
		base.Start();
	}

	/// <summary>
	/// Runs the base update first, then handles completed async results, then the station list,
	/// then received messages.
	/// </summary>
	public override void Update()
	{
		base.Update();

		// --- 非同期終了処理 --------------------
		foreach (WUNC_Core.WUNC_ASYNCRESULT result in WUNC_Core.s_AsyncResultList)
		{
			// 処理番号・非同期ID に一致する返り値がある場合
			// 適当なメンバ変数に返り値を代入し、その変数や返り値を引数の１つとする
			// コールバック関数を非同期IDより検索し実行する
			// コールバック関数リストよりコールバック関数構造体を削除

			// エラー判定
			bool ret = false;
			// Reset for each result, so a value read for one reliable completion never leaks into
			// the next.
			uint stationid    = 0;
			uint substreamid  = 0;
			byte substreamid8 = 0;

			// エラー判定
			m_NetErrCode = result.netErrCode;
			// These inherited fields are overwritten for every result, so after the loop they hold
			// the codes of the last one processed.
			m_ReturnCode = result.returnCode;
			// ret is already false here; a non-zero network error only adds logging, and the
			// matching branches below leave ret false.
			if( m_NetErrCode != 0 )
			{
				ret = false;
				WUNC_Core.WUNC_LOG("U:: *** NetworkErrorCode:" + m_NetErrCode);
				WUNC_Core.WUNC_LOG(String.Format("U:: *** ReturnCode      :0x{0:x}", m_ReturnCode));
			}

			// Results whose operation number has no case here are ignored, and no entry of
			// s_AsyncResultList is removed in this method.
			switch (result.num)
			{
				// NatType取得
				case (Int32)WiiUNexPlugin.WUNC_FUNC.NetZ_StartNATSessionAsync:
					// Walking from the end keeps the remaining indices valid after an entry is
					// removed inside the loop.
					for (int i = m_NatStartAsyncStructList.Count - 1; i >= 0; i--)
					{
						if (m_NatStartAsyncStructList[i].asyncId == result.asyncId)
						{
							// 非同期戻り値より適当なメンバ変数代入
							if (m_NetErrCode == 0)
							{
								ret = true;
							}

							// コールバックで復帰
							if (m_NatStartAsyncStructList[i].callback != null)
							{
								// The callback gets the shared codes of this result, and ret is
								// true only when the network error code is 0.
								m_NatStartAsyncStructList[i].callback(ret, m_NetErrCode, m_ReturnCode);
							}

							// コールバック関数リストよりコールバック関数構造体を削除
							m_NatStartAsyncStructList.Remove(m_NatStartAsyncStructList[i]);
						}
					}
					break;
				// ネットワーク切断
				case (Int32)WiiUNexPlugin.WUNC_FUNC.NetZ_FinalizeAsync:
					for (int i = m_FinalStructList.Count - 1; i >= 0; i--)
					{
						if (m_FinalStructList[i].asyncId == result.asyncId)
						{
							// 非同期戻り値より適当なメンバ変数代入
							if (m_NetErrCode == 0)
							{
								ret = true;
							}

							// コールバックで復帰
							if (m_FinalStructList[i].callback != null)
							{
								m_FinalStructList[i].callback(ret, m_NetErrCode, m_ReturnCode);
							}

							// コールバック関数リストよりコールバック関数構造体を削除
							m_FinalStructList.Remove(m_FinalStructList[i]);
						}
					}
					break;
				
				// GatheringURL取得
				case (Int32)WiiUNexPlugin.WUNC_FUNC.Matchmake_GetSessionURLsAsync:
					for (int i = m_UrlStructList.Count - 1; i >= 0; i--)
					{
						if (m_UrlStructList[i].asyncId == result.asyncId)
						{
							// 非同期戻り値より適当なメンバ変数代入
							if (m_NetErrCode == 0)
							{
								ret = true;
							}

							// コールバックで復帰
							if (m_UrlStructList[i].callback != null)
							{
								m_UrlStructList[i].callback(ret, m_NetErrCode, m_ReturnCode);
							}

							// コールバック関数リストよりコールバック関数構造体を削除
							m_UrlStructList.Remove(m_UrlStructList[i]);
						}
					}
					break;
				// ネットワーク参加
				case (Int32)WiiUNexPlugin.WUNC_FUNC.NetZ_JoinSessionAsync:
					for (int i = m_JoinStructList.Count - 1; i >= 0; i--)
					{
						if (m_JoinStructList[i].asyncId == result.asyncId)
						{
							// 非同期戻り値より適当なメンバ変数代入
							if (m_NetErrCode == 0)
							{
								ret = true;
							}

							// コールバックで復帰
							if (m_JoinStructList[i].callback != null)
							{
								m_JoinStructList[i].callback(ret, m_NetErrCode, m_ReturnCode);
							}

							// コールバック関数リストよりコールバック関数構造体を削除
							m_JoinStructList.Remove(m_JoinStructList[i]);
						}
					}
					break;

				
				// Reliable送信
				case (Int32)WiiUNexPlugin.WUNC_FUNC.NetZ_SendReliableAsync:
					for (int i = m_ReliableStructList.Count - 1; i >= 0; i--)
					{
						if (m_ReliableStructList[i].asyncId == result.asyncId)
						{
							// 非同期戻り値より適当なメンバ変数代入
							if (m_NetErrCode == 0)
							{
								ret = true;
							}

							// A null pointer leaves stationid at 0, and the callback still runs.
							if (result.pParam1.ToInt32() != 0)
							{
								stationid = (uint)Marshal.ReadInt32(result.pParam1);
							}

							if (result.pParam2.ToInt32() != 0)
							{
								// memo:サブストリームIDで１バイトは無茶ですが。。。
								substreamid   = (uint)Marshal.ReadInt32(result.pParam2);
								// Keeps only the low byte, so a returned value of 261 is reported
								// as 5.
								substreamid8  = (byte)substreamid;
							}

							// チャットデータの更新
							for (int j = 0; j < s_ChatDataList.Count; j++)
							{
								// Finds the chat entry that ReliableSendMsgAsync created with the
								// same asyncId.
								if (s_ChatDataList[j].asyncId == m_ReliableStructList[i].asyncId)
								{
									// The List indexer returns a copy of the struct, so the copy
									// is edited and written back.
									WUNA_NetZ.CHAT_DATA data = s_ChatDataList[j]; 
									// 送信終了
									if (ret)
									{
										data.state = CHAT_STATE.SEND_RERIABLE_SUCCESS;
									}
									else
									{
										data.state = CHAT_STATE.SEND_ERROR;
									}

                                    // Removing and re-adding moves the updated entry to the end of
                                    // the list instead of keeping its position.
                                    s_ChatDataList.Remove(s_ChatDataList[j]);
                                    s_ChatDataList.Add(data);
									// Only the first matching entry is updated.
									break;
								}
							}

							// コールバックで復帰
							if (m_ReliableStructList[i].callback != null)
							{
								// Runs after the chat update, so the callback already sees the
								// final state in s_ChatDataList.
								m_ReliableStructList[i].callback(ret, stationid, substreamid8, m_NetErrCode, m_ReturnCode);
							}

							// コールバック関数リストよりコールバック関数構造体を削除
							m_ReliableStructList.Remove(m_ReliableStructList[i]);
						}
					}
					break;
			}
		}

		// ----------------------------------
		// ステーションリスト更新
		// ----------------------------------
		int num = (int)WUNC_Core.s_StationResult.count;
		// Stations are re-read only when the native count differs from the cached one; a change of
		// content with the same count is not copied.
		if (s_Station.count != s_StationResult.count)
		{
			Debug.Log("s_Station.count != s_StationResult.count");
			num = (int)s_StationResult.count;
			// Caps the copy at the managed array size; for example, 5 native stations with a max
			// of 4 copies only the first 4.
			if (num >= (int)s_Station.max)
			{
				num = (int)s_Station.max;
			}
			

			// Memo:: x32環境での Sizeof(UInt32)->4byte Sizeof(Ptr)->4byte
            //        x64環境での Sizeof(UInt32)->4byte Sizeof(Ptr)->8byte
			//        そのため構造体メンバにUInt32を使用し
			//        かつメモリサイズを計算するときはSizeof(UInt32)でなくSizeof(UInt32_t)を利用する
			int sizeOfStation = Marshal.SizeOf(typeof(WiiUNexPlugin.WUNP_STATIONINFO_INT));
			WiiUNexPlugin.WUNP_STATIONINFO_INT 	stationInfo		= new WiiUNexPlugin.WUNP_STATIONINFO_INT();
			IntPtr ptr	= new IntPtr(s_StationResult.pInfo.ToInt32());
			for (int i = 0; i < num; i++)
			{

				// Native records lie back to back, so each step reads one struct and the pointer
				// then moves by sizeOfStation bytes.
				stationInfo						= (WiiUNexPlugin.WUNP_STATIONINFO_INT)Marshal.PtrToStructure(ptr, typeof(WiiUNexPlugin.WUNP_STATIONINFO_INT));
				s_Station.pInfo[i].isLocal		= stationInfo.isLocal;
				s_Station.pInfo[i].stationId	= stationInfo.stationId;
				s_Station.pInfo[i].playerNameLen= stationInfo.playerNameLen;
				if (s_Station.pInfo[i].playerNameLen > 0)
				{
					// playerNameLen is a count of UTF-16 characters, as PtrToStringUni expects,
					// not a byte count.
					s_Station.pInfo[i].playerName = Marshal.PtrToStringUni(stationInfo.pPlayerName, stationInfo.playerNameLen);
					Console.WriteLine("U::User Name : " + s_Station.pInfo[i].playerName);
				}
				else
				{
					s_Station.pInfo[i].playerName = string.Empty;
					Console.WriteLine("U::None User Name");
				}
				
				s_Station.pInfo[i].langCode		= stationInfo.langCode;
				s_Station.pInfo[i].principalId	= stationInfo.principalId;
				s_Station.pInfo[i].state		= stationInfo.state;
				
				// Moves to the next record; this must follow the read, or every slot would get the
				// first station.
				ptr								= new IntPtr(ptr.ToInt32() + sizeOfStation);
			
				// ユーザーリストに追加
				if (!s_UserTable.Contains(s_Station.pInfo[i].stationId))
				{
					WUNA_NetZ.USER_DATA userData = new WUNA_NetZ.USER_DATA();
					userData.principalId	    = s_Station.pInfo[i].principalId;
					userData.playerName			= s_Station.pInfo[i].playerName;
					s_UserTable.Add(s_Station.pInfo[i].stationId, userData);
				}
			}

			// ステーション数を更新
			s_Station.count = s_StationResult.count;
		}

		// ----------------------------------
		// Messageリスト更新
		// ----------------------------------
		if( s_DirectStream.count != 0)
		{
			// Caps the messages read at the managed max, as done for stations.
			num = (int)s_DirectStream.count;
			if (num >= (int)s_DirectStream.max)
			{
				num = (int)s_DirectStream.max;
			}

			int sizeOfStation = Marshal.SizeOf(typeof(WiiUNexPlugin.WUNP_DIRECTSTREAMDATA_INT));
			WiiUNexPlugin.WUNP_DIRECTSTREAMDATA_INT 	directStreamInfo	= new WiiUNexPlugin.WUNP_DIRECTSTREAMDATA_INT();
			IntPtr ptr	= new IntPtr(s_DirectStream.pData.ToInt32());
			for (int i = 0; i < num; i++)
			{
				directStreamInfo					= (WiiUNexPlugin.WUNP_DIRECTSTREAMDATA_INT)Marshal.PtrToStructure(ptr, typeof(WiiUNexPlugin.WUNP_DIRECTSTREAMDATA_INT));
				// Copies bufsize bytes out of native memory before the bytes are logged and
				// decoded.
				byte[]  byteMsg						= new byte[directStreamInfo.bufsize];
				Marshal.Copy(directStreamInfo.pBuf, byteMsg, 0, (int)directStreamInfo.bufsize);

				Console.WriteLine("U::DirectStream Recv");
				Console.WriteLine("U:: *** from       :{0}", directStreamInfo.id);
				Console.WriteLine("U:: *** type       :{0}", directStreamInfo.type);
				Console.WriteLine("U:: *** subStreamID:{0}", directStreamInfo.subStreamID);
				Console.WriteLine("U:: *** size       :{0}", directStreamInfo.bufsize);
		
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				sb.Append(String.Format("U:: *** binary "));
				// Flushes a line every 16 bytes; for 20 bytes this prints the header line alone, a
				// line of 16 hex bytes and a last line of 4.
				for (int j = 0; j < directStreamInfo.bufsize; j++)
				{
					if (j % 16 == 0)
					{
						Console.WriteLine(sb.ToString());
						sb.Length = 0;
						sb.Append(String.Format("U:: ***   "));
					}
					sb.Append(String.Format(" ") + byteMsg[j].ToString("X2"));
				}
				Console.WriteLine(sb.ToString());

				// Moves to the next native record by the size of one direct-stream struct.
				ptr								= new IntPtr(ptr.ToInt32() + sizeOfStation);

				// Decodes the whole payload as UTF-8, matching the encoding used by the send
				// methods.
				string decodeMsg = System.Text.Encoding.UTF8.GetString(byteMsg);
				Console.WriteLine("Encode Msg : " + decodeMsg);

				WUNA_NetZ.CHAT_DATA chatData = new WUNA_NetZ.CHAT_DATA();
				chatData.state    = WUNA_NetZ.CHAT_STATE.RECEIVE;
				chatData.stationId= directStreamInfo.id;
				chatData.message = decodeMsg;
				// Stamped with the local receive time, not a time carried in the message.
				chatData.date = new WiiUNexPlugin.WUNP_DATETIME((short)System.DateTime.Now.Year, (byte)System.DateTime.Now.Month, (byte)System.DateTime.Now.Day, 
																(byte)System.DateTime.Now.Hour, (byte)System.DateTime.Now.Minute, (byte)System.DateTime.Now.Second); 
				s_ChatDataList.Add(chatData);
			}

            // Drops the oldest entries from the front; for example, 260 entries with a limit of
            // 256 removes the first 4.
            if (s_ChatDataList.Count > m_LogMaxNum)
            {
                var removenum = s_ChatDataList.Count - m_LogMaxNum;
                s_ChatDataList.RemoveRange(0, removenum);
            }

			// Marks the native buffer as consumed; without this reset the same messages would be
			// appended again every frame.
			s_DirectStream.count	= 0;
		}
	}

    /// <summary>
    /// １フレーム後の実行です。
    /// </summary>
    public override void LateUpdate()
    {
        base.LateUpdate();
    }


	/// <summary>
	/// NATType を取得する。
	/// </summary>
	/// <param name="startArg">NATType取得に必要な引数（NATSTART_ARG）</param>
	public void StartNATSession(WUNA_NetZ.NATSTART_ARG startArg)
	{
		// Synchronous: the callback runs before this method returns, with the plugin's result and
		// the codes it wrote.
		bool 	ret			= false;
		uint	netErrCode	= 0;
		int  	returnCode	= 0;
		
		// NET:NatType の取得
		ret = WiiUNexPlugin.NetZ_StartNATSession(startArg.num, ref netErrCode, ref returnCode);

		// コールバックで復帰
		if (startArg.callback != null)
		{
			startArg.callback(ret, netErrCode, returnCode);
		}
		
	}


	/// <summary>
	/// 非同期処理による NATType を取得する。
	/// </summary>
	/// <param name="startArg">非同期処理取得に必要な引数（NATSTART_ARG）</param>
	public void StartNATSessionAsync(WUNA_NetZ.NATSTART_ARG startArg)
	{
		// On success the argument, now holding the asyncId assigned by the plugin, waits in the
		// pending list for Update. On failure the callback runs at once with both codes 0, because
		// the async call returns no error codes.
		bool 	ret			= false;
		uint	netErrCode	= 0;
		int  	returnCode	= 0;
		
		// 非同期API からの非同期情報取得構造体を得る
		ret = WiiUNexPlugin.NetZ_StartNATSessionAsync(startArg.num, ref startArg.asyncId);
		
		// Only a queued entry can be matched later, so a failed start must report through the
		// callback here.
		if (ret)
		{
			// 非同期戻り値を確保する非同期情報取得構造体をリストに入れる.
			m_NatStartAsyncStructList.Add(startArg);
		}
		else
		{
			// コールバックで復帰
			if (startArg.callback != null)
			{
				startArg.callback(ret, netErrCode, returnCode);
			}
		}
	}

	/// <summary>
	/// NATType を終了処理
	/// </summary>
	public void StopNATSession()
	{
		// NET:NatType の終了
		WiiUNexPlugin.NetZ_StopNATSession();
	}

	/// <summary>
	/// ネットワークの初期化
	/// </summary>
	/// <param name="initArg">ネットワーク初期化の引数（INIT_ARG）</param>
	public void Initialize(WUNA_NetZ.INIT_ARG initArg)
	{
		// Synchronous: the tables are reset first and the callback runs before this method
		// returns.
		bool 	ret			= false;
		uint	netErrCode	= 0;
		int  	returnCode	= 0;

		// ユーザーリストのクリア
		s_UserTable.Clear();
		// Both static tables are emptied before the plugin call, so they are empty even if
		// initialization fails.
		s_ChatDataList.Clear();
		
		// ステーション情報の初期化（InitStation以前の状態に戻す）
		WUNC_Core.SetInitStationInfo(false);
		
		// ネットワーク接続（クラスの作成）
		ret = WiiUNexPlugin.NetZ_Initialize(initArg.name, initArg.language, initArg.sessionKey, initArg.topology, 
											initArg.useDirectStream, initArg.maxSubStreams, 
											ref netErrCode, ref returnCode);

		// コールバックで復帰
		if (initArg.callback != null)
		{
			initArg.callback(ret, netErrCode, returnCode);
		}
		
	}

	/// <summary>
	/// ネットワークの切断
	/// </summary>
	/// <param name="finalArg">ネットワーク切断引数</param>
	public void Finalize(WUNA_NetZ.FINAL_ARG finalArg)
	{
		// Clears the user and chat tables and resets station info before disconnecting, then
		// reports the synchronous result.
		bool 	ret			= false;
		uint	netErrCode	= 0;
		int  	returnCode	= 0;
		
		// ユーザーリストのクリア
		s_UserTable.Clear();
		s_ChatDataList.Clear();
		
		// ステーション情報の初期化（InitStation以後の状態に戻す）
		WUNC_Core.SetInitStationInfo(true);
		
		// ネットワーク切断
		ret = WiiUNexPlugin.NetZ_Finalize(ref netErrCode, ref returnCode);
		
		// コールバックで復帰
		if (finalArg.callback != null)
		{
			finalArg.callback(ret, netErrCode, returnCode);
		}
	}

    /// <summary>
    /// ネットワークの切断（非同期処理）
    /// </summary>
    /// <param name="finalArg">ネットワーク切断引数</param>
    public void FinalizeAsync(WUNA_NetZ.FINAL_ARG finalArg)
    {
        // Unlike Finalize, this leaves s_UserTable, s_ChatDataList and the station info as they
        // are.
        bool ret = false;
        uint netErrCode = 0;
        int returnCode = 0;

        // API(非同期)
        ret = WiiUNexPlugin.NetZ_FinalizeAsync(ref finalArg.asyncId);

        // A queued entry is completed by the NetZ_FinalizeAsync case in Update.
        if (ret)
        {
            // 非同期戻り値を確保する非同期情報取得構造体をリストに入れる.
            m_FinalStructList.Add(finalArg);
        }
        else
        {
            // コールバックで復帰
            if (finalArg.callback != null)
            {
                finalArg.callback(ret, netErrCode, returnCode);
            }
        }
    }



	/// <summary>
	/// ネットワークを作成する.
	/// </summary>
	/// <param name="createArg">ネットワーク作成の引数（CREATE_ARG）</param>
	public void CreateSession(WUNA_NetZ.CREATE_ARG createArg)
	{
		// Synchronous: passes the name to the plugin and returns the result through the callback
		// at once.
		bool ret = false;
		uint netErrCode = 0;
		int returnCode = 0;

		// API：対象 Name のネットワークを作成する
		ret = WiiUNexPlugin.NetZ_CreateSession(createArg.name, ref netErrCode, ref returnCode);

		// コールバックで復帰
		if (createArg.callback != null)
		{
			createArg.callback(ret, netErrCode, returnCode);
		}
	}


	/// <summary>
	/// GatheringURL を取得する.
	/// </summary>
	/// <param name="urlArg">URL取得の引数（URL_ARG）</param>
	public void GetSessionURLs(WUNA_NetZ.URL_ARG urlArg)
	{
		// Uses only gatheringId and callback; urlArg.asyncId is not read.
		bool 	ret			= false;
		uint	netErrCode	= 0;
		int  	returnCode	= 0;
		
		// GetSessionURLs の取得
		ret = WiiUNexPlugin.Matchmake_GetSessionURLs(urlArg.gatheringId, ref netErrCode, ref returnCode);
		
		// コールバックで復帰
		if (urlArg.callback != null)
		{
			urlArg.callback(ret, netErrCode, returnCode);
		}
		
	}

	/// <summary>
	/// 非同期処理によるGatheringURLを取得する。
	/// </summary>
	/// <param name="urlArg">非同期処理取得に必要な引数（URL_ARG）</param>
	public void GetSessionURLsAsync(WUNA_NetZ.URL_ARG urlArg)
	{
		// Completion arrives through the Matchmake_GetSessionURLsAsync case in Update, where the
		// callback receives only the success flag and codes.
		bool 	ret			= false;
		uint	netErrCode	= 0;
		int  	returnCode	= 0;
		
		// 非同期API からの非同期情報取得構造体を得る
		ret = WiiUNexPlugin.Matchmake_GetSessionURLsAsync(urlArg.gatheringId, ref urlArg.asyncId);
		if (ret)
		{
			// 非同期戻り値を確保する非同期情報取得構造体をリストに入れる.
			m_UrlStructList.Add(urlArg);
		}
		else
		{
			// コールバックで復帰
			if (urlArg.callback != null)
			{
				urlArg.callback(ret, netErrCode, returnCode);
			}
		}
	}

	/// <summary>
	/// ネットワークに参加する.
	/// </summary>
	/// <param name="joinArg">ネットワーク参加引数（JOIN_ARG）</param>
	public void JoinSession(WUNA_NetZ.JOIN_ARG joinArg)
	{
		// Synchronous join; the plugin call takes only the two output codes.
		bool     	ret			= false;
		uint	    netErrCode	= 0;
		int		    returnCode	= 0;
		
		// NET:対象 Name のネットワークに入る
		ret = WiiUNexPlugin.NetZ_JoinSession(ref netErrCode, ref returnCode);
		
		// コールバックで復帰
		if (joinArg.callback != null)
		{
			joinArg.callback(ret, netErrCode, returnCode);
		}
	}

	/// <summary>
	/// ネットワークに参加する。（非同期コールバックによって取得します。）
	/// </summary>
	/// <param name="joinArg">ネットワーク参加引数（JOIN_ARG）</param>
	public void JoinSessionAsync(WUNA_NetZ.JOIN_ARG joinArg)
	{
		// Same queue-or-report-now pattern as the other async starts, completed by the
		// NetZ_JoinSessionAsync case in Update.
		bool 	ret			= false;
		uint	netErrCode	= 0;
		int  	returnCode	= 0;

		// NET:対象 Name のネットワークに入る
		ret = WiiUNexPlugin.NetZ_JoinSessionAsync(ref joinArg.asyncId);
		if (ret)
		{
			// 非同期戻り値を確保する非同期情報取得構造体をリストに入れる.
			m_JoinStructList.Add(joinArg);
		}
		else
		{
			// コールバックで復帰
			if (joinArg.callback != null)
			{
				joinArg.callback(ret, netErrCode, returnCode);
			}
		}
	}

	/// <summary>
	/// ホストマイグレーション監視を開始する
	/// </summary>
	public bool RegisterHostMigration(UInt32 gatheringId)
	{
		// Returns the plugin's result directly; no callback is involved.
		bool ret = false;
		ret = WiiUNexPlugin.NetZ_RegisterHostMigration(gatheringId);
		return ret;
	}

	/// <summary>
	/// ホストマイグレーション監視を停止する
	/// </summary>
	public bool UnregisterHostMigration(UInt32 gatheringId)
	{
		// Returns the plugin's result directly, like RegisterHostMigration.
		bool ret = false;
		ret = WiiUNexPlugin.NetZ_UnregisterHostMigration(gatheringId);
		return ret;
	}

	/// <summary>
	/// UnreliableConnection経由でメッセージ(string)を送信する（全ステーション宛）
	/// </summary>
	/// <param name="sendArg">メッセージ送信引数（UNRELIABLE_ARG）</param>
	public void UnreliableSendMsgAll(WUNA_NetZ.UNRELIABLE_ARG sendArg)
	{
		// Sends the UTF-8 bytes of the message, records it in the chat list with the local station
		// id, and then reports through the callback.
		bool 	ret			= false;
		uint	netErrCode	= 0;
		int  	returnCode	= 0;

		// The payload is UTF-8, which is what Update uses to decode received messages.
		byte[] byteMsg = System.Text.Encoding.UTF8.GetBytes(sendArg.message);
		ret = WiiUNexPlugin.NetZ_SendUnreliableAll<byte>(ref byteMsg, ref netErrCode, ref returnCode);
		Console.WriteLine("U::NetZ SendUnreliableAll res:" + ret);

		// チャットデータの更新
		WUNA_NetZ.CHAT_DATA chatData = new WUNA_NetZ.CHAT_DATA();
		// Starts as SEND_ERROR and is raised to SEND_UNRERIABLE_SUCCESS only when the plugin
		// reports success.
		chatData.state    = CHAT_STATE.SEND_ERROR;
		// Tags the entry with the local station, found through the local principal id.
		chatData.stationId= WUNC_Core.GetStationInfoToPID(WUNC_Core.GetPid()).stationId;
		chatData.message = sendArg.message;
		chatData.date = new WiiUNexPlugin.WUNP_DATETIME((short)System.DateTime.Now.Year, (byte)System.DateTime.Now.Month, (byte)System.DateTime.Now.Day,
														(byte)System.DateTime.Now.Hour, (byte)System.DateTime.Now.Minute, (byte)System.DateTime.Now.Second);
		// 送信終了
		if (ret)
		{
			chatData.state = CHAT_STATE.SEND_UNRERIABLE_SUCCESS;
		}
		// The entry is added whether or not the send succeeded, and the list is not trimmed here.
		s_ChatDataList.Add(chatData);
	
		// コールバックで復帰
		if (sendArg.callback != null)
		{
			sendArg.callback(ret, netErrCode, returnCode);
		}
	}

	/// <summary>
	/// UnreliableConnection経由でメッセージ(string)を送信する（全ステーション宛）
	/// </summary>
	/// <param name="sendArg">メッセージ送信引数（UNRELIABLE_ARG）</param>
	public void UnreliableSendMsgStation(WUNA_NetZ.UNRELIABLE_ARG sendArg)
	{
		// Follows the same steps as UnreliableSendMsgAll, calling NetZ_SendUnreliableAll and
		// recording the same kind of chat entry.
		bool 	ret			= false;
		uint	netErrCode	= 0;
		int  	returnCode	= 0;
		
		// 送信
		byte[] byteMsg = System.Text.Encoding.UTF8.GetBytes(sendArg.message);
		ret = WiiUNexPlugin.NetZ_SendUnreliableAll<byte>(ref byteMsg, ref netErrCode, ref returnCode);
		
		// ステーション宛ではまだ未実装
		Console.WriteLine("U::NetZ SendUnreliable res:" + ret);
	
		// チャットデータの更新
		WUNA_NetZ.CHAT_DATA chatData = new WUNA_NetZ.CHAT_DATA();
		chatData.stationId= WUNC_Core.GetStationInfoToPID(WUNC_Core.GetPid()).stationId;
		chatData.state    = CHAT_STATE.SEND_ERROR;
		chatData.message = sendArg.message;
		chatData.date = new WiiUNexPlugin.WUNP_DATETIME((short)System.DateTime.Now.Year, (byte)System.DateTime.Now.Month, (byte)System.DateTime.Now.Day,
														(byte)System.DateTime.Now.Hour, (byte)System.DateTime.Now.Minute, (byte)System.DateTime.Now.Second);
		// 送信終了
		if (ret)
		{
			chatData.state = CHAT_STATE.SEND_UNRERIABLE_SUCCESS;
		}
		s_ChatDataList.Add(chatData);
		
		// コールバックで復帰
		if (sendArg.callback != null)
		{
			sendArg.callback(ret, netErrCode, returnCode);
		}
	}

	/// <summary>
	/// Reliable経由でメッセージ(string)を送信する（指定ステーション宛）
	/// </summary>
	/// <param name="sendArg">メッセージ送信引数（RELIABLE_ARG）</param>
	public void ReliableSendMsg(WUNA_NetZ.RELIABLE_ARG sendArg)
	{
		bool 	ret			= false;
		uint	netErrCode	= 0;
		int  	returnCode	= 0;

		// 送信
		byte[] byteMsg = System.Text.Encoding.UTF8.GetBytes(sendArg.message);
		// Sends to sendArg.stationid on sendArg.substreamid and fills both codes synchronously.
		ret = WiiUNexPlugin.NetZ_SendReliable<byte>(sendArg.stationid, sendArg.substreamid, ref byteMsg, 
													ref netErrCode, ref returnCode);
		Console.WriteLine("U::NetZ SendUnreliable res:" + ret);

		// チャットデータの更新
		WUNA_NetZ.CHAT_DATA chatData = new WUNA_NetZ.CHAT_DATA();
		// The chat entry records the local sender's station, not the target station.
		WiiUNexPlugin.WUNP_STATIONINFO stateinfo = WUNC_Core.GetStationInfoToPID(WUNC_Core.GetPid());
		chatData.state    = CHAT_STATE.SEND_ERROR;
		chatData.stationId= stateinfo.stationId;
		chatData.message = sendArg.message;
		chatData.date = new WiiUNexPlugin.WUNP_DATETIME((short)System.DateTime.Now.Year, (byte)System.DateTime.Now.Month, (byte)System.DateTime.Now.Day,
														(byte)System.DateTime.Now.Hour, (byte)System.DateTime.Now.Minute, (byte)System.DateTime.Now.Second);
		// 送信終了
		if (ret)
		{
			// Without success the entry stays SEND_ERROR.
			chatData.state = CHAT_STATE.SEND_RERIABLE_SUCCESS;
		}
		
		// コールバックで復帰
		if (sendArg.callback != null)
		{
			// Echoes the requested station and substream to the callback.
			sendArg.callback(ret, sendArg.stationid, sendArg.substreamid, netErrCode, returnCode);
		}
		// Added after the callback, so the callback does not yet find this message in
		// s_ChatDataList.
		s_ChatDataList.Add(chatData);
	}

	/// <summary>
	/// Reliable経由でメッセージ(string)を非同期送信する（指定ステーション宛）
	/// </summary>
	/// <param name="sendArg">メッセージ送信引数（RELIABLE_ARG）</param>
	public void ReliableSendMsgAsync(WUNA_NetZ.RELIABLE_ARG sendArg)
	{
		bool 	ret			= false;
		uint	netErrCode	= 0;
		int  	returnCode	= 0;

		// 送信
		byte[] byteMsg = System.Text.Encoding.UTF8.GetBytes(sendArg.message);
		// sendArg.asyncId is filled here by ref; it must be set before it is copied into the chat
		// entry.
		ret = WiiUNexPlugin.NetZ_SendReliableAsync<byte>(sendArg.stationid, sendArg.substreamid, 
													     ref byteMsg, ref sendArg.asyncId);
        Console.WriteLine("U::NetZ SendReliable Async Start res:" + ret);

		// チャットデータの更新
		WUNA_NetZ.CHAT_DATA chatData = new WUNA_NetZ.CHAT_DATA();
		chatData.state    = CHAT_STATE.SEND_ERROR;
		WiiUNexPlugin.WUNP_STATIONINFO stateinfo = WUNC_Core.GetStationInfoToPID(WUNC_Core.GetPid());
		// This id is what Update matches to change the entry's state once the send completes.
		chatData.asyncId  = sendArg.asyncId;
		chatData.stationId= stateinfo.stationId;
		chatData.message = sendArg.message;
		chatData.date = new WiiUNexPlugin.WUNP_DATETIME((short)System.DateTime.Now.Year, (byte)System.DateTime.Now.Month, (byte)System.DateTime.Now.Day, 
														(byte)System.DateTime.Now.Hour, (byte)System.DateTime.Now.Minute, (byte)System.DateTime.Now.Second);

		if (ret)
		{
			// SEND_NOW marks the entry as in flight until Update writes success or error.
			chatData.state = CHAT_STATE.SEND_NOW;
			// 非同期戻り値を確保する非同期情報取得構造体をリストに入れる.
			m_ReliableStructList.Add(sendArg);
		}
		else
		{
			// 失敗した場合はコールバック
			// コールバックで復帰
			if (sendArg.callback != null)
			{
				sendArg.callback(ret, sendArg.stationid, sendArg.substreamid, netErrCode, returnCode);
			}
		}
		// Added in both branches; after a failed start it stays SEND_ERROR and no completion will
		// change it.
		s_ChatDataList.Add(chatData);
	}

	/// <summary>
	/// Public, so a direct assignment skips the lower bound that SetLogMax enforces.
	/// </summary>
	public int m_LogMaxNum = DEFAULT_LOG_MAX;
	private const int DEFAULT_LOG_MAX = 256;
	public void SetLogMax(int max)
	{
		m_LogMaxNum = max;
		// Values below 1 become 1; for example, SetLogMax(0) keeps one entry. A lower limit takes
		// effect at the next trim in Update, not at once.
		if (m_LogMaxNum < 1)
			m_LogMaxNum = 1;
	}
	#endregion
	
}
