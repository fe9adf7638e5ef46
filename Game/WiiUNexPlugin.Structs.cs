/*
 * Declares record layouts grouped by prefix: data store, direct stream, matchmaking, message,
 * ranking and station. Most records come in pairs. One is a public struct with managed strings,
 * arrays and nested structs. Its twin, suffixed _INT and mostly private, keeps the same field
 * order but holds IntPtr addresses in their place, so each managed member maps to one pointer
 * member. Structs of plain numeric and bool fields have no twin, and some are referenced by
 * address from the pointer forms. Count and size fields sit beside the data they describe; they
 * are stored values and are not computed from array lengths. Fields named pad fill out the bytes
 * before the next wider field.
 */
using System;
using UnityEngine;

public partial class WiiUNexPlugin : MonoBehaviour
{
    /// <summary>
    /// Request that changes an existing entry's metadata; tagsCount and metaCount are stored next
    /// to tags and meta and are not taken from their lengths.
    /// </summary>
    public struct WUNP_DATASTORECHANGEMETAPARAM
    {
        public ulong dataId;
        public uint modificationFlag;
        public string name;
        public WUNP_DATASTOREPERMISSION accessPermission;
        public WUNP_DATASTOREPERMISSION updatePermission;
        public ushort period;
        public ushort dataType;
        public string[] tags;
        public uint tagsCount;
        public byte[] meta;
        public uint metaCount;
        public uint dataStatus;
        public ulong updatePassword;
        public uint referredCount;
        public WUNP_DATASTORECHANGEMETACOMPAREPARAM compareParam;
    }
    /// <summary>
    /// Pointer form of the struct above: name, both permissions, tags, meta and compareParam each
    /// become an address, and the numeric fields keep their positions.
    /// </summary>
    private struct WUNP_DATASTORECHANGEMETAPARAM_INT
    {
        public ulong dataId;
        public uint modificationFlag;
        public IntPtr pName;
        public IntPtr pAccessPermission;
        public IntPtr pUpdatePermission;
        public ushort period;
        public ushort dataType;
        public IntPtr pTags;
        public uint tagsCount;
        public IntPtr pMeta;
        public uint metaCount;
        public uint dataStatus;
        public ulong updatePassword;
        public uint referredCount;
        public IntPtr pCompareParam;
    }

    /// <summary>
    /// Holds only numbers, so it has no pointer form; it names an entry by dataId together with its
    /// update password.
    /// </summary>
    public struct WUNP_DATASTOREDELETEPARAM
    {
        public ulong dataId;
        public ulong updatePassword;
    }

    public struct WUNP_DATASTOREGETMETAPARAM
    {
        public ulong dataId;
        public WUNP_DATASTOREPERSISTENCETARGET persistenceTarget;
        public uint resultOption;
        public ulong accessPassword;
    }
    private struct WUNP_DATASTOREGETMETAPARAM_INT
    {
        public ulong dataId;
        /// <summary>
        /// Even the all-numeric persistence target is passed here by address rather than inlined.
        /// </summary>
        public IntPtr pPersistenceTarget;
        public uint resultOption;
        public ulong accessPassword;
    }

    public struct WUNP_DATASTOREGETPARAM
    {
        public ulong dataId;
        public ulong accessPassword;
        public WUNP_DATASTOREPERSISTENCETARGET persistenceTarget;
    }
    private struct WUNP_DATASTOREGETPARAM_INT
    {
        public ulong dataId;
        public ulong accessPassword;
        /// <summary>
        /// Field order differs from the metadata request: here the password comes before the target
        /// pointer, so the two pointer forms cannot be swapped.
        /// </summary>
        public IntPtr pPersistenceTarget;
    }

