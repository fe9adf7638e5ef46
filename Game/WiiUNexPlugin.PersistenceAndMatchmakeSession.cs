/*
 * Wraps native data-store and matchmaking calls by copying managed arguments into unmanaged
 * memory, calling the matching native ...Int function, and converting results back. Blocking calls
 * copy results back only when the native call returns true. Async variants get an id from
 * PublishAsyncId, pass it to the native call and hand it back to the caller. Matchmaking sessions
 * go through Matchmake_ExchangeSessionInt to build a native copy with separately allocated
 * attribute, app-buffer and description blocks, and through Matchmake_ExchangeSession to read a
 * native session back. Each wrapper that allocates native memory frees it before returning, and
 * reads each marshalled struct back first to recover its inner pointers.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

public partial class WiiUNexPlugin : MonoBehaviour
{
    public static bool DataStore_GetPersistenceInfo(UInt32 principalId, UInt16 slotId, ref WUNP_DATASTOREPERSISTENCEINFO pResult, ref UInt32 pNetErrCode, ref Int32 pReturnCode)
    {
		bool ret = false;
		// pResult is copied in first, so the native side starts from the caller's current values.
		// It is overwritten from the buffer only when the call returns true, so on false the
		// caller's struct stays as it was.
		Int32 tSize = Marshal.SizeOf(typeof(WUNP_DATASTOREPERSISTENCEINFO));
		IntPtr tPtr = Marshal.AllocHGlobal(tSize);
		Marshal.StructureToPtr(pResult, tPtr, false);
		ret = DataStore_GetPersistenceInfoInt(principalId, slotId, tPtr, ref pNetErrCode, ref pReturnCode);
		if (ret == true){
			pResult = (WUNP_DATASTOREPERSISTENCEINFO)Marshal.PtrToStructure(tPtr, typeof(WUNP_DATASTOREPERSISTENCEINFO));
		}
		// The block is freed on both the true and the false path, after any copy back, since no
		// pointer into it is kept.
		Marshal.FreeHGlobal(tPtr);
		return ret;
    }

    public static bool DataStore_GetPersistenceInfoAsync(UInt32 principalId, UInt16 slotId, ref UInt32 asyncId)
    {
		// Issue rersult identifier
		asyncId = PublishAsyncId();
		// asyncId is assigned before the native call, so the caller holds the issued id even when
		// this method returns false.
		bool ret = DataStore_GetPersistenceInfoAsyncInt(principalId, slotId, asyncId);
		if (ret == true){
		}
		return ret;
	}

	public static bool DataStore_PerpetuateObjectAsync(UInt16 slotId, UInt64 dataId, bool deleteFlag, ref UInt32 asyncId)
    {
		// Issue rersult identifier
		asyncId = PublishAsyncId();
		bool ret = DataStore_PerpetuateObjectAsyncInt(slotId, dataId, deleteFlag, asyncId);
		if (ret == true){
		}
		return ret;
	}
	
	public static bool DataStore_UnperpetuateObjectAsync(UInt16 slotId, bool deleteFlag, ref UInt32 asyncId)
    {
		// Issue rersult identifier
		asyncId = PublishAsyncId();
		bool ret = DataStore_UnperpetuateObjectAsyncInt(slotId, deleteFlag, asyncId);
		if (ret == true){
		}
		return ret;
	}

	public static bool DataStore_GetPasswordInfo(UInt64 dataId, ref WUNP_DATASTOREPASSWORDINFO pResult, ref UInt32 pNetErrCode, ref Int32 pReturnCode)
    {
		bool ret = false;
		Int32 tSize = Marshal.SizeOf(typeof(WUNP_DATASTOREPASSWORDINFO));
		IntPtr tPtr = Marshal.AllocHGlobal(tSize);
		// This uses the same copy-in, copy-back-on-success pattern as the persistence query, sized
		// for the password info struct.
		Marshal.StructureToPtr(pResult, tPtr, false);
		ret = DataStore_GetPasswordInfoInt(dataId, tPtr, ref pNetErrCode, ref pReturnCode);
		if (ret == true){
			pResult = (WUNP_DATASTOREPASSWORDINFO)Marshal.PtrToStructure(tPtr, typeof(WUNP_DATASTOREPASSWORDINFO));
		}
		Marshal.FreeHGlobal(tPtr);
		return ret;
    }

    public static bool DataStore_GetPasswordInfoAsync(UInt64 dataId, ref UInt32 asyncId)
    {
		// Issue rersult identifier
		asyncId = PublishAsyncId();
		bool ret = DataStore_GetPasswordInfoAsyncInt(dataId, asyncId);
		if (ret == true){
		}
		return ret;
	}

	// matchmake
	public static void Matchmake_ExchangeSession(ref WUNP_MATCHMAKESESSION pDst, System.IntPtr pSrc)
	{
		// The native session at pSrc is read by value, but its pointer fields still point into
		// native memory this method does not own. Only the data behind them is copied into new
		// managed arrays and strings.
		WUNP_MATCHMAKESESSION_INT pIntSour = new WUNP_MATCHMAKESESSION_INT();
		pIntSour = (WUNP_MATCHMAKESESSION_INT)Marshal.PtrToStructure(pSrc, typeof(WUNP_MATCHMAKESESSION_INT));
		pDst.gameMode = pIntSour.gameMode;
		pDst.attributeCnt = pIntSour.attributeCnt;
		// With attributeCnt 0, useAttribute and attribute are not reassigned and keep whatever
		// pDst already held.
		if( pDst.attributeCnt > 0 )
		{
			UInt32 tVal = 0;
			// set attribute
			pDst.useAttribute = new bool[pDst.attributeCnt];
			pDst.attribute = new UInt32[pDst.attributeCnt];
			
			IntPtr pTemp = new System.IntPtr(pIntSour.pUseAttribute.ToInt32());
			IntPtr pAttTemp = new System.IntPtr(pIntSour.pAttribute.ToInt32());
			for(int i = 0; i < (int)pDst.attributeCnt; i++){
				// Each flag is a 4-byte word, and any nonzero value means true. Words 0, 1, 2
				// become false, true, true.
				tVal = (UInt32)Marshal.PtrToStructure(pTemp, typeof(UInt32));
				pDst.useAttribute[i] = false;
				if( tVal != 0 ){
					pDst.useAttribute[i] = true;
				}
				// Both pointers move 4 bytes per entry, matching each 4-byte read. With
				// attributeCnt 3, reads start at offsets 0, 4, 8 in both arrays.
				pTemp = new System.IntPtr(pTemp.ToInt32() + 0x4);
				pDst.attribute[i] = (UInt32)Marshal.PtrToStructure(pAttTemp, typeof(UInt32));
				pAttTemp = new System.IntPtr(pAttTemp.ToInt32() + 0x4);
			}
		}
		pDst.usePolicyArg = pIntSour.usePolicyArg;
		pDst.systemType = pIntSour.systemType;
		pDst.policyArg = pIntSour.policyArg;
		pDst.useAppBuf = pIntSour.useAppBuf;
		pDst.appBufSize = pIntSour.appBufSize;
		// appBufSize bytes are copied out of pAppBuf. With a size of 0 the appBuf field keeps its
		// previous value.
		if( pDst.appBufSize > 0 )
		{
			pDst.appBuf = new byte[pDst.appBufSize];
			Marshal.Copy(pIntSour.pAppBuf, pDst.appBuf, 0, (int)(pDst.appBufSize));
		}
		pDst.openParticipation = pIntSour.openParticipation;
		pDst.gatheringId = pIntSour.gatheringId;
		pDst.useDescription = pIntSour.useDescription;
		pDst.descriptionSize = pIntSour.descriptionSize;
		// descriptionSize counts UTF-16 units, not bytes, so a size of 4 reads 4 chars (8 bytes)
		// from pDescription. A size of zero gives an empty string without reading the pointer.
		if( pDst.descriptionSize <= 0 )
		{
			pDst.description = string.Empty;
		}
		else
		{
			pDst.description = Marshal.PtrToStringUni(pIntSour.pDescription, (int)(pDst.descriptionSize));
		}
		pDst.ownerPrincipalId = pIntSour.ownerPrincipalId;
		pDst.hostPrincipalId = pIntSour.hostPrincipalId;
		pDst.minParticipants = pIntSour.minParticipants;
		pDst.maxParticipants = pIntSour.maxParticipants;
		pDst.flag = pIntSour.flag;
	}

	private static void Matchmake_ExchangeSessionInt(ref IntPtr pDst, ref WUNP_MATCHMAKESESSION pSrc)
	{
		Int32 tSize;
		// This builds a native copy of pSrc and returns it through pDst. The caller owns the
		// struct block, both attribute arrays, the description block, and pAppBuf when appBufSize
		// is positive. Each caller frees them by reading the struct back from pDst.
		WUNP_MATCHMAKESESSION_INT pInstDst = new WUNP_MATCHMAKESESSION_INT();
		
		pInstDst.gameMode = pSrc.gameMode;
		pInstDst.attributeCnt = pSrc.attributeCnt;
		UInt32 tVal = 0;
		// Each attribute entry is a 4-byte word, so attributeCnt 3 allocates 12 bytes per array.
		// With 0, both arrays are still allocated at zero bytes, and callers free them
		// unconditionally. pSrc.useAttribute and pSrc.attribute need at least attributeCnt
		// entries, or indexing throws.
		tSize = 4 * (int)pInstDst.attributeCnt;
		pInstDst.pUseAttribute = Marshal.AllocHGlobal(tSize);
		pInstDst.pAttribute = Marshal.AllocHGlobal(tSize);
		IntPtr pTemp = new System.IntPtr(pInstDst.pUseAttribute.ToInt32());
		IntPtr pAttTemp = new System.IntPtr(pInstDst.pAttribute.ToInt32());
		for(int i = 0; i < (int)pInstDst.attributeCnt; i++){
			// tVal is reset on each pass so that a false flag writes 0 rather than the 1 left by
			// the previous entry.
			tVal = 0;
			if (pSrc.useAttribute[i] == true){
				tVal = 1;
			}
			Marshal.StructureToPtr(tVal, pTemp, false);
			pTemp = new System.IntPtr(pTemp.ToInt32() + 0x4);
			Marshal.StructureToPtr(pSrc.attribute[i], pAttTemp, false);
			pAttTemp = new System.IntPtr(pAttTemp.ToInt32() + 0x4);
		}
		pInstDst.usePolicyArg = pSrc.usePolicyArg;
		pInstDst.systemType = pSrc.systemType;
		pInstDst.policyArg = pSrc.policyArg;
		pInstDst.useAppBuf = pSrc.useAppBuf;
		pInstDst.appBufSize = pSrc.appBufSize;
		// pAppBuf is allocated only for a positive size. That is why every cleanup frees it under
		// the same appBufSize > 0 test.
		if (pInstDst.appBufSize > 0){
			pInstDst.pAppBuf = Marshal.AllocHGlobal((int)(pInstDst.appBufSize));
			Marshal.Copy(pSrc.appBuf, 0, pInstDst.pAppBuf, (int)(pInstDst.appBufSize));
		}
		pInstDst.openParticipation = pSrc.openParticipation;
		pInstDst.gatheringId = pSrc.gatheringId;
		pInstDst.useDescription = pSrc.useDescription;
		// The description block is always 512 bytes (256 UTF-16 units), whatever the length of the
		// string.
		tSize = sizeof(char) * 256;
		pInstDst.pDescription = Marshal.AllocHGlobal(tSize);
		// A terminator is appended before copying, so description "abc" copies 4 units and sets
		// descriptionSize to 4; the size includes the terminator. Copying stops at 256 units.
		string tStrDescription = pSrc.description + '\0';
		char[] tDescripAry = tStrDescription.ToCharArray();
		int tCopyLen = tDescripAry.Length;
		if( tCopyLen > 256 ){
			tCopyLen = 256;
		}
		Marshal.Copy(tDescripAry, 0, pInstDst.pDescription, tCopyLen);
		pInstDst.descriptionSize = (UInt32)(tCopyLen);
		pInstDst.ownerPrincipalId = pSrc.ownerPrincipalId;
		pInstDst.hostPrincipalId = pSrc.hostPrincipalId;
		pInstDst.minParticipants = pSrc.minParticipants;
		pInstDst.maxParticipants = pSrc.maxParticipants;
		pInstDst.flag = pSrc.flag;
		tSize = Marshal.SizeOf(pInstDst);
		// The struct block is allocated last, once every inner pointer is set. StructureToPtr uses
		// false because the fresh block holds no earlier structure to release.
		pDst = Marshal.AllocHGlobal(tSize);
		Marshal.StructureToPtr(pInstDst, pDst, false);
	}
	
	// 自動マッチメイキング
	public static bool Matchmake_AutoMatchmake(WUNP_MATCHMAKESESSION pSrcParam, ref WUNP_MATCHMAKESESSION pResult, ref byte[] pSessionKey, 
												string pStrMsg, ref UInt32 pNetErrCode, ref Int32 pReturnCode)
    {
		bool ret = false;
		int tSize;

		IntPtr pSrcAutoMathcmake;
		pSrcAutoMathcmake = new IntPtr();
		// pSrcParam is marshalled into its own native blocks, which are released at the end of
		// this method whatever the result.
		Matchmake_ExchangeSessionInt(ref pSrcAutoMathcmake, ref pSrcParam);

		// wrapで使うワーク
		int tAttrSize = Marshal.SizeOf(typeof(Int32)) * 6;
		// These zero-filled arrays only serve to clear the native result buffers below: 6
		// attribute words, MATCHMAKE_BUFFER_MAX_LENGTH app bytes and 256 description units.
		Int32[] tUseAttribute = new Int32[6];
		for(int i = 0; i < 6; i++){
			tUseAttribute[i] = 0;
		}
		int tAppBufSize = Marshal.SizeOf(typeof(byte)) * (int)MATCHMAKE_BUFFER_MAX_LENGTH;
		byte[] tAppBuf = new byte[(int)MATCHMAKE_BUFFER_MAX_LENGTH];
		for(int i = 0; i < MATCHMAKE_BUFFER_MAX_LENGTH; i++){
			tAppBuf[i] = 0;
		}
		int tDescSize = sizeof(char) * 256;
		char[] tDescription = new char[256];
		for(int i = 0; i < 256; i++){
			tDescription[i] = '\0';
		}

		// 結果格納バッファ確保
		WUNP_MATCHMAKESESSION_INT pTmpResult = new WUNP_MATCHMAKESESSION_INT();
		// The result struct gets preallocated, zeroed buffers for the native call to fill.
		// Matchmake_ExchangeSession later reads attributeCnt words from the 6-word arrays, so its
		// reads stay inside them only when the returned count is at most 6.
		pTmpResult.pUseAttribute = Marshal.AllocHGlobal(tAttrSize);
		Marshal.Copy(tUseAttribute, 0, pTmpResult.pUseAttribute, 6);
		pTmpResult.pAttribute = Marshal.AllocHGlobal(tAttrSize);
		Marshal.Copy(tUseAttribute, 0, pTmpResult.pAttribute, 6);
		pTmpResult.pAppBuf = Marshal.AllocHGlobal(tAppBufSize);
		Marshal.Copy(tAppBuf, 0, pTmpResult.pAppBuf, (int)MATCHMAKE_BUFFER_MAX_LENGTH);
		pTmpResult.pDescription = Marshal.AllocHGlobal(tDescSize);
		Marshal.Copy(tDescription, 0, pTmpResult.pDescription, 256);
		tSize = Marshal.SizeOf(typeof(WUNP_MATCHMAKESESSION_INT));
		IntPtr pTmpResultPtr = Marshal.AllocHGlobal(tSize);
		// StructureToPtr copies the pointer values, so the native result struct and pTmpResult
		// refer to the same four buffers. That is why the cleanup frees them through pTmpResult.
		Marshal.StructureToPtr(pTmpResult, pTmpResultPtr, false);
		
		// セッションキー格納バッファ確保
		for(int i = 0; i < 32; i++){
			// pSessionKey must hold at least 32 bytes. It is cleared here before the call, so its
			// earlier contents are gone even when the call returns false.
			pSessionKey[i] = 0;
		}
		tSize = Marshal.SizeOf(typeof(byte)) * 32;
		IntPtr pTmpSessionKey = Marshal.AllocHGlobal(tSize);
		Marshal.Copy(pSessionKey, 0, pTmpSessionKey, 32);
		
		// メッセージバッファ確保
		tSize = sizeof(char) * 256;
		IntPtr pTmpMsg = Marshal.AllocHGlobal(tSize);
		string tStrMsg = pStrMsg + '\0';
		char[] tMsgBuf = tStrMsg.ToCharArray();
		// The message buffer holds 256 UTF-16 units including the terminator. A longer message
		// is cut to fit, and the last unit is always a terminator.
		Marshal.Copy(tMsgBuf, 0, pTmpMsg, Math.Min(tMsgBuf.Length, 256));
		Marshal.WriteInt16(pTmpMsg, tSize - 2, 0);

		// 呼び出し
		ret = Matchmake_AutoMatchmakeInt(pSrcAutoMathcmake, pTmpResultPtr, pTmpSessionKey, pTmpMsg, ref pNetErrCode, ref pReturnCode);
		if (ret == true){
			// The result and the key are copied back only on success. On failure pResult keeps its
			// prior contents.
			Matchmake_ExchangeSession(ref pResult, pTmpResultPtr);
			Marshal.Copy(pTmpSessionKey, pSessionKey, 0, 32);
		}
		
		// free
		Marshal.FreeHGlobal(pTmpMsg);
		// pTmpResultPtr can be freed before its inner buffers because their addresses come from
		// pTmpResult, not from that block.
		Marshal.FreeHGlobal(pTmpSessionKey);
		Marshal.FreeHGlobal(pTmpResultPtr);
		Marshal.FreeHGlobal(pTmpResult.pDescription);
		Marshal.FreeHGlobal(pTmpResult.pAppBuf);
		Marshal.FreeHGlobal(pTmpResult.pAttribute);
		Marshal.FreeHGlobal(pTmpResult.pUseAttribute);

		WUNP_MATCHMAKESESSION_INT tmp;
		tmp = new WUNP_MATCHMAKESESSION_INT();
		// The marshalled input struct is read back to recover the inner pointers that
		// Matchmake_ExchangeSessionInt allocated. They are copied into tmp, so freeing the outer
		// block first does not lose them.
		tmp = (WUNP_MATCHMAKESESSION_INT)Marshal.PtrToStructure(pSrcAutoMathcmake, typeof(WUNP_MATCHMAKESESSION_INT));		 
		
		Marshal.FreeHGlobal(pSrcAutoMathcmake);
		Marshal.FreeHGlobal(tmp.pDescription);
		if( tmp.appBufSize > 0 ){
			Marshal.FreeHGlobal(tmp.pAppBuf);
		}
		Marshal.FreeHGlobal(tmp.pAttribute);
		Marshal.FreeHGlobal(tmp.pUseAttribute);
		return ret;
    }

	public static bool Matchmake_AutoMatchmakeAsync(WUNP_MATCHMAKESESSION pSrcParam, string pStrMsg, ref UInt32 asyncId)
    {
		// Issue rersult identifier
		bool ret;
		int tSize;

		IntPtr pSrcAutoMathcmake;
		pSrcAutoMathcmake = new IntPtr();
		// The async form builds no result or key buffers. The native call receives only the
		// marshalled session and the message.
		Matchmake_ExchangeSessionInt(ref pSrcAutoMathcmake, ref pSrcParam);

		// wrapで使うワーク
		// メッセージバッファ確保
		tSize = sizeof(char) * 256;
		IntPtr pTmpMsg = Marshal.AllocHGlobal(tSize);
		string tStrMsg = pStrMsg + '\0';
		char[] tMsgBuf = tStrMsg.ToCharArray();
		Marshal.Copy(tMsgBuf, 0, pTmpMsg, Math.Min(tMsgBuf.Length, 256));
		Marshal.WriteInt16(pTmpMsg, tSize - 2, 0);

		// 呼び出し
		asyncId = PublishAsyncId();
		// The id is issued after the inputs are marshalled and before the native call. It is
		// returned to the caller even when the call returns false.
		ret = Matchmake_AutoMatchmakeAsyncInt(pSrcAutoMathcmake, pTmpMsg, asyncId);
		if (ret == true){
		}
		
		// free
		Marshal.FreeHGlobal(pTmpMsg);

		WUNP_MATCHMAKESESSION_INT tmp;
		tmp = new WUNP_MATCHMAKESESSION_INT();
		tmp = (WUNP_MATCHMAKESESSION_INT)Marshal.PtrToStructure(pSrcAutoMathcmake, typeof(WUNP_MATCHMAKESESSION_INT));		 
		
		Marshal.FreeHGlobal(pSrcAutoMathcmake);
		Marshal.FreeHGlobal(tmp.pDescription);
		if( tmp.appBufSize > 0 ){
			Marshal.FreeHGlobal(tmp.pAppBuf);
		}
		Marshal.FreeHGlobal(tmp.pAttribute);
		Marshal.FreeHGlobal(tmp.pUseAttribute);
		return ret;
	}

	// 自動サーチマッチメイキング
	public static bool Matchmake_AutoSearchMatchmake(WUNP_MATCHMAKESEARCHCRITERIA pSearchParam, WUNP_MATCHMAKESESSION pCreateParam, 
														ref WUNP_MATCHMAKESESSION pResult, ref byte[] pSessionKey, string pStrMsg, ref UInt32 pNetErrCode, ref Int32 pReturnCode)
    {
		bool ret;
		int tSize;

		IntPtr pSearchAutoSearchMatchmake;
		pSearchAutoSearchMatchmake = new IntPtr();
		// The search criteria go through Matchmake_ExchangeSearchParamInt and the create
		// parameters through Matchmake_ExchangeSessionInt. Each yields a separately owned native
		// struct that is freed at the end.
		Matchmake_ExchangeSearchParamInt(ref pSearchAutoSearchMatchmake, ref pSearchParam);
		
		IntPtr pCreateAutoSearchMatchmake;
		pCreateAutoSearchMatchmake = new IntPtr();
		Matchmake_ExchangeSessionInt(ref pCreateAutoSearchMatchmake, ref pCreateParam);

		// wrapで使うワーク
		int tAttrSize = Marshal.SizeOf(typeof(Int32)) * 6;
		Int32[] tUseAttribute = new Int32[6];
		for(int i = 0; i < 6; i++){
			tUseAttribute[i] = 0;
		}
		int tAppBufSize = Marshal.SizeOf(typeof(byte)) * (int)MATCHMAKE_BUFFER_MAX_LENGTH;
		byte[] tAppBuf = new byte[MATCHMAKE_BUFFER_MAX_LENGTH];
		for(int i = 0; i < MATCHMAKE_BUFFER_MAX_LENGTH; i++){
			tAppBuf[i] = 0;
		}
		int tDescSize = sizeof(char) * 256;
		char[] tDescription = new char[256];
		for(int i = 0; i < 256; i++){
			tDescription[i] = '\0';
		}

		// 結果格納バッファ確保
		WUNP_MATCHMAKESESSION_INT pTmpResult = new WUNP_MATCHMAKESESSION_INT();
		pTmpResult.pUseAttribute = Marshal.AllocHGlobal(tAttrSize);
		Marshal.Copy(tUseAttribute, 0, pTmpResult.pUseAttribute, 6);
		pTmpResult.pAttribute = Marshal.AllocHGlobal(tAttrSize);
		Marshal.Copy(tUseAttribute, 0, pTmpResult.pAttribute, 6);
		pTmpResult.pAppBuf = Marshal.AllocHGlobal(tAppBufSize);
		Marshal.Copy(tAppBuf, 0, pTmpResult.pAppBuf, (int)MATCHMAKE_BUFFER_MAX_LENGTH);
		pTmpResult.pDescription = Marshal.AllocHGlobal(tDescSize);
		Marshal.Copy(tDescription, 0, pTmpResult.pDescription, 256);
		tSize = Marshal.SizeOf(typeof(WUNP_MATCHMAKESESSION_INT));
		IntPtr pTmpResultPtr = Marshal.AllocHGlobal(tSize);
		Marshal.StructureToPtr(pTmpResult, pTmpResultPtr, false);
		
		// セッションキー格納バッファ確保
		for(int i = 0; i < 32; i++){
			pSessionKey[i] = 0;
		}
		tSize = Marshal.SizeOf(typeof(byte)) * 32;
		IntPtr pTmpSessionKey = Marshal.AllocHGlobal(tSize);
		Marshal.Copy(pSessionKey, 0, pTmpSessionKey, 32);
		
		// メッセージバッファ確保
		tSize = sizeof(char) * 256;
		IntPtr pTmpMsg = Marshal.AllocHGlobal(tSize);
		string tStrMsg = pStrMsg + '\0';
		char[] tMsgBuf = tStrMsg.ToCharArray();
		Marshal.Copy(tMsgBuf, 0, pTmpMsg, Math.Min(tMsgBuf.Length, 256));
		Marshal.WriteInt16(pTmpMsg, tSize - 2, 0);

		// 呼び出し
		ret = Matchmake_AutoSearchMatchmakeInt(pSearchAutoSearchMatchmake, pCreateAutoSearchMatchmake, pTmpResultPtr, 
												pTmpSessionKey, pTmpMsg, ref pNetErrCode, ref pReturnCode);
		if (ret == true){
			Matchmake_ExchangeSession(ref pResult, pTmpResultPtr);
			Marshal.Copy(pTmpSessionKey, pSessionKey, 0, 32);
		}
		
		// free
		Marshal.FreeHGlobal(pTmpMsg);
		Marshal.FreeHGlobal(pTmpSessionKey);
		Marshal.FreeHGlobal(pTmpResultPtr);
		Marshal.FreeHGlobal(pTmpResult.pDescription);
		Marshal.FreeHGlobal(pTmpResult.pAppBuf);
		Marshal.FreeHGlobal(pTmpResult.pAttribute);
		Marshal.FreeHGlobal(pTmpResult.pUseAttribute);
		
		WUNP_MATCHMAKESEARCHCRITERIA_INT pInstSearch;
		pInstSearch = new WUNP_MATCHMAKESEARCHCRITERIA_INT();
		// The criteria struct is read back to recover its three attribute arrays, which are freed
		// only when attributeCnt is positive.
		pInstSearch = (WUNP_MATCHMAKESEARCHCRITERIA_INT)Marshal.PtrToStructure(pSearchAutoSearchMatchmake, typeof(WUNP_MATCHMAKESEARCHCRITERIA_INT));
		Marshal.FreeHGlobal(pSearchAutoSearchMatchmake);
		if( pInstSearch.attributeCnt > 0 ){
			Marshal.FreeHGlobal(pInstSearch.pAttribute1);
			Marshal.FreeHGlobal(pInstSearch.pAttribute0);
			Marshal.FreeHGlobal(pInstSearch.pAttributeType);
		}

		WUNP_MATCHMAKESESSION_INT tmp;
		tmp = new WUNP_MATCHMAKESESSION_INT();
		// The create-parameter blocks are released the same way as in the other matchmaking
		// wrappers, by reading the struct back to reach its inner pointers.
		tmp = (WUNP_MATCHMAKESESSION_INT)Marshal.PtrToStructure(pCreateAutoSearchMatchmake, typeof(WUNP_MATCHMAKESESSION_INT));		 
		
		Marshal.FreeHGlobal(pCreateAutoSearchMatchmake);
		Marshal.FreeHGlobal(tmp.pDescription);
		if( tmp.appBufSize > 0 ){
			Marshal.FreeHGlobal(tmp.pAppBuf);
		}
		Marshal.FreeHGlobal(tmp.pAttribute);
		Marshal.FreeHGlobal(tmp.pUseAttribute);
		return ret;
	}

	public static bool Matchmake_AutoSearchMatchmakeAsync(WUNP_MATCHMAKESEARCHCRITERIA pSearchParam, WUNP_MATCHMAKESESSION pCreateParam, 
														string pStrMsg, ref UInt32 asyncId)
    {
		// Issue rersult identifier
		bool ret;
		int tSize;

		IntPtr pSearchAutoSearchMatchmake;
		pSearchAutoSearchMatchmake = new IntPtr();
		// This builds the same two marshalled inputs as the blocking search, but no result or key
		// buffers.
		Matchmake_ExchangeSearchParamInt(ref pSearchAutoSearchMatchmake, ref pSearchParam);
		
		IntPtr pCreateAutoSearchMatchmake;
		pCreateAutoSearchMatchmake = new IntPtr();
		Matchmake_ExchangeSessionInt(ref pCreateAutoSearchMatchmake, ref pCreateParam);

		// wrapで使うワーク
		// メッセージバッファ確保
		tSize = sizeof(char) * 256;
		IntPtr pTmpMsg = Marshal.AllocHGlobal(tSize);
		string tStrMsg = pStrMsg + '\0';
		char[] tMsgBuf = tStrMsg.ToCharArray();
		Marshal.Copy(tMsgBuf, 0, pTmpMsg, Math.Min(tMsgBuf.Length, 256));
		Marshal.WriteInt16(pTmpMsg, tSize - 2, 0);

		// 呼び出し
		asyncId = PublishAsyncId();
		// asyncId is assigned before this call and reaches the caller whatever the call returns.
		// The inputs are freed right after it returns.
		ret = Matchmake_AutoSearchMatchmakeAsyncInt(pSearchAutoSearchMatchmake, pCreateAutoSearchMatchmake, pTmpMsg, asyncId);
		if (ret == true){
		}
		
		// free
		Marshal.FreeHGlobal(pTmpMsg);
		
		WUNP_MATCHMAKESEARCHCRITERIA_INT pInstSearch;
		pInstSearch = new WUNP_MATCHMAKESEARCHCRITERIA_INT();
		// Criteria cleanup mirrors the blocking form: the arrays are freed only when attributeCnt
		// is positive.
		pInstSearch = (WUNP_MATCHMAKESEARCHCRITERIA_INT)Marshal.PtrToStructure(pSearchAutoSearchMatchmake, typeof(WUNP_MATCHMAKESEARCHCRITERIA_INT));
		Marshal.FreeHGlobal(pSearchAutoSearchMatchmake);
		if( pInstSearch.attributeCnt > 0 ){
			Marshal.FreeHGlobal(pInstSearch.pAttribute1);
			Marshal.FreeHGlobal(pInstSearch.pAttribute0);
			Marshal.FreeHGlobal(pInstSearch.pAttributeType);
		}

		WUNP_MATCHMAKESESSION_INT tmp;
		tmp = new WUNP_MATCHMAKESESSION_INT();
		tmp = (WUNP_MATCHMAKESESSION_INT)Marshal.PtrToStructure(pCreateAutoSearchMatchmake, typeof(WUNP_MATCHMAKESESSION_INT));		 
		
		Marshal.FreeHGlobal(pCreateAutoSearchMatchmake);
		Marshal.FreeHGlobal(tmp.pDescription);
		if( tmp.appBufSize > 0 ){
			Marshal.FreeHGlobal(tmp.pAppBuf);
		}
		Marshal.FreeHGlobal(tmp.pAttribute);
		Marshal.FreeHGlobal(tmp.pUseAttribute);
		return ret;
	}

	// セッション作成
	public static bool Matchmake_CreateSession(WUNP_MATCHMAKESESSION pCreateParam, ref UInt32 pGatheringId, ref byte[] pSessionKey, string pStrMsg, ref UInt32 pNetErrCode, ref Int32 pReturnCode)
    {
		bool ret;
		int tSize;

		IntPtr pCreateSess;
		pCreateSess = new IntPtr();
		Matchmake_ExchangeSessionInt(ref pCreateSess, ref pCreateParam);

		// セッションキー格納バッファ確保
		for(int i = 0; i < 32; i++){
			pSessionKey[i] = 0;
		}
		tSize = Marshal.SizeOf(typeof(byte)) * 32;
		IntPtr pTmpSessionKey = Marshal.AllocHGlobal(tSize);
		Marshal.Copy(pSessionKey, 0, pTmpSessionKey, 32);
		
		// メッセージバッファ確保
		tSize = sizeof(char) * 256;
		IntPtr pTmpMsg = Marshal.AllocHGlobal(tSize);
		string tStrMsg = pStrMsg + '\0';
		char[] tMsgBuf = tStrMsg.ToCharArray();
		Marshal.Copy(tMsgBuf, 0, pTmpMsg, Math.Min(tMsgBuf.Length, 256));
		Marshal.WriteInt16(pTmpMsg, tSize - 2, 0);

		// 呼び出し
		ret = Matchmake_CreateSessionInt(pCreateSess, ref pGatheringId, pTmpSessionKey, pTmpMsg, ref pNetErrCode, ref pReturnCode);
		if (ret == true){
			
			Marshal.Copy(pTmpSessionKey, pSessionKey, 0, 32);
		}
		
		// free
		Marshal.FreeHGlobal(pTmpMsg);
		Marshal.FreeHGlobal(pTmpSessionKey);

		WUNP_MATCHMAKESESSION_INT tmp;
		tmp = new WUNP_MATCHMAKESESSION_INT();
		// The marshalled create struct is read back to recover and free the inner blocks allocated
		// by Matchmake_ExchangeSessionInt.
		tmp = (WUNP_MATCHMAKESESSION_INT)Marshal.PtrToStructure(pCreateSess, typeof(WUNP_MATCHMAKESESSION_INT));		 
		
		Marshal.FreeHGlobal(pCreateSess);
		Marshal.FreeHGlobal(tmp.pDescription);
		if( tmp.appBufSize > 0 ){
			Marshal.FreeHGlobal(tmp.pAppBuf);
		}
		Marshal.FreeHGlobal(tmp.pAttribute);
		Marshal.FreeHGlobal(tmp.pUseAttribute);
		return ret;
    }

	public static bool Matchmake_CreateSessionAsync(WUNP_MATCHMAKESESSION pCreateParam, string pStrMsg, ref UInt32 asyncId)
    {
		// Issue rersult identifier
		bool ret;
		int tSize;

		IntPtr pCreateSess;
		pCreateSess = new IntPtr();
		Matchmake_ExchangeSessionInt(ref pCreateSess, ref pCreateParam);

		// wrapで使うワーク
		// メッセージバッファ確保
		tSize = sizeof(char) * 256;
		IntPtr pTmpMsg = Marshal.AllocHGlobal(tSize);
		string tStrMsg = pStrMsg + '\0';
		char[] tMsgBuf = tStrMsg.ToCharArray();
		Marshal.Copy(tMsgBuf, 0, pTmpMsg, Math.Min(tMsgBuf.Length, 256));
		Marshal.WriteInt16(pTmpMsg, tSize - 2, 0);

		// 呼び出し
		asyncId = PublishAsyncId();
		// Only the marshalled session, the message and the issued id are passed. There is no key
		// buffer in the async form.
		ret = Matchmake_CreateSessionAsyncInt(pCreateSess, pTmpMsg, asyncId);
		if (ret == true){
		}
		
		// free
		Marshal.FreeHGlobal(pTmpMsg);

		WUNP_MATCHMAKESESSION_INT tmp;
		tmp = new WUNP_MATCHMAKESESSION_INT();
		tmp = (WUNP_MATCHMAKESESSION_INT)Marshal.PtrToStructure(pCreateSess, typeof(WUNP_MATCHMAKESESSION_INT));		 
		
		Marshal.FreeHGlobal(pCreateSess);
		Marshal.FreeHGlobal(tmp.pDescription);
		if( tmp.appBufSize > 0 ){
			Marshal.FreeHGlobal(tmp.pAppBuf);
		}
		Marshal.FreeHGlobal(tmp.pAttribute);
		Marshal.FreeHGlobal(tmp.pUseAttribute);
		return ret;
	}

	// セッションの更新
	public static bool Matchmake_UpdateSession( WUNP_MATCHMAKESESSION pUpdateParam, ref UInt32 pNetErrCode, ref Int32 pReturnCode)
    {
		bool ret;

		IntPtr pTmpUpdateParam;
		pTmpUpdateParam = new IntPtr();
		// Only the marshalled session is passed and nothing is copied back. Its native blocks are
		// freed below whatever the result.
		Matchmake_ExchangeSessionInt(ref pTmpUpdateParam, ref pUpdateParam);
		ret = Matchmake_UpdateSessionInt(pTmpUpdateParam, ref pNetErrCode, ref pReturnCode);
		if (ret == true){
		}
		
		WUNP_MATCHMAKESESSION_INT tmp;
		tmp = new WUNP_MATCHMAKESESSION_INT();
		tmp = (WUNP_MATCHMAKESESSION_INT)Marshal.PtrToStructure(pTmpUpdateParam, typeof(WUNP_MATCHMAKESESSION_INT));		 
		
		Marshal.FreeHGlobal(pTmpUpdateParam);
		Marshal.FreeHGlobal(tmp.pDescription);
		if( tmp.appBufSize > 0 ){
			Marshal.FreeHGlobal(tmp.pAppBuf);
		}
		Marshal.FreeHGlobal(tmp.pAttribute);
		Marshal.FreeHGlobal(tmp.pUseAttribute);
		return ret;
    }
}
