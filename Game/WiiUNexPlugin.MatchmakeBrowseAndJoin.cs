/*
 * Converts matchmaking calls between managed structures and unmanaged memory. Each public method
 * copies its inputs into blocks from AllocHGlobal and calls the matching method whose name ends in
 * Int. Only when that call returns true does it convert the result back into managed structures,
 * and it then frees the blocks it allocated. Search criteria go through
 * Matchmake_ExchangeSearchParamInt, extended results are pre-built by Matchmake_MakeBrowseResultEX
 * and read back by Matchmake_ExchangeBrowseResultEX, and the plain browse uses
 * Matchmake_ExchangeBrowseResult. The Async variants store an id from PublishAsyncId in asyncId,
 * pass it to the call and return no results.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

// WUP <-> PC Network communication header

public partial class WiiUNexPlugin : MonoBehaviour {
	
	// Matchmake session update _ Async
	public static bool Matchmake_UpdateSessionAsync( WUNP_MATCHMAKESESSION pUpdateParam, ref uint asyncId ) {
		// Converts the session into an unmanaged copy and starts the update under a newly
		// published async id, which is returned through asyncId. It then frees the copy and the
		// buffers it points to, so the return value only tells whether the call succeeded.
		bool lb_Ret;
		IntPtr lpUpdateParamInt;
		
		lpUpdateParamInt = IntPtr.Zero;
		// Matchmake_ExchangeSessionInt allocates the block and stores its address in
		// lpUpdateParamInt; it has to run before the call that receives that address.
		Matchmake_ExchangeSessionInt ( ref lpUpdateParamInt , ref pUpdateParam );
		
		asyncId = PublishAsyncId();
		lb_Ret = Matchmake_UpdateSessionAsyncInt ( lpUpdateParamInt, asyncId );
		if ( lb_Ret ) {} 
		
		WiiUNexPlugin.WUNP_MATCHMAKESESSION_INT lstWupInt;
		lstWupInt = new WiiUNexPlugin.WUNP_MATCHMAKESESSION_INT ();
		// The structure is read back before its block is freed, because the nested pointers freed
		// below are only reachable through this copy.
		lstWupInt = (WiiUNexPlugin.WUNP_MATCHMAKESESSION_INT)Marshal.PtrToStructure( lpUpdateParamInt, typeof( WiiUNexPlugin.WUNP_MATCHMAKESESSION_INT ) );
		Marshal.FreeHGlobal ( lpUpdateParamInt );
		
		Marshal.FreeHGlobal ( lstWupInt.pDescription );
		// The application buffer is freed only when appBufSize is positive; the description and
		// both attribute buffers are freed unconditionally.
		if ( lstWupInt.appBufSize > 0 )
		{
	 		Marshal.FreeHGlobal ( lstWupInt.pAppBuf );
		}
		Marshal.FreeHGlobal ( lstWupInt.pAttribute );
		Marshal.FreeHGlobal ( lstWupInt.pUseAttribute );
		
		return lb_Ret;
	}
	
	// Matchmake session search criteria exchange to unmanaged memory
	private static void Matchmake_ExchangeSearchParamInt (
		ref IntPtr	pDst,
		ref WUNP_MATCHMAKESEARCHCRITERIA pSrc
		)
	{
		// Builds the unmanaged form of the search criteria. Scalars are copied field by field, and
		// each of the three per-attribute arrays becomes its own block of attributeCnt 4-byte
		// items. The filled structure is written into a new block returned through pDst, and the
		// caller frees that block and, when attributeCnt is positive, the three attribute blocks
		// it points to.
		int lnDstSize;	// Storage IntPtr size
		WUNP_MATCHMAKESEARCHCRITERIA_INT lstWupInt;

		lstWupInt = new WUNP_MATCHMAKESEARCHCRITERIA_INT ();
		lstWupInt.useGameMode							= pSrc.useGameMode;							// Game mode specification whether (BOOL value) 
		lstWupInt.gameMode								= pSrc.gameMode;							// Game mode 
		lstWupInt.minParticipantsType					= pSrc.minParticipantsType;					// Minimum number of players determination structure type 
		lstWupInt.min0Participants						= pSrc.min0Participants;					// Minimum number of participants 0 
		lstWupInt.min1Participants						= pSrc.min1Participants;					// Minimum number of participants 1 
		lstWupInt.maxParticipantsType					= pSrc.maxParticipantsType;					// Maximum number of players determines the structure type 
		lstWupInt.max0Participants						= pSrc.max0Participants;					// Maximum number of participants 0 
		lstWupInt.max1Participants						= pSrc.max1Participants;					// Maximum number of participants 1 
		lstWupInt.attributeCnt							= pSrc.attributeCnt;						// Number of possible values for the session search key 
		// Each attribute block holds 4 bytes per entry, so attributeCnt 3 gives 12 bytes per
		// block. With attributeCnt 0 nothing is allocated, which is why the browse methods check
		// attributeCnt before freeing these pointers.
		lnDstSize = 4 * (int)lstWupInt.attributeCnt;
		if ( lstWupInt.attributeCnt > 0 )
		{
			lstWupInt.pAttributeType	= Marshal.AllocHGlobal( lnDstSize );					// Search key judging method 
			lstWupInt.pAttribute0		= Marshal.AllocHGlobal( lnDstSize );					// Search Key 0
			lstWupInt.pAttribute1		= Marshal.AllocHGlobal( lnDstSize );					// Search Key 1
			// Three cursors walk the blocks in step; pSrc.attributeType, attribute0 and attribute1
			// must each hold at least attributeCnt entries, or indexing them throws.
			IntPtr lpItemAttributeType	= new IntPtr( lstWupInt.pAttributeType.ToInt32() );
			IntPtr lpItemAttribute0		= new IntPtr( lstWupInt.pAttribute0.ToInt32() );
			IntPtr lpItemAttribute1		= new IntPtr( lstWupInt.pAttribute1.ToInt32() );
			for ( int i = 0; i < lstWupInt.attributeCnt; i++)
			{
				Marshal.StructureToPtr( pSrc.attributeType[i], lpItemAttributeType, false );
				Marshal.StructureToPtr( pSrc.attribute0[i], lpItemAttribute0, false );
				Marshal.StructureToPtr( pSrc.attribute1[i], lpItemAttribute1, false );
				// Each cursor advances 4 bytes, so item i lands at offset 4*i; with attributeCnt 3
				// the writes go to offsets 0, 4 and 8.
				lpItemAttributeType = new IntPtr( lpItemAttributeType.ToInt32() + 0x04 );
				lpItemAttribute0	= new IntPtr( lpItemAttribute0.ToInt32() + 0x04 );
				lpItemAttribute1	= new IntPtr( lpItemAttribute1.ToInt32() + 0x04 );
			}
		}
		lstWupInt.useSystemType							= pSrc.useSystemType;						// Whether to use a room property value for System Type 
		lstWupInt.systemType							= pSrc.systemType;							// Room property value specified in the System Type 
		lstWupInt.excludeLock							= pSrc.excludeLock;							// To rule out the session that has been locked ( TRUE / FALSE )
		lstWupInt.vacantOnly							= pSrc.vacantOnly;							// To collect only room not full ( TRUE / FALSE )
		lstWupInt.excludeNonHostPrincipalId				= pSrc.excludeNonHostPrincipalId;			// Not to collect the room without a host ( TRUE / FALSE )
		lstWupInt.selectionMethod						= pSrc.selectionMethod;						// Random selection / Result return in order of priority 
		
		// The size is taken after every field, including the three attribute pointers, has been
		// set, and the structure is then copied whole into the new block.
		lnDstSize = Marshal.SizeOf( lstWupInt );
		pDst = Marshal.AllocHGlobal( lnDstSize );												// Exchange reserved destination memory
		
		Marshal.StructureToPtr( lstWupInt, pDst , false );
	}
	
	// Matchmake session search result return
	public static void Matchmake_ExchangeBrowseResult (ref WUNP_MATCHMAKEBROWSERESULT pDst, IntPtr pSrc)
	{
		// Reads the browse result at pSrc into pDst. The header gives count and the address of a
		// contiguous array of gathering structures, which are read one after another. pDst.result
		// is replaced by a new array of exactly count entries, and it is empty when count is 0.
		WUNP_MATCHMAKEBROWSERESULT_INT	lstWupInt;
		lstWupInt = new WUNP_MATCHMAKEBROWSERESULT_INT ();
		lstWupInt = (WUNP_MATCHMAKEBROWSERESULT_INT)Marshal.PtrToStructure( pSrc, typeof( WUNP_MATCHMAKEBROWSERESULT_INT ) );
		// n is the stride between gathering items and must match the stride
		// Matchmake_BrowseSession used when it laid out the slots.
		int n = Marshal.SizeOf ( typeof( WUNP_MATCHMAKEGATHERING_INT ) );
		WUNP_MATCHMAKEGATHERING_INT lstWupItemInt = new WUNP_MATCHMAKEGATHERING_INT ();
		
		pDst.count = lstWupInt.count;
		pDst.result = new WUNP_MATCHMAKEGATHERING[ lstWupInt.count ];
		IntPtr lpItemSrc = new IntPtr( lstWupInt.pResult.ToInt32() );
		for ( int i = 0; i < lstWupInt.count; i ++)
		{
			lstWupItemInt = (WUNP_MATCHMAKEGATHERING_INT)Marshal.PtrToStructure( lpItemSrc, typeof( WUNP_MATCHMAKEGATHERING_INT ) );
			pDst.result[i].gatheringId			= lstWupItemInt.gatheringId;				// gatheringId
			pDst.result[i].ownerPrincipalId		= lstWupItemInt.ownerPrincipalId;			// Session creation holder principalId
			pDst.result[i].hostPrincipalId		= lstWupItemInt.hostPrincipalId;			// Session host principalId
			pDst.result[i].minParticipants		= lstWupItemInt.minParticipants;			// Minimum number of current participants
			pDst.result[i].maxParticipants		= lstWupItemInt.maxParticipants;			// Maximum number of current participants
			pDst.result[i].descriptionSize		= lstWupItemInt.descriptionSize;			// Session comment size
			// descriptionSize is used as a count of UTF-16 characters; a size of 0 yields an empty
			// string without reading the pointer.
			if (pDst.result[i].descriptionSize > 0)
			{
				pDst.result[i].description	= Marshal.PtrToStringUni ( lstWupItemInt.pDescription , (int)pDst.result[i].descriptionSize );	// Session Comments
			} 
			else 
			{
				pDst.result[i].description = string.Empty;
			}
			// Advancing by n bytes keeps the cursor on item boundaries, so item i is read at
			// pResult plus i times n.
			lpItemSrc = new IntPtr( lpItemSrc.ToInt32() + n );
		}
	}
	
	// Matchmake search session
	public static bool Matchmake_BrowseSession (
		ref WUNP_MATCHMAKESEARCHCRITERIA pSearchParam,
		ref WUNP_MATCHMAKERESULTRANGE pRange,
		ref WUNP_MATCHMAKEBROWSERESULT pResult,
		ref uint pNetErrCode,
		ref int pReturnCode
		)
	{
		// Runs a blocking browse. Criteria and range are copied into unmanaged blocks, and a
		// result header with pRange.size empty gathering slots is built. On success the result is
		// converted into pResult, and pNetErrCode and pReturnCode pass straight through to the
		// call. The blocks allocated here are freed whatever the outcome.
		bool lb_Ret;
		int n;
		IntPtr pSearchParamInt;
		
		pSearchParamInt = IntPtr.Zero;
		Matchmake_ExchangeSearchParamInt ( ref pSearchParamInt , ref pSearchParam );
		
		// The range is copied as a single block; its size field also sets how many result slots
		// are prepared below.
		n = Marshal.SizeOf( typeof( WUNP_MATCHMAKERESULTRANGE ) );
		IntPtr pRangeInt = Marshal.AllocHGlobal( n );
		Marshal.StructureToPtr( pRange, pRangeInt , false );
		
		// Count the minimum capacity 
		int lnCapacity = (int)pRange.size;
		
		// Specify these values within WUNP_MATCHMAKEBROWSERESULT_INT
		WUNP_MATCHMAKEBROWSERESULT_INT lstResultInt;
		lstResultInt = new WUNP_MATCHMAKEBROWSERESULT_INT ();
		// count is set to the capacity before the call; after a successful call
		// Matchmake_ExchangeBrowseResult reads count back from the unmanaged header and converts
		// only that many entries.
		lstResultInt.count			= pRange.size;
		
		// Set up the structure to store the result
		int gatheringSize = Marshal.SizeOf( typeof( WUNP_MATCHMAKEGATHERING_INT ) );
		// Each slot gets a description buffer of 256 UTF-16 characters (512 bytes), filled with
		// zero characters before the call.
		int descriptionBytes = sizeof( char ) * 256;
		char[] emptyDescription = new char[256];
		for ( int i = 0; i < 256; i ++)
		{
			emptyDescription[i] = '\0';
		}
		// The managed array keeps each description pointer, so the buffers can be freed later
		// without reading the slots back.
		WUNP_MATCHMAKEGATHERING_INT[] lstResultItemInt = new WUNP_MATCHMAKEGATHERING_INT[ lnCapacity ];
		lstResultInt.pResult		= Marshal.AllocHGlobal( gatheringSize * lnCapacity );
		for ( int i = 0; i < lnCapacity; i ++)
		{
			lstResultItemInt[i].pDescription	= Marshal.AllocHGlobal( descriptionBytes );
			Marshal.Copy( emptyDescription , 0, lstResultItemInt[i].pDescription, 256);
			// Slot i is written at pResult plus i times gatheringSize, the same stride
			// Matchmake_ExchangeBrowseResult uses to read it back.
			Marshal.StructureToPtr( lstResultItemInt[i],
				new IntPtr( (int)lstResultInt.pResult + i * gatheringSize), 
												false );
		}
		
		n = Marshal.SizeOf( typeof( WUNP_MATCHMAKEBROWSERESULT_INT ) );
		IntPtr pResultInt = Marshal.AllocHGlobal( n );
		// The header is copied last so that it carries the pResult address assigned above.
		Marshal.StructureToPtr( lstResultInt, pResultInt , false );

		// DLL call
		lb_Ret = Matchmake_BrowseSessionInt( pSearchParamInt, pRangeInt, pResultInt, 
											ref pNetErrCode, ref pReturnCode );
		// pResult is changed only on success; on failure the caller's structure keeps its previous
		// contents.
		if ( lb_Ret )
		{
			Matchmake_ExchangeBrowseResult( ref pResult, pResultInt );
		}

		// Description buffers are freed through the managed copies, then the slot array, header
		// and range blocks. The criteria block is handled below because its attribute blocks are
		// only reachable by reading it back.
		for (int i = lnCapacity - 1; i >= 0; i --)
		{
			Marshal.FreeHGlobal( lstResultItemInt[i].pDescription );
		}
		Marshal.FreeHGlobal( lstResultInt.pResult );
		Marshal.FreeHGlobal( pResultInt );
		Marshal.FreeHGlobal( pRangeInt );

		WUNP_MATCHMAKESEARCHCRITERIA_INT	lstWupInt;
		lstWupInt = new WUNP_MATCHMAKESEARCHCRITERIA_INT ();
		// Reading the criteria back first recovers the attribute pointers, which would be lost
		// once the block holding them is freed.
		lstWupInt = (WUNP_MATCHMAKESEARCHCRITERIA_INT)Marshal.PtrToStructure( pSearchParamInt, typeof( WUNP_MATCHMAKESEARCHCRITERIA_INT ) );
		Marshal.FreeHGlobal( pSearchParamInt );
		
		// This check mirrors the allocation condition in Matchmake_ExchangeSearchParamInt, so the
		// attribute blocks are freed only when they were allocated.
		if ( lstWupInt.attributeCnt > 0 )
		{
			Marshal.FreeHGlobal( lstWupInt.pAttribute1 );	// Search Key 1
			Marshal.FreeHGlobal( lstWupInt.pAttribute0 );	// Search Key 0
			Marshal.FreeHGlobal( lstWupInt.pAttributeType );// Search key judging method 
				
		}
		
		return lb_Ret;
	}
	
	// Matchmake search session _ Async 
	public static bool Matchmake_BrowseSessionAsync (
		ref WUNP_MATCHMAKESEARCHCRITERIA pSearchParam,
		ref WUNP_MATCHMAKERESULTRANGE pRange,
		ref uint asyncId
		)
	{
		// Starts a browse without waiting for results. Criteria and range are copied into
		// unmanaged blocks, and a new id from PublishAsyncId is stored in asyncId before the call
		// receives it. The range block, the criteria block and its attribute blocks are freed once
		// the call returns.
		bool lb_Ret;
		int n;
		IntPtr pSearchParamInt;
		
		pSearchParamInt = IntPtr.Zero;
		Matchmake_ExchangeSearchParamInt ( ref pSearchParamInt , ref pSearchParam );
		
		n = Marshal.SizeOf( typeof( WUNP_MATCHMAKERESULTRANGE ) );
		IntPtr pRangeInt = Marshal.AllocHGlobal( n );
		Marshal.StructureToPtr( pRange, pRangeInt , false );
		
		// DLL call
		asyncId = PublishAsyncId();
		lb_Ret = Matchmake_BrowseSessionAsyncInt( pSearchParamInt, pRangeInt, asyncId);
		if ( lb_Ret )
		{
		}
		
		Marshal.FreeHGlobal( pRangeInt );

		WUNP_MATCHMAKESEARCHCRITERIA_INT	lstWupInt;
		lstWupInt = new WUNP_MATCHMAKESEARCHCRITERIA_INT ();
		lstWupInt = (WUNP_MATCHMAKESEARCHCRITERIA_INT)Marshal.PtrToStructure( pSearchParamInt, typeof( WUNP_MATCHMAKESEARCHCRITERIA_INT ) );
		Marshal.FreeHGlobal( pSearchParamInt );
		
		if ( lstWupInt.attributeCnt > 0 )
		{
			Marshal.FreeHGlobal( lstWupInt.pAttribute1 );	// Search Key 1
			Marshal.FreeHGlobal( lstWupInt.pAttribute0 );	// Search Key 0
			Marshal.FreeHGlobal( lstWupInt.pAttributeType );// Search key judging method 
				
		}
		
		return lb_Ret;
	}
	
	// Matchmake session search result return
	public static void Matchmake_ExchangeBrowseResultEX (ref WUNP_MATCHMAKEBROWSEEXRESULT pDst, IntPtr pSrc)
	{
		// Converts an extended result. The header's count sizes pDst.result, and each session item
		// is converted by Matchmake_ExchangeSession at its own address, stepping by the size of
		// WUNP_MATCHMAKESESSION_INT. When count is 0, the result is an empty array and no item is
		// read.
		WUNP_MATCHMAKEBROWSEEXRESULT_INT	lstWupInt;
		lstWupInt = new WUNP_MATCHMAKEBROWSEEXRESULT_INT ();
		lstWupInt = (WUNP_MATCHMAKEBROWSEEXRESULT_INT)Marshal.PtrToStructure( pSrc, typeof( WUNP_MATCHMAKEBROWSEEXRESULT_INT ) );
		int n = Marshal.SizeOf ( typeof( WUNP_MATCHMAKESESSION_INT ) );
		
		pDst.count = lstWupInt.count;
		pDst.result = new WUNP_MATCHMAKESESSION[ pDst.count ];
		IntPtr lpItemSrc = new IntPtr( lstWupInt.pResult.ToInt32() );
		for ( int i = 0; i < pDst.count; i ++)
		{
			Matchmake_ExchangeSession( ref pDst.result[i], lpItemSrc );
			lpItemSrc = new IntPtr( lpItemSrc.ToInt32() + n );
		}
	}
	
	// Pre-allocate memory for Matchmake session search result
	private static void Matchmake_MakeBrowseResultEX (ref IntPtr pDst, uint count)
	{
		// Pre-builds an unmanaged extended result with count session slots. Each slot gets four
		// zero-filled buffers: two of six ints for pUseAttribute and pAttribute, one of
		// MATCHMAKE_BUFFER_MAX_LENGTH bytes for pAppBuf, and one of 256 UTF-16 characters for
		// pDescription. The header goes into a new block returned through pDst; the caller frees
		// the header, each slot's buffers and the slot array.
		WUNP_MATCHMAKEBROWSEEXRESULT_INT lstWupInt;
		lstWupInt = new WUNP_MATCHMAKEBROWSEEXRESULT_INT ();
		
		lstWupInt.count = count;
		int nSessionSize = Marshal.SizeOf( typeof( WUNP_MATCHMAKESESSION_INT ) );
		// Six ints of 4 bytes each give 24 bytes per attribute buffer.
		int attributeBytes = Marshal.SizeOf( typeof( int ) ) * 6;
		int[] emptyAttributes = new int[6];
		for ( int j = 0; j < 6; j ++)
		{
			emptyAttributes[j] = 0;
		}
		// The application buffer holds MATCHMAKE_BUFFER_MAX_LENGTH bytes and starts zeroed.
		int appBufBytes = Marshal.SizeOf( typeof( byte ) ) * (int)MATCHMAKE_BUFFER_MAX_LENGTH;
		byte[] emptyAppBuf = new byte[MATCHMAKE_BUFFER_MAX_LENGTH];
		for ( int j = 0; j < MATCHMAKE_BUFFER_MAX_LENGTH; j ++)
		{
			emptyAppBuf[j] = 0;
		}
		int descriptionBytes = sizeof( char ) * 256;
		char[] emptyDescription = new char[256];
		for ( int j = 0; j < 256; j ++)
		{
			emptyDescription[j] = '\0';
		}
		// The managed array only serves as a template for each slot; callers later recover the
		// pointers by reading the slots back from unmanaged memory.
		WUNP_MATCHMAKESESSION_INT[] lstResultItemInt = new WUNP_MATCHMAKESESSION_INT[ lstWupInt.count ];
		// Slots are contiguous, with slot i at pResult plus i times nSessionSize, the same stride
		// used later when reading and freeing them.
		lstWupInt.pResult		= Marshal.AllocHGlobal( nSessionSize * (int)lstWupInt.count );
		for ( int i = 0; i < (int)lstWupInt.count; i ++)
		{
			lstResultItemInt[i].pUseAttribute	= Marshal.AllocHGlobal( attributeBytes );
			Marshal.Copy( emptyAttributes , 0, lstResultItemInt[i].pUseAttribute, 6);
			lstResultItemInt[i].pAttribute		= Marshal.AllocHGlobal( attributeBytes );
			Marshal.Copy( emptyAttributes , 0, lstResultItemInt[i].pAttribute, 6);
			lstResultItemInt[i].pAppBuf		= Marshal.AllocHGlobal( appBufBytes );
			Marshal.Copy( emptyAppBuf , 0, lstResultItemInt[i].pAppBuf, (int)MATCHMAKE_BUFFER_MAX_LENGTH);
			lstResultItemInt[i].pDescription	= Marshal.AllocHGlobal( descriptionBytes );
			Marshal.Copy( emptyDescription , 0, lstResultItemInt[i].pDescription, 256);
			Marshal.StructureToPtr( lstResultItemInt[i],
				new IntPtr( (int)lstWupInt.pResult + i * nSessionSize ), 
				false );
		}
		
		int n = Marshal.SizeOf( typeof( WUNP_MATCHMAKEBROWSEEXRESULT_INT ) );
		pDst = Marshal.AllocHGlobal( n );
		Marshal.StructureToPtr( lstWupInt, pDst , false );
	}
	
	// Matchmake search session
	public static bool MatchmakeBrowseSessionEX (
		ref WUNP_MATCHMAKESEARCHCRITERIA pSearchParam,
		ref WUNP_MATCHMAKERESULTRANGE pRange,
		ref WUNP_MATCHMAKEBROWSEEXRESULT pResult,
		ref uint pNetErrCode,
		ref int pReturnCode
		)
	{
		// Runs a blocking extended browse along the same path as Matchmake_BrowseSession. The
		// slots come from Matchmake_MakeBrowseResultEX with pRange.size entries, and on success
		// each entry is converted into a full session by Matchmake_ExchangeBrowseResultEX.
		bool lb_Ret;
		int n;
		IntPtr pSearchParamInt;
		
		pSearchParamInt = IntPtr.Zero;
		Matchmake_ExchangeSearchParamInt ( ref pSearchParamInt , ref pSearchParam );
		
		n = Marshal.SizeOf( typeof( WUNP_MATCHMAKERESULTRANGE ) );
		IntPtr pRangeInt = Marshal.AllocHGlobal( n );
		Marshal.StructureToPtr( pRange, pRangeInt , false );
		
		IntPtr pResultInt;
		pResultInt = IntPtr.Zero;
		Matchmake_MakeBrowseResultEX( ref pResultInt, pRange.size );
		
		// DLL call
		lb_Ret = Matchmake_BrowseSessionEXInt( pSearchParamInt, pRangeInt, pResultInt, 
											ref pNetErrCode, ref pReturnCode );
		if ( lb_Ret )
		{
			Matchmake_ExchangeBrowseResultEX( ref pResult, pResultInt );
		}
		
		// The header is read back to find the slot array and count; pResultInt can then be freed
		// because this copy keeps both values.
		WUNP_MATCHMAKEBROWSEEXRESULT_INT lstResultInt;
		lstResultInt = new WUNP_MATCHMAKEBROWSEEXRESULT_INT ();
		lstResultInt = (WUNP_MATCHMAKEBROWSEEXRESULT_INT)Marshal.PtrToStructure( pResultInt, typeof( WUNP_MATCHMAKEBROWSEEXRESULT_INT ) );
		Marshal.FreeHGlobal( pResultInt );
		
		IntPtr lpItemInt;
		WUNP_MATCHMAKESESSION_INT lstWupItemInt = new WUNP_MATCHMAKESESSION_INT ();
		int sessionSize = Marshal.SizeOf( typeof( WUNP_MATCHMAKESESSION_INT ) );
		// Each slot is read back at pResult plus i times sessionSize to recover its four buffer
		// pointers. The slot array itself is freed only after the loop, because the reads depend
		// on it.
		for ( int i = (int)lstResultInt.count - 1; i >= 0; i --)
		{
			lpItemInt = new IntPtr( lstResultInt.pResult.ToInt32() + i * sessionSize );
			lstWupItemInt = (WUNP_MATCHMAKESESSION_INT)Marshal.PtrToStructure( lpItemInt, typeof( WUNP_MATCHMAKESESSION_INT ) );
			Marshal.FreeHGlobal( lstWupItemInt.pDescription );
			Marshal.FreeHGlobal( lstWupItemInt.pAppBuf );
			Marshal.FreeHGlobal( lstWupItemInt.pAttribute );
			Marshal.FreeHGlobal( lstWupItemInt.pUseAttribute );
		}
		Marshal.FreeHGlobal( lstResultInt.pResult );
		
		Marshal.FreeHGlobal( pRangeInt );

		// The criteria are read back and freed as in Matchmake_BrowseSession, attribute blocks
		// included when attributeCnt is positive.
		WUNP_MATCHMAKESEARCHCRITERIA_INT	lstWupInt;
		lstWupInt = new WUNP_MATCHMAKESEARCHCRITERIA_INT ();
		lstWupInt = (WUNP_MATCHMAKESEARCHCRITERIA_INT)Marshal.PtrToStructure( pSearchParamInt, typeof( WUNP_MATCHMAKESEARCHCRITERIA_INT ) );
		Marshal.FreeHGlobal( pSearchParamInt );
		
		if ( lstWupInt.attributeCnt > 0 )
		{
			Marshal.FreeHGlobal( lstWupInt.pAttribute1 );	// Search Key 1
			Marshal.FreeHGlobal( lstWupInt.pAttribute0 );	// Search Key 0
			Marshal.FreeHGlobal( lstWupInt.pAttributeType );// Search key judging method 
				
		}
		
		return lb_Ret;
	}

	// Matchmake search session _ Async 
	public static bool Matchmake_BrowseSessionEXAsync (
		ref WUNP_MATCHMAKESEARCHCRITERIA pSearchParam,
		ref WUNP_MATCHMAKERESULTRANGE pRange,
		ref uint asyncId
		)
	{
		// Works like Matchmake_BrowseSessionAsync for the extended browse and prepares no result
		// buffers; only the called method differs.
		bool lb_Ret;
		int n;
		IntPtr pSearchParamInt;
		
		pSearchParamInt = IntPtr.Zero;
		Matchmake_ExchangeSearchParamInt ( ref pSearchParamInt , ref pSearchParam );
		
		n = Marshal.SizeOf( typeof( WUNP_MATCHMAKERESULTRANGE ) );
		IntPtr pRangeInt = Marshal.AllocHGlobal( n );
		Marshal.StructureToPtr( pRange, pRangeInt , false );
		
		// DLL call
		asyncId = PublishAsyncId();
		lb_Ret = Matchmake_BrowseSessionEXAsyncInt( pSearchParamInt, pRangeInt, asyncId);
		if ( lb_Ret )
		{
		}
		
		Marshal.FreeHGlobal( pRangeInt );

		WUNP_MATCHMAKESEARCHCRITERIA_INT	lstWupInt;
		lstWupInt = new WUNP_MATCHMAKESEARCHCRITERIA_INT ();
		lstWupInt = (WUNP_MATCHMAKESEARCHCRITERIA_INT)Marshal.PtrToStructure( pSearchParamInt, typeof( WUNP_MATCHMAKESEARCHCRITERIA_INT ) );
		Marshal.FreeHGlobal( pSearchParamInt );
		
		if ( lstWupInt.attributeCnt > 0 )
		{
			Marshal.FreeHGlobal( lstWupInt.pAttribute1 );	// Search Key 1
			Marshal.FreeHGlobal( lstWupInt.pAttribute0 );	// Search Key 0
			Marshal.FreeHGlobal( lstWupInt.pAttributeType );// Search key judging method 
				
		}
		
		return lb_Ret;
	}
	
	// Search for sessions from the Gathering ID
	public static bool Matchmake_FindByID (
		ref uint[] pGatheringIdArray,
		uint gatheringIdArrayCnt,
		ref WUNP_MATCHMAKEBROWSEEXRESULT pResult,
		ref uint pNetErrCode,
		ref int pReturnCode
		)
	{
		// Looks up sessions by gathering id. The ids are packed into an unmanaged array and a
		// result with one slot per id is pre-built. On success the sessions are converted into
		// pResult, and the blocks are then freed as in MatchmakeBrowseSessionEX.
		bool lb_Ret;
		
		// Specify the gathering Id into memory
		int lnIdArraySize = Marshal.SizeOf( typeof( uint ) ) * (int)gatheringIdArrayCnt;
		IntPtr lpGatheringIdArray = Marshal.AllocHGlobal( lnIdArraySize );
		IntPtr lpItemId = new IntPtr( lpGatheringIdArray.ToInt32() );
		for ( int i = 0; i < (int)gatheringIdArrayCnt; i ++)
		{
			Marshal.StructureToPtr( pGatheringIdArray[i], lpItemId, false );
			lpItemId = new IntPtr( lpItemId.ToInt32() + 0x04 );
		}
		
		// Pre-allocate memory to store the results
		IntPtr pResultInt;
		pResultInt = IntPtr.Zero;
		// The result capacity is the number of ids, since this method takes no range structure.
		Matchmake_MakeBrowseResultEX( ref pResultInt, gatheringIdArrayCnt );
		
		// DLL call
		lb_Ret = Matchmake_FindByIDInt( lpGatheringIdArray, gatheringIdArrayCnt, pResultInt,
										ref pNetErrCode, ref pReturnCode );
		if ( lb_Ret )
		{
			Matchmake_ExchangeBrowseResultEX( ref pResult, pResultInt );
		}
		
		// Delete 
		WUNP_MATCHMAKEBROWSEEXRESULT_INT lstResultInt;
		lstResultInt = new WUNP_MATCHMAKEBROWSEEXRESULT_INT ();
		lstResultInt = (WUNP_MATCHMAKEBROWSEEXRESULT_INT)Marshal.PtrToStructure( pResultInt, typeof( WUNP_MATCHMAKEBROWSEEXRESULT_INT ) );
		Marshal.FreeHGlobal( pResultInt );
		
		IntPtr lpItemInt;
		WUNP_MATCHMAKESESSION_INT lstWupItemInt = new WUNP_MATCHMAKESESSION_INT ();
		int sessionSize = Marshal.SizeOf( typeof( WUNP_MATCHMAKESESSION_INT ) );
		// Slots are read back and their buffers freed before the slot array, and the id array is
		// freed last.
		for ( int i = (int)lstResultInt.count - 1; i >= 0; i --)
		{
			lpItemInt = new IntPtr( lstResultInt.pResult.ToInt32() + i * sessionSize );
			lstWupItemInt = (WUNP_MATCHMAKESESSION_INT)Marshal.PtrToStructure( lpItemInt, typeof( WUNP_MATCHMAKESESSION_INT ) );
			Marshal.FreeHGlobal( lstWupItemInt.pDescription );
			Marshal.FreeHGlobal( lstWupItemInt.pAppBuf );
			Marshal.FreeHGlobal( lstWupItemInt.pAttribute );
			Marshal.FreeHGlobal( lstWupItemInt.pUseAttribute );
		}
		Marshal.FreeHGlobal( lstResultInt.pResult );
		Marshal.FreeHGlobal( lpGatheringIdArray );
		
		return lb_Ret;
	}
	
	// Search for sessions from the Gathering ID _ Async
	public static bool Matchmake_FindByIDAsync (
		ref uint[] pGatheringIdArray,
		uint gatheringIdArrayCnt,
		ref uint asyncId
		)
	{
		// Starts an id lookup under a newly published async id. Only the packed id array is
		// allocated here, and it is freed once the call returns.
		bool lb_Ret;
		
		// Specify the gathering Id into memory
		int lnIdArraySize = Marshal.SizeOf( typeof( uint ) ) * (int)gatheringIdArrayCnt;
		IntPtr lpGatheringIdArray = Marshal.AllocHGlobal( lnIdArraySize );
		IntPtr lpItemId = new IntPtr( lpGatheringIdArray.ToInt32() );
		for ( int i = 0; i < (int)gatheringIdArrayCnt; i ++)
		{
			Marshal.StructureToPtr( pGatheringIdArray[i], lpItemId, false );
			lpItemId = new IntPtr( lpItemId.ToInt32() + 0x04 );
		}
		
		// DLL call
		asyncId = PublishAsyncId();
		lb_Ret = Matchmake_FindByIDAsyncInt( lpGatheringIdArray, gatheringIdArrayCnt, asyncId );
		if ( lb_Ret )
		{
		}
		
		Marshal.FreeHGlobal( lpGatheringIdArray );
		
		return lb_Ret;
	}
	
	// Search of the session from the owner principalId
	public static bool Matchmake_FindByOwner (
		uint principalId,
		ref WUNP_MATCHMAKERESULTRANGE pRange,
		ref WUNP_MATCHMAKEBROWSEEXRESULT pResult,
		ref uint pNetErrCode,
		ref int pReturnCode
		)
	{
		// Looks up sessions owned by principalId, with capacity taken from pRange.size. It takes
		// no search criteria, and otherwise follows MatchmakeBrowseSessionEX: pre-build the slots,
		// convert on success, then free the slot buffers, the slot array and the range block.
		bool lb_Ret;
		int n;
		
		n = Marshal.SizeOf( typeof( WUNP_MATCHMAKERESULTRANGE ) );
		IntPtr pRangeInt = Marshal.AllocHGlobal( n );
		Marshal.StructureToPtr( pRange, pRangeInt , false );
		
		IntPtr pResultInt;
		pResultInt = IntPtr.Zero;
		Matchmake_MakeBrowseResultEX( ref pResultInt, pRange.size );
		
		// DLL call
		lb_Ret = Matchmake_FindByOwnerInt ( principalId, pRangeInt, pResultInt,
											ref pNetErrCode, ref pReturnCode );
		if ( lb_Ret )
		{
			Matchmake_ExchangeBrowseResultEX( ref pResult, pResultInt );
		}
		
		// Delete the memory
		WUNP_MATCHMAKEBROWSEEXRESULT_INT lstResultInt;
		lstResultInt = new WUNP_MATCHMAKEBROWSEEXRESULT_INT ();
		lstResultInt = (WUNP_MATCHMAKEBROWSEEXRESULT_INT)Marshal.PtrToStructure( pResultInt, typeof( WUNP_MATCHMAKEBROWSEEXRESULT_INT ) );
		Marshal.FreeHGlobal( pResultInt );
		
		IntPtr lpItemInt;
		WUNP_MATCHMAKESESSION_INT lstWupItemInt = new WUNP_MATCHMAKESESSION_INT ();
		int sessionSize = Marshal.SizeOf( typeof( WUNP_MATCHMAKESESSION_INT ) );
		for ( int i = (int)lstResultInt.count - 1; i >= 0; i --)
		{
			lpItemInt = new IntPtr( lstResultInt.pResult.ToInt32() + i * sessionSize );
			lstWupItemInt = (WUNP_MATCHMAKESESSION_INT)Marshal.PtrToStructure( lpItemInt, typeof( WUNP_MATCHMAKESESSION_INT ) );
			Marshal.FreeHGlobal( lstWupItemInt.pDescription );
			Marshal.FreeHGlobal( lstWupItemInt.pAppBuf );
			Marshal.FreeHGlobal( lstWupItemInt.pAttribute );
			Marshal.FreeHGlobal( lstWupItemInt.pUseAttribute );
		}
		Marshal.FreeHGlobal( lstResultInt.pResult );
		
		Marshal.FreeHGlobal( pRangeInt );
		
		return lb_Ret;
	}
	
	// Search of the session from the owner principalId _ Async
	public static bool Matchmake_FindByOwnerAsync (
		uint principalId,
		ref WUNP_MATCHMAKERESULTRANGE pRange,
		ref uint asyncId
		)
	{
		// Starts an owner lookup; only the range block is allocated, and it is freed after the
		// call that receives the published asyncId.
		bool lb_Ret;
		int n;
		
		n = Marshal.SizeOf( typeof( WUNP_MATCHMAKERESULTRANGE ) );
		IntPtr pRangeInt = Marshal.AllocHGlobal( n );
		Marshal.StructureToPtr( pRange, pRangeInt , false );
		
		// DLL call
		asyncId = PublishAsyncId();
		lb_Ret = Matchmake_FindByOwnerAsyncInt ( principalId, pRangeInt, asyncId);
		if ( lb_Ret )
		{
		}
		
		Marshal.FreeHGlobal( pRangeInt );
		
		return lb_Ret;
	}
		
	public static bool Matchmake_JoinSession( uint gatheringId,
											  ref byte[] pSessionKey,
											  string pStrMsg,
											  ref uint pNetErrCode,
											  ref int pReturnCode )
	{
		// Joins the session with gatheringId by passing a 32-byte key buffer and a 256-character
		// message buffer to the call. On success, the key written by the call is copied back into
		// pSessionKey, and pNetErrCode and pReturnCode pass through to the call.
		bool lb_Ret;
		int n;
	
		// The caller's key array is zeroed first, so it must have at least 32 elements, and a
		// failed join leaves it all zero rather than with its old contents.
		for( int i = 0; i < 32; ++i )
		{
			pSessionKey[i] = 0;
		}
		n = Marshal.SizeOf( typeof( byte ) ) * 32;
		IntPtr lpSessionKey = Marshal.AllocHGlobal( n );
		Marshal.Copy( pSessionKey, 0x00, lpSessionKey, 32 );

		// The message buffer is 256 UTF-16 characters (512 bytes) and is zero-filled before the
		// text is copied in.
		n = sizeof( char ) * 256;
		IntPtr lpMessage = Marshal.AllocHGlobal( n );
		char[] messageChars = new char[256];
		for ( int i = 0; i < 256; i ++)
		{
			messageChars[i] = '\0';
		}
		Marshal.Copy( messageChars , 0, lpMessage, 256);

		// At most 255 characters are copied, so the last character keeps its zero and the text is
		// always terminated. For "hi", three characters including the appended terminator are
		// copied, and a 300-character message is cut to its first 255. A null message concatenates
		// to just the terminator.
		string terminatedMessage = pStrMsg + '\0';
		messageChars = terminatedMessage.ToCharArray();
		Marshal.Copy( messageChars, 0, lpMessage, Math.Min( messageChars.Length, 255 ) );


		lb_Ret = Matchmake_JoinSessionInt( gatheringId, lpSessionKey, lpMessage, ref pNetErrCode, ref pReturnCode );

		if( lb_Ret )
		{
			// The key is copied back only on success, so a failed join keeps the zeroed key.
			Marshal.Copy( lpSessionKey, pSessionKey, 0x00, 32 );
		}

		Marshal.FreeHGlobal( lpMessage );
		Marshal.FreeHGlobal( lpSessionKey );

		return lb_Ret;
	}
}