    /// <summary>
    /// Managed view of one entry's metadata; ratingCount, tagsCount and metaCount are kept as
    /// separate fields next to the arrays they describe.
    /// </summary>
    public struct WUNP_DATASTOREMETAINFO
    {
        public ulong dataId;
        public uint ownerId;
        public uint size;
        public string name;
        public ushort dataType;
        public ushort period;
        public WUNP_DATASTOREPERMISSION accessPermission;
        public WUNP_DATASTOREPERMISSION updatePermission;
        public WUNP_DATETIME createTime;
        public WUNP_DATETIME updateTime;
        public uint dataStatus;
        public uint referredCount;
        public uint referDataId;
        public uint dataFlag;
        public WUNP_DATETIME referredTime;
        public WUNP_DATETIME expireTime;
        public string[] tags;
        public uint tagsCount;
        public WUNP_DATASTORERATINGINFO[] rating;
        public uint ratingCount;
        public byte[] meta;
        public uint metaCount;
        public bool isValid;
    }
    /// <summary>
    /// Pointer form: name, permissions, all four timestamps, tags, ratings and meta become
    /// addresses, while isValid stays a bool in both forms.
    /// </summary>
    private struct WUNP_DATASTOREMETAINFO_INT
    {
        public ulong dataId;
        public uint ownerId;
        public uint size;
        public IntPtr pName;
        public ushort dataType;
        public ushort period;
        public IntPtr pAccessPermission;
        public IntPtr pUpdatePermission;
        public IntPtr pCreateTime;
        public IntPtr pUpdateTime;
        public uint dataStatus;
        public uint referredCount;
        public uint referDataId;
        public uint dataFlag;
        public IntPtr pReferredTime;
        public IntPtr pExpireTime;
        public IntPtr pTags;
        public uint tagsCount;
        public IntPtr pRating;
        public uint ratingCount;
        public IntPtr pMeta;
        public uint metaCount;
        public bool isValid;
    }

    public struct WUNP_DATASTOREPASSWORDINFO
    {
        public ulong dataId;
        public ulong accessPassword;
        public ulong updatePassword;
        public bool isValid;
    }

    /// <summary>
    /// recipientIdCount is stored separately, so it has to be kept in step with recipientIds
    /// whenever that array changes.
    /// </summary>
    public struct WUNP_DATASTOREPERMISSION
    {
        public uint permission;
        public uint[] recipientIds;
        public uint recipientIdCount;
    }
    /// <summary>
    /// Pointer form, in which the recipient list becomes one address followed by its count.
    /// </summary>
    private struct WUNP_DATASTOREPERMISSION_INT
    {
        public uint permission;
        public IntPtr pRecipientIds;
        public uint recipientIdCount;
    }

    /// <summary>
    /// slotId and pad0 take four bytes (2+2) before the deleteLastObj flag.
    /// </summary>
    public struct WUNP_DATASTOREPERSISTENCE
    {
        public ushort slotId;
        public ushort pad0;
        public bool deleteLastObj;
    }

    /// <summary>
    /// principalId (4 bytes) plus persistenceSlotId and pad0 (2+2) fill eight bytes, so dataId
    /// starts at offset 8.
    /// </summary>
    public struct WUNP_DATASTOREPERSISTENCEINFO
    {
        public uint principalId;
        public ushort persistenceSlotId;
        public ushort pad0;
        public ulong dataId;
        public bool isValid;
    }

    /// <summary>
    /// Eight bytes of numbers: ownerId (4), persistenceSlotId (2) and pad0 (2); the pointer forms
    /// refer to it by address.
    /// </summary>
    public struct WUNP_DATASTOREPERSISTENCETARGET
    {
        public uint ownerId;
        public ushort persistenceSlotId;
        public ushort pad0;
    }

