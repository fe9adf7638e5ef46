/*
 * Wraps calls to the plugin's ...Int methods by turning managed arguments into unmanaged memory
 * with Marshal, making the call, and copying results back into managed structs. Each wrapper
 * follows the same order: AllocHGlobal, StructureToPtr or Marshal.Copy, the ...Int call, a
 * read-back only when it returns true, then FreeHGlobal of every block it allocated. Async
 * variants store the id from PublishAsyncId into asyncId before the call, so the caller gets the
 * id even when the call returns false. Ranking_GetRanking relies on Ranking_MakeRankingResult to
 * prebuild the result buffers and on Ranking_ExchangeRankingResult to read them back before it
 * frees them.
 */
using System;
using System.Runtime.InteropServices;

using UnityEngine;

public partial class WiiUNexPlugin : MonoBehaviour
{
	//引数に渡すデータが配列にならざるをえない場合、配列をポインタに変換して渡すような形に
	//使いにくい。おとなしくやる。
	public static bool NetZ_SendUnreliableAll<T>( ref T[] array, ref uint pNetErrCode, ref int pReturnCode ) where T : struct {
		bool isFinish;
		// The elements are packed back to back with no gap, so the stride equals the marshaled
		// size of one T. For example, 3 elements of 8 bytes give a 24-byte buffer with elements at
		// offsets 0, 8 and 16.
		int nStructSize = Marshal.SizeOf (typeof(T));
		int nBufferSize = nStructSize * array.Length;
		
		//container for user data.
		IntPtr pWork = Marshal.AllocHGlobal (nBufferSize);
        // Recomputing the count from the byte size gives back array.Length. An empty array gives a
        // 0-byte buffer, and the loop then writes nothing.
        int length = nBufferSize / nStructSize;
		IntPtr pStructWork = new IntPtr (pWork.ToInt32 ());
        for (int i = 0; i < length; i++)
        {
			// The block is freshly allocated, so false is passed: there is no earlier content
			// whose owned memory would need releasing.
			Marshal.StructureToPtr (array[i], pStructWork, false);
			pStructWork = new IntPtr (pStructWork.ToInt32 () + nStructSize);
        }
        // The byte count, not the element count, is what gets passed. The buffer lives only until
        // this call returns.
        isFinish = NetZ_SendUnreliableAllInt (pWork, (uint)nBufferSize, ref pNetErrCode, ref pReturnCode );
        if (isFinish) { }
		Marshal.FreeHGlobal( pWork );

		return isFinish;
	}

	public static bool NetZ_SendUnreliable<T>( uint stationId, ref T[] array, ref uint pNetErrCode, ref int pReturnCode )  where T : struct{
		bool isFinish;
		// This is the same packing as NetZ_SendUnreliableAll, but the data goes to a single
		// stationId instead of to all stations.
		int nStructSize = Marshal.SizeOf (typeof(T));
		int nBufferSize = nStructSize * array.Length;

		//container for user data.
		IntPtr pWork = Marshal.AllocHGlobal (nBufferSize);
		int length = nBufferSize / nStructSize;
		IntPtr pStructWork = new IntPtr (pWork.ToInt32 ());//本来ポインタ操作は色々と奇妙な操作がいるようなので
		for (int i = 0; i < length; i++)
          {
			Marshal.StructureToPtr (array[i], pStructWork, false);
			pStructWork = new IntPtr (pStructWork.ToInt32 () + nStructSize);
          }
        isFinish = NetZ_SendUnreliableInt (stationId, pWork, (uint)nBufferSize, ref pNetErrCode, ref pReturnCode );//やっと本題。
		if (isFinish) { }
		Marshal.FreeHGlobal( pWork );
		return isFinish;
	}

	public static bool NetZ_SendReliable<T>(uint stationId, byte subStreamId, ref T[] array,  ref uint pNetErrCode, ref int pReturnCode ) where T : struct {
		bool isFinish;
		// This is the same packing as the unreliable senders. subStreamId is passed through
		// unchanged alongside the buffer.
		int nStructSize = Marshal.SizeOf (typeof(T));//要素一つ分のサイズ
		int nBufferSize = nStructSize * array.Length;

		//container for user data.
		IntPtr pWork = Marshal.AllocHGlobal (nBufferSize);
        int length = nBufferSize / nStructSize;
        IntPtr pStructWork = new IntPtr(pWork.ToInt32());
        for (int i = 0; i < length; i++)
        {
			Marshal.StructureToPtr (array[i], pStructWork, false);
			pStructWork = new IntPtr (pStructWork.ToInt32 () + nStructSize);
        }
        isFinish = NetZ_SendReliableInt(stationId, subStreamId, pWork, (uint)nBufferSize, ref pNetErrCode, ref pReturnCode );
		if (isFinish) { }
		Marshal.FreeHGlobal (pWork);
		return isFinish;
	}
	
