/*
 * Copies data-store post, suspended-post completion and search requests from managed structs into
 * unmanaged memory, calls the matching native entry points, and turns native search results back
 * into managed structs. Each public method builds its native mirror (the *_INT structs) by
 * allocating HGlobal blocks for every string, array and nested struct, writes the mirror into one
 * more block, passes those pointers to the native call, and then frees every block before
 * returning. Strings go out as UTF-16 with an appended '\0' in fixed-size slots, and ids and
 * records are written at fixed strides. The async variants take an id from PublishAsyncId and hand
 * it to the native call. Search results are read back through DataStore_ExchangeSearchResult,
 * which calls DataStore_ExchangeMetaInfo once for each result.
 */
using System;
using UnityEngine;
using System.Runtime.InteropServices;

public partial class WiiUNexPlugin : MonoBehaviour
{
	/// <summary>
	/// Generic over the payload element type T. The bytes sent are pUpParam.size long and are
	/// filled from array, one marshalled T after another. asyncId is set before the native call is
	/// made, so the caller gets an id even when the method returns false.
	/// </summary>
	public static bool DataStore_PostObjectAsync<T> (ref WUNP_DATASTOREPOSTPARAM pUpParam, ref T[] array, ref uint asyncId) where T : struct
	{
		bool funcResult = false;
		WUNP_DATASTOREPOSTPARAM_INT pUpParam_tmp = new WUNP_DATASTOREPOSTPARAM_INT ();
		pUpParam_tmp.size = pUpParam.size;
		// set name
		string tmpStr = pUpParam.name + '\0';
		if (tmpStr.Length > 64) {
			tmpStr = tmpStr.Remove (64);
		}
		// The buffer size is two bytes per UTF-16 char. For example, "abc" becomes 4 chars and
		// needs 8 bytes. Marshal.Copy of a char[] writes exactly those bytes.
		int size = 2 * tmpStr.Length;
		pUpParam_tmp.pName = Marshal.AllocHGlobal (size);
		char[] chars = tmpStr.ToCharArray ();
		Marshal.Copy (chars, 0, pUpParam_tmp.pName, chars.Length);
		pUpParam_tmp.dataType = pUpParam.dataType;
		pUpParam_tmp.period = pUpParam.period;
		// set APs
		WUNP_DATASTOREPERMISSION_INT tmp_AP = new WUNP_DATASTOREPERMISSION_INT ();
		tmp_AP.permission = pUpParam.accessPermission.permission;
		tmp_AP.recipientIdCount = pUpParam.accessPermission.recipientIdCount;
		// The recipient ids are packed as consecutive uints. With no recipients the pointer is
		// left as IntPtr.Zero and nothing is allocated, which is why the frees near the end check
		// the same count.
		if (tmp_AP.recipientIdCount > 0) {
			tmp_AP.pRecipientIds = Marshal.AllocHGlobal ((int)(sizeof(uint) * tmp_AP.recipientIdCount));
			// currentPosAP is a walking copy of the block's address, advanced by sizeof(uint) per
			// id, so tmp_AP.pRecipientIds still points at the start when it is freed.
			IntPtr currentPosAP = new IntPtr (tmp_AP.pRecipientIds.ToInt32 ());
			for (uint i = 0; i < tmp_AP.recipientIdCount; i++) {
				Marshal.StructureToPtr (pUpParam.accessPermission.recipientIds [i], currentPosAP, false);
				currentPosAP = new IntPtr (currentPosAP.ToInt32 () + sizeof(uint));
			}
		} else {
			tmp_AP.pRecipientIds = IntPtr.Zero;
		}
		int WUNP_DATASTORE_PERMISSION_INTSize = Marshal.SizeOf (typeof(WUNP_DATASTOREPERMISSION_INT));
		pUpParam_tmp.pAccessPermission = Marshal.AllocHGlobal (WUNP_DATASTORE_PERMISSION_INTSize);
		// The permission struct is written into its own block. Its pRecipientIds field points at
		// the id block above, so both blocks must stay alive until the native call returns.
		Marshal.StructureToPtr (tmp_AP, pUpParam_tmp.pAccessPermission, false);
		// set UPs
		WUNP_DATASTOREPERMISSION_INT tmp_UP = new WUNP_DATASTOREPERMISSION_INT ();
		tmp_UP.permission = pUpParam.updatePermission.permission;
		tmp_UP.recipientIdCount = pUpParam.updatePermission.recipientIdCount;
		// This is the same layout as the access permission, built for the update permission.
		if (tmp_UP.recipientIdCount > 0) {
			tmp_UP.pRecipientIds = Marshal.AllocHGlobal ((int)(sizeof(uint) * tmp_UP.recipientIdCount));
			IntPtr currentPosUP = new IntPtr (tmp_UP.pRecipientIds.ToInt32 ());
			for (uint i = 0; i < tmp_UP.recipientIdCount; i++) {
				Marshal.StructureToPtr (pUpParam.updatePermission.recipientIds [i], currentPosUP, false);
				currentPosUP = new IntPtr (currentPosUP.ToInt32 () + sizeof(uint));
			}
		} else {
			tmp_UP.pRecipientIds = IntPtr.Zero;
		}
		pUpParam_tmp.pUpdatePermission = Marshal.AllocHGlobal (WUNP_DATASTORE_PERMISSION_INTSize);
		Marshal.StructureToPtr (tmp_UP, pUpParam_tmp.pUpdatePermission, false);
		pUpParam_tmp.dataFlag = pUpParam.dataFlag;
		// Each tag occupies a 48-byte slot, which holds 24 UTF-16 chars. For example, 3 tags need
		// 144 bytes, with tag i starting at offset 48*i.
		const int tagSize = 48;
		pUpParam_tmp.tagsCount = pUpParam.tagsCount;
		int tags_tmp_size = tagSize * (int)pUpParam_tmp.tagsCount;
		if (tags_tmp_size > 0) {
			pUpParam_tmp.pTags = Marshal.AllocHGlobal (tags_tmp_size);
		} else {
			pUpParam_tmp.pTags = IntPtr.Zero;
		}
		IntPtr currentTagsPos = new IntPtr (pUpParam_tmp.pTags.ToInt32 ());
		for(int i = 0; i < pUpParam_tmp.tagsCount; i++ ){
			// The text is truncated to 24 chars after the '\0' is added. A 5-char tag writes 12
			// bytes into its slot. A tag of 24 or more chars writes its first 24 chars and no
			// terminator.
			tmpStr = pUpParam.tags[i] + '\0';
			if (tmpStr.Length > 24) {
				tmpStr = tmpStr.Remove (24);
			}
			chars = tmpStr.ToCharArray ();
			Marshal.Copy (chars, 0, currentTagsPos, chars.Length);
			currentTagsPos = new IntPtr (currentTagsPos.ToInt32 () + tagSize);
		}
		// Rating-init records are stored back to back, Marshal.SizeOf(WUNP_DATASTORERATINGINIT)
		// bytes apart.
		int WUNP_DATASTORE_RATINGINIT_sizeof = Marshal.SizeOf (typeof(WUNP_DATASTORERATINGINIT));
		pUpParam_tmp.ratingInitCount = pUpParam.ratingInitCount;
		if (pUpParam_tmp.ratingInitCount > 0) {
			pUpParam_tmp.pRatingInit = Marshal.AllocHGlobal (WUNP_DATASTORE_RATINGINIT_sizeof * (int)pUpParam_tmp.ratingInitCount);
		} else {
			pUpParam_tmp.pRatingInit = IntPtr.Zero;
		}
		IntPtr currentRatingInitPos = new IntPtr (pUpParam_tmp.pRatingInit.ToInt32 ());
		for(int i = 0; i < pUpParam_tmp.ratingInitCount; i++ ){
			Marshal.StructureToPtr (pUpParam.ratingInit[i], currentRatingInitPos, false);
			currentRatingInitPos = new IntPtr (currentRatingInitPos.ToInt32() + WUNP_DATASTORE_RATINGINIT_sizeof);
		}
		
		pUpParam_tmp.metaCount = pUpParam.metaCount;
		// Meta is a raw byte array of length metaCount. When metaCount is zero, pMeta keeps the
		// struct default and is neither allocated nor freed.
		int meta_tmp_size = sizeof(byte) * (int)pUpParam_tmp.metaCount;
		if (meta_tmp_size > 0) {
			pUpParam_tmp.pMeta = Marshal.AllocHGlobal (meta_tmp_size);
			Marshal.Copy (pUpParam.meta, 0, pUpParam_tmp.pMeta, (int)pUpParam_tmp.metaCount);
		}
		// Persistence is always allocated and copied, whatever the other counts are.
		int WUNP_DATASTORE_PERSISTENCESize = Marshal.SizeOf (typeof(WUNP_DATASTOREPERSISTENCE));
		pUpParam_tmp.pPersistence = Marshal.AllocHGlobal (WUNP_DATASTORE_PERSISTENCESize);
		Marshal.StructureToPtr (pUpParam.persistence, pUpParam_tmp.pPersistence, false);

		// The size variable is reused here to hold the size of the whole native param struct, and
		// below for sizeof(T). It no longer refers to the permission struct.
		WUNP_DATASTORE_PERMISSION_INTSize = Marshal.SizeOf (pUpParam_tmp);
		IntPtr pUpParam_int = Marshal.AllocHGlobal (WUNP_DATASTORE_PERMISSION_INTSize);
		Marshal.StructureToPtr (pUpParam_tmp, pUpParam_int, false);
		IntPtr pUpBuf_int = Marshal.AllocHGlobal ((int)pUpParam.size);
		WUNP_DATASTORE_PERMISSION_INTSize = Marshal.SizeOf (typeof(T));
		// Only whole T elements are written. For example, with size 100 and an 8-byte T, 12
		// elements fill 96 bytes and the last 4 bytes of the buffer are left as allocated.
		int array_size = (int)pUpParam.size / WUNP_DATASTORE_PERMISSION_INTSize;
		IntPtr currentUpBufPos = new IntPtr (pUpBuf_int.ToInt32 ());
		for(int i = 0; i < array_size; i++ ){
			Marshal.StructureToPtr (array[i], currentUpBufPos, false);
			currentUpBufPos = new IntPtr (currentUpBufPos.ToInt32() + WUNP_DATASTORE_PERMISSION_INTSize);
		}
		asyncId = PublishAsyncId ();
		funcResult = DataStore_PostObjectAsyncInt (pUpParam_int, pUpBuf_int, asyncId);
		if(funcResult){
		}
		// Every block is released right after the native call. The conditional frees mirror the
		// conditional allocations above, keyed by the same counts.
		Marshal.FreeHGlobal (pUpBuf_int);
		Marshal.FreeHGlobal (pUpParam_int);
		Marshal.FreeHGlobal (pUpParam_tmp.pPersistence);
		if (meta_tmp_size > 0) {
			Marshal.FreeHGlobal (pUpParam_tmp.pMeta);
		}
		if (pUpParam_tmp.ratingInitCount > 0) {
			Marshal.FreeHGlobal(pUpParam_tmp.pRatingInit);
		}
		if (tags_tmp_size > 0) {
			Marshal.FreeHGlobal (pUpParam_tmp.pTags);
		}
		Marshal.FreeHGlobal (pUpParam_tmp.pUpdatePermission);
		if (tmp_UP.recipientIdCount > 0) {
			Marshal.FreeHGlobal (tmp_UP.pRecipientIds);
		}
		Marshal.FreeHGlobal (pUpParam_tmp.pAccessPermission);
		if (tmp_AP.recipientIdCount > 0) {
			Marshal.FreeHGlobal (tmp_AP.pRecipientIds);
		}
		Marshal.FreeHGlobal (pUpParam_tmp.pName);
		return funcResult;
	}