    /// <summary>
    /// Request that creates an entry; persistence is a nested value here but an address in the
    /// pointer form.
    /// </summary>
    public struct WUNP_DATASTOREPOSTPARAM
    {
        public uint size;
        public string name;
        public ushort dataType;
        public ushort period;
        public WUNP_DATASTOREPERMISSION accessPermission;
        public WUNP_DATASTOREPERMISSION updatePermission;
        public uint dataFlag;
        public string[] tags;
        public uint tagsCount;
        public WUNP_DATASTORERATINGINIT[] ratingInit;
        public uint ratingInitCount;
        public byte[] meta;
        public uint metaCount;
        public WUNP_DATASTOREPERSISTENCE persistence;
    }
    /// <summary>
    /// Pointer form: name, permissions, tags, the ratingInit array, meta and persistence each
    /// become an IntPtr, while the counts stay numeric.
    /// </summary>
    private struct WUNP_DATASTOREPOSTPARAM_INT
    {
        public uint size;
        public IntPtr pName;
        public ushort dataType;
        public ushort period;
        public IntPtr pAccessPermission;
        public IntPtr pUpdatePermission;
        public uint dataFlag;
        public IntPtr pTags;
        public uint tagsCount;
        public IntPtr pRatingInit;
        public uint ratingInitCount;
        public IntPtr pMeta;
        public uint metaCount;
        public IntPtr pPersistence;
    }

    /// <summary>
    /// key (1) + pad0 (1) + pad1 (2) fill four bytes, so getCount sits at offset 4 and totalVal at
    /// offset 8.
    /// </summary>
    public struct WUNP_DATASTORERATINGINFO
    {
        public sbyte key;
        public byte pad0;
        public ushort pad1;
        public uint getCount;
        public long totalVal;
        public long initialVal;
    }

    /// <summary>
    /// Offsets by size: key and pads 0 to 3, min 4 to 7, initialValue 8 to 15, max 16 to 19, flag
    /// 20 to 23; placing min first lets the long start at 8.
    /// </summary>
    public struct WUNP_DATASTORERATINGINIT
    {
        public sbyte key;
        public byte pad0;
        public ushort pad1;
        public int min;
        public long initialValue;
        public int max;
        public uint flag;
    }

    /// <summary>
    /// Names a rating by dataId and slot; pad0 and pad1 fill the slot out to four bytes.
    /// </summary>
    public struct WUNP_DATASTORERATINGTARGET
    {
        public ulong dataId;
        public sbyte slot;
        public byte pad0;
        public ushort pad1;
    }

    /// <summary>
    /// ratingValue is a signed int, unlike most of the counts and ids here.
    /// </summary>
    public struct WUNP_DATASTORERATOBJECTPARAM
    {
        public ulong accessPassword;
        public int ratingValue;
    }

    /// <summary>
    /// resultCount is stored next to the result array and is not read from its length; totalCount
    /// is a separate number.
    /// </summary>
    public struct WUNP_DATASTORERESULTPARAM
    {
        public uint totalCount;
        public WUNP_DATASTOREMETAINFO[] result;
        public uint resultCount;
        public uint totalCountType;
    }
    /// <summary>
    /// Pointer form, in which the array of metadata records becomes a single address.
    /// </summary>
    private struct WUNP_DATASTORERESULTPARAM_INT
    {
        public uint totalCount;
        public IntPtr pResult;
        public uint resultCount;
        public uint totalCountType;
    }

    public struct WUNP_DATASTORERESULTRANGE
    {
        public uint offset;
        public uint size;
    }

    /// <summary>
    /// Search filter: the ownerId and destinationId arrays carry their own counts, dataType plus
    /// pad0 fill four bytes, and resultRange holds an offset and a size.
    /// </summary>
    public struct WUNP_DATASTORESEARCHPARAM
    {
        public uint searchType;
        public uint[] ownerId;
        public uint ownerIdCount;
        public uint ownerType;
        public uint[] destinationId;
        public uint destinationIdCount;
        public ushort dataType;
        public ushort pad0;
        public WUNP_DATETIME createdAfter;
        public WUNP_DATETIME createdBefore;
        public WUNP_DATETIME updatedAfter;
        public WUNP_DATETIME updatedBefore;
        public uint sortOrderColumn;
        public uint sortOrder;
        public WUNP_DATASTORERESULTRANGE resultRange;
        public uint resultOption;
        public string[] tags;
        public uint tagsCount;
        public uint minimalRatingFrequency;
    }
    /// <summary>
    /// Pointer form: the id arrays, the four WUNP_DATETIME bounds, resultRange and tags each become
    /// an address.
    /// </summary>
    private struct WUNP_DATASTORESEARCHPARAM_INT
    {
        public uint searchType;
        public IntPtr pOwnerId;
        public uint ownerIdCount;
        public uint ownerType;
        public IntPtr pDestinationId;
        public uint destinationIdCount;
        public ushort dataType;
        public ushort pad0;
        public IntPtr pCreatedAfter;
        public IntPtr pCreatedBefore;
        public IntPtr pUpdatedAfter;
        public IntPtr pUpdatedBefore;
        public uint sortOrderColumn;
        public uint sortOrder;
        public IntPtr pResultRange;
        public uint resultOption;
        public IntPtr pTags;
        public uint tagsCount;
        public uint minimalRatingFrequency;
    }