	public static bool NetZ_SendReliableAsync<T>(uint stationId, byte subStreamId, ref T[] array, ref uint asyncId) where T : struct {
		bool isFinish;
		int nStructSize = Marshal.SizeOf (typeof(T));
		int nBufferSize = nStructSize * array.Length;

		//container for user data.
		IntPtr pWork = Marshal.AllocHGlobal (nBufferSize);
        int length = nBufferSize / nStructSize;
        IntPtr pStructWork = new IntPtr(pWork.ToInt32());
        for (int i = 0; i < length; i++)
        {
			Marshal.StructureToPtr (array[i], pStructWork, false);
			pStructWork = new IntPtr (pStructWork.ToInt32 () + nStructSize);
        }
        // The id is published before the send, so asyncId is already set even if the call returns
        // false. The packed buffer is still freed as soon as the call returns.
        asyncId = PublishAsyncId();
        isFinish = NetZ_SendReliableAsyncInt(stationId, subStreamId, pWork, (uint)nBufferSize, asyncId);
		if (isFinish) { }
		Marshal.FreeHGlobal (pWork);
		return isFinish;
	}

	/// <summary>
	/// Unmanaged view of an async result: two counters followed by six raw pointers. The values
	/// behind the pointers have to be read with Marshal.PtrToStructure or Marshal.Copy, as the
	/// other _INT readers here do.
	/// </summary>
	public struct WUNP_ASYNCRESULT_INT {
		public uint count;
		public uint max;

		public IntPtr pNum;
		public IntPtr pNetErrCode;
		public IntPtr pReturnCode;
		public IntPtr pAsyncId;
		public IntPtr pParam1;
		public IntPtr pParam2;
	} ;

	public static void Ranking_ExchangeCommonData( ref WiiUNexPlugin.WUNP_RANKINGCOMMON pDst, IntPtr pSrc ) {
		WiiUNexPlugin.WUNP_RANKINGCOMMON_INT commonDataInt = new WiiUNexPlugin.WUNP_RANKINGCOMMON_INT();

		// Reads the unmanaged struct at pSrc. Its pData must point to at least size readable
		// bytes.
		commonDataInt = (WiiUNexPlugin.WUNP_RANKINGCOMMON_INT) Marshal.PtrToStructure( pSrc, typeof (WiiUNexPlugin.WUNP_RANKINGCOMMON_INT) );
		pDst.size = commonDataInt.size;
        // A positive size gets a fresh managed array, and the bytes are copied into it. For
        // example, size 16 gives a 16-byte array. A zero or negative size is stored as 0, and
        // pDst.data is left as it was.
        if (pDst.size > 0)
        {
            pDst.data = new byte[(1 * commonDataInt.size)];
            Marshal.Copy(commonDataInt.pData, pDst.data, 0, commonDataInt.size / 1);
        }
        else pDst.size = 0;
    }

	/// <summary>
	/// The unmanaged struct passed on holds a pointer to a separate byte block, so two allocations
	/// are made and both are freed once the call returns. pCommonData.data must hold at least size
	/// bytes, or Marshal.Copy throws before anything is sent.
	/// </summary>
	public static bool Ranking_UploadCommonData(ref WiiUNexPlugin.WUNP_RANKINGCOMMON pCommonData, ref uint pNetErrCode, ref int pReturnCode, ulong nexUniqueId = 0)
	{
		bool isFinish;

		WiiUNexPlugin.WUNP_RANKINGCOMMON_INT pParamOnly = new WiiUNexPlugin.WUNP_RANKINGCOMMON_INT();
		pParamOnly.size = pCommonData.size;
		pParamOnly.pData = Marshal.AllocHGlobal(1 * pParamOnly.size);
		Marshal.Copy(pCommonData.data, 0, pParamOnly.pData, pParamOnly.size / 1);
        // This measures the marshaled struct, a size plus a pointer, not the byte block it points
        // to.
        int nStructSize = Marshal.SizeOf(pParamOnly);
        IntPtr pParam = Marshal.AllocHGlobal(nStructSize);
		Marshal.StructureToPtr(pParamOnly, pParam, false);
		isFinish = Ranking_UploadCommonDataInt(pParam, ref pNetErrCode, ref pReturnCode, nexUniqueId);

		Marshal.FreeHGlobal (pParamOnly.pData);
		Marshal.FreeHGlobal (pParam);

		return isFinish;
	}

	/// <summary>
	/// This marshals the data the same way as Ranking_UploadCommonData. The difference is that the
	/// asyncId from PublishAsyncId is passed in place of the error outputs.
	/// </summary>
	public static bool Ranking_UploadCommonDataAsync(ref WiiUNexPlugin.WUNP_RANKINGCOMMON pCommonData, ulong nexUniqueId, ref uint asyncId)
	{
		bool isFinish;

		WiiUNexPlugin.WUNP_RANKINGCOMMON_INT pParamOnly = new WiiUNexPlugin.WUNP_RANKINGCOMMON_INT();
		pParamOnly.size = pCommonData.size;
		pParamOnly.pData = Marshal.AllocHGlobal(1 * pParamOnly.size);
		Marshal.Copy(pCommonData.data, 0, pParamOnly.pData, pParamOnly.size / 1);
        int nStructSize = Marshal.SizeOf(pParamOnly);
        IntPtr pParam = Marshal.AllocHGlobal(nStructSize);
		Marshal.StructureToPtr(pParamOnly, pParam, false);
		asyncId = PublishAsyncId();
		isFinish = Ranking_UploadCommonDataAsyncInt(pParam, nexUniqueId, asyncId);

		Marshal.FreeHGlobal (pParamOnly.pData);
		Marshal.FreeHGlobal (pParam);

		return isFinish;
	}