	/// <summary>
	/// This is the blocking form. The ids are copied into a contiguous unmanaged ulong array, its
	/// length is passed as the count, and the native error and return codes come back through
	/// pNetErrCode and pReturnCode.
	/// </summary>
	public static bool DataStore_CompleteSuspendedPostObject (ulong[] pDataIdList, ref uint pNetErrCode, ref int pReturnCode) {
		bool funcResult = false;

		uint dataIdListCount = (uint)pDataIdList.Length;
		int temp_size = sizeof(ulong) * (int)dataIdListCount;

		// The size is 8 bytes per id. For example, 3 ids take 24 bytes, with id i at offset 8*i.
		IntPtr pDataIdList_int = Marshal.AllocHGlobal (temp_size);
		IntPtr currentTempPos = new IntPtr (pDataIdList_int.ToInt32 ());

		for(int i = 0; i < dataIdListCount; i++ ){
			Marshal.StructureToPtr (pDataIdList[i], currentTempPos, false);
			currentTempPos = new IntPtr (currentTempPos.ToInt32() + sizeof(ulong));
		}

		funcResult = DataStore_CompleteSuspendedPostObjectInt (pDataIdList_int, dataIdListCount, ref pNetErrCode, ref pReturnCode);
		if(funcResult){
		}
		
		// The id buffer is freed whether the call succeeded or not.
		Marshal.FreeHGlobal (pDataIdList_int);
		return funcResult;
	}