    public struct WUNP_DATASTORETOUCHPARAM
    {
        public ulong dataId;
        public ulong accessPassword;
    }

    public struct WUNP_DATASTOREUPDATEPARAM
    {
        public ulong dataId;
        public ulong updatePassword;
        public uint size;
    }

    /// <summary>
    /// Unlike the other managed forms, its array holds the pointer-based WUNP_DIRECTSTREAMDATA_INT,
    /// so each entry's bytes are reached through pBuf rather than a byte array.
    /// </summary>
    public struct WUNP_DIRECTSTREAM
    {
        public uint count;
        public uint max;
        public WUNP_DIRECTSTREAMDATA_INT[] pData;
    }

    /// <summary>
    /// id (0 to 3) and type (4 to 7) come first; subStreamID, pad0 and pad1 take 1+1+2 bytes, so
    /// bufsize starts at offset 12.
    /// </summary>
    public struct WUNP_DIRECTSTREAMDATA
    {
        public uint id;
        public uint type;
        public byte subStreamID;
        public byte pad0;
        public short pad1;
        public uint bufsize;
        public byte[] pBuf;
    }
    /// <summary>
    /// Public pointer form with an identical layout, except that the buffer is an address paired
    /// with bufsize.
    /// </summary>
    public struct WUNP_DIRECTSTREAMDATA_INT
    {
        public uint id;
        public uint type;
        public byte subStreamID;
        public byte pad0;
        public short pad1;
        public uint bufsize;
        public IntPtr pBuf;
    }

    /// <summary>
    /// Public pointer form of the stream list, with entries reached through pData.
    /// </summary>
    public struct WUNP_DIRECTSTREAM_INT
    {
        public uint count;
        public uint max;
        public IntPtr pData;
    }

    /// <summary>
    /// count is stored beside result rather than derived from the array length.
    /// </summary>
    public struct WUNP_MATCHMAKEBROWSEEXRESULT
    {
        public uint count;
        public WUNP_MATCHMAKESESSION[] result;
    }
    private struct WUNP_MATCHMAKEBROWSEEXRESULT_INT
    {
        public uint count;
        public IntPtr pResult;
    }

    /// <summary>
    /// Same count-plus-array shape as the extended browse result, but it holds gatherings instead
    /// of sessions.
    /// </summary>
    public struct WUNP_MATCHMAKEBROWSERESULT
    {
        public uint count;
        public WUNP_MATCHMAKEGATHERING[] result;
    }
    private struct WUNP_MATCHMAKEBROWSERESULT_INT
    {
        public uint count;
        public IntPtr pResult;
    }

    /// <summary>
    /// descriptionSize accompanies description; minParticipants and maxParticipants are 16-bit, so
    /// each is at most 65535.
    /// </summary>
    public struct WUNP_MATCHMAKEGATHERING
    {
        public uint gatheringId;
        public string description;
        public uint descriptionSize;
        public uint ownerPrincipalId;
        public uint hostPrincipalId;
        public ushort minParticipants;
        public ushort maxParticipants;
        public uint flag;
    }
    /// <summary>
    /// Pointer form in which only the description changes, becoming an address.
    /// </summary>
    private struct WUNP_MATCHMAKEGATHERING_INT
    {
        public uint gatheringId;
        public IntPtr pDescription;
        public uint descriptionSize;
        public uint ownerPrincipalId;
        public uint hostPrincipalId;
        public ushort minParticipants;
        public ushort maxParticipants;
        public uint flag;
    }