	public static bool Ranking_DeleteCommonDataAsync(ulong nexUniqueId, ref uint asyncId) {
		bool isFinish;

		asyncId = PublishAsyncId();
		isFinish = Ranking_DeleteCommonDataAsyncInt(nexUniqueId, asyncId);
		if(isFinish) { }

		return isFinish;
	}

	/**
	 * Ranking共通データ取得関数
	 **/
	public static bool Ranking_GetCommonData(ref WiiUNexPlugin.WUNP_RANKINGCOMMON pCommonData, ref uint pNetErrCode, ref int pReturnCode, ulong nexUniqueId = 0)
	{
		bool isFinish;
		
		WiiUNexPlugin.WUNP_RANKINGCOMMON_INT commonDataInt = new WiiUNexPlugin.WUNP_RANKINGCOMMON_INT();
		// A 255-byte receive buffer is set up in advance, and the struct tells the call that 255
		// bytes are available.
		commonDataInt.size = 255;
		commonDataInt.pData = Marshal.AllocHGlobal (1 * commonDataInt.size);
		
		int nStructSize = Marshal.SizeOf(commonDataInt);
		IntPtr pParam = Marshal.AllocHGlobal(nStructSize);
		Marshal.StructureToPtr(commonDataInt, pParam, false);
		isFinish = Ranking_GetCommonDataInt(pParam, ref pNetErrCode, ref pReturnCode, nexUniqueId);

		if( isFinish ){
			// On success the struct is read back from pParam rather than from commonDataInt, so
			// any size or pointer the call wrote there is what gets copied.
			Ranking_ExchangeCommonData (ref pCommonData, pParam);
        }
		else{
			// On failure only size is reset to 0. Any existing data array is left in place.
			pCommonData.size = 0;
		}

		// This frees the pointer that was allocated above, held in commonDataInt, and not any
		// pointer the call may have left in pParam.
		Marshal.FreeHGlobal (commonDataInt.pData);
		Marshal.FreeHGlobal (pParam);

		return isFinish;
	}

	// GET COMMON DATA
	
	public static bool Ranking_GetCommonDataAsync(ulong nexUniqueId, ref uint asyncId) {
		bool isFinish;

		asyncId = PublishAsyncId();
		isFinish = Ranking_GetCommonDataAsyncInt(nexUniqueId, asyncId);
		if(isFinish) { }

		return isFinish;
	}

	// UPLOAD SCORE

	public static bool Ranking_UploadScoreAsync(ref WiiUNexPlugin.WUNP_RANKINGSCORE pScoreParam, ulong nexUniqueId, ref uint asyncId) {
		bool isFinish;

		asyncId = PublishAsyncId();
		isFinish = Ranking_UploadScoreAsyncInt(ref pScoreParam, nexUniqueId, asyncId);
		if(isFinish) { }

		return isFinish;
	}		
	
	// Delete Score
	
	public static bool Ranking_DeleteScoreAsync(ulong nexUniqueId, ref uint asyncId) {
		bool isFinish;

		asyncId = PublishAsyncId();
		isFinish = Ranking_DeleteScoreAsyncInt(nexUniqueId, asyncId);
		if(isFinish) { }

		return isFinish;
	}		
	
	// Ranking
	
