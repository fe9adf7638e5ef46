/*
 * Converts managed persistent-gathering parameters and results to and from unmanaged memory around
 * calls to native entry points whose names end in Int. Create and update calls first run
 * Matchmake_ExchangePersistentInt, which builds a WUNP_MATCHMAKEPERSISTENT_INT in global heap
 * memory with separate password, attribute, app buffer, date and description blocks. After the
 * native call, the wrapper reads that struct back and frees those blocks under the same flags that
 * chose to allocate them. Find calls instead preallocate a result array with
 * Matchmake_MakePersistentResult, let the native side fill it, convert it with
 * Matchmake_ExchangePersistentResult and then free it entry by entry. Async variants take an id
 * from PublishAsyncId and hand it both to the native call and back to the caller.
 */
using System.Runtime.InteropServices;
using UnityEngine;
using System;

public partial class WiiUNexPlugin : MonoBehaviour
{

	/// <summary>
	/// Builds the unmanaged form of pSrc and returns its address in pDst. Booleans become 0 or 1
	/// integers, strings become zero-terminated UTF-16 buffers, and optional members get a buffer
	/// only when their use flag is set, otherwise keeping a zero pointer. The caller owns
	/// everything allocated here and must free it in the same flag-driven way, as the create and
	/// update wrappers do after their native call.
	/// </summary>
	private static void	Matchmake_ExchangePersistentInt( ref IntPtr pDst, ref WUNP_MATCHMAKEPERSISTENT pSrc )
	{
		// The size of one date block, shared by the start and end copies.
		int dsize = Marshal.SizeOf( typeof( WUNP_DATETIME ) );
		int size;
		WUNP_MATCHMAKEPERSISTENT_INT	wup = new WUNP_MATCHMAKEPERSISTENT_INT();
		wup.persistentType = pSrc.persistentType;
		if( pSrc.usePassword == false ) wup.usePassword = 0;
		else							wup.usePassword = 1;

		// Room for 256 UTF-16 chars, 512 bytes; the description uses the same size.
		size = sizeof( char ) * 256;
		wup.pPassword = Marshal.AllocHGlobal( size );
		// The appended terminator counts toward the 256-char clamp. For example, "abc" becomes 4
		// chars, so 8 bytes are copied and the rest of the 512-byte buffer is left as allocated.
		string form_password				= pSrc.password + '\0';
		char[]  pw_buffer					= form_password.ToCharArray();
		int pw_length						= pw_buffer.Length;
		if( pw_length > 256)				pw_length = 256;
		Marshal.Copy( pw_buffer, 0, wup.pPassword, pw_length );
		wup.attributeCnt = pSrc.attributeCnt;

		uint i;
		uint useValue;
		// Each attribute and each use flag takes 4 bytes, so with attributeCnt 3 each of the two
		// blocks is 12 bytes. pSrc.useAttribute and pSrc.attribute must hold at least attributeCnt
		// entries.
		size = 4 * (int)wup.attributeCnt;
		wup.pUseAttribute = Marshal.AllocHGlobal( size );
		wup.pAttribute    = Marshal.AllocHGlobal( size );
		// Separate cursors walk the two blocks in step, so the base pointers stay intact for
		// freeing.
		IntPtr	useAttributePtr = new IntPtr( wup.pUseAttribute.ToInt32() );
		IntPtr	attributePtr = new IntPtr( wup.pAttribute.ToInt32() );
		for( i = 0 ; i < wup.attributeCnt ; i++ )
		{
			if( pSrc.useAttribute[i] == false ) useValue = 0;
			else useValue = 1;
			Marshal.StructureToPtr( useValue, useAttributePtr, false );
			useAttributePtr = new IntPtr( useAttributePtr.ToInt32() + 4 );
			Marshal.StructureToPtr( pSrc.attribute[i], attributePtr, false );
			attributePtr = new IntPtr( attributePtr.ToInt32() + 4 );
		}

		// When useAppBuf is false, the size is forced to 0, so the wrappers' free check skips
		// pAppBuf. With useAppBuf set but appBufSize 0, no buffer is allocated either. pSrc.appBuf
		// must hold at least appBufSize bytes.
		if( pSrc.useAppBuf == false )
		{
			wup.useAppBuf = 0;
			wup.appBufSize = 0;
		}
		else
		{
			wup.useAppBuf = 1;
			wup.appBufSize = pSrc.appBufSize;
			if( wup.appBufSize > 0 )
			{
				wup.pAppBuf = Marshal.AllocHGlobal( (int)wup.appBufSize );
				Marshal.Copy( pSrc.appBuf, 0, wup.pAppBuf, (int)wup.appBufSize );
			}
		}
		// Dates are copied by value into their own blocks, so the native struct carries pointers
		// to them.
		if( pSrc.useStart == false )
		{
			wup.useStart = 0;
		}
		else
		{
			wup.useStart = 1;
			wup.pStart = Marshal.AllocHGlobal( dsize );
			Marshal.StructureToPtr( pSrc.start, wup.pStart, false );
		}
		if( pSrc.useEnd == false )
		{
			wup.useEnd = 0;
		}
		else
		{
			wup.useEnd = 1;
			wup.pEnd = Marshal.AllocHGlobal( dsize );
			Marshal.StructureToPtr( pSrc.end, wup.pEnd, false );
		}
		wup.sessionCount		= pSrc.sessionCount;
		wup.participationCount	= pSrc.participationCount;
		wup.gatheringId			= pSrc.gatheringId;
		// The description follows the password's rule: at most 256 chars including the terminator,
		// in a 512-byte block.
		if( pSrc.useDescription == false ) wup.useDescription = 0 ;
		else
		{
			wup.useDescription = 1 ;
			size = sizeof( char ) * 256;
			wup.pDescription		= Marshal.AllocHGlobal( size );
			string form_desc		= pSrc.description + '\0';
			char[]  desc_buffer		= form_desc.ToCharArray();
			int desc_length			= desc_buffer.Length;
			if( desc_length > 256)	desc_length = 256;
			Marshal.Copy( desc_buffer, 0, wup.pDescription, desc_length );
		}
		wup.ownerPrincipalId	= pSrc.ownerPrincipalId;
		wup.hostPrincipalId		= pSrc.hostPrincipalId;
		wup.minParticipants		= pSrc.minParticipants;
		wup.maxParticipants		= pSrc.maxParticipants;
		wup.flag				= pSrc.flag;

		// The header is sized from the filled struct and allocated last, so it holds every pointer
		// set above.
		size = Marshal.SizeOf( wup );
		pDst = Marshal.AllocHGlobal( size );
		Marshal.StructureToPtr( wup, pDst, false );
	}