    public struct WUNP_MATCHMAKEGETDETAILPARTICIPANTSRESULT
    {
        public uint count;
        public WUNP_MATCHMAKEPARTICIPANTDETAILS[] result;
    }
    private struct WUNP_MATCHMAKEGETDETAILPARTICIPANTSRESULT_INT
    {
        public uint count;
        public IntPtr pResult;
    }

    /// <summary>
    /// Carries a type, a subType, two numeric parameters and a string whose size is stored in
    /// strSize.
    /// </summary>
    public struct WUNP_MATCHMAKENOTIFICATION
    {
        public uint principalId;
        public uint type;
        public uint subType;
        public uint param1;
        public uint param2;
        public string str;
        public uint strSize;
    }

    public struct WUNP_MATCHMAKENOTIFICATIONRESULT
    {
        public uint count;
        public WUNP_MATCHMAKENOTIFICATION[] result;
    }
    /// <summary>
    /// Pointer forms: the result list, and below it each notification's string, become addresses.
    /// </summary>
    private struct WUNP_MATCHMAKENOTIFICATIONRESULT_INT
    {
        public uint count;
        public IntPtr pResult;
    }
    private struct WUNP_MATCHMAKENOTIFICATION_INT
    {
        public uint principalId;
        public uint type;
        public uint subType;
        public uint param1;
        public uint param2;
        public IntPtr pStr;
        public uint strSize;
    }

    /// <summary>
    /// Each string has its own length field before it: nameLen for name and msgLen for msg.
    /// </summary>
    public struct WUNP_MATCHMAKEPARTICIPANTDETAILS
    {
        public uint principalId;
        public uint nameLen;
        public string name;
        public uint msgLen;
        public string msg;
    }
    private struct WUNP_MATCHMAKEPARTICIPANTDETAILS_INT
    {
        public uint principalId;
        public uint nameLen;
        public IntPtr pName;
        public uint msgLen;
        public IntPtr pMsg;
    }

    /// <summary>
    /// Pairs each optional value with a use flag placed before it: usePassword, useAttribute,
    /// useAppBuf, useStart, useEnd and useDescription.
    /// </summary>
    public struct WUNP_MATCHMAKEPERSISTENT
    {
        public uint persistentType;
        public bool usePassword;
        public string password;
        public uint passwordSize;
        /// <summary>
        /// useAttribute and attribute are parallel arrays counted by attributeCnt.
        /// </summary>
        public bool[] useAttribute;
        public uint[] attribute;
        public uint attributeCnt;
        public bool useAppBuf;
        public byte[] appBuf;
        public uint appBufSize;
        public bool useStart;
        public WUNP_DATETIME start;
        public bool useEnd;
        public WUNP_DATETIME end;
        public uint sessionCount;
        public uint participationCount;
        public uint gatheringId;
        public bool useDescription;
        public string description;
        public uint descriptionSize;
        public uint ownerPrincipalId;
        public uint hostPrincipalId;
        public ushort minParticipants;
        public ushort maxParticipants;
        public uint flag;
    }

    public struct WUNP_MATCHMAKEPERSISTENTRESULT
    {
        public uint count;
        public WUNP_MATCHMAKEPERSISTENT[] result;
    }
    private struct WUNP_MATCHMAKEPERSISTENTRESULT_INT
    {
        public uint count;
        public IntPtr pResult;
    }
    /// <summary>
    /// Here the use flags are uint rather than bool, so each takes a full 32-bit word; the session
    /// and search-criteria pointer forms keep bool.
    /// </summary>
    private struct WUNP_MATCHMAKEPERSISTENT_INT
    {
        public uint persistentType;
        public uint usePassword;
        public IntPtr pPassword;
        public uint passwordSize;
        public IntPtr pUseAttribute;
        public IntPtr pAttribute;
        public uint attributeCnt;
        public uint useAppBuf;
        public IntPtr pAppBuf;
        public uint appBufSize;
        public uint useStart;
        public IntPtr pStart;
        public uint useEnd;
        public IntPtr pEnd;
        public uint sessionCount;
        public uint participationCount;
        public uint gatheringId;
        public uint useDescription;
        public IntPtr pDescription;
        public uint descriptionSize;
        public uint ownerPrincipalId;
        public uint hostPrincipalId;
        public ushort minParticipants;
        public ushort maxParticipants;
        public uint flag;
    }