	public static void Ranking_ExchangeRankingResult( ref WiiUNexPlugin.WUNP_RANKINGRESULT pDst, IntPtr pSrc ) {
		WiiUNexPlugin.WUNP_RANKINGRESULT_INT rankingResultInt = new WiiUNexPlugin.WUNP_RANKINGRESULT_INT();
		
		// totalCount and rankDataCount come from the unmanaged struct, so the loop below runs as
		// many times as the call reported.
		rankingResultInt = (WiiUNexPlugin.WUNP_RANKINGRESULT_INT) Marshal.PtrToStructure( pSrc, typeof (WiiUNexPlugin.WUNP_RANKINGRESULT_INT) );
		pDst.totalCount = rankingResultInt.totalCount;
		pDst.rankDataCount = rankingResultInt.rankDataCount;

		if (pDst.rankDataCount > 0) {
			int nRankingRankDataIntSize = Marshal.SizeOf (typeof(WiiUNexPlugin.WUNP_RANKINGRANKDATA_INT));
			WiiUNexPlugin.WUNP_RANKINGRANKDATA_INT rankDataInt = new WiiUNexPlugin.WUNP_RANKINGRANKDATA_INT ();
			WiiUNexPlugin.WUNP_RANKINGCOMMON_INT commonDataInt = new WiiUNexPlugin.WUNP_RANKINGCOMMON_INT ();
			
			// The managed array is created only when there is at least one entry. With a count of
			// zero, pDst.rankData keeps whatever it held before.
			pDst.rankData = new WiiUNexPlugin.WUNP_RANKINGRANKDATA[rankingResultInt.rankDataCount];
			
			for (int i = 0; i < rankingResultInt.rankDataCount; ++i) {
				// Entry i sits at pRankData plus i times the entry size. For example, with a
				// 48-byte entry, i = 2 is read at offset 96.
				rankDataInt = (WiiUNexPlugin.WUNP_RANKINGRANKDATA_INT)Marshal.PtrToStructure((IntPtr)((int)rankingResultInt.pRankData + (i * nRankingRankDataIntSize)), typeof(WiiUNexPlugin.WUNP_RANKINGRANKDATA_INT));
				pDst.rankData[i].principalId = rankDataInt.principalId;
				pDst.rankData[i].nexUniqueId = rankDataInt.nexUniqueId;
				pDst.rankData[i].order = rankDataInt.order;
				pDst.rankData[i].category = rankDataInt.category;
				pDst.rankData[i].score = rankDataInt.score;
				pDst.rankData[i].group0 = rankDataInt.group0;
				pDst.rankData[i].group1 = rankDataInt.group1;
				pDst.rankData[i].param = rankDataInt.param;
				
				// Each entry holds a pointer to its own common-data struct, which in turn points
				// to the bytes.
				commonDataInt = (WiiUNexPlugin.WUNP_RANKINGCOMMON_INT)Marshal.PtrToStructure(rankDataInt.pCommonData, typeof(WiiUNexPlugin.WUNP_RANKINGCOMMON_INT));
				pDst.rankData[i].commonData = new WiiUNexPlugin.WUNP_RANKINGCOMMON ();
				pDst.rankData[i].commonData.size = commonDataInt.size;
				
				// An entry with size 0 or less keeps the null data of its new struct.
				if( pDst.rankData[i].commonData.size > 0 ){
					pDst.rankData[i].commonData.data = new byte[(1 * pDst.rankData[i].commonData.size)];
					Marshal.Copy (commonDataInt.pData, pDst.rankData[i].commonData.data, 0, commonDataInt.size / 1);
				}
				
			}
		}
		
		// sinceTime is read whether or not any entries were returned.
		pDst.sinceTime = (WiiUNexPlugin.WUNP_DATETIME) Marshal.PtrToStructure( rankingResultInt.pSinceTime, typeof (WiiUNexPlugin.WUNP_DATETIME) );
	}
	
	/// <summary>
	/// Builds an unmanaged result skeleton with count entries. Each entry points to its own common
	/// struct, and that struct points to a 255-byte buffer. The skeleton also holds a zeroed
	/// datetime and the result struct itself. For count 3 that makes 9 allocations: the entry
	/// block, 3 common structs, 3 byte buffers, the datetime and the result struct. The caller owns
	/// all of them and must free them in the walk used by Ranking_GetRanking.
	/// </summary>
	private static void Ranking_MakeRankingResult( ref IntPtr pDst, int count ) {
		WiiUNexPlugin.WUNP_RANKINGRESULT_INT rankingResultInt = new WiiUNexPlugin.WUNP_RANKINGRESULT_INT();
		WiiUNexPlugin.WUNP_RANKINGRANKDATA_INT rankDataInt = new WiiUNexPlugin.WUNP_RANKINGRANKDATA_INT();
		WiiUNexPlugin.WUNP_RANKINGCOMMON_INT commonDataInt = new WiiUNexPlugin.WUNP_RANKINGCOMMON_INT ();
		WiiUNexPlugin.WUNP_DATETIME sinceTimeInt = new WiiUNexPlugin.WUNP_DATETIME ();
		
		int commonNum = Marshal.SizeOf(typeof(WiiUNexPlugin.WUNP_RANKINGCOMMON_INT));
		int rankNum = Marshal.SizeOf(typeof(WiiUNexPlugin.WUNP_RANKINGRANKDATA_INT));
		int sinceNum = Marshal.SizeOf(typeof(WiiUNexPlugin.WUNP_DATETIME));
		
		rankingResultInt.pRankData = Marshal.AllocHGlobal (rankNum * count);
		
		// Copied.
		IntPtr pWork = new IntPtr( rankingResultInt.pRankData.ToInt32() );
		for (int i = 0; i < count; ++i) {
            // commonDataInt and rankDataInt are reused on every pass. The new pointers are set on
            // each pass before the struct is copied out, so each entry gets its own blocks.
            commonDataInt.size = 255;
            commonDataInt.pData = Marshal.AllocHGlobal(255);
            rankDataInt.pCommonData = Marshal.AllocHGlobal(commonNum);
			Marshal.StructureToPtr(commonDataInt, rankDataInt.pCommonData, false);
			Marshal.StructureToPtr(rankDataInt, pWork, false);
			pWork = new IntPtr( pWork.ToInt32() + rankNum );
		}
		
		rankingResultInt.pSinceTime = Marshal.AllocHGlobal(sinceNum);
		
		// totalCount and rankDataCount in the result stay 0 until the call fills them in.
		Marshal.StructureToPtr(sinceTimeInt, rankingResultInt.pSinceTime, false);
		
		int nStructSize = Marshal.SizeOf(rankingResultInt);
		pDst = Marshal.AllocHGlobal(nStructSize);
		Marshal.StructureToPtr(rankingResultInt, pDst, false);
	}
	
