using System;
using UnityEngine;

public partial class WiiUNexPlugin : MonoBehaviour
{
	/// <summary>
	/// Async numbers of the data store requests. Each equals the native result number of its
	/// request, so a result can be matched by the number it carries.
	/// </summary>
	public const int ASYNCNUM_DATASTORE_SEARCHDATA = WUNP_ASYNCRESULT_NUM_SEARCHOBJECT;
	public const int ASYNCNUM_DATASTORE_GETDATA = WUNP_ASYNCRESULT_NUM_GETOBJECT;
	public const int ASYNCNUM_DATASTORE_DELETEDATA = WUNP_ASYNCRESULT_NUM_DELETEOBJECT;
	public const int ASYNCNUM_DATASTORE_GETMETA = WUNP_ASYNCRESULT_NUM_GETMETA;
	public const int ASYNCNUM_DATASTORE_GETPERSISTENCEINFO = WUNP_ASYNCRESULT_NUM_GETPERSISTENCEINFO;
	public const int ASYNCNUM_DATASTORE_GETRATING = WUNP_ASYNCRESULT_NUM_GETRATING;
	public const int ASYNCNUM_DATASTORE_RESETRATING = WUNP_ASYNCRESULT_NUM_RESETRATING;
	public const int ASYNCNUM_DATASTORE_RATING = WUNP_ASYNCRESULT_NUM_RATEOBJECT;
	public const int ASYNCNUM_DATASTORE_GETPASSWORDINFO = WUNP_ASYNCRESULT_NUM_GETPASSWORDINFO;

	/// <summary>
	/// The data store access kinds that the access-frequency guideline counts separately.
	/// </summary>
	public enum WUNP_DATASTORE_GUIDELINE_TYPE
	{
		SEARCH_OBJECT,
		GET_OBJECT,
		DELETE_OBJECT,
		GET_META,
		GET_PERSISTENCE_INFO,
		GET_RATING,
		RESET_RATING,
		RATE_OBJECT,
		CHANGE_META,
		CHANGE_EXPIRE_TIME,
		PREPARE_POST_OBJECT,
		COMPLAETE_POST_OBJECT,
		PERPETUATION,
		UNPERPETUATION
	}

	/// <summary>
	/// The NetZ and matchmaking calls, numbered as the native results that answer them.
	/// </summary>
	public enum WUNC_FUNC
	{
		NetZ_StartNATSessionAsync = WUNP_ASYNCRESULT_NUM_NATSESSIONSTART,
		NetZ_FinalizeAsync = WUNP_ASYNCRESULT_NUM_NETZTERMINATE,
		Matchmake_GetSessionURLsAsync = WUNP_ASYNCRESULT_NUM_GETSESSIONURLS,
		NetZ_JoinSessionAsync = WUNP_ASYNCRESULT_NUM_NETZJOINSESSION,
		NetZ_SendReliableAsync = WUNP_ASYNCRESULT_NUM_NETZRELIABLE
	}
}
