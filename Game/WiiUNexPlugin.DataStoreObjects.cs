/*
 * Wraps the native data store calls. Each method copies a managed parameter struct into unmanaged
 * memory from Marshal.AllocHGlobal. Arrays, strings and nested structs each go into their own
 * native block, whose pointer is placed in an internal _INT struct. The method then calls the
 * matching native entry point and frees every block before returning. The blocking variants pass
 * back the network error and return codes through ref arguments, and for reads they copy native
 * output into managed values. The Async variants take an id from PublishAsyncId, pass it to the
 * native call and return it through asyncId so a later result can be matched to the request.
 */
using UnityEngine;
using System;
using System.Runtime;
using System.Runtime.InteropServices;


using System.Collections.Generic;





public partial class WiiUNexPlugin : MonoBehaviour
{
    /// <summary>
    /// Starts a search by flattening pSearchParam into a WUNP_DATASTORESEARCHPARAM_INT. In that
    /// struct, id lists, date bounds, the result range and tags are pointers to separate native
    /// blocks. A native copy of the struct goes to DataStore_SearchObjectAsyncInt with a freshly
    /// published async id, and all blocks are freed once that call returns.
    /// </summary>
    public static bool DataStore_SearchObjectAsync(ref WUNP_DATASTORESEARCHPARAM pSearchParam, ref UInt32 asyncId)
    {
        bool result;
        // The _INT struct holds pointers where the managed struct holds arrays and nested structs,
        // so each of those needs its own native block below.
        WiiUNexPlugin.WUNP_DATASTORESEARCHPARAM_INT pSearchParamInt = new WiiUNexPlugin.WUNP_DATASTORESEARCHPARAM_INT();

        pSearchParamInt.searchType = pSearchParam.searchType;
        pSearchParamInt.ownerIdCount = pSearchParam.ownerIdCount;

        // allocate space for ownerIds
        if (pSearchParamInt.ownerIdCount > 0)
        {
            // Four bytes per id, so three owner ids take a 12-byte block. ownerIdCount decides how
            // many ownerId entries are read, so the array must hold at least that many.
            Int32 size = sizeof(UInt32) * (Int32)(pSearchParamInt.ownerIdCount);
            pSearchParamInt.pOwnerId = Marshal.AllocHGlobal(size);
            IntPtr pByteArray = new IntPtr(pSearchParamInt.pOwnerId.ToInt32()); 

            for (int i = 0; i < pSearchParamInt.ownerIdCount; ++i)
            {
                // The cursor moves by sizeof(UInt32) after each write, which packs the ids end to
                // end with no gaps.
                Marshal.StructureToPtr(pSearchParam.ownerId[i], pByteArray, false);
                pByteArray = new IntPtr(pByteArray.ToInt32() + sizeof(UInt32));
            }
        }

        pSearchParamInt.ownerType = pSearchParam.ownerType; 
        pSearchParamInt.destinationIdCount = pSearchParam.destinationIdCount;

        // allocate space for destinationIds
        if (pSearchParamInt.destinationIdCount > 0)
        {
            // Same packing as the owner ids, four bytes per destination id, sized by
            // destinationIdCount rather than by the array's length.
            Int32 size = sizeof(UInt32) * (Int32)(pSearchParamInt.destinationIdCount);
            pSearchParamInt.pDestinationId = Marshal.AllocHGlobal(size);
            IntPtr pByteArray = new IntPtr(pSearchParamInt.pDestinationId.ToInt32());

            for (int i = 0; i < pSearchParamInt.destinationIdCount; ++i)
            {
                Marshal.StructureToPtr(pSearchParam.destinationId[i], pByteArray, false);
                pByteArray = new IntPtr(pByteArray.ToInt32() + sizeof(UInt32));
            }
        }

        pSearchParamInt.dataType = pSearchParam.dataType;

        // need to know the size of the datetime struct
        Int32 datetimeSize = Marshal.SizeOf(typeof(WiiUNexPlugin.WUNP_DATETIME));

        // All four date bounds are always allocated and copied whatever the search type, so each
        // date pointer in the struct is never zero.
        pSearchParamInt.pCreatedAfter = Marshal.AllocHGlobal(datetimeSize);
        Marshal.StructureToPtr(pSearchParam.createdAfter, pSearchParamInt.pCreatedAfter, false);

        pSearchParamInt.pCreatedBefore = Marshal.AllocHGlobal(datetimeSize);
        Marshal.StructureToPtr(pSearchParam.createdBefore, pSearchParamInt.pCreatedBefore, false);

        pSearchParamInt.pUpdatedAfter = Marshal.AllocHGlobal(datetimeSize);
        Marshal.StructureToPtr(pSearchParam.updatedAfter, pSearchParamInt.pUpdatedAfter, false);

        pSearchParamInt.pUpdatedBefore = Marshal.AllocHGlobal(datetimeSize);
        Marshal.StructureToPtr(pSearchParam.updatedBefore, pSearchParamInt.pUpdatedBefore, false);

        pSearchParamInt.sortOrderColumn = pSearchParam.sortOrderColumn;
        pSearchParamInt.sortOrder = pSearchParam.sortOrder;

        Int32 resultRangeSize = Marshal.SizeOf(typeof(WiiUNexPlugin.WUNP_DATASTORERESULTRANGE));
        // The result range is always copied into its own block, like the dates.
        pSearchParamInt.pResultRange = Marshal.AllocHGlobal(resultRangeSize);
        Marshal.StructureToPtr(pSearchParam.resultRange, pSearchParamInt.pResultRange, false);

        pSearchParamInt.resultOption = pSearchParam.resultOption;
        pSearchParamInt.tagsCount = pSearchParam.tagsCount;

        // Allocate space for tags
        const byte WUNP_DATASTORE_TAG_LENGTH = (48);
        // Each tag gets a fixed 48-byte slot, so two tags need 96 bytes.
        Int32 tagSize = WUNP_DATASTORE_TAG_LENGTH * (Int32)(pSearchParamInt.tagsCount); 

        if (tagSize > 0)
        {
            pSearchParamInt.pTags = Marshal.AllocHGlobal(tagSize);
        }
        else
        {
            // With no tags the pointer stays zero and the copy loop below runs no times.
            pSearchParamInt.pTags = IntPtr.Zero; // null
        }


        IntPtr pTag = new IntPtr(pSearchParamInt.pTags.ToInt32());

        for (int i = 0; i < pSearchParamInt.tagsCount; ++i)
        {
            // pad with a string escape
            String temp = pSearchParam.tags[i];
            // Marshal.Copy of a char array writes two bytes per char, so 24 chars exactly fill one
            // 48-byte slot. A tag "abc" becomes "abc\0", which is 4 chars or 8 bytes, and the rest
            // of its slot is left as allocated. A tag longer than 23 chars is cut to its first 24
            // chars.
            temp = temp + '\0';

            // Limit to 24 chars
            if (temp.Length > 24)
            {
                temp = temp.Remove(24);
            }

            char[] charArray = temp.ToCharArray();
            Marshal.Copy(charArray, 0, pTag, charArray.Length);
            // Steps by the full slot length, not by the bytes written, so tag i always starts at
            // byte 48 * i.
            pTag = new IntPtr(pTag.ToInt32() + WUNP_DATASTORE_TAG_LENGTH);
        }

        pSearchParamInt.minimalRatingFrequency = pSearchParam.minimalRatingFrequency;

        // Copied only after every inner pointer field is set, because StructureToPtr writes the
        // field values as they are at this moment.
        Int32 size2 = Marshal.SizeOf(pSearchParamInt);
        IntPtr searchParamPtr = Marshal.AllocHGlobal(size2);
        Marshal.StructureToPtr(pSearchParamInt, searchParamPtr, false);

        // The id is published before the call so it can be passed in, and it is returned to the
        // caller whatever the call's result.
        asyncId = WiiUNexPlugin.PublishAsyncId();
        result = WiiUNexPlugin.DataStore_SearchObjectAsyncInt(searchParamPtr, asyncId);

        if (result == true)
        {
            // Nothing
        }

        // Free allocated memory
        Marshal.FreeHGlobal(searchParamPtr);

        // Frees mirror the allocations: blocks made only for a nonzero count are freed only in
        // that case, while the dates and range, which are always allocated, are always freed.
        if (pSearchParam.tagsCount > 0)
        {
            Marshal.FreeHGlobal(pSearchParamInt.pTags);
        }

        Marshal.FreeHGlobal(pSearchParamInt.pResultRange);
        Marshal.FreeHGlobal(pSearchParamInt.pUpdatedBefore);
        Marshal.FreeHGlobal(pSearchParamInt.pUpdatedAfter);
        Marshal.FreeHGlobal(pSearchParamInt.pCreatedBefore);
        Marshal.FreeHGlobal(pSearchParamInt.pCreatedAfter);

        if (pSearchParamInt.destinationIdCount > 0)
        {
            Marshal.FreeHGlobal(pSearchParamInt.pDestinationId);
        }

        if (pSearchParamInt.ownerIdCount > 0)
        {
            Marshal.FreeHGlobal(pSearchParamInt.pOwnerId);
        }

        return result;
    }