	public static bool Ranking_GetRanking(ref WiiUNexPlugin.WUNP_RANKINGORDER pOrder, ref WiiUNexPlugin.WUNP_RANKINGRESULT pResult, ref uint pNetErrCode, ref int pReturnCode, ulong nexUniqueId = 0, uint principalId = 0) {
		bool isFinish;
		
		int nOrderSize = Marshal.SizeOf (typeof(WiiUNexPlugin.WUNP_RANKINGORDER));
		IntPtr pOrderInt = Marshal.AllocHGlobal(nOrderSize);
		Marshal.StructureToPtr (pOrder, pOrderInt, false);
		
		IntPtr pRetInt;
		pRetInt = default(IntPtr);//ポインタを初期化しないと警告がでるので。
		// The skeleton is sized by pOrder.length. Only the unmanaged copy of pOrder goes to the
		// call, so pOrder.length still equals this count when cleanup runs.
		Ranking_MakeRankingResult (ref pRetInt, pOrder.length);//pRetInt Free
		
		isFinish = Ranking_GetRankingInt(pOrderInt, pRetInt, ref pNetErrCode, ref pReturnCode, nexUniqueId, principalId);
		
		if (isFinish) {
			Ranking_ExchangeRankingResult (ref pResult, pRetInt);
		}
		else{
			// On failure only rankDataCount is reset. rankData and the other fields keep their
			// previous values.
			pResult.rankDataCount = 0;
		}
		
		WiiUNexPlugin.WUNP_RANKINGRESULT_INT rankingResultInt = new WiiUNexPlugin.WUNP_RANKINGRESULT_INT();
		WiiUNexPlugin.WUNP_RANKINGRANKDATA_INT rankDataInt = new WiiUNexPlugin.WUNP_RANKINGRANKDATA_INT();
		
		int nRankNum = Marshal.SizeOf (typeof(WiiUNexPlugin.WUNP_RANKINGRANKDATA_INT));
		
		WiiUNexPlugin.WUNP_RANKINGCOMMON_INT commonDataInt = new WiiUNexPlugin.WUNP_RANKINGCOMMON_INT ();
		
		//ranking_result_intのcount数だけ、rankDataInt, それをそれぞれ展開して含まれるcommonDataIntを順に開放。
		rankingResultInt = (WiiUNexPlugin.WUNP_RANKINGRESULT_INT) Marshal.PtrToStructure( pRetInt, typeof (WiiUNexPlugin.WUNP_RANKINGRESULT_INT) );
		// The result struct is first copied into managed memory, so its block can be freed at
		// once. The copy keeps the pointers that are still needed.
		Marshal.FreeHGlobal (pRetInt);
		Marshal.FreeHGlobal( rankingResultInt.pSinceTime );
		IntPtr pWork = default(IntPtr);
		
		// Cleanup walks the same pOrder.length entries that Ranking_MakeRankingResult allocated.
		// For each entry it frees the byte buffer before the common struct that holds the pointer
		// to it.
		for (int i = (pOrder.length - 1); i >= 0 ; --i) {
			pWork = new IntPtr( rankingResultInt.pRankData.ToInt32() + (i * nRankNum) );
			rankDataInt = (WiiUNexPlugin.WUNP_RANKINGRANKDATA_INT) Marshal.PtrToStructure( pWork, typeof (WiiUNexPlugin.WUNP_RANKINGRANKDATA_INT) );
			commonDataInt = (WiiUNexPlugin.WUNP_RANKINGCOMMON_INT) Marshal.PtrToStructure( rankDataInt.pCommonData, typeof (WiiUNexPlugin.WUNP_RANKINGCOMMON_INT) );
			Marshal.FreeHGlobal( commonDataInt.pData );
			Marshal.FreeHGlobal( rankDataInt.pCommonData );
		}
		// The entry block is freed only after every entry has been read, because the loop reads
		// pointers out of it.
		Marshal.FreeHGlobal (rankingResultInt.pRankData);
		Marshal.FreeHGlobal (pOrderInt);
		
		return isFinish;
	}		
	
