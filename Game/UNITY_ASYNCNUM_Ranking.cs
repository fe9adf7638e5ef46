/// <summary>
/// Async numbers of the ranking requests. Each equals the native result number of its request
/// (WiiUNexPlugin.WUNP_ASYNCRESULT_NUM_*), so a result can be matched by the number it carries.
/// </summary>
public static class UNITY_ASYNCNUM_Ranking
{
	public const int ASYNCNUM_RNKGETRANK = WiiUNexPlugin.WUNP_ASYNCRESULT_NUM_GETRANKING;
	public const int ASYNCNUM_RNKGETRANKPID = WiiUNexPlugin.WUNP_ASYNCRESULT_NUM_GETRANKINGBYPIDLIST;
	public const int ASYNCNUM_RNKGETRANKUID = WiiUNexPlugin.WUNP_ASYNCRESULT_NUM_GETRANKINGBYUIDLIST;
	public const int ASYNCNUM_RNKUPLOADSCORE = WiiUNexPlugin.WUNP_ASYNCRESULT_NUM_UPLOADSCORE;
	public const int ASYNCNUM_RNKDELETESCORE = WiiUNexPlugin.WUNP_ASYNCRESULT_NUM_DELETESCORE;
	public const int ASYNCNUM_RNKUPLOADCOMMONDATA = WiiUNexPlugin.WUNP_ASYNCRESULT_NUM_UPLOADCOMMONDATA;
	public const int ASYNCNUM_RNKGETCOMMONDATA = WiiUNexPlugin.WUNP_ASYNCRESULT_NUM_GETCOMMONDATA;
	public const int ASYNCNUM_RNKDELETECOMMONDATA = WiiUNexPlugin.WUNP_ASYNCRESULT_NUM_DELETECOMMONDATA;
	public const int ASYNCNUM_RNKGETSTATS = WiiUNexPlugin.WUNP_ASYNCRESULT_NUM_GETSTATS;
}