	/// <summary>
	/// This has the same id marshalling as DataStore_CompleteSuspendedPostObject, but it takes an
	/// async id from PublishAsyncId instead of returning error codes.
	/// </summary>
	public static bool DataStore_CompleteSuspendedPostObjectAsync (ulong[] pDataIdList, ref uint asyncId) {
		bool funcResult = false;
		
		uint dataIdListCount = (uint)pDataIdList.Length;
		int temp_size = sizeof(ulong) * (int)dataIdListCount;
		
		IntPtr pDataIdList_int = Marshal.AllocHGlobal (temp_size);
		IntPtr currentTempPos = new IntPtr (pDataIdList_int.ToInt32 ());
		
		for(int i = 0; i < dataIdListCount; i++ ){
			Marshal.StructureToPtr (pDataIdList[i], currentTempPos, false);
			currentTempPos = new IntPtr (currentTempPos.ToInt32() + sizeof(ulong));
		}
		asyncId = PublishAsyncId ();
		funcResult = DataStore_CompleteSuspendedPostObjectAsyncInt (pDataIdList_int, dataIdListCount, asyncId);
		if(funcResult){
		}
		
		Marshal.FreeHGlobal (pDataIdList_int);
		return funcResult;
	}

	/// <summary>
	/// Fills pDst from a native meta-info struct at pSrc. It follows each pointer field (name,
	/// permissions, times, tags, ratings, meta) and copies the pointed-to data into managed
	/// strings, arrays and structs. It reads from pSrc and frees nothing.
	/// </summary>
	public static void DataStore_ExchangeMetaInfo (ref WUNP_DATASTOREMETAINFO pDst, IntPtr pSrc)
	{
		WUNP_DATASTOREMETAINFO_INT meta = new WUNP_DATASTOREMETAINFO_INT ();
		meta = (WUNP_DATASTOREMETAINFO_INT)Marshal.PtrToStructure(pSrc, typeof(WUNP_DATASTOREMETAINFO_INT));
		pDst.dataId = meta.dataId;
		pDst.ownerId = meta.ownerId;
		pDst.size = meta.size;
		// PtrToStringUni with a length reads a fixed 64 UTF-16 chars rather than stopping at the
		// first '\0'. This matches the 64-char name field used when posting.
		pDst.name = Marshal.PtrToStringUni (meta.pName, 64);
		pDst.dataType = meta.dataType;
		pDst.period = meta.period;
		WUNP_DATASTOREPERMISSION_INT AP = new WUNP_DATASTOREPERMISSION_INT ();
		AP = (WUNP_DATASTOREPERMISSION_INT)Marshal.PtrToStructure(meta.pAccessPermission, typeof(WUNP_DATASTOREPERMISSION_INT));
		pDst.accessPermission = new WUNP_DATASTOREPERMISSION ();
		pDst.accessPermission.permission = AP.permission;
		pDst.accessPermission.recipientIdCount = AP.recipientIdCount;
		// The recipient array is created only when the count is positive. Otherwise
		// pDst.accessPermission.recipientIds is left null on the newly created permission struct.
		if(AP.recipientIdCount > 0){
			pDst.accessPermission.recipientIds = new uint[AP.recipientIdCount];
			IntPtr currentPos = new IntPtr (AP.pRecipientIds.ToInt32 ());
			for(int i = 0; i < AP.recipientIdCount; i++ ){
				pDst.accessPermission.recipientIds[i] = (uint)Marshal.PtrToStructure(currentPos, typeof(uint));
				currentPos = new IntPtr (currentPos.ToInt32() + sizeof(uint));
			}
		}
		WUNP_DATASTOREPERMISSION_INT UP = new WUNP_DATASTOREPERMISSION_INT ();
		UP = (WUNP_DATASTOREPERMISSION_INT)Marshal.PtrToStructure(meta.pUpdatePermission, typeof(WUNP_DATASTOREPERMISSION_INT));
		pDst.updatePermission = new WUNP_DATASTOREPERMISSION ();
		pDst.updatePermission.permission = UP.permission;
		pDst.updatePermission.recipientIdCount = UP.recipientIdCount;
		if(UP.recipientIdCount > 0){
			pDst.updatePermission.recipientIds = new uint[UP.recipientIdCount];
			
			IntPtr currentPos = new IntPtr (UP.pRecipientIds.ToInt32 ());
			for(int i = 0; i < UP.recipientIdCount; i++ ){
				pDst.updatePermission.recipientIds[i] = (uint)Marshal.PtrToStructure(currentPos, typeof(uint));
				currentPos = new IntPtr (currentPos.ToInt32() + sizeof(uint));
			}
		}
		// The four timestamps are each held behind their own pointer and are copied by value from
		// the native struct.
		pDst.createTime = new WUNP_DATETIME ();
		pDst.createTime = (WUNP_DATETIME)Marshal.PtrToStructure(meta.pCreateTime, typeof(WUNP_DATETIME));
		pDst.updateTime = new WUNP_DATETIME ();
		pDst.updateTime = (WUNP_DATETIME)Marshal.PtrToStructure(meta.pUpdateTime, typeof(WUNP_DATETIME));
		pDst.dataStatus = meta.dataStatus;
		pDst.referredCount = meta.referredCount;
		pDst.referDataId = meta.referDataId;
		pDst.dataFlag = meta.dataFlag;
		pDst.referredTime = new WUNP_DATETIME ();
		pDst.referredTime = (WUNP_DATETIME)Marshal.PtrToStructure(meta.pReferredTime, typeof(WUNP_DATETIME));
		pDst.expireTime = new WUNP_DATETIME ();
		pDst.expireTime = (WUNP_DATETIME)Marshal.PtrToStructure(meta.pExpireTime, typeof(WUNP_DATETIME));
		pDst.tagsCount = meta.tagsCount;
		if (meta.tagsCount > 0) {
			pDst.tags = new string[meta.tagsCount];
			// Tags are read at a 48-byte stride (24 chars * 2 bytes), the same slot layout that
			// the post and search methods write.
			IntPtr currentPos = new IntPtr (meta.pTags.ToInt32 ());
			for(int i = 0; i < meta.tagsCount; i++ ){
				pDst.tags [i] = Marshal.PtrToStringUni (currentPos, 24);
				currentPos = new IntPtr (currentPos.ToInt32 () + 24 * 2);
			}
		}
		pDst.ratingCount = meta.ratingCount;
		if (meta.ratingCount > 0) {
			pDst.rating = new WUNP_DATASTORERATINGINFO[meta.ratingCount];
			IntPtr currentPos = new IntPtr(meta.pRating.ToInt32 ());
			for(uint i = 0; i < meta.ratingCount; i++ ){
				pDst.rating[i] = (WUNP_DATASTORERATINGINFO)Marshal.PtrToStructure(currentPos, typeof(WUNP_DATASTORERATINGINFO));
				// The stride is the marshalled size of WUNP_DATASTORERATINGINFO, so the records
				// must be packed back to back on the native side.
				currentPos = new IntPtr (currentPos.ToInt32() + Marshal.SizeOf(typeof(WUNP_DATASTORERATINGINFO)));
			}
		}
		pDst.metaCount = meta.metaCount;
		if (meta.metaCount > 0) {
			pDst.meta = new byte[meta.metaCount];
			// metaCount is a byte count, so this copies exactly metaCount bytes into a new array.
			Marshal.Copy (meta.pMeta, pDst.meta, 0, (int)(1 * meta.metaCount));
		}
		pDst.isValid = meta.isValid;
	}