	public static bool Ranking_GetRankingAsync(ref WiiUNexPlugin.WUNP_RANKINGORDER pOrder, ulong nexUniqueId, uint principalId, ref uint asyncId) {
		bool isFinish;
		
		int nOrderSize = Marshal.SizeOf (typeof(WiiUNexPlugin.WUNP_RANKINGORDER));
		IntPtr pOrderInt = Marshal.AllocHGlobal(nOrderSize);
		Marshal.StructureToPtr (pOrder, pOrderInt, false);
		
		asyncId = PublishAsyncId();
		isFinish = Ranking_GetRankingAsyncInt(pOrderInt, nexUniqueId, principalId, asyncId);
		if (isFinish) { }
		
		Marshal.FreeHGlobal (pOrderInt);
		return isFinish;
	}		

	
	/// <summary>
	/// This marshals three blocks: the order, the principal id array, and a list struct that points
	/// to the array. All three are freed after the call.
	/// </summary>
	public static bool Ranking_GetRankingByPIDListAsync(ref WiiUNexPlugin.WUNP_RANKINGORDER pOrder, ref WiiUNexPlugin.WUNP_RANKINGPIDLIST pPrincipalIdList, ulong nexUniqueId, ref uint asyncId) {
		bool isFinish;
		
		int nOrderSize = Marshal.SizeOf (typeof(WiiUNexPlugin.WUNP_RANKINGORDER));
		IntPtr pOrderInt = Marshal.AllocHGlobal(nOrderSize);
		Marshal.StructureToPtr (pOrder, pOrderInt, false);
		WiiUNexPlugin.WUNP_RANKINGPIDLIST_INT pPidListInt = new WiiUNexPlugin.WUNP_RANKINGPIDLIST_INT();
		pPidListInt.count = pPrincipalIdList.count;
		// Each id is 4 bytes. For example, count 3 gives a 12-byte block.
		nOrderSize = Marshal.SizeOf (typeof(uint)) * (int)pPidListInt.count;
		pPidListInt.pPrincipalId = Marshal.AllocHGlobal(nOrderSize);
		// Marshal.Copy has an int[] overload but none for uint[], so the ids are copied into ints
		// that keep the same bits. The extra trailing slot is never copied.
		int[] pBuf = new int[pPidListInt.count + 1];
		for (int i = 0;i < pPidListInt.count; i++) {
			// The unchecked cast keeps the bit pattern, so 4000000000 becomes -294967296 and still
			// arrives as the same 4 bytes.
			pBuf [i] = (int)pPrincipalIdList.principalId [i];
		}
		Marshal.Copy (pBuf, 0, pPidListInt.pPrincipalId, (int)pPidListInt.count);
		nOrderSize = Marshal.SizeOf (pPidListInt);
		IntPtr pPidListPtr = Marshal.AllocHGlobal(nOrderSize);
		Marshal.StructureToPtr (pPidListInt, pPidListPtr, false);

		asyncId = PublishAsyncId();
		isFinish = Ranking_GetRankingByPIDListAsyncInt(pOrderInt, pPidListPtr, nexUniqueId, asyncId);
		if (isFinish) { }
		
		Marshal.FreeHGlobal( pPidListPtr );
		Marshal.FreeHGlobal( pPidListInt.pPrincipalId );
		Marshal.FreeHGlobal (pOrderInt);
		
		return isFinish;
	}
	
	public static bool Ranking_GetRankingByUIDListAsync(ref WiiUNexPlugin.WUNP_RANKINGORDER pOrder, ref WiiUNexPlugin.WUNP_RANKINGUIDLIST pNexUniqueIdList, ulong nexUniqueId, ref uint asyncId) {
		bool isFinish;
		
		int nOrderSize = Marshal.SizeOf (typeof(WiiUNexPlugin.WUNP_RANKINGORDER));
		IntPtr pOrderInt = Marshal.AllocHGlobal(nOrderSize);
		Marshal.StructureToPtr (pOrder, pOrderInt, false);
		
		WiiUNexPlugin.WUNP_RANKINGUIDLIST_INT pUidListInt = new WiiUNexPlugin.WUNP_RANKINGUIDLIST_INT();
		pUidListInt.count = pNexUniqueIdList.count;
		// Each id is 8 bytes. For example, count 3 gives a 24-byte block.
		nOrderSize = Marshal.SizeOf (typeof(ulong)) * (int)pUidListInt.count;
		pUidListInt.pNexUniqueId = Marshal.AllocHGlobal(nOrderSize);
		// Marshal.Copy has a long[] overload but none for ulong[], so each value is cast to long
		// with its bits unchanged. Only count elements are copied.
		long[] pBuf = new long[pUidListInt.count + 1];
		for (int i = 0;i < pUidListInt.count; i++) {
			pBuf [i] = (long)pNexUniqueIdList.nexUniqueId [i];
		}
		Marshal.Copy (pBuf, 0, pUidListInt.pNexUniqueId, (int)pUidListInt.count);
		nOrderSize = Marshal.SizeOf (pUidListInt);
		IntPtr pUidListPtr = Marshal.AllocHGlobal(nOrderSize);
		Marshal.StructureToPtr (pUidListInt, pUidListPtr, false);

		asyncId = PublishAsyncId();
		isFinish = Ranking_GetRankingByUIDListAsyncInt(pOrderInt, pUidListPtr, nexUniqueId, asyncId);
		if (isFinish) { }
		
		Marshal.FreeHGlobal( pUidListPtr );
		Marshal.FreeHGlobal( pUidListInt.pNexUniqueId );
		Marshal.FreeHGlobal (pOrderInt);
		
		return isFinish;
	}	
	