    /// <summary>
    /// Blocking delete. The param struct is copied into native memory in one piece, and the error
    /// and return codes come back through the ref arguments.
    /// </summary>
    public static bool DataStore_DeleteObject(ref WUNP_DATASTOREDELETEPARAM pDelParam, ref UInt32 pNetErrCode, ref int pReturnCode)
    {
        bool result;
        int size = 0;

        // Convert struct to native byte array
        size = Marshal.SizeOf(new WUNP_DATASTOREDELETEPARAM { });
        // The block is sized by the marshalled layout of WUNP_DATASTOREDELETEPARAM, not its
        // managed size.
        IntPtr ptrValue = Marshal.AllocHGlobal(size);
        Marshal.StructureToPtr(pDelParam, ptrValue, false);

        result = WiiUNexPlugin.DataStore_DeleteObjectInt(ptrValue, ref pNetErrCode, ref pReturnCode);

        if (result == true)
        {
            // nothing
        }

        // Free allocated memory
        Marshal.FreeHGlobal(ptrValue);
        return result;
    }

    /// <summary>
    /// Same single-block copy as the blocking delete, but the call takes a newly published async id
    /// instead of returning codes.
    /// </summary>
    public static bool DataStore_DeleteObjectAsync(ref WUNP_DATASTOREDELETEPARAM pDelParam, ref UInt32 asyncId)
    {
        bool result;
        int size = 0;

        // Convert struct to native byte array
        size = Marshal.SizeOf(new WUNP_DATASTOREDELETEPARAM { });
        IntPtr ptrValue = Marshal.AllocHGlobal(size);
        Marshal.StructureToPtr(pDelParam, ptrValue, false);

        asyncId = WiiUNexPlugin.PublishAsyncId();  
        result = WiiUNexPlugin.DataStore_DeleteObjectAsyncInt(ptrValue, asyncId);

        if (result == true)
        {
            // nothing
        }

        // Free allocated memory
        Marshal.FreeHGlobal(ptrValue);
        return result;
    }

