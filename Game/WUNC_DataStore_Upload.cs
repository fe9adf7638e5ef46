/*
 * Wraps the WiiUNexPlugin DataStore write operations behind callback-style methods: posting
 * metadata or an object, completing suspended posts, updating an object, changing metadata, and
 * perpetuating or unperpetuating a slot. Each operation comes in a blocking form and an Async
 * form, and both first initialize the library and log in if needed. An Async call that must log in
 * first parks its argument under the login's async id; DataStoreUploadLoginCB then resubmits it or
 * reports the failure. A submitted request waits in one of six pending lists, keyed by asyncId,
 * until Update finds its result in the shared s_AsyncResultList and fires the callback. All
 * operations except the completion call are recorded by GuidelineSafeDataStoreUpload. GetPostParam
 * and GetChangeMetaParam build the native request structures from the serialized fields.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Derives from WUNC_Core, whose members are used here: m_NetErrCode, m_ReturnCode,
/// s_AsyncResultList, s_SafeGuidelineDataStoreList, NexInit, Login, LoginAsync, GetNetErrCode,
/// GetReturnCode and WUNC_LOG. The class holds per-instance pending lists but reads and writes
/// those inherited fields and lists.
/// </summary>
public class WUNC_DataStore_Upload : WUNC_Core {

  /// <summary>
  /// Callback for both post kinds. When Update delivers it, ret is true exactly when netErrCode
  /// equals C_WUNC_ERROR_SUCCESS. In the blocking methods ret is the library call's own return
  /// value. dataId stays 0 on every path that fails before the library is reached, and on failed
  /// async results.
  /// </summary>
  public delegate void PostDataCB(bool ret, ulong dataId, uint netErrCode, int returnCode);
  /// <summary>
  /// The other five callbacks share one shape and differ only in type, so each argument struct
  /// holds a callback of its own kind and the six operations cannot be mixed up at compile time.
  /// </summary>
  public delegate void CompDataCB(bool ret, uint netErrCode, int returnCode);
  public delegate void UpdateDataCB(bool ret, uint netErrCode, int returnCode);
  public delegate void ChangeMetaCB(bool ret, uint netErrCode, int returnCode);
  public delegate void PerpetuateCB(bool ret, uint netErrCode, int returnCode);
  public delegate void UnperpetuateCB(bool ret, uint netErrCode, int returnCode);
  
  /// <summary>
  /// Inspector-side bit values. GetPostParam does not pass them through: it maps each bit to a
  /// different native bit, so these numbers are never sent as they stand.
  /// </summary>
  public enum DATA_FLAG : int {
    NEED_REVIEW = 1,
    PERIOD_FROM_LAST_REFERRED = 2,
    USE_NOTIFICATION_ON_POST = 4,
    NEED_COMPLETION = 8,
  }
  
  /// <summary>
  /// Inspector-side rating bits, which GetPostParam shifts when building ratingInit: MODIFIABLE 1
  /// becomes 4, ROUND_MINUS 2 becomes 8, DISABLE_SELF_RATING 4 becomes 16.
  /// </summary>
  public enum RATING_FLAG : int {
    MODIFIABLE = 1,
    ROUND_MINUS = 2,
    DISABLE_SELF_RATING = 4,
  }
  
  /// <summary>
  /// GetChangeMetaParam sends NAME through DATA_TYPE (1 to 128) unchanged. STATUS is the one
  /// exception: its 256 is sent as 512.
  /// </summary>
  public enum MODIFICATION_FLAG : int {
    NAME = 1,
    ACCESS_PERMISSION = 2,
    UPDATE_PERMISSION = 4,
    PERIOD = 8,
    METABINARY = 16,
    TAGS = 32,
    UPDATED_TIME = 64,
    DATA_TYPE = 128,
    STATUS = 256,
  }
  
  /// <summary>
  /// NAME through DATA_TYPE (1 to 64) match the native comparison bits. STATUS (128) is sent as
  /// 256, and the compare block tests 256 when it decides whether to fill dataStatus.
  /// </summary>
  public enum COMPARISON_FLAG : int {
    NAME = 1,
    ACCESS_PERMISSION = 2,
    UPDATE_PERMISSION = 4,
    PERIOD = 8,
    METABINARY = 16,
    TAGS = 32,
    DATA_TYPE = 64,
    STATUS = 128,
  }
  
  /// <summary>
  /// Cast straight to uint for dataStatus and compareParam.dataStatus, so these enum values are
  /// exactly what the library receives.
  /// </summary>
  public enum DATA_STATUS : int {
    NONE = 0,
    PENDING = 2,
    REJECTED = 5,
  }
  
  /// <summary>
  /// Cast straight to uint for every permission field. SPECIFIED and SPECIFIED_FRIEND are the only
  /// values for which GetPostParam and the compare block send a nonzero recipientIdCount.
  /// </summary>
  public enum PERMISSION : int {
    PUBLIC = 0,
    FRIEND = 1,
    SPECIFIED = 2,
    PRIVATE = 3,
    SPECIFIED_FRIEND = 4,
  }
  
  /// <summary>
  /// Each constant combines every bit of its enum: DATA_FLAG_ALL is 15, RATING_FLAG_ALL is 7,
  /// MODIFICATION_FLAG_ALL is 511 and COMPARISON_FLAG_ALL is 255.
  /// </summary>
  public const DATA_FLAG DATA_FLAG_ALL = DATA_FLAG.NEED_REVIEW | DATA_FLAG.PERIOD_FROM_LAST_REFERRED | DATA_FLAG.USE_NOTIFICATION_ON_POST | DATA_FLAG.NEED_COMPLETION;
  public const RATING_FLAG RATING_FLAG_ALL = RATING_FLAG.MODIFIABLE | RATING_FLAG.ROUND_MINUS | RATING_FLAG.DISABLE_SELF_RATING;
  public const MODIFICATION_FLAG MODIFICATION_FLAG_ALL = MODIFICATION_FLAG.NAME | MODIFICATION_FLAG.ACCESS_PERMISSION | MODIFICATION_FLAG.UPDATE_PERMISSION | MODIFICATION_FLAG.PERIOD | MODIFICATION_FLAG.METABINARY | MODIFICATION_FLAG.TAGS | MODIFICATION_FLAG.UPDATED_TIME | MODIFICATION_FLAG.DATA_TYPE | MODIFICATION_FLAG.STATUS;
  public const COMPARISON_FLAG COMPARISON_FLAG_ALL = COMPARISON_FLAG.NAME | COMPARISON_FLAG.ACCESS_PERMISSION | COMPARISON_FLAG.UPDATE_PERMISSION | COMPARISON_FLAG.PERIOD | COMPARISON_FLAG.METABINARY | COMPARISON_FLAG.TAGS | COMPARISON_FLAG.DATA_TYPE | COMPARISON_FLAG.STATUS;

  /// <summary>
  /// Passed by value to PostMeta, PostMetaAsync, PostData and PostDataAsync. The async methods
  /// overwrite asyncId on their own copy, with either the login's id or the library's request id,
  /// before storing that copy. dataArray is read only by the PostData variants.
  /// </summary>
  public struct POSTDATA_ARG {
    public uint asyncId;
    public WiiUNexPlugin.WUNP_DATASTOREPOSTPARAM param;
    public byte[] dataArray;
    public PostDataCB callback;
  }
  
  /// <summary>
  /// dataIdList is handed unchanged to the completion call. asyncId is filled in by CompDataAsync,
  /// so callers need not set it.
  /// </summary>
  public struct COMPDATA_ARG {
    public uint asyncId;
    public ulong[] dataIdList;
    public CompDataCB callback;
  }
  
  /// <summary>
  /// param and dataArray are passed by ref to the update call. InitUpdateParam resets three fields
  /// of param.
  /// </summary>
  public struct UPDATEDATA_ARG {
    public uint asyncId;
    public WiiUNexPlugin.WUNP_DATASTOREUPDATEPARAM param;
    public byte[] dataArray;
    public UpdateDataCB callback;
  }
  
  /// <summary>
  /// Carries the change request that GetChangeMetaParam can build. asyncId works as in the other
  /// argument structs.
  /// </summary>
  public struct CHANGEMETA_ARG {
    public uint asyncId;
    public WiiUNexPlugin.WUNP_DATASTORECHANGEMETAPARAM param;
    public ChangeMetaCB callback;
  }
  
  /// <summary>
  /// slotId, dataId and deleteFlag are forwarded unchanged. The blocking call takes deleteFlag
  /// after the ref codes, while the async call takes it before asyncId.
  /// </summary>
  public struct PERPETUATE_ARG {
    public uint asyncId;
    public ulong dataId;
    public ushort slotId;
    public bool deleteFlag;
    public PerpetuateCB callback;
  }
  
  /// <summary>
  /// Like PERPETUATE_ARG but without a dataId: only the slot and deleteFlag are sent.
  /// </summary>
  public struct UNPERPETUATE_ARG {
    public uint asyncId;
    public ushort slotId;
    public bool deleteFlag;
    public UnperpetuateCB callback;
  }
  
  /// <summary>
  /// Inspector inputs. Name, type, period, permissions and tags are read by GetPostParam and are
  /// reused by GetChangeMetaParam as the new values of a metadata change. m_PostType is cast to
  /// ushort there.
  /// </summary>
  public int m_PostType;
  public DATA_FLAG m_PostDataFlag;
  public string m_PostName = string.Empty;
  public bool m_PostPeriodDefault = true;
  /// <summary>
  /// Cast to ushort when sent. The default is 90.
  /// </summary>
  public int m_PostPeriod = 90;
  public PERMISSION m_PostAccessPermission = PERMISSION.PRIVATE;
  /// <summary>
  /// Recipient ids entered as text. Each entry is parsed as uint when a request is built, so a
  /// blank or non-numeric entry is sent as id 0 rather than rejected.
  /// </summary>
  [SerializeField] public List<string> m_PostAccessPermissionTextList = new List<string>();
  public PERMISSION m_PostUpdatePermission = PERMISSION.PRIVATE;
  [SerializeField] public List<string> m_PostUpdatePermissionTextList = new List<string>();
  /// <summary>
  /// The 16 is only an initial capacity. Both parameter builders cut each entry to 24 characters
  /// and write the shortened text back into this list.
  /// </summary>
  [SerializeField] public List<string> m_TagTextList = new List<string>(16);
  [SerializeField] public bool m_RateFold;
  [SerializeField] public List<bool> m_RateSlotFold = new List<bool>(16);
  /// <summary>
  /// Number of rating slots GetPostParam builds. m_RateKey, m_RateInitialValue, m_RateMin,
  /// m_RateMax and m_RateFlagList are read at the same index, so each must hold at least this many
  /// items or the indexer throws ArgumentOutOfRangeException.
  /// </summary>
  [SerializeField] public int m_RateCount;
  /// <summary>
  /// Each key is cast to sbyte. In an unchecked context only the low byte survives, so 200 becomes
  /// -56.
  /// </summary>
  [SerializeField] public List<int> m_RateKey = new List<int>(16);
  /// <summary>
  /// Initial values kept as text and parsed as Int64. Text that fails to parse, such as "1e3",
  /// becomes 0.
  /// </summary>
  [SerializeField] public List<string> m_RateInitialValue = new List<string>(16);
  [SerializeField] public List<int> m_RateMin = new List<int>(16);
  [SerializeField] public List<int> m_RateMax = new List<int>(16);
  [SerializeField] public List<RATING_FLAG> m_RateFlagList = new List<RATING_FLAG>(16);
  public bool m_ChangeMetaFold;
  /// <summary>
  /// Read only by GetChangeMetaParam, which remaps STATUS and copies the other bits.
  /// </summary>
  [SerializeField] public MODIFICATION_FLAG m_ChangeMetaModificationFlag;
  [SerializeField] public DATA_STATUS m_ChangeMetaDataStatus;
  /// <summary>
  /// When false, GetChangeMetaParam leaves compareParam at its defaults, with comparisionFlag 0, so
  /// no condition is sent.
  /// </summary>
  public bool m_ChangeMetaCompareEnable;
  [SerializeField] public COMPARISON_FLAG m_ChangeMetaComparisionFlag;
  public string m_ChangeMetaCompareName;
  /// <summary>
  /// Default compared period. It is copied into compareParam.period whenever comparison is enabled.
  /// </summary>
  public int m_ChangeMetaComparePeriod = 90;
  public PERMISSION m_ChangeMetaCompareAccessPermission = PERMISSION.PRIVATE;
  /// <summary>
  /// Compared recipient ids, parsed the same way as the post lists. A failed parse gives 0.
  /// </summary>
  [SerializeField] public List<string> m_ChangeMetaCompareAccessPermissionTextList = new List<string>();
  public PERMISSION m_ChangeMetaCompareUpdatePermission = PERMISSION.PRIVATE;
  [SerializeField] public List<string> m_ChangeMetaCompareUpdatePermissionTextList = new List<string>();
  /// <summary>
  /// Compared tags. Like m_TagTextList, entries are cut to 24 characters in place when the request
  /// is built.
  /// </summary>
  [SerializeField] public List<string> m_ChangeMetaCompareTagTextList = new List<string>(16);
  public int m_ChangeMetaCompareDataType;
  [SerializeField] public DATA_STATUS m_ChangeMetaCompareDataStatus;
  /// <summary>
  /// With m_PersistEnable false, GetPostParam sends slot 0xffff. Otherwise it sends m_PersistSlotId
  /// cast to ushort, together with m_PersistDeletelastobj.
  /// </summary>
  public bool m_PersistEnable;
  public int m_PersistSlotId;
  public bool m_PersistDeletelastobj;
  
  /// <summary>
  /// One pending list per operation; PostMeta and PostData share the first. An entry is added
  /// either when LoginAsync starts, holding the login's id, or when the library accepts the async
  /// request, holding the request's id. It is removed once its callback fires or once the login
  /// handler resubmits it. Entries are matched only by asyncId.
  /// </summary>
  private List<POSTDATA_ARG> m_PostAsyncArgList = new List<POSTDATA_ARG>();
  private List<COMPDATA_ARG> m_CompAsyncArgList = new List<COMPDATA_ARG>();
  private List<UPDATEDATA_ARG> m_UpdateAsyncArgList = new List<UPDATEDATA_ARG>();
  private List<CHANGEMETA_ARG> m_ChangeMetaAsyncArgList = new List<CHANGEMETA_ARG>();
  private List<PERPETUATE_ARG> m_PerpetuateAsyncArgList = new List<PERPETUATE_ARG>();
  private List<UNPERPETUATE_ARG> m_UnperpetuateAsyncArgList = new List<UNPERPETUATE_ARG>();
  
  /// <summary>
  /// <para> Class constructor. </para>
  /// </summary>
  public WUNC_DataStore_Upload() {}
  
  /// <summary>
  /// <para> This function is called when the script instance is being loaded. </para>
  /// </summary>
  public override void Awake()
  {
    // The lifecycle hooks only forward to WUNC_Core. All result delivery for this class happens in
    // Update.
    base.Awake();
  }
  
  /// <summary>
  /// <para> Start is called just before any of the Update methods is called the first time. </para>
  /// </summary>
  public override void Start()
  {
    base.Start();
  }
  
  /// <summary>
  /// <para> Update is called once per frame. </para>
  /// </summary>
  public override void Update()
  {
    // The base Update runs first, so whatever it does to the shared state happens before results
    // are scanned this frame.
    base.Update();
    
    // Scans every queued result each frame. Callbacks for async requests fire only from here or
    // from DataStoreUploadLoginCB, so nothing is reported for a request while Update is not being
    // called.
    foreach( WUNC_ASYNCRESULT res in s_AsyncResultList )
    {
      int resNum = res.num;
      // The case numbers are the same values the Async methods give LoginAsync as async_num. A
      // result whose num is not one of the six codes falls through the switch untouched.
      switch(resNum)
      {
        // DataStore_PostMeta
      case 300:
        {
          // ret starts false and is overwritten for each matching entry. A result with no matching
          // entry leaves the lists unchanged.
          bool ret = false;
          
          WUNC_LOG(String.Format("WUNC:: PostMetaAsync End res.asyncId:{0}", res.asyncId));
          WUNC_LOG(String.Format("WUNC:: m_PostAsyncArgList.Count:{0}", m_PostAsyncArgList.Count));
          // Walks the list backwards so removing entry i does not shift the entries still to be
          // visited. Every entry with this asyncId is completed, not just the first.
          for( int i = m_PostAsyncArgList.Count-1;i >= 0;i-- )
          {
            if( m_PostAsyncArgList[i].asyncId == res.asyncId )
            {
              ulong dataId = 0;
              
              // The codes are stored in the inherited fields before the callback runs, so the
              // callback and any later reader see the codes of the most recently finished request.
              m_NetErrCode = res.netErrCode;
              m_ReturnCode = res.returnCode;
              if( m_NetErrCode != C_WUNC_ERROR_SUCCESS )
              {
                ret = false;
                WUNC_LOG(String.Format("WUNC::  *** NetworkErrorCode:{0}",m_NetErrCode));
                WUNC_LOG(String.Format("WUNC::  *** ReturnCode      :0x{0:x}",m_ReturnCode));
              }
              else
              {
                ret = true;
                // pParam1 is read as a 64-bit id only when it is non-null, and the cast to ulong
                // keeps the bit pattern. A success without a pointer reports dataId 0.
                if( System.IntPtr.Zero.ToInt64() != res.pParam1.ToInt64() ) {
                  dataId = (ulong)Marshal.ReadInt64(res.pParam1);
                }
              }
              
              // Stored entries always have a callback, because the Async methods return before
              // storing anything when it is null. The null test guards only against changes made
              // elsewhere.
              if( m_PostAsyncArgList[i].callback != null ) {
                m_PostAsyncArgList[i].callback(ret,dataId,m_NetErrCode,m_ReturnCode);
              }
              // Removes the first element equal by value to entry i, which is entry i itself
              // unless an identical copy sits earlier in the list.
              m_PostAsyncArgList.Remove(m_PostAsyncArgList[i]);
              WUNC_LOG(String.Format("WUNC:: m_PostAsyncArgList Remove Count:{0}", m_PostAsyncArgList.Count));
            }
          }
        }
        break;
        
        // DataStore_PostObject
      case 301:
        {
          // Same handling as the metadata post. The two kinds share m_PostAsyncArgList, so
          // matching depends only on asyncId and this case differs only in its log text.
          bool ret = false;
          
          WUNC_LOG(String.Format("WUNC:: PostDataAsync End res.asyncId:{0}", res.asyncId));
          WUNC_LOG(String.Format("WUNC:: m_PostAsyncArgList.Count:{0}", m_PostAsyncArgList.Count));
          for( int i = m_PostAsyncArgList.Count-1;i >= 0;i-- )
          {
            if( m_PostAsyncArgList[i].asyncId == res.asyncId )
            {
              ulong dataId = 0;
              
              m_NetErrCode = res.netErrCode;
              m_ReturnCode = res.returnCode;
              if( m_NetErrCode != C_WUNC_ERROR_SUCCESS )
              {
                ret = false;
                WUNC_LOG(String.Format("WUNC::  *** NetworkErrorCode:{0}",m_NetErrCode));
                WUNC_LOG(String.Format("WUNC::  *** ReturnCode      :0x{0:x}",m_ReturnCode));
              }
              else
              {
                ret = true;
                if( System.IntPtr.Zero.ToInt64() != res.pParam1.ToInt64() ) {
                  dataId = (ulong)Marshal.ReadInt64(res.pParam1);
                }
              }
              
              if( m_PostAsyncArgList[i].callback != null ) {
                m_PostAsyncArgList[i].callback(ret,dataId,m_NetErrCode,m_ReturnCode);
              }
              m_PostAsyncArgList.Remove(m_PostAsyncArgList[i]);
              WUNC_LOG(String.Format("WUNC:: m_PostAsyncArgList Remove Count:{0}", m_PostAsyncArgList.Count));
            }
          }
        }
        break;
        
        // DataStore_CompleteSuspendedPostObject
      case 302:
        {
          // The completion result carries no payload. Only ret and the two codes reach the
          // callback.
          bool ret = false;
          
          WUNC_LOG(String.Format("WUNC:: CompDataAsync End res.asyncId:{0}", res.asyncId));
          WUNC_LOG(String.Format("WUNC:: m_CompAsyncArgList.Count:{0}", m_CompAsyncArgList.Count));
          for( int i = m_CompAsyncArgList.Count-1;i >= 0;i-- )
          {
            if( m_CompAsyncArgList[i].asyncId == res.asyncId )
            {
              m_NetErrCode = res.netErrCode;
              m_ReturnCode = res.returnCode;
              if( m_NetErrCode != C_WUNC_ERROR_SUCCESS )
              {
                ret = false;
                WUNC_LOG(String.Format("WUNC::  *** NetworkErrorCode:{0}",m_NetErrCode));
                WUNC_LOG(String.Format("WUNC::  *** ReturnCode      :0x{0:x}",m_ReturnCode));
              }
              else
              {
                ret = true;
              }
              
              if( m_CompAsyncArgList[i].callback != null ) {
                m_CompAsyncArgList[i].callback(ret,m_NetErrCode,m_ReturnCode);
              }
              m_CompAsyncArgList.Remove(m_CompAsyncArgList[i]);
              WUNC_LOG(String.Format("WUNC:: m_CompAsyncArgList Remove Count:{0}", m_CompAsyncArgList.Count));
            }
          }
        }
        break;
        
        // DataStore_UpdateObject
      case 305:
        {
          // Update results follow the same pattern: success is judged only by netErrCode, and the
          // entry is removed after its callback.
          bool ret = false;
          
          WUNC_LOG(String.Format("WUNC:: UpdateDataAsync End res.asyncId:{0}", res.asyncId));
          WUNC_LOG(String.Format("WUNC:: m_UpdateAsyncArgList.Count:{0}", m_UpdateAsyncArgList.Count));
          for( int i = m_UpdateAsyncArgList.Count-1;i >= 0;i-- )
          {
            if( m_UpdateAsyncArgList[i].asyncId == res.asyncId )
            {
              m_NetErrCode = res.netErrCode;
              m_ReturnCode = res.returnCode;
              if( m_NetErrCode != C_WUNC_ERROR_SUCCESS )
              {
                ret = false;
                WUNC_LOG(String.Format("WUNC::  *** NetworkErrorCode:{0}",m_NetErrCode));
                WUNC_LOG(String.Format("WUNC::  *** ReturnCode      :0x{0:x}",m_ReturnCode));
              }
              else
              {
                ret = true;
              }
              
              if( m_UpdateAsyncArgList[i].callback != null ) {
                m_UpdateAsyncArgList[i].callback(ret,m_NetErrCode,m_ReturnCode);
              }
              m_UpdateAsyncArgList.Remove(m_UpdateAsyncArgList[i]);
              WUNC_LOG(String.Format("WUNC:: m_UpdateAsyncArgList Remove Count:{0}", m_UpdateAsyncArgList.Count));
            }
          }
        }
        break;
        
        // DataStore_ChangeMeta
      case 309:
        {
          // Metadata change results are matched against m_ChangeMetaAsyncArgList by asyncId in the
          // same way.
          bool ret = false;
          
          WUNC_LOG(String.Format("WUNC:: ChangeMetaAsync End res.asyncId:{0}", res.asyncId));
          WUNC_LOG(String.Format("WUNC:: m_ChangeMetaAsyncArgList.Count:{0}", m_ChangeMetaAsyncArgList.Count));
          for( int i = m_ChangeMetaAsyncArgList.Count-1;i >= 0;i-- )
          {
            if( m_ChangeMetaAsyncArgList[i].asyncId == res.asyncId )
            {
              m_NetErrCode = res.netErrCode;
              m_ReturnCode = res.returnCode;
              if( m_NetErrCode != C_WUNC_ERROR_SUCCESS )
              {
                ret = false;
                WUNC_LOG(String.Format("WUNC:: *** NetworkErrorCode:{0}",m_NetErrCode));
                WUNC_LOG(String.Format("WUNC:: *** ReturnCode      :0x{0:x}",m_ReturnCode));
              }
              else
              {
                ret = true;
              }
              
              if( m_ChangeMetaAsyncArgList[i].callback != null ) {
                m_ChangeMetaAsyncArgList[i].callback(ret,m_NetErrCode,m_ReturnCode);
              }
              m_ChangeMetaAsyncArgList.Remove(m_ChangeMetaAsyncArgList[i]);
              WUNC_LOG(String.Format("WUNC:: m_ChangeMetaAsyncArgList Remove Count:{0}", m_ChangeMetaAsyncArgList.Count));
            }
          }
        }
        break;
        
        // DataStore_PerpetuateObject
      case 314:
        {
          // Perpetuate results resolve entries in m_PerpetuateAsyncArgList. slotId and dataId are
          // not reported back.
          bool ret = false;
          
          WUNC_LOG(String.Format("WUNC:: PerpetuateAsync End res.asyncId:{0}", res.asyncId));
          WUNC_LOG(String.Format("WUNC:: m_PerpetuateAsyncArgList.Count:{0}", m_PerpetuateAsyncArgList.Count));
          for( int i = m_PerpetuateAsyncArgList.Count-1;i >= 0;i-- )
          {
            if( m_PerpetuateAsyncArgList[i].asyncId == res.asyncId )
            {
              m_NetErrCode = res.netErrCode;
              m_ReturnCode = res.returnCode;
              if( m_NetErrCode != C_WUNC_ERROR_SUCCESS )
              {
                ret = false;
                WUNC_LOG(String.Format("WUNC::  *** NetworkErrorCode:{0}",m_NetErrCode));
                WUNC_LOG(String.Format("WUNC::  *** ReturnCode      :0x{0:x}",m_ReturnCode));
              }
              else
              {
                ret = true;
              }
              
              if( m_PerpetuateAsyncArgList[i].callback != null ) {
                m_PerpetuateAsyncArgList[i].callback(ret,m_NetErrCode,m_ReturnCode);
              }
              m_PerpetuateAsyncArgList.Remove(m_PerpetuateAsyncArgList[i]);
              WUNC_LOG(String.Format("WUNC:: m_PerpetuateAsyncArgList Remove Count:{0}", m_PerpetuateAsyncArgList.Count));
            }
          }
        }
        break;
        
        // DataStore_UnperpetuateObject
      case 315:
        {
          // Unperpetuate results resolve entries in m_UnperpetuateAsyncArgList in the same way.
          bool ret = false;
          
          WUNC_LOG(String.Format("WUNC:: UnperpetuateAsync End res.asyncId:{0}", res.asyncId));
          WUNC_LOG(String.Format("WUNC:: m_UnperpetuateAsyncArgList.Count:{0}", m_UnperpetuateAsyncArgList.Count));
          for( int i = m_UnperpetuateAsyncArgList.Count-1;i >= 0;i-- )
          {
            if( m_UnperpetuateAsyncArgList[i].asyncId == res.asyncId )
            {
              m_NetErrCode = res.netErrCode;
              m_ReturnCode = res.returnCode;
              if( m_NetErrCode != C_WUNC_ERROR_SUCCESS )
              {
                ret = false;
                WUNC_LOG(String.Format("WUNC::  *** NetworkErrorCode:{0}",m_NetErrCode));
                WUNC_LOG(String.Format("WUNC::  *** ReturnCode      :0x{0:x}",m_ReturnCode));
              }
              else
              {
                ret = true;
              }
              
              if( m_UnperpetuateAsyncArgList[i].callback != null ) {
                m_UnperpetuateAsyncArgList[i].callback(ret,m_NetErrCode,m_ReturnCode);
              }
              m_UnperpetuateAsyncArgList.Remove(m_UnperpetuateAsyncArgList[i]);
              WUNC_LOG(String.Format("WUNC:: m_UnperpetuateAsyncArgList Remove Count:{0}", m_UnperpetuateAsyncArgList.Count));
            }
          }
        }
        break;
      }
    }
  }
  
  /// <summary>
  /// <para> LateUpdate is called once per frame after all controls are updated. </para>
  /// </summary>
  public override void LateUpdate()
  {
    // Only forwards to the base. No pending work is processed after Update.
    base.LateUpdate();
  }
  
  /*---------------------------------------------------------------------------*
  | DataStore_PostMeta
  *---------------------------------------------------------------------------*/
  public void PostMeta( POSTDATA_ARG arg )
  {
    // Blocking post: initialization, login, the library call and the callback all happen before
    // the method returns. Local codes start at success and 0 so that early-failure paths report
    // real codes only after reading them.
    bool ret = false;
    ulong dataId = 0;
    uint netErrCode = C_WUNC_ERROR_SUCCESS;
    int returnCode = 0;
    
    // Without a callback the result cannot be reported, so the request is dropped after logging
    // and nothing is sent.
    if( arg.callback == null ) {
      WUNC_LOG(String.Format("WUNC::PostMeta: Error! no callback"));
      return;
    }
    
    // A failed NexInit is reported with the codes read through GetNetErrCode and GetReturnCode,
    // and no login is attempted.
    if( !WiiUNexPlugin.IsInitializedNex() )
    {
      ret = NexInit();
      if( ret == false )
      {
        netErrCode = GetNetErrCode();
        returnCode = GetReturnCode();
        arg.callback(ret,dataId,netErrCode,returnCode);
        return;
      }
    }
    
    // Blocking login. On failure the callback gets the login's codes and the post is not sent.
    if( !WiiUNexPlugin.IsNGSLogined() )
    {
      ret = Login();
      if( ret == false )
      {
        netErrCode = GetNetErrCode();
        returnCode = GetReturnCode();
        arg.callback(ret,dataId,netErrCode,returnCode);
        return;
      }
    }
    
    // The library fills dataId, netErrCode and returnCode through ref, and they go straight to the
    // callback.
    ret = WiiUNexPlugin.DataStore_PostMeta(ref arg.param, ref dataId, ref netErrCode, ref returnCode);
    
    // Records usage type 7, logged as data posting, on success and on any failure that carries a
    // network error code. A failure that still reports the success code is not recorded.
    if( ret == false ) {
      if( netErrCode != C_WUNC_ERROR_SUCCESS ) {
        // データ新規作成の使用頻度の確認
        GuidelineSafeDataStoreUpload(7);
      }
    } else {
      // データ新規作成の使用頻度の確認
      GuidelineSafeDataStoreUpload(7);
    }
    // Reached on every path that got as far as the library call, so the callback fires exactly
    // once per call here.
    arg.callback(ret,dataId,netErrCode,returnCode);
  }
  
  public void PostMetaAsync( POSTDATA_ARG arg )
  {
    // Async post. It returns at once. The callback fires later from Update or
    // DataStoreUploadLoginCB, or before returning if setup or submission fails.
    bool ret = false;
    ulong dataId = 0;
    uint netErrCode = C_WUNC_ERROR_SUCCESS;
    int returnCode = 0;
    
    if( arg.callback == null ) {
      WUNC_LOG(String.Format("WUNC::PostMetaAsync: Error! no callback"));
      return;
    }
    
    if( !WiiUNexPlugin.IsInitializedNex() )
    {
      ret = NexInit();
      if( ret == false )
      {
        netErrCode = GetNetErrCode();
        returnCode = GetReturnCode();
        arg.callback(ret,dataId,netErrCode,returnCode);
        return;
      }
    }
    
    // Not logged in: starts an async login and parks the request instead of posting. The post is
    // sent only when DataStoreUploadLoginCB sees the login succeed and calls back into this
    // method.
    if( !WiiUNexPlugin.IsNGSLogined() )
    {
      LOGIN_ARG login_arg = new LOGIN_ARG();
      // 300 tells DataStoreUploadLoginCB to look in m_PostAsyncArgList and to resubmit through
      // PostMetaAsync.
      login_arg.async_num = 300;
      login_arg.callback = DataStoreUploadLoginCB;
      ret = LoginAsync(ref login_arg);
      if( ret == true )
      {
        // arg is a by-value copy, so setting its asyncId changes only the stored copy, which the
        // login handler later finds by that id.
        arg.asyncId = login_arg.async_id;
        m_PostAsyncArgList.Add(arg);
        WUNC_LOG(String.Format("WUNC:: m_PostAsyncArgList Add Count:{0}", m_PostAsyncArgList.Count));
      }
      else
      {
        // If LoginAsync itself fails, the codes come from the inherited fields rather than from
        // GetNetErrCode and GetReturnCode.
        netErrCode = m_NetErrCode;
        returnCode = m_ReturnCode;
        arg.callback(ret,dataId,netErrCode,returnCode);
      }
      return;
    }
    
    // The library writes the request id into arg.asyncId before the copy is stored, and Update
    // matches results against that id.
    ret = WiiUNexPlugin.DataStore_PostMetaAsync(ref arg.param, ref arg.asyncId);
    // The usage record is taken when the request is accepted, not when the result arrives.
    if( ret == true )
    {
      // データ新規作成の使用頻度の確認
      GuidelineSafeDataStoreUpload(7);
      // 配列に追加
      m_PostAsyncArgList.Add(arg);
      WUNC_LOG(String.Format("WUNC:: m_PostAsyncArgList Add Count:{0}", m_PostAsyncArgList.Count));
    }
    else
    {
      // The request was refused at submission. It is recorded only when a network error code is
      // present, then reported immediately and never stored.
      netErrCode = GetNetErrCode();
      returnCode = GetReturnCode();
      if( netErrCode != C_WUNC_ERROR_SUCCESS ) {
        // データ新規作成の使用頻度の確認
        GuidelineSafeDataStoreUpload(7);
      }
      arg.callback(ret,dataId,netErrCode,returnCode);
    }
  }
  
  /*---------------------------------------------------------------------------*
  | DataStore_PostObject
  *---------------------------------------------------------------------------*/
  public void PostData( POSTDATA_ARG arg )
  {
    // Blocking object post: the same flow as PostMeta, but the body in dataArray is sent with the
    // parameters.
    bool ret = false;
    ulong dataId = 0;
    uint netErrCode = C_WUNC_ERROR_SUCCESS;
    int returnCode = 0;
    
    if( arg.callback == null ) {
      WUNC_LOG(String.Format("WUNC::PostData: Error! no callback"));
      return;
    }
    
    if( !WiiUNexPlugin.IsInitializedNex() )
    {
      ret = NexInit();
      if( ret == false )
      {
        netErrCode = GetNetErrCode();
        returnCode = GetReturnCode();
        arg.callback(ret,dataId,netErrCode,returnCode);
        return;
      }
    }
    
    if( !WiiUNexPlugin.IsNGSLogined() )
    {
      ret = Login();
      if( ret == false )
      {
        netErrCode = GetNetErrCode();
        returnCode = GetReturnCode();
        arg.callback(ret,dataId,netErrCode,returnCode);
        return;
      }
    }
    
    // dataArray is passed by ref together with param. dataId comes back through ref as in
    // PostMeta.
    ret = WiiUNexPlugin.DataStore_PostObject<byte>(ref arg.param, ref dataId, ref arg.dataArray, ref netErrCode, ref returnCode);
    
    // Recorded as usage type 7, like the metadata post, so both post kinds count toward the same
    // limit.
    if( ret == false ) {
      if( netErrCode != C_WUNC_ERROR_SUCCESS ) {
        // データ新規作成の使用頻度の確認
        GuidelineSafeDataStoreUpload(7);
      }
    } else {
      // データ新規作成の使用頻度の確認
      GuidelineSafeDataStoreUpload(7);
    }
    // The callback fires whether or not the post succeeded.
    arg.callback(ret,dataId,netErrCode,returnCode);
  }
  
  public void PostDataAsync( POSTDATA_ARG arg )
  {
    // Async object post. The control flow matches PostMetaAsync, and the parked or submitted copy
    // goes into the shared m_PostAsyncArgList.
    bool ret = false;
    ulong dataId = 0;
    uint netErrCode = C_WUNC_ERROR_SUCCESS;
    int returnCode = 0;
    
    if( arg.callback == null ) {
      WUNC_LOG(String.Format("WUNC::PostDataAsync: Error! no callback"));
      return;
    }
    
    if( !WiiUNexPlugin.IsInitializedNex() )
    {
      ret = NexInit();
      if( ret == false )
      {
        netErrCode = GetNetErrCode();
        returnCode = GetReturnCode();
        arg.callback(ret,dataId,netErrCode,returnCode);
        return;
      }
    }
    
    // Deferred login path. A successful login leads DataStoreUploadLoginCB back into this method
    // for resubmission.
    if( !WiiUNexPlugin.IsNGSLogined() )
    {
      LOGIN_ARG login_arg = new LOGIN_ARG();
      // 301 routes the login completion back to PostDataAsync rather than PostMetaAsync, although
      // both park in the same list.
      login_arg.async_num = 301;
      login_arg.callback = DataStoreUploadLoginCB;
      ret = LoginAsync(ref login_arg);
      if( ret == true )
      {
        arg.asyncId = login_arg.async_id;
        m_PostAsyncArgList.Add(arg);
        WUNC_LOG(String.Format("WUNC:: m_PostAsyncArgList Add Count:{0}", m_PostAsyncArgList.Count));
      }
      else
      {
        netErrCode = m_NetErrCode;
        returnCode = m_ReturnCode;
        arg.callback(ret,dataId,netErrCode,returnCode);
      }
      return;
    }
    
    // On success the library has filled arg.asyncId, which is what Update later matches.
    ret = WiiUNexPlugin.DataStore_PostObjectAsync<byte>(ref arg.param, ref arg.dataArray, ref arg.asyncId);
    // Recorded and stored only after acceptance. A refused request is answered immediately below.
    if( ret == true )
    {
      // データ新規作成の使用頻度の確認
      GuidelineSafeDataStoreUpload(7);
      // 配列に追加
      m_PostAsyncArgList.Add(arg);
      WUNC_LOG(String.Format("WUNC:: m_PostAsyncArgList Add Count:{0}", m_PostAsyncArgList.Count));
    }
    else
    {
      // Codes for a refused submission come from the getters. Usage is recorded only when a
      // network error is present.
      netErrCode = GetNetErrCode();
      returnCode = GetReturnCode();
      if( netErrCode != C_WUNC_ERROR_SUCCESS ) {
        // データ新規作成の使用頻度の確認
        GuidelineSafeDataStoreUpload(7);
      }
      arg.callback(ret,dataId,netErrCode,returnCode);
    }
  }
  
  /*---------------------------------------------------------------------------*
  | DataStore_CompleteSuspendedPostObject
  *---------------------------------------------------------------------------*/
  public void CompData( COMPDATA_ARG arg )
  {
    // Blocking completion of the ids in dataIdList. Unlike the other operations it makes no usage
    // record.
    bool ret = false;
    uint netErrCode = C_WUNC_ERROR_SUCCESS;
    int returnCode = 0;
    
    if( arg.callback == null ) {
      WUNC_LOG(String.Format("WUNC::CompData: Error! no callback"));
      return;
    }
    
    if( !WiiUNexPlugin.IsInitializedNex() )
    {
      ret = NexInit();
      if( ret == false )
      {
        netErrCode = GetNetErrCode();
        returnCode = GetReturnCode();
        arg.callback(ret,netErrCode,returnCode);
        return;
      }
    }
    
    if( !WiiUNexPlugin.IsNGSLogined() )
    {
      ret = Login();
      if( ret == false )
      {
        netErrCode = GetNetErrCode();
        returnCode = GetReturnCode();
        arg.callback(ret,netErrCode,returnCode);
        return;
      }
    }
    
    // dataIdList is passed as is, with no null or empty check here, so its validity is left to the
    // library.
    ret = WiiUNexPlugin.DataStore_CompleteSuspendedPostObject(arg.dataIdList, ref netErrCode, ref returnCode);
    
    // The callback always fires after the library call, with the library's own ret and codes.
    arg.callback(ret,netErrCode,returnCode);
  }
  
  public void CompDataAsync( COMPDATA_ARG arg )
  {
    // Async completion. It follows the same deferred-login and pending-list pattern, storing
    // entries in m_CompAsyncArgList.
    bool ret = false;
    uint netErrCode = C_WUNC_ERROR_SUCCESS;
    int returnCode = 0;
    
    if( arg.callback == null ) {
      WUNC_LOG(String.Format("WUNC::CompDataAsync: Error! no callback"));
      return;
    }
    
    if( !WiiUNexPlugin.IsInitializedNex() )
    {
      ret = NexInit();
      if( ret == false )
      {
        netErrCode = GetNetErrCode();
        returnCode = GetReturnCode();
        arg.callback(ret,netErrCode,returnCode);
        return;
      }
    }
    
    // Parks the request under the login's id, with async_num 302, so the login handler can
    // resubmit through CompDataAsync.
    if( !WiiUNexPlugin.IsNGSLogined() )
    {
      LOGIN_ARG login_arg = new LOGIN_ARG();
      login_arg.async_num = 302;
      login_arg.callback = DataStoreUploadLoginCB;
      ret = LoginAsync(ref login_arg);
      if( ret == true )
      {
        arg.asyncId = login_arg.async_id;
        m_CompAsyncArgList.Add(arg);
        WUNC_LOG(String.Format("WUNC:: m_CompAsyncArgList Add Count:{0}", m_CompAsyncArgList.Count));
      }
      else
      {
        netErrCode = m_NetErrCode;
        returnCode = m_ReturnCode;
        arg.callback(ret,netErrCode,returnCode);
      }
      return;
    }
    
    // Stored only if the library accepts it. No usage record is taken on either outcome.
    ret = WiiUNexPlugin.DataStore_CompleteSuspendedPostObjectAsync(arg.dataIdList, ref arg.asyncId);
    if( ret == true )
    {
      m_CompAsyncArgList.Add(arg);
      WUNC_LOG(String.Format("WUNC:: m_CompAsyncArgList Add Count:{0}", m_CompAsyncArgList.Count));
    }
    else
    {
      // A refused submission is reported at once with the getters' codes.
      netErrCode = GetNetErrCode();
      returnCode = GetReturnCode();
      arg.callback(ret,netErrCode,returnCode);
    }
  }
  
  /*---------------------------------------------------------------------------*
  | DataStore_UpdateObject
  *---------------------------------------------------------------------------*/
  public void UpdateData( UPDATEDATA_ARG arg )
  {
    // Blocking update of an existing object, counted as usage type 8, logged as data update.
    bool ret = false;
    uint netErrCode = C_WUNC_ERROR_SUCCESS;
    int returnCode = 0;
    
    if( arg.callback == null ) {
      WUNC_LOG(String.Format("WUNC::UpdateData: Error! no callback"));
      return;
    }
    
    if( !WiiUNexPlugin.IsInitializedNex() )
    {
      ret = NexInit();
      if( ret == false )
      {
        netErrCode = GetNetErrCode();
        returnCode = GetReturnCode();
        arg.callback(ret,netErrCode,returnCode);
        return;
      }
    }
    
    if( !WiiUNexPlugin.IsNGSLogined() )
    {
      ret = Login();
      if( ret == false )
      {
        netErrCode = GetNetErrCode();
        returnCode = GetReturnCode();
        arg.callback(ret,netErrCode,returnCode);
        return;
      }
    }
    
    // param and dataArray go by ref, and the codes come back through ref.
    ret = WiiUNexPlugin.DataStore_UpdateObject<byte>(ref arg.param, ref arg.dataArray, ref netErrCode, ref returnCode);
    
    // As with posts, a failure is recorded only when a network error code is present.
    if( ret == false ) {
      if( netErrCode != C_WUNC_ERROR_SUCCESS ) {
        // データ更新の使用頻度の確認
        GuidelineSafeDataStoreUpload(8);
      }
    } else {
      // データ更新の使用頻度の確認
      GuidelineSafeDataStoreUpload(8);
    }
    arg.callback(ret,netErrCode,returnCode);
  }
  
  public void UpdateDataAsync( UPDATEDATA_ARG  arg )
  {
    // Async update. Usage type 8 is recorded on acceptance, or on a refusal that carries a network
    // error.
    bool ret = false;
    uint netErrCode = C_WUNC_ERROR_SUCCESS;
    int returnCode = 0;
    
    if( arg.callback == null ) {
      WUNC_LOG(String.Format("WUNC::UpdateDataAsync: Error! no callback"));
      return;
    }
    
    if( !WiiUNexPlugin.IsInitializedNex() )
    {
      ret = NexInit();
      if( ret == false )
      {
        netErrCode = GetNetErrCode();
        returnCode = GetReturnCode();
        arg.callback(ret,netErrCode,returnCode);
        return;
      }
    }
    
    if( !WiiUNexPlugin.IsNGSLogined() )
    {
      LOGIN_ARG login_arg = new LOGIN_ARG();
      // 305 matches the update case in both Update and DataStoreUploadLoginCB.
      login_arg.async_num = 305;
      login_arg.callback = DataStoreUploadLoginCB;
      ret = LoginAsync(ref login_arg);
      if( ret == true )
      {
        arg.asyncId = login_arg.async_id;
        m_UpdateAsyncArgList.Add(arg);
        WUNC_LOG(String.Format("WUNC:: m_UpdateAsyncArgList Add Count:{0}", m_UpdateAsyncArgList.Count));
      }
      else
      {
        netErrCode = m_NetErrCode;
        returnCode = m_ReturnCode;
        arg.callback(ret,netErrCode,returnCode);
      }
      return;
    }
    
    // The library assigns arg.asyncId here, before the copy is stored below.
    ret = WiiUNexPlugin.DataStore_UpdateObjectAsync<byte>(ref arg.param, ref arg.dataArray, ref arg.asyncId);
    if( ret == true )
    {
      // データ更新の使用頻度の確認
      GuidelineSafeDataStoreUpload(8);
      
      m_UpdateAsyncArgList.Add(arg);
      WUNC_LOG(String.Format("WUNC:: m_UpdateAsyncArgList Add Count:{0}", m_UpdateAsyncArgList.Count));
    }
    else
    {
      // Refused submissions never enter m_UpdateAsyncArgList. The callback is the only report.
      netErrCode = GetNetErrCode();
      returnCode = GetReturnCode();
      if( netErrCode != C_WUNC_ERROR_SUCCESS ) {
        // データ更新の使用頻度の確認
        GuidelineSafeDataStoreUpload(8);
      }
      arg.callback(ret,netErrCode,returnCode);
    }
  }
  
  /*---------------------------------------------------------------------------*
  | DataStore_ChangeMeta
  *---------------------------------------------------------------------------*/
  public void ChangeMeta( CHANGEMETA_ARG arg )
  {
    // Blocking metadata change, counted as usage type 5, logged as metadata modification.
    bool ret = false;
    uint netErrCode = C_WUNC_ERROR_SUCCESS;
    int returnCode = 0;
    
    if( arg.callback == null ) {
      WUNC_LOG(String.Format("WUNC::ChangeMeta: Error! no callback"));
      return;
    }
    
    if( !WiiUNexPlugin.IsInitializedNex() )
    {
      ret = NexInit();
      if( ret == false )
      {
        netErrCode = GetNetErrCode();
        returnCode = GetReturnCode();
        arg.callback(ret,netErrCode,returnCode);
        return;
      }
    }
    
    if( !WiiUNexPlugin.IsNGSLogined() )
    {
      ret = Login();
      if( ret == false )
      {
        netErrCode = GetNetErrCode();
        returnCode = GetReturnCode();
        arg.callback(ret,netErrCode,returnCode);
        return;
      }
    }
    
    // Only param and the code refs are passed. There is no payload for a metadata change.
    ret = WiiUNexPlugin.DataStore_ChangeMeta(ref arg.param, ref netErrCode, ref returnCode);
    
    // The same recording rule as the other blocking writes: on success, or on failure with a
    // network error code.
    if( ret == false ) {
      if( netErrCode != C_WUNC_ERROR_SUCCESS ) {
        // メタ情報更新の使用頻度の確認
        GuidelineSafeDataStoreUpload(5);
      }
    } else {
      // メタ情報更新の使用頻度の確認
      GuidelineSafeDataStoreUpload(5);
    }
    arg.callback(ret,netErrCode,returnCode);
  }
  
  public void ChangeMetaAsync( CHANGEMETA_ARG arg )
  {
    // Async metadata change. It parks or stores in m_ChangeMetaAsyncArgList and records type 5
    // when the library accepts the request.
    bool ret = false;
    uint netErrCode = C_WUNC_ERROR_SUCCESS;
    int returnCode = 0;
    
    if( arg.callback == null ) {
      WUNC_LOG(String.Format("WUNC::ChangeMetaAsync: Error! no callback"));
      return;
    }
    
    if( !WiiUNexPlugin.IsInitializedNex() )
    {
      ret = NexInit();
      if( ret == false )
      {
        netErrCode = GetNetErrCode();
        returnCode = GetReturnCode();
        arg.callback(ret,netErrCode,returnCode);
        return;
      }
    }
    
    if( !WiiUNexPlugin.IsNGSLogined() )
    {
      LOGIN_ARG login_arg = new LOGIN_ARG();
      // 309 selects the metadata change case when the login completes.
      login_arg.async_num = 309;
      login_arg.callback = DataStoreUploadLoginCB;
      ret = LoginAsync(ref login_arg);
      if( ret == true )
      {
        arg.asyncId = login_arg.async_id;
        m_ChangeMetaAsyncArgList.Add(arg);
        WUNC_LOG(String.Format("WUNC:: m_ChangeMetaAsyncArgList Add Count:{0}", m_ChangeMetaAsyncArgList.Count));
      }
      else
      {
        netErrCode = m_NetErrCode;
        returnCode = m_ReturnCode;
        arg.callback(ret,netErrCode,returnCode);
      }
      return;
    }
    
    // arg.param goes by ref, and the library fills arg.asyncId on acceptance.
    ret = WiiUNexPlugin.DataStore_ChangeMetaAsync(ref arg.param, ref arg.asyncId);
    if( ret == true )
    {
      // メタ情報更新の使用頻度の確認
      GuidelineSafeDataStoreUpload(5);
      
      m_ChangeMetaAsyncArgList.Add(arg);
      WUNC_LOG(String.Format("WUNC:: m_ChangeMetaAsyncArgList Add Count:{0}", m_ChangeMetaAsyncArgList.Count));
    }
    else
    {
      netErrCode = GetNetErrCode();
      returnCode = GetReturnCode();
      if( netErrCode != C_WUNC_ERROR_SUCCESS ) {
        // メタ情報更新の使用頻度の確認
        GuidelineSafeDataStoreUpload(5);
      }
      arg.callback(ret,netErrCode,returnCode);
    }
  }
  
  /*---------------------------------------------------------------------------*
  | DataStore_PerpetuateObject
  *---------------------------------------------------------------------------*/
  public void Perpetuate( PERPETUATE_ARG arg )
  {
    // Blocking perpetuation of dataId into slotId, counted as usage type 11.
    bool ret = false;
    uint netErrCode = C_WUNC_ERROR_SUCCESS;
    int returnCode = 0;
    
    if( arg.callback == null ) {
      WUNC_LOG(String.Format("WUNC::Perpetuate: Error! no callback"));
      return;
    }
    
    if( !WiiUNexPlugin.IsInitializedNex() )
    {
      ret = NexInit();
      if( ret == false )
      {
        netErrCode = GetNetErrCode();
        returnCode = GetReturnCode();
        arg.callback(ret,netErrCode,returnCode);
        return;
      }
    }
    
    if( !WiiUNexPlugin.IsNGSLogined() )
    {
      ret = Login();
      if( ret == false )
      {
        netErrCode = GetNetErrCode();
        returnCode = GetReturnCode();
        arg.callback(ret,netErrCode,returnCode);
        return;
      }
    }
    
    // deleteFlag is the last argument here but comes before asyncId in the async variant, so the
    // two calls cannot be swapped by copying their argument lists.
    ret = WiiUNexPlugin.DataStore_PerpetuateObject(arg.slotId, arg.dataId, ref netErrCode, ref returnCode, arg.deleteFlag);
    
    // Recorded on success, or on failure carrying a network error code.
    if( ret == false ) {
      if( netErrCode != C_WUNC_ERROR_SUCCESS ) {
        // 永続化の使用頻度の確認
        GuidelineSafeDataStoreUpload(11);
      }
    } else {
      // 永続化の使用頻度の確認
      GuidelineSafeDataStoreUpload(11);
    }
    arg.callback(ret,netErrCode,returnCode);
  }
  
  public void PerpetuateAsync( PERPETUATE_ARG arg )
  {
    // Async perpetuation. Entries wait in m_PerpetuateAsyncArgList until Update sees the result
    // coded 314.
    bool ret = false;
    uint netErrCode = C_WUNC_ERROR_SUCCESS;
    int returnCode = 0;
    
    if( arg.callback == null ) {
      WUNC_LOG(String.Format("WUNC::PerpetuateAsync: Error! no callback"));
      return;
    }
    
    if( !WiiUNexPlugin.IsInitializedNex() )
    {
      ret = NexInit();
      if( ret == false )
      {
        netErrCode = GetNetErrCode();
        returnCode = GetReturnCode();
        arg.callback(ret,netErrCode,returnCode);
        return;
      }
    }
    
    if( !WiiUNexPlugin.IsNGSLogined() )
    {
      LOGIN_ARG login_arg = new LOGIN_ARG();
      // 314 routes a successful login back into PerpetuateAsync.
      login_arg.async_num = 314;
      login_arg.callback = DataStoreUploadLoginCB;
      ret = LoginAsync(ref login_arg);
      if( ret == true )
      {
        arg.asyncId = login_arg.async_id;
        m_PerpetuateAsyncArgList.Add(arg);
        WUNC_LOG(String.Format("WUNC:: m_PerpetuateAsyncArgList Add Count:{0}", m_PerpetuateAsyncArgList.Count));
      }
      else
      {
        netErrCode = m_NetErrCode;
        returnCode = m_ReturnCode;
        arg.callback(ret,netErrCode,returnCode);
      }
      return;
    }
    
    // slotId, dataId and deleteFlag are passed by value, so only arg.asyncId is written by the
    // library.
    ret = WiiUNexPlugin.DataStore_PerpetuateObjectAsync(arg.slotId, arg.dataId, arg.deleteFlag, ref arg.asyncId);
    // Usage type 11 is recorded before the entry is stored, at submission time.
    if( ret == true )
    {
      // 永続化の使用頻度の確認
      GuidelineSafeDataStoreUpload(11);
      
      m_PerpetuateAsyncArgList.Add(arg);
      WUNC_LOG(String.Format("WUNC:: m_PerpetuateAsyncArgList Add Count:{0}", m_PerpetuateAsyncArgList.Count));
    }
    else
    {
      netErrCode = GetNetErrCode();
      returnCode = GetReturnCode();
      if( netErrCode != C_WUNC_ERROR_SUCCESS ) {
        // 永続化の使用頻度の確認
        GuidelineSafeDataStoreUpload(11);
      }
      arg.callback(ret,netErrCode,returnCode);
    }
  }
  
  /*---------------------------------------------------------------------------*
  | DataStore_UnperpetuateObject
  *---------------------------------------------------------------------------*/
  public void Unperpetuate( UNPERPETUATE_ARG arg )
  {
    // Blocking unperpetuation of slotId, counted as usage type 12. No dataId is involved.
    bool ret = false;
    uint netErrCode = C_WUNC_ERROR_SUCCESS;
    int returnCode = 0;
    
    if( arg.callback == null ) {
      WUNC_LOG(String.Format("WUNC::Unperpetuate: Error! no callback"));
      return;
    }
    
    if( !WiiUNexPlugin.IsInitializedNex() )
    {
      ret = NexInit();
      if( ret == false )
      {
        netErrCode = GetNetErrCode();
        returnCode = GetReturnCode();
        arg.callback(ret,netErrCode,returnCode);
        return;
      }
    }
    
    if( !WiiUNexPlugin.IsNGSLogined() )
    {
      ret = Login();
      if( ret == false )
      {
        netErrCode = GetNetErrCode();
        returnCode = GetReturnCode();
        arg.callback(ret,netErrCode,returnCode);
        return;
      }
    }
    
    // As in Perpetuate, deleteFlag follows the ref codes in the blocking call.
    ret = WiiUNexPlugin.DataStore_UnperpetuateObject(arg.slotId, ref netErrCode, ref returnCode, arg.deleteFlag);
    
    // Recorded on success, or on failure carrying a network error code.
    if( ret == false ) {
      if( netErrCode != C_WUNC_ERROR_SUCCESS ) {
        // 永続化解除の使用頻度の確認
        GuidelineSafeDataStoreUpload(12);
      }
    } else {
      // 永続化解除の使用頻度の確認
      GuidelineSafeDataStoreUpload(12);
    }
    arg.callback(ret,netErrCode,returnCode);
  }
  
  public void UnperpetuateAsync( UNPERPETUATE_ARG arg )
  {
    // Async unperpetuation. Entries wait in m_UnperpetuateAsyncArgList and are answered from the
    // result case coded 315.
    bool ret = false;
    uint netErrCode = C_WUNC_ERROR_SUCCESS;
    int returnCode = 0;
    
    if( arg.callback == null ) {
      WUNC_LOG(String.Format("WUNC::UnperpetuateAsync: Error! no callback"));
      return;
    }
    
    if( !WiiUNexPlugin.IsInitializedNex() )
    {
      ret = NexInit();
      if( ret == false )
      {
        netErrCode = GetNetErrCode();
        returnCode = GetReturnCode();
        arg.callback(ret,netErrCode,returnCode);
        return;
      }
    }
    
    if( !WiiUNexPlugin.IsNGSLogined() )
    {
      LOGIN_ARG login_arg = new LOGIN_ARG();
      // 315 routes a successful login back into UnperpetuateAsync.
      login_arg.async_num = 315;
      login_arg.callback = DataStoreUploadLoginCB;
      ret = LoginAsync(ref login_arg);
      if( ret == true )
      {
        arg.asyncId = login_arg.async_id;
        m_UnperpetuateAsyncArgList.Add(arg);
        WUNC_LOG(String.Format("WUNC:: m_UnperpetuateAsyncArgList Add Count:{0}", m_UnperpetuateAsyncArgList.Count));
      }
      else
      {
        netErrCode = m_NetErrCode;
        returnCode = m_ReturnCode;
        arg.callback(ret,netErrCode,returnCode);
      }
      return;
    }
    
    // The library fills arg.asyncId on acceptance. A refused call is reported immediately below.
    ret = WiiUNexPlugin.DataStore_UnperpetuateObjectAsync(arg.slotId, arg.deleteFlag, ref arg.asyncId);
    if( ret == true )
    {
      // 永続化解除の使用頻度の確認
      GuidelineSafeDataStoreUpload(12);
      
      m_UnperpetuateAsyncArgList.Add(arg);
      WUNC_LOG(String.Format("WUNC:: m_UnperpetuateAsyncArgList Add Count:{0}", m_UnperpetuateAsyncArgList.Count));
    }
    else
    {
      netErrCode = GetNetErrCode();
      returnCode = GetReturnCode();
      if( netErrCode != C_WUNC_ERROR_SUCCESS ) {
        // 永続化解除の使用頻度の確認
        GuidelineSafeDataStoreUpload(12);
      }
      arg.callback(ret,netErrCode,returnCode);
    }
  }
  
  /*---------------------------------------------------------------------------*
  プライベート関数
  *---------------------------------------------------------------------------*/
  void DataStoreUploadLoginCB(bool ret, int asyncNum, uint principalId, uint netErrCode, int returnCode, uint asyncId)
  {
    // Completion handler for every LoginAsync started by this class. The login's codes are kept in
    // the inherited fields, which the resubmitted request then overwrites again when it finishes.
    m_NetErrCode = netErrCode;
    m_ReturnCode = returnCode;
    
    // Logs each value the login returned, including the principal id, which this class does not
    // use any other way.
    WUNC_LOG(String.Format("WUNC:: WUNC_DataStore_Upload:: Login Async End"));
    WUNC_LOG(String.Format("WUNC:: ret             :")+ret);
    WUNC_LOG(String.Format("WUNC:: Async Num       :")+asyncNum);
    WUNC_LOG(String.Format("WUNC:: PID             : {0}", principalId));
    WUNC_LOG(String.Format("WUNC:: NetworkErrorCode:{0}",netErrCode));
    WUNC_LOG(String.Format("WUNC:: ReturnCode      :0x{0:x}",returnCode));
    WUNC_LOG(String.Format("WUNC:: Async ID        :{0}",asyncId));
    
    // asyncNum names the operation that was parked, and so selects both the pending list and the
    // Async method to resubmit through.
    switch(asyncNum)
    {
      // PostMeta
    case 300:
      {
        WUNC_LOG(String.Format("WUNC:: For PostMeta:{0}", m_PostAsyncArgList.Count));
        // Backward walk. A resubmission appends its fresh entry at the end of the list, above
        // index i, so this loop never visits it.
        for( int i = m_PostAsyncArgList.Count-1;i >= 0;i-- )
        {
          if( m_PostAsyncArgList[i].asyncId == asyncId )
          {
            // After a successful login the Async method now passes its login check. It submits for
            // real and stores a new copy under the library's request id, or reports a refusal at
            // once.
            if( ret ) {
              PostMetaAsync(m_PostAsyncArgList[i]);
            }
            else
            {
              // A failed login is reported with the login's codes, and dataId 0 for posts. The
              // parked request is never sent.
              if( m_PostAsyncArgList[i].callback != null ) {
                m_PostAsyncArgList[i].callback(ret,0,netErrCode,returnCode);
              }
            }
            // The parked copy is removed on both outcomes. Entry i is still the parked one because
            // the fresh entry was appended after it.
            m_PostAsyncArgList.Remove(m_PostAsyncArgList[i]);
            WUNC_LOG(String.Format("WUNC:: m_PostAsyncArgList Remove Count:{0}", m_PostAsyncArgList.Count));
          }
        }
      }
      break;
      
      // PostData
    case 301:
      {
        WUNC_LOG(String.Format("WUNC:: For PostData:{0}", m_PostAsyncArgList.Count));
        // The same resubmit-or-report step for object posts, through PostDataAsync.
        for( int i = m_PostAsyncArgList.Count-1;i >= 0;i-- )
        {
          if( m_PostAsyncArgList[i].asyncId == asyncId )
          {
            if( ret ) {
              PostDataAsync(m_PostAsyncArgList[i]);
            }
            else
            {
              if( m_PostAsyncArgList[i].callback != null ) {
                m_PostAsyncArgList[i].callback(ret,0,netErrCode,returnCode);
              }
            }
            m_PostAsyncArgList.Remove(m_PostAsyncArgList[i]);
            WUNC_LOG(String.Format("WUNC:: m_PostAsyncArgList Remove Count:{0}", m_PostAsyncArgList.Count));
          }
        }
      }
      break;
      
      // CompleteSuspendedPostObject
    case 302:
      {
        WUNC_LOG(String.Format("WUNC:: For CompleteSuspendedPostObject:{0}", m_CompAsyncArgList.Count));
        // Completion requests are resubmitted through CompDataAsync or reported with the login's
        // codes.
        for( int i = m_CompAsyncArgList.Count-1;i >= 0;i-- )
        {
          if( m_CompAsyncArgList[i].asyncId == asyncId )
          {
            if( ret ) {
              CompDataAsync(m_CompAsyncArgList[i]);
            }
            else
            {
              if( m_CompAsyncArgList[i].callback != null ) {
                m_CompAsyncArgList[i].callback(ret,netErrCode,returnCode);
              }
            }
            m_CompAsyncArgList.Remove(m_CompAsyncArgList[i]);
            WUNC_LOG(String.Format("WUNC:: m_CompAsyncArgList Remove Count:{0}", m_CompAsyncArgList.Count));
          }
        }
      }
      break;
      
      // UpdateData
    case 305:
      {
        WUNC_LOG(String.Format("WUNC:: For UpdateData:{0}", m_UpdateAsyncArgList.Count));
        // Update requests are resubmitted through UpdateDataAsync or reported with the login's
        // codes.
        for( int i = m_UpdateAsyncArgList.Count-1;i >= 0;i-- )
        {
          if( m_UpdateAsyncArgList[i].asyncId == asyncId )
          {
            if( ret ) {
              UpdateDataAsync(m_UpdateAsyncArgList[i]);
            }
            else
            {
              if( m_UpdateAsyncArgList[i].callback != null ) {
                m_UpdateAsyncArgList[i].callback(ret,netErrCode,returnCode);
              }
            }
            m_UpdateAsyncArgList.Remove(m_UpdateAsyncArgList[i]);
            WUNC_LOG(String.Format("WUNC:: m_UpdateAsyncArgList Remove Count:{0}", m_UpdateAsyncArgList.Count));
          }
        }
      }
      break;
      
      // ChangeMeta
    case 309:
      {
        WUNC_LOG(String.Format("WUNC:: For ChangeMeta:{0}", m_ChangeMetaAsyncArgList.Count));
        // Metadata changes are resubmitted through ChangeMetaAsync or reported with the login's
        // codes.
        for( int i = m_ChangeMetaAsyncArgList.Count-1;i >= 0;i-- )
        {
          if( m_ChangeMetaAsyncArgList[i].asyncId == asyncId )
          {
            if( ret ) {
              ChangeMetaAsync(m_ChangeMetaAsyncArgList[i]);
            }
            else
            {
              if( m_ChangeMetaAsyncArgList[i].callback != null ) {
                m_ChangeMetaAsyncArgList[i].callback(ret,netErrCode,returnCode);
              }
            }
            m_ChangeMetaAsyncArgList.Remove(m_ChangeMetaAsyncArgList[i]);
            WUNC_LOG(String.Format("WUNC:: m_ChangeMetaAsyncArgList Remove Count:{0}", m_ChangeMetaAsyncArgList.Count));
          }
        }
      }
      break;
      
      // Perpetuate
    case 314:
      {
        WUNC_LOG(String.Format("WUNC:: For Perpetuate:{0}", m_PerpetuateAsyncArgList.Count));
        // Perpetuation is resubmitted through PerpetuateAsync or reported with the login's codes.
        for( int i = m_PerpetuateAsyncArgList.Count-1;i >= 0;i-- )
        {
          if( m_PerpetuateAsyncArgList[i].asyncId == asyncId )
          {
            if( ret ) {
              PerpetuateAsync(m_PerpetuateAsyncArgList[i]);
            }
            else
            {
              if( m_PerpetuateAsyncArgList[i].callback != null ) {
                m_PerpetuateAsyncArgList[i].callback(ret,netErrCode,returnCode);
              }
            }
            m_PerpetuateAsyncArgList.Remove(m_PerpetuateAsyncArgList[i]);
            WUNC_LOG(String.Format("WUNC:: m_PerpetuateAsyncArgList Remove Count:{0}", m_PerpetuateAsyncArgList.Count));
          }
        }
      }
      break;
      
      // Unperpetuate
    case 315:
      {
        WUNC_LOG(String.Format("WUNC:: For Unperpetuate:{0}", m_UnperpetuateAsyncArgList.Count));
        // Unperpetuation is resubmitted through UnperpetuateAsync or reported with the login's
        // codes.
        for( int i = m_UnperpetuateAsyncArgList.Count-1;i >= 0;i-- )
        {
          if( m_UnperpetuateAsyncArgList[i].asyncId == asyncId )
          {
            if( ret ) {
              UnperpetuateAsync(m_UnperpetuateAsyncArgList[i]);
            }
            else
            {
              if( m_UnperpetuateAsyncArgList[i].callback != null ) {
                m_UnperpetuateAsyncArgList[i].callback(ret,netErrCode,returnCode);
              }
            }
            m_UnperpetuateAsyncArgList.Remove(m_UnperpetuateAsyncArgList[i]);
            WUNC_LOG(String.Format("WUNC:: m_UnperpetuateAsyncArgList Remove Count:{0}", m_UnperpetuateAsyncArgList.Count));
          }
        }
      }
      break;
    }
  }
  
  /// <summary>
  /// <para> リクエスト内容の作成 </para>
  /// </summary>
  public void GetPostParam( ref WiiUNexPlugin.WUNP_DATASTOREPOSTPARAM pPostParam )
  {
    // 名前
    pPostParam.name = m_PostName;
    // データ タイプ
    pPostParam.dataType = (ushort)m_PostType;
    // 期限
    pPostParam.period = (ushort)m_PostPeriod;
    
    // 参照濃詞の権限
    pPostParam.accessPermission = new WiiUNexPlugin.WUNP_DATASTOREPERMISSION();
    // A fresh permission struct is created each time, so values left over from a previous request
    // never carry into this one.
    pPostParam.accessPermission.permission = (uint)m_PostAccessPermission;
    // The recipient count is nonzero only for SPECIFIED and SPECIFIED_FRIEND. For PUBLIC, FRIEND
    // or PRIVATE the count is 0, but recipientIds is still filled below whenever the text list has
    // entries.
    if( (pPostParam.accessPermission.permission == (uint)PERMISSION.SPECIFIED) ||
        (pPostParam.accessPermission.permission == (uint)PERMISSION.SPECIFIED_FRIEND) )
    {
      pPostParam.accessPermission.recipientIdCount = (uint)m_PostAccessPermissionTextList.Count;
    }
    else
    {
      pPostParam.accessPermission.recipientIdCount = 0;
    }
    
    // With an empty list recipientIds is not assigned at all, so it keeps whatever the fresh
    // struct holds.
    if( m_PostAccessPermissionTextList.Count > 0 )
    {
      pPostParam.accessPermission.recipientIds = new uint[m_PostAccessPermissionTextList.Count];
      for( int i = 0;i < m_PostAccessPermissionTextList.Count;i++ )
      {
        uint ids = 0;
        // Parse example: "12345" gives 12345, while "", "abc", "-1" and "4294967296", which is
        // above uint max, all give 0.
        if( !UInt32.TryParse(m_PostAccessPermissionTextList[i], out ids) )
        {
          ids = 0;
        }
        pPostParam.accessPermission.recipientIds[i] = ids;
      }
    }
    
    // 更新権限
    pPostParam.updatePermission = new WiiUNexPlugin.WUNP_DATASTOREPERMISSION();
    // The update permission is built by the same rules as the access permission, from
    // m_PostUpdatePermission and its own text list.
    pPostParam.updatePermission.permission = (uint)m_PostUpdatePermission;
    // Again, only the two SPECIFIED values send a recipient count.
    if( (pPostParam.updatePermission.permission == (uint)PERMISSION.SPECIFIED) ||
        (pPostParam.updatePermission.permission == (uint)PERMISSION.SPECIFIED_FRIEND) )
    {
      pPostParam.updatePermission.recipientIdCount = (uint)m_PostUpdatePermissionTextList.Count;
    }
    else
    {
      pPostParam.updatePermission.recipientIdCount = 0;
    }
    
    if( m_PostUpdatePermissionTextList.Count > 0 )
    {
      pPostParam.updatePermission.recipientIds = new uint[m_PostUpdatePermissionTextList.Count];
      for( int i = 0;i < m_PostUpdatePermissionTextList.Count;i++ )
      {
        uint ids = 0;
        if( !UInt32.TryParse(m_PostUpdatePermissionTextList[i], out ids) )
        {
          ids = 0;
        }
        pPostParam.updatePermission.recipientIds[i] = ids;
      }
    }
    
    //データ フラグ
    uint dataFlag = 0;
    // Maps inspector bits to native bits: NEED_REVIEW to 1, PERIOD_FROM_LAST_REFERRED to 2,
    // USE_NOTIFICATION_ON_POST to 8, NEED_COMPLETION to 64. For example,
    // NEED_REVIEW|NEED_COMPLETION, which is 9, becomes 65.
    if( (m_PostDataFlag & DATA_FLAG.NEED_REVIEW) == DATA_FLAG.NEED_REVIEW ) {
      dataFlag |= 1u;
    }
    if( (m_PostDataFlag & DATA_FLAG.PERIOD_FROM_LAST_REFERRED) == DATA_FLAG.PERIOD_FROM_LAST_REFERRED ) {
      dataFlag |= 2u;
    }
    if( (m_PostDataFlag & DATA_FLAG.USE_NOTIFICATION_ON_POST) == DATA_FLAG.USE_NOTIFICATION_ON_POST ) {
      dataFlag |= 8u;
    }
    if( (m_PostDataFlag & DATA_FLAG.NEED_COMPLETION) == DATA_FLAG.NEED_COMPLETION ) {
      dataFlag |= 64u;
    }
    // Bits in m_PostDataFlag outside the four named values are dropped here, because only the
    // named bits are tested.
    pPostParam.dataFlag = dataFlag;
    
    // タグ
    pPostParam.tagsCount = (uint)m_TagTextList.Count;
    // tags stays unassigned when there are no tags, and tagsCount is 0.
    if( m_TagTextList.Count > 0 )
    {
      pPostParam.tags = new string[m_TagTextList.Count];
      for( int i = 0;i < m_TagTextList.Count;i++ )
      {
        // Entries over 24 characters are cut to their first 24, and the cut text replaces the list
        // entry, so the inspector list changes too. A null entry throws NullReferenceException at
        // the Length check.
        if( m_TagTextList[i].Length > 24 ) {
          m_TagTextList[i] = m_TagTextList[i].Remove(24);
        }
        pPostParam.tags[i] = m_TagTextList[i];
      }
    }
    
    // レート初期化
    pPostParam.ratingInitCount = (uint)m_RateCount;
    // The count comes from m_RateCount, not from the lengths of the rating lists. See the field
    // for the length requirement.
    if( pPostParam.ratingInitCount > 0 )
    {
      // The elements start zeroed, and each field is then set from the parallel lists at the same
      // index.
      pPostParam.ratingInit = new WiiUNexPlugin.WUNP_DATASTORERATINGINIT[pPostParam.ratingInitCount];
      for( int i = 0;i < pPostParam.ratingInitCount;i++ )
      {
        // Truncating cast, so keys outside -128 to 127 wrap in an unchecked context.
        pPostParam.ratingInit[i].key = (sbyte)m_RateKey[i];
        // TryParse writes straight into the element's initialValue. A failed parse is forced to 0
        // explicitly.
        if( !Int64.TryParse(m_RateInitialValue[i], out pPostParam.ratingInit[i].initialValue) )
        {
          pPostParam.ratingInit[i].initialValue = 0;
        }
        // min and max are copied without any check that min does not exceed max or that the
        // initial value lies between them.
        pPostParam.ratingInit[i].min = m_RateMin[i];
        pPostParam.ratingInit[i].max = m_RateMax[i];
        // Rating bits are shifted: MODIFIABLE to 4, ROUND_MINUS to 8, DISABLE_SELF_RATING to 16.
        // For example, MODIFIABLE|DISABLE_SELF_RATING, which is 5, becomes 20.
        uint flag = 0;
        if( (m_RateFlagList[i] & RATING_FLAG.MODIFIABLE) == RATING_FLAG.MODIFIABLE ) {
          flag |= 4u;
        }
        if( (m_RateFlagList[i] & RATING_FLAG.ROUND_MINUS) == RATING_FLAG.ROUND_MINUS ) {
          flag |= 8u;
        }
        if( (m_RateFlagList[i] & RATING_FLAG.DISABLE_SELF_RATING) == RATING_FLAG.DISABLE_SELF_RATING ) {
          flag |= 16u;
        }
        pPostParam.ratingInit[i].flag = flag;
      }
    }
    
    // メタ情報に書き込むデータ
    pPostParam.metaCount = 0;
    
    // 永続化
    pPostParam.persistence = new WiiUNexPlugin.WUNP_DATASTOREPERSISTENCE();
    // A fresh persistence struct. Its slot is chosen from m_PersistEnable.
    if( m_PersistEnable == false )
    {
      // This value is sent whenever persistence is disabled, whatever m_PersistSlotId holds.
      pPostParam.persistence.slotId = 0xffff;
    }
    else
    {
      pPostParam.persistence.slotId = (ushort)m_PersistSlotId;
    }
    // Copied on both branches, so deleteLastObj is sent even when persistence is disabled.
    pPostParam.persistence.deleteLastObj = m_PersistDeletelastobj;
  }
  
  /// <summary>
  /// <para> リクエスト内容の初期化 </para>
  /// </summary>
  public void InitUpdateParam( ref WiiUNexPlugin.WUNP_DATASTOREUPDATEPARAM pUpdateParam )
  {
    // Only these three fields are reset. Anything else in the struct keeps its current value, so
    // callers fill the rest themselves.
    pUpdateParam.dataId = 0;
    pUpdateParam.updatePassword = 0;
    pUpdateParam.size = 0;
  }
  
  /// <summary>
  /// <para> リクエスト内容の作成 </para>
  /// </summary>
  public void GetChangeMetaParam( ref WiiUNexPlugin.WUNP_DATASTORECHANGEMETAPARAM pChangeMetaParam )
  {
    // 検索をするためのID
    pChangeMetaParam.dataId = 0;
    
    // データの更新対象
    uint flag = 0;
    // Builds the native modification mask. Every bit passes through except STATUS, so NAME|STATUS,
    // which is 257, gives 513.
    if( (m_ChangeMetaModificationFlag & MODIFICATION_FLAG.NAME) == MODIFICATION_FLAG.NAME ) {
      flag |= 1u;
    }
    if( (m_ChangeMetaModificationFlag & MODIFICATION_FLAG.ACCESS_PERMISSION) == MODIFICATION_FLAG.ACCESS_PERMISSION ) {
      flag |= 2u;
    }
    if( (m_ChangeMetaModificationFlag & MODIFICATION_FLAG.UPDATE_PERMISSION) == MODIFICATION_FLAG.UPDATE_PERMISSION ) {
      flag |= 4u;
    }
    if( (m_ChangeMetaModificationFlag & MODIFICATION_FLAG.PERIOD) == MODIFICATION_FLAG.PERIOD ) {
      flag |= 8u;
    }
    if( (m_ChangeMetaModificationFlag & MODIFICATION_FLAG.METABINARY) == MODIFICATION_FLAG.METABINARY ) {
      flag |= 16u;
    }
    if( (m_ChangeMetaModificationFlag & MODIFICATION_FLAG.TAGS) == MODIFICATION_FLAG.TAGS ) {
      flag |= 32u;
    }
    if( (m_ChangeMetaModificationFlag & MODIFICATION_FLAG.UPDATED_TIME) == MODIFICATION_FLAG.UPDATED_TIME ) {
      flag |= 64u;
    }
    if( (m_ChangeMetaModificationFlag & MODIFICATION_FLAG.DATA_TYPE) == MODIFICATION_FLAG.DATA_TYPE ) {
      flag |= 128u;
    }
    // The one remapped bit: STATUS 256 is sent as 512.
    if( (m_ChangeMetaModificationFlag & MODIFICATION_FLAG.STATUS) == MODIFICATION_FLAG.STATUS ) {
      flag |= 512u;
    }
    // Bits outside the nine named values are dropped, because each is tested separately.
    pChangeMetaParam.modificationFlag = flag;
    
    // ChangeMeta情報（変更する値）
    
    // 名前
    pChangeMetaParam.name = m_PostName;
    
    //データ タイプ
    pChangeMetaParam.dataType = (ushort)m_PostType;
    
    // 期限
    pChangeMetaParam.period = (ushort)m_PostPeriod;
    
    // 参照権限
    pChangeMetaParam.accessPermission = new WiiUNexPlugin.WUNP_DATASTOREPERMISSION();
    // New values are taken from the post fields, so editing a post setting also changes what a
    // metadata change sends.
    pChangeMetaParam.accessPermission.permission = (uint)m_PostAccessPermission;
    // Unlike GetPostParam, the full text-list count is sent here whatever the permission is.
    pChangeMetaParam.accessPermission.recipientIdCount = (uint)m_PostAccessPermissionTextList.Count;
    
    if( m_PostAccessPermissionTextList.Count > 0 )
    {
      pChangeMetaParam.accessPermission.recipientIds = new uint[m_PostAccessPermissionTextList.Count];
      for( int i = 0;i < m_PostAccessPermissionTextList.Count;i++ )
      {
        uint ids = 0;
        if( !UInt32.TryParse(m_PostAccessPermissionTextList[i], out ids) )
        {
          ids = 0;
        }
        pChangeMetaParam.accessPermission.recipientIds[i] = ids;
      }
    }
    
    // 更新権限
    pChangeMetaParam.updatePermission = new WiiUNexPlugin.WUNP_DATASTOREPERMISSION();
    // The update permission likewise sends the whole list count regardless of the permission
    // value.
    pChangeMetaParam.updatePermission.permission = (uint)m_PostUpdatePermission;
    pChangeMetaParam.updatePermission.recipientIdCount = (uint)m_PostUpdatePermissionTextList.Count;
    
    if( m_PostUpdatePermissionTextList.Count > 0 )
    {
      pChangeMetaParam.updatePermission.recipientIds = new uint[m_PostUpdatePermissionTextList.Count];
      for( int i = 0;i < m_PostUpdatePermissionTextList.Count;i++ )
      {
        uint ids = 0;
        if( !UInt32.TryParse(m_PostUpdatePermissionTextList[i], out ids) )
        {
          ids = 0;
        }
        pChangeMetaParam.updatePermission.recipientIds[i] = ids;
      }
    }
    
    // タグ
    pChangeMetaParam.tagsCount = (uint)m_TagTextList.Count;
    // Same 24-character cut as GetPostParam, applied to the same m_TagTextList, so the shortened
    // entries persist for both builders.
    if( m_TagTextList.Count > 0 )
    {
      pChangeMetaParam.tags = new string[m_TagTextList.Count];
      for( int i = 0;i < m_TagTextList.Count;i++ )
      {
        if( m_TagTextList[i].Length > 24 ) {
          m_TagTextList[i] = m_TagTextList[i].Remove(24);
        }
        pChangeMetaParam.tags[i] = m_TagTextList[i];
      }
    }
    
    // メタ情報に書き込むデータ
    pChangeMetaParam.metaCount = 0;
    
    // ステータス
    pChangeMetaParam.dataStatus = (uint)m_ChangeMetaDataStatus;
    
    // 更新用Password
    pChangeMetaParam.updatePassword = 0;
    
    // 参照済みカウント
    pChangeMetaParam.referredCount = 0;
    
    // 比較を行うためのパラメーターを使用するか
    pChangeMetaParam.compareParam = new WiiUNexPlugin.WUNP_DATASTORECHANGEMETACOMPAREPARAM();
    // Defaults come first, so with comparison disabled the library receives flag 0, an empty name,
    // zero permissions and counts, and period 90.
    pChangeMetaParam.compareParam.comparisionFlag = 0;
    
    // 以下の値を指定した場合、条件に合致しなければエラーが返る
    
    // 名前
    pChangeMetaParam.compareParam.name = string.Empty;
    
    // 参照権限
    pChangeMetaParam.compareParam.accessPermission = new WiiUNexPlugin.WUNP_DATASTOREPERMISSION();
    // recipientIds is not set in this default path, only the permission and the count.
    pChangeMetaParam.compareParam.accessPermission.permission = 0;
    pChangeMetaParam.compareParam.accessPermission.recipientIdCount = 0;
    
    // 更新権限
    pChangeMetaParam.compareParam.updatePermission = new WiiUNexPlugin.WUNP_DATASTOREPERMISSION();
    pChangeMetaParam.compareParam.updatePermission.permission = 0;
    pChangeMetaParam.compareParam.updatePermission.recipientIdCount = 0;
    
    // 期限
    pChangeMetaParam.compareParam.period = 90;
    
    // データ タイプ
    pChangeMetaParam.compareParam.dataType = 0;
    
    // タグ
    pChangeMetaParam.compareParam.tagsCount = 0;
    
    // メタ情報に書き込むデータ
    pChangeMetaParam.compareParam.metaCount = 0;
    
    // ステータス
    pChangeMetaParam.compareParam.dataStatus = 0;
    
    // 参照済みカウント
    pChangeMetaParam.compareParam.referredCount = 0;
    
    // When comparison is enabled the defaults are replaced. Each field below is filled from the
    // compare inputs only if its native bit is set.
    if( m_ChangeMetaCompareEnable )
    {
      // 比較フラグ
      uint compareFlag = 0;
      // Maps the comparison bits. NAME through DATA_TYPE keep their values and STATUS 128 becomes
      // 256, so NAME|STATUS, which is 129, gives 257.
      if( (m_ChangeMetaComparisionFlag & COMPARISON_FLAG.NAME) == COMPARISON_FLAG.NAME ) {
        compareFlag |= 1u;
      }
      if( (m_ChangeMetaComparisionFlag & COMPARISON_FLAG.ACCESS_PERMISSION) == COMPARISON_FLAG.ACCESS_PERMISSION ) {
        compareFlag |= 2u;
      }
      if( (m_ChangeMetaComparisionFlag & COMPARISON_FLAG.UPDATE_PERMISSION) == COMPARISON_FLAG.UPDATE_PERMISSION ) {
        compareFlag |= 4u;
      }
      if( (m_ChangeMetaComparisionFlag & COMPARISON_FLAG.PERIOD) == COMPARISON_FLAG.PERIOD ) {
        compareFlag |= 8u;
      }
      if( (m_ChangeMetaComparisionFlag & COMPARISON_FLAG.METABINARY) == COMPARISON_FLAG.METABINARY ) {
        compareFlag |= 16u;
      }
      if( (m_ChangeMetaComparisionFlag & COMPARISON_FLAG.TAGS) == COMPARISON_FLAG.TAGS ) {
        compareFlag |= 32u;
      }
      if( (m_ChangeMetaComparisionFlag & COMPARISON_FLAG.DATA_TYPE) == COMPARISON_FLAG.DATA_TYPE ) {
        compareFlag |= 64u;
      }
      if( (m_ChangeMetaComparisionFlag & COMPARISON_FLAG.STATUS) == COMPARISON_FLAG.STATUS ) {
        compareFlag |= 256u;
      }
      pChangeMetaParam.compareParam.comparisionFlag = compareFlag;
      
      // 名前
      if( (pChangeMetaParam.compareParam.comparisionFlag & 1u) == 1u ) {
        // With the name bit set, m_ChangeMetaCompareName is sent as is, even when it is null.
        pChangeMetaParam.compareParam.name = m_ChangeMetaCompareName;
      } else {
        pChangeMetaParam.compareParam.name = string.Empty;
      }
      
      // 参照権限
      pChangeMetaParam.compareParam.accessPermission = new WiiUNexPlugin.WUNP_DATASTOREPERMISSION();
      // A new struct replaces the default one. The compared access permission is filled only when
      // native bit 2 is set.
      if( (pChangeMetaParam.compareParam.comparisionFlag & 2u) == 2u ) {
        pChangeMetaParam.compareParam.accessPermission.permission = (uint)m_ChangeMetaCompareAccessPermission;
        // The count follows the same SPECIFIED rule as GetPostParam, but recipientIds is still
        // filled whenever the compare list has entries.
        if( (pChangeMetaParam.compareParam.accessPermission.permission == (uint)PERMISSION.SPECIFIED) ||
            (pChangeMetaParam.compareParam.accessPermission.permission == (uint)PERMISSION.SPECIFIED_FRIEND) )
        {
          pChangeMetaParam.compareParam.accessPermission.recipientIdCount = (uint)m_ChangeMetaCompareAccessPermissionTextList.Count;
        }
        else
        {
          pChangeMetaParam.compareParam.accessPermission.recipientIdCount = 0;
        }
        
        // Parsing is the same as for post recipients: an unparsable entry gives 0.
        if( m_ChangeMetaCompareAccessPermissionTextList.Count > 0 )
        {
          pChangeMetaParam.compareParam.accessPermission.recipientIds = new uint[m_ChangeMetaCompareAccessPermissionTextList.Count];
          for( int i = 0;i < m_ChangeMetaCompareAccessPermissionTextList.Count;i++ )
          {
            uint ids = 0;
            if( !UInt32.TryParse(m_ChangeMetaCompareAccessPermissionTextList[i], out ids) )
            {
              ids = 0;
            }
            pChangeMetaParam.compareParam.accessPermission.recipientIds[i] = ids;
          }
        }
      }
      else
      {
        pChangeMetaParam.compareParam.accessPermission.permission = 0;
        pChangeMetaParam.compareParam.accessPermission.recipientIdCount = 0;
      }
      
      // 更新権限
      pChangeMetaParam.compareParam.updatePermission = new WiiUNexPlugin.WUNP_DATASTOREPERMISSION();
      // The compared update permission follows the same pattern, keyed on native bit 4.
      if( (pChangeMetaParam.compareParam.comparisionFlag & 4u) == 4u ) {
        pChangeMetaParam.compareParam.updatePermission.permission = (uint)m_ChangeMetaCompareUpdatePermission;
        if( (pChangeMetaParam.compareParam.updatePermission.permission == (uint)PERMISSION.SPECIFIED) ||
            (pChangeMetaParam.compareParam.updatePermission.permission == (uint)PERMISSION.SPECIFIED_FRIEND) )
        {
          pChangeMetaParam.compareParam.updatePermission.recipientIdCount = (uint)m_ChangeMetaCompareUpdatePermissionTextList.Count;
        }
        else
        {
          pChangeMetaParam.compareParam.updatePermission.recipientIdCount = 0;
        }
        
        if( m_ChangeMetaCompareUpdatePermissionTextList.Count > 0 )
        {
          pChangeMetaParam.compareParam.updatePermission.recipientIds = new uint[m_ChangeMetaCompareUpdatePermissionTextList.Count];
          for( int i = 0;i < m_ChangeMetaCompareUpdatePermissionTextList.Count;i++ )
          {
            uint ids = 0;
            if( !UInt32.TryParse(m_ChangeMetaCompareUpdatePermissionTextList[i], out ids) )
            {
              ids = 0;
            }
            pChangeMetaParam.compareParam.updatePermission.recipientIds[i] = ids;
          }
        }
      }
      else
      {
        pChangeMetaParam.compareParam.updatePermission.permission = 0;
        pChangeMetaParam.compareParam.updatePermission.recipientIdCount = 0;
      }
      
      // 期限
      if( (pChangeMetaParam.compareParam.comparisionFlag & 8u) == 8u ) {
        // Both branches take m_ChangeMetaComparePeriod, so the compared period follows that field
        // whether or not bit 8 is set.
        pChangeMetaParam.compareParam.period = (ushort)m_ChangeMetaComparePeriod;
      }
      else
      {
        pChangeMetaParam.compareParam.period = (ushort)m_ChangeMetaComparePeriod;
      }
      
      // メタ情報に書き込むデータ
      pChangeMetaParam.compareParam.metaCount = 0;
      
      // タグ
      if( (pChangeMetaParam.compareParam.comparisionFlag & 32u) == 32u ) {
        pChangeMetaParam.compareParam.tagsCount = (uint)m_ChangeMetaCompareTagTextList.Count;
      }
      else
      {
        pChangeMetaParam.compareParam.tagsCount = 0;
      }
      // The compare tags array is filled, and its entries cut to 24 characters in place, whenever
      // the list has entries, even when tagsCount was set to 0 above.
      if( m_ChangeMetaCompareTagTextList.Count > 0 )
      {
        pChangeMetaParam.compareParam.tags = new string[m_ChangeMetaCompareTagTextList.Count];
        for( int i = 0;i < m_ChangeMetaCompareTagTextList.Count;i++ )
        {
          if( m_ChangeMetaCompareTagTextList[i].Length > 24 ) {
            m_ChangeMetaCompareTagTextList[i] = m_ChangeMetaCompareTagTextList[i].Remove(24);
          }
          pChangeMetaParam.compareParam.tags[i] = m_ChangeMetaCompareTagTextList[i];
        }
      }
      
      // データ タイプ
      if( (pChangeMetaParam.compareParam.comparisionFlag & 64u) == 64u ) {
        // The compared data type is cast to ushort only when bit 64 is set. Otherwise it is 0.
        pChangeMetaParam.compareParam.dataType = (ushort)m_ChangeMetaCompareDataType;
      }
      else
      {
        pChangeMetaParam.compareParam.dataType = 0;
      }
      
      // ステータス
      if( (pChangeMetaParam.compareParam.comparisionFlag & 256u) == 256u ) {
        // Tests the native STATUS bit 256, which the mapping above produced from the enum's 128.
        pChangeMetaParam.compareParam.dataStatus = (uint)m_ChangeMetaCompareDataStatus;
      }
      else
      {
        pChangeMetaParam.compareParam.dataStatus = 0;
      }
    }
  }
  /*---------------------------------------------------------------------------*
  | GuidelineSafe関数(WUNC_DataStore_Upload関係)
  *---------------------------------------------------------------------------*/
  private bool GuidelineSafeDataStoreUpload( int type )
  {
    // Sliding one-minute usage check on the shared history. It records this call, prunes old
    // records, counts records of the same type and returns true once that count passes the limit.
    // The write methods here record through it, and any warning it produces only goes to the log.
    bool result = false;
    // A new record per call. Only type and time are set.
    GUIDELINE_ACCESS_FREQUENCY access = new GUIDELINE_ACCESS_FREQUENCY();
    
    // DataStore関連の呼び出し履歴に記録
    access.type = type;
    // realtimeSinceStartup is in seconds of real time and is not scaled by Time.timeScale, so
    // pausing the game does not stretch the window.
    access.time = Time.realtimeSinceStartup;
    // Newest first: index 0 is always the current call, and the pruning below relies on times
    // falling as the index rises.
    s_SafeGuidelineDataStoreList.Insert(0,access);
    
    // 1分前のAPI呼び出しを参照ギリギリで出し切った場合、これ以前の記録はもういらないので消しておく
    for( int i = 0;i < s_SafeGuidelineDataStoreList.Count;i++ )
    {
      // Drops the first record more than 60 s older than the newest, and everything after it. For
      // example, with times 100, 70, 39, 20, the gap 100 - 39 is 61, so 39 and 20 are removed.
      // Records of every type share this list, so all types are pruned together.
      if( (s_SafeGuidelineDataStoreList[0].time - s_SafeGuidelineDataStoreList[i].time) > 60.0f ) {
        s_SafeGuidelineDataStoreList.RemoveRange(i,s_SafeGuidelineDataStoreList.Count - i);
        break;
      }
    }
    
    // 今回の呼び出しでGuidelineを越えていないかチェック
    int count = 0;
    // The count includes the record just inserted, so the first call in an empty window gives 1.
    for( int i = 0;i < s_SafeGuidelineDataStoreList.Count;i++ )
    {
      if( s_SafeGuidelineDataStoreList[i].type == type ) {
        count += 1;
      }
    }
    
    // Type 14 allows 5 calls per window, so the sixth within 60 s returns true.
    if( type == 14 ) {      // Object検索のガイドライン遵守チェック
      if( count > 5 )
      {
        result = true;
        WUNC_LOG(String.Format("Object search frequency exceeds 5 times in a one-minute span."));
      }
    } else {      // その他のデータストア関連機能のガイドライン遵守チェック
      // ガイドラインチェック
      if( count > 10 )
      {
        // Every other type allows 10. For example, the eleventh post, type 7, within 60 s sets the
        // result.
        result = true;
        
        // Only the log text depends on the type. Types without a case, such as 14 which is handled
        // above, produce no message in this switch.
        switch(type)
        {
          // Rate検索
        case 1:
          WUNC_LOG(String.Format("Rating retrieval frequency exceeds 10 times in a one-minute span."));
          break;
          // RatingInit
        case 2:
          WUNC_LOG(String.Format("Rating initialization frequency exceeds 10 times in a one-minute span."));
          break;
          
          // コンテンツ削除
        case 3:
          WUNC_LOG(String.Format("Data deletion frequency exceeds 10 times in a one-minute span."));
          break;
          
          // Meta検索
        case 4:
          WUNC_LOG(String.Format("Metadata retrieval frequency exceeds 10 times in a one-minute span."));
          break;
          
          // Meta更新
        case 5:
          WUNC_LOG(String.Format("Metadata modification frequency exceeds 10 times in a one-minute span."));
          break;
          
          // データ検索
        case 6:
          WUNC_LOG(String.Format("Data retrieval frequency exceeds 10 times in a one-minute span."));
          break;
          
          // コンテンツ新規作成
        case 7:
          WUNC_LOG(String.Format("Data posting frequency exceeds 10 times in a one-minute span."));
          break;
          
          // コンテンツ更新
        case 8:
          WUNC_LOG(String.Format("Data update frequency exceeds 10 times in a one-minute span."));
          break;
          
          // データストアに対するレーティング
        case 9:
          WUNC_LOG(String.Format("Rating frequency exceeds 10 times in a one-minute span."));
          break;
          
          // 有効期限の更新
        case 10:
          WUNC_LOG(String.Format("Expiration update frequency exceeds 10 times in a one-minute span."));
          break;
          
          // 永続化
        case 11:
          WUNC_LOG(String.Format("Data perpetuation frequency exceeds 10 times in a one-minute span."));
          break;
          
          // 永続化解除
        case 12:
          WUNC_LOG(String.Format("Data unperpetuation frequency exceeds 10 times in a one-minute span."));
          break;
          
          // 永続化中のコンテンツIDの検索
        case 13:
          WUNC_LOG(String.Format("Persistence information retrieval frequency exceeds 10 times in a one-minute span."));
          break;
        }
      }
    }
    
    // True only when this call pushed its type past the limit. Recording happens either way.
    return result;
  }
}