	public static bool Ranking_GetApproxOrder(ref WiiUNexPlugin.WUNP_RANKINGORDER pOrder, ref uint pResult, ref uint pNetErrCode, ref int pReturnCode, ulong nexUniqueId = 0, uint principalId = 0) {
		bool isFinish;
		
		int nOrderSize = Marshal.SizeOf (typeof(WiiUNexPlugin.WUNP_RANKINGORDER));
		IntPtr pOrderInt = Marshal.AllocHGlobal(nOrderSize);
		Marshal.StructureToPtr (pOrder, pOrderInt, false);

		nOrderSize = Marshal.SizeOf (typeof(uint));
		IntPtr pResultInt = Marshal.AllocHGlobal(nOrderSize);
		// The current value of pResult is written into the block first, so the call starts from
		// the value the caller passed in.
		Marshal.StructureToPtr (pResult, pResultInt, false);

		isFinish = Ranking_GetApproxOrderInt(pOrderInt, pResultInt, ref pNetErrCode, ref pReturnCode, nexUniqueId, principalId);
		
		if (isFinish) {
			// The value is read back only on success. On failure pResult keeps the value the
			// caller supplied.
			pResult = (uint) Marshal.PtrToStructure( pResultInt, typeof (uint) );
		}
		
		Marshal.FreeHGlobal (pResultInt);
		Marshal.FreeHGlobal (pOrderInt);
		return isFinish;
	}
	
	public static bool Ranking_GetApproxOrderAsync(ref WiiUNexPlugin.WUNP_RANKINGORDER pOrder, ulong nexUniqueId, uint principalId, ref uint asyncId) {
		bool isFinish;
		
		int nOrderSize = Marshal.SizeOf (typeof(WiiUNexPlugin.WUNP_RANKINGORDER));
		IntPtr pOrderInt = Marshal.AllocHGlobal(nOrderSize);
		Marshal.StructureToPtr (pOrder, pOrderInt, false);
		
		asyncId = PublishAsyncId();
		isFinish = Ranking_GetApproxOrderAsyncInt(pOrderInt, nexUniqueId, principalId, asyncId);
		if (isFinish) { }
		
		Marshal.FreeHGlobal (pOrderInt);
		
		return isFinish;
	}		
	
	public static bool Ranking_GetStats(ref WiiUNexPlugin.WUNP_RANKINGORDER pOrder, ref WiiUNexPlugin.WUNP_RANKINGSTATS pResult, ref uint pNetErrCode, ref int pReturnCode) {
		bool isFinish;
		WiiUNexPlugin.WUNP_RANKINGSTATS pOutput = new WiiUNexPlugin.WUNP_RANKINGSTATS ();
		
		int nOrderSize = Marshal.SizeOf (typeof(WiiUNexPlugin.WUNP_RANKINGORDER));
		IntPtr pOrderInt = Marshal.AllocHGlobal(nOrderSize);
		Marshal.StructureToPtr (pOrder, pOrderInt, false);
		
		nOrderSize = Marshal.SizeOf (typeof(WiiUNexPlugin.WUNP_RANKINGSTATS));
		IntPtr pResultInt = Marshal.AllocHGlobal(nOrderSize);
		// pResult is marshaled in as the starting content of the output block.
		Marshal.StructureToPtr (pResult, pResultInt, false);
		
		isFinish = Ranking_GetStatsInt(pOrderInt, pResultInt, ref pNetErrCode, ref pReturnCode);
		
		if (isFinish) {
			pOutput = new WiiUNexPlugin.WUNP_RANKINGSTATS ();
			pOutput = (WiiUNexPlugin.WUNP_RANKINGSTATS) Marshal.PtrToStructure( pResultInt, typeof (WiiUNexPlugin.WUNP_RANKINGSTATS) );
			// Five fields are copied one by one from the read-back struct into pResult. On failure
			// pResult is not touched.
			pResult.total = pOutput.total;
			pResult.sum = pOutput.sum;
			pResult.min = pOutput.min;
			pResult.max = pOutput.max;
			pResult.avr = pOutput.avr;
		}
		
		Marshal.FreeHGlobal (pResultInt);
		Marshal.FreeHGlobal (pOrderInt);
		return isFinish;
	}
	