    /// <summary>
    /// Packs whole T elements into a native buffer of pUpdateParam.size bytes and passes it with a
    /// copy of the param struct. With size 100 and an 8-byte T, 12 elements (96 bytes) are copied.
    /// array must have at least that many entries or the indexing throws.
    /// </summary>
    public static bool DataStore_UpdateObject<T>(ref WUNP_DATASTOREUPDATEPARAM pUpdateParam, ref T[] array, ref UInt32 pNetErrCode, ref int pReturnCode) where T : struct
    {
        bool result;
        int size = 0;

        // Convert struct to native byte array
        size = Marshal.SizeOf(pUpdateParam);
        IntPtr paramPtr = Marshal.AllocHGlobal(size);
        Marshal.StructureToPtr(pUpdateParam, paramPtr, false);

        // The buffer length comes from the param's size field, not from array.Length.
        IntPtr pBufferPtr = Marshal.AllocHGlobal((Int32)(pUpdateParam.size));
        size = Marshal.SizeOf(typeof(T));
        int arraySize = (int)(pUpdateParam.size / size); 

        // Convert array to native byte array
        IntPtr pByteArray = new IntPtr(pBufferPtr.ToInt32());
          
        // treat each struct as a byte array and jump to next value
        for (int i = 0; i < arraySize; ++i)
        {
            // Each element is written at its own offset, and the cursor then moves by the
            // marshalled size of T.
            Marshal.StructureToPtr(array[i], pByteArray, false);
            pByteArray = new IntPtr(pByteArray.ToInt32() + size);
        }

        result = WiiUNexPlugin.DataStore_UpdateObjectInt(paramPtr, pBufferPtr, ref pNetErrCode, ref pReturnCode);

        if (result == true)
        {
            // nothing
        }

        // Free allocated memory
        Marshal.FreeHGlobal(pBufferPtr);
        Marshal.FreeHGlobal(paramPtr);

        return result;
    }