	/// <summary>
	/// Allocates pDst.result with resultCount entries and converts each entry of the native result
	/// array. Entry i is read at pResult + i * sizeof(WUNP_DATASTOREMETAINFO_INT). With resultCount
	/// 0, the result is an empty array.
	/// </summary>
	public static void DataStore_ExchangeSearchResult (ref WUNP_DATASTORERESULTPARAM pDst, IntPtr pSrc)
	{
		WUNP_DATASTORERESULTPARAM_INT searchResult = new WUNP_DATASTORERESULTPARAM_INT ();
		searchResult = (WUNP_DATASTORERESULTPARAM_INT)Marshal.PtrToStructure(pSrc, typeof(WUNP_DATASTORERESULTPARAM_INT));
		pDst.totalCount = searchResult.totalCount;
		pDst.totalCountType = searchResult.totalCountType;
		pDst.resultCount = searchResult.resultCount;
		pDst.result = new WUNP_DATASTOREMETAINFO[searchResult.resultCount];
		int WUNP_DATASTOREMETAINFO_INT_size = Marshal.SizeOf (typeof(WUNP_DATASTOREMETAINFO_INT));
		for (int i = 0; i < searchResult.resultCount; i++) {
			DataStore_ExchangeMetaInfo(ref pDst.result[i], (IntPtr)((int)searchResult.pResult + (i*WUNP_DATASTOREMETAINFO_INT_size)));
		}
	}

