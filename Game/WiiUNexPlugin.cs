/*
 * Declares, on a Unity MonoBehaviour, the constants and native entry points of the WiiUNexPlugin
 * library, covering login, data store objects, rankings, matchmaking, messaging and NetZ sessions.
 * Most entries return a bool and take a pair of ref codes, pNetErrCode and pReturnCode, which the
 * caller must assign first because C# requires definite assignment before passing by ref. Many
 * calls come as a blocking form that writes results through pointers or refs, and an Async form
 * that takes only inputs plus an asyncId. The only entries here that hand back a
 * WUNP_ASYNCRESULT_INT are the Update* polling entries. Structs and buffers travel as IntPtr, so
 * the caller owns their unmanaged memory.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;


public partial class WiiUNexPlugin : MonoBehaviour
{
	/// <summary>
	/// Being const, this value is copied into every assembly that reads it at compile time, so
	/// changing it means rebuilding those callers as well.
	/// </summary>
	public const int WUNP_VERSION = 19;
	/// <summary>
	/// Each field of this sentinel holds the largest legal value of its unit: year 9999, month 12,
	/// day 0x1F = 31, hour 0x17 = 23, minute 0x3B = 59, second 0x3B = 59. Together they form the
	/// last representable instant, not an impossible date. Every field alone is a legal value, so a
	/// real timestamp can only be told apart from the sentinel by comparing all six fields.
	/// </summary>
	public const short INVALID_DATE_TIME_YEAR = 9999;
	public const byte INVALID_DATE_TIME_MONTH = 12;
	public const byte INVALID_DATE_TIME_DAY = 0x1F;
	public const byte INVALID_DATE_TIME_HOUR = 0x17;
	public const byte INVALID_DATE_TIME_MINUTE = 0x3B;
	public const byte INVALID_DATE_TIME_SECOND = 0x3B;
	/// <summary>
	/// The async result kinds are grouped by hundreds for each service: 100s for login and unique
	/// ID, 200s messaging, 300s data store, 400s ranking, 500s matchmaking and 600s NAT and NetZ.
	/// Hex and decimal are mixed, so 0xC9 is 201 (SENDCHATBIN) and 0x12D is 301 (POSTOBJECT). -1
	/// marks no result. A new kind belongs inside its service's block so that the grouping still
	/// holds.
	/// </summary>
	public const int WUNP_ASYNCRESULT_NUM_NONE = -1;
	public const int WUNP_ASYNCRESULT_NUM_NGSLOGIN = 100;
	public const int WUNP_ASYNCRESULT_NUM_ACQUIRENEXUNIQUEID = 101;
	public const int WUNP_ASYNCRESULT_NUM_NGSLOGOUT = 102;
	public const int WUNP_ASYNCRESULT_NUM_SENDCHATTEXT = 200;
	public const int WUNP_ASYNCRESULT_NUM_SENDCHATBIN = 0xC9;
	public const int WUNP_ASYNCRESULT_NUM_SENDINSTANTTEXT = 0xCA;
	public const int WUNP_ASYNCRESULT_NUM_SENDINSTANTBIN = 0xCB;
	/// <summary>
	/// The data store block runs without gaps from 300 (POSTMETA) to 0x13C = 316 (GETPASSWORDINFO),
	/// which makes seventeen values.
	/// </summary>
	public const int WUNP_ASYNCRESULT_NUM_POSTMETA = 300;
	public const int WUNP_ASYNCRESULT_NUM_POSTOBJECT = 0x12D;
	public const int WUNP_ASYNCRESULT_NUM_COMPLETEPOSTOBJECT = 0x12E;
	public const int WUNP_ASYNCRESULT_NUM_SEARCHOBJECT = 0x12F;
	public const int WUNP_ASYNCRESULT_NUM_DELETEOBJECT = 0x130;
	public const int WUNP_ASYNCRESULT_NUM_UPDATEOBJECT = 0x131;
	public const int WUNP_ASYNCRESULT_NUM_GETOBJECT = 0x132;
	public const int WUNP_ASYNCRESULT_NUM_TOUCHOBJECT = 0x133;
	public const int WUNP_ASYNCRESULT_NUM_GETMETA = 0x134;
	public const int WUNP_ASYNCRESULT_NUM_CHANGEMETA = 0x135;
	public const int WUNP_ASYNCRESULT_NUM_RATEOBJECT = 0x136;
	public const int WUNP_ASYNCRESULT_NUM_GETRATING = 0x137;
	public const int WUNP_ASYNCRESULT_NUM_RESETRATING = 0x138;
	public const int WUNP_ASYNCRESULT_NUM_GETPERSISTENCEINFO = 0x139;
	public const int WUNP_ASYNCRESULT_NUM_PERPETUATEOBJECT = 0x13A;
	public const int WUNP_ASYNCRESULT_NUM_UNPERPETUATEOBJECT = 0x13B;
	public const int WUNP_ASYNCRESULT_NUM_GETPASSWORDINFO = 0x13C;
	/// <summary>
	/// 0x190 is 400, so the ranking block runs from 400 (UPLOADCOMMONDATA) to 0x19A = 410
	/// (CHANGEATTRIBUTES).
	/// </summary>
	public const int WUNP_ASYNCRESULT_NUM_UPLOADCOMMONDATA = 0x190;
	public const int WUNP_ASYNCRESULT_NUM_DELETECOMMONDATA = 0x191;
	public const int WUNP_ASYNCRESULT_NUM_GETCOMMONDATA = 0x192;
	public const int WUNP_ASYNCRESULT_NUM_UPLOADSCORE = 0x193;
	public const int WUNP_ASYNCRESULT_NUM_DELETESCORE = 0x194;
	public const int WUNP_ASYNCRESULT_NUM_GETRANKING = 0x195;
	public const int WUNP_ASYNCRESULT_NUM_GETRANKINGBYPIDLIST = 0x196;
	public const int WUNP_ASYNCRESULT_NUM_GETRANKINGBYUIDLIST = 0x197;
	public const int WUNP_ASYNCRESULT_NUM_GETAPPROXORDER = 0x198;
	public const int WUNP_ASYNCRESULT_NUM_GETSTATS = 0x199;
	public const int WUNP_ASYNCRESULT_NUM_CHANGEATTRIBUTES = 0x19A;
	/// <summary>
	/// The matchmaking block runs without gaps from 500 (AUTOMATCHMAKE) up to 0x210 = 528
	/// (GETSESSIONURLS).
	/// </summary>
	public const int WUNP_ASYNCRESULT_NUM_AUTOMATCHMAKE = 500;
	public const int WUNP_ASYNCRESULT_NUM_CREATEMATCHMAKESESSION = 0x1F5;
	public const int WUNP_ASYNCRESULT_NUM_UPDATEMATCHMAKESESSION = 0x1F6;
	public const int WUNP_ASYNCRESULT_NUM_BROWSEMATCHMAKESESSION = 0x1F7;
	public const int WUNP_ASYNCRESULT_NUM_BROWSEMATCHMAKESESSIONEX = 0x1F8;
	public const int WUNP_ASYNCRESULT_NUM_FINDBYID = 0x1F9;
	public const int WUNP_ASYNCRESULT_NUM_FINDBYOWNER = 0x1FA;
	public const int WUNP_ASYNCRESULT_NUM_JOINMATCHMAKESESSION = 0x1FB;
	public const int WUNP_ASYNCRESULT_NUM_ENDPARTICIPATION = 0x1FC;
	public const int WUNP_ASYNCRESULT_NUM_OPENPARTICIPATION = 0x1FD;
	public const int WUNP_ASYNCRESULT_NUM_CLOSEPARTICIPATION = 0x1FE;
	public const int WUNP_ASYNCRESULT_NUM_UNREGISTERGATHERING = 0x1FF;
	public const int WUNP_ASYNCRESULT_NUM_MODIFYMATCHMAKESESSIONATTRIBUTE = 0x200;
	public const int WUNP_ASYNCRESULT_NUM_UPDATEMATCHMAKESESSIONATTRIBUTE = 0x201;
	public const int WUNP_ASYNCRESULT_NUM_UPDATEAPPLICATIONBUFFER = 0x202;
	public const int WUNP_ASYNCRESULT_NUM_UPDATEPRIVACYSETTING = 0x203;
	public const int WUNP_ASYNCRESULT_NUM_GETPLAYINGSESSION = 0x204;
	public const int WUNP_ASYNCRESULT_NUM_GETDETAILEDPARTICIPANTS = 0x205;
	public const int WUNP_ASYNCRESULT_NUM_MIGRATEGATHERINGOWNERSHIP = 0x206;
	public const int WUNP_ASYNCRESULT_NUM_UPDATESESSIONHOST = 0x207;
	public const int WUNP_ASYNCRESULT_NUM_CREATEPERSISTENTGATHERING = 0x208;
	public const int WUNP_ASYNCRESULT_NUM_UPDATEPERSISTENTGATHERING = 0x209;
	public const int WUNP_ASYNCRESULT_NUM_FINDOFFICIALPERSISTENTGATHERING = 0x20A;
	public const int WUNP_ASYNCRESULT_NUM_FINDPERSISTENTGATHERINGBYGID = 0x20B;
	public const int WUNP_ASYNCRESULT_NUM_FINDPERSISTENTGATHERINGBYPID = 0x20C;
	public const int WUNP_ASYNCRESULT_NUM_JOINPERSISTENTGATHERING = 0x20D;
	public const int WUNP_ASYNCRESULT_NUM_UPDATENOTIFICATIONDATA = 0x20E;
	public const int WUNP_ASYNCRESULT_NUM_GETFRIENDNOTIFICATIONDATA = 0x20F;
	public const int WUNP_ASYNCRESULT_NUM_GETSESSIONURLS = 0x210;
	/// <summary>
	/// The NAT and NetZ block is 600 to 0x25B = 603. NETZTERMINATE is 0x259 = 601.
	/// </summary>
	public const int WUNP_ASYNCRESULT_NUM_NATSESSIONSTART = 600;
	public const int WUNP_ASYNCRESULT_NUM_NETZTERMINATE = 0x259;
	public const int WUNP_ASYNCRESULT_NUM_NETZJOINSESSION = 0x25A;
	public const int WUNP_ASYNCRESULT_NUM_NETZRELIABLE = 0x25B;
	/// <summary>
	/// Notification types are signed ints. -1 means none, then 0 to 0x10 = 16 follow in order, and
	/// MAX = 0x11 = 17 is one past the last. A valid type t therefore satisfies 0 &lt;= t &lt;
	/// WUNP_NOTIFICATION_TYPE_MAX, and MAX can size an array with one slot per type.
	/// </summary>
	public const int WUNP_NOTIFICATION_TYPE_NONE = -1;
	public const int WUNP_NOTIFICATION_TYPE_PARTICIPATE = 0;
	public const int WUNP_NOTIFICATION_TYPE_DISCONNECT = 1;
	public const int WUNP_NOTIFICATION_TYPE_ENDPARTICIPATION = 2;
	public const int WUNP_NOTIFICATION_TYPE_OWNERSSHIPCHANGE = 3;
	/// <summary>
	/// The eight game notification entries hold indexes 4 to 11 in this list. They are separate
	/// from the WUNP_GAMENOTIFICATIONTYPE1..8 codes further down, which are 101 to 108.
	/// </summary>
	public const int WUNP_NOTIFICATION_TYPE_GAMENOTIFICATION1 = 4;
	public const int WUNP_NOTIFICATION_TYPE_GAMENOTIFICATION2 = 5;
	public const int WUNP_NOTIFICATION_TYPE_GAMENOTIFICATION3 = 6;
	public const int WUNP_NOTIFICATION_TYPE_GAMENOTIFICATION4 = 7;
	public const int WUNP_NOTIFICATION_TYPE_GAMENOTIFICATION5 = 8;
	public const int WUNP_NOTIFICATION_TYPE_GAMENOTIFICATION6 = 9;
	public const int WUNP_NOTIFICATION_TYPE_GAMENOTIFICATION7 = 10;
	public const int WUNP_NOTIFICATION_TYPE_GAMENOTIFICATION8 = 11;
	public const int WUNP_NOTIFICATION_TYPE_GATHERINGUNREGISTERED = 12;
	public const int WUNP_NOTIFICATION_TYPE_HOSTCHANGE = 13;
	public const int WUNP_NOTIFICATION_TYPE_GAMENOTIFICATIONLOGOUT = 14;
	/// <summary>
	/// MESTEXT (15) and MESBIN (0x10 = 16) exist only in this int list. The uint
	/// WUNP_NOTIFICATION_NO_* list stops before them.
	/// </summary>
	public const int WUNP_NOTIFICATION_TYPE_MESTEXT = 15;
	public const int WUNP_NOTIFICATION_TYPE_MESBIN = 0x10;
	public const int WUNP_NOTIFICATION_TYPE_MAX = 0x11;
	/// <summary>
	/// These are the size limits for the direct stream. Unreliable sends are capped at 1250, while
	/// reliable sends and the overall maximum are both 32768. The gap between the two paths is
	/// about 26 to 1.
	/// </summary>
	public const uint WUNP_DIRECTSTREAM_UNRELIABLE_SENDDATASIZE = 1250;
	public const uint WUNP_DIRECTSTREAM_RELIABLE_SENDDATASIZE = 32768;
	public const uint WUNP_DIRECTSTREAM_MAXDATASIZE = 32768;
	/// <summary>
	/// These are bit flags for libFlag values and combine with OR, so SO | HTTP = 1 | 4 = 5. ALL is
	/// 0xFFFFFFFF, which sets all 32 bits, including bits that no constant here names. NONE (0)
	/// selects nothing.
	/// </summary>
	public const uint WUNP_LIB_NONE = 0;
	public const uint WUNP_LIB_SO = 1;
	public const uint WUNP_LIB_SSL = 2;
	public const uint WUNP_LIB_HTTP = 4;
	public const uint WUNP_LIB_ALL = 0xFFFFFFFF;
	/// <summary>
	/// This is the upper bound for a period value. DEFAULT_PERIOD further down (90) lies inside it.
	/// </summary>
	public const ushort MAX_PERIOD = 365;
	public const uint MAX_METABIN_SIZE = 1024;
	public const uint DATASTOREPERMISSION_RECIPIENTIDS_MAX = 100;
	/// <summary>
	/// Capacity limits: 128 playing-session results, 128 detailed-participant results, a match
	/// password length of 256 and 50 notification results.
	/// </summary>
	public const uint WUNP_MATCHMAKEPLAYINGSESSIONRESULT_MAX = 128;
	public const uint WUNP_MATCHMAKEDETAILPARTICIPANTSRESULT_MAX = 128;
	/// <summary>
	/// Search criteria kinds are a plain enumeration: 0 none, 1 normal, 2 range.
	/// </summary>
	public const uint WUNP_MATCHMAKESEARCHCRITERIA_TYPE_NONE = 0;
	public const uint WUNP_MATCHMAKESEARCHCRITERIA_TYPE_NORMAL = 1;
	public const uint WUNP_MATCHMAKESEARCHCRITERIA_TYPE_RANGE = 2;
	public const uint WUNP_MATCHMAKE_PASSWORD_MAX_LENGTH = 256;
	public const uint WUNP_MATCHMAKENOTIFICATIONRESULTMAX = 50;
	/// <summary>
	/// This is the unsigned twin of the notification type list for values 0 to 14, and it ends at
	/// MAX = 15. In the int list above, 15 is MESTEXT. In this list, 15 is only the end marker. A
	/// value of 15 therefore means different things in the two sets.
	/// </summary>
	public const uint WUNP_NOTIFICATION_NO_PARTICIPATE = 0;
	public const uint WUNP_NOTIFICATION_NO_DISCONNECT = 1;
	public const uint WUNP_NOTIFICATION_NO_ENDPARTICIPATION = 2;
	public const uint WUNP_NOTIFICATION_NO_OWNERSSHIPCHANGE = 3;
	public const uint WUNP_NOTIFICATION_NO_GAMENOTIFICATION1 = 4;
	public const uint WUNP_NOTIFICATION_NO_GAMENOTIFICATION2 = 5;
	public const uint WUNP_NOTIFICATION_NO_GAMENOTIFICATION3 = 6;
	public const uint WUNP_NOTIFICATION_NO_GAMENOTIFICATION4 = 7;
	public const uint WUNP_NOTIFICATION_NO_GAMENOTIFICATION5 = 8;
	public const uint WUNP_NOTIFICATION_NO_GAMENOTIFICATION6 = 9;
	public const uint WUNP_NOTIFICATION_NO_GAMENOTIFICATION7 = 10;
	public const uint WUNP_NOTIFICATION_NO_GAMENOTIFICATION8 = 11;
	public const uint WUNP_NOTIFICATION_NO_GATHERINGUNREGISTERED = 12;
	public const uint WUNP_NOTIFICATION_NO_HOSTCHANGE = 13;
	public const uint WUNP_NOTIFICATION_NO_GAMENOTIFICATIONLOGOUT = 14;
	public const uint WUNP_NOTIFICATION_NO_MAX = 15;
	/// <summary>
	/// Each GAMENOTIFICATION slot has a type code from 0x65 to 0x6C, that is 101 to 108.
	/// GAMENOTIFICATION1 is index 4 in the lists above but type 101 here, so converting between
	/// them means adding or subtracting 97. For example, GAMENOTIFICATION8 is index 11 and type
	/// 108.
	/// </summary>
	public const uint WUNP_GAMENOTIFICATIONTYPE1 = 0x65;
	public const uint WUNP_GAMENOTIFICATIONTYPE2 = 0x66;
	public const uint WUNP_GAMENOTIFICATIONTYPE3 = 0x67;
	public const uint WUNP_GAMENOTIFICATIONTYPE4 = 0x68;
	public const uint WUNP_GAMENOTIFICATIONTYPE5 = 0x69;
	public const uint WUNP_GAMENOTIFICATIONTYPE6 = 0x6A;
	public const uint WUNP_GAMENOTIFICATIONTYPE7 = 0x6B;
	public const uint WUNP_GAMENOTIFICATIONTYPE8 = 0x6C;
	/// <summary>
	/// The station player name length is 16.
	/// </summary>
	public const uint WUNP_STATION_PLAYER_NAME_LEN = 16;
	/// <summary>
	/// The invalid markers are zero for principal IDs, unique IDs, data IDs and passwords, so zero
	/// is never a usable ID of those kinds. For the data type, the marker is 0xFFFF = 65535, the
	/// ushort maximum, so a zero data type is not the invalid marker.
	/// </summary>
	public const uint INVALID_PRINCIPALID = 0;
	public const ulong INVALID_UNIQUEID = 0;
	public const ulong INVALID_DATAID = 0;
	public const ushort INVALID_DATA_TYPE = 0xFFFF;
	public const ulong INVALID_PASSWORD = 0;
	public const uint MAX_NAME_LENGTH = 64;
	/// <summary>
	/// Search result caps are 100 for normal searches and 20 for the ANY form. The ANY cap equals
	/// RESULTRANGE_DEFAULT_SIZE.
	/// </summary>
	public const uint MAX_SEARCH_RESULT_SIZE = 100;
	public const uint MAX_SEARCH_ANY_RESULT_SIZE = 20;
	/// <summary>
	/// NUM_TAG_SLOT and NUM_RATING_SLOT are both 16. RATING_SLOT_MAX = 15 is the highest slot
	/// index, so rating slots run from 0 to 15 and the slot count is that maximum plus one.
	/// </summary>
	public const uint NUM_TAG_SLOT = 16;
	public const uint RATING_SLOT_MAX = 15;
	public const uint NUM_RATING_SLOT = 16;
	public const uint MAX_TAG_LENGTH = 24;
	public const ushort DEFAULT_PERIOD = 90;
	/// <summary>
	/// The sentinel slot ID is 0xFFFF = 65535, the ushort maximum, which lies far outside the 16
	/// persistence slots, so it can never collide with a real slot index.
	/// </summary>
	public const ushort INVALID_PERSISTENCE_SLOT_ID = 0xFFFF;
	public const ushort NUM_PERSISTENCE_SLOT = 16;
	/// <summary>
	/// Permissions are a plain enumeration, not bit flags. SPECIFIED_FRIEND (4) is a fifth choice,
	/// not a combination of FRIEND (1) and SPECIFIED (2); that combination would give 3, which is
	/// PRIVATE.
	/// </summary>
	public const uint PERMISSION_PUBLIC = 0;
	public const uint PERMISSION_FRIEND = 1;
	public const uint PERMISSION_SPECIFIED = 2;
	public const uint PERMISSION_PRIVATE = 3;
	public const uint PERMISSION_SPECIFIED_FRIEND = 4;
	/// <summary>
	/// The rating flags are single bits starting at the third bit, so they OR together. For
	/// example, MODIFIABLE | DISABLE_SELF_RATING = 4 | 0x10 = 0x14 = 20.
	/// </summary>
	public const uint RATING_FLAG_MODIFIABLE = 4;
	public const uint RATING_FLAG_ROUND_MINUS = 8;
	public const uint RATING_FLAG_DISABLE_SELF_RATING = 0x10;
	/// <summary>
	/// The data flags are single bits from 1 to 0x40 and combine with OR. For example, NEED_REVIEW
	/// | USE_READ_LOCK | NEED_COMPLETION = 1 + 4 + 0x40 = 0x45 = 69. NONE is 0.
	/// </summary>
	public const uint DATA_FLAG_NONE = 0;
	public const uint DATA_FLAG_NEED_REVIEW = 1;
	public const uint DATA_FLAG_PERIOD_FROM_LAST_REFERRED = 2;
	public const uint DATA_FLAG_USE_READ_LOCK = 4;
	public const uint DATA_FLAG_USE_NOTIFICATION_ON_POST = 8;
	public const uint DATA_FLAG_USE_NOTIFICATION_ON_UPDATE = 0x10;
	public const uint DATA_FLAG_NOT_USE_FILESERVER = 0x20;
	public const uint DATA_FLAG_NEED_COMPLETION = 0x40;
	/// <summary>
	/// The status values 0, 2 and 5 leave gaps and are not bit masks, so they are compared by
	/// equality.
	/// </summary>
	public const uint DATA_STATUS_NONE = 0;
	public const uint DATA_STATUS_PENDING = 2;
	public const uint DATA_STATUS_REJECTED = 5;
	/// <summary>
	/// Search types run from 1 to 14 with no zero entry, so 0 is not a defined search type.
	/// </summary>
	public const uint SEARCH_TYPE_PUBLIC = 1;
	public const uint SEARCH_TYPE_SEND_FRIEND = 2;
	public const uint SEARCH_TYPE_SEND_SPECIFIED = 3;
	public const uint SEARCH_TYPE_SEND_SPECIFIED_FRIEND = 4;
	public const uint SEARCH_TYPE_SEND = 5;
	public const uint SEARCH_TYPE_FRIEND = 6;
	public const uint SEARCH_TYPE_RECEIVED_SPECIFIED = 7;
	public const uint SEARCH_TYPE_RECEIVED = 8;
	public const uint SEARCH_TYPE_PRIVATE = 9;
	public const uint SEARCH_TYPE_OWN = 10;
	public const uint SEARCH_TYPE_PUBLIC_EXCLUDE_FRIEND = 11;
	public const uint SEARCH_TYPE_OWN_PENDING = 12;
	public const uint SEARCH_TYPE_OWN_REJECTED = 13;
	public const uint SEARCH_TYPE_OWN_ALL = 14;
	/// <summary>
	/// Search targets are a plain enumeration from 0 to 2.
	/// </summary>
	public const uint SEARCH_TARGET_ANYBODY = 0;
	public const uint SEARCH_TARGET_FRIEND = 1;
	public const uint SEARCH_TARGET_EXCLUDE_SPECIFIED_IDS = 2;
	/// <summary>
	/// Columns 0 to 6 sort by a plain object field. The rating columns further down start at 0x40.
	/// </summary>
	public const uint SEARCH_SORT_COLUMN_DATAID = 0;
	public const uint SEARCH_SORT_COLUMN_SIZE = 1;
	public const uint SEARCH_SORT_COLUMN_NAME = 2;
	public const uint SEARCH_SORT_COLUMN_DATA_TYPE = 3;
	public const uint SEARCH_SORT_COLUMN_REFERRED_COUNT = 4;
	public const uint SEARCH_SORT_COLUMN_CREATED_TIME = 5;
	public const uint SEARCH_SORT_COLUMN_UPDATED_TIME = 6;
	/// <summary>
	/// A rating sort column is 0x40 plus the slot number, which gives 64 to 79. Slot 5, for
	/// example, sorts by 0x45 = 69.
	/// </summary>
	public const uint SEARCH_SORT_COLUMN_RATING0 = 0x40;
	public const uint SEARCH_SORT_COLUMN_RATING1 = 0x41;
	public const uint SEARCH_SORT_COLUMN_RATING2 = 0x42;
	public const uint SEARCH_SORT_COLUMN_RATING3 = 0x43;
	public const uint SEARCH_SORT_COLUMN_RATING4 = 0x44;
	public const uint SEARCH_SORT_COLUMN_RATING5 = 0x45;
	public const uint SEARCH_SORT_COLUMN_RATING6 = 0x46;
	public const uint SEARCH_SORT_COLUMN_RATING7 = 0x47;
	public const uint SEARCH_SORT_COLUMN_RATING8 = 0x48;
	public const uint SEARCH_SORT_COLUMN_RATING9 = 0x49;
	public const uint SEARCH_SORT_COLUMN_RATING10 = 0x4A;
	public const uint SEARCH_SORT_COLUMN_RATING11 = 0x4B;
	public const uint SEARCH_SORT_COLUMN_RATING12 = 0x4C;
	public const uint SEARCH_SORT_COLUMN_RATING13 = 0x4D;
	public const uint SEARCH_SORT_COLUMN_RATING14 = 0x4E;
	public const uint SEARCH_SORT_COLUMN_RATING15 = 0x4F;
	/// <summary>
	/// An average column is 0x60 plus the slot number, which gives 96 to 111, so slot 5 averaged is
	/// 0x65 = 101. The decimal entries 100 and 110 in this run equal 0x64 and 0x6E, so the sequence
	/// stays unbroken.
	/// </summary>
	public const uint SEARCH_SORT_COLUMN_RATING_AVERAGE0 = 0x60;
	public const uint SEARCH_SORT_COLUMN_RATING_AVERAGE1 = 0x61;
	public const uint SEARCH_SORT_COLUMN_RATING_AVERAGE2 = 0x62;
	public const uint SEARCH_SORT_COLUMN_RATING_AVERAGE3 = 0x63;
	public const uint SEARCH_SORT_COLUMN_RATING_AVERAGE4 = 100;
	public const uint SEARCH_SORT_COLUMN_RATING_AVERAGE5 = 0x65;
	public const uint SEARCH_SORT_COLUMN_RATING_AVERAGE6 = 0x66;
	public const uint SEARCH_SORT_COLUMN_RATING_AVERAGE7 = 0x67;
	public const uint SEARCH_SORT_COLUMN_RATING_AVERAGE8 = 0x68;
	public const uint SEARCH_SORT_COLUMN_RATING_AVERAGE9 = 0x69;
	public const uint SEARCH_SORT_COLUMN_RATING_AVERAGE10 = 0x6A;
	public const uint SEARCH_SORT_COLUMN_RATING_AVERAGE11 = 0x6B;
	public const uint SEARCH_SORT_COLUMN_RATING_AVERAGE12 = 0x6C;
	public const uint SEARCH_SORT_COLUMN_RATING_AVERAGE13 = 0x6D;
	public const uint SEARCH_SORT_COLUMN_RATING_AVERAGE14 = 110;
	public const uint SEARCH_SORT_COLUMN_RATING_AVERAGE15 = 0x6F;
	/// <summary>
	/// The sort order is 0 for ascending and 1 for descending.
	/// </summary>
	public const uint SEARCH_SORT_ORDER_ASC = 0;
	public const uint SEARCH_SORT_ORDER_DESC = 1;
	/// <summary>
	/// The result flags are bits that select the extra parts returned. TAGS | RATINGS | METABINARY
	/// = 7, and adding PERMITTED_IDS gives 15.
	/// </summary>
	public const uint RESULT_FLAG_TAGS = 1;
	public const uint RESULT_FLAG_RATINGS = 2;
	public const uint RESULT_FLAG_METABINARY = 4;
	public const uint RESULT_FLAG_PERMITTED_IDS = 8;
	/// <summary>
	/// The total-count modes are a plain enumeration from 0 to 2.
	/// </summary>
	public const uint SEARCH_RESULT_TOTAL_EXACT = 0;
	public const uint SEARCH_RESULT_TOTAL_MINIMUM = 1;
	public const uint SEARCH_RESULT_TOTAL_ESTIMATE = 2;
	/// <summary>
	/// All 32 bits are set here, which is uint.MaxValue = 4294967295, the largest value the type
	/// can hold.
	/// </summary>
	public const uint RESULTRANGE_ANY_OFFSET = 0xFFFFFFFF;
	public const uint RESULTRANGE_DEFAULT_SIZE = 20;
	/// <summary>
	/// The ten modification bits run from 0x1 to 0x200 and combine with OR. For example, NAME |
	/// TAGS = 0x21 = 33. NONE is 0.
	/// </summary>
	public const uint MODIFICATION_FLAG_NONE = 0;
	public const uint MODIFICATION_FLAG_NAME = 1;
	public const uint MODIFICATION_FLAG_ACCESS_PERMISSION = 2;
	public const uint MODIFICATION_FLAG_UPDATE_PERMISSION = 4;
	public const uint MODIFICATION_FLAG_PERIOD = 8;
	public const uint MODIFICATION_FLAG_METABINARY = 0x10;
	public const uint MODIFICATION_FLAG_TAGS = 0x20;
	public const uint MODIFICATION_FLAG_UPDATED_TIME = 0x40;
	public const uint MODIFICATION_FLAG_DATA_TYPE = 0x80;
	public const uint MODIFICATION_FLAG_REFERRED_CNT = 0x100;
	public const uint MODIFICATION_FLAG_STATUS = 0x200;
	/// <summary>
	/// The comparison bits match the modification bits only from NAME to TAGS. Because there is no
	/// UPDATED_TIME comparison, DATA_TYPE is 0x40 here but 0x80 above, REFERRED_CNT is 0x80 against
	/// 0x100, and STATUS is 0x100 against 0x200. A modification mask therefore cannot be reused as
	/// a comparison mask.
	/// </summary>
	public const uint COMPARISON_FLAG_NONE = 0;
	public const uint COMPARISON_FLAG_NAME = 1;
	public const uint COMPARISON_FLAG_ACCESS_PERMISSION = 2;
	public const uint COMPARISON_FLAG_UPDATE_PERMISSION = 4;
	public const uint COMPARISON_FLAG_PERIOD = 8;
	public const uint COMPARISON_FLAG_METABINARY = 0x10;
	public const uint COMPARISON_FLAG_TAGS = 0x20;
	public const uint COMPARISON_FLAG_DATA_TYPE = 0x40;
	public const uint COMPARISON_FLAG_REFERRED_CNT = 0x80;
	public const uint COMPARISON_FLAG_STATUS = 0x100;
	/// <summary>
	/// ALL = 0xFFFF sets the low 16 bits. That covers every comparison bit above, the highest being
	/// 0x100, plus bits that have no name.
	/// </summary>
	public const uint COMPARISON_FLAG_ALL = 0xFFFF;
	/// <summary>
	/// This constant is a byte, so 0xFF = 255 is also the largest value its type can hold.
	/// </summary>
	public const byte MAX_COMMON_DATA_SIZE = 0xFF;
	/// <summary>
	/// This is the upper bound for a range ranking order, 1000.
	/// </summary>
	public const uint MAX_RANGE_RANKING_ORDER = 1000;
	/// <summary>
	/// The byte order and update mode pairs each use only 0 and 1.
	/// </summary>
	public const byte ORDER_BY_ASC = 0;
	public const byte ORDER_BY_DESC = 1;
	public const byte UPDATE_MODE_NORMAL = 0;
	public const byte UPDATE_MODE_DELETE_OLD = 1;
	/// <summary>
	/// Ranking modes are a plain enumeration from 0 to 4.
	/// </summary>
	public const uint RANKING_MODE_RANGE = 0;
	public const uint RANKING_MODE_NEAR = 1;
	public const uint RANKING_MODE_FRIEND_RANGE = 2;
	public const uint RANKING_MODE_FRIEND_NEAR = 3;
	public const uint RANKING_MODE_USER = 4;
	public const byte ORDER_CALCULATION_113 = 0;
	public const byte ORDER_CALCULATION_123 = 1;
	/// <summary>
	/// Filter group indexes run from 0 to 3. NONE is 0xFF = 255, the byte maximum, so it cannot be
	/// mistaken for a group index.
	/// </summary>
	public const byte FILTER_GROUP_INDEX_0 = 0;
	public const byte FILTER_GROUP_INDEX_1 = 1;
	public const byte FILTER_GROUP_INDEX_2 = 2;
	public const byte FILTER_GROUP_INDEX_3 = 3;
	public const byte FILTER_GROUP_INDEX_NONE = 0xFF;
	/// <summary>
	/// Time scopes: two custom scopes, 0 and 1, and ALL as 2.
	/// </summary>
	public const byte TIME_SCOPE_CUSTOM_0 = 0;
	public const byte TIME_SCOPE_CUSTOM_1 = 1;
	public const byte TIME_SCOPE_ALL = 2;
	/// <summary>
	/// The stats flags are single bits. TOTAL | SUM | AVERAGE = 1 + 2 + 0x10 = 0x13 = 19, and all
	/// five together give 0x1F = 31.
	/// </summary>
	public const uint STATS_FLAG_TOTAL = 1;
	public const uint STATS_FLAG_SUM = 2;
	public const uint STATS_FLAG_MIN = 4;
	public const uint STATS_FLAG_MAX = 8;
	public const uint STATS_FLAG_AVERAGE = 0x10;
	/// <summary>
	/// These are byte-typed group bits 1, 2, 4 and 8, plus PARAM = 0x10. They share the
	/// MODIFICATION_FLAG_ prefix with the uint data store set above, where 0x10 means METABINARY,
	/// so the two sets must not be mixed. All five together give 0x1F.
	/// </summary>
	public const byte MODIFICATION_FLAG_GROUP0 = 1;
	public const byte MODIFICATION_FLAG_GROUP1 = 2;
	public const byte MODIFICATION_FLAG_GROUP2 = 4;
	public const byte MODIFICATION_FLAG_GROUP3 = 8;
	public const byte MODIFICATION_FLAG_PARAM = 0x10;
	/// <summary>
	/// Gathering ID 0 is the invalid marker. A session has six attribute values.
	/// </summary>
	public const uint INVALID_GATHERINGID = 0;
	public const uint NUM_MATCHMAKE_SESSION_ATTRIBUTES = 6;
	/// <summary>
	/// The matchmaking string limit is 256 and the buffer limit is 512. The P2P signature key limit
	/// is 32.
	/// </summary>
	public const uint MATCHMAKE_STRING_MAX_LENGTH = 256;
	public const uint MATCHMAKE_BUFFER_MAX_LENGTH = 512;
	public const uint MAX_P2P_SIGNATURE_KEY_LEN = 32;
	/// <summary>
	/// The usable system types are 1 to 6. INVALID is 0 and END = 7 is one past the last, so a
	/// valid type t satisfies INVALID &lt; t &lt; END.
	/// </summary>
	public const uint MATCHMAKE_SYSTEM_TYPE_INVALID = 0;
	public const uint MATCHMAKE_SYSTEM_TYPE_ANYBODY = 1;
	public const uint MATCHMAKE_SYSTEM_TYPE_FRIEND = 2;
	public const uint MATCHMAKE_SYSTEM_TYPE_FRIEND_INVITE = 3;
	public const uint MATCHMAKE_SYSTEM_TYPE_ANYBODY_INVITE = 4;
	public const uint MATCHMAKE_SYSTEM_TYPE_PERSISTENT_GATHERING = 5;
	public const uint MATCHMAKE_SYSTEM_TYPE_OLV_COMMUNITY = 6;
	public const uint MATCHMAKE_SYSTEM_TYPE_END = 7;
	/// <summary>
	/// MigrateOwner (16 = 0x10), NoPersistentParticipation (0x40 = 64) and AllowNoParticipant (0x80
	/// = 128) are distinct single bits. All three OR together to 0xD0 = 208.
	/// </summary>
	public const uint MigrateOwner = 16;
	public const uint NoPersistentParticipation = 0x40;
	public const uint AllowNoParticipant = 0x80;
	/// <summary>
	/// This is a two-way choice: 0 closes on owner migration and 1 does not.
	/// </summary>
	public const uint CloseOnOwnerMigration = 0;
	public const uint WithoutClose = 1;
	/// <summary>
	/// Selection methods are a plain enumeration from 0 to 4.
	/// </summary>
	public const uint MATCHMAKE_SELECTION_METHOD_RANDOM = 0;
	public const uint MATCHMAKE_SELECTION_METHOD_NEAREST_NEIGHBOR = 1;
	public const uint MATCHMAKE_SELECTION_METHOD_BROADEN_RANGE = 2;
	public const uint MATCHMAKE_SELECTION_METHOD_PROGRESS_SCORE = 3;
	public const uint MATCHMAKE_SELECTION_METHOD_BROADEN_RANGE_WITH_PROGRESS_SCORE = 4;
	/// <summary>
	/// Persistent gathering types: 0 open, 1 password-locked, 2 official.
	/// </summary>
	public const uint MATCHMAKE_PERSISTENTGATHERINGTYPE_OPEN = 0;
	public const uint MATCHMAKE_PERSISTENTGATHERINGTYPE_PASSWORDLOCKED = 1;
	public const uint MATCHMAKE_PERSISTENTGATHERINGTYPE_OFFICIAL = 2;
	/// <summary>
	/// The messaging limits are 256 for strings and 512 for binary payloads.
	/// </summary>
	public const uint MESSAGING_STRING_MAX_LENGTH = 256;
	public const uint MESSAGING_BINARY_MAX_SIZE = 512;
	/// <summary>
	/// These are topology values 0, 1 and 2 for a uint topology argument such as the one
	/// NetZ_Initialize takes.
	/// </summary>
	public const uint Peer2Peer = 0;
	public const uint ClientServer = 1;
	public const uint Hybrid = 2;

	/// <summary>
	/// Every entry in this class binds to an export of the native module WiiUNexPlugin. A bool
	/// return is marshalled by default as a 4-byte BOOL, so the native function must return a
	/// 32-bit integer in which nonzero means true. This entry takes no arguments and reports only
	/// that bool.
	/// </summary>
	[DllImport("WiiUNexPlugin")]
	public static extern bool UpdateNexPlugin();
	/// <summary>
	/// The caller's WUNP_ASYNCRESULT_INT is passed by reference, so the native side can write into
	/// that variable directly. This form carries no notification struct.
	/// </summary>
	[DllImport("WiiUNexPlugin")]
	public static extern bool UpdateNexPluginForAsync(ref WUNP_ASYNCRESULT_INT pAsyncResult);
	/// <summary>
	/// This form fills only a WUNP_NOTIFICATION_INT and carries no async result.
	/// </summary>
	[DllImport("WiiUNexPlugin")]
	public static extern bool UpdateExNexPlugin(ref WUNP_NOTIFICATION_INT pNotification);
	/// <summary>
	/// This form fills both the notification and the async result in one call. The variables passed
	/// must already be assigned.
	/// </summary>
	[DllImport("WiiUNexPlugin")]
	public static extern bool UpdateExtNexPlugin(ref WUNP_NOTIFICATION_INT pNotification, ref WUNP_ASYNCRESULT_INT pAsyncResult);
	/// <summary>
	/// This is the widest polling form: it writes the notification, async result, station and
	/// direct stream structs plus both codes. All six refs must be definitely assigned before the
	/// call.
	/// </summary>
	[DllImport("WiiUNexPlugin")]
	public static extern bool UpdateExtNexPluginDX(ref WUNP_NOTIFICATION_INT pNotification, ref WUNP_ASYNCRESULT_INT pAsyncResult, ref WUNP_STATION_INT pStation, ref WUNP_DIRECTSTREAM_INT pDirectStream, ref uint pNetErrCode, ref int pReturnCode);

	/// <summary>
	/// The C# compiler inserts the default WUNP_LIB_ALL at each call site, so SetLibFlag() with no
	/// argument passes 0xFFFFFFFF to the native code.
	/// </summary>
	[DllImport("WiiUNexPlugin")]
	public static extern void SetLibFlag(uint libFlag = WUNP_LIB_ALL);
	[DllImport("WiiUNexPlugin")]
	public static extern uint GetLibFlag();
	[DllImport("WiiUNexPlugin")]
	public static extern bool IsInitializedNex();
	/// <summary>
	/// Unlike SetLibFlag, the libFlag bits here have no default and must be given. The two sizes
	/// are plain uint values.
	/// </summary>
	[DllImport("WiiUNexPlugin")]
	public static extern bool InitializeNex(uint memSize, uint reserveMemSize, uint libFlag, ref uint pNetErrCode, ref int pReturnCode);
	/// <summary>
	/// This call also takes libFlag, using the same WUNP_LIB_* bits as initialisation.
	/// </summary>
	[DllImport("WiiUNexPlugin")]
	public static extern bool FinalizeNex(uint libFlag, ref uint pNetErrCode, ref int pReturnCode);


	[DllImport("WiiUNexPlugin")]
	public static extern bool IsNGSLogined();
	/// <summary>
	/// principalId is a ref, so it must be assigned first. INVALID_PRINCIPALID (0) is a natural
	/// starting value.
	/// </summary>
	[DllImport("WiiUNexPlugin")]
	public static extern bool NGSLogin(WUNP_NGSINFO info, ref uint principalId, ref uint pNetErrCode, ref int pReturnCode);
	/// <summary>
	/// The Int suffix only renames the C# method. EntryPoint still binds it to the export
	/// NGSLoginAsync, which leaves that name free for another member of this partial class. Being
	/// private, it can only be reached from inside the class. It has no principalId ref, so it
	/// yields no ID directly.
	/// </summary>
	[DllImport("WiiUNexPlugin", EntryPoint = "NGSLoginAsync")]
	private static extern bool NGSLoginAsyncInt(WUNP_NGSINFO info, ref uint pNetErrCode, ref int pReturnCode, uint asyncId);
	/// <summary>
	/// The ulong ref is typically started at INVALID_UNIQUEID (0).
	/// </summary>
	[DllImport("WiiUNexPlugin")]
	public static extern bool GetNexUniqueID(ref ulong pNexUniqueId, ref uint pNetErrCode, ref int pReturnCode);
	/// <summary>
	/// The only argument is asyncId, so this form carries no error codes at all.
	/// </summary>
	[DllImport("WiiUNexPlugin", EntryPoint = "GetNexUniqueIDAsync")]
	private static extern bool GetNexUniqueIDAsyncInt(uint asyncId);
	[DllImport("WiiUNexPlugin")]
	public static extern bool NGSLogout(ref uint pNetErrCode, ref int pReturnCode);
	/// <summary>
	/// Unlike the other async forms here, the logout form keeps both ref codes alongside the
	/// asyncId.
	/// </summary>
	[DllImport("WiiUNexPlugin", EntryPoint = "NGSLogoutAsync")]
	private static extern bool NGSLogoutAsyncInt(ref uint pNetErrCode, ref int pReturnCode, uint asyncId);

	/// <summary>
	/// Parameter structs cross as IntPtr, so the caller must place each one in unmanaged memory,
	/// for example with Marshal.AllocHGlobal and Marshal.StructureToPtr, and free it afterwards.
	/// pDataID is likewise a pointer into memory the caller supplies, not a ref.
	/// </summary>
	[DllImport("WiiUNexPlugin", EntryPoint = "DataStore_PostMeta")]
	private static extern bool DataStore_PostMetaInt(IntPtr pUpParam, IntPtr pDataID, ref uint pNetErrCode, ref int pReturnCode);
	[DllImport("WiiUNexPlugin", EntryPoint = "DataStore_PostMetaAsync")]
	private static extern bool DataStore_PostMetaAsyncInt(IntPtr pUpParam, uint asyncId);
	/// <summary>
	/// Like PostMeta, but this call also passes the payload through pUpBuf.
	/// </summary>
	[DllImport("WiiUNexPlugin", EntryPoint = "DataStore_PostObject")]
	private static extern bool DataStore_PostObjectInt(IntPtr pUpParam, IntPtr pUpBuf, IntPtr pDataID, ref uint pNetErrCode, ref int pReturnCode);
	[DllImport("WiiUNexPlugin", EntryPoint = "DataStore_PostObjectAsync")]
	private static extern bool DataStore_PostObjectAsyncInt(IntPtr pUpParam, IntPtr pUpBuf, uint asyncId);
	/// <summary>
	/// An IntPtr carries no length, so the entry count travels separately in dataIdListCount and
	/// must match what pDataIdList points to.
	/// </summary>
	[DllImport("WiiUNexPlugin", EntryPoint = "DataStore_CompleteSuspendedPostObject")]
	private static extern bool DataStore_CompleteSuspendedPostObjectInt(IntPtr pDataIdList, uint dataIdListCount, ref uint pNetErrCode, ref int pReturnCode);
	[DllImport("WiiUNexPlugin", EntryPoint = "DataStore_CompleteSuspendedPostObjectAsync")]
	private static extern bool DataStore_CompleteSuspendedPostObjectAsyncInt(IntPtr pDataIdList, uint dataIdListCount, uint asyncId);
	/// <summary>
	/// The search parameters and the result block are both caller-supplied pointers. The async form
	/// passes only the search parameters.
	/// </summary>
	[DllImport("WiiUNexPlugin", EntryPoint = "DataStore_SearchObject")]
	private static extern bool DataStore_SearchObjectInt(IntPtr pSearchParam, IntPtr pResultParam, ref uint pNetErrCode, ref int pReturnCode);
	[DllImport("WiiUNexPlugin", EntryPoint = "DataStore_SearchObjectAsync")]
	private static extern bool DataStore_SearchObjectAsyncInt(IntPtr pSearchParam, uint asyncId);
	[DllImport("WiiUNexPlugin", EntryPoint = "DataStore_DeleteObject")]
	private static extern bool DataStore_DeleteObjectInt(IntPtr pDelParam, ref uint pNetErrCode, ref int pReturnCode);
	[DllImport("WiiUNexPlugin", EntryPoint = "DataStore_DeleteObjectAsync")]
	private static extern bool DataStore_DeleteObjectAsyncInt(IntPtr pDelParam, uint asyncId);
	[DllImport("WiiUNexPlugin", EntryPoint = "DataStore_UpdateObject")]
	private static extern bool DataStore_UpdateObjectInt(IntPtr pUpdateParam, IntPtr pUpBuf, ref uint pNetErrCode, ref int pReturnCode);
	[DllImport("WiiUNexPlugin", EntryPoint = "DataStore_UpdateObjectAsync")]
	private static extern bool DataStore_UpdateObjectAsyncInt(IntPtr pUpdateParam, IntPtr pUpBuf, uint asyncId);
	/// <summary>
	/// The caller supplies pGetBuf sized by getBufSize and a pWrittenSize pointer. The async form
	/// passes getBufSize but no buffer.
	/// </summary>
	[DllImport("WiiUNexPlugin", EntryPoint = "DataStore_GetObject")]
	private static extern bool DataStore_GetObjectInt(IntPtr pGetParam, IntPtr pGetBuf, uint getBufSize, IntPtr pWrittenSize, ref uint pNetErrCode, ref int pReturnCode);
	[DllImport("WiiUNexPlugin", EntryPoint = "DataStore_GetObjectAsync")]
	private static extern bool DataStore_GetObjectAsyncInt(IntPtr pGetParam, uint getBufSize, uint asyncId);
	[DllImport("WiiUNexPlugin", EntryPoint = "DataStore_TouchObject")]
	private static extern bool DataStore_TouchObjectInt(IntPtr pTouchParam, ref uint pNetErrCode, ref int pReturnCode);
	[DllImport("WiiUNexPlugin", EntryPoint = "DataStore_TouchObjectAsync")]
	private static extern bool DataStore_TouchObjectAsyncInt(IntPtr pTouchParam, uint asyncId);
	[DllImport("WiiUNexPlugin", EntryPoint = "DataStore_GetMeta")]
	private static extern bool DataStore_GetMetaInt(IntPtr pGetMetaParam, IntPtr pResult, ref uint pNetErrCode, ref int pReturnCode);
	[DllImport("WiiUNexPlugin", EntryPoint = "DataStore_GetMetaAsync")]
	private static extern bool DataStore_GetMetaAsyncInt(IntPtr pGetMetaParam, uint asyncId);
	[DllImport("WiiUNexPlugin", EntryPoint = "DataStore_ChangeMeta")]
	private static extern bool DataStore_ChangeMetaInt(IntPtr pChangeMetaParam, ref uint pNetErrCode, ref int pReturnCode);
	[DllImport("WiiUNexPlugin", EntryPoint = "DataStore_ChangeMetaAsync")]
	private static extern bool DataStore_ChangeMetaAsyncInt(IntPtr pChangeMetaParam, uint asyncId);
	/// <summary>
	/// Rating involves three pointers: the target, the rate parameters and a result block. The
	/// async form drops the result.
	/// </summary>
	[DllImport("WiiUNexPlugin", EntryPoint = "DataStore_RateObject")]
	private static extern bool DataStore_RateObjectInt(IntPtr pTarget, IntPtr pRateParam, IntPtr pResult, ref uint pNetErrCode, ref int pReturnCode);
	[DllImport("WiiUNexPlugin", EntryPoint = "DataStore_RateObjectAsync")]
	private static extern bool DataStore_RateObjectAsyncInt(IntPtr pTarget, IntPtr pRateParam, uint asyncId);
	/// <summary>
	/// accessPassword follows the two ref codes here. P/Invoke matches arguments by position, not
	/// by name, so reordering any of these declarations silently misaligns the native call.
	/// </summary>
	[DllImport("WiiUNexPlugin", EntryPoint = "DataStore_GetRating")]
	private static extern bool DataStore_GetRatingInt(IntPtr pTarget, IntPtr pResult, ref uint pNetErrCode, ref int pReturnCode, ulong accessPassword);
	[DllImport("WiiUNexPlugin", EntryPoint = "DataStore_GetRatingAsync")]
	private static extern bool DataStore_GetRatingAsyncInt(IntPtr pTarget, ulong accessPassword, uint asyncId);
	[DllImport("WiiUNexPlugin", EntryPoint = "DataStore_ResetRating")]
	private static extern bool DataStore_ResetRatingInt(IntPtr pTarget, ref uint pNetErrCode, ref int pReturnCode, ulong accessPassword);
	[DllImport("WiiUNexPlugin", EntryPoint = "DataStore_ResetRatingAsync")]
	private static extern bool DataStore_ResetRatingAsyncInt(IntPtr pTarget, ulong accessPassword, uint asyncId);
	/// <summary>
	/// The slot is a ushort. INVALID_PERSISTENCE_SLOT_ID (0xFFFF) and NUM_PERSISTENCE_SLOT (16) are
	/// the related constants.
	/// </summary>
	[DllImport("WiiUNexPlugin", EntryPoint = "DataStore_GetPersistenceInfo")]
	private static extern bool DataStore_GetPersistenceInfoInt(uint principalId, ushort slotId, IntPtr pResult, ref uint pNetErrCode, ref int pReturnCode);
	[DllImport("WiiUNexPlugin", EntryPoint = "DataStore_GetPersistenceInfoAsync")]
	private static extern bool DataStore_GetPersistenceInfoAsyncInt(uint principalId, ushort slotId, uint asyncId);
	/// <summary>
	/// deleteFlag defaults to true here but to false in DataStore_UnperpetuateObject, so omitting
	/// the flag in the two blocking calls picks opposite values. The async forms have no default.
	/// The bool crosses as a 4-byte BOOL.
	/// </summary>
	[DllImport("WiiUNexPlugin")]
	public static extern bool DataStore_PerpetuateObject(ushort slotId, ulong dataId, ref uint pNetErrCode, ref int pReturnCode, bool deleteFlag = true);
	[DllImport("WiiUNexPlugin", EntryPoint = "DataStore_PerpetuateObjectAsync")]
	private static extern bool DataStore_PerpetuateObjectAsyncInt(ushort slotId, ulong dataId, bool deleteFlag, uint asyncId);
	[DllImport("WiiUNexPlugin")]
	public static extern bool DataStore_UnperpetuateObject(ushort slotId, ref uint pNetErrCode, ref int pReturnCode, bool deleteFlag = false);
	[DllImport("WiiUNexPlugin", EntryPoint = "DataStore_UnperpetuateObjectAsync")]
	private static extern bool DataStore_UnperpetuateObjectAsyncInt(ushort slotId, bool deleteFlag, uint asyncId);
	/// <summary>
	/// The data ID is passed by value as a ulong. The result comes back through pResult.
	/// </summary>
	[DllImport("WiiUNexPlugin", EntryPoint = "DataStore_GetPasswordInfo")]
	private static extern bool DataStore_GetPasswordInfoInt(ulong dataId, IntPtr pResult, ref uint pNetErrCode, ref int pReturnCode);
	[DllImport("WiiUNexPlugin", EntryPoint = "DataStore_GetPasswordInfoAsync")]
	private static extern bool DataStore_GetPasswordInfoAsyncInt(ulong dataId, uint asyncId);

	/// <summary>
	/// The blocking matchmaking calls take caller pointers for the result, the session key and the
	/// message string pStrMsg. Because pStrMsg is an IntPtr, no string marshalling happens, and the
	/// caller must build the unmanaged string, for example with Marshal.StringToHGlobalUni or
	/// StringToHGlobalAnsi.
	/// </summary>
	[DllImport("WiiUNexPlugin", EntryPoint = "Matchmake_AutoMatchmake")]
	private static extern bool Matchmake_AutoMatchmakeInt(IntPtr pSrcParam, IntPtr pResult, IntPtr pSessionKey, IntPtr pStrMsg, ref uint pNetErrCode, ref int pReturnCode);
	[DllImport("WiiUNexPlugin", EntryPoint = "Matchmake_AutoMatchmakeAsync")]
	private static extern bool Matchmake_AutoMatchmakeAsyncInt(IntPtr pSrcParam, IntPtr pStrMsg, uint asyncId);
	/// <summary>
	/// Both a search parameter block and a create parameter block are passed in one call.
	/// </summary>
	[DllImport("WiiUNexPlugin", EntryPoint = "Matchmake_AutoSearchMatchmake")]
	private static extern bool Matchmake_AutoSearchMatchmakeInt(IntPtr pSearchParam, IntPtr pCreateParam, IntPtr pResult, IntPtr pSessionKey, IntPtr pStrMsg, ref uint pNetErrCode, ref int pReturnCode);
	[DllImport("WiiUNexPlugin", EntryPoint = "Matchmake_AutoSearchMatchmakeAsync")]
	private static extern bool Matchmake_AutoSearchMatchmakeAsyncInt(IntPtr pSearchParam, IntPtr pCreateParam, IntPtr pStrMsg, uint asyncId);
	/// <summary>
	/// The blocking form returns the gathering ID through a ref uint. The async form has no ID
	/// output.
	/// </summary>
	[DllImport("WiiUNexPlugin", EntryPoint = "Matchmake_CreateSession")]
	private static extern bool Matchmake_CreateSessionInt(IntPtr pSrcParam, ref uint pGatheringId, IntPtr pSessionKey, IntPtr pStrMsg, ref uint pNetErrCode, ref int pReturnCode);
	[DllImport("WiiUNexPlugin", EntryPoint = "Matchmake_CreateSessionAsync")]
	private static extern bool Matchmake_CreateSessionAsyncInt(IntPtr pCreateParam, IntPtr pStrMsg, uint asyncId);
	[DllImport("WiiUNexPlugin", EntryPoint = "Matchmake_UpdateSession")]
	private static extern bool Matchmake_UpdateSessionInt(IntPtr pUpdateParam, ref uint pNetErrCode, ref int pReturnCode);
	[DllImport("WiiUNexPlugin", EntryPoint = "Matchmake_UpdateSessionAsync")]
	private static extern bool Matchmake_UpdateSessionAsyncInt(IntPtr pUpdateParam, uint asyncId);
	/// <summary>
	/// The search parameters are paired with a pRange pointer. The EX variant below has the same
	/// signature.
	/// </summary>
	[DllImport("WiiUNexPlugin", EntryPoint = "Matchmake_BrowseSession")]
	private static extern bool Matchmake_BrowseSessionInt(IntPtr pSearchParam, IntPtr pRange, IntPtr pResult, ref uint pNetErrCode, ref int pReturnCode);
	[DllImport("WiiUNexPlugin", EntryPoint = "Matchmake_BrowseSessionAsync")]
	private static extern bool Matchmake_BrowseSessionAsyncInt(IntPtr pSearchParam, IntPtr pRange, uint asyncId);
	[DllImport("WiiUNexPlugin", EntryPoint = "Matchmake_BrowseSessionEX")]
	private static extern bool Matchmake_BrowseSessionEXInt(IntPtr pSearchParam, IntPtr pRange, IntPtr pResult, ref uint pNetErrCode, ref int pReturnCode);
	[DllImport("WiiUNexPlugin", EntryPoint = "Matchmake_BrowseSessionEXAsync")]
	private static extern bool Matchmake_BrowseSessionEXAsyncInt(IntPtr pSearchParam, IntPtr pRange, uint asyncId);
	/// <summary>
	/// An IntPtr carries no length, so gatheringIdListCnt must match the number of IDs at
	/// pGatheringIdList.
	/// </summary>
	[DllImport("WiiUNexPlugin", EntryPoint = "Matchmake_FindByID")]
	private static extern bool Matchmake_FindByIDInt(IntPtr pGatheringIdList, uint gatheringIdListCnt, IntPtr pResult, ref uint pNetErrCode, ref int pReturnCode);
	[DllImport("WiiUNexPlugin", EntryPoint = "Matchmake_FindByIDAsync")]
	private static extern bool Matchmake_FindByIDAsyncInt(IntPtr pGatheringIdList, uint gatheringIdListCnt, uint asyncId);
	[DllImport("WiiUNexPlugin", EntryPoint = "Matchmake_FindByOwner")]
	private static extern bool Matchmake_FindByOwnerInt(uint principalId, IntPtr pRange, IntPtr pResult, ref uint pNetErrCode, ref int pReturnCode);
	[DllImport("WiiUNexPlugin", EntryPoint = "Matchmake_FindByOwnerAsync")]
	private static extern bool Matchmake_FindByOwnerAsyncInt(uint principalId, IntPtr pRange, uint asyncId);
	/// <summary>
	/// The gathering ID is passed by value. The async form omits pSessionKey.
	/// </summary>
	[DllImport("WiiUNexPlugin", EntryPoint = "Matchmake_JoinSession")]
	private static extern bool Matchmake_JoinSessionInt(uint gatheringId, IntPtr pSessionKey, IntPtr pStrMsg, ref uint pNetErrCode, ref int pReturnCode);
	[DllImport("WiiUNexPlugin", EntryPoint = "Matchmake_JoinSessionAsync")]
	private static extern bool Matchmake_JoinSessionAsyncInt(uint gatheringId, IntPtr pStrMsg, uint asyncId);
	[DllImport("WiiUNexPlugin", EntryPoint = "Matchmake_EndParticipation")]
	private static extern bool Matchmake_EndParticipationInt(uint gatheringId, IntPtr pStrMsg, ref uint pNetErrCode, ref int pReturnCode);
	[DllImport("WiiUNexPlugin", EntryPoint = "Matchmake_EndParticipationAsync")]
	private static extern bool Matchmake_EndParticipationAsyncInt(uint gatheringId, IntPtr pStrMsg, uint asyncId);
	/// <summary>
	/// These calls take no pointers, so they are public and can be called directly with a gathering
	/// ID.
	/// </summary>
	[DllImport("WiiUNexPlugin")]
	public static extern bool Matchmake_OpenParticipation(uint gatheringId, ref uint pNetErrCode, ref int pReturnCode);
	[DllImport("WiiUNexPlugin", EntryPoint = "Matchmake_OpenParticipationAsync")]
	private static extern bool Matchmake_OpenParticipationAsyncInt(uint gatheringId, uint asyncId);
	[DllImport("WiiUNexPlugin")]
	public static extern bool Matchmake_CloseParticipation(uint gatheringId, ref uint pNetErrCode, ref int pReturnCode);
	[DllImport("WiiUNexPlugin", EntryPoint = "Matchmake_CloseParticipationAsync")]
	private static extern bool Matchmake_CloseParticipationAsyncInt(uint gatheringId, uint asyncId);
	[DllImport("WiiUNexPlugin")]
	public static extern bool Matchmake_UnregisterGathering(uint gatheringId, ref uint pNetErrCode, ref int pReturnCode);
	[DllImport("WiiUNexPlugin", EntryPoint = "Matchmake_UnregisterGatheringAsync")]
	private static extern bool Matchmake_UnregisterGatheringAsyncInt(uint gatheringId, uint asyncId);
	/// <summary>
	/// This changes one attribute by index to a uint value, whereas UpdateMatchmakeSessionAttribute
	/// below passes a pointer to a whole attribute block.
	/// </summary>
	[DllImport("WiiUNexPlugin")]
	public static extern bool Matchmake_ModifyMatchmakeSessionAttribute(uint gatheringId, uint attribIndex, uint newValue, ref uint pNetErrCode, ref int pReturnCode);
	[DllImport("WiiUNexPlugin", EntryPoint = "Matchmake_ModifyMatchmakeSessionAttributeAsync")]
	private static extern bool Matchmake_ModifyMatchmakeSessionAttributeAsyncInt(uint gatheringId, uint attribIndex, uint newValue, uint asyncId);
	[DllImport("WiiUNexPlugin", EntryPoint = "Matchmake_UpdateMatchmakeSessionAttribute")]
	private static extern bool Matchmake_UpdateMatchmakeSessionAttributeInt(uint gatheringId, IntPtr pAttributes, ref uint pNetErrCode, ref int pReturnCode);
	[DllImport("WiiUNexPlugin", EntryPoint = "Matchmake_UpdateMatchmakeSessionAttributeAsync")]
	private static extern bool Matchmake_UpdateMatchmakeSessionAttributeAsyncInt(uint gatheringId, IntPtr pAttributes, uint asyncId);
	/// <summary>
	/// bufLen travels separately because pBuf carries no size.
	/// </summary>
	[DllImport("WiiUNexPlugin", EntryPoint = "Matchmake_UpdateApplicationBuffer")]
	private static extern bool Matchmake_UpdateApplicationBufferInt(uint gatheringId, IntPtr pBuf, uint bufLen, ref uint pNetErrCode, ref int pReturnCode);
	[DllImport("WiiUNexPlugin", EntryPoint = "Matchmake_UpdateApplicationBufferAsync")]
	private static extern bool Matchmake_UpdateApplicationBufferAsyncInt(uint gatheringId, IntPtr pBuf, uint bufLen, uint asyncId);
	/// <summary>
	/// The call takes two plain uint settings and no pointers.
	/// </summary>
	[DllImport("WiiUNexPlugin", EntryPoint = "Matchmake_UpdatePrivacySetting")]
	private static extern bool Matchmake_UpdatePrivacySettingInt(uint onlineStatus, uint participation, ref uint pNetErrCode, ref int pReturnCode);
	[DllImport("WiiUNexPlugin", EntryPoint = "Matchmake_UpdatePrivacySettingAsync")]
	private static extern bool Matchmake_UpdatePrivacySettingAsyncInt(uint onlineStatus, uint participation, uint asyncId);
	/// <summary>
	/// The principal ID list is paired with an explicit count.
	/// </summary>
	[DllImport("WiiUNexPlugin", EntryPoint = "Matchmake_GetPlayingSession")]
	private static extern bool Matchmake_GetPlayingSessionInt(IntPtr pPrincipalIdList, uint principalIdListCount, IntPtr pResult, ref uint pNetErrCode, ref int pReturnCode);
	[DllImport("WiiUNexPlugin", EntryPoint = "Matchmake_GetPlayingSessionAsync")]
	private static extern bool Matchmake_GetPlayingSessionAsyncInt(IntPtr pPrincipalIdList, uint principalIdListCount, uint asyncId);
	/// <summary>
	/// onlyActive is a uint, not a bool, so it crosses as a plain 32-bit integer. In the blocking
	/// form it comes after the ref codes.
	/// </summary>
	[DllImport("WiiUNexPlugin", EntryPoint = "Matchmake_GetDetailedParticipants")]
	private static extern bool Matchmake_GetDetailedParticipantsInt(uint gatheringId, IntPtr pResult, ref uint pNetErrCode, ref int pReturnCode, uint onlyActive);
	[DllImport("WiiUNexPlugin", EntryPoint = "Matchmake_GetDetailedParticipantsAsync")]
	private static extern bool Matchmake_GetDetailedParticipantsAsyncInt(uint gatheringId, uint onlyActive, uint asyncId);
	/// <summary>
	/// The ownership target list is a pointer plus a count, with the gathering ID given first.
	/// </summary>
	[DllImport("WiiUNexPlugin", EntryPoint = "Matchmake_MigrateGatheringOwnership")]
	private static extern bool Matchmake_MigrateGatheringOwnershipInt(uint gatheringId, IntPtr pPrincipalIdList, uint principalIdListCount, ref uint pNetErrCode, ref int pReturnCode);
	[DllImport("WiiUNexPlugin", EntryPoint = "Matchmake_MigrateGatheringOwnershipAsync")]
	private static extern bool Matchmake_MigrateGatheringOwnershipAsyncInt(uint gatheringId, IntPtr pPrincipalIdList, uint principalIdListCount, uint asyncId);
	[DllImport("WiiUNexPlugin")]
	public static extern bool Matchmake_UpdateSessionHost(uint gatheringId, ref uint pNetErrCode, ref int pReturnCode);
	[DllImport("WiiUNexPlugin", EntryPoint = "Matchmake_UpdateSessionHostAsync")]
	private static extern bool Matchmake_UpdateSessionHostAsyncInt(uint gatheringId, uint asyncId);
	/// <summary>
	/// As with CreateSession, the new gathering ID comes back through a ref uint only in the
	/// blocking form.
	/// </summary>
	[DllImport("WiiUNexPlugin", EntryPoint = "Matchmake_CreatePersistentGathering")]
	private static extern bool Matchmake_CreatePersistentGatheringInt(IntPtr pPersistentParam, ref uint pGatheringId, IntPtr pStrMsg, ref uint pNetErrCode, ref int pReturnCode);
	[DllImport("WiiUNexPlugin", EntryPoint = "Matchmake_CreatePersistentGatheringAsync")]
	private static extern bool Matchmake_CreatePersistentGatheringAsyncInt(IntPtr pPersistentParam, IntPtr pStrMsg, uint asyncId);
	[DllImport("WiiUNexPlugin", EntryPoint = "Matchmake_UpdatePersistentGathering")]
	private static extern bool Matchmake_UpdatePersistentGatheringInt(IntPtr pPersistentParam, ref uint pNetErrCode, ref int pReturnCode);
	[DllImport("WiiUNexPlugin", EntryPoint = "Matchmake_UpdatePersistentGatheringAsync")]
	private static extern bool Matchmake_UpdatePersistentGatheringAsyncInt(IntPtr pPersistentParam, uint asyncId);
	/// <summary>
	/// isAvailableOnly is a uint rather than a bool. pRange bounds the result window.
	/// </summary>
	[DllImport("WiiUNexPlugin", EntryPoint = "Matchmake_FindOfficialPersistentGathering")]
	private static extern bool Matchmake_FindOfficialPersistentGatheringInt(uint isAvailableOnly, IntPtr pRange, IntPtr pResult, ref uint pNetErrCode, ref int pReturnCode);
	[DllImport("WiiUNexPlugin", EntryPoint = "Matchmake_FindOfficialPersistentGatheringAsync")]
	private static extern bool Matchmake_FindOfficialPersistentGatheringAsyncInt(uint isAvailableOnly, IntPtr pRange, uint asyncId);
	[DllImport("WiiUNexPlugin", EntryPoint = "Matchmake_FindPersistentGatheringByGatheringId")]
	private static extern bool Matchmake_FindPersistentGatheringByGatheringIdInt(IntPtr pGatheringIdList, uint gatheringIdListCnt, IntPtr pResult, ref uint pNetErrCode, ref int pReturnCode);
	[DllImport("WiiUNexPlugin", EntryPoint = "Matchmake_FindPersistentGatheringByGatheringIdAsync")]
	private static extern bool Matchmake_FindPersistentGatheringByGatheringIdAsyncInt(IntPtr pGatheringIdList, uint gatheringIdListCnt, uint asyncId);
	[DllImport("WiiUNexPlugin", EntryPoint = "Matchmake_FindPersistentGatheringByParticipant")]
	private static extern bool Matchmake_FindPersistentGatheringByParticipantInt(uint principalId, IntPtr pRange, IntPtr pResult, ref uint pNetErrCode, ref int pReturnCode);
	[DllImport("WiiUNexPlugin", EntryPoint = "Matchmake_FindPersistentGatheringByParticipantAsync")]
	private static extern bool Matchmake_FindPersistentGatheringByParticipantAsyncInt(uint principalId, IntPtr pRange, uint asyncId);
	/// <summary>
	/// The password goes as a separate pointer, pStrPass. WUNP_MATCHMAKE_PASSWORD_MAX_LENGTH is
	/// 256.
	/// </summary>
	[DllImport("WiiUNexPlugin", EntryPoint = "Matchmake_JoinPersistentGathering")]
	private static extern bool Matchmake_JoinPersistentGatheringInt(uint gatheringId, IntPtr pStrMsg, IntPtr pStrPass, ref uint pNetErrCode, ref int pReturnCode);
	[DllImport("WiiUNexPlugin", EntryPoint = "Matchmake_JoinPersistentGatheringAsync")]
	private static extern bool Matchmake_JoinPersistentGatheringAsyncInt(uint gatheringId, IntPtr pStrMsg, IntPtr pStrPass, uint asyncId);
	/// <summary>
	/// The call takes a notification type, two uint parameters and a string pointer.
	/// </summary>
	[DllImport("WiiUNexPlugin", EntryPoint = "Matchmake_UpdateNotificationData")]
	private static extern bool Matchmake_UpdateNotificationDataInt(uint type, uint param1, uint param2, IntPtr pStr, ref uint pNetErrCode, ref int pReturnCode);
	[DllImport("WiiUNexPlugin", EntryPoint = "Matchmake_UpdateNotificationDataAsync")]
	private static extern bool Matchmake_UpdateNotificationDataAsyncInt(uint type, uint param1, uint param2, IntPtr pStr, uint asyncId);
	/// <summary>
	/// In the blocking form, the result pointer comes before the type.
	/// </summary>
	[DllImport("WiiUNexPlugin", EntryPoint = "Matchmake_GetFriendNotificationData")]
	private static extern bool Matchmake_GetFriendNotificationDataInt(IntPtr pResult, uint type, ref uint pNetErrCode, ref int pReturnCode);
	[DllImport("WiiUNexPlugin", EntryPoint = "Matchmake_GetFriendNotificationDataAsync")]
	private static extern bool Matchmake_GetFriendNotificationDataAsyncInt(uint type, uint asyncId);
	/// <summary>
	/// The blocking form has no output pointer and returns only the bool and the two codes.
	/// </summary>
	[DllImport("WiiUNexPlugin")]
	public static extern bool Matchmake_GetSessionURLs(uint gatheringId, ref uint pNetErrCode, ref int pReturnCode);
	[DllImport("WiiUNexPlugin", EntryPoint = "Matchmake_GetSessionURLsAsync")]
	private static extern bool Matchmake_GetSessionURLsAsyncInt(uint gatheringId, uint asyncId);

	/// <summary>
	/// Chat sends address a gathering ID, while the instant sends below address a principal ID.
	/// Each payload is a caller pointer.
	/// </summary>
	[DllImport("WiiUNexPlugin", EntryPoint = "Message_SendChatText")]
	private static extern bool Message_SendChatTextInt(uint gatheringId, IntPtr pSendData, ref uint pNetErrCode, ref int pReturnCode);
	[DllImport("WiiUNexPlugin", EntryPoint = "Message_SendChatTextAsync")]
	private static extern bool Message_SendChatTextAsyncInt(uint gatheringId, IntPtr pSendData, uint asyncId);
	[DllImport("WiiUNexPlugin", EntryPoint = "Message_SendChatBinary")]
	private static extern bool Message_SendChatBinaryInt(uint gatheringId, IntPtr pSendData, ref uint pNetErrCode, ref int pReturnCode);
	[DllImport("WiiUNexPlugin", EntryPoint = "Message_SendChatBinaryAsync")]
	private static extern bool Message_SendChatBinaryAsyncInt(uint gatheringId, IntPtr pSendData, uint asyncId);
	[DllImport("WiiUNexPlugin", EntryPoint = "Message_SendInstantText")]
	private static extern bool Message_SendInstantTextInt(uint principalId, IntPtr pSendData, ref uint pNetErrCode, ref int pReturnCode);
	[DllImport("WiiUNexPlugin", EntryPoint = "Message_SendInstantTextAsync")]
	private static extern bool Message_SendInstantTextAsyncInt(uint principalId, IntPtr pSendData, uint asyncId);
	[DllImport("WiiUNexPlugin", EntryPoint = "Message_SendInstantBinary")]
	private static extern bool Message_SendInstantBinaryInt(uint principalId, IntPtr pSendData, ref uint pNetErrCode, ref int pReturnCode);
	[DllImport("WiiUNexPlugin", EntryPoint = "Message_SendInstantBinaryAsync")]
	private static extern bool Message_SendInstantBinaryAsyncInt(uint principalId, IntPtr pSendData, uint asyncId);

	/// <summary>
	/// The NAT start takes a count, num, as a uint. NetZ_StopNATSession below takes nothing.
	/// </summary>
	[DllImport("WiiUNexPlugin")]
	public static extern bool NetZ_StartNATSession(uint num, ref uint pNetErrCode, ref int pReturnCode);
	[DllImport("WiiUNexPlugin", EntryPoint = "NetZ_StartNATSessionAsync")]
	private static extern bool NetZ_StartNATSessionAsyncInt(uint num, uint asyncId);
	[DllImport("WiiUNexPlugin")]
	public static extern bool NetZ_StopNATSession();
	/// <summary>
	/// pName and pSessionKey are raw pointers, and sessionKeyLen is a signed int. useDirectStream
	/// crosses as a 4-byte BOOL, and maxSubStreams is a byte, so at most 255 can be requested.
	/// </summary>
	[DllImport("WiiUNexPlugin", EntryPoint = "NetZ_Initialize")]
	private static extern bool NetZ_InitializeInt(IntPtr pName, int language, IntPtr pSessionKey, int sessionKeyLen, uint topology, bool useDirectStream, byte maxSubStreams, ref uint pNetErrCode, ref int pReturnCode);
	[DllImport("WiiUNexPlugin")]
	public static extern bool NetZ_Finalize(ref uint pNetErrCode, ref int pReturnCode);
	[DllImport("WiiUNexPlugin", EntryPoint = "NetZ_FinalizeAsync")]
	private static extern bool NetZ_FinalizeAsyncInt(uint asyncId);
	/// <summary>
	/// The session name travels as a pointer. Join has no name argument.
	/// </summary>
	[DllImport("WiiUNexPlugin", EntryPoint = "NetZ_CreateSession")]
	private static extern bool NetZ_CreateSessionInt(IntPtr pName, ref uint pNetErrCode, ref int pReturnCode);
	[DllImport("WiiUNexPlugin")]
	public static extern bool NetZ_JoinSession(ref uint pNetErrCode, ref int pReturnCode);
	[DllImport("WiiUNexPlugin", EntryPoint = "NetZ_JoinSessionAsync")]
	private static extern bool NetZ_JoinSessionAsyncInt(uint asyncId);
	/// <summary>
	/// Registering and unregistering host migration take only a gathering ID and no error codes.
	/// </summary>
	[DllImport("WiiUNexPlugin")]
	public static extern bool NetZ_RegisterHostMigration(uint gatheringId);
	[DllImport("WiiUNexPlugin")]
	public static extern bool NetZ_UnregisterHostMigration(uint gatheringId);
	/// <summary>
	/// SendUnreliableAll has no station argument, while SendUnreliable targets one stationId.
	/// bufSize reaches the native side as given, and 1250 is the named limit for this path.
	/// </summary>
	[DllImport("WiiUNexPlugin", EntryPoint = "NetZ_SendUnreliableAll")]
	private static extern bool NetZ_SendUnreliableAllInt(IntPtr pBuf, uint bufSize, ref uint pNetErrCode, ref int pReturnCode);
	[DllImport("WiiUNexPlugin", EntryPoint = "NetZ_SendUnreliable")]
	private static extern bool NetZ_SendUnreliableInt(uint stationId, IntPtr pBuf, uint bufSize, ref uint pNetErrCode, ref int pReturnCode);
	/// <summary>
	/// subStreamId is a byte. 32768 is the named limit for reliable sends.
	/// </summary>
	[DllImport("WiiUNexPlugin", EntryPoint = "NetZ_SendReliable")]
	private static extern bool NetZ_SendReliableInt(uint stationId, byte subStreamId, IntPtr pBuf, uint bufSize, ref uint pNetErrCode, ref int pReturnCode);
	[DllImport("WiiUNexPlugin", EntryPoint = "NetZ_SendReliableAsync")]
	private static extern bool NetZ_SendReliableAsyncInt(uint stationId, byte subStreamId, IntPtr pBuf, uint bufSize, uint asyncId);

	/// <summary>
	/// Ranking calls carry nexUniqueId as a trailing ulong. The blocking DeleteCommonData,
	/// UploadScore and DeleteScore default it to 0, which equals INVALID_UNIQUEID, while the Int
	/// forms require it.
	/// </summary>
	[DllImport("WiiUNexPlugin", EntryPoint = "Ranking_UploadCommonData")]
	private static extern bool Ranking_UploadCommonDataInt(IntPtr pCommonData, ref uint pNetErrCode, ref int pReturnCode, ulong nexUniqueId);
	[DllImport("WiiUNexPlugin", EntryPoint = "Ranking_UploadCommonDataAsync")]
	private static extern bool Ranking_UploadCommonDataAsyncInt(IntPtr pCommonData, ulong nexUniqueId, uint asyncId);
	[DllImport("WiiUNexPlugin")]
	public static extern bool Ranking_DeleteCommonData(ref uint pNetErrCode, ref int pReturnCode, ulong nexUniqueId = 0);
	[DllImport("WiiUNexPlugin", EntryPoint = "Ranking_DeleteCommonDataAsync")]
	private static extern bool Ranking_DeleteCommonDataAsyncInt(ulong nexUniqueId, uint asyncId);
	[DllImport("WiiUNexPlugin", EntryPoint = "Ranking_GetCommonData")]
	private static extern bool Ranking_GetCommonDataInt(IntPtr pCommonData, ref uint pNetErrCode, ref int pReturnCode, ulong nexUniqueId);
	[DllImport("WiiUNexPlugin", EntryPoint = "Ranking_GetCommonDataAsync")]
	private static extern bool Ranking_GetCommonDataAsyncInt(ulong nexUniqueId, uint asyncId);
	/// <summary>
	/// The score struct is passed by ref rather than as an IntPtr, so the marshaller handles it
	/// with no manual allocation.
	/// </summary>
	[DllImport("WiiUNexPlugin")]
	public static extern bool Ranking_UploadScore(ref WUNP_RANKINGSCORE pScoreParam, ref uint pNetErrCode, ref int pReturnCode, ulong nexUniqueId = 0);
	[DllImport("WiiUNexPlugin", EntryPoint = "Ranking_UploadScoreAsync")]
	private static extern bool Ranking_UploadScoreAsyncInt(ref WUNP_RANKINGSCORE pScoreParam, ulong nexUniqueId, uint asyncId);
	[DllImport("WiiUNexPlugin")]
	public static extern bool Ranking_DeleteScore(ref uint pNetErrCode, ref int pReturnCode, ulong nexUniqueId = 0);
	[DllImport("WiiUNexPlugin", EntryPoint = "Ranking_DeleteScoreAsync")]
	private static extern bool Ranking_DeleteScoreAsyncInt(ulong nexUniqueId, uint asyncId);
	/// <summary>
	/// nexUniqueId and principalId come after the ref codes in the blocking form and before asyncId
	/// in the async form.
	/// </summary>
	[DllImport("WiiUNexPlugin", EntryPoint = "Ranking_GetRanking")]
	private static extern bool Ranking_GetRankingInt(IntPtr pOrder, IntPtr pResult, ref uint pNetErrCode, ref int pReturnCode, ulong nexUniqueId, uint principalId);
	[DllImport("WiiUNexPlugin", EntryPoint = "Ranking_GetRankingAsync")]
	private static extern bool Ranking_GetRankingAsyncInt(IntPtr pOrder, ulong nexUniqueId, uint principalId, uint asyncId);
	/// <summary>
	/// Unlike the matchmaking list calls, pPrincipalIdList has no count argument alongside it.
	/// </summary>
	[DllImport("WiiUNexPlugin", EntryPoint = "Ranking_GetRankingByPIDList")]
	private static extern bool Ranking_GetRankingByPIDListInt(IntPtr pOrder, IntPtr pResult, IntPtr pPrincipalIdList, ref uint pNetErrCode, ref int pReturnCode, ulong nexUniqueId);
	[DllImport("WiiUNexPlugin", EntryPoint = "Ranking_GetRankingByPIDListAsync")]
	private static extern bool Ranking_GetRankingByPIDListAsyncInt(IntPtr pOrder, IntPtr pPrincipalIdList, ulong nexUniqueId, uint asyncId);
	[DllImport("WiiUNexPlugin", EntryPoint = "Ranking_GetRankingByUIDList")]
	private static extern bool Ranking_GetRankingByUIDListInt(IntPtr pOrder, IntPtr pResult, IntPtr pNexUniqueIdList, ref uint pNetErrCode, ref int pReturnCode, ulong nexUniqueId);
	[DllImport("WiiUNexPlugin", EntryPoint = "Ranking_GetRankingByUIDListAsync")]
	private static extern bool Ranking_GetRankingByUIDListAsyncInt(IntPtr pOrder, IntPtr pNexUniqueIdList, ulong nexUniqueId, uint asyncId);
	[DllImport("WiiUNexPlugin", EntryPoint = "Ranking_GetApproxOrder")]
	private static extern bool Ranking_GetApproxOrderInt(IntPtr pOrder, IntPtr pResult, ref uint pNetErrCode, ref int pReturnCode, ulong nexUniqueId, uint principalId);
	[DllImport("WiiUNexPlugin", EntryPoint = "Ranking_GetApproxOrderAsync")]
	private static extern bool Ranking_GetApproxOrderAsyncInt(IntPtr pOrder, ulong nexUniqueId, uint principalId, uint asyncId);
	/// <summary>
	/// GetStats takes no nexUniqueId and uses only the order and result pointers.
	/// </summary>
	[DllImport("WiiUNexPlugin", EntryPoint = "Ranking_GetStats")]
	private static extern bool Ranking_GetStatsInt(IntPtr pOrder, IntPtr pResult, ref uint pNetErrCode, ref int pReturnCode);
	[DllImport("WiiUNexPlugin", EntryPoint = "Ranking_GetStatsAsync")]
	private static extern bool Ranking_GetStatsAsyncInt(IntPtr pOrder, uint asyncId);
	/// <summary>
	/// The attribute parameters and category both cross as pointers, and nexUniqueId comes last
	/// before asyncId.
	/// </summary>
	[DllImport("WiiUNexPlugin", EntryPoint = "Ranking_ChangeAttributes")]
	private static extern bool Ranking_ChangeAttributesInt(IntPtr pChangeAttrParam, IntPtr pCategory, ref uint pNetErrCode, ref int pReturnCode, ulong nexUniqueId);
	[DllImport("WiiUNexPlugin", EntryPoint = "Ranking_ChangeAttributesAsync")]
	private static extern bool Ranking_ChangeAttributesAsyncInt(IntPtr pChangeAttrParam, IntPtr pCategory, ulong nexUniqueId, uint asyncId);
}