    /// <summary>
    /// Same packing as DataStore_UpdateObject, with the param copy and data buffer handed to the
    /// async entry point along with a new id. Both blocks are freed right after the call returns.
    /// </summary>
    public static bool DataStore_UpdateObjectAsync<T>(ref WUNP_DATASTOREUPDATEPARAM pUpdateParam, ref T[] array, ref UInt32 asyncId) where T : struct
    {
        bool result;
        int size = 0;

        // Convert struct to native byte array
        size = Marshal.SizeOf(pUpdateParam);
        IntPtr paramPtr = Marshal.AllocHGlobal(size);
        Marshal.StructureToPtr(pUpdateParam, paramPtr, false);

        IntPtr pBufferPtr = Marshal.AllocHGlobal((Int32)(pUpdateParam.size));
        size = Marshal.SizeOf(typeof(T));
        int arraySize = (int)(pUpdateParam.size / size); 
 
        // Convert array to native byte array
        IntPtr pByteArray = new IntPtr(pBufferPtr.ToInt32());
   
        // treat each struct as a byte array and jump to next value
        for (int i = 0; i < arraySize; ++i)
        {
            Marshal.StructureToPtr(array[i], pByteArray, false);
            pByteArray = new IntPtr(pByteArray.ToInt32() + size);
        }


        asyncId = WiiUNexPlugin.PublishAsyncId(); 
        result = WiiUNexPlugin.DataStore_UpdateObjectAsyncInt(paramPtr, pBufferPtr, asyncId);
        
        if (result == true)
        {
            // nothing
        }

        // Free allocated memory
        Marshal.FreeHGlobal(pBufferPtr);
        Marshal.FreeHGlobal(paramPtr);

        return result;
    }