	public static bool Ranking_GetStatsAsync(ref WiiUNexPlugin.WUNP_RANKINGORDER pOrder, ref uint asyncId) {
		bool isFinish;
		
		int nOrderSize = Marshal.SizeOf (typeof(WiiUNexPlugin.WUNP_RANKINGORDER));
		IntPtr pOrderInt = Marshal.AllocHGlobal(nOrderSize);
		Marshal.StructureToPtr (pOrder, pOrderInt, false);
		
		asyncId = PublishAsyncId();
		isFinish = Ranking_GetStatsAsyncInt(pOrderInt, asyncId);
		if (isFinish) { }
		
		Marshal.FreeHGlobal (pOrderInt);
		
		return isFinish;
	}		
	
	
	public static bool Ranking_ChangeAttributes(ref WiiUNexPlugin.WUNP_RANKINGCHANGEATTRB pChangeAttrParam, uint? category, ref uint pNetErrCode, ref int pReturnCode, ulong nexUniqueId = 0) {
		bool isFinish;
		
		int nOrderSize = Marshal.SizeOf (typeof(WiiUNexPlugin.WUNP_RANKINGCHANGEATTRB));
		IntPtr pAttrInt = Marshal.AllocHGlobal(nOrderSize);
		Marshal.StructureToPtr (pChangeAttrParam, pAttrInt, false);
		
		// A null category is passed as IntPtr.Zero, and no block is allocated for it.
		IntPtr pCategoryInt = IntPtr.Zero;
        if (category.HasValue)
        {
			nOrderSize = Marshal.SizeOf (typeof(uint));
			pCategoryInt = Marshal.AllocHGlobal(nOrderSize);
			// Boxing a uint? that has a value yields a boxed uint, so exactly 4 bytes are written.
			Marshal.StructureToPtr (category, pCategoryInt, false);
        }
        isFinish = Ranking_ChangeAttributesInt(pAttrInt, pCategoryInt, ref pNetErrCode, ref pReturnCode, nexUniqueId);

		if (isFinish) { }
		
		// The category block is freed only when one was allocated, keyed on the same HasValue
		// test.
		if (category.HasValue)
        {
            Marshal.FreeHGlobal(pCategoryInt);
        }
        Marshal.FreeHGlobal (pAttrInt);

        return isFinish;
	}		
	
	public static bool Ranking_ChangeAttributesAsync(ref WiiUNexPlugin.WUNP_RANKINGCHANGEATTRB pChangeAttrParam, uint? category, ulong nexUniqueId, ref uint asyncId) {
		bool isFinish;
		
		int nOrderSize = Marshal.SizeOf (typeof(WiiUNexPlugin.WUNP_RANKINGCHANGEATTRB));
		IntPtr pAttrInt = Marshal.AllocHGlobal(nOrderSize);
		Marshal.StructureToPtr (pChangeAttrParam, pAttrInt, false);
		
		// Category is handled the same way as in Ranking_ChangeAttributes: a null pointer when
		// absent, a 4-byte block when present, freed after the call.
		IntPtr pCategoryInt = IntPtr.Zero;
        if (category.HasValue)
        {
			nOrderSize = Marshal.SizeOf (typeof(uint));
			pCategoryInt = Marshal.AllocHGlobal(nOrderSize);
			Marshal.StructureToPtr (category, pCategoryInt, false);
        }
        asyncId = PublishAsyncId();
        isFinish = Ranking_ChangeAttributesAsyncInt(pAttrInt, pCategoryInt, nexUniqueId, asyncId);
        		
		if (isFinish) { }

		if (category.HasValue)
        {
            Marshal.FreeHGlobal(pCategoryInt);
        }
        Marshal.FreeHGlobal (pAttrInt);
        return isFinish;
	}

	/// <summary>
	/// Sequential layout: a 2-byte year, then five single-byte fields and pad0, for 8 bytes in
	/// total.
	/// </summary>
	public struct WUNP_DATETIME {
		public Int16 year;

		public byte month;
		public byte day;

		public byte hour;
		public byte minute;
		public byte second;
		public byte pad0;

		public WUNP_DATETIME ( Int16 srcYear, byte srcMonth, byte srcDay, byte srcHour, byte srcMinute, byte srcSecond ) {
			year = srcYear;

			month = srcMonth;
			day = srcDay;

			hour = srcHour;
			minute = srcMinute;
			second = srcSecond;

			// pad0 is always set to 0 here, so every struct built by this constructor marshals the
			// same bytes for the same date.
			pad0 = 0x00;
		}

		/// <summary>
		/// A fixed value for the last second of year 9999. Ranking_MakeRankingResult does not use
		/// it and writes a zeroed datetime instead.
		/// </summary>
		public readonly static WUNP_DATETIME InitialInvalid = new WUNP_DATETIME(9999, 12, 31, 23, 59, 59);
	} ;
	/// <summary>
	/// Unmanaged counterpart of WUNP_DATASTORECHANGEMETACOMPAREPARAM. Its string, permission and
	/// array fields become IntPtr, and the tags and meta arrays each carry their own count.
	/// </summary>
	private struct WUNP_DATASTORECHANGEMETACOMPAREPARAM_INT
    {
        public uint comparisionFlag; // 0-not compare, 1-compared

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
        public uint referredCount;
    }

    /// <summary>
    /// Managed form of the compare parameters. tagsCount and metaCount are separate fields, not
    /// derived from the array lengths, so they are kept apart from tags and meta.
    /// </summary>
    public struct WUNP_DATASTORECHANGEMETACOMPAREPARAM
    {
        public uint comparisionFlag; // 0-not compare, 1-compared

        public string name;
        public WiiUNexPlugin.WUNP_DATASTOREPERMISSION accessPermission;
        public WiiUNexPlugin.WUNP_DATASTOREPERMISSION updatePermission;

        public ushort period;
        public ushort dataType;

        public string[] tags;
        public uint tagsCount;

        public byte[] meta;
        public uint metaCount;

        public uint dataStatus;

        public uint referredCount;
    }
}