	/// <summary>
	/// Writes a blank WUNP_MATCHMAKEPERSISTENT_INT at pDst, which must already point at room for
	/// one. Every pointer member gets its own block. The password, app buffer and description
	/// blocks are zero-filled; the attribute blocks are asize bytes each, and the date blocks one
	/// WUNP_DATETIME each. Matchmake_MakePersistentResult calls this once per result slot.
	/// </summary>
	private static void		Matchmake_MakePersistent( ref IntPtr pDst )
	{
		int	size = sizeof( char ) * 256;
		char[]		emptyPassword = new char[256];
		for( int i = 0 ; i < 256 ; i++ )
			emptyPassword[i] = '\0';

		int		asize = 24;
		int		bsize = Marshal.SizeOf( typeof( byte ) ) * (int)MATCHMAKE_BUFFER_MAX_LENGTH;
		byte[]	emptyAppBuf = new byte[MATCHMAKE_BUFFER_MAX_LENGTH];
		for( int i = 0 ; i < MATCHMAKE_BUFFER_MAX_LENGTH ; i++ )
			emptyAppBuf[i] = 0;

		int dsize = Marshal.SizeOf( typeof( WUNP_DATETIME ) );

		int hsize = sizeof( char ) * 256;
		char[]		emptyDescription = new char[256];
		for( int i = 0 ; i < 256 ; i++ )
			emptyDescription[i] = '\0';

		WUNP_MATCHMAKEPERSISTENT_INT	wup_PersistentSession;
		wup_PersistentSession = new WUNP_MATCHMAKEPERSISTENT_INT();
		wup_PersistentSession.pPassword			= Marshal.AllocHGlobal( size );										Marshal.Copy( emptyPassword, 0, wup_PersistentSession.pPassword, 256 );
		wup_PersistentSession.pUseAttribute		= Marshal.AllocHGlobal( asize );
		wup_PersistentSession.pAttribute		= Marshal.AllocHGlobal( asize );
		wup_PersistentSession.pAppBuf			= Marshal.AllocHGlobal( bsize );									Marshal.Copy( emptyAppBuf, 0, wup_PersistentSession.pAppBuf, (int)MATCHMAKE_BUFFER_MAX_LENGTH );
		wup_PersistentSession.pStart			= Marshal.AllocHGlobal( dsize );
		wup_PersistentSession.pEnd				= Marshal.AllocHGlobal( dsize );
		wup_PersistentSession.pDescription		= Marshal.AllocHGlobal( hsize );									Marshal.Copy( emptyDescription, 0, wup_PersistentSession.pDescription, 256);
		
		Marshal.StructureToPtr( wup_PersistentSession, pDst, false );
	}