    /// <summary>
    /// Blocking read. The native call fills a getBufSize-byte buffer and reports how many bytes it
    /// wrote. On success, whole T elements are read back into a new array.
    /// </summary>
    public static bool DataStore_GetObject<T>(ref WUNP_DATASTOREGETPARAM pGetParam, ref T[] array, UInt32 getBufSize, ref UInt32 pWrittenSize, ref UInt32 pNetErrCode, ref int pReturnCode) where T : struct
    {
        bool result;

        WUNP_DATASTOREGETPARAM_INT pGetParamInt = new WUNP_DATASTOREGETPARAM_INT();
        pGetParamInt.dataId = pGetParam.dataId;
        // The persistence target is nested by value in the managed param but by pointer in the
        // _INT struct, so it is copied into its own block below.
        pGetParamInt.accessPassword = pGetParam.accessPassword;

        // Alloc and dereference persistence target
        WUNP_DATASTOREPERSISTENCETARGET pTarget = new WUNP_DATASTOREPERSISTENCETARGET();
        pTarget.ownerId = pGetParam.persistenceTarget.ownerId;
        pTarget.persistenceSlotId = pGetParam.persistenceTarget.persistenceSlotId;

        Int32 size = Marshal.SizeOf(typeof(WUNP_DATASTOREPERSISTENCETARGET));
        pGetParamInt.pPersistenceTarget = Marshal.AllocHGlobal(size);
        Marshal.StructureToPtr(pTarget, pGetParamInt.pPersistenceTarget, false);  

        // Convert struct to native byte array
        size = Marshal.SizeOf(pGetParamInt);
        IntPtr paramPtr = Marshal.AllocHGlobal(size);
        Marshal.StructureToPtr(pGetParamInt, paramPtr, false);

        // Four-byte block where the native call stores the number of bytes it wrote.
        IntPtr pWrittenSizeIn = Marshal.AllocHGlobal(sizeof(UInt32));

        // getBufSize sets the size of the receive buffer passed to the native call.
        IntPtr pGetBufIn = Marshal.AllocHGlobal((Int32)(getBufSize));

        result = WiiUNexPlugin.DataStore_GetObjectInt(paramPtr, pGetBufIn, getBufSize, pWrittenSizeIn, ref pNetErrCode, ref pReturnCode);

        if (result == true)
        {
            // Only whole elements are read back: 20 written bytes with an 8-byte T gives 2
            // elements. array is replaced by a new array of that length, and on failure array and
            // pWrittenSize are left as passed.
            pWrittenSize = (UInt32)(Marshal.PtrToStructure(pWrittenSizeIn, typeof(UInt32)));
            size = Marshal.SizeOf(typeof(T));
            int arraySize = (int)(pWrittenSize / size); 
            array = new T[arraySize];

            // Convert native byte array to array
            IntPtr pByteArray = new IntPtr(pGetBufIn.ToInt32()); 

            for (int i = 0; i < arraySize; ++i)
            {
                array[i] = (T)(Marshal.PtrToStructure(pByteArray, typeof(T)));
                pByteArray = new IntPtr(pByteArray.ToInt32() + size);
            }
        }

        // Free allocated memory
        Marshal.FreeHGlobal(pGetBufIn);
        Marshal.FreeHGlobal(pWrittenSizeIn);
        Marshal.FreeHGlobal(paramPtr);
        // The persistence target block is freed after the param copy that points to it.
        Marshal.FreeHGlobal(pGetParamInt.pPersistenceTarget);


        return result;
    }

    /// <summary>
    /// Async read request. It sends only the param copy and getBufSize, and allocates no receive
    /// buffer here.
    /// </summary>
    public static bool DataStore_GetObjectAsync(ref WUNP_DATASTOREGETPARAM pGetParam, UInt32 getBufSize, ref UInt32 asyncId)
    {
        bool result;
 
        WUNP_DATASTOREGETPARAM_INT pGetParamInt = new WUNP_DATASTOREGETPARAM_INT();
        pGetParamInt.dataId = pGetParam.dataId;
        pGetParamInt.accessPassword = pGetParam.accessPassword;

        // Alloc and dereference persistence target
        WUNP_DATASTOREPERSISTENCETARGET pTarget = new WUNP_DATASTOREPERSISTENCETARGET();
        pTarget.ownerId = pGetParam.persistenceTarget.ownerId;
        pTarget.persistenceSlotId = pGetParam.persistenceTarget.persistenceSlotId;

        Int32 size = Marshal.SizeOf(typeof(WUNP_DATASTOREPERSISTENCETARGET));
        pGetParamInt.pPersistenceTarget = Marshal.AllocHGlobal(size);
        Marshal.StructureToPtr(pTarget, pGetParamInt.pPersistenceTarget, false);


        // Convert struct to native byte array
        size = Marshal.SizeOf(pGetParamInt);
        IntPtr paramPtr = Marshal.AllocHGlobal(size);
        Marshal.StructureToPtr(pGetParamInt, paramPtr, false);
        
        asyncId = WiiUNexPlugin.PublishAsyncId();
        result = WiiUNexPlugin.DataStore_GetObjectAsyncInt(paramPtr, getBufSize, asyncId);

        if (result == true)
        {
            // nothing
        }

        // Free allocated memory
        Marshal.FreeHGlobal(paramPtr);
        Marshal.FreeHGlobal(pGetParamInt.pPersistenceTarget);
         
        return result;
    }

