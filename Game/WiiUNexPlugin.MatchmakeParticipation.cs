/*
 * Wraps native matchmaking calls for joining and leaving sessions, opening and closing
 * participation, changing session attributes, the application buffer and privacy settings, listing
 * playing sessions and detailed participants, and moving ownership or host. Each wrapper copies
 * its managed arguments (strings, uint arrays, byte arrays, bools) into unmanaged memory, calls
 * the matching Int method, frees that memory, and returns the native call's bool. Async wrappers
 * first take an id from PublishAsyncId, write it to the ref asyncId and pass it to the native
 * call. The two synchronous queries build a native result structure of 128 zeroed slots, pass its
 * address, and on success turn it into managed structs through the Exchange helpers. Those helpers
 * read native structs with PtrToStructure and walk native arrays by moving a pointer forward one
 * struct size at a time.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;

public partial class WiiUNexPlugin : MonoBehaviour {

	// Method
	// 加入申請
	public static bool Matchmake_JoinSessionAsync(uint gatheringId, string pStrMsg, ref uint asyncId)
	{
		// Var
		Boolean	mBool = false;

		// Make memory
		Int32	bufSize;
		// The message buffer is sized from Marshal.SizeOf(Char) times 256 and lives only for this
		// call.
		IntPtr	pStrIptr;
		bufSize = Marshal.SizeOf(typeof(Char)) * 256;
		pStrIptr = Marshal.AllocHGlobal(bufSize);
		Char[]	cCopy = new Char[256];
		// Every slot starts as '\0', so whatever the message does not overwrite still reads as a
		// terminator.
		for(int i=0; i<256; ++i){
			cCopy[i] = (char)0x00;
		}
		Marshal.Copy(cCopy, 0, pStrIptr, 256);

		// A '\0' is appended so the text carries its own terminator. "hi" becomes 3 chars and all
		// 3 are copied.
		string tmpMsg = pStrMsg + '\0';
		cCopy = tmpMsg.ToCharArray();
		// At most 255 chars are copied. A 300-char message copies its first 255, and the last slot
		// keeps the zero written earlier.
		Marshal.Copy(cCopy, 0, pStrIptr, Math.Min(cCopy.Length, 255));
		
		// asyncId is assigned before the native call and stays set whatever the call returns.
		// Completion has to be matched by this id.
		asyncId = PublishAsyncId();
		mBool = Matchmake_JoinSessionAsyncInt(gatheringId, pStrIptr, asyncId);

		if(mBool){
		}

		// Free memory
		Marshal.FreeHGlobal(pStrIptr);

		return mBool;
	}

	// Method
	// セッションから抜ける
	public static bool Matchmake_EndParticipation(uint gatheringId, string pStrMsg, ref uint pNetErrCode, ref Int32 pReturnCode)
	{
		// Var
		Boolean	mBool = false;

		// Make memory
		Int32	bufSize;
		// Same message buffer setup as the async join: 256 slots zeroed, then the terminated text
		// is copied, capped at 255 chars.
		IntPtr	pStrIptr;
		bufSize = Marshal.SizeOf(typeof(Char)) * 256;
		pStrIptr = Marshal.AllocHGlobal(bufSize);
		Char[]	cCopy = new Char[256];
		for(int i=0; i<256; ++i){
			cCopy[i] = (char)0x00;
		}
		Marshal.Copy(cCopy, 0, pStrIptr, 256);
		
		string tmpMsg = pStrMsg + '\0';
		cCopy = tmpMsg.ToCharArray();
		Marshal.Copy(cCopy, 0, pStrIptr, Math.Min(cCopy.Length, 255));

		// The synchronous form reports native error details through pNetErrCode and pReturnCode by
		// ref, not through an async id.
		mBool = Matchmake_EndParticipationInt(gatheringId, pStrIptr, ref pNetErrCode, ref pReturnCode);

		if(mBool){
		}

		// Free memory
		Marshal.FreeHGlobal(pStrIptr);

		return mBool;
	}

	// Method
	//	セッションから抜ける(非同期版)
	public static bool Matchmake_EndParticipationAsync(uint gatheringId, string pStrMsg, ref uint asyncId)
	{
		// Var
		Boolean	mBool = false;
		
		// Make memory
		Int32	bufSize;
		// Same 256-slot message buffer as the synchronous leave.
		IntPtr	pStrIptr;
		bufSize = Marshal.SizeOf(typeof(Char)) * 256;
		pStrIptr = Marshal.AllocHGlobal(bufSize);
		Char[]	cCopy = new Char[256];
		for(int i=0; i<256; ++i){
			cCopy[i] = (char)0x00;
		}
		Marshal.Copy(cCopy, 0, pStrIptr, 256);
		
		string tmpMsg = pStrMsg + '\0';
		cCopy = tmpMsg.ToCharArray();
		Marshal.Copy(cCopy, 0, pStrIptr, Math.Min(cCopy.Length, 255));
		
		// The id is published first, so the caller holds it even when the native call returns
		// false.
		asyncId = PublishAsyncId();
		mBool = Matchmake_EndParticipationAsyncInt(gatheringId, pStrIptr, asyncId);

		if(mBool){
		}

		// Free memory
		Marshal.FreeHGlobal(pStrIptr);

		return mBool;
	
	}

	// Method
	//	参加受付開始(非同期版)
	public static bool Matchmake_OpenParticipationAsync(uint gatheringId, ref uint asyncId)
	{
		// Var
		Boolean	mBool = false;
		
		// Takes no buffer: only the gathering id and a fresh async id are passed.
		asyncId = PublishAsyncId();
		mBool = Matchmake_OpenParticipationAsyncInt(gatheringId, asyncId);

		if(mBool){
		}

		return mBool;
	}
	
	// Method
	//	参加受付中止(非同期版)
	public static bool Matchmake_CloseParticipationAsync(uint gatheringId, ref uint asyncId)
	{	
		// Var
		Boolean	mBool = false;
		
		// Same shape as opening participation: a published id and the gathering id, with nothing
		// to marshal.
		asyncId = PublishAsyncId();
		mBool = Matchmake_CloseParticipationAsyncInt(gatheringId, asyncId);

		if(mBool){
		}
		
		return mBool;
	}
	
	// Method
	//	オンラインセッション破棄(非同期版)
	public static bool Matchmake_UnregisterGatheringAsync(uint gatheringId, ref uint asyncId)
	{
		// Var
		Boolean	mBool = false;
		
		// The async id comes from the shared PublishAsyncId counter, like every other async
		// wrapper here.
		asyncId = PublishAsyncId();
		mBool = Matchmake_UnregisterGatheringAsyncInt(gatheringId, asyncId);

		if(mBool){
		}

		return mBool;
	}
	
	// Method
	//	プレイ中のセッション書き換え(非同期版)
	public static bool Matchmake_ModifyMatchmakeSessionAttributeAsync(uint gatheringId, uint attribIndex, uint newValue, ref uint asyncId)
	{
		// Var
		Boolean	mBool = false;
		
		asyncId = PublishAsyncId();
		// The attribute index and new value go through as plain uints, with no unmanaged copy.
		mBool = Matchmake_ModifyMatchmakeSessionAttributeAsyncInt(gatheringId, attribIndex, newValue, asyncId);

		if(mBool){
		}

		return mBool;
	}
	
	// Method
	//	プレイ中のセッション書き換え
	public static bool Matchmake_UpdateMatchmakeSessionAttribute(uint gatheringId, uint[] attributes, ref uint pNetErrCode, ref Int32 pReturnCode)
	{
		// Var
		Boolean	mBool = false;
		
		// Space for six UInt32 values, 24 bytes. attributes must hold at least six elements, or
		// indexing throws inside the loop before the native call.
		Int32 bufSize = Marshal.SizeOf(typeof(UInt32)) * 6;
		IntPtr pWkBuf = Marshal.AllocHGlobal(bufSize);
		
		IntPtr pTemp = new IntPtr(pWkBuf.ToInt32());
		
		for(int i=0; i<6; i++){
			// Each boxed uint is written as 4 bytes and the pointer moves 4, so the six values end
			// up packed back to back.
			Marshal.StructureToPtr(attributes[i],pTemp,false);
			pTemp = new IntPtr(pTemp.ToInt32() + 4);
		}
		
		mBool = Matchmake_UpdateMatchmakeSessionAttributeInt(gatheringId, pWkBuf, ref pNetErrCode, ref pReturnCode);

		if(mBool){
		}

		// Free memory
		Marshal.FreeHGlobal(pWkBuf);

		
		return mBool;
	}
	
	// Method
	//	プレイ中のセッション書き換え(非同期版)
	public static bool Matchmake_UpdateMatchmakeSessionAttributeAsync(uint gatheringId, uint[] attributes, ref uint asyncId)
	{
		// Var
		Boolean	mBool = false;
		
		// Same six-value packing as the synchronous form, followed by a published async id.
		Int32 bufSize = Marshal.SizeOf(typeof(UInt32)) * 6;
		IntPtr pWkBuf = Marshal.AllocHGlobal(bufSize);
		
		IntPtr pTemp = new IntPtr(pWkBuf.ToInt32());
		
		for(int i=0; i<6; i++){
			Marshal.StructureToPtr(attributes[i],pTemp,false);
			pTemp = new IntPtr(pTemp.ToInt32() + 4);
		}
		
		asyncId = PublishAsyncId();
		mBool = Matchmake_UpdateMatchmakeSessionAttributeAsyncInt(gatheringId, pWkBuf, asyncId);

		if(mBool){
		}

		// Free memory
		Marshal.FreeHGlobal(pWkBuf);

		
		
		return mBool;
	}
	
	// Method
	//	アプリケーション固有の情報書き換え
	public static bool Matchmake_UpdateApplicationBuffer(uint gatheringId, byte[] pBuf, uint bufLen, ref uint pNetErrCode, ref Int32 pReturnCode)
	{	
		// Var
		Boolean	mBool = false;
		
		// bufLen bytes are allocated and the first bufLen bytes of pBuf are copied. pBuf must be
		// at least that long, or Marshal.Copy throws.
		Int32 bufSize = Marshal.SizeOf(typeof(Byte)) * (int)bufLen;
		IntPtr pWkBuf = Marshal.AllocHGlobal(bufSize);

		Marshal.Copy(pBuf, 0, pWkBuf, (int)bufLen);
		
		// bufLen is passed along with the pointer so the native side gets the length of the copied
		// data.
		mBool = Matchmake_UpdateApplicationBufferInt(gatheringId, pWkBuf, bufLen, ref pNetErrCode, ref pReturnCode);
		
		if(mBool){
		}

		// Free memory
		Marshal.FreeHGlobal(pWkBuf);

		return mBool;
	
	}

	// Method
	//	アプリケーション固有の情報書き換え(非同期版)
	public static bool Matchmake_UpdateApplicationBufferAsync(uint gatheringId, byte[] pBuf, uint bufLen, ref uint asyncId)
	{	
		// Var
		Boolean	mBool = false;
		
		// Same copy as the synchronous form. Here the length travels with the async id.
		Int32 bufSize = Marshal.SizeOf(typeof(Byte)) * (int)bufLen;
		IntPtr pWkBuf = Marshal.AllocHGlobal(bufSize);
		
		Marshal.Copy(pBuf, 0, pWkBuf, (int)bufLen);
		
		asyncId = PublishAsyncId();
		mBool = Matchmake_UpdateApplicationBufferAsyncInt(gatheringId, pWkBuf, bufLen, asyncId);
		
		if(mBool){
		}

		// Free memory
		Marshal.FreeHGlobal(pWkBuf);

		return mBool;
	}

	// Method
	//	プライバシー設定更新
	public static bool Matchmake_UpdatePrivacySetting(bool onlineStatus, bool participation, ref uint pNetErrCode, ref Int32 pReturnCode)
	{
		// Var
		Boolean	mBool = false;
		
		// Both bools become UInt32 flags, 1 for true and 0 for false, to match the native
		// parameters.
		UInt32	onlineSts = 0;
		if(onlineStatus == true){
			onlineSts = 1;
		}
		
		UInt32	part = 0;
		if(participation == true){
			part = 1;
		}
		
		mBool = Matchmake_UpdatePrivacySettingInt(onlineSts, part, ref pNetErrCode, ref pReturnCode);

		if(mBool){
		}
		
		return mBool;
	}
	
	// Method
	//	プライバシー設定更新(非同期版)
	public static bool Matchmake_UpdatePrivacySettingAsync(bool onlineStatus, bool participation, ref uint asyncId)
	{
		// Var
		Boolean	mBool = false;
		
		// Same 0/1 conversion as the synchronous privacy update.
		UInt32	onlineSts = 0;
		if(onlineStatus == true){
			onlineSts = 1;
		}
		
		UInt32	part = 0;
		if(participation == true){
			part = 1;
		}
		
		asyncId = PublishAsyncId();
		mBool = Matchmake_UpdatePrivacySettingAsyncInt(onlineSts, part, asyncId);

		if(mBool){
		}
		
		return mBool;
	}
	
	// Method
	//	プレイ中のセッション情報のデータを変換
	public static void Matchmake_ExchangePlayingSession(ref WUNP_MATCHMAKEPLAYINGSESSIONRESULT pDst, IntPtr pSrc)
	{
		// Reads the native result header, which holds the entry count and a pointer to a
		// contiguous array of playing-session records.
		WUNP_MATCHMAKEPLAYINGSESSIONRESULT_INT	nativeResult;
		nativeResult = new WUNP_MATCHMAKEPLAYINGSESSIONRESULT_INT();
		nativeResult = (WUNP_MATCHMAKEPLAYINGSESSIONRESULT_INT)Marshal.PtrToStructure(pSrc, typeof(WUNP_MATCHMAKEPLAYINGSESSIONRESULT_INT));

		WUNP_MATCHMAKEPLAYINGSESSION_INT	playingSessionWk;
		playingSessionWk = new WUNP_MATCHMAKEPLAYINGSESSION_INT();
		// The record size is the stride used to step from one native record to the next.
		int sizeofSession = Marshal.SizeOf(typeof(WUNP_MATCHMAKEPLAYINGSESSION_INT));
		
		pDst.count = nativeResult.count;
		// The managed array is sized from count. A count of 0 gives an empty array and skips the
		// loop.
		pDst.result = new WUNP_MATCHMAKEPLAYINGSESSION[pDst.count];
		
		IntPtr pTemp = nativeResult.pResult;
		for(int i=0; i<pDst.count; ++i){
			// Each record yields a principal id plus a pointer to a session struct, which
			// Matchmake_ExchangeSession converts in place. Record i is read at pResult + i *
			// stride.
			playingSessionWk = (WUNP_MATCHMAKEPLAYINGSESSION_INT)Marshal.PtrToStructure(pTemp, typeof(WUNP_MATCHMAKEPLAYINGSESSION_INT));
			pDst.result[i].principalId = playingSessionWk.principalId;
			Matchmake_ExchangeSession(ref pDst.result[i].session, playingSessionWk.pSession);
			pTemp = new IntPtr(pTemp.ToInt32() + sizeofSession);
		}
	}

	// Method
	//	プレイ中のセッション情報を取得
	public static bool Matchmake_GetPlayingSession(ref uint[] pPrincipalIdList, uint principalIdListCount, ref WUNP_MATCHMAKEPLAYINGSESSIONRESULT pResult, ref uint pNetErrCode, ref Int32 pReturnCode)
	{
		// Var
		Boolean	mBool = false;

		// The principal ids are packed as consecutive 4-byte values. pPrincipalIdList must hold at
		// least principalIdListCount entries.
		Int32 bufSize = Marshal.SizeOf(typeof(UInt32)) * (int)principalIdListCount;
		IntPtr pPrincipalIdListBuf = Marshal.AllocHGlobal(bufSize);
		
		IntPtr pTemp = new IntPtr(pPrincipalIdListBuf.ToInt32());
		
		int i;
		for(i=0; i<principalIdListCount; ++i){
			Marshal.StructureToPtr(pPrincipalIdList[i],pTemp,false);
			pTemp = new IntPtr(pTemp.ToInt32() + 4);
		}
		
		// メモリ確保
		int nResult = 128;	// 最大接続人数
		
		// WUNP_MATCHMAKEPLAYINGSESSIONRESULT 
		WUNP_MATCHMAKEPLAYINGSESSIONRESULT_INT pPlayingSession;
		pPlayingSession = new WUNP_MATCHMAKEPLAYINGSESSIONRESULT_INT();
		// The header's count is preset to the 128 slots allocated below, so it describes the
		// capacity of the array it points to.
		pPlayingSession.count = (uint)nResult;
		
		// exchange to WUNP_MATCHMAKEPLAYINGSESSIONRESULT
		WUNP_MATCHMAKEPLAYINGSESSION_INT[] pPlayingSessionResult = new WUNP_MATCHMAKEPLAYINGSESSION_INT[nResult];
		int size = Marshal.SizeOf(typeof(WUNP_MATCHMAKEPLAYINGSESSION_INT));
		
		// One contiguous block holds all 128 playing-session records.
		pPlayingSession.pResult = Marshal.AllocHGlobal(size * nResult);

		int			sizeOfInt = Marshal.SizeOf(typeof(Int32));
		int			sizeOfByte = Marshal.SizeOf(typeof(byte));
		int			sizeOfChar = sizeof(char);
		
		// Each session gets six Int32 slots for its use flags and six for its attribute values,
		// zero-filled from nAttributeDummy.
		Int32 nAttributeSize = sizeOfInt * 6;
		int[] nAttributeDummy = new int[6];
		for (int i2 = 0; i2 < 6; i2++)
		{nAttributeDummy[i2] = 0;}
		
		// Each session's application buffer is MATCHMAKE_BUFFER_MAX_LENGTH bytes, zero-filled.
		Int32 nAppBufSize = sizeOfByte * (int)MATCHMAKE_BUFFER_MAX_LENGTH;
		Byte[] nAppBufDummy = new Byte[MATCHMAKE_BUFFER_MAX_LENGTH];
		for (int j2 = 0; j2 < MATCHMAKE_BUFFER_MAX_LENGTH; j2++)
		{nAppBufDummy[j2] = 0;}
		
		// The description buffer is 256 chars, 512 bytes since sizeof(char) is 2, filled with
		// '\0'.
		Int32 nDescSize = sizeOfChar * 256;
		Char[] nDescDummy = new Char[256];
		for (int k = 0; k < 256; k++)
		{nDescDummy[k] = '\0';}

		pTemp = new IntPtr(pPlayingSession.pResult.ToInt32());

		WUNP_MATCHMAKESESSION_INT[] pSessionResult = new WUNP_MATCHMAKESESSION_INT[nResult];
		int sizeofSession = Marshal.SizeOf(typeof(WUNP_MATCHMAKESESSION_INT));	
		// For each slot, four zeroed sub-buffers go into a session struct. That struct is copied
		// into its own unmanaged block, and the block's pointer goes into the playing-session
		// record. The record is then written at slot i3 of the array.
		for (int i3 = 0; i3 < nResult; i3++) {
			// The principal id is preset to the slot index, 0 to 127.
			pPlayingSessionResult[i3].principalId = (uint)i3;

			pSessionResult[i3].pUseAttribute = Marshal.AllocHGlobal(nAttributeSize);
			Marshal.Copy(nAttributeDummy, 0, pSessionResult[i3].pUseAttribute, 6);
			pSessionResult[i3].pAttribute = Marshal.AllocHGlobal(nAttributeSize);
			Marshal.Copy(nAttributeDummy, 0, pSessionResult[i3].pAttribute, 6);
			pSessionResult[i3].pAppBuf = Marshal.AllocHGlobal(nAppBufSize);
			Marshal.Copy(nAppBufDummy, 0, pSessionResult[i3].pAppBuf, (int)MATCHMAKE_BUFFER_MAX_LENGTH);
			pSessionResult[i3].pDescription = Marshal.AllocHGlobal(nDescSize);
			Marshal.Copy(nDescDummy, 0, pSessionResult[i3].pDescription, 256);

			pPlayingSessionResult[i3].pSession = Marshal.AllocHGlobal(sizeofSession);
			// The managed arrays keep the same pointers that are written into native memory, and
			// the cleanup loop below frees them through those pointers.
			Marshal.StructureToPtr(pSessionResult[i3], pPlayingSessionResult[i3].pSession, false);
				
			Marshal.StructureToPtr(pPlayingSessionResult[i3], pTemp, false);
			pTemp = new IntPtr(pTemp.ToInt32() + size);
			
		}

		// The header itself goes into its own block, and that block's address is what the native
		// call receives.
		size = Marshal.SizeOf(typeof(WUNP_MATCHMAKEPLAYINGSESSIONRESULT_INT));
		IntPtr pPlayingSessionBuf = Marshal.AllocHGlobal(size);
		Marshal.StructureToPtr(pPlayingSession, pPlayingSessionBuf, false);
		
		mBool = Matchmake_GetPlayingSessionInt(pPrincipalIdListBuf, principalIdListCount, pPlayingSessionBuf, ref pNetErrCode, ref pReturnCode);

		if(mBool){
			// Conversion into pResult happens only on success. On failure pResult is left as the
			// caller passed it.
			Matchmake_ExchangePlayingSession(ref pResult, pPlayingSessionBuf);
		}

		// free memori
		Marshal.FreeHGlobal( pPlayingSessionBuf );
		
		// free memory unmanaged
		for( int k=nResult-1; k >= 0; --k ){
			// All per-slot blocks, the record array and the id list are released whether or not
			// the call succeeded.
			Marshal.FreeHGlobal( pPlayingSessionResult[k].pSession );
			Marshal.FreeHGlobal( pSessionResult[k].pDescription );
			Marshal.FreeHGlobal( pSessionResult[k].pAppBuf );
			Marshal.FreeHGlobal( pSessionResult[k].pAttribute );
			Marshal.FreeHGlobal( pSessionResult[k].pUseAttribute );
		}
		Marshal.FreeHGlobal( pPlayingSession.pResult );
		Marshal.FreeHGlobal( pPrincipalIdListBuf );
		
		return mBool;
	}

	// Method
	//	プレイ中のセッション情報を取得(非同期版)
	public static bool Matchmake_GetPlayingSessionAsync(ref uint[] pPrincipalIdList, uint principalIdListCount, ref uint asyncId)
	{
		// Var
		Boolean	mBool = false;

		// Same id-list packing as the synchronous query. No result buffer is built, and the list
		// is freed once the call returns.
		Int32 bufSize = Marshal.SizeOf(typeof(UInt32)) * (int)principalIdListCount;
		IntPtr pPrincipalIdListBuf = Marshal.AllocHGlobal(bufSize);
		
		IntPtr pTemp = new IntPtr(pPrincipalIdListBuf.ToInt32());
		
		int i;
		for(i=0; i<principalIdListCount; ++i){
			Marshal.StructureToPtr(pPrincipalIdList[i],pTemp,false);
			pTemp = new IntPtr(pTemp.ToInt32() + 4);
		}
		
		asyncId = PublishAsyncId();
		mBool = Matchmake_GetPlayingSessionAsyncInt(pPrincipalIdListBuf, principalIdListCount, asyncId);

		if(mBool){
		}

		// Free memory
		Marshal.FreeHGlobal(pPrincipalIdListBuf);
		
		return mBool;
	}

	// Method
	//	参加者の詳細情報をexchangeに変換
	public static void Matchmake_ExchangeParticipantDetails(ref WUNP_MATCHMAKEPARTICIPANTDETAILS pDst, IntPtr pSrc)
	{

		// Copies a native participant record. Name and message are read as UTF-16 using their own
		// length fields as char counts.
		WUNP_MATCHMAKEPARTICIPANTDETAILS_INT	nativeDetails;
		nativeDetails = new WUNP_MATCHMAKEPARTICIPANTDETAILS_INT();
		nativeDetails = (WUNP_MATCHMAKEPARTICIPANTDETAILS_INT)Marshal.PtrToStructure(pSrc, typeof(WUNP_MATCHMAKEPARTICIPANTDETAILS_INT));
		
		pDst.principalId = nativeDetails.principalId;
		pDst.nameLen  =nativeDetails.nameLen;
		// A zero name length gives an empty string and does not dereference pName.
		if(nativeDetails.nameLen <= 0){
			pDst.name = string.Empty;
		}
		else{
			pDst.name = Marshal.PtrToStringUni(nativeDetails.pName, (int)nativeDetails.nameLen);
		}
		pDst.msgLen = nativeDetails.msgLen;
		// The message follows the same rule: zero length gives string.Empty.
		if(nativeDetails.msgLen <= 0){
			pDst.msg = string.Empty;
		}
		else{
			pDst.msg = Marshal.PtrToStringUni(nativeDetails.pMsg, (int)nativeDetails.msgLen);
		}
	}

	// Method
	//	検索結果に詳細情報を加えたデータをexchangeに変換
	public static void Matchmake_ExchangeGetDetailParticipant(ref WUNP_MATCHMAKEGETDETAILPARTICIPANTSRESULT pDst, IntPtr pSrc)
	{
		// The native participant record size is the stride through the result array.
		int sizeofparticipantdetails = Marshal.SizeOf(typeof(WUNP_MATCHMAKEPARTICIPANTDETAILS_INT));

		WUNP_MATCHMAKEGETDETAILPARTICIPANTSRESULT_INT	nativeResult;
		nativeResult = new WUNP_MATCHMAKEGETDETAILPARTICIPANTSRESULT_INT();
		
		nativeResult = (WUNP_MATCHMAKEGETDETAILPARTICIPANTSRESULT_INT)Marshal.PtrToStructure(pSrc, typeof(WUNP_MATCHMAKEGETDETAILPARTICIPANTSRESULT_INT));
		
		pDst.count = nativeResult.count;
		pDst.result = new WUNP_MATCHMAKEPARTICIPANTDETAILS[pDst.count];
		
		IntPtr detailPtr = nativeResult.pResult;
		
		// Entry i is read at pResult + i * stride and converted by
		// Matchmake_ExchangeParticipantDetails.
		for(int i=0; i<pDst.count; ++i){
			Matchmake_ExchangeParticipantDetails(ref pDst.result[i], detailPtr);
			detailPtr = new IntPtr(detailPtr.ToInt32() + sizeofparticipantdetails);
		}
	}
	
	// Method
	//	参加者の一覧と詳細情報を取得
	public static bool Matchmake_GetDetailedParticipants(uint gatheringId, ref WUNP_MATCHMAKEGETDETAILPARTICIPANTSRESULT pResult, ref uint pNetErrCode, ref Int32 pReturnCode, bool onlyActive = true)
	{
		// Var
		Boolean	mBool = false;

		// メモリ確保
		int nResult = 128;	// 最大接続人数
		// Builds 128 participant slots. Each slot gets a zeroed name buffer and a zeroed message
		// buffer.
		Int32 bufSize;
		
		// WUNP_MATCHMAKEGETDETAILPARTICIPANTSRESULT 
		WUNP_MATCHMAKEGETDETAILPARTICIPANTSRESULT_INT pParticipantDetails;
		pParticipantDetails = new WUNP_MATCHMAKEGETDETAILPARTICIPANTSRESULT_INT();
		pParticipantDetails.count = (uint)nResult;

		// exchange to WUNP_MATCHMAKEPARTICIPANTDETAILS
		WUNP_MATCHMAKEPARTICIPANTDETAILS_INT[] pMatchmakeSessionPart = new WUNP_MATCHMAKEPARTICIPANTDETAILS_INT[nResult];

		int size = Marshal.SizeOf(typeof(WUNP_MATCHMAKEPARTICIPANTDETAILS_INT));
		
		bufSize = size * nResult;
		pParticipantDetails.pResult = Marshal.AllocHGlobal(bufSize);

		IntPtr detailPtr = new IntPtr(pParticipantDetails.pResult.ToInt32());

		for( int i = 0; i < nResult; i++ ){
			// nameLen is preset to 256, the capacity of the name buffer allocated for this slot.
			pMatchmakeSessionPart[i].nameLen = 256u;
			bufSize = Marshal.SizeOf(typeof(Char)) * (int)pMatchmakeSessionPart[i].nameLen;
			pMatchmakeSessionPart[i].pName = Marshal.AllocHGlobal(bufSize);
			Char[]	pNameCopy = new Char[pMatchmakeSessionPart[i].nameLen];
			for(int j=0; j<pMatchmakeSessionPart[i].nameLen; ++j){
				pNameCopy[j] = (char)0x00;
			}
			Marshal.Copy(pNameCopy, 0, pMatchmakeSessionPart[i].pName, (int)pMatchmakeSessionPart[i].nameLen);

			// msgLen is likewise preset to 256 for the message buffer.
			pMatchmakeSessionPart[i].msgLen = 256u;
			bufSize = Marshal.SizeOf(typeof(Char)) * (int)pMatchmakeSessionPart[i].msgLen;
			pMatchmakeSessionPart[i].pMsg = Marshal.AllocHGlobal(bufSize);
			pNameCopy = new Char[pMatchmakeSessionPart[i].msgLen];
			for(int j=0; j<pMatchmakeSessionPart[i].msgLen; ++j){
				pNameCopy[j] = (char)0x00;
			}
			Marshal.Copy(pNameCopy, 0, pMatchmakeSessionPart[i].pMsg, (int)pMatchmakeSessionPart[i].msgLen);
			
			// The slot record, holding both buffer pointers and lengths, is written at slot i of
			// the contiguous array.
			Marshal.StructureToPtr(pMatchmakeSessionPart[i],detailPtr,false);
			detailPtr = new IntPtr(detailPtr.ToInt32() + size);
		}
		
		size = Marshal.SizeOf(typeof(WUNP_MATCHMAKEGETDETAILPARTICIPANTSRESULT_INT));
		IntPtr pParticipantDetailsBuf = Marshal.AllocHGlobal(size);
		// The header, with count 128 and the array pointer, is marshaled into its own block whose
		// address goes to the native call.
		Marshal.StructureToPtr(pParticipantDetails, pParticipantDetailsBuf, false);
		
		// onlyActive, which defaults to true, becomes the option flag 1. False sends 0.
		uint optionFlag = 0;
		if(onlyActive==true)
		{
			optionFlag = 1;
		}
		
		mBool = Matchmake_GetDetailedParticipantsInt(gatheringId, pParticipantDetailsBuf, ref pNetErrCode, ref pReturnCode, optionFlag);
		
		if(mBool){
			// pResult is filled only on success. Every block is then freed on both outcomes.
			Matchmake_ExchangeGetDetailParticipant(ref pResult, pParticipantDetailsBuf);
		}

		Marshal.FreeHGlobal(pParticipantDetailsBuf);
		
		for ( int i=nResult-1; i >= 0; --i ) {
			Marshal.FreeHGlobal(pMatchmakeSessionPart[i].pMsg);
			Marshal.FreeHGlobal(pMatchmakeSessionPart[i].pName);
		}
		Marshal.FreeHGlobal(pParticipantDetails.pResult);
		
		return mBool;
	}
	
	// Method
	//	参加者の一覧と詳細情報を取得(非同期版)
	public static bool Matchmake_GetDetailedParticipantsAsync(uint gatheringId, bool onlyActive, ref uint asyncId)
	{
		// Var
		Boolean	mBool = false;
		
		// The same onlyActive to 0/1 mapping is used for the async form.
		uint optionFlag = 0;
		if(onlyActive==true)
		{
			optionFlag = 1;
		}
		asyncId = PublishAsyncId();
		mBool = Matchmake_GetDetailedParticipantsAsyncInt(gatheringId, optionFlag, asyncId);
		if(mBool){
		}
		
		return mBool;
	}
	
	// Method
	//	オーナーをマイグレーション
	public static bool Matchmake_MigrateGatheringOwnership(uint gatheringId, ref uint[] pPrincipalIdList, uint principalIdListCount, ref uint pNetErrCode, ref Int32 pReturnCode)
	{
		// Var
		Boolean	mBool = false;
		
		// The candidate principal ids are packed as 4-byte values. The list needs at least
		// principalIdListCount entries.
		Int32 bufSize = Marshal.SizeOf(typeof(UInt32)) * (int)principalIdListCount;
		IntPtr pPrincipalIdListBuf = Marshal.AllocHGlobal(bufSize);
		
		IntPtr pTemp = new IntPtr(pPrincipalIdListBuf.ToInt32());
		
		int i;
		for(i=0; i<principalIdListCount; ++i){
			Marshal.StructureToPtr(pPrincipalIdList[i],pTemp,false);
			pTemp = new IntPtr(pTemp.ToInt32() + 4);
		}
		
		mBool = Matchmake_MigrateGatheringOwnershipInt(gatheringId, pPrincipalIdListBuf, principalIdListCount, ref pNetErrCode, ref pReturnCode);
		
		if(mBool){
		}

		// Free memory
		Marshal.FreeHGlobal(pPrincipalIdListBuf);
		
		return mBool;
	
	}

	// Method
	//	オーナーをマイグレーション(非同期版)
	public static bool Matchmake_MigrateGatheringOwnershipAsync(uint gatheringId, ref uint[] pPrincipalIdList, uint principalIdListCount, ref uint asyncId)
	{
		// Var
		Boolean	mBool = false;
		
		// Same id-list packing as the synchronous migration, freed once the call returns.
		Int32 bufSize = Marshal.SizeOf(typeof(UInt32)) * (int)principalIdListCount;
		IntPtr pPrincipalIdListBuf = Marshal.AllocHGlobal(bufSize);
		
		IntPtr pTemp = new IntPtr(pPrincipalIdListBuf.ToInt32());
		
		int i;
		for(i=0; i<principalIdListCount; ++i){
			Marshal.StructureToPtr(pPrincipalIdList[i],pTemp,false);
			pTemp = new IntPtr(pTemp.ToInt32() + 4);
		}
		
		asyncId = PublishAsyncId();
		mBool = Matchmake_MigrateGatheringOwnershipAsyncInt(gatheringId, pPrincipalIdListBuf, principalIdListCount, asyncId);
		
		if(mBool){
		}

		// Free memory
		Marshal.FreeHGlobal(pPrincipalIdListBuf);
		
		return mBool;

	}

	// Method
	//	ホストマイグレーション発動(非同期版)
	public static bool Matchmake_UpdateSessionHostAsync(uint gatheringId, ref uint asyncId)
	{
		// Var
		Boolean	mBool = false;

		// Needs only the gathering id and a fresh async id.
		asyncId = PublishAsyncId();
		mBool = Matchmake_UpdateSessionHostAsyncInt(gatheringId, asyncId);
		
		if(mBool){
		}

		return mBool;
	}

	// Method
	//	セッション詳細情報データ交換
	public static void Matchmake_ExchangePersistent(ref WUNP_MATCHMAKEPERSISTENT pDst, IntPtr pSrc)
	{
		// Copies a native persistent gathering description into the managed struct field by field,
		// converting 0/nonzero flags to bools.
		WUNP_MATCHMAKEPERSISTENT_INT nativeGathering;
		nativeGathering = new WUNP_MATCHMAKEPERSISTENT_INT();
		nativeGathering = (WUNP_MATCHMAKEPERSISTENT_INT)Marshal.PtrToStructure(pSrc, typeof(WUNP_MATCHMAKEPERSISTENT_INT));
		
		pDst.persistentType = nativeGathering.persistentType;
		
		// The password is read only when usePassword is nonzero. passwordSize is its length in
		// chars.
		if(nativeGathering.usePassword == 0)
		{
			pDst.usePassword = false;
			pDst.password = string.Empty;
			pDst.passwordSize = 0;
		}
		else
		{
			pDst.usePassword = true;
			pDst.passwordSize = nativeGathering.passwordSize;
			if(pDst.passwordSize <= 0){
				pDst.password = string.Empty;
			}
			else{
				pDst.password = Marshal.PtrToStringUni(nativeGathering.pPassword, (int)pDst.passwordSize);
			}
		}
		
		pDst.attributeCnt = nativeGathering.attributeCnt;
		
		// When attributeCnt is 0, useAttribute and attribute are not reassigned and keep their
		// previous values in pDst.
		if(pDst.attributeCnt > 0)
		{
			uint	work = 0;
			
			pDst.useAttribute = new bool[pDst.attributeCnt];
			pDst.attribute = new uint[pDst.attributeCnt];

			IntPtr Temp = new IntPtr(nativeGathering.pUseAttribute.ToInt32());
			IntPtr Temp2 = new IntPtr(nativeGathering.pAttribute.ToInt32());
			
			for(int i=0; i<pDst.attributeCnt; ++i)
			{
				// Use flags and values are two parallel arrays of 4-byte entries. Flags {1,0,1}
				// become {true,false,true}.
				work = (UInt32)Marshal.PtrToStructure(Temp, typeof(uint));

				pDst.useAttribute[i] = false;
				if(work != 0)
				{
					pDst.useAttribute[i] = true;
				}
				Temp = new IntPtr(Temp.ToInt32() + 4);

				pDst.attribute[i] = (uint)Marshal.PtrToStructure(Temp2, typeof(uint));
				Temp2 = new IntPtr(Temp2.ToInt32() + 4);
			}
		}
		
		if(nativeGathering.useAppBuf == 0)
		{
			pDst.useAppBuf = false;
		}
		else
		{
			pDst.useAppBuf = true;
		}
		pDst.appBufSize = nativeGathering.appBufSize;
		
		// The application buffer is copied whenever appBufSize is positive, whatever useAppBuf
		// says.
		if(pDst.appBufSize > 0)
		{
			pDst.appBuf = new byte[pDst.appBufSize];
			Marshal.Copy(nativeGathering.pAppBuf, pDst.appBuf, 0, (int)pDst.appBufSize);
		}
		
		// start is read through pStart only when useStart is nonzero. Otherwise pDst.start is left
		// unchanged, and end below follows the same rule.
		if(nativeGathering.useStart == 0){
			pDst.useStart = false;
		}
		else{
			pDst.useStart = true;
			pDst.start = (WUNP_DATETIME)Marshal.PtrToStructure(nativeGathering.pStart, typeof(WUNP_DATETIME));
		}
		
		if(nativeGathering.useEnd == 0){
			pDst.useEnd = false;
		}
		else{
			pDst.useEnd = true;
			pDst.end = (WUNP_DATETIME)Marshal.PtrToStructure(nativeGathering.pEnd, typeof(WUNP_DATETIME));
		}
		pDst.sessionCount = nativeGathering.sessionCount;
		pDst.participationCount = nativeGathering.participationCount;
		pDst.gatheringId = nativeGathering.gatheringId;
		
		// The description is read only when useDescription is nonzero, with descriptionSize as its
		// char count.
		if(nativeGathering.useDescription == 0)
		{
			pDst.useDescription = false;
			pDst.description = string.Empty;
			pDst.descriptionSize = 0;
		}
		else
		{
			pDst.useDescription = true;
			pDst.descriptionSize = nativeGathering.descriptionSize;
			if(pDst.descriptionSize <= 0){
				pDst.description = string.Empty;
			}
			else{
				pDst.description = Marshal.PtrToStringUni(nativeGathering.pDescription, (int)pDst.descriptionSize);
			}
		}
		// The remaining scalar fields are copied unchanged.
		pDst.ownerPrincipalId  = nativeGathering.ownerPrincipalId;
		pDst.hostPrincipalId = nativeGathering.hostPrincipalId;
		pDst.minParticipants = nativeGathering.minParticipants;
		pDst.maxParticipants = nativeGathering.maxParticipants;
		pDst.flag = nativeGathering.flag;
	}
}