	/// <summary>
	/// Synchronous create. Converts pPersistentParam and passes it, with a 512-byte copy of
	/// pStrMsg, to Matchmake_CreatePersistentGatheringInt, which reports the gathering id, network
	/// error code and return code through the ref arguments. The message buffer and the converted
	/// parameter are freed after the call whatever ret is.
	/// </summary>
	public static bool Matchmake_CreatePersistentGathering
	(
		ref			WUNP_MATCHMAKEPERSISTENT	pPersistentParam,	///< [IN]	セッション生成パラメータ
		ref			UInt32						pGatheringId,		///< [OUT]	ギャザリングID
		string		pStrMsg,										///< [IN]	メッセージ(制限文字数255文字)
		ref			UInt32						pNetErrCode,		///< [OUT]	ネットワークエラーコード
		ref			Int32						pReturnCode			///< [OUT]	処理結果
	)
	{
		bool		ret;
		int			size;

		IntPtr		ptr_persistentParam = new IntPtr();
		Matchmake_ExchangePersistentInt( ref ptr_persistentParam, ref pPersistentParam );

		size = sizeof( char ) * 256;
		IntPtr		ptr_Msg = Marshal.AllocHGlobal( size );
		// The terminator is appended before copying, so an empty message still sends one zero
		// char.
		string	form_pStrMsg = pStrMsg + '\0';
		char[]	wuch = form_pStrMsg.ToCharArray();
		Marshal.Copy( wuch, 0, ptr_Msg, wuch.Length );

		ret = Matchmake_CreatePersistentGatheringInt( ptr_persistentParam,
								ref pGatheringId,
								ptr_Msg,
								ref pNetErrCode,
								ref pReturnCode );

		Marshal.FreeHGlobal( ptr_Msg );

		// The header is read back to recover the sub-buffer pointers before its own block is
		// freed. The managed argument's use flags decide which optional blocks exist, mirroring
		// Matchmake_ExchangePersistentInt.
		WUNP_MATCHMAKEPERSISTENT_INT		wup;
		wup = new WUNP_MATCHMAKEPERSISTENT_INT();
		wup = (WUNP_MATCHMAKEPERSISTENT_INT)Marshal.PtrToStructure( ptr_persistentParam, typeof( WUNP_MATCHMAKEPERSISTENT_INT ) );
		Marshal.FreeHGlobal( ptr_persistentParam );
		if( pPersistentParam.useDescription == true ) Marshal.FreeHGlobal( wup.pDescription );
		if( pPersistentParam.useEnd == true )		Marshal.FreeHGlobal( wup.pEnd );
		if( pPersistentParam.useStart == true )		Marshal.FreeHGlobal( wup.pStart );
		if( pPersistentParam.useAppBuf == true && wup.appBufSize > 0 )	Marshal.FreeHGlobal( wup.pAppBuf );
		Marshal.FreeHGlobal( wup.pAttribute );
		Marshal.FreeHGlobal( wup.pUseAttribute );
		Marshal.FreeHGlobal( wup.pPassword );

		return	ret;
	}