    /// <summary>
    /// Blocking touch. The param struct is copied into native memory as one block, and codes come
    /// back through the ref arguments.
    /// </summary>
    public static bool DataStore_TouchObject(ref WUNP_DATASTORETOUCHPARAM pTouchParam, ref UInt32 pNetErrCode, ref int pReturnCode)
    {
        bool result;
        int size = 0;

        // Convert struct to native byte array
        size = Marshal.SizeOf(pTouchParam);
        IntPtr paramPtr = Marshal.AllocHGlobal(size);
        Marshal.StructureToPtr(pTouchParam, paramPtr, false); 

        result = WiiUNexPlugin.DataStore_TouchObjectInt(paramPtr, ref pNetErrCode, ref pReturnCode);

        if (result == true)
        {
            // nothing
        }

        // Free allocated memory
        Marshal.FreeHGlobal(paramPtr);
        
        return result;
    }

    /// <summary>
    /// Same single-block copy as DataStore_TouchObject, sent with a newly published async id.
    /// </summary>
    public static bool DataStore_TouchObjectAsync(ref WUNP_DATASTORETOUCHPARAM pTouchParam, ref UInt32 asyncId)
    {
        bool result;
        int size = 0;

        // Convert struct to native byte array
        size = Marshal.SizeOf(pTouchParam);
        IntPtr paramPtr = Marshal.AllocHGlobal(size);
        Marshal.StructureToPtr(pTouchParam, paramPtr, false);

        asyncId = WiiUNexPlugin.PublishAsyncId(); 
        result = WiiUNexPlugin.DataStore_TouchObjectAsyncInt(paramPtr, asyncId);

        if (result == true)
        {
            // nothing
        }

        // Free allocated memory
        Marshal.FreeHGlobal(paramPtr);
        
        return result;
    }