	/// <summary>
	/// This is the blocking search. It marshals the search criteria like the post path does. It
	/// also preallocates a native result area with fixed-capacity buffers for each result slot so
	/// the native call has somewhere to write, then converts the results only when the call returns
	/// true.
	/// </summary>
	public static bool DataStore_SearchObject (ref WUNP_DATASTORESEARCHPARAM pSearchParam, ref WUNP_DATASTORERESULTPARAM pResultParam, ref uint pNetErrCode, ref int pReturnCode) {
		bool funcResult = false;
		int temp_size = 0;
		
		WUNP_DATASTORESEARCHPARAM_INT pSearchParam_tmp = new WUNP_DATASTORESEARCHPARAM_INT ();
		pSearchParam_tmp.searchType = pSearchParam.searchType;
		pSearchParam_tmp.ownerIdCount = pSearchParam.ownerIdCount;
		// Owner ids and destination ids are packed as consecutive uints. When a count is zero, the
		// pointer is left at its default and is not freed later.
		if (pSearchParam_tmp.ownerIdCount > 0) {
			temp_size = sizeof(uint) * (int)pSearchParam_tmp.ownerIdCount;
			pSearchParam_tmp.pOwnerId = Marshal.AllocHGlobal (temp_size);
			IntPtr currentOwnerIdPos = new IntPtr (pSearchParam_tmp.pOwnerId.ToInt32 ());
			for(int i = 0; i < pSearchParam_tmp.ownerIdCount; i++ ){
				Marshal.StructureToPtr (pSearchParam.ownerId[i], currentOwnerIdPos, false);
				currentOwnerIdPos = new IntPtr (currentOwnerIdPos.ToInt32() + sizeof(uint));
			}
		}
		pSearchParam_tmp.ownerType = pSearchParam.ownerType;
		pSearchParam_tmp.destinationIdCount = pSearchParam.destinationIdCount;
		if (pSearchParam_tmp.destinationIdCount > 0) {
			temp_size = sizeof(uint) * (int)pSearchParam_tmp.destinationIdCount;
			pSearchParam_tmp.pDestinationId = Marshal.AllocHGlobal (temp_size);
			IntPtr currentDestinationIdPos = new IntPtr (pSearchParam_tmp.pDestinationId.ToInt32 ());
			for(int i = 0; i < pSearchParam_tmp.destinationIdCount; i++ ){
				Marshal.StructureToPtr (pSearchParam.destinationId[i], currentDestinationIdPos, false);
				currentDestinationIdPos = new IntPtr (currentDestinationIdPos.ToInt32() + sizeof(uint));
			}
		}
		pSearchParam_tmp.dataType = pSearchParam.dataType;
		// All four date bounds are always allocated and copied, whatever their values.
		int WUNP_DATASTORE_DATETIME_sizeof = Marshal.SizeOf (typeof(WUNP_DATETIME));
		pSearchParam_tmp.pCreatedAfter = Marshal.AllocHGlobal (WUNP_DATASTORE_DATETIME_sizeof);
		Marshal.StructureToPtr (pSearchParam.createdAfter, pSearchParam_tmp.pCreatedAfter, false);
		pSearchParam_tmp.pCreatedBefore = Marshal.AllocHGlobal (WUNP_DATASTORE_DATETIME_sizeof);
		Marshal.StructureToPtr (pSearchParam.createdBefore, pSearchParam_tmp.pCreatedBefore, false);
		pSearchParam_tmp.pUpdatedAfter = Marshal.AllocHGlobal (WUNP_DATASTORE_DATETIME_sizeof);
		Marshal.StructureToPtr (pSearchParam.updatedAfter, pSearchParam_tmp.pUpdatedAfter, false);
		pSearchParam_tmp.pUpdatedBefore = Marshal.AllocHGlobal (WUNP_DATASTORE_DATETIME_sizeof);
		Marshal.StructureToPtr (pSearchParam.updatedBefore, pSearchParam_tmp.pUpdatedBefore, false);
		pSearchParam_tmp.sortOrderColumn = pSearchParam.sortOrderColumn;
		pSearchParam_tmp.sortOrder = pSearchParam.sortOrder;
		int WUNP_DATASTORE_RESULTRANGE_sizeof = Marshal.SizeOf (typeof(WUNP_DATASTORERESULTRANGE));
		pSearchParam_tmp.pResultRange = Marshal.AllocHGlobal (WUNP_DATASTORE_RESULTRANGE_sizeof);
		Marshal.StructureToPtr (pSearchParam.resultRange, pSearchParam_tmp.pResultRange, false);
		pSearchParam_tmp.resultOption = pSearchParam.resultOption;
		// Tags are written into 48-byte slots with the same truncation rule as in
		// DataStore_PostObjectAsync.
		const int tagSize = 48;
		pSearchParam_tmp.tagsCount = pSearchParam.tagsCount;
		int tags_tmp_size = tagSize * (int)pSearchParam_tmp.tagsCount;
		if (tags_tmp_size > 0) {
			pSearchParam_tmp.pTags = Marshal.AllocHGlobal (tags_tmp_size);
		} else {
			pSearchParam_tmp.pTags = IntPtr.Zero;
		}
		IntPtr currentTagsPos = new IntPtr (pSearchParam_tmp.pTags.ToInt32 ());
		for(int i = 0; i < pSearchParam_tmp.tagsCount; i++ ){
			string tmpStr = pSearchParam.tags[i] + '\0';
			if (tmpStr.Length > 24) {
				tmpStr = tmpStr.Remove (24);
			}
			char[] chars = tmpStr.ToCharArray ();
			Marshal.Copy (chars, 0, currentTagsPos, chars.Length);
			currentTagsPos = new IntPtr (currentTagsPos.ToInt32 () + tagSize);
		}
		pSearchParam_tmp.minimalRatingFrequency = pSearchParam.minimalRatingFrequency;

		temp_size = Marshal.SizeOf (pSearchParam_tmp);
		IntPtr pSearchParam_int = Marshal.AllocHGlobal (temp_size);
		Marshal.StructureToPtr (pSearchParam_tmp, pSearchParam_int, false);

		int WUNP_DATASTORERESULTPARAM_INT_sizeof = Marshal.SizeOf (typeof(WUNP_DATASTORERESULTPARAM_INT));
		WUNP_DATASTORERESULTPARAM_INT pResultParam_tmp = new WUNP_DATASTORERESULTPARAM_INT ();
		pResultParam_tmp.totalCount = 0;
		// The initial totalCount, totalCountType and resultCount values are written into the
		// native result struct before the call.
		pResultParam_tmp.totalCountType = 2;
		// The number of preallocated result slots comes from WUNP_ASYNCRESULT_NUM_NGSLOGIN, and
		// every per-slot array below has that length.
		int array_size = WUNP_ASYNCRESULT_NUM_NGSLOGIN;
		pResultParam_tmp.resultCount = 100;
		int WUNP_DATASTOREMETAINFO_INT_sizeof = Marshal.SizeOf (typeof(WUNP_DATASTOREMETAINFO_INT));
		WUNP_DATASTOREMETAINFO_INT[] pResults_tmp = new WUNP_DATASTOREMETAINFO_INT[array_size];
		int WUNP_DATASTOREPERMISSION_INT_sizeof = Marshal.SizeOf (typeof(WUNP_DATASTOREPERMISSION_INT));
		WUNP_DATASTOREPERMISSION_INT[] pAP_tmp = new WUNP_DATASTOREPERMISSION_INT[array_size];
		WUNP_DATASTOREPERMISSION_INT[] pUP_tmp = new WUNP_DATASTOREPERMISSION_INT[array_size];
		// Per-slot capacities are fixed: 128 bytes for a 64-char name, room for 100 recipient ids
		// in each permission, tagSize * WUNP_NOTIFICATION_TYPE_MESBIN bytes of tags, the same
		// count of rating records, and 1024 meta bytes.
		int WUNP_DATASTOREMETAINFO_OBJECT_NAME_SIZE_sizeof = 64 * 2;
		int tag_size_tmp = tagSize * WUNP_NOTIFICATION_TYPE_MESBIN;
		int WUNP_DATASTOREMETAINFO_RATINGINFO_sizeof = Marshal.SizeOf (typeof(WUNP_DATASTORERATINGINFO));
		int WUNP_DATASTOREMETAINFO_meta_sizeof = 1024;
		for (int i = 0; i < array_size; i++) {
			pResults_tmp [i].pName = Marshal.AllocHGlobal (WUNP_DATASTOREMETAINFO_OBJECT_NAME_SIZE_sizeof);
			pAP_tmp [i].permission = 0;
			pAP_tmp [i].recipientIdCount = 100;
			// The permission structs are copied into their blocks with recipientIdCount 100 and
			// pointers to these id buffers. pAP_tmp and pUP_tmp keep the pointers so the buffers
			// can be freed afterward.
			pAP_tmp [i].pRecipientIds = Marshal.AllocHGlobal (sizeof(uint) * (int)pAP_tmp [i].recipientIdCount);
			pResults_tmp [i].pAccessPermission = Marshal.AllocHGlobal (WUNP_DATASTOREPERMISSION_INT_sizeof);
			Marshal.StructureToPtr (pAP_tmp [i], pResults_tmp [i].pAccessPermission, false);
			pUP_tmp [i].permission = 0;
			pUP_tmp [i].recipientIdCount = 100;
			pUP_tmp [i].pRecipientIds = Marshal.AllocHGlobal (sizeof(uint) * (int)pUP_tmp [i].recipientIdCount);
			pResults_tmp [i].pUpdatePermission = Marshal.AllocHGlobal (WUNP_DATASTOREPERMISSION_INT_sizeof);
			Marshal.StructureToPtr (pUP_tmp [i], pResults_tmp [i].pUpdatePermission, false);
			pResults_tmp [i].pCreateTime = Marshal.AllocHGlobal (WUNP_DATASTORE_DATETIME_sizeof);
			pResults_tmp [i].pUpdateTime = Marshal.AllocHGlobal (WUNP_DATASTORE_DATETIME_sizeof);
			pResults_tmp [i].pReferredTime = Marshal.AllocHGlobal (WUNP_DATASTORE_DATETIME_sizeof);
			pResults_tmp [i].pExpireTime = Marshal.AllocHGlobal (WUNP_DATASTORE_DATETIME_sizeof);
			pResults_tmp [i].pTags = Marshal.AllocHGlobal (tag_size_tmp);
			pResults_tmp [i].pRating = Marshal.AllocHGlobal (WUNP_DATASTOREMETAINFO_RATINGINFO_sizeof * WUNP_NOTIFICATION_TYPE_MESBIN);
			pResults_tmp [i].pMeta = Marshal.AllocHGlobal (WUNP_DATASTOREMETAINFO_meta_sizeof);
			// The contiguous result array is allocated once, on the first pass. Each slot's
			// struct, holding its freshly allocated pointers, is then written at offset i *
			// sizeof(WUNP_DATASTOREMETAINFO_INT).
			if(i==0){
				pResultParam_tmp.pResult = Marshal.AllocHGlobal (WUNP_DATASTOREMETAINFO_INT_sizeof * array_size);
			}
			Marshal.StructureToPtr (pResults_tmp [i], (IntPtr)((int)pResultParam_tmp.pResult + i * WUNP_DATASTOREMETAINFO_INT_sizeof), false);
		}
		IntPtr pResultParam_int = Marshal.AllocHGlobal (WUNP_DATASTORERESULTPARAM_INT_sizeof);
		Marshal.StructureToPtr (pResultParam_tmp, pResultParam_int, false);
		funcResult = DataStore_SearchObjectInt (pSearchParam_int, pResultParam_int, ref pNetErrCode, ref pReturnCode);
		// The conversion reads through pResultParam_int, so it has to happen here, before any of
		// the result buffers below are freed.
		if(funcResult){
			DataStore_ExchangeSearchResult(ref pResultParam, pResultParam_int);
		}
		
		Marshal.FreeHGlobal (pResultParam_int);
		
		// Slots are freed in reverse, each block by its saved pointer from pResults_tmp, pAP_tmp
		// or pUP_tmp. The copies in pResultParam_int are not used for freeing.
		for (int i = array_size - 1; i >= 0; i--) {
			Marshal.FreeHGlobal(pResults_tmp [i].pMeta);
			Marshal.FreeHGlobal(pResults_tmp [i].pRating);
			Marshal.FreeHGlobal(pResults_tmp [i].pTags);
			Marshal.FreeHGlobal (pResults_tmp [i].pExpireTime);
			Marshal.FreeHGlobal (pResults_tmp [i].pReferredTime);
			Marshal.FreeHGlobal (pResults_tmp [i].pUpdateTime);
			Marshal.FreeHGlobal (pResults_tmp [i].pCreateTime);
			Marshal.FreeHGlobal (pResults_tmp [i].pUpdatePermission);
			Marshal.FreeHGlobal (pUP_tmp [i].pRecipientIds);
			Marshal.FreeHGlobal (pResults_tmp [i].pAccessPermission);
			Marshal.FreeHGlobal (pAP_tmp [i].pRecipientIds);
			Marshal.FreeHGlobal (pResults_tmp [i].pName);
		}
		Marshal.FreeHGlobal (pResultParam_tmp.pResult);
		Marshal.FreeHGlobal (pSearchParam_int);
		
		// This checks the caller's tagsCount, which holds the same value copied into
		// pSearchParam_tmp.tagsCount and so matches the allocation condition.
		if (pSearchParam.tagsCount > 0) {
			Marshal.FreeHGlobal (pSearchParam_tmp.pTags);
		}
		Marshal.FreeHGlobal (pSearchParam_tmp.pResultRange);
		Marshal.FreeHGlobal (pSearchParam_tmp.pUpdatedBefore);
		Marshal.FreeHGlobal (pSearchParam_tmp.pUpdatedAfter);
		Marshal.FreeHGlobal (pSearchParam_tmp.pCreatedBefore);
		Marshal.FreeHGlobal (pSearchParam_tmp.pCreatedAfter);
		if (pSearchParam_tmp.destinationIdCount > 0) {
			Marshal.FreeHGlobal(pSearchParam_tmp.pDestinationId);
		}
		if (pSearchParam_tmp.ownerIdCount > 0) {
			Marshal.FreeHGlobal(pSearchParam_tmp.pOwnerId);
		}
		return funcResult;
	}
}