	/// <summary>
	/// Async create, with the same conversion and cleanup as the synchronous version. The result
	/// arrives later under asyncId, which comes from PublishAsyncId before the call and returns to
	/// the caller through the ref argument.
	/// </summary>
	public static bool Matchmake_CreatePersistentGatheringAsync
	(
		ref			WUNP_MATCHMAKEPERSISTENT	pPersistentParam,	///< [IN]	セッション生成パラメータ
		string		pStrMsg,										///< [IN]	メッセージ(制限文字数255文字)
		ref			UInt32						asyncId
	)
	{
		bool		ret;
		int			size;

		IntPtr		ptr_persistentParam = new IntPtr();
		Matchmake_ExchangePersistentInt( ref ptr_persistentParam, ref pPersistentParam );

		size = sizeof( char ) * 256;
		IntPtr		ptr_Msg = Marshal.AllocHGlobal( size );
		string	form_pStrMsg = pStrMsg + '\0';
		char[]	wuch = form_pStrMsg.ToCharArray();
		Marshal.Copy( wuch, 0, ptr_Msg, wuch.Length );

		// The id is published before the native call, so the caller holds it even when ret is
		// false.
		asyncId = PublishAsyncId();
		ret = Matchmake_CreatePersistentGatheringAsyncInt( ptr_persistentParam,
								ptr_Msg,
								asyncId );

		Marshal.FreeHGlobal( ptr_Msg );

		WUNP_MATCHMAKEPERSISTENT_INT		wup;
		wup = new WUNP_MATCHMAKEPERSISTENT_INT();
		wup = (WUNP_MATCHMAKEPERSISTENT_INT)Marshal.PtrToStructure( ptr_persistentParam, typeof( WUNP_MATCHMAKEPERSISTENT_INT ) );
		Marshal.FreeHGlobal( ptr_persistentParam );
		if( pPersistentParam.useDescription == true ) Marshal.FreeHGlobal( wup.pDescription );
		if( pPersistentParam.useEnd == true )		Marshal.FreeHGlobal( wup.pEnd );
		if( pPersistentParam.useStart == true )		Marshal.FreeHGlobal( wup.pStart );
		if( pPersistentParam.useAppBuf == true && wup.appBufSize > 0 )	Marshal.FreeHGlobal( wup.pAppBuf );
		Marshal.FreeHGlobal( wup.pAttribute );
		Marshal.FreeHGlobal( wup.pUseAttribute );
		Marshal.FreeHGlobal( wup.pPassword );

		return	ret;
	}

	/// <summary>
	/// Synchronous update of the gathering described by pPersistentParam. No message is sent, and
	/// the error and return codes come back through the ref arguments. Conversion and cleanup
	/// follow the create path.
	/// </summary>
	public static bool	Matchmake_UpdatePersistentGathering
	(
		ref			WUNP_MATCHMAKEPERSISTENT	pPersistentParam,	///< [IN]	アップデート対象とするセッション識別子
		ref			UInt32						pNetErrCode,		///< [OUT]	ネットワークエラーコード
		ref			Int32						pReturnCode			///< [OUT]	
	)
	{
		bool		ret;

		IntPtr		ptr_persistentParam = new IntPtr();
		Matchmake_ExchangePersistentInt( ref ptr_persistentParam, ref pPersistentParam );

		ret = Matchmake_UpdatePersistentGatheringInt( ptr_persistentParam,
							ref pNetErrCode,
							ref pReturnCode );

		WUNP_MATCHMAKEPERSISTENT_INT		wup;
		wup = new WUNP_MATCHMAKEPERSISTENT_INT();
		wup = (WUNP_MATCHMAKEPERSISTENT_INT)Marshal.PtrToStructure( ptr_persistentParam, typeof( WUNP_MATCHMAKEPERSISTENT_INT ) );
		Marshal.FreeHGlobal( ptr_persistentParam );
		if( pPersistentParam.useDescription == true ) Marshal.FreeHGlobal( wup.pDescription );
		if( pPersistentParam.useEnd == true )		Marshal.FreeHGlobal( wup.pEnd );
		if( pPersistentParam.useStart == true )		Marshal.FreeHGlobal( wup.pStart );
		if( pPersistentParam.useAppBuf == true && wup.appBufSize > 0 )	Marshal.FreeHGlobal( wup.pAppBuf );
		Marshal.FreeHGlobal( wup.pAttribute );
		Marshal.FreeHGlobal( wup.pUseAttribute );
		Marshal.FreeHGlobal( wup.pPassword );

		return	ret;
	}

	/// <summary>
	/// Async update. Publishes an id, starts Matchmake_UpdatePersistentGatheringAsyncInt with the
	/// converted parameter, and frees the converted blocks once the call returns.
	/// </summary>
	public static bool	Matchmake_UpdatePersistentGatheringAsync
	(
		ref			WUNP_MATCHMAKEPERSISTENT	pPersistentParam,	///< [IN]	アップデート対象とするセッション識別子
		ref			UInt32						asyncId
	)
	{
		bool		ret;

		IntPtr		ptr_persistentParam = new IntPtr();
		Matchmake_ExchangePersistentInt( ref ptr_persistentParam, ref pPersistentParam );

		asyncId = PublishAsyncId();
		ret = Matchmake_UpdatePersistentGatheringAsyncInt( ptr_persistentParam,
							asyncId );

		WUNP_MATCHMAKEPERSISTENT_INT		wup;
		wup = new WUNP_MATCHMAKEPERSISTENT_INT();
		wup = (WUNP_MATCHMAKEPERSISTENT_INT)Marshal.PtrToStructure( ptr_persistentParam, typeof( WUNP_MATCHMAKEPERSISTENT_INT ) );
		Marshal.FreeHGlobal( ptr_persistentParam );
		if( pPersistentParam.useDescription == true ) Marshal.FreeHGlobal( wup.pDescription );
		if( pPersistentParam.useEnd == true )		Marshal.FreeHGlobal( wup.pEnd );
		if( pPersistentParam.useStart == true )		Marshal.FreeHGlobal( wup.pStart );
		if( pPersistentParam.useAppBuf == true && wup.appBufSize > 0 )	Marshal.FreeHGlobal( wup.pAppBuf );
		Marshal.FreeHGlobal( wup.pAttribute );
		Marshal.FreeHGlobal( wup.pUseAttribute );
		Marshal.FreeHGlobal( wup.pPassword );

		return	ret;
	}

