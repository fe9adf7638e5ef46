/*
 * Wraps the plugin's data store download operations (search, object fetch, delete, metadata,
 * persistence lookup, rating read, rating reset, rating and password info) in a Unity component,
 * each in a blocking form and a callback-queued form. Every request first makes sure the library
 * is initialized and logged in. Blocking calls do this inline; queued calls may start an
 * asynchronous login and replay the request from DataStoreDownloadLoginCB. Pending queued requests
 * sit in one list per operation, keyed by asyncId. Update matches finished results by operation
 * code and id, converts native data into a per-operation cached result, runs the callback and
 * drops the entry. Most requests are also recorded in a one-minute frequency log.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// Extends the WUNC_Core lifecycle methods. It relies on members it does not declare: NexInit,
/// Login, LoginAsync, WUNC_LOG, m_NetErrCode, m_ReturnCode, s_AsyncResultList and
/// s_SafeGuidelineDataStoreList.
/// </summary>
public class WUNC_DataStore_Download : WUNC_Core
{
	//*************************
	// PUBLIC ENUM            *
	//*************************

	public enum SEARCH_TYPE
	{
		/// <summary>
		/// Numbered from 1 and cast straight to uint in GetSearchParam, so these values are what
		/// the search sends. GetSearchParam also tests for 1 and 6, which are PUBLIC and FRIEND
		/// here. Reordering or renumbering the members would change which searches carry a
		/// destination count.
		/// </summary>
		PUBLIC = 1,
		SEND_FRIEND,
		SPECIFIED,
		SPECIFIED_FRIEND,
		SEND,
		FRIEND,
		RECEIVED_SPECIFIED,
		RECEIVED,
		PRIVATE,
		OWN,
		PUBLIC_EXCLUDE_FRIEND,
		OWN_PENDING,
		OWN_REJECTED,
		OWN_ALL,
	}

	/// <summary>
	/// Cast to uint into ownerType by GetSearchParam and sent together with the IDs parsed from
	/// m_OwnerIdList.
	/// </summary>
	public enum OWNER_TYPE
	{
		ANYBODY = 0,
		FRIEND,
		EXCLUDE_SPECIFIED_IDS
	}

	/// <summary>
	/// Cast to uint as the search's sort column, so the explicit values matter. The rating columns
	/// start at 64 and the rating averages at 96. Inserting a member inside a group shifts the rest
	/// of that group, but not the groups after it.
	/// </summary>
	public enum SORT_ORDER_COLUMN
	{
		DATA_ID = 0,
		SIZE,
		NAME,
		DATA_TYPE,
		REFERRED_COUNT,
		CREATED_TIME,
		UPDATED_TIME,
		/// <summary>
		/// COLUMN_RATING0 to COLUMN_RATING15 run from 64 to 79.
		/// </summary>
		COLUMN_RATING0 = 64,
		COLUMN_RATING1,
		COLUMN_RATING2,
		COLUMN_RATING3,
		COLUMN_RATING4,
		COLUMN_RATING5,
		COLUMN_RATING6,
		COLUMN_RATING7,
		COLUMN_RATING8,
		COLUMN_RATING9,
		COLUMN_RATING10,
		COLUMN_RATING11,
		COLUMN_RATING12,
		COLUMN_RATING13,
		COLUMN_RATING14,
		COLUMN_RATING15,
		/// <summary>
		/// RATING_AVERAGE0 to RATING_AVERAGE15 run from 96 to 111, so for example RATING_AVERAGE2
		/// is sent as 98.
		/// </summary>
		RATING_AVERAGE0 = 96,
		RATING_AVERAGE1,
		RATING_AVERAGE2,
		RATING_AVERAGE3,
		RATING_AVERAGE4,
		RATING_AVERAGE5,
		RATING_AVERAGE6,
		RATING_AVERAGE7,
		RATING_AVERAGE8,
		RATING_AVERAGE9,
		RATING_AVERAGE10,
		RATING_AVERAGE11,
		RATING_AVERAGE12,
		RATING_AVERAGE13,
		RATING_AVERAGE14,
		RATING_AVERAGE15,
	}

	/// <summary>
	/// Cast to uint as the sort direction: 0 for ascending, 1 for descending.
	/// </summary>
	public enum SORT_ORDER
	{
		ASC = 0,
		DESC = 1,
	}

	/// <summary>
	/// Single-bit flags. GetSearchParam and GetGetMetaParam test each bit and set the matching 1,
	/// 2, 4 or 8 in resultOption, so the flag values and the option bits line up one to one.
	/// </summary>
	public enum RESULT_FLAG
	{
		TAGS = 1 << 0,
		RATINGS = 1 << 1,
		METABINARY = 1 << 2,
		PERMITTED_IDS = 1 << 3,
	}
	/// <summary>
	/// All four bits, value 15; assigning it to m_ResultOption requests every optional part of each
	/// result.
	/// </summary>
	public const RESULT_FLAG RESULT_FLAG_ALL = RESULT_FLAG.TAGS | RESULT_FLAG.RATINGS | RESULT_FLAG.METABINARY | RESULT_FLAG.PERMITTED_IDS;

	//*************************
	// PUBLIC INSPECTABLE     *
	//*************************

	[SerializeField] public SEARCH_TYPE m_SearchType;

	/// <summary>
	/// Owner IDs kept as text for the Inspector. GetSearchParam parses each one with
	/// UInt32.TryParse and sends 0 for any entry that is not a valid unsigned number, such as "abc"
	/// or "-5".
	/// </summary>
	[SerializeField] public List<String> m_OwnerIdList = new List<String>();
	[SerializeField] public OWNER_TYPE m_OwnerType = OWNER_TYPE.ANYBODY;

	/// <summary>
	/// Destination IDs, parsed the same way as the owner IDs. The array is filled whenever the list
	/// is non-empty, but the count is sent only for PUBLIC and FRIEND searches and is 0 otherwise.
	/// </summary>
	[SerializeField] public List<String> m_DestIDList = new List<String>();
	/// <summary>
	/// When false, GetSearchParam sends 65535 as the data type and ignores m_DataType. When true,
	/// m_DataType is cast to UInt16.
	/// </summary>
	[SerializeField] public bool m_DataTypeEnable = false;
	[SerializeField] public int m_DataType = 0;

	/// <summary>
	/// Each of the four date filters is a switch plus six parts. With the switch off, the filter is
	/// sent as WUNP_DATETIME.InitialInvalid. With it on, the year is cast to Int16 and the other
	/// parts to byte, with no range check here.
	/// </summary>
	[SerializeField] public bool m_CreatedAfter = false;
	[SerializeField] public int m_CreatedAfterYear;
	[SerializeField] public int m_CreatedAfterMonth;
	[SerializeField] public int m_CreatedAfterDay;
	[SerializeField] public int m_CreatedAfterHour = 0;
	[SerializeField] public int m_CreatedAfterMinute = 0;
	[SerializeField] public int m_CreatedAfterSecond = 0;

	/// <summary>
	/// Upper bound on creation time, built the same way as the lower bound above.
	/// </summary>
	[SerializeField] public bool m_CreatedBefore = false;
	[SerializeField] public int m_CreatedBeforeYear;
	[SerializeField] public int m_CreatedBeforeMonth;
	[SerializeField] public int m_CreatedBeforeDay;
	[SerializeField] public int m_CreatedBeforeHour = 0;
	[SerializeField] public int m_CreatedBeforeMinute = 0;
	[SerializeField] public int m_CreatedBeforeSecond = 0;

	/// <summary>
	/// Lower bound on update time, with the same switch-and-parts shape as the creation filters.
	/// </summary>
	[SerializeField] public bool m_UpdatedAfter = false;
	[SerializeField] public int m_UpdatedAfterYear;
	[SerializeField] public int m_UpdatedAfterMonth;
	[SerializeField] public int m_UpdatedAfterDay;
	[SerializeField] public int m_UpdatedAfterHour = 0;
	[SerializeField] public int m_UpdatedAfterMinute = 0;
	[SerializeField] public int m_UpdatedAfterSecond = 0;

	/// <summary>
	/// Upper bound on update time, with the same shape again.
	/// </summary>
	[SerializeField] public bool m_UpdatedBefore = false;
	[SerializeField] public int m_UpdatedBeforeYear;
	[SerializeField] public int m_UpdatedBeforeMonth;
	[SerializeField] public int m_UpdatedBeforeDay;
	[SerializeField] public int m_UpdatedBeforeHour = 0;
	[SerializeField] public int m_UpdatedBeforeMinute = 0;
	[SerializeField] public int m_UpdatedBeforeSecond = 0;

	/// <summary>
	/// Sent as the enum's uint value; for example UPDATED_TIME is sent as 6 and COLUMN_RATING0 as
	/// 64.
	/// </summary>
	[SerializeField] public SORT_ORDER_COLUMN m_SortOrderColumn = SORT_ORDER_COLUMN.DATA_ID;
	[SerializeField] public SORT_ORDER m_SortOrder = SORT_ORDER.ASC;

	/// <summary>
	/// When true, the offset text is ignored and UInt32.MaxValue is sent as the result offset.
	/// </summary>
	[SerializeField] public bool m_ResultAnyOffset = false;
	/// <summary>
	/// Parsed as UInt32 only when m_ResultAnyOffset is false. Text that does not parse is sent as
	/// 0.
	/// </summary>
	[SerializeField] public String m_ResultOffset = "0";
	/// <summary>
	/// Number of results requested, sent as resultRange.size after a cast to uint.
	/// </summary>
	[SerializeField] public int m_ResultSize = 20;

	/// <summary>
	/// Optional result parts. They are translated bit by bit into resultOption, both for searches
	/// and for metadata parameters.
	/// </summary>
	[SerializeField] public RESULT_FLAG m_ResultOption;
	/// <summary>
	/// Tag filters. GetSearchParam cuts any entry longer than 24 characters and writes the
	/// shortened string back into this list, so the Inspector shows the cut text afterwards.
	/// </summary>
	[SerializeField] public List<String> m_TagTextList = new List<String>();
	/// <summary>
	/// Parsed as UInt32 into minimalRatingFrequency. Text that does not parse is sent as 0.
	/// </summary>
	[SerializeField] public String m_MinimalratingFrequency = "0";

	/// <summary>
	/// Read size for object downloads, parsed again on each GetData call and on each queued
	/// download when it is sent. Text that does not parse, such as "200KB", is sent as 0.
	/// </summary>
	[SerializeField] public String m_GetBufferSize = "204800";

	//*************************
	// PRIVATE                *
	//*************************
	private WiiUNexPlugin.WUNP_DATASTORERESULTPARAM m_SearchResult;
	/// <summary>
	/// Byte count of the last download. It is cleared before each GetData or GetDataAsync call and
	/// before each matched GETDATA completion, so a failed request reports 0.
	/// </summary>
	private uint m_GetRealBufferSize;
	/// <summary>
	/// Last downloaded object, null until a download reports a positive size. On a queued
	/// completion a new array is allocated each time, so an array a callback kept is not
	/// overwritten by later queued downloads.
	/// </summary>
	private byte[] m_GetRealBuffer;

	/// <summary>
	/// Cached result of the last metadata request. Each GetMeta or GetMetaAsync call resets it. It
	/// is then filled by the plugin directly, or by DataStore_ExchangeMetaInfo in Update for queued
	/// calls.
	/// </summary>
	private WiiUNexPlugin.WUNP_DATASTOREMETAINFO m_GetMetaResult;

	/// <summary>
	/// Cached result of the last persistence lookup. Each call resets it; queued completions read
	/// it straight from native memory.
	/// </summary>
	private WiiUNexPlugin.WUNP_DATASTOREPERSISTENCEINFO m_GetPersistenceResult;

	/// <summary>
	/// Shared by GetRating, Rating and their queued forms. Whichever of them last wrote it decides
	/// what GetRatingResult copies out.
	/// </summary>
	private WiiUNexPlugin.WUNP_DATASTORERATINGINFO m_RatingResult;

	/// <summary>
	/// Cached result of the last password info request, reset on each call.
	/// </summary>
	private WiiUNexPlugin.WUNP_DATASTOREPASSWORDINFO m_GetPassResult;

	/// <summary>
	/// One pending list per operation kind. An entry is added when a queued request, or the login
	/// it waits for, is started, keyed by the id that will come back. It is removed once its
	/// callback has run, or once it has been handed back to its Async method after login.
	/// </summary>
	private List<SEARCHDATA_ARG> m_SearchDataAsyncArgList = new List<SEARCHDATA_ARG>();
	private List<GETDATA_ARG> m_GetDataAsyncArgList = new List<GETDATA_ARG>();
	private List<DELETEDATA_ARG> m_DeleteDataAsyncArgList = new List<DELETEDATA_ARG>();
	private List<GETMETA_ARG> m_GetMetaAsyncArgList = new List<GETMETA_ARG>();
	private List<GETPERSISTENCE_ARG> m_GetPersistenceAsyncArgList = new List<GETPERSISTENCE_ARG>();
	private List<GETRATING_ARG> m_GetRatingAsyncArgList = new List<GETRATING_ARG>();
	private List<RESETRATING_ARG> m_ResetRatingAsyncArgList = new List<RESETRATING_ARG>();
	private List<RATING_ARG> m_RatingAsyncArgList = new List<RATING_ARG>();
	private List<GETPASS_ARG> m_GetPassAsyncArgList = new List<GETPASS_ARG>();

	//*************************
	// COMMON                 *
	//*************************
	public override void Awake()
	{
		// The base setup runs first. Then every cached result is put into the state each request
		// later resets it to, such as a metadata name of String.Empty and a period of 90, rather
		// than null and 0.
		base.Awake();

		ResetSearchResult(ref m_SearchResult);

		m_GetRealBufferSize = 0;
		m_GetRealBuffer = null;

		ResetGetMetaResult(ref m_GetMetaResult);

		ResetGetPersistenceResult(ref m_GetPersistenceResult);

		ResetRatingResult(ref m_RatingResult);

		ResetGetPassResult(ref m_GetPassResult);
	}

	public override void Start()
	{
		base.Start();
	}

	/// <summary>
	/// Dispatches finished queued requests. For each result in s_AsyncResultList it picks the
	/// pending list by the operation code in res.num and finds entries with the same asyncId. It
	/// copies the codes to the component, converts native results into the matching cached field on
	/// success, runs the callback and removes the entry.
	/// </summary>
	public override void Update()
	{
		base.Update();

		// Only the nine data store operation codes below are handled here; any other result passes
		// through the switch untouched.
		foreach(WUNC_ASYNCRESULT res in s_AsyncResultList) {
			bool ret;

			switch (res.num)
			{
				case WiiUNexPlugin.ASYNCNUM_DATASTORE_SEARCHDATA:
				{
					WUNC_LOG(String.Format("WUNC:: SearchDataAsync End res.asyncId:{0}", res.asyncId));
					WUNC_LOG(String.Format("WUNC:: m_SearchDataAsyncArgList.Count:{0}", m_SearchDataAsyncArgList.Count));
					// The list is walked from the end so that removing entry i does not shift
					// entries still to be visited. If several entries share the id, each one gets
					// the same result.
					for(int i = m_SearchDataAsyncArgList.Count - 1; i >= 0; i--)
					{
						if(m_SearchDataAsyncArgList[i].asyncId == res.asyncId)
						{
							// The codes are kept on the component too, so they are also what a
							// later queued submission passes on if it fails.
							m_NetErrCode = res.netErrCode;
							m_ReturnCode = res.returnCode;

							// Success depends on the network error code alone. A nonzero
							// returnCode with netErrCode 0 still gives ret true.
							if(m_NetErrCode != 0)
							{
								ret = false;
								WUNC_LOG(String.Format("WUNC:: *** NetworkErrorCode:{0}", m_NetErrCode));
								WUNC_LOG(String.Format("WUNC:: *** ReturnCode      :0x{0:x}", m_ReturnCode));
							}
							else
							{
								ret = true;
								// pParam1 points to native search results, which
								// DataStore_ExchangeSearchResult converts into m_SearchResult. On
								// failure the callback gets m_SearchResult as SearchDataAsync last
								// reset it.
								WiiUNexPlugin.DataStore_ExchangeSearchResult(ref m_SearchResult, res.pParam1);
							}

							if(m_SearchDataAsyncArgList[i].callback != null)
							{
								m_SearchDataAsyncArgList[i].callback(ret, m_SearchResult, m_NetErrCode, m_ReturnCode);
							}

							// Remove compares by value and deletes the first element equal to
							// entry i. The logged count shows how many requests of this kind are
							// still pending.
							m_SearchDataAsyncArgList.Remove(m_SearchDataAsyncArgList[i]);
							WUNC_LOG(String.Format("WUNC:: m_SearchDataAsyncArgList Remove Count:{0}", m_SearchDataAsyncArgList.Count));
						}
					}
				}
				break;
				// For downloads, pParam1 points to the data bytes and pParam2 to a 32-bit byte
				// count.
				case WiiUNexPlugin.ASYNCNUM_DATASTORE_GETDATA:
				{
					WUNC_LOG(String.Format("WUNC:: GetDataAsync End res.asyncId:{0}", res.asyncId));
					WUNC_LOG(String.Format("WUNC:: m_GetDataAsyncArgList.Count:{0}", m_GetDataAsyncArgList.Count));
					for(int i = m_GetDataAsyncArgList.Count - 1; i >= 0; i--)
					{
						if(m_GetDataAsyncArgList[i].asyncId == res.asyncId)
						{
							m_NetErrCode = res.netErrCode;
							m_ReturnCode = res.returnCode;
							// Cleared before the success check, so a failed download reports a
							// null buffer and size 0, not the previous download.
							m_GetRealBufferSize = 0;
							m_GetRealBuffer = null;

							if(m_NetErrCode != 0)
							{
								ret = false;
								WUNC_LOG(String.Format("WUNC:: *** NetworkErrorCode:{0}", m_NetErrCode));
								WUNC_LOG(String.Format("WUNC:: *** ReturnCode      :0x{0:x}", m_ReturnCode));
							}
							else
							{
								ret = true;
								// A zero size pointer leaves the size at 0 and skips the copy. The
								// callback then gets a null buffer and size 0 even though ret is
								// true.
								if(res.pParam2.ToInt32() != 0) {
									m_GetRealBufferSize = (uint)Marshal.ReadInt32(res.pParam2);
								}
								if(m_GetRealBufferSize > 0)
								{
									m_GetRealBuffer = new byte[m_GetRealBufferSize];
									// Copies exactly the reported number of bytes into a new
									// managed array. For example, a size of 2048 allocates
									// byte[2048] and copies 2048 bytes from pParam1.
									Marshal.Copy(res.pParam1, m_GetRealBuffer, 0, 1 * (int)m_GetRealBufferSize);
								}
							}

							if(m_GetDataAsyncArgList[i].callback != null)
							{
								m_GetDataAsyncArgList[i].callback(ret , m_GetRealBuffer, m_GetRealBufferSize, m_NetErrCode, m_ReturnCode);
							}

							m_GetDataAsyncArgList.Remove(m_GetDataAsyncArgList[i]);
							WUNC_LOG(String.Format("WUNC:: m_GetDataAsyncArgList Remove Count:{0}", m_GetDataAsyncArgList.Count));
						}
					}
				}
				break;
				// A deletion carries no payload; the callback gets only the outcome and the codes.
				case WiiUNexPlugin.ASYNCNUM_DATASTORE_DELETEDATA:
				{
					WUNC_LOG(String.Format("WUNC:: DeleteDataAsync End res.asyncId:{0}", res.asyncId));
					WUNC_LOG(String.Format("WUNC:: m_DeleteDataAsyncArgList.Count:{0}", m_DeleteDataAsyncArgList.Count));
					for(int i = m_DeleteDataAsyncArgList.Count - 1; i >= 0; i--)
					{
						if(m_DeleteDataAsyncArgList[i].asyncId == res.asyncId)
						{
							m_NetErrCode = res.netErrCode;
							m_ReturnCode = res.returnCode;

							if(m_NetErrCode != 0)
							{
								ret = false;
								WUNC_LOG(String.Format("WUNC:: *** NetworkErrorCode:{0}", m_NetErrCode));
								WUNC_LOG(String.Format("WUNC:: *** ReturnCode      :0x{0:x}", m_ReturnCode));
							}
							else
							{
								ret = true;
							}

							if(m_DeleteDataAsyncArgList[i].callback != null)
							{
								m_DeleteDataAsyncArgList[i].callback(ret, m_NetErrCode, m_ReturnCode);
							}

							m_DeleteDataAsyncArgList.Remove(m_DeleteDataAsyncArgList[i]);
							WUNC_LOG(String.Format("WUNC:: m_DeleteDataAsyncArgList Remove Count:{0}", m_DeleteDataAsyncArgList.Count));
						}
					}
				}
				break;
				// Metadata is converted from pParam1 by DataStore_ExchangeMetaInfo, which fills
				// m_GetMetaResult.
				case WiiUNexPlugin.ASYNCNUM_DATASTORE_GETMETA:
				{
					WUNC_LOG(String.Format("WUNC:: GetMetaAsync End res.asyncId:{0}", res.asyncId));
					WUNC_LOG(String.Format("WUNC:: m_GetMetaAsyncArgList.Count:{0}", m_GetMetaAsyncArgList.Count));
					for(int i = m_GetMetaAsyncArgList.Count - 1; i >= 0; i--)
					{
						if(m_GetMetaAsyncArgList[i].asyncId == res.asyncId)
						{
							m_NetErrCode = res.netErrCode;
							m_ReturnCode = res.returnCode;

							if(m_NetErrCode != 0)
							{
								ret = false;
								WUNC_LOG(String.Format("WUNC:: *** NetworkErrorCode:{0}", m_NetErrCode));
								WUNC_LOG(String.Format("WUNC:: *** ReturnCode      :0x{0:x}", m_ReturnCode));
							}
							else
							{
								ret = true;
								WiiUNexPlugin.DataStore_ExchangeMetaInfo(ref m_GetMetaResult, res.pParam1);
							}

							if(m_GetMetaAsyncArgList[i].callback != null)
							{
								m_GetMetaAsyncArgList[i].callback(ret , m_GetMetaResult, m_NetErrCode, m_ReturnCode);
							}

							m_GetMetaAsyncArgList.Remove(m_GetMetaAsyncArgList[i]);
							WUNC_LOG(String.Format("WUNC:: m_GetMetaAsyncArgList Remove Count:{0}", m_GetMetaAsyncArgList.Count));
						}
					}
				}
				break;
				case WiiUNexPlugin.ASYNCNUM_DATASTORE_GETPERSISTENCEINFO:
				{
					WUNC_LOG(String.Format("WUNC:: GetPersistenceAsync End res.asyncId:{0}", res.asyncId));
					WUNC_LOG(String.Format("WUNC:: m_GetPersistenceAsyncArgList.Count:{0}", m_GetPersistenceAsyncArgList.Count));
					for(int i = m_GetPersistenceAsyncArgList.Count - 1; i >= 0; i--)
					{
						if(m_GetPersistenceAsyncArgList[i].asyncId == res.asyncId)
						{
							m_NetErrCode = res.netErrCode;
							m_ReturnCode = res.returnCode;

							if(m_NetErrCode != 0)
							{
								ret = false;
								WUNC_LOG(String.Format("WUNC:: *** NetworkErrorCode:{0}", m_NetErrCode));
								WUNC_LOG(String.Format("WUNC:: *** ReturnCode      :0x{0:x}", m_ReturnCode));
							}
							else
							{
								ret = true;
								// Marshal.PtrToStructure reads the native block at pParam1
								// directly, so its layout must match
								// WUNP_DATASTOREPERSISTENCEINFO.
								m_GetPersistenceResult = (WiiUNexPlugin.WUNP_DATASTOREPERSISTENCEINFO)Marshal.PtrToStructure(res.pParam1, typeof(WiiUNexPlugin.WUNP_DATASTOREPERSISTENCEINFO));
							}

							if(m_GetPersistenceAsyncArgList[i].callback != null)
							{
								m_GetPersistenceAsyncArgList[i].callback(ret , m_GetPersistenceResult, m_NetErrCode, m_ReturnCode);
							}

							m_GetPersistenceAsyncArgList.Remove(m_GetPersistenceAsyncArgList[i]);
							WUNC_LOG(String.Format("WUNC:: m_GetPersistenceAsyncArgList Remove Count:{0}", m_GetPersistenceAsyncArgList.Count));
						}
					}
				}
				break;
				case WiiUNexPlugin.ASYNCNUM_DATASTORE_GETRATING:
				{
					WUNC_LOG(String.Format("WUNC:: GetRatingAsync End res.asyncId:{0}", res.asyncId));
					WUNC_LOG(String.Format("WUNC:: m_GetRatingAsyncArgList.Count:{0}", m_GetRatingAsyncArgList.Count));
					for(int i = m_GetRatingAsyncArgList.Count - 1; i >= 0; i--)
					{
						if(m_GetRatingAsyncArgList[i].asyncId == res.asyncId)
						{
							m_NetErrCode = res.netErrCode;
							m_ReturnCode = res.returnCode;

							if(m_NetErrCode != 0)
							{
								ret = false;
								WUNC_LOG(String.Format("WUNC:: *** NetworkErrorCode:{0}", m_NetErrCode));
								WUNC_LOG(String.Format("WUNC:: *** ReturnCode      :0x{0:x}", m_ReturnCode));
							}
							else
							{
								ret = true;
								// Rating info is read the same way, into the m_RatingResult field
								// that GetRatingResult copies from.
								m_RatingResult = (WiiUNexPlugin.WUNP_DATASTORERATINGINFO)Marshal.PtrToStructure(res.pParam1, typeof(WiiUNexPlugin.WUNP_DATASTORERATINGINFO));
							}

							if(m_GetRatingAsyncArgList[i].callback != null)
							{
								m_GetRatingAsyncArgList[i].callback(ret , m_RatingResult, m_NetErrCode, m_ReturnCode );
							}

							m_GetRatingAsyncArgList.Remove(m_GetRatingAsyncArgList[i]);
							WUNC_LOG(String.Format("WUNC:: m_GetRatingAsyncArgList Remove Count:{0}", m_GetRatingAsyncArgList.Count));
						}
					}
				}
				break;
				// A rating reset carries no payload; only the outcome and codes reach the
				// callback.
				case WiiUNexPlugin.ASYNCNUM_DATASTORE_RESETRATING:
				{
					WUNC_LOG(String.Format("WUNC:: ResetRatingAsync End res.asyncId:{0}", res.asyncId));
					WUNC_LOG(String.Format("WUNC:: m_ResetRatingAsyncArgList.Count:{0}", m_ResetRatingAsyncArgList.Count));
					for(int i = m_ResetRatingAsyncArgList.Count - 1; i >= 0; i--)
					{
						if(m_ResetRatingAsyncArgList[i].asyncId == res.asyncId)
						{
							m_NetErrCode = res.netErrCode;
							m_ReturnCode = res.returnCode;

							if(m_NetErrCode != 0)
							{
								ret = false;
								WUNC_LOG(String.Format("WUNC:: *** NetworkErrorCode:{0}", m_NetErrCode));
								WUNC_LOG(String.Format("WUNC:: *** ReturnCode      :0x{0:x}", m_ReturnCode));
							}
							else
							{
								ret = true;
							}

							if(m_ResetRatingAsyncArgList[i].callback != null)
							{
								m_ResetRatingAsyncArgList[i].callback(ret, m_NetErrCode, m_ReturnCode);
							}

							m_ResetRatingAsyncArgList.Remove(m_ResetRatingAsyncArgList[i]);
							WUNC_LOG(String.Format("WUNC:: m_ResetRatingAsyncArgList Remove Count:{0}", m_ResetRatingAsyncArgList.Count));
						}
					}
				}
				break;
				case WiiUNexPlugin.ASYNCNUM_DATASTORE_RATING:
				{
					WUNC_LOG(String.Format("WUNC:: RatingAsync End res.asyncId:{0}", res.asyncId));
					WUNC_LOG(String.Format("WUNC:: m_RatingAsyncArgList.Count:{0}", m_RatingAsyncArgList.Count));
					for(int i = m_RatingAsyncArgList.Count - 1; i >= 0; i--)
					{
						if(m_RatingAsyncArgList[i].asyncId == res.asyncId)
						{
							m_NetErrCode = res.netErrCode;
							m_ReturnCode = res.returnCode;

							if(m_NetErrCode != 0)
							{
								ret = false;
								WUNC_LOG(String.Format("WUNC:: *** NetworkErrorCode:{0}", m_NetErrCode));
								WUNC_LOG(String.Format("WUNC:: *** ReturnCode      :0x{0:x}", m_ReturnCode));
							}
							else
							{
								ret = true;
								// Rating an object returns rating info, stored in the same
								// m_RatingResult field that GetRating completions use.
								m_RatingResult = (WiiUNexPlugin.WUNP_DATASTORERATINGINFO)Marshal.PtrToStructure(res.pParam1, typeof(WiiUNexPlugin.WUNP_DATASTORERATINGINFO));
							}

							if(m_RatingAsyncArgList[i].callback != null)
							{
								m_RatingAsyncArgList[i].callback(ret , m_RatingResult, m_NetErrCode, m_ReturnCode );
							}

							m_RatingAsyncArgList.Remove(m_RatingAsyncArgList[i]);
							WUNC_LOG(String.Format("WUNC:: m_RatingAsyncArgList Remove Count:{0}", m_RatingAsyncArgList.Count));
						}
					}
				}
				break;
				case WiiUNexPlugin.ASYNCNUM_DATASTORE_GETPASSWORDINFO:
				{
					WUNC_LOG(String.Format("WUNC:: GetPassAsync End res.asyncId:{0}", res.asyncId));
					WUNC_LOG(String.Format("WUNC:: m_GetPassAsyncArgList.Count:{0}", m_GetPassAsyncArgList.Count));
					for(int i = m_GetPassAsyncArgList.Count - 1; i >= 0; i--)
					{
						if(m_GetPassAsyncArgList[i].asyncId == res.asyncId)
						{
							m_NetErrCode = res.netErrCode;
							m_ReturnCode = res.returnCode;

							if(m_NetErrCode != 0)
							{
								ret = false;
								WUNC_LOG(String.Format("WUNC:: *** NetworkErrorCode:{0}", m_NetErrCode));
								WUNC_LOG(String.Format("WUNC:: *** ReturnCode      :0x{0:x}", m_ReturnCode));
							}
							else
							{
								ret = true;
								// Password info is read with Marshal.PtrToStructure into
								// m_GetPassResult.
								m_GetPassResult = (WiiUNexPlugin.WUNP_DATASTOREPASSWORDINFO)Marshal.PtrToStructure(res.pParam1, typeof(WiiUNexPlugin.WUNP_DATASTOREPASSWORDINFO));
							}

							if(m_GetPassAsyncArgList[i].callback != null)
							{
								m_GetPassAsyncArgList[i].callback(ret, m_GetPassResult, m_NetErrCode, m_ReturnCode);
							}

							m_GetPassAsyncArgList.Remove(m_GetPassAsyncArgList[i]);
							WUNC_LOG(String.Format("WUNC:: m_GetPassAsyncArgList Remove Count:{0}", m_GetPassAsyncArgList.Count));
						}
					}
				}
				break;
			}
		}
	}

	public override void LateUpdate()
	{
		base.LateUpdate();
	}

	//*************************
	// PUBLIC FUNC            *
	//*************************
	public struct SEARCHDATA_ARG
	{
		/// <summary>
		/// Set by SearchDataAsync, either to the plugin's request id or, while a login is pending,
		/// to the login's id, so callers need not fill it in.
		/// </summary>
		public uint asyncId;
		/// <summary>
		/// Search criteria. GetSearchParam can build them from the Inspector fields.
		/// </summary>
		public WiiUNexPlugin.WUNP_DATASTORESEARCHPARAM param;
		public SearchDataCB callback;
	}
	/// <summary>
	/// ret is false when initialization, login or the search fails. result is a struct copy of
	/// m_SearchResult, so its result array is the same array object as the cached one.
	/// </summary>
	public delegate void SearchDataCB(bool ret, WiiUNexPlugin.WUNP_DATASTORERESULTPARAM result, uint netErrCode, int returnCode);

	/// <summary>
	/// Blocking search. It resets m_SearchResult, initializes and logs in with the blocking Login
	/// if needed, then runs DataStore_SearchObject into m_SearchResult. Every path past the null
	/// check calls the callback once.
	/// </summary>
	public void SearchData(SEARCHDATA_ARG arg)
	{
		bool ret = false;
		uint netErrCode = 0;
		int returnCode = 0;
		// With no callback there is nowhere to report the outcome, so the request is dropped after
		// logging.
		if(arg.callback == null)
		{
			WUNC_LOG(String.Format("WUNC::SearchData: Error! no callback"));
			return; // maybe error, but no way to share error result.
		}

		ResetSearchResult(ref m_SearchResult);
		// If initialization or login fails, the callback gets the reset result and whatever codes
		// NexInit or Login left in m_NetErrCode and m_ReturnCode.
		if(!WiiUNexPlugin.IsInitializedNex())
		{
			ret = NexInit();
			if(!ret)
			{
				netErrCode = m_NetErrCode;
				returnCode = m_ReturnCode;
				arg.callback(ret, m_SearchResult, netErrCode, returnCode);
				return;
			}
		}
		if(!WiiUNexPlugin.IsNGSLogined())
		{
			ret = Login();
			if(!ret)
			{
				netErrCode = m_NetErrCode;
				returnCode = m_ReturnCode;
				arg.callback(ret, m_SearchResult, netErrCode, returnCode);
				return;
			}
		}

		// The plugin writes the results into m_SearchResult and the codes into the locals through
		// the ref arguments.
		ret = WiiUNexPlugin.DataStore_SearchObject(ref arg.param, ref m_SearchResult, ref netErrCode, ref returnCode);
		// The request goes into the frequency log when it succeeds or fails with a network error.
		// A failure with netErrCode 0 is not recorded.
		if(!ret)
		{
			if(netErrCode != 0)
			{
				GuidelineSafeDataStoreDownload((int)WiiUNexPlugin.WUNP_DATASTORE_GUIDELINE_TYPE.SEARCH_OBJECT);
			}
		}
		else
		{
			GuidelineSafeDataStoreDownload((int)WiiUNexPlugin.WUNP_DATASTORE_GUIDELINE_TYPE.SEARCH_OBJECT);
		}

		arg.callback(ret, m_SearchResult, netErrCode, returnCode);
	}

	/// <summary>
	/// Queued search. It returns after submitting; the callback runs later from Update when the
	/// result arrives, or from DataStoreDownloadLoginCB if the login started here fails. Only
	/// failures found before submission run the callback directly.
	/// </summary>
	public void SearchDataAsync(SEARCHDATA_ARG arg)
	{
		bool ret = false;
		uint netErrCode = 0;
		int returnCode = 0;
		if(arg.callback == null)
		{
			WUNC_LOG(String.Format("WUNC::SearchDataAsync: Error! no callback"));
			return; // maybe error, but no way to share error result.
		}

		ResetSearchResult(ref m_SearchResult);
		if(!WiiUNexPlugin.IsInitializedNex())
		{
			ret = NexInit();
			if(!ret)
			{
				netErrCode = m_NetErrCode;
				returnCode = m_ReturnCode;
				arg.callback(ret, m_SearchResult, netErrCode, returnCode);
				return;
			}
		}
		// When not logged in, an asynchronous login is started instead of the search. Its
		// async_num routes the login completion to the search case of DataStoreDownloadLoginCB,
		// which calls this method again with the stored arg.
		if(!WiiUNexPlugin.IsNGSLogined())
		{
			LOGIN_ARG la = new LOGIN_ARG();
			la.async_num = WiiUNexPlugin.ASYNCNUM_DATASTORE_SEARCHDATA;
			la.callback = DataStoreDownloadLoginCB;

			if(LoginAsync(ref la))
			{
				// The entry is stored under the login's id, which is how DataStoreDownloadLoginCB
				// finds it. The replayed call later stores a copy under the search's own id.
				arg.asyncId = la.async_id;
				m_SearchDataAsyncArgList.Add(arg);
				WUNC_LOG(String.Format("WUNC:: m_SearchDataAsyncArgList Add Count:{0}", m_SearchDataAsyncArgList.Count));
			}
			else
			{
				netErrCode = m_NetErrCode;
				returnCode = m_ReturnCode;
				arg.callback(ret, m_SearchResult, netErrCode, returnCode);
			}
			// The search itself is not sent on this path; it waits for the login to finish.
			return;
		}

		// arg is a copy, so the id written here lands only in the copy added to the list below.
		// The caller's struct keeps its own asyncId.
		ret = WiiUNexPlugin.DataStore_SearchObjectAsync(ref arg.param, ref arg.asyncId);
		if(ret)
		{
			// Recorded in the frequency log at submission, not when the result arrives.
			GuidelineSafeDataStoreDownload((int)WiiUNexPlugin.WUNP_DATASTORE_GUIDELINE_TYPE.SEARCH_OBJECT);
			m_SearchDataAsyncArgList.Add(arg);
			WUNC_LOG(String.Format("WUNC:: m_SearchDataAsyncArgList Add Count:{0}", m_SearchDataAsyncArgList.Count));
		}
		else
		{
			// Submission returns no codes of its own, so m_NetErrCode and m_ReturnCode as last
			// stored are passed on, and they decide whether the failure is recorded.
			netErrCode = m_NetErrCode;
			returnCode = m_ReturnCode;
			if(netErrCode != 0)
			{
				GuidelineSafeDataStoreDownload((int)WiiUNexPlugin.WUNP_DATASTORE_GUIDELINE_TYPE.SEARCH_OBJECT);
			}
			arg.callback(ret, m_SearchResult, netErrCode, returnCode);
		}
	}

	public struct GETDATA_ARG
	{
		public uint asyncId;
		public WiiUNexPlugin.WUNP_DATASTOREGETPARAM param;
		public GetDataCB callback;
	}
	/// <summary>
	/// buf is null and bufSize 0 whenever nothing was downloaded. On success buf holds bufSize
	/// bytes.
	/// </summary>
	public delegate void GetDataCB(bool ret, byte[] buf, uint bufSize, uint netErrCode, int returnCode);

	/// <summary>
	/// Blocking download. It runs the same initialization and login steps as SearchData, then
	/// DataStore_GetObject fills m_GetRealBuffer and m_GetRealBufferSize using the read size parsed
	/// from m_GetBufferSize.
	/// </summary>
	public void GetData(GETDATA_ARG arg)
	{
		bool ret = false;
		uint netErrCode = 0;
		int returnCode = 0;
		if(arg.callback == null)
		{
			WUNC_LOG(String.Format("WUNC::GetData: Error! no callback"));
			return; // maybe error, but no way to share error result.
		}

		// Cleared up front, so every early failure reports a null buffer and size 0.
		m_GetRealBufferSize = 0;
		m_GetRealBuffer = null;
		if(!WiiUNexPlugin.IsInitializedNex())
		{
			ret = NexInit();
			if(!ret)
			{
				netErrCode = m_NetErrCode;
				returnCode = m_ReturnCode;
				arg.callback(ret, m_GetRealBuffer, m_GetRealBufferSize, netErrCode, returnCode);
				return;
			}
		}
		if(!WiiUNexPlugin.IsNGSLogined())
		{
			ret = Login();
			if(!ret)
			{
				netErrCode = m_NetErrCode;
				returnCode = m_ReturnCode;
				arg.callback(ret, m_GetRealBuffer, m_GetRealBufferSize, netErrCode, returnCode);
				return;
			}
		}

		// The default "204800" sends 204800. Text that does not parse falls back to 0, which
		// TryParse already sets; the explicit assignment repeats it.
		uint bufferSize = 0;
		if(!UInt32.TryParse(m_GetBufferSize, out bufferSize))
		{
			bufferSize = 0;
		}

		// The plugin receives the buffer and its size by ref, so the callback reports the values
		// it leaves in both fields.
		ret = WiiUNexPlugin.DataStore_GetObject<byte>(ref arg.param, ref m_GetRealBuffer, bufferSize, ref m_GetRealBufferSize, ref netErrCode, ref returnCode);
		if(!ret)
		{
			if(netErrCode != 0)
			{
				GuidelineSafeDataStoreDownload((int)WiiUNexPlugin.WUNP_DATASTORE_GUIDELINE_TYPE.GET_OBJECT);
			}
		}
		else
		{
			GuidelineSafeDataStoreDownload((int)WiiUNexPlugin.WUNP_DATASTORE_GUIDELINE_TYPE.GET_OBJECT);
		}

		arg.callback(ret, m_GetRealBuffer, m_GetRealBufferSize, netErrCode, returnCode);
	}

	/// <summary>
	/// Queued download following the SearchDataAsync pattern. Update copies the native bytes into a
	/// new array when the result arrives.
	/// </summary>
	public void GetDataAsync(GETDATA_ARG arg)
	{
		bool ret = false;
		uint netErrCode = 0;
		int returnCode = 0;
		if(arg.callback == null)
		{
			WUNC_LOG(String.Format("WUNC::GetDataAsync: Error! no callback"));
			return; // maybe error, but no way to share error result.
		}

		m_GetRealBufferSize = 0;
		m_GetRealBuffer = null;
		if(!WiiUNexPlugin.IsInitializedNex())
		{
			ret = NexInit();
			if(!ret)
			{
				netErrCode = m_NetErrCode;
				returnCode = m_ReturnCode;
				arg.callback(ret, m_GetRealBuffer, m_GetRealBufferSize, netErrCode, returnCode);
				return;
			}
		}
		if(!WiiUNexPlugin.IsNGSLogined())
		{
			LOGIN_ARG la = new LOGIN_ARG();
			la.async_num = WiiUNexPlugin.ASYNCNUM_DATASTORE_GETDATA;
			la.callback = DataStoreDownloadLoginCB;

			if(LoginAsync(ref la))
			{
				arg.asyncId = la.async_id;
				m_GetDataAsyncArgList.Add(arg);
				WUNC_LOG(String.Format("WUNC:: m_GetDataAsyncArgList Add Count:{0}", m_GetDataAsyncArgList.Count));
			}
			else
			{
				netErrCode = m_NetErrCode;
				returnCode = m_ReturnCode;
				arg.callback(ret, m_GetRealBuffer, m_GetRealBufferSize, netErrCode, returnCode);
			}
			return;
		}

		// The size is read when the request is actually sent, so on the login path it is parsed
		// during the replay from DataStoreDownloadLoginCB.
		uint bufferSize = 0;
		if(!UInt32.TryParse(m_GetBufferSize, out bufferSize))
		{
			bufferSize = 0;
		}
		ret = WiiUNexPlugin.DataStore_GetObjectAsync(ref arg.param, bufferSize, ref arg.asyncId);
		if(ret)
		{
			GuidelineSafeDataStoreDownload((int)WiiUNexPlugin.WUNP_DATASTORE_GUIDELINE_TYPE.GET_OBJECT);
			m_GetDataAsyncArgList.Add(arg);
			WUNC_LOG(String.Format("WUNC:: m_GetDataAsyncArgList Add Count:{0}", m_GetDataAsyncArgList.Count));
		}
		else
		{
			netErrCode = m_NetErrCode;
			returnCode = m_ReturnCode;
			if(netErrCode != 0)
			{
				GuidelineSafeDataStoreDownload((int)WiiUNexPlugin.WUNP_DATASTORE_GUIDELINE_TYPE.GET_OBJECT);
			}
			arg.callback(ret, m_GetRealBuffer, m_GetRealBufferSize, netErrCode, returnCode);
		}
	}

	public struct DELETEDATA_ARG
	{
		public uint asyncId;
		public WiiUNexPlugin.WUNP_DATASTOREDELETEPARAM param;
		public DeleteDataCB callback;
	}
	/// <summary>
	/// Deletion reports only success and the two codes.
	/// </summary>
	public delegate void DeleteDataCB(bool ret, uint netErrCode, int returnCode);

	/// <summary>
	/// Blocking delete of the object named in arg.param. It uses the same initialization and login
	/// steps and is recorded as DELETE_OBJECT.
	/// </summary>
	public void DeleteData(DELETEDATA_ARG arg)
	{
		bool ret = false;
		uint netErrCode = 0;
		int returnCode = 0;
		if(arg.callback == null)
		{
			WUNC_LOG(String.Format("WUNC::DeleteData: Error! no callback"));
			return; // maybe error, but no way to share error result.
		}

		if(!WiiUNexPlugin.IsInitializedNex())
		{
			ret = NexInit();
			if(!ret)
			{
				netErrCode = m_NetErrCode;
				returnCode = m_ReturnCode;
				arg.callback(ret, netErrCode, returnCode);
				return;
			}
		}
		if(!WiiUNexPlugin.IsNGSLogined())
		{
			ret = Login();
			if(!ret)
			{
				netErrCode = m_NetErrCode;
				returnCode = m_ReturnCode;
				arg.callback(ret, netErrCode, returnCode);
				return;
			}
		}

		// The codes come back through the ref locals; nothing is cached for deletions.
		ret = WiiUNexPlugin.DataStore_DeleteObject(ref arg.param, ref netErrCode, ref returnCode);
		if(!ret)
		{
			if(netErrCode != 0)
			{
				GuidelineSafeDataStoreDownload((int)WiiUNexPlugin.WUNP_DATASTORE_GUIDELINE_TYPE.DELETE_OBJECT);
			}
		}
		else
		{
			GuidelineSafeDataStoreDownload((int)WiiUNexPlugin.WUNP_DATASTORE_GUIDELINE_TYPE.DELETE_OBJECT);
		}

		arg.callback(ret, netErrCode, returnCode);
	}

	/// <summary>
	/// Queued delete following the SearchDataAsync pattern. There is no cached result, so Update
	/// only reports the outcome.
	/// </summary>
	public void DeleteDataAsync(DELETEDATA_ARG arg)
	{
		bool ret = false;
		uint netErrCode = 0;
		int returnCode = 0;
		if(arg.callback == null)
		{
			WUNC_LOG(String.Format("WUNC::DeleteDataAsync: Error! no callback"));
			return; // maybe error, but no way to share error result.
		}

		if(!WiiUNexPlugin.IsInitializedNex())
		{
			ret = NexInit();
			if(!ret)
			{
				netErrCode = m_NetErrCode;
				returnCode = m_ReturnCode;
				arg.callback(ret, netErrCode, returnCode);
				return;
			}
		}
		if(!WiiUNexPlugin.IsNGSLogined())
		{
			LOGIN_ARG la = new LOGIN_ARG();
			la.async_num = WiiUNexPlugin.ASYNCNUM_DATASTORE_DELETEDATA;
			la.callback = DataStoreDownloadLoginCB;

			if(LoginAsync(ref la))
			{
				arg.asyncId = la.async_id;
				m_DeleteDataAsyncArgList.Add(arg);
				WUNC_LOG(String.Format("WUNC:: m_DeleteDataAsyncArgList Add Count:{0}", m_DeleteDataAsyncArgList.Count));
			}
			else
			{
				netErrCode = m_NetErrCode;
				returnCode = m_ReturnCode;
				arg.callback(ret, netErrCode, returnCode);
			}
			return;
		}

		ret = WiiUNexPlugin.DataStore_DeleteObjectAsync(ref arg.param, ref arg.asyncId);
		if(ret)
		{
			GuidelineSafeDataStoreDownload((int)WiiUNexPlugin.WUNP_DATASTORE_GUIDELINE_TYPE.DELETE_OBJECT);
			m_DeleteDataAsyncArgList.Add(arg);
			WUNC_LOG(String.Format("WUNC:: m_DeleteDataAsyncArgList Add Count:{0}", m_DeleteDataAsyncArgList.Count));
		}
		else
		{
			netErrCode = m_NetErrCode;
			returnCode = m_ReturnCode;
			if(netErrCode != 0)
			{
				GuidelineSafeDataStoreDownload((int)WiiUNexPlugin.WUNP_DATASTORE_GUIDELINE_TYPE.DELETE_OBJECT);
			}
			arg.callback(ret, netErrCode, returnCode);
		}
	}

	public struct GETMETA_ARG
	{
		public uint asyncId;
		public WiiUNexPlugin.WUNP_DATASTOREGETMETAPARAM param;
		public GetMetaCB callback;
	}
	/// <summary>
	/// result is a struct copy of m_GetMetaResult; its arrays are the same objects as the cached
	/// ones.
	/// </summary>
	public delegate void GetMetaCB(bool ret, WiiUNexPlugin.WUNP_DATASTOREMETAINFO result, uint netErrCode, int returnCode);

	/// <summary>
	/// Blocking metadata fetch into m_GetMetaResult. The field is reset first, so a failure returns
	/// the reset values.
	/// </summary>
	public void GetMeta(GETMETA_ARG arg)
	{
		bool ret = false;
		uint netErrCode = 0;
		int returnCode = 0;
		if(arg.callback == null)
		{
			WUNC_LOG(String.Format("WUNC::GetMeta: Error! no callback"));
			return; // maybe error, but no way to share error result.
		}

		ResetGetMetaResult(ref m_GetMetaResult);
		if(!WiiUNexPlugin.IsInitializedNex())
		{
			ret = NexInit();
			if(!ret)
			{
				netErrCode = m_NetErrCode;
				returnCode = m_ReturnCode;
				arg.callback(ret, m_GetMetaResult, netErrCode, returnCode);
				return;
			}
		}
		if(!WiiUNexPlugin.IsNGSLogined())
		{
			ret = Login();
			if(!ret)
			{
				netErrCode = m_NetErrCode;
				returnCode = m_ReturnCode;
				arg.callback(ret, m_GetMetaResult, netErrCode, returnCode);
				return;
			}
		}

		// The plugin fills m_GetMetaResult and the codes through the ref arguments.
		ret = WiiUNexPlugin.DataStore_GetMeta(ref arg.param, ref m_GetMetaResult, ref netErrCode, ref returnCode);
		if(!ret)
		{
			if(netErrCode != 0)
			{
				GuidelineSafeDataStoreDownload((int)WiiUNexPlugin.WUNP_DATASTORE_GUIDELINE_TYPE.GET_META);
			}
		}
		else
		{
			GuidelineSafeDataStoreDownload((int)WiiUNexPlugin.WUNP_DATASTORE_GUIDELINE_TYPE.GET_META);
		}

		arg.callback(ret, m_GetMetaResult, netErrCode, returnCode);
	}

	/// <summary>
	/// Queued metadata fetch. m_GetMetaResult is reset at submission and filled by Update when the
	/// result arrives.
	/// </summary>
	public void GetMetaAsync(GETMETA_ARG arg)
	{
		bool ret = false;
		uint netErrCode = 0;
		int returnCode = 0;
		if(arg.callback == null)
		{
			WUNC_LOG(String.Format("WUNC::GetMetaAsync: Error! no callback"));
			return; // maybe error, but no way to share error result.
		}

		ResetGetMetaResult(ref m_GetMetaResult);
		if(!WiiUNexPlugin.IsInitializedNex())
		{
			ret = NexInit();
			if(!ret)
			{
				netErrCode = m_NetErrCode;
				returnCode = m_ReturnCode;
				arg.callback(ret, m_GetMetaResult, netErrCode, returnCode);
				return;
			}
		}
		if(!WiiUNexPlugin.IsNGSLogined())
		{
			LOGIN_ARG la = new LOGIN_ARG();
			la.async_num = WiiUNexPlugin.ASYNCNUM_DATASTORE_GETMETA;
			la.callback = DataStoreDownloadLoginCB;

			if(LoginAsync(ref la))
			{
				arg.asyncId = la.async_id;
				m_GetMetaAsyncArgList.Add(arg);
				WUNC_LOG(String.Format("WUNC:: m_GetMetaAsyncArgList Add Count:{0}", m_GetMetaAsyncArgList.Count));
			}
			else
			{
				netErrCode = m_NetErrCode;
				returnCode = m_ReturnCode;
				arg.callback(ret, m_GetMetaResult, netErrCode, returnCode);
			}
			return;
		}

		ret = WiiUNexPlugin.DataStore_GetMetaAsync(ref arg.param, ref arg.asyncId);
		if(ret)
		{
			GuidelineSafeDataStoreDownload((int)WiiUNexPlugin.WUNP_DATASTORE_GUIDELINE_TYPE.GET_META);
			m_GetMetaAsyncArgList.Add(arg);
			WUNC_LOG(String.Format("WUNC:: m_GetMetaAsyncArgList Add Count:{0}", m_GetMetaAsyncArgList.Count));
		}
		else
		{
			netErrCode = m_NetErrCode;
			returnCode = m_ReturnCode;
			if(netErrCode != 0)
			{
				GuidelineSafeDataStoreDownload((int)WiiUNexPlugin.WUNP_DATASTORE_GUIDELINE_TYPE.GET_META);
			}
			arg.callback(ret, m_GetMetaResult, netErrCode, returnCode);
		}
	}

	/// <summary>
	/// The lookup key is a principal ID and a slot, passed by value instead of in a parameter
	/// struct.
	/// </summary>
	public struct GETPERSISTENCE_ARG
	{
		public uint asyncId;
		public uint principalId;
		public ushort slotId;
		public GetPersistenceCB callback;
	}
	public delegate void GetPersistenceCB(bool ret, WiiUNexPlugin.WUNP_DATASTOREPERSISTENCEINFO result, uint netErrCode, int returnCode);

	/// <summary>
	/// Blocking persistence lookup into m_GetPersistenceResult, recorded as GET_PERSISTENCE_INFO.
	/// </summary>
	public void GetPersistence(GETPERSISTENCE_ARG arg)
	{
		bool ret = false;
		uint netErrCode = 0;
		int returnCode = 0;
		if(arg.callback == null)
		{
			WUNC_LOG(String.Format("WUNC::GetPersistece: Error! no callback"));
			return; // maybe error, but no way to share error result.
		}

		ResetGetPersistenceResult(ref m_GetPersistenceResult);
		if(!WiiUNexPlugin.IsInitializedNex())
		{
			ret = NexInit();
			if(!ret)
			{
				netErrCode = m_NetErrCode;
				returnCode = m_ReturnCode;
				arg.callback(ret, m_GetPersistenceResult, netErrCode, returnCode);
				return;
			}
		}
		if(!WiiUNexPlugin.IsNGSLogined())
		{
			ret = Login();
			if(!ret)
			{
				netErrCode = m_NetErrCode;
				returnCode = m_ReturnCode;
				arg.callback(ret, m_GetPersistenceResult, netErrCode, returnCode);
				return;
			}
		}

		// The key fields are passed by value; the result and codes come back by ref.
		ret = WiiUNexPlugin.DataStore_GetPersistenceInfo(arg.principalId, arg.slotId, ref m_GetPersistenceResult, ref netErrCode, ref returnCode);
		if(!ret)
		{
			if(netErrCode != 0)
			{
				GuidelineSafeDataStoreDownload((int)WiiUNexPlugin.WUNP_DATASTORE_GUIDELINE_TYPE.GET_PERSISTENCE_INFO);
			}
		}
		else
		{
			GuidelineSafeDataStoreDownload((int)WiiUNexPlugin.WUNP_DATASTORE_GUIDELINE_TYPE.GET_PERSISTENCE_INFO);
		}

		arg.callback(ret, m_GetPersistenceResult, netErrCode, returnCode);
	}

	/// <summary>
	/// Queued persistence lookup. When DataStoreDownloadLoginCB replays it after login, the stored
	/// principalId and slotId are reused unchanged.
	/// </summary>
	public void GetPersistenceAsync(GETPERSISTENCE_ARG arg)
	{
		bool ret = false;
		uint netErrCode = 0;
		int returnCode = 0;
		if(arg.callback == null)
		{
			WUNC_LOG(String.Format("WUNC::GetPersistenceAsync: Error! no callback"));
			return; // maybe error, but no way to share error result.
		}

		ResetGetPersistenceResult(ref m_GetPersistenceResult);
		if(!WiiUNexPlugin.IsInitializedNex())
		{
			ret = NexInit();
			if(!ret)
			{
				netErrCode = m_NetErrCode;
				returnCode = m_ReturnCode;
				arg.callback(ret, m_GetPersistenceResult, netErrCode, returnCode);
				return;
			}
		}
		if(!WiiUNexPlugin.IsNGSLogined())
		{
			LOGIN_ARG la = new LOGIN_ARG();
			la.async_num = WiiUNexPlugin.ASYNCNUM_DATASTORE_GETPERSISTENCEINFO;
			la.callback = DataStoreDownloadLoginCB;

			if(LoginAsync(ref la))
			{
				arg.asyncId = la.async_id;
				m_GetPersistenceAsyncArgList.Add(arg);
				WUNC_LOG(String.Format("WUNC:: m_GetPersistenceAsyncArgList Add Count:{0}", m_GetPersistenceAsyncArgList.Count));
			}
			else
			{
				netErrCode = m_NetErrCode;
				returnCode = m_ReturnCode;
				arg.callback(ret, m_GetPersistenceResult, netErrCode, returnCode);
			}
			return;
		}

		ret = WiiUNexPlugin.DataStore_GetPersistenceInfoAsync(arg.principalId, arg.slotId, ref arg.asyncId);
		if(ret)
		{
			GuidelineSafeDataStoreDownload((int)WiiUNexPlugin.WUNP_DATASTORE_GUIDELINE_TYPE.GET_PERSISTENCE_INFO);
			m_GetPersistenceAsyncArgList.Add(arg);
			WUNC_LOG(String.Format("WUNC:: m_GetPersistenceAsyncArgList Add Count:{0}", m_GetPersistenceAsyncArgList.Count));
		}
		else
		{
			netErrCode = m_NetErrCode;
			returnCode = m_ReturnCode;
			if(netErrCode != 0)
			{
				GuidelineSafeDataStoreDownload((int)WiiUNexPlugin.WUNP_DATASTORE_GUIDELINE_TYPE.GET_PERSISTENCE_INFO);
			}
			arg.callback(ret, m_GetPersistenceResult, netErrCode, returnCode);
		}
	}

	/// <summary>
	/// accessPassword is sent with the rating target on both the blocking and the queued rating
	/// read.
	/// </summary>
	public struct GETRATING_ARG
	{
		public uint asyncId;
		public WiiUNexPlugin.WUNP_DATASTORERATINGTARGET param;
		public ulong accessPassword;
		public GetRatingCB callback;
	}
	public delegate void GetRatingCB(bool ret, WiiUNexPlugin.WUNP_DATASTORERATINGINFO result, uint netErrCode, int returnCode);

	/// <summary>
	/// Blocking rating read into m_RatingResult. The password is the last argument of
	/// DataStore_GetRating but the second argument of DataStore_GetRatingAsync.
	/// </summary>
	public void GetRating(GETRATING_ARG arg)
	{
		bool ret = false;
		uint netErrCode = 0;
		int returnCode = 0;
		if(arg.callback == null)
		{
			WUNC_LOG(String.Format("WUNC::GetRating: Error! no callback"));
			return; // maybe error, but no way to share error result.
		}

		ResetRatingResult(ref m_RatingResult);
		if(!WiiUNexPlugin.IsInitializedNex())
		{
			ret = NexInit();
			if(!ret)
			{
				netErrCode = m_NetErrCode;
				returnCode = m_ReturnCode;
				arg.callback(ret, m_RatingResult, netErrCode, returnCode);
				return;
			}
		}
		if(!WiiUNexPlugin.IsNGSLogined())
		{
			ret = Login();
			if(!ret)
			{
				netErrCode = m_NetErrCode;
				returnCode = m_ReturnCode;
				arg.callback(ret, m_RatingResult, netErrCode, returnCode);
				return;
			}
		}

		// The rating info and codes come back through the ref arguments.
		ret = WiiUNexPlugin.DataStore_GetRating(ref arg.param, ref m_RatingResult, ref netErrCode, ref returnCode, arg.accessPassword);
		if(!ret)
		{
			if(netErrCode != 0)
			{
				GuidelineSafeDataStoreDownload((int)WiiUNexPlugin.WUNP_DATASTORE_GUIDELINE_TYPE.GET_RATING);
			}
		}
		else
		{
			GuidelineSafeDataStoreDownload((int)WiiUNexPlugin.WUNP_DATASTORE_GUIDELINE_TYPE.GET_RATING);
		}

		arg.callback(ret, m_RatingResult, netErrCode, returnCode);
	}

	/// <summary>
	/// Queued rating read. Its completion goes into the same m_RatingResult that Rating also
	/// writes.
	/// </summary>
	public void GetRatingAsync(GETRATING_ARG arg)
	{
		bool ret = false;
		uint netErrCode = 0;
		int returnCode = 0;
		if(arg.callback == null)
		{
			WUNC_LOG(String.Format("WUNC::GetRatingAsync: Error! no callback"));
			return; // maybe error, but no way to share error result.
		}

		ResetRatingResult(ref m_RatingResult);
		if(!WiiUNexPlugin.IsInitializedNex())
		{
			ret = NexInit();
			if(!ret)
			{
				netErrCode = m_NetErrCode;
				returnCode = m_ReturnCode;
				arg.callback(ret, m_RatingResult, netErrCode, returnCode);
				return;
			}
		}
		if(!WiiUNexPlugin.IsNGSLogined())
		{
			LOGIN_ARG la = new LOGIN_ARG();
			la.async_num = WiiUNexPlugin.ASYNCNUM_DATASTORE_GETRATING;
			la.callback = DataStoreDownloadLoginCB;

			if(LoginAsync(ref la))
			{
				arg.asyncId = la.async_id;
				m_GetRatingAsyncArgList.Add(arg);
				WUNC_LOG(String.Format("WUNC:: m_GetRatingAsyncArgList Add Count:{0}", m_GetRatingAsyncArgList.Count));
			}
			else
			{
				netErrCode = m_NetErrCode;
				returnCode = m_ReturnCode;
				arg.callback(ret, m_RatingResult, netErrCode, returnCode);
			}
			return;
		}

		ret = WiiUNexPlugin.DataStore_GetRatingAsync(ref arg.param, arg.accessPassword, ref arg.asyncId);
		if(ret)
		{
			GuidelineSafeDataStoreDownload((int)WiiUNexPlugin.WUNP_DATASTORE_GUIDELINE_TYPE.GET_RATING);
			m_GetRatingAsyncArgList.Add(arg);
			WUNC_LOG(String.Format("WUNC:: m_GetRatingAsyncArgList Add Count:{0}", m_GetRatingAsyncArgList.Count));
		}
		else
		{
			netErrCode = m_NetErrCode;
			returnCode = m_ReturnCode;
			if(netErrCode != 0)
			{
				GuidelineSafeDataStoreDownload((int)WiiUNexPlugin.WUNP_DATASTORE_GUIDELINE_TYPE.GET_RATING);
			}
			arg.callback(ret, m_RatingResult, netErrCode, returnCode);
		}
	}

	/// <summary>
	/// Same target and password as GETRATING_ARG, but the reset returns no rating info.
	/// </summary>
	public struct RESETRATING_ARG
	{
		public uint asyncId;
		public WiiUNexPlugin.WUNP_DATASTORERATINGTARGET param;
		public ulong accessPassword;
		public ResetRatingCB callback;
	}
	public delegate void ResetRatingCB(bool ret, uint netErrCode, int returnCode);

	/// <summary>
	/// Blocking rating reset; the callback gets only the outcome and codes.
	/// </summary>
	public void ResetRating(RESETRATING_ARG arg)
	{
		bool ret = false;
		uint netErrCode = 0;
		int returnCode = 0;
		if(arg.callback == null)
		{
			WUNC_LOG(String.Format("WUNC::ResetRating: Error! no callback"));
			return; // maybe error, but no way to share error result.
		}

		if(!WiiUNexPlugin.IsInitializedNex())
		{
			ret = NexInit();
			if(!ret)
			{
				netErrCode = m_NetErrCode;
				returnCode = m_ReturnCode;
				arg.callback(ret, netErrCode, returnCode);
				return;
			}
		}
		if(!WiiUNexPlugin.IsNGSLogined())
		{
			ret = Login();
			if(!ret)
			{
				netErrCode = m_NetErrCode;
				returnCode = m_ReturnCode;
				arg.callback(ret, netErrCode, returnCode);
				return;
			}
		}

		// Nothing is cached for a reset; only the ref codes are reported.
		ret = WiiUNexPlugin.DataStore_ResetRating(ref arg.param, ref netErrCode, ref returnCode, arg.accessPassword);
		if(!ret)
		{
			if(netErrCode != 0)
			{
				GuidelineSafeDataStoreDownload((int)WiiUNexPlugin.WUNP_DATASTORE_GUIDELINE_TYPE.RESET_RATING);
			}
		}
		else
		{
			GuidelineSafeDataStoreDownload((int)WiiUNexPlugin.WUNP_DATASTORE_GUIDELINE_TYPE.RESET_RATING);
		}

		arg.callback(ret, netErrCode, returnCode);
	}

	/// <summary>
	/// Queued rating reset following the SearchDataAsync pattern.
	/// </summary>
	public void ResetRatingAsync(RESETRATING_ARG arg)
	{
		bool ret = false;
		uint netErrCode = 0;
		int returnCode = 0;
		if(arg.callback == null)
		{
			WUNC_LOG(String.Format("WUNC::ResetRatingAsync: Error! no callback"));
			return; // maybe error, but no way to share error result.
		}

		if(!WiiUNexPlugin.IsInitializedNex())
		{
			ret = NexInit();
			if(!ret)
			{
				netErrCode = m_NetErrCode;
				returnCode = m_ReturnCode;
				arg.callback(ret, netErrCode, returnCode);
				return;
			}
		}
		if(!WiiUNexPlugin.IsNGSLogined())
		{
			LOGIN_ARG la = new LOGIN_ARG();
			la.async_num = WiiUNexPlugin.ASYNCNUM_DATASTORE_RESETRATING;
			la.callback = DataStoreDownloadLoginCB;

			if(LoginAsync(ref la))
			{
				arg.asyncId = la.async_id;
				m_ResetRatingAsyncArgList.Add(arg);
				WUNC_LOG(String.Format("WUNC:: m_ResetRatingAsyncArgList Add Count:{0}", m_ResetRatingAsyncArgList.Count));
			}
			else
			{
				netErrCode = m_NetErrCode;
				returnCode = m_ReturnCode;
				arg.callback(ret, netErrCode, returnCode);
			}
			return;
		}

		ret = WiiUNexPlugin.DataStore_ResetRatingAsync(ref arg.param, arg.accessPassword, ref arg.asyncId);
		if(ret)
		{
			GuidelineSafeDataStoreDownload((int)WiiUNexPlugin.WUNP_DATASTORE_GUIDELINE_TYPE.RESET_RATING);
			m_ResetRatingAsyncArgList.Add(arg);
			WUNC_LOG(String.Format("WUNC:: m_ResetRatingAsyncArgList Add Count:{0}", m_ResetRatingAsyncArgList.Count));
		}
		else
		{
			netErrCode = m_NetErrCode;
			returnCode = m_ReturnCode;
			if(netErrCode != 0)
			{
				GuidelineSafeDataStoreDownload((int)WiiUNexPlugin.WUNP_DATASTORE_GUIDELINE_TYPE.RESET_RATING);
			}
			arg.callback(ret, netErrCode, returnCode);
		}
	}

	/// <summary>
	/// target is the same WUNP_DATASTORERATINGTARGET used by GetRating and ResetRating; param
	/// carries the rating parameters. The plugin receives both by ref.
	/// </summary>
	public struct RATING_ARG
	{
		public uint asyncId;
		public WiiUNexPlugin.WUNP_DATASTORERATINGTARGET target;
		public WiiUNexPlugin.WUNP_DATASTORERATOBJECTPARAM param;
		public RatingCB callback;
	}
	public delegate void RatingCB(bool ret, WiiUNexPlugin.WUNP_DATASTORERATINGINFO result, uint netErrCode, int returnCode);

	/// <summary>
	/// Blocking rating submission. The plugin writes the returned rating info into m_RatingResult.
	/// </summary>
	public void Rating(RATING_ARG arg)
	{
		bool ret = false;
		uint netErrCode = 0;
		int returnCode = 0;
		if(arg.callback == null)
		{
			WUNC_LOG(String.Format("WUNC::Rating: Error! no callback"));
			return; // maybe error, but no way to share error result.
		}

		ResetRatingResult(ref m_RatingResult);
		if(!WiiUNexPlugin.IsInitializedNex())
		{
			ret = NexInit();
			if(!ret)
			{
				netErrCode = m_NetErrCode;
				returnCode = m_ReturnCode;
				arg.callback(ret, m_RatingResult, netErrCode, returnCode);
				return;
			}
		}
		if(!WiiUNexPlugin.IsNGSLogined())
		{
			ret = Login();
			if(!ret)
			{
				netErrCode = m_NetErrCode;
				returnCode = m_ReturnCode;
				arg.callback(ret, m_RatingResult, netErrCode, returnCode);
				return;
			}
		}

		// m_RatingResult was reset just above, so a failure reports zeros.
		ret = WiiUNexPlugin.DataStore_RateObject(ref arg.target, ref arg.param, ref m_RatingResult, ref netErrCode, ref returnCode);
		if(!ret)
		{
			if(netErrCode != 0)
			{
				GuidelineSafeDataStoreDownload((int)WiiUNexPlugin.WUNP_DATASTORE_GUIDELINE_TYPE.RATE_OBJECT);
			}
		}
		else
		{
			GuidelineSafeDataStoreDownload((int)WiiUNexPlugin.WUNP_DATASTORE_GUIDELINE_TYPE.RATE_OBJECT);
		}

		arg.callback(ret, m_RatingResult, netErrCode, returnCode);
	}

	/// <summary>
	/// Queued rating submission following the SearchDataAsync pattern.
	/// </summary>
	public void RatingAsync(RATING_ARG arg)
	{
		bool ret = false;
		uint netErrCode = 0;
		int returnCode = 0;
		if(arg.callback == null)
		{
			WUNC_LOG(String.Format("WUNC::RatingAsync: Error! no callback"));
			return; // maybe error, but no way to share error result.
		}

		ResetRatingResult(ref m_RatingResult);
		if(!WiiUNexPlugin.IsInitializedNex())
		{
			ret = NexInit();
			if(!ret)
			{
				netErrCode = m_NetErrCode;
				returnCode = m_ReturnCode;
				arg.callback(ret, m_RatingResult, netErrCode, returnCode);
				return;
			}
		}
		if(!WiiUNexPlugin.IsNGSLogined())
		{
			LOGIN_ARG la = new LOGIN_ARG();
			la.async_num = WiiUNexPlugin.ASYNCNUM_DATASTORE_RATING;
			la.callback = DataStoreDownloadLoginCB;

			if(LoginAsync(ref la))
			{
				arg.asyncId = la.async_id;
				m_RatingAsyncArgList.Add(arg);
				WUNC_LOG(String.Format("WUNC:: m_RatingAsyncArgList Add Count:{0}", m_RatingAsyncArgList.Count));
			}
			else
			{
				netErrCode = m_NetErrCode;
				returnCode = m_ReturnCode;
				arg.callback(ret, m_RatingResult, netErrCode, returnCode);
			}
			return;
		}

		ret = WiiUNexPlugin.DataStore_RateObjectAsync(ref arg.target, ref arg.param, ref arg.asyncId);
		if(ret)
		{
			GuidelineSafeDataStoreDownload((int)WiiUNexPlugin.WUNP_DATASTORE_GUIDELINE_TYPE.RATE_OBJECT);
			m_RatingAsyncArgList.Add(arg);
			WUNC_LOG(String.Format("WUNC:: m_RatingAsyncArgList Add Count:{0}", m_RatingAsyncArgList.Count));
		}
		else
		{
			netErrCode = m_NetErrCode;
			returnCode = m_ReturnCode;
			if(netErrCode != 0)
			{
				GuidelineSafeDataStoreDownload((int)WiiUNexPlugin.WUNP_DATASTORE_GUIDELINE_TYPE.RATE_OBJECT);
			}
			arg.callback(ret, m_RatingResult, netErrCode, returnCode);
		}
	}

	/// <summary>
	/// Only the object's dataId is needed to request its password info.
	/// </summary>
	public struct GETPASS_ARG
	{
		public uint asyncId;
		public ulong dataId;
		public GetPassCB callback;
	}
	public delegate void GetPassCB(bool ret, WiiUNexPlugin.WUNP_DATASTOREPASSWORDINFO result, uint netErrCode, int returnCode);

	/// <summary>
	/// Blocking password info request. Unlike the other operations, it calls the plugin and the
	/// callback without adding an entry to the frequency log.
	/// </summary>
	public void GetPass(GETPASS_ARG arg)
	{
		bool ret = false;
		uint netErrCode = 0;
		int returnCode = 0;
		if(arg.callback == null)
		{
			WUNC_LOG(String.Format("WUNC::GetPass: Error! no callback"));
			return; // maybe error, but no way to share error result.
		}

		ResetGetPassResult(ref m_GetPassResult);
		if(!WiiUNexPlugin.IsInitializedNex())
		{
			ret = NexInit();
			if(!ret)
			{
				netErrCode = m_NetErrCode;
				returnCode = m_ReturnCode;
				arg.callback(ret, m_GetPassResult, netErrCode, returnCode);
				return;
			}
		}
		if(!WiiUNexPlugin.IsNGSLogined())
		{
			ret = Login();
			if(!ret)
			{
				netErrCode = m_NetErrCode;
				returnCode = m_ReturnCode;
				arg.callback(ret, m_GetPassResult, netErrCode, returnCode);
				return;
			}
		}

		ret = WiiUNexPlugin.DataStore_GetPasswordInfo(arg.dataId, ref m_GetPassResult, ref netErrCode, ref returnCode);
		arg.callback(ret, m_GetPassResult, netErrCode, returnCode);
	}

	/// <summary>
	/// Queued password info request. It is not recorded in the frequency log either, whether
	/// submission succeeds or fails.
	/// </summary>
	public void GetPassAsync(GETPASS_ARG arg)
	{
		bool ret = false;
		uint netErrCode = 0;
		int returnCode = 0;
		if(arg.callback == null)
		{
			WUNC_LOG(String.Format("WUNC::GetPassAsync: Error! no callback"));
			return; // maybe error, but no way to share error result.
		}

		ResetGetPassResult(ref m_GetPassResult);
		if(!WiiUNexPlugin.IsInitializedNex())
		{
			ret = NexInit();
			if(!ret)
			{
				netErrCode = m_NetErrCode;
				returnCode = m_ReturnCode;
				arg.callback(ret, m_GetPassResult, netErrCode, returnCode);
				return;
			}
		}
		if(!WiiUNexPlugin.IsNGSLogined())
		{
			LOGIN_ARG la = new LOGIN_ARG();
			la.async_num = WiiUNexPlugin.ASYNCNUM_DATASTORE_GETPASSWORDINFO;
			la.callback = DataStoreDownloadLoginCB;

			if(LoginAsync(ref la))
			{
				arg.asyncId = la.async_id;
				m_GetPassAsyncArgList.Add(arg);
				WUNC_LOG(String.Format("WUNC:: m_GetPassAsyncArgList Add Count:{0}", m_GetPassAsyncArgList.Count));
			}
			else
			{
				netErrCode = m_NetErrCode;
				returnCode = m_ReturnCode;
				arg.callback(ret, m_GetPassResult, netErrCode, returnCode);
			}
			return;
		}

		ret = WiiUNexPlugin.DataStore_GetPasswordInfoAsync(arg.dataId, ref arg.asyncId);
		if(ret)
		{
			m_GetPassAsyncArgList.Add(arg);
			WUNC_LOG(String.Format("WUNC:: m_GetPassAsyncArgList Add Count:{0}", m_GetPassAsyncArgList.Count));
		}
		else
		{
			netErrCode = m_NetErrCode;
			returnCode = m_ReturnCode;
			arg.callback(ret, m_GetPassResult, netErrCode, returnCode);
		}
	}

	/// <summary>
	/// Completion handler for logins started by the Async methods. asyncNum is the operation code
	/// set in LOGIN_ARG, and asyncId is the login's id, under which the pending request was stored.
	/// On success each matching entry is replayed through its Async method, which now sends the
	/// real request. On failure the entry's callback gets the login codes and the cached result of
	/// that kind.
	/// </summary>
	private void DataStoreDownloadLoginCB(bool ret, int asyncNum, uint principalId, uint netErrCode, int returnCode, uint asyncId)
	{
		// Stored before any replay. A replayed submission that fails passes on these fields rather
		// than codes of its own.
		m_NetErrCode = netErrCode;
		m_ReturnCode = returnCode;

		WUNC_LOG(String.Format("WUNC:: DataStore_Download:: Login Async End"));
		WUNC_LOG(String.Format("WUNC:: ret             :" + ret));
		WUNC_LOG(String.Format("WUNC:: Async Num       :" + asyncNum));
		WUNC_LOG(String.Format("WUNC:: PID             : {0}", principalId));
		WUNC_LOG(String.Format("WUNC:: NetworkErrorCode:{0}", netErrCode));
		WUNC_LOG(String.Format("WUNC:: ReturnCode      :0x{0:x}", returnCode));
		WUNC_LOG(String.Format("WUNC:: Async ID        :{0}", asyncId));

		// Every case below follows the same shape: find the login-keyed entries, then replay them
		// or report the failure, then remove them.
		switch (asyncNum) 
		{
			case WiiUNexPlugin.ASYNCNUM_DATASTORE_SEARCHDATA:
			{
				WUNC_LOG(String.Format("WUNC:: For SearchData Count:{0}", m_SearchDataAsyncArgList.Count));
				// Walked from the end. A replay appends its new entry after index i, so the loop
				// never reaches it, and Remove below still deletes the login-keyed original.
				for(int i = m_SearchDataAsyncArgList.Count - 1; i >= 0; i--)
				{
					if(m_SearchDataAsyncArgList[i].asyncId == asyncId)
					{
						if(ret)
						{
							// The entry is passed by value, so the replay works on its own copy
							// and overwrites only that copy's asyncId.
							SearchDataAsync(m_SearchDataAsyncArgList[i]);
						}
						else
						{
							if(m_SearchDataAsyncArgList[i].callback != null)
							{
								// The login's own codes are passed here, not the fields of the
								// component.
								m_SearchDataAsyncArgList[i].callback(ret, m_SearchResult, netErrCode, returnCode);
							}
						}
						// Removed whether it was replayed or failed, so each login-keyed entry is
						// handled once.
						m_SearchDataAsyncArgList.Remove(m_SearchDataAsyncArgList[i]);
						WUNC_LOG(String.Format("WUNC:: m_SearchDataAsyncArgList Remove Count:{0}", m_SearchDataAsyncArgList.Count));
					}
				}
			}
			break;
			case WiiUNexPlugin.ASYNCNUM_DATASTORE_GETDATA:
			{
				WUNC_LOG(String.Format("WUNC:: For GetData Count:{0}", m_GetDataAsyncArgList.Count));
				for(int i = m_GetDataAsyncArgList.Count - 1; i >= 0; i--)
				{
					if(m_GetDataAsyncArgList[i].asyncId == asyncId)
					{
						if(ret)
						{
							GetDataAsync(m_GetDataAsyncArgList[i]);
						}
						else
						{
							if(m_GetDataAsyncArgList[i].callback != null)
							{
								// On failure the callback gets the current download fields, which
								// GetDataAsync cleared to null and 0 when it queued the request.
								m_GetDataAsyncArgList[i].callback(ret, m_GetRealBuffer, m_GetRealBufferSize, netErrCode, returnCode);
							}
						}

						m_GetDataAsyncArgList.Remove(m_GetDataAsyncArgList[i]);
						WUNC_LOG(String.Format("WUNC:: m_GetDataAsyncArgList Remove Count:{0}", m_GetDataAsyncArgList.Count));
					}
				}
			}
			break;
			case WiiUNexPlugin.ASYNCNUM_DATASTORE_DELETEDATA:
			{
				WUNC_LOG(String.Format("WUNC:: For DeleteData:{0}", m_DeleteDataAsyncArgList.Count));
				for(int i = m_DeleteDataAsyncArgList.Count - 1; i >= 0; i--)
				{
					if(m_DeleteDataAsyncArgList[i].asyncId == asyncId)
					{
						if(ret)
						{
							DeleteDataAsync(m_DeleteDataAsyncArgList[i]);
						}
						else
						{
							if(m_DeleteDataAsyncArgList[i].callback != null)
							{
								// On failure a deletion reports only ret and the login codes.
								m_DeleteDataAsyncArgList[i].callback(ret, netErrCode, returnCode);
							}
						}

						m_DeleteDataAsyncArgList.Remove(m_DeleteDataAsyncArgList[i]);
						WUNC_LOG(String.Format("WUNC:: m_DeleteDataAsyncArgList Remove Count:{0}", m_DeleteDataAsyncArgList.Count));
					}
				}
			}
			break;
			case WiiUNexPlugin.ASYNCNUM_DATASTORE_GETMETA:
			{
				WUNC_LOG(String.Format("WUNC:: For GetMeta:{0}", m_GetMetaAsyncArgList.Count));
				for(int i = m_GetMetaAsyncArgList.Count - 1; i >= 0; i--)
				{
					if(m_GetMetaAsyncArgList[i].asyncId == asyncId)
					{
						if(ret)
						{
							GetMetaAsync(m_GetMetaAsyncArgList[i]);
						}
						else
						{
							if(m_GetMetaAsyncArgList[i].callback != null)
							{
								// On failure the callback gets m_GetMetaResult as it currently
								// stands.
								m_GetMetaAsyncArgList[i].callback(ret, m_GetMetaResult, netErrCode, returnCode);
							}
						}

						m_GetMetaAsyncArgList.Remove(m_GetMetaAsyncArgList[i]);
						WUNC_LOG(String.Format("WUNC:: m_GetMetaAsyncArgList Remove Count:{0}", m_GetMetaAsyncArgList.Count));
					}
				}
			}
			break;
			case WiiUNexPlugin.ASYNCNUM_DATASTORE_GETPERSISTENCEINFO:
			{
				WUNC_LOG(String.Format("WUNC:: For GetPersistenceInfo:{0}", m_GetPersistenceAsyncArgList.Count));
				for(int i = m_GetPersistenceAsyncArgList.Count - 1; i >= 0; i--)
				{
					if(m_GetPersistenceAsyncArgList[i].asyncId == asyncId)
					{
						if(ret)
						{
							GetPersistenceAsync(m_GetPersistenceAsyncArgList[i]);
						}
						else
						{
							if(m_GetPersistenceAsyncArgList[i].callback != null)
							{
								m_GetPersistenceAsyncArgList[i].callback(ret, m_GetPersistenceResult, netErrCode, returnCode);
							}
						}

						m_GetPersistenceAsyncArgList.Remove(m_GetPersistenceAsyncArgList[i]);
						WUNC_LOG(String.Format("WUNC:: m_GetPersistenceAsyncArgList Remove Count:{0}", m_GetPersistenceAsyncArgList.Count));
					}
				}
			}
			break;
			case WiiUNexPlugin.ASYNCNUM_DATASTORE_GETRATING:
			{
				WUNC_LOG(String.Format("WUNC:: For GetRating:{0}", m_GetRatingAsyncArgList.Count));
				for(int i = m_GetRatingAsyncArgList.Count - 1; i >= 0; i--)
				{
					if(m_GetRatingAsyncArgList[i].asyncId == asyncId)
					{
						if(ret)
						{
							GetRatingAsync(m_GetRatingAsyncArgList[i]);
						}
						else
						{
							if(m_GetRatingAsyncArgList[i].callback != null)
							{
								// Rating reads and rating submissions both report m_RatingResult
								// on login failure.
								m_GetRatingAsyncArgList[i].callback(ret , m_RatingResult, netErrCode, returnCode);
							}
						}

						m_GetRatingAsyncArgList.Remove(m_GetRatingAsyncArgList[i]);
						WUNC_LOG(String.Format("WUNC:: m_GetRatingAsyncArgList Remove Count:{0}", m_GetRatingAsyncArgList.Count));
					}
				}
			}
			break;
			case WiiUNexPlugin.ASYNCNUM_DATASTORE_RESETRATING:
			{
				WUNC_LOG(String.Format("WUNC:: For ResetRating:{0}", m_ResetRatingAsyncArgList.Count));
				for(int i = m_ResetRatingAsyncArgList.Count - 1; i >= 0; i--)
				{
					if(m_ResetRatingAsyncArgList[i].asyncId == asyncId)
					{
						if(ret)
						{
							ResetRatingAsync(m_ResetRatingAsyncArgList[i]);
						}
						else
						{
							if(m_ResetRatingAsyncArgList[i].callback != null)
							{
								m_ResetRatingAsyncArgList[i].callback(ret, netErrCode, returnCode);
							}
						}

						m_ResetRatingAsyncArgList.Remove(m_ResetRatingAsyncArgList[i]);
						WUNC_LOG(String.Format("WUNC:: m_ResetRatingAsyncArgList Remove Count:{0}", m_ResetRatingAsyncArgList.Count));
					}
				}
			}
			break;
			case WiiUNexPlugin.ASYNCNUM_DATASTORE_RATING:
			{
				WUNC_LOG(String.Format("WUNC:: For Rating:{0}", m_RatingAsyncArgList.Count));
				for(int i = m_RatingAsyncArgList.Count - 1; i >= 0; i--)
				{
					if(m_RatingAsyncArgList[i].asyncId == asyncId)
					{
						if(ret)
						{
							RatingAsync(m_RatingAsyncArgList[i]);
						}
						else
						{
							if(m_RatingAsyncArgList[i].callback != null)
							{
								m_RatingAsyncArgList[i].callback(ret , m_RatingResult, netErrCode, returnCode);
							}
						}

						m_RatingAsyncArgList.Remove(m_RatingAsyncArgList[i]);
						WUNC_LOG(String.Format("WUNC:: m_RatingAsyncArgList Remove Count:{0}", m_RatingAsyncArgList.Count));
					}
				}
			}
			break;
			case WiiUNexPlugin.ASYNCNUM_DATASTORE_GETPASSWORDINFO:
			{
				WUNC_LOG(String.Format("WUNC:: For Get Password:{0}", m_GetPassAsyncArgList.Count));
				for(int i = m_GetPassAsyncArgList.Count - 1; i >= 0; i--)
				{
					if(m_GetPassAsyncArgList[i].asyncId == asyncId)
					{
						if(ret)
						{
							GetPassAsync(m_GetPassAsyncArgList[i]);
						}
						else
						{
							if(m_GetPassAsyncArgList[i].callback != null)
							{
								// On failure the callback gets m_GetPassResult as it currently
								// stands.
								m_GetPassAsyncArgList[i].callback(ret, m_GetPassResult, netErrCode, returnCode);
							}
						}

						m_GetPassAsyncArgList.Remove(m_GetPassAsyncArgList[i]);
						WUNC_LOG(String.Format("WUNC:: m_GetPassAsyncArgList Remove Count:{0}", m_GetPassAsyncArgList.Count));
					}
				}
			}
			break;
		 }
	}

	/// <summary>
	/// Builds a WUNP_DATASTORESEARCHPARAM from the Inspector fields. Text fields are converted with
	/// UInt32.TryParse, using 0 on failure, and each disabled filter is set to its neutral value.
	/// </summary>
	public void GetSearchParam(ref WiiUNexPlugin.WUNP_DATASTORESEARCHPARAM pSearchParam)
	{
		pSearchParam.searchType = (uint)m_SearchType;

		// ownerIdCount always equals the list length. ownerId is assigned only when the count is
		// above 0, so with an empty list that field keeps whatever the caller's struct held.
		pSearchParam.ownerIdCount = (uint)m_OwnerIdList.Count;
		UInt32 ui = 0;
		if(m_OwnerIdList.Count > 0)
		{
			pSearchParam.ownerId = new UInt32[m_OwnerIdList.Count];
			for (int i = 0; i < m_OwnerIdList.Count; i++) 
			{
				// TryParse sets ui to 0 on failure, so for example "12a" becomes 0 instead of
				// carrying over the previous entry's value.
				if(!UInt32.TryParse(m_OwnerIdList[i], out ui))
				{
					ui = 0;
				}
				pSearchParam.ownerId[i] = ui;
			}
		}

		pSearchParam.ownerType = (uint)m_OwnerType;

		pSearchParam.destinationIdCount = 0;
		// 1u and 6u are SEARCH_TYPE.PUBLIC and SEARCH_TYPE.FRIEND. For every other type,
		// destinationIdCount stays 0 even when destinations are listed.
		if(pSearchParam.searchType == 1u || pSearchParam.searchType == 6u)
		{
			pSearchParam.destinationIdCount = (uint)m_DestIDList.Count;
		}
		// The destination array is still built from any listed IDs, whatever count was set above.
		if(m_DestIDList.Count > 0)
		{
			pSearchParam.destinationId = new UInt32[m_DestIDList.Count];
			for (int i = 0; i < m_DestIDList.Count; i++) 
			{
				if(!UInt32.TryParse(m_DestIDList[i], out ui))
				{
					ui = 0;
				}
				pSearchParam.destinationId[i] = ui;
			}
		}

		// 65535 is sent whenever the data type filter is off.
		pSearchParam.dataType = 65535;
		if(m_DataTypeEnable)
		{
			pSearchParam.dataType = (UInt16)m_DataType;
		}

		// Each date bound starts as InitialInvalid and is replaced only when its switch is on,
		// using the year, month and day fields and the hour, minute and second fields, which
		// default to 0.
		pSearchParam.createdAfter = WiiUNexPlugin.WUNP_DATETIME.InitialInvalid;
		if(m_CreatedAfter) 
		{
			pSearchParam.createdAfter = new WiiUNexPlugin.WUNP_DATETIME((Int16)m_CreatedAfterYear, (byte)m_CreatedAfterMonth, (byte)m_CreatedAfterDay, (byte)m_CreatedAfterHour, (byte)m_CreatedAfterMinute, (byte)m_CreatedAfterSecond);
		}

		pSearchParam.createdBefore = WiiUNexPlugin.WUNP_DATETIME.InitialInvalid;
		if(m_CreatedBefore) 
		{
			pSearchParam.createdBefore = new WiiUNexPlugin.WUNP_DATETIME((Int16)m_CreatedBeforeYear, (byte)m_CreatedBeforeMonth, (byte)m_CreatedBeforeDay, (byte)m_CreatedBeforeHour, (byte)m_CreatedBeforeMinute, (byte)m_CreatedBeforeSecond);
		}

		pSearchParam.updatedAfter = WiiUNexPlugin.WUNP_DATETIME.InitialInvalid;
		if(m_UpdatedAfter) 
		{
			pSearchParam.updatedAfter = new WiiUNexPlugin.WUNP_DATETIME((Int16)m_UpdatedAfterYear, (byte)m_UpdatedAfterMonth, (byte)m_UpdatedAfterDay, (byte)m_UpdatedAfterHour, (byte)m_UpdatedAfterMinute, (byte)m_UpdatedAfterSecond);
		}

		pSearchParam.updatedBefore = WiiUNexPlugin.WUNP_DATETIME.InitialInvalid;
		if(m_UpdatedBefore) 
		{
			pSearchParam.updatedBefore = new WiiUNexPlugin.WUNP_DATETIME((Int16)m_UpdatedBeforeYear, (byte)m_UpdatedBeforeMonth, (byte)m_UpdatedBeforeDay, (byte)m_UpdatedBeforeHour, (byte)m_UpdatedBeforeMinute, (byte)m_UpdatedBeforeSecond);
		}

		pSearchParam.sortOrderColumn = (uint)m_SortOrderColumn;

		pSearchParam.sortOrder = (uint)m_SortOrder;

		// With m_ResultAnyOffset off, "40" sends offset 40 and "x" sends 0. With it on,
		// UInt32.MaxValue is sent.
		if(!m_ResultAnyOffset)
		{
			uint offset = 0;
			if(!UInt32.TryParse(m_ResultOffset, out offset))
			{
				offset = 0;
			}
			pSearchParam.resultRange.offset = offset;
		}
		else
		{
			pSearchParam.resultRange.offset = UInt32.MaxValue;
		}
		pSearchParam.resultRange.size = (uint)m_ResultSize;

		// Each flag maps to the same bit value; for example, TAGS with METABINARY gives
		// resultOption 5.
		uint resultOption = 0;
		if((m_ResultOption & RESULT_FLAG.TAGS) == RESULT_FLAG.TAGS)
		{
			resultOption |= 1U;
		}
		if((m_ResultOption & RESULT_FLAG.RATINGS) == RESULT_FLAG.RATINGS)
		{
			resultOption |= 2U;
		}
		if((m_ResultOption & RESULT_FLAG.METABINARY) == RESULT_FLAG.METABINARY)
		{
			resultOption |= 4U;
		}
		if((m_ResultOption & RESULT_FLAG.PERMITTED_IDS) == RESULT_FLAG.PERMITTED_IDS)
		{
			resultOption |= 8U;
		}
		pSearchParam.resultOption = resultOption;

		// tagsCount follows the list length. tags is assigned only when there is at least one
		// entry.
		pSearchParam.tagsCount = (uint)m_TagTextList.Count;
		if(m_TagTextList.Count > 0)
		{
			pSearchParam.tags = new String[m_TagTextList.Count];
			for(int i = 0; i < m_TagTextList.Count; i++)
			{
				// Tags are capped at 24 characters, and the shortened string replaces the list
				// entry itself. A 30-character tag keeps its first 24 characters both here and in
				// m_TagTextList.
				if(m_TagTextList[i].Length > 24)
				{
					m_TagTextList[i] = m_TagTextList[i].Remove(24);
				}
				pSearchParam.tags[i] = m_TagTextList[i];
			}
		}
		// Text that does not parse sends a minimal rating frequency of 0.
		uint freq = 0;
		if(!UInt32.TryParse(m_MinimalratingFrequency, out freq))
		{
			freq = 0;
		}
		pSearchParam.minimalRatingFrequency = freq;
	}

	/// <summary>
	/// Empties a search result: counts and count type go to 0 and the result array to null.
	/// </summary>
	public void ResetSearchResult(ref WiiUNexPlugin.WUNP_DATASTORERESULTPARAM pResult)
	{
		pResult.totalCount = 0;
		pResult.result = null;
		pResult.resultCount = 0;
		pResult.totalCountType = 0;
	}

	/// <summary>
	/// Copies m_SearchResult into the caller's struct. It allocates a new result array and new
	/// recipient ID arrays, so replacing those in the copy leaves the cached result as it was.
	/// Entries up to resultCount are indexed, so m_SearchResult.result must hold at least that
	/// many.
	/// </summary>
	public void GetSearchResult(ref WiiUNexPlugin.WUNP_DATASTORERESULTPARAM pSearchResult)
	{
		pSearchResult.totalCount = m_SearchResult.totalCount;
		pSearchResult.totalCountType = m_SearchResult.totalCountType;
		pSearchResult.resultCount = m_SearchResult.resultCount;
		// Cleared first, so a zero resultCount leaves the caller with a null array instead of an
		// old one.
		pSearchResult.result = null;
		if(pSearchResult.resultCount > 0) 
		{
			pSearchResult.result = new WiiUNexPlugin.WUNP_DATASTOREMETAINFO[pSearchResult.resultCount];
			for (int i = 0; i < pSearchResult.resultCount; i++) 
			{
				pSearchResult.result[i].dataId = m_SearchResult.result[i].dataId;
				pSearchResult.result[i].ownerId = m_SearchResult.result[i].ownerId;
				pSearchResult.result[i].size = m_SearchResult.result[i].size;
				pSearchResult.result[i].name = m_SearchResult.result[i].name;
				pSearchResult.result[i].dataType = m_SearchResult.result[i].dataType;
				pSearchResult.result[i].period = m_SearchResult.result[i].period;

				// Each permission is rebuilt with its own recipient ID array, copied element by
				// element up to recipientIdCount.
				pSearchResult.result[i].accessPermission = new WiiUNexPlugin.WUNP_DATASTOREPERMISSION();
				pSearchResult.result[i].accessPermission.permission = m_SearchResult.result[i].accessPermission.permission;
				pSearchResult.result[i].accessPermission.recipientIdCount = m_SearchResult.result[i].accessPermission.recipientIdCount;
				pSearchResult.result[i].accessPermission.recipientIds = null;
				if(pSearchResult.result[i].accessPermission.recipientIdCount > 0)
				{
					pSearchResult.result[i].accessPermission.recipientIds = new UInt32[pSearchResult.result[i].accessPermission.recipientIdCount];
					for(int j = 0; j < pSearchResult.result[i].accessPermission.recipientIdCount; j++)
					{
						pSearchResult.result[i].accessPermission.recipientIds[j] = m_SearchResult.result[i].accessPermission.recipientIds[j];
					}
				}

				pSearchResult.result[i].updatePermission = new WiiUNexPlugin.WUNP_DATASTOREPERMISSION();
				pSearchResult.result[i].updatePermission.permission = m_SearchResult.result[i].updatePermission.permission;
				pSearchResult.result[i].updatePermission.recipientIdCount = m_SearchResult.result[i].updatePermission.recipientIdCount;
				pSearchResult.result[i].updatePermission.recipientIds = null;
				if(pSearchResult.result[i].updatePermission.recipientIdCount > 0)
				{
					pSearchResult.result[i].updatePermission.recipientIds = new UInt32[pSearchResult.result[i].updatePermission.recipientIdCount];
					for(int j = 0; j < pSearchResult.result[i].updatePermission.recipientIdCount; j++)
					{
						pSearchResult.result[i].updatePermission.recipientIds[j] = m_SearchResult.result[i].updatePermission.recipientIds[j];
					}
				}

				// Date fields are rebuilt through the WUNP_DATETIME constructor from the six parts
				// of the cached value.
				pSearchResult.result[i].createTime = new WiiUNexPlugin.WUNP_DATETIME(m_SearchResult.result[i].createTime.year
																				, m_SearchResult.result[i].createTime.month
																				, m_SearchResult.result[i].createTime.day
																				, m_SearchResult.result[i].createTime.hour
																				, m_SearchResult.result[i].createTime.minute
																				, m_SearchResult.result[i].createTime.second);

				pSearchResult.result[i].updateTime = new WiiUNexPlugin.WUNP_DATETIME(m_SearchResult.result[i].updateTime.year
																				, m_SearchResult.result[i].updateTime.month
																				, m_SearchResult.result[i].updateTime.day
																				, m_SearchResult.result[i].updateTime.hour
																				, m_SearchResult.result[i].updateTime.minute
																				, m_SearchResult.result[i].updateTime.second);

				pSearchResult.result[i].dataStatus = m_SearchResult.result[i].dataStatus;
				pSearchResult.result[i].referredCount = m_SearchResult.result[i].referredCount;
				pSearchResult.result[i].referDataId = m_SearchResult.result[i].referDataId;
				pSearchResult.result[i].dataFlag = m_SearchResult.result[i].dataFlag;

				pSearchResult.result[i].referredTime = new WiiUNexPlugin.WUNP_DATETIME(m_SearchResult.result[i].referredTime.year
																				, m_SearchResult.result[i].referredTime.month
																				, m_SearchResult.result[i].referredTime.day
																				, m_SearchResult.result[i].referredTime.hour
																				, m_SearchResult.result[i].referredTime.minute
																				, m_SearchResult.result[i].referredTime.second);

				pSearchResult.result[i].expireTime = new WiiUNexPlugin.WUNP_DATETIME(m_SearchResult.result[i].expireTime.year
																				, m_SearchResult.result[i].expireTime.month
																				, m_SearchResult.result[i].expireTime.day
																				, m_SearchResult.result[i].expireTime.hour
																				, m_SearchResult.result[i].expireTime.minute
																				, m_SearchResult.result[i].expireTime.second);

				pSearchResult.result[i].tagsCount = m_SearchResult.result[i].tagsCount;
				pSearchResult.result[i].tags = null;
				if(pSearchResult.result[i].tagsCount > 0)
				{
					pSearchResult.result[i].tags = new String[pSearchResult.result[i].tagsCount];
					for(int j = 0; j < pSearchResult.result[i].tagsCount; j++)
					{
						pSearchResult.result[i].tags = m_SearchResult.result[i].tags;
					}
				}

				pSearchResult.result[i].ratingCount = m_SearchResult.result[i].ratingCount;
				pSearchResult.result[i].rating = null;
				if(pSearchResult.result[i].ratingCount > 0)
				{
					pSearchResult.result[i].rating = new WiiUNexPlugin.WUNP_DATASTORERATINGINFO[pSearchResult.result[i].ratingCount];
					for(int j = 0; j < pSearchResult.result[i].ratingCount; j++)
					{
						pSearchResult.result[i].rating = m_SearchResult.result[i].rating;
					}
				}

				pSearchResult.result[i].metaCount = m_SearchResult.result[i].metaCount;
				pSearchResult.result[i].meta = null;
				if(pSearchResult.result[i].metaCount > 0)
				{
					pSearchResult.result[i].meta = new byte[pSearchResult.result[i].metaCount];
					for(int j = 0; j < pSearchResult.result[i].metaCount; j++)
					{
						pSearchResult.result[i].meta = m_SearchResult.result[i].meta;			
					}
				}

				pSearchResult.result[i].isValid = m_SearchResult.result[i].isValid;
			}
		}
	}

	/// <summary>
	/// Puts a get parameter into a neutral state: data ID 0, owner 0, slot 65535 and password 0.
	/// Callers then set the fields they need.
	/// </summary>
	public void InitGetParam(ref WiiUNexPlugin.WUNP_DATASTOREGETPARAM pParam)
	{
		pParam.dataId = 0;
		pParam.persistenceTarget = new WiiUNexPlugin.WUNP_DATASTOREPERSISTENCETARGET();
		pParam.persistenceTarget.ownerId = 0;
		pParam.persistenceTarget.persistenceSlotId = 65535;
		pParam.accessPassword = 0;
	}

	/// <summary>
	/// Zeroes the data ID and update password of a delete parameter.
	/// </summary>
	public void InitDeleteParam(ref WiiUNexPlugin.WUNP_DATASTOREDELETEPARAM pParam)
	{
		pParam.dataId = 0;
		pParam.updatePassword = 0;
	}

	/// <summary>
	/// Fills the caller's struct. The target fields are reset as in InitGetParam, the access
	/// password is set to 0, and resultOption is built from m_ResultOption the same way
	/// GetSearchParam builds it.
	/// </summary>
	public void GetGetMetaParam(ref WiiUNexPlugin.WUNP_DATASTOREGETMETAPARAM pGetMetaParam)
	{
		pGetMetaParam.dataId = 0;
		pGetMetaParam.persistenceTarget = new WiiUNexPlugin.WUNP_DATASTOREPERSISTENCETARGET();
		pGetMetaParam.persistenceTarget.ownerId = 0;
		pGetMetaParam.persistenceTarget.persistenceSlotId = 65535;
		uint resultOption = 0;
		if((m_ResultOption & RESULT_FLAG.TAGS) == RESULT_FLAG.TAGS)
		{
			resultOption |= 1U;
		}
		if((m_ResultOption & RESULT_FLAG.RATINGS) == RESULT_FLAG.RATINGS)
		{
			resultOption |= 2U;
		}
		if((m_ResultOption & RESULT_FLAG.METABINARY) == RESULT_FLAG.METABINARY)
		{
			resultOption |= 4U;
		}
		if((m_ResultOption & RESULT_FLAG.PERMITTED_IDS) == RESULT_FLAG.PERMITTED_IDS)
		{
			resultOption |= 8U;
		}
		pGetMetaParam.resultOption = resultOption;

		pGetMetaParam.accessPassword = 0;
	}

	/// <summary>
	/// Resets a metadata result. IDs and counts go to 0, the name to String.Empty, arrays to null,
	/// permissions and dates to new instances, and isValid to false. period is set to 90 rather
	/// than 0.
	/// </summary>
	public void ResetGetMetaResult(ref WiiUNexPlugin.WUNP_DATASTOREMETAINFO pResult)
	{
		pResult.dataId = 0;
		pResult.ownerId = 0;
		pResult.size = 0;
		pResult.name = String.Empty;
		pResult.dataType = 0;
		pResult.period = 90;

		pResult.accessPermission = new WiiUNexPlugin.WUNP_DATASTOREPERMISSION();
		pResult.accessPermission.permission = 0;
		pResult.accessPermission.recipientIdCount = 0;
		pResult.accessPermission.recipientIds = null;

		pResult.updatePermission = new WiiUNexPlugin.WUNP_DATASTOREPERMISSION();
		pResult.updatePermission.permission = 0;
		pResult.updatePermission.recipientIdCount = 0;
		pResult.updatePermission.recipientIds = null;

		pResult.createTime = new WiiUNexPlugin.WUNP_DATETIME();
		pResult.updateTime = new WiiUNexPlugin.WUNP_DATETIME();
		pResult.dataStatus = 0;
		pResult.referredCount = 0;
		pResult.referDataId = 0;
		pResult.dataFlag = 0;

		pResult.referredTime = new WiiUNexPlugin.WUNP_DATETIME();
		pResult.expireTime = new WiiUNexPlugin.WUNP_DATETIME();

		pResult.tagsCount = 0;
		pResult.tags = null;

		pResult.ratingCount = 0;
		pResult.rating = null;

		pResult.metaCount = 0;
		pResult.meta = null;

		pResult.isValid = false;
	}

	/// <summary>
	/// Copies m_GetMetaResult into the caller's struct, with new recipient ID arrays and with dates
	/// rebuilt from their six parts.
	/// </summary>
	public void GetGetMetaResult(ref WiiUNexPlugin.WUNP_DATASTOREMETAINFO pGetMetaResult)
	{
		pGetMetaResult.dataId = m_GetMetaResult.dataId;
		pGetMetaResult.ownerId = m_GetMetaResult.ownerId;
		pGetMetaResult.size = m_GetMetaResult.size;
		pGetMetaResult.name = m_GetMetaResult.name;
		pGetMetaResult.dataType = m_GetMetaResult.dataType;
		pGetMetaResult.period = m_GetMetaResult.period;

		pGetMetaResult.accessPermission = new WiiUNexPlugin.WUNP_DATASTOREPERMISSION();
		pGetMetaResult.accessPermission.permission = m_GetMetaResult.accessPermission.permission;
		pGetMetaResult.accessPermission.recipientIdCount = m_GetMetaResult.accessPermission.recipientIdCount;
		pGetMetaResult.accessPermission.recipientIds = null;
		if(pGetMetaResult.accessPermission.recipientIdCount > 0)
		{
			pGetMetaResult.accessPermission.recipientIds = new UInt32[pGetMetaResult.accessPermission.recipientIdCount];
			for(int i = 0; i < pGetMetaResult.accessPermission.recipientIdCount; i++)
			{
				pGetMetaResult.accessPermission.recipientIds[i] = m_GetMetaResult.accessPermission.recipientIds[i];
			}
		}

		pGetMetaResult.updatePermission = new WiiUNexPlugin.WUNP_DATASTOREPERMISSION();
		pGetMetaResult.updatePermission.permission = m_GetMetaResult.updatePermission.permission;
		pGetMetaResult.updatePermission.recipientIdCount = m_GetMetaResult.updatePermission.recipientIdCount;
		pGetMetaResult.updatePermission.recipientIds = null;
		if(pGetMetaResult.updatePermission.recipientIdCount > 0)
		{
			pGetMetaResult.updatePermission.recipientIds = new UInt32[pGetMetaResult.updatePermission.recipientIdCount];
			for(int i = 0; i < pGetMetaResult.updatePermission.recipientIdCount; i++)
			{
				pGetMetaResult.updatePermission.recipientIds[i] = m_GetMetaResult.updatePermission.recipientIds[i];
			}
		}

		pGetMetaResult.createTime = new WiiUNexPlugin.WUNP_DATETIME(m_GetMetaResult.createTime.year
																	, m_GetMetaResult.createTime.month
																	, m_GetMetaResult.createTime.day
																	, m_GetMetaResult.createTime.hour
																	, m_GetMetaResult.createTime.minute
																	, m_GetMetaResult.createTime.second);

		pGetMetaResult.updateTime = new WiiUNexPlugin.WUNP_DATETIME(m_GetMetaResult.updateTime.year
																	, m_GetMetaResult.updateTime.month
																	, m_GetMetaResult.updateTime.day
																	, m_GetMetaResult.updateTime.hour
																	, m_GetMetaResult.updateTime.minute
																	, m_GetMetaResult.updateTime.second);

		pGetMetaResult.dataStatus = m_GetMetaResult.dataStatus;
		pGetMetaResult.referredCount = m_GetMetaResult.referredCount;
		pGetMetaResult.referDataId = m_GetMetaResult.referDataId;
		pGetMetaResult.dataFlag = m_GetMetaResult.dataFlag;

		pGetMetaResult.referredTime = new WiiUNexPlugin.WUNP_DATETIME(m_GetMetaResult.referredTime.year
																	, m_GetMetaResult.referredTime.month
																	, m_GetMetaResult.referredTime.day
																	, m_GetMetaResult.referredTime.hour
																	, m_GetMetaResult.referredTime.minute
																	, m_GetMetaResult.referredTime.second);

		pGetMetaResult.expireTime = new WiiUNexPlugin.WUNP_DATETIME(m_GetMetaResult.expireTime.year
																	, m_GetMetaResult.expireTime.month
																	, m_GetMetaResult.expireTime.day
																	, m_GetMetaResult.expireTime.hour
																	, m_GetMetaResult.expireTime.minute
																	, m_GetMetaResult.expireTime.second);

		pGetMetaResult.tagsCount = m_GetMetaResult.tagsCount;
		pGetMetaResult.tags = null;
		if(pGetMetaResult.tagsCount > 0)
		{
			pGetMetaResult.tags = new String[pGetMetaResult.tagsCount];
			for(int i = 0; i < pGetMetaResult.tagsCount; i++)
			{
				pGetMetaResult.tags = m_GetMetaResult.tags;
			}
		}

		pGetMetaResult.ratingCount = m_GetMetaResult.ratingCount;
		pGetMetaResult.rating = null;
		if(pGetMetaResult.ratingCount > 0)
		{
			pGetMetaResult.rating = new WiiUNexPlugin.WUNP_DATASTORERATINGINFO[pGetMetaResult.ratingCount];
			for(int i = 0; i < pGetMetaResult.ratingCount; i++)
			{
				pGetMetaResult.rating = m_GetMetaResult.rating;
			}
		}

		pGetMetaResult.metaCount = m_GetMetaResult.metaCount;
		pGetMetaResult.meta = null;
		if(pGetMetaResult.metaCount > 0)
		{
			pGetMetaResult.meta = new byte[pGetMetaResult.metaCount];
			for(int i = 0; i < pGetMetaResult.metaCount; i++)
			{
				pGetMetaResult.meta = m_GetMetaResult.meta;
			}
		}

		pGetMetaResult.isValid = m_GetMetaResult.isValid;
	}

	/// <summary>
	/// Zeroes a persistence result and marks it invalid.
	/// </summary>
	public void ResetGetPersistenceResult(ref WiiUNexPlugin.WUNP_DATASTOREPERSISTENCEINFO pResult)
	{
		pResult.principalId = 0;
		pResult.persistenceSlotId = 0;
		pResult.dataId = 0;
		pResult.isValid = false;
	}

	/// <summary>
	/// Field-by-field copy of m_GetPersistenceResult into the caller's struct.
	/// </summary>
	public void GetGetPersistenceResult(ref WiiUNexPlugin.WUNP_DATASTOREPERSISTENCEINFO pGetPersistenceResult)
	{
		pGetPersistenceResult.principalId = m_GetPersistenceResult.principalId;
		pGetPersistenceResult.persistenceSlotId = m_GetPersistenceResult.persistenceSlotId;
		pGetPersistenceResult.dataId = m_GetPersistenceResult.dataId;
		pGetPersistenceResult.isValid = m_GetPersistenceResult.isValid;
	}

	/// <summary>
	/// Zeroes all four rating fields, as every rating read, reset or submission does before it
	/// starts.
	/// </summary>
	public void ResetRatingResult(ref WiiUNexPlugin.WUNP_DATASTORERATINGINFO pResult)
	{
		pResult.key = 0;
		pResult.getCount = 0;
		pResult.totalVal = 0;
		pResult.initialVal = 0;
	}

	/// <summary>
	/// Copies the cached rating info, which holds whatever the last rating read or submission
	/// wrote.
	/// </summary>
	public void GetRatingResult(ref WiiUNexPlugin.WUNP_DATASTORERATINGINFO pRatingResult)
	{
		pRatingResult.key = m_RatingResult.key;
		pRatingResult.getCount = m_RatingResult.getCount;
		pRatingResult.totalVal = m_RatingResult.totalVal;
		pRatingResult.initialVal = m_RatingResult.initialVal;
	}

	/// <summary>
	/// Zeroes a password result and marks it invalid.
	/// </summary>
	public void ResetGetPassResult(ref WiiUNexPlugin.WUNP_DATASTOREPASSWORDINFO pResult)
	{
		pResult.dataId = 0;
		pResult.accessPassword = 0;
		pResult.updatePassword = 0;
		pResult.isValid = false;
	}

	/// <summary>
	/// Copies the cached password info field by field.
	/// </summary>
	public void GetPassResult(ref WiiUNexPlugin.WUNP_DATASTOREPASSWORDINFO pGetPassResult)
	{
		pGetPassResult.dataId = m_GetPassResult.dataId;
		pGetPassResult.accessPassword = m_GetPassResult.accessPassword;
		pGetPassResult.updatePassword = m_GetPassResult.updatePassword;
		pGetPassResult.isValid = m_GetPassResult.isValid;
	}

	/// <summary>
	/// Records one request of the given type with the current real time. It returns whether that
	/// type now exceeds its limit: more than 5 searches, or more than 10 of any other type, within
	/// 60 seconds of the newest entry. Going over the limit only logs a message and returns true;
	/// nothing here stops the request.
	/// </summary>
	private bool GuidelineSafeDataStoreDownload(int type)
	{
		bool isGuidelineError = false;

		// Add Type + Time
		GUIDELINE_ACCESS_FREQUENCY access = new GUIDELINE_ACCESS_FREQUENCY();
		access.type = type;
		// Time.realtimeSinceStartup counts real seconds and ignores Time.timeScale, so a paused or
		// slowed game does not stretch the window.
		access.time = Time.realtimeSinceStartup;
		// Inserting at the front keeps the list ordered newest first, which the trimming loop
		// relies on.
		s_SafeGuidelineDataStoreList.Insert(0, access);

		// Round over elements exceed 1 min.
		for(int i = 0; i < s_SafeGuidelineDataStoreList.Count; i++) 
		{
			// The first entry more than 60 seconds older than the newest marks where old entries
			// begin, and it is dropped together with everything after it. With times 100, 70, 39
			// and 20, the loop stops at 39 because 100 - 39 = 61, leaving 100 and 70.
			if((s_SafeGuidelineDataStoreList[0].time - s_SafeGuidelineDataStoreList[i].time) > 60.0F)
			{
				s_SafeGuidelineDataStoreList.RemoveRange(i, s_SafeGuidelineDataStoreList.Count - i);
				break;
			}
		}

		// Count the number of target types in 1 min.
		int safeCount = 0;
		// All types share the list, but only entries of the requested type are counted, including
		// the one just added.
		for(int i = 0; i < s_SafeGuidelineDataStoreList.Count; i++) 
		{
			if(s_SafeGuidelineDataStoreList[i].type == type)
			{
				safeCount++;
			}
		}

		// error if target types exceed the limit.
		if(type == (int)WiiUNexPlugin.WUNP_DATASTORE_GUIDELINE_TYPE.SEARCH_OBJECT) 
		{
			// For example, a sixth search within a minute gives safeCount 6, which is above 5.
			if(safeCount > 5)
			{
				isGuidelineError = true;
				WUNC_LOG(String.Format("Object search frequency exceeds 5 times in a one-minute span."));
			}
		}
		else
		{
			// For other types, the eleventh request within a minute is the first to go over the
			// limit.
			if(safeCount > 10)
			{
				isGuidelineError = true;

				// Only the message depends on the type. A type not listed here still returns true
				// but logs nothing.
				switch(type) 
				{
				case (int)WiiUNexPlugin.WUNP_DATASTORE_GUIDELINE_TYPE.GET_RATING:
					WUNC_LOG(String.Format("Rating retrieval frequency exceeds 10 times in a one-minute span."));
					break;
				case (int)WiiUNexPlugin.WUNP_DATASTORE_GUIDELINE_TYPE.RESET_RATING:
					WUNC_LOG(String.Format("Rating initialization frequency exceeds 10 times in a one-minute span."));
					break;
				case (int)WiiUNexPlugin.WUNP_DATASTORE_GUIDELINE_TYPE.DELETE_OBJECT:
					WUNC_LOG(String.Format("Data deletion frequency exceeds 10 times in a one-minute span."));
					break;
				case (int)WiiUNexPlugin.WUNP_DATASTORE_GUIDELINE_TYPE.GET_META:
					WUNC_LOG(String.Format("Metadata retrieval frequency exceeds 10 times in a one-minute span."));
					break;
				case (int)WiiUNexPlugin.WUNP_DATASTORE_GUIDELINE_TYPE.CHANGE_META:
					WUNC_LOG(String.Format("Metadata modification frequency exceeds 10 times in a one-minute span."));
					break;
				case (int)WiiUNexPlugin.WUNP_DATASTORE_GUIDELINE_TYPE.GET_OBJECT:
					WUNC_LOG(String.Format("Data retrieval frequency exceeds 10 times in a one-minute span."));
					break;
				case (int)WiiUNexPlugin.WUNP_DATASTORE_GUIDELINE_TYPE.PREPARE_POST_OBJECT:
					WUNC_LOG(String.Format("Data posting frequency exceeds 10 times in a one-minute span."));
					break;
				case (int)WiiUNexPlugin.WUNP_DATASTORE_GUIDELINE_TYPE.COMPLAETE_POST_OBJECT:
					WUNC_LOG(String.Format("Data update frequency exceeds 10 times in a one-minute span."));
					break;
				case (int)WiiUNexPlugin.WUNP_DATASTORE_GUIDELINE_TYPE.RATE_OBJECT:
					WUNC_LOG(String.Format("Rating frequency exceeds 10 times in a one-minute span."));
					break;
				case (int)WiiUNexPlugin.WUNP_DATASTORE_GUIDELINE_TYPE.CHANGE_EXPIRE_TIME:
					WUNC_LOG(String.Format("Expiration update frequency exceeds 10 times in a one-minute span."));
					break;
				case (int)WiiUNexPlugin.WUNP_DATASTORE_GUIDELINE_TYPE.PERPETUATION:
					WUNC_LOG(String.Format("Data perpetuation frequency exceeds 10 times in a one-minute span."));
					break;
				case (int)WiiUNexPlugin.WUNP_DATASTORE_GUIDELINE_TYPE.UNPERPETUATION:
					WUNC_LOG(String.Format("Data unperpetuation frequency exceeds 10 times in a one-minute span."));
					break;
				case (int)WiiUNexPlugin.WUNP_DATASTORE_GUIDELINE_TYPE.GET_PERSISTENCE_INFO:
					WUNC_LOG(String.Format("Persistence information retrieval frequency exceeds 10 times in a one-minute span."));
					break;
				default:
					break;
				}
			}
		}

		return isGuidelineError;
	}
}