    /// <summary>
    /// Pairs a principal with a session; the pointer form holds that session by address.
    /// </summary>
    public struct WUNP_MATCHMAKEPLAYINGSESSION
    {
        public uint principalId;
        public WUNP_MATCHMAKESESSION session;
    }

    public struct WUNP_MATCHMAKEPLAYINGSESSIONRESULT
    {
        public uint count;
        public WUNP_MATCHMAKEPLAYINGSESSION[] result;
    }
    private struct WUNP_MATCHMAKEPLAYINGSESSIONRESULT_INT
    {
        public uint count;
        public IntPtr pResult;
    }
    private struct WUNP_MATCHMAKEPLAYINGSESSION_INT
    {
        public uint principalId;
        public IntPtr pSession;
    }

    public struct WUNP_MATCHMAKERESULTRANGE
    {
        public uint offset;
        public uint size;
    }

    /// <summary>
    /// attributeType, attribute0 and attribute1 are parallel arrays sharing attributeCnt; the min
    /// and max participant values each come as a pair with their own type field.
    /// </summary>
    public struct WUNP_MATCHMAKESEARCHCRITERIA
    {
        public bool useGameMode;
        public uint gameMode;
        public uint minParticipantsType;
        public ushort min0Participants;
        public ushort min1Participants;
        public uint maxParticipantsType;
        public ushort max0Participants;
        public ushort max1Participants;
        public uint[] attributeType;
        public uint[] attribute0;
        public uint[] attribute1;
        public uint attributeCnt;
        public bool useSystemType;
        public uint systemType;
        public bool excludeLock;
        public bool vacantOnly;
        public bool excludeNonHostPrincipalId;
        public uint selectionMethod;
    }
    /// <summary>
    /// Pointer form in which only the three attribute arrays become addresses and the bools stay
    /// bool.
    /// </summary>
    private struct WUNP_MATCHMAKESEARCHCRITERIA_INT
    {
        public bool useGameMode;
        public uint gameMode;
        public uint minParticipantsType;
        public ushort min0Participants;
        public ushort min1Participants;
        public uint maxParticipantsType;
        public ushort max0Participants;
        public ushort max1Participants;
        public IntPtr pAttributeType;
        public IntPtr pAttribute0;
        public IntPtr pAttribute1;
        public uint attributeCnt;
        public bool useSystemType;
        public uint systemType;
        public bool excludeLock;
        public bool vacantOnly;
        public bool excludeNonHostPrincipalId;
        public uint selectionMethod;
    }

    /// <summary>
    /// useAttribute and attribute run in parallel over attributeCnt entries; appBuf and description
    /// each carry a use flag and a size.
    /// </summary>
    public struct WUNP_MATCHMAKESESSION
    {
        public uint gameMode;
        public bool[] useAttribute;
        public uint[] attribute;
        public uint attributeCnt;
        public bool usePolicyArg;
        public uint systemType;
        public uint policyArg;
        public bool useAppBuf;
        public byte[] appBuf;
        public uint appBufSize;
        public bool openParticipation;
        public uint gatheringId;
        public bool useDescription;
        public string description;
        public uint descriptionSize;
        public uint ownerPrincipalId;
        public uint hostPrincipalId;
        public ushort minParticipants;
        public ushort maxParticipants;
        public uint flag;
    }
    /// <summary>
    /// Pointer form: the arrays, appBuf and description become addresses, while the use flags
    /// remain bool.
    /// </summary>
    private struct WUNP_MATCHMAKESESSION_INT
    {
        public uint gameMode;
        public IntPtr pUseAttribute;
        public IntPtr pAttribute;
        public uint attributeCnt;
        public bool usePolicyArg;
        public uint systemType;
        public uint policyArg;
        public bool useAppBuf;
        public IntPtr pAppBuf;
        public uint appBufSize;
        public bool openParticipation;
        public uint gatheringId;
        public bool useDescription;
        public IntPtr pDescription;
        public uint descriptionSize;
        public uint ownerPrincipalId;
        public uint hostPrincipalId;
        public ushort minParticipants;
        public ushort maxParticipants;
        public uint flag;
    }