	/// <summary>
	/// Copies the native result list at pSrc into pDst. Entries lie back to back, one
	/// WUNP_MATCHMAKEPERSISTENT_INT each, so the cursor advances by that struct's size: with count
	/// 2, the second entry starts size bytes after pResult. Each entry's address goes to
	/// Matchmake_ExchangePersistent. When count is 0, pDst.result is left as it was.
	/// </summary>
	public	static		void	Matchmake_ExchangePersistentResult( ref WUNP_MATCHMAKEPERSISTENTRESULT pDst, IntPtr pSrc )
	{
		int size = Marshal.SizeOf( typeof( WUNP_MATCHMAKEPERSISTENT_INT ) );
		WUNP_MATCHMAKEPERSISTENTRESULT_INT	wup;
		wup = new WUNP_MATCHMAKEPERSISTENTRESULT_INT();
		wup = (WUNP_MATCHMAKEPERSISTENTRESULT_INT)Marshal.PtrToStructure( pSrc, typeof( WUNP_MATCHMAKEPERSISTENTRESULT_INT ) );

		pDst.count = wup.count;
		if( pDst.count > 0 )
		{
			pDst.result = new WUNP_MATCHMAKEPERSISTENT[pDst.count];
			IntPtr			ptr = wup.pResult;
			for( uint i = 0 ; i < pDst.count ; i++ )
			{
				Matchmake_ExchangePersistent( ref pDst.result[i], ptr );
				ptr = new IntPtr( ptr.ToInt32() + size );
			}
		}
	}

	/// <summary>
	/// Builds an unmanaged result header whose pResult points at count blank entries, each filled
	/// by Matchmake_MakePersistent. Only pResult is set on the header; the rest keeps default
	/// values.
	/// </summary>
	private	static		void	Matchmake_MakePersistentResult( ref IntPtr pDst, int count )
	{
		int size, size2;
		WUNP_MATCHMAKEPERSISTENTRESULT_INT	wup;
		wup = new WUNP_MATCHMAKEPERSISTENTRESULT_INT();

		size2 = Marshal.SizeOf( typeof( WUNP_MATCHMAKEPERSISTENT_INT ) );
		size = size2 * count;
		wup.pResult = Marshal.AllocHGlobal( size );
		IntPtr		ptr = new IntPtr( wup.pResult.ToInt32() );
		for( int i = 0 ; i < count ; i++ )
		{
			Matchmake_MakePersistent( ref ptr );
			ptr = new IntPtr( ptr.ToInt32() + size2 );
		}

		size = Marshal.SizeOf( typeof( WUNP_MATCHMAKEPERSISTENTRESULT_INT ) );
		pDst = Marshal.AllocHGlobal( size );
		Marshal.StructureToPtr( wup, pDst, false );
	}