    /// <summary>
    /// Blocking metadata read. It builds the request like DataStore_GetObject, then prepares a
    /// WUNP_DATASTOREMETAINFO_INT whose every pointer field already points at a buffer of fixed
    /// maximum size, for the native call to fill. On success, the filled native struct is handed to
    /// DataStore_ExchangeMetaInfo to populate pResultParam.
    /// </summary>
    public static bool DataStore_GetMeta(ref WUNP_DATASTOREGETMETAPARAM pGetMetaParam, ref WUNP_DATASTOREMETAINFO pResultParam, ref UInt32 pNetErrCode, ref int pReturnCode)
    {
        bool result;
        WUNP_DATASTOREGETMETAPARAM_INT pGetMetaParamInt = new WUNP_DATASTOREGETMETAPARAM_INT();


        pGetMetaParamInt.dataId = pGetMetaParam.dataId;
        pGetMetaParamInt.resultOption = pGetMetaParam.resultOption;
        pGetMetaParamInt.accessPassword = pGetMetaParam.accessPassword;

        // Alloc and dereference persistence target
        WUNP_DATASTOREPERSISTENCETARGET pTarget = new WUNP_DATASTOREPERSISTENCETARGET();
        pTarget.ownerId = pGetMetaParam.persistenceTarget.ownerId;
        pTarget.persistenceSlotId = pGetMetaParam.persistenceTarget.persistenceSlotId;

        Int32 size = Marshal.SizeOf(typeof(WUNP_DATASTOREPERSISTENCETARGET));
        pGetMetaParamInt.pPersistenceTarget = Marshal.AllocHGlobal(size);
        Marshal.StructureToPtr(pTarget, pGetMetaParamInt.pPersistenceTarget, false);


        // Convert get meta param struct to native byte array
        size = Marshal.SizeOf(pGetMetaParamInt);
        IntPtr paramPtr = Marshal.AllocHGlobal(size);
        Marshal.StructureToPtr(pGetMetaParamInt, paramPtr, false);


        // Convert MetaInfo result struct to native byte array
        Int32 metaSize = Marshal.SizeOf(typeof(WUNP_DATASTOREMETAINFO_INT));
        // The result struct starts empty, and each of its pointer fields is given a buffer below
        // before it is copied to native memory.
        WUNP_DATASTOREMETAINFO_INT pMetaInt = new WUNP_DATASTOREMETAINFO_INT();


        // Allocate space for sub struct stuff
        Int32 permissionStructSize = Marshal.SizeOf(typeof(WUNP_DATASTOREPERMISSION_INT));
        WUNP_DATASTOREPERMISSION_INT permissionStruct = new WUNP_DATASTOREPERMISSION_INT();
        WUNP_DATASTOREPERMISSION_INT updatePermStruct = new WUNP_DATASTOREPERMISSION_INT();

        // Set string byte size
        const byte WUNP_DATASTORE_NAME_STR_MAX = (128);

        // Set datetime byte size
        Int32 datetimeSize = Marshal.SizeOf(typeof(WUNP_DATETIME));

        // Set tag size
        const byte WUNP_DATASTORE_TAG_LENGTH = (48);
        // Tags and ratings are each sized for WUNP_NOTIFICATION_TYPE_MESBIN entries; each tag
        // takes 48 bytes.
        Int32 tagSize = WUNP_DATASTORE_TAG_LENGTH * WUNP_NOTIFICATION_TYPE_MESBIN;

        // Set rating info size
        Int32 ratingInfoSize = Marshal.SizeOf(typeof(WUNP_DATASTORERATINGINFO));

        // Set meta size
        const int WUNP_DATASTORE_METASIZE_MAX = (1024);
 


        // Allocate space
        pMetaInt.pName = Marshal.AllocHGlobal(WUNP_DATASTORE_NAME_STR_MAX);

        // Blank name memory
        char[] charArray = new char[64];
        // Blanks the name buffer: 64 chars at two bytes each clear all 128 bytes of it.
        for (int i = 0; i < 64; ++i)
        {
            charArray[i] = '\0';
        }
        Marshal.Copy(charArray, 0, pMetaInt.pName, 64);

        // Set up individual pointers
        permissionStruct.permission = 0;

        // Allocate max recipients (store no higher than this)
        permissionStruct.recipientIdCount = 100;
        // Each permission gets room for 100 recipient ids, or 400 bytes.
        permissionStruct.pRecipientIds = Marshal.AllocHGlobal(sizeof(UInt32) * (Int32)(permissionStruct.recipientIdCount));
        pMetaInt.pAccessPermission = Marshal.AllocHGlobal(permissionStructSize);
        // The permission struct is copied into its own block. That copy holds the recipient
        // buffer's pointer, so both the block and pRecipientIds must be freed later.
        Marshal.StructureToPtr(permissionStruct, pMetaInt.pAccessPermission, false);


        updatePermStruct.permission = 0;
        updatePermStruct.recipientIdCount = 100;
        updatePermStruct.pRecipientIds = Marshal.AllocHGlobal(sizeof(UInt32) * (Int32)(updatePermStruct.recipientIdCount));
        pMetaInt.pUpdatePermission = Marshal.AllocHGlobal(permissionStructSize);
        // Update permission is set up exactly like access permission, with its own recipient
        // buffer and block.
        Marshal.StructureToPtr(updatePermStruct, pMetaInt.pUpdatePermission, false);


        // Four date blocks for the native call to write into, left uninitialised here.
        pMetaInt.pCreateTime = Marshal.AllocHGlobal(datetimeSize);
        pMetaInt.pUpdateTime = Marshal.AllocHGlobal(datetimeSize);
        pMetaInt.pReferredTime = Marshal.AllocHGlobal(datetimeSize);
        pMetaInt.pExpireTime = Marshal.AllocHGlobal(datetimeSize);

        // Allocate max tag limit (store no higher than this)
        pMetaInt.pTags = Marshal.AllocHGlobal(tagSize);
        pMetaInt.pRating = Marshal.AllocHGlobal(ratingInfoSize * WUNP_NOTIFICATION_TYPE_MESBIN);

        // Allocate max metasize
        pMetaInt.pMeta = Marshal.AllocHGlobal(WUNP_DATASTORE_METASIZE_MAX);

        IntPtr metaIntPtr = Marshal.AllocHGlobal(metaSize);
        // Copied after every buffer pointer is set, so the native struct carries all of them.
        Marshal.StructureToPtr(pMetaInt, metaIntPtr, false);

        result = WiiUNexPlugin.DataStore_GetMetaInt(paramPtr, metaIntPtr, ref pNetErrCode, ref pReturnCode);
        
        if (result == true)
        {
            // pResultParam is filled only on success; on failure it is left as passed.
            DataStore_ExchangeMetaInfo(ref pResultParam, metaIntPtr);
        }

        // Free allocated memory
        Marshal.FreeHGlobal(metaIntPtr);
        Marshal.FreeHGlobal(pMetaInt.pMeta);
        Marshal.FreeHGlobal(pMetaInt.pRating);
        Marshal.FreeHGlobal(pMetaInt.pTags);
        Marshal.FreeHGlobal(pMetaInt.pExpireTime);
        Marshal.FreeHGlobal(pMetaInt.pReferredTime);
        Marshal.FreeHGlobal(pMetaInt.pUpdateTime);
        Marshal.FreeHGlobal(pMetaInt.pCreateTime);
        Marshal.FreeHGlobal(pMetaInt.pUpdatePermission);
        Marshal.FreeHGlobal(updatePermStruct.pRecipientIds);
        Marshal.FreeHGlobal(pMetaInt.pAccessPermission);
        Marshal.FreeHGlobal(permissionStruct.pRecipientIds);
        Marshal.FreeHGlobal(pMetaInt.pName);
        Marshal.FreeHGlobal(paramPtr);
        Marshal.FreeHGlobal(pGetMetaParamInt.pPersistenceTarget);

        return result;
    }