    /// <summary>
    /// bufArray maps to pBuffer in the pointer form; bufferSize and subjectLen are stored values,
    /// not computed.
    /// </summary>
    public struct WUNP_MESSAGEBINARYMESSAGE
    {
        public byte[] bufArray;
        public uint bufferSize;
        public WUNP_DATETIME reception;
        public uint senderId;
        public uint recipientId;
        public uint recipientType;
        public string subject;
        public uint subjectLen;
    }
    private struct WUNP_MESSAGEBINARYMESSAGE_INT
    {
        public IntPtr pBuffer;
        public uint bufferSize;
        public IntPtr pReception;
        public uint senderId;
        public uint recipientId;
        public uint recipientType;
        public IntPtr pSubject;
        public uint subjectLen;
    }

    /// <summary>
    /// Same header as the binary message, with a text body and its length in place of the byte
    /// buffer.
    /// </summary>
    public struct WUNP_MESSAGETEXTMESSAGE
    {
        public string textBody;
        public uint textBodyLen;
        public WUNP_DATETIME reception;
        public uint senderId;
        public uint recipientId;
        public uint recipientType;
        public string subject;
        public uint subjectLen;
    }
    private struct WUNP_MESSAGETEXTMESSAGE_INT
    {
        public IntPtr pTextBody;
        public uint textBodyLen;
        public IntPtr pReception;
        public uint senderId;
        public uint recipientId;
        public uint recipientType;
        public IntPtr pSubject;
        public uint subjectLen;
    }

    public struct WUNP_NGSINFO
    {
        public uint gameServerId;
        public char[] pAccessKey;
        public uint timeOut;
    }

    public struct WUNP_NOTIFICATION_INT
    {
        public uint count;
        public uint max;
        public IntPtr pType;
        public IntPtr pParam1;
        public IntPtr pParam2;
        public IntPtr pParam3;
    }

    /// <summary>
    /// Text given as an address and a length instead of a managed string.
    /// </summary>
    public struct WUNP_NOTIFICATION_STRINGPARAM
    {
        public IntPtr pText;
        public uint textLen;
    }

    /// <summary>
    /// modifiFlag, group0, group1 and pad0 take four bytes and pad1 four more, so param starts at
    /// offset 8.
    /// </summary>
    public struct WUNP_RANKINGCHANGEATTRB
    {
        public byte modifiFlag;
        public byte group0;
        public byte group1;
        public byte pad0;
        public uint pad1;
        public ulong param;
    }

    /// <summary>
    /// size is a byte, so it can record at most 255 bytes of data; pad0 and pad1 round it out to
    /// four bytes.
    /// </summary>
    public struct WUNP_RANKINGCOMMON
    {
        public byte[] data;
        public byte size;
        public byte pad0;
        public short pad1;
    }
    private struct WUNP_RANKINGCOMMON_INT
    {
        public IntPtr pData;
        public byte size;
        public byte pad0;
        public short pad1;
    }

    /// <summary>
    /// Offsets: mode, category, score and flags take 0 to 15; the four byte fields take 16 to 19;
    /// offset sits at 20; length plus pads fill 24 to 27. As a byte, length is at most 255.
    /// </summary>
    public struct WUNP_RANKINGORDER
    {
        public uint mode;
        public uint category;
        public uint score;
        public uint flags;
        public byte orderCalc;
        public byte groupIndex;
        public byte groupNum;
        public byte timeScope;
        public uint offset;
        public byte length;
        public byte pad0;
        public short pad1;
    }