	/// <summary>
	/// Synchronous official search. Preallocates a result array sized to pRange.size, copies the
	/// range into its own block, and after a successful call converts the result into pResult.
	/// Cleanup runs whether or not the call succeeded.
	/// </summary>
	public static bool Matchmake_FindOfficialPersistentGathering( bool isAvailableOnly, ref WUNP_MATCHMAKERESULTRANGE pRange, ref WUNP_MATCHMAKEPERSISTENTRESULT pResult, ref UInt32 pNetErrCode, ref Int32 pReturnCode )
	{
		bool	ret;

		// The native side takes the flag as a 32-bit 0 or 1.
		UInt32	WUNP_BOOL_isAvailableOnly = 0;
		if( isAvailableOnly == true )	WUNP_BOOL_isAvailableOnly = 1;

		IntPtr	ptr_Result = new IntPtr();
		Matchmake_MakePersistentResult( ref ptr_Result, (int)pRange.size );

		int	size = Marshal.SizeOf( typeof( WUNP_MATCHMAKERESULTRANGE ) );
		IntPtr	ptr_pRange = Marshal.AllocHGlobal( size );
		Marshal.StructureToPtr( pRange, ptr_pRange, false );

		ret = Matchmake_FindOfficialPersistentGatheringInt( WUNP_BOOL_isAvailableOnly, ptr_pRange, ptr_Result, ref pNetErrCode, ref pReturnCode );
		if( ret == true )
		{
			Matchmake_ExchangePersistentResult( ref pResult, ptr_Result );
		}

		Marshal.FreeHGlobal( ptr_pRange );

		// Re-reads the header to reach the entries. The loop counts pRange.size entries while the
		// cursor moves forward from the first, freeing all seven sub-buffers of each, since
		// Matchmake_MakePersistent allocated every one of them.
		WUNP_MATCHMAKEPERSISTENTRESULT_INT		wup;
		wup = new WUNP_MATCHMAKEPERSISTENTRESULT_INT();
		wup = (WUNP_MATCHMAKEPERSISTENTRESULT_INT)Marshal.PtrToStructure( ptr_Result, typeof( WUNP_MATCHMAKEPERSISTENTRESULT_INT ) );
		int	size2 = Marshal.SizeOf( typeof( WUNP_MATCHMAKEPERSISTENT_INT ) );
		IntPtr	ptr_result = new IntPtr( wup.pResult.ToInt32() );
		for( int i = (int)pRange.size - 1 ; i >= 0 ; i-- )
		{
			WUNP_MATCHMAKEPERSISTENT_INT	wupresult;
			wupresult = new WUNP_MATCHMAKEPERSISTENT_INT();
			wupresult = (WUNP_MATCHMAKEPERSISTENT_INT)Marshal.PtrToStructure( ptr_result, typeof( WUNP_MATCHMAKEPERSISTENT_INT ) );
			Marshal.FreeHGlobal( wupresult.pDescription );
			Marshal.FreeHGlobal( wupresult.pEnd );
			Marshal.FreeHGlobal( wupresult.pStart );
			Marshal.FreeHGlobal( wupresult.pAppBuf );
			Marshal.FreeHGlobal( wupresult.pAttribute );
			Marshal.FreeHGlobal( wupresult.pUseAttribute );
			Marshal.FreeHGlobal( wupresult.pPassword );
			ptr_result = new IntPtr( ptr_result.ToInt32() + size2 );
		}

		Marshal.FreeHGlobal( ptr_Result );

		return	ret;
	}

	/// <summary>
	/// Async official search. Copies the range, publishes an id and starts the native search. No
	/// result array is built here, since results are delivered later under asyncId.
	/// </summary>
	public static bool Matchmake_FindOfficialPersistentGatheringAsync( bool isAvailableOnly, ref WUNP_MATCHMAKERESULTRANGE pRange, ref UInt32 asyncId )
	{
		bool	ret;

		UInt32	WUNP_BOOL_isAvailableOnly = 0;
		if( isAvailableOnly == true )	WUNP_BOOL_isAvailableOnly = 1;

		int	size = Marshal.SizeOf( typeof( WUNP_MATCHMAKERESULTRANGE ) );
		IntPtr	ptr_pRange = Marshal.AllocHGlobal( size );
		Marshal.StructureToPtr( pRange, ptr_pRange, false );

		asyncId = PublishAsyncId();
		ret = Matchmake_FindOfficialPersistentGatheringAsyncInt( WUNP_BOOL_isAvailableOnly, ptr_pRange, asyncId );

		return	ret;
	}