    /// <summary>
    /// Async metadata request. It sends only the param copy with its persistence target and a new
    /// async id, and allocates no result buffers.
    /// </summary>
    public static bool DataStore_GetMetaAsync(ref WUNP_DATASTOREGETMETAPARAM pGetMetaParam, ref UInt32 asyncId)
    {
        bool result;
        WUNP_DATASTOREGETMETAPARAM_INT pGetMetaParamInt = new WUNP_DATASTOREGETMETAPARAM_INT();

        pGetMetaParamInt.dataId = pGetMetaParam.dataId;
        pGetMetaParamInt.resultOption = pGetMetaParam.resultOption;
        pGetMetaParamInt.accessPassword = pGetMetaParam.accessPassword;

        // Alloc and dereference persistence target
        WUNP_DATASTOREPERSISTENCETARGET pTarget = new WUNP_DATASTOREPERSISTENCETARGET();
        pTarget.ownerId = pGetMetaParam.persistenceTarget.ownerId;
        pTarget.persistenceSlotId = pGetMetaParam.persistenceTarget.persistenceSlotId;

        Int32 size = Marshal.SizeOf(typeof(WUNP_DATASTOREPERSISTENCETARGET));
        pGetMetaParamInt.pPersistenceTarget = Marshal.AllocHGlobal(size);
        Marshal.StructureToPtr(pTarget, pGetMetaParamInt.pPersistenceTarget, false);

   
        // Convert struct to native byte array
        size = Marshal.SizeOf(pGetMetaParamInt);
        IntPtr paramPtr = Marshal.AllocHGlobal(size);
        Marshal.StructureToPtr(pGetMetaParamInt, paramPtr, false); 
  
        asyncId = WiiUNexPlugin.PublishAsyncId(); 
        result = WiiUNexPlugin.DataStore_GetMetaAsyncInt(paramPtr, asyncId);

        if (result == true)
        {
            // nothing
        }

        // Free allocated memory
        Marshal.FreeHGlobal(paramPtr);
        // The persistence target is freed last, after the param block that points to it.
        Marshal.FreeHGlobal(pGetMetaParamInt.pPersistenceTarget);
        
        return result;
    }
}