    public struct WUNP_RANKINGPIDLIST
    {
        public uint count;
        public uint[] principalId;
    }
    private struct WUNP_RANKINGPIDLIST_INT
    {
        public uint count;
        public IntPtr pPrincipalId;
    }

    /// <summary>
    /// group0, group1 and pad0 take 1+1+2 bytes; the common data is a nested value here and an
    /// address in the pointer form.
    /// </summary>
    public struct WUNP_RANKINGRANKDATA
    {
        public uint principalId;
        public uint order;
        public ulong nexUniqueId;
        public uint category;
        public uint score;
        public ulong param;
        public byte group0;
        public byte group1;
        public short pad0;
        public WUNP_RANKINGCOMMON commonData;
    }
    private struct WUNP_RANKINGRANKDATA_INT
    {
        public uint principalId;
        public uint order;
        public ulong nexUniqueId;
        public uint category;
        public uint score;
        public ulong param;
        public byte group0;
        public byte group1;
        public short pad0;
        public IntPtr pCommonData;
    }

    /// <summary>
    /// rankDataCount sits beside rankData, apart from totalCount; sinceTime becomes an address in
    /// the pointer form.
    /// </summary>
    public struct WUNP_RANKINGRESULT
    {
        public uint totalCount;
        public WUNP_RANKINGRANKDATA[] rankData;
        public uint rankDataCount;
        public WUNP_DATETIME sinceTime;
    }
    private struct WUNP_RANKINGRESULT_INT
    {
        public uint totalCount;
        public IntPtr pRankData;
        public uint rankDataCount;
        public IntPtr pSinceTime;
    }

    /// <summary>
    /// category and score (8 bytes), four byte fields (4) and pad0 (4) total 16, so param begins at
    /// offset 16.
    /// </summary>
    public struct WUNP_RANKINGSCORE
    {
        public uint category;
        public uint score;
        public byte orderBy;
        public byte updateMode;
        public byte group0;
        public byte group1;
        public uint pad0;
        public ulong param;
    }

    /// <summary>
    /// Five doubles and no strings or arrays, so no pointer form is declared.
    /// </summary>
    public struct WUNP_RANKINGSTATS
    {
        public double total;
        public double sum;
        public double min;
        public double max;
        public double avr;
    }

    /// <summary>
    /// count and pad0 fill eight bytes, so the id list follows at offset 8 in both forms.
    /// </summary>
    public struct WUNP_RANKINGUIDLIST
    {
        public uint count;
        public uint pad0;
        public ulong[] nexUniqueId;
    }
    private struct WUNP_RANKINGUIDLIST_INT
    {
        public uint count;
        public uint pad0;
        public IntPtr pNexUniqueId;
    }

    /// <summary>
    /// Managed list of station entries, with count and max kept alongside the array.
    /// </summary>
    public struct WUNP_STATION
    {
        public uint count;
        public uint max;
        public WUNP_STATIONINFO[] pInfo;
    }

    /// <summary>
    /// playerNameLen is a byte, so it records at most 255; together with langCode and pad0 it fills
    /// four bytes before principalId.
    /// </summary>
    public struct WUNP_STATIONINFO
    {
        public bool isLocal;
        public uint stationId;
        public string playerName;
        public byte playerNameLen;
        public byte langCode;
        public short pad0;
        public uint principalId;
        public uint state;
    }

    /// <summary>
    /// Public pointer form in which only the player name becomes an address.
    /// </summary>
    public struct WUNP_STATIONINFO_INT
    {
        public bool isLocal;
        public uint stationId;
        public IntPtr pPlayerName;
        public byte playerNameLen;
        public byte langCode;
        public short pad0;
        public uint principalId;
        public uint state;
    }

    public struct WUNP_STATION_INT
    {
        public uint count;
        public uint max;
        public IntPtr pInfo;
    }
}