	/// <summary>
	/// Synchronous lookup by ids. The ids are packed as 4-byte values, so three ids take 12 bytes,
	/// and one blank result entry is preallocated per id. pGatheringIdList must hold at least
	/// gatheringIdListCnt values.
	/// </summary>
	public static bool Matchmake_FindPersistentGatheringByGatheringId( ref UInt32[] pGatheringIdList, UInt32 gatheringIdListCnt, ref WUNP_MATCHMAKEPERSISTENTRESULT pResult, ref UInt32 pNetErrCode, ref Int32 pReturnCode )
	{
		bool	ret;

		int	size = Marshal.SizeOf( typeof( UInt32 ) ) * (int)gatheringIdListCnt;
		IntPtr	ptr_GatheringIdList = Marshal.AllocHGlobal( size );
		IntPtr	ptr = new IntPtr( ptr_GatheringIdList.ToInt32() );
		for( int i = 0 ; i < (int)gatheringIdListCnt ; i++ )
		{
			Marshal.StructureToPtr( pGatheringIdList[i], ptr, false );
			ptr = new IntPtr( ptr.ToInt32() + 4 );
		}

		IntPtr		ptr_Result = new IntPtr();
		Matchmake_MakePersistentResult( ref ptr_Result, (int)gatheringIdListCnt );
		ret = Matchmake_FindPersistentGatheringByGatheringIdInt( ptr_GatheringIdList, gatheringIdListCnt, ptr_Result, ref pNetErrCode, ref pReturnCode );
		if( ret == true )
		{
			Matchmake_ExchangePersistentResult( ref pResult, ptr_Result );
		}

		// Same per-entry cleanup as the official search, sized by the id count, followed by the
		// header and the packed list.
		WUNP_MATCHMAKEPERSISTENTRESULT_INT		wup;
		wup = new WUNP_MATCHMAKEPERSISTENTRESULT_INT();
		wup = (WUNP_MATCHMAKEPERSISTENTRESULT_INT)Marshal.PtrToStructure( ptr_Result, typeof( WUNP_MATCHMAKEPERSISTENTRESULT_INT ) );
		int	size2 = Marshal.SizeOf( typeof( WUNP_MATCHMAKEPERSISTENT_INT ) );
		ptr = new IntPtr( wup.pResult.ToInt32() );
		for( int i = (int)gatheringIdListCnt - 1 ; i >= 0 ; i-- )
		{
			WUNP_MATCHMAKEPERSISTENT_INT	wupresult;
			wupresult = new WUNP_MATCHMAKEPERSISTENT_INT();
			wupresult = (WUNP_MATCHMAKEPERSISTENT_INT)Marshal.PtrToStructure( ptr, typeof( WUNP_MATCHMAKEPERSISTENT_INT ) );
			Marshal.FreeHGlobal( wupresult.pDescription );
			Marshal.FreeHGlobal( wupresult.pEnd );
			Marshal.FreeHGlobal( wupresult.pStart );
			Marshal.FreeHGlobal( wupresult.pAppBuf );
			Marshal.FreeHGlobal( wupresult.pAttribute );
			Marshal.FreeHGlobal( wupresult.pUseAttribute );
			Marshal.FreeHGlobal( wupresult.pPassword );
			ptr = new IntPtr( ptr.ToInt32() + size2 );
		}

		Marshal.FreeHGlobal( ptr_Result );
		Marshal.FreeHGlobal( ptr_GatheringIdList );

		return	ret;
	}

	/// <summary>
	/// Async lookup by ids. Packs the ids the same way, publishes an id, starts the native call and
	/// frees the packed list once it returns.
	/// </summary>
	public static bool Matchmake_FindPersistentGatheringByGatheringIdAsync( ref UInt32[] pGatheringIdList, UInt32 gatheringIdListCnt, ref UInt32 asyncId )
	{
		bool	ret;

		int	size = Marshal.SizeOf( typeof( UInt32 ) ) * (int)gatheringIdListCnt;
		IntPtr	ptr_GatheringIdList = Marshal.AllocHGlobal( size );
		IntPtr	ptr = new IntPtr( ptr_GatheringIdList.ToInt32() );
		for( int i = 0 ; i < (int)gatheringIdListCnt ; i++ )
		{
			Marshal.StructureToPtr( pGatheringIdList[i], ptr, false );
			ptr = new IntPtr( ptr.ToInt32() + 4 );
		}

		asyncId = PublishAsyncId();
		ret = Matchmake_FindPersistentGatheringByGatheringIdAsyncInt( ptr_GatheringIdList, gatheringIdListCnt, asyncId );
		Marshal.FreeHGlobal( ptr_GatheringIdList );

		return	ret;
	}

	/// <summary>
	/// Synchronous search for gatherings that principalId takes part in. Follows the same
	/// preallocate, convert and free sequence as the official search, sized by pRange.size.
	/// </summary>
	public static bool Matchmake_FindPersistentGatheringByParticipant( UInt32 principalId, ref WUNP_MATCHMAKERESULTRANGE pRange, ref WUNP_MATCHMAKEPERSISTENTRESULT pResult, ref UInt32 pNetErrCode, ref Int32 pReturnCode )
	{
		bool	ret;
		int	size = Marshal.SizeOf( typeof( WUNP_MATCHMAKERESULTRANGE ) );
		IntPtr	ptr_pRange = Marshal.AllocHGlobal( size );
		Marshal.StructureToPtr( pRange, ptr_pRange, false );
		IntPtr		ptr_Result = new IntPtr();
		Matchmake_MakePersistentResult( ref ptr_Result, (int)pRange.size );
		ret = Matchmake_FindPersistentGatheringByParticipantInt( principalId, ptr_pRange, ptr_Result, ref pNetErrCode, ref pReturnCode );
		if( ret == true )
		{
			Matchmake_ExchangePersistentResult( ref pResult, ptr_Result );
		}

		WUNP_MATCHMAKEPERSISTENTRESULT_INT		wup;
		wup = new WUNP_MATCHMAKEPERSISTENTRESULT_INT();
		wup = (WUNP_MATCHMAKEPERSISTENTRESULT_INT)Marshal.PtrToStructure( ptr_Result, typeof( WUNP_MATCHMAKEPERSISTENTRESULT_INT ) );
		int	size2 = Marshal.SizeOf( typeof( WUNP_MATCHMAKEPERSISTENT_INT ) );
		IntPtr	ptr = new IntPtr( wup.pResult.ToInt32() );
		for( int i = (int)pRange.size - 1 ; i >= 0 ; i-- )
		{
			WUNP_MATCHMAKEPERSISTENT_INT	wupresult;
			wupresult = new WUNP_MATCHMAKEPERSISTENT_INT();
			wupresult = (WUNP_MATCHMAKEPERSISTENT_INT)Marshal.PtrToStructure( ptr, typeof( WUNP_MATCHMAKEPERSISTENT_INT ) );
			Marshal.FreeHGlobal( wupresult.pDescription );
			Marshal.FreeHGlobal( wupresult.pEnd );
			Marshal.FreeHGlobal( wupresult.pStart );
			Marshal.FreeHGlobal( wupresult.pAppBuf );
			Marshal.FreeHGlobal( wupresult.pAttribute );
			Marshal.FreeHGlobal( wupresult.pUseAttribute );
			Marshal.FreeHGlobal( wupresult.pPassword );
			ptr = new IntPtr( ptr.ToInt32() + size2 );
		}
		Marshal.FreeHGlobal( ptr_Result );
		Marshal.FreeHGlobal( ptr_pRange );

		return	ret;
	}

	/// <summary>
	/// Async participant search. Only the range block is allocated, and it is freed once the native
	/// call returns.
	/// </summary>
	public static bool Matchmake_FindPersistentGatheringByParticipantAsync( UInt32 principalId, ref WUNP_MATCHMAKERESULTRANGE pRange, ref UInt32 asyncId )
	{
		bool	ret;
		int	size = Marshal.SizeOf( typeof( WUNP_MATCHMAKERESULTRANGE ) );
		IntPtr	ptr_pRange = Marshal.AllocHGlobal( size );
		Marshal.StructureToPtr( pRange, ptr_pRange, false );
		asyncId = PublishAsyncId();
		ret = Matchmake_FindPersistentGatheringByParticipantAsyncInt( principalId, ptr_pRange, asyncId );

		Marshal.FreeHGlobal( ptr_pRange );

		return	ret;
	}

	/// <summary>
	/// Synchronous join. Copies the message and password into separate 512-byte zero-terminated
	/// buffers, calls Matchmake_JoinPersistentGatheringInt and frees both buffers afterwards. The
	/// codes come back through the ref arguments.
	/// </summary>
	public static bool Matchmake_JoinPersistentGathering( UInt32 gatheringId, string pStrMsg, string pStrPass, ref UInt32 pNetErrCode, ref Int32 pReturnCode )
	{
		bool	ret;

		int		size = sizeof( char ) * 256;
		IntPtr	ptr_pStrMsg = Marshal.AllocHGlobal( size );
		string	form_pStrMsg= pStrMsg + '\0';
		char[]	wuch = form_pStrMsg.ToCharArray();
		Marshal.Copy( wuch, 0, ptr_pStrMsg, wuch.Length );

		size = sizeof( char ) * 256;
		IntPtr	ptr_pStrPass = Marshal.AllocHGlobal( size );
		string	form_pStrPass= pStrPass + '\0';
		wuch = form_pStrPass.ToCharArray();
		Marshal.Copy( wuch, 0, ptr_pStrPass, wuch.Length );

		ret = Matchmake_JoinPersistentGatheringInt( gatheringId, ptr_pStrMsg, ptr_pStrPass, ref pNetErrCode, ref pReturnCode );

		Marshal.FreeHGlobal( ptr_pStrPass );
		Marshal.FreeHGlobal( ptr_pStrMsg );

		return	ret;
	}
}
