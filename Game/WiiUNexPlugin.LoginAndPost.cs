/*
 * Wraps the plugin's native login and data-store post calls, giving each asynchronous request a
 * fresh ID from one shared counter. The post methods turn the managed post parameter into a tree
 * of unmanaged HGlobal blocks: name, two permission blocks with their recipient ID arrays, fixed
 * tag slots, rating inits, meta bytes, persistence, and finally the outer struct that points to
 * them all. Each post method passes the outer block's address to its native-side counterpart and
 * then frees every block. The synchronous posts also pass an 8-byte data ID in and out, and the
 * object post adds a payload buffer built from a struct array.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using System.Collections.Generic;
using System.Text;


public partial class WiiUNexPlugin : MonoBehaviour
{
	#region AsyncIdManagement

	/// <summary>
	/// Counter shared by every async request in the class. It holds the last ID handed out, so the
	/// first ID issued is 1.
	/// </summary>
	static private UInt32 m_AsyncId = 0;

	/// <summary>
	/// Returns the next request ID and logs it. IDs run from 1 up to UInt32.MaxValue - 1 and then
	/// start again at 1.
	/// </summary>
	static private UInt32 PublishAsyncId()
	{
		m_AsyncId++;
		// Example: if the counter was 4294967294, the increment makes it UInt32.MaxValue, which
		// this test catches and resets to 1. MaxValue is therefore never issued, and the next
		// increment can never overflow.
		if( m_AsyncId >= UInt32.MaxValue )
			m_AsyncId = 1;	// 0入らない
		
		WUNP_LOG( "Publish AsyncId:" + string.Format( "{0}", m_AsyncId ) );
		return m_AsyncId;
	}

	#endregion


	#region NGS
	/// <summary>
	/// Writes a fresh ID into asyncId before handing off to NGSLoginAsyncInt, so the caller holds
	/// the ID whatever the call returns. The error and return codes pass through by reference.
	/// </summary>
	static public bool NGSLoginAsync(WUNP_NGSINFO info, ref UInt32 pNetErrCode, ref Int32 pReturnCode, ref UInt32 asyncId)
	{
		asyncId = PublishAsyncId();
		return NGSLoginAsyncInt(info, ref pNetErrCode, ref pReturnCode, asyncId);
	}
	/// <summary>
	/// Same pattern: the ID is issued first and is the only argument passed on.
	/// </summary>
	static public bool GetNexUniqueIDAsync(ref UInt32 asyncId)
	{
		asyncId = PublishAsyncId();
		return GetNexUniqueIDAsyncInt(asyncId);
	}
	/// <summary>
	/// Same pattern as login, with the codes passed through by reference.
	/// </summary>
	static public bool NGSLogoutAsync(ref UInt32 pNetErrCode, ref Int32 pReturnCode, ref UInt32 asyncId)
	{
		asyncId = PublishAsyncId();
		return NGSLogoutAsyncInt(ref pNetErrCode, ref pReturnCode, asyncId);
	}
	#endregion
	
	/// <summary>
	/// Sends plugin log lines to standard console output.
	/// </summary>
	static private void WUNP_LOG( String str )
	{
		System.Console.WriteLine( str );
	}
	
// DataStore
	static public bool DataStore_PostMeta(ref WUNP_DATASTOREPOSTPARAM pUpParam, ref UInt64 pDataID, ref UInt32 pNetErrCode, ref Int32 pReturnCode)
	{
		// Builds an unmanaged copy of pUpParam and calls DataStore_PostMetaInt with its address
		// and an 8-byte data ID buffer. It copies the ID back into pDataID only on success and
		// frees every block before returning the native result.
		bool result;

		WUNP_DATASTOREPOSTPARAM_INT upParamInt = new WUNP_DATASTOREPOSTPARAM_INT();
		// A meta-only post carries no payload, so size is zero here whatever pUpParam.size holds.
		upParamInt.size = 0;
		
		// The terminator is appended before the cut and kept after it, so the name holds at most
		// 64 UTF-16 chars including the terminator. Example: "abc" becomes 4 chars, which is 8 bytes.
		string nameStr = pUpParam.name + '\0';
		if( nameStr.Length > 64 )
		{
			nameStr = nameStr.Remove( 63 ) + '\0';
		}
		// Unicode encoding counts 2 bytes per UTF-16 unit, which matches exactly what Marshal.Copy
		// writes from the char array below.
		int nameSize = System.Text.Encoding.Unicode.GetByteCount(nameStr);
		upParamInt.pName = Marshal.AllocHGlobal(nameSize);
		char[] nameChars = nameStr.ToCharArray();
		// Copies the raw UTF-16 units, nameChars.Length chars filling exactly nameSize bytes.
		Marshal.Copy(nameChars, 0, upParamInt.pName, nameChars.Length);
	
		upParamInt.dataType = pUpParam.dataType;
		upParamInt.period = pUpParam.period;

		WUNP_DATASTOREPERMISSION_INT accessPermissionInt = new WUNP_DATASTOREPERMISSION_INT();
		accessPermissionInt.permission = pUpParam.accessPermission.permission;
		accessPermissionInt.recipientIdCount = pUpParam.accessPermission.recipientIdCount;
		// Recipient IDs go into their own buffer, packed at a 4-byte stride; for example, 3 IDs
		// take 12 bytes at offsets 0, 4 and 8. With a count of zero no buffer is made and the
		// pointer stays null, and the free step later tests the same count.
		if( accessPermissionInt.recipientIdCount > 0 )
		{
			accessPermissionInt.pRecipientIds = Marshal.AllocHGlobal( sizeof(UInt32) * (int)accessPermissionInt.recipientIdCount );
			IntPtr pIds = new IntPtr( accessPermissionInt.pRecipientIds.ToInt32() );
			for( int i = 0; i < accessPermissionInt.recipientIdCount; ++i )
			{
				Marshal.StructureToPtr( pUpParam.accessPermission.recipientIds[i], pIds, false );
				pIds = new IntPtr( pIds.ToInt32() + sizeof(UInt32) );
			}
		}
		else
		{
			accessPermissionInt.pRecipientIds = IntPtr.Zero;
		}
		// The permission struct is copied into its own block so the outer struct holds only its
		// address. This size also serves the update permission block, since both use the same
		// type.
		int accessPermissionSize = Marshal.SizeOf( typeof(WUNP_DATASTOREPERMISSION_INT) );
		upParamInt.pAccessPermission = Marshal.AllocHGlobal( accessPermissionSize );
		Marshal.StructureToPtr( accessPermissionInt, upParamInt.pAccessPermission, false );

		WUNP_DATASTOREPERMISSION_INT updatePermissionInt = new WUNP_DATASTOREPERMISSION_INT();
		updatePermissionInt.permission = pUpParam.updatePermission.permission;
		updatePermissionInt.recipientIdCount = pUpParam.updatePermission.recipientIdCount;
		// Same layout and null-on-zero rule as the access permission, with its own recipient
		// buffer.
		if( updatePermissionInt.recipientIdCount > 0 )
		{
			updatePermissionInt.pRecipientIds = Marshal.AllocHGlobal( sizeof(UInt32) * (int)updatePermissionInt.recipientIdCount );
			IntPtr pIds = new IntPtr( updatePermissionInt.pRecipientIds.ToInt32() );
			for( int i = 0; i < updatePermissionInt.recipientIdCount; ++i )
			{
				Marshal.StructureToPtr( pUpParam.updatePermission.recipientIds[i], pIds, false );
				pIds = new IntPtr( pIds.ToInt32() + sizeof(UInt32) );
			}
		}
		else
		{
			updatePermissionInt.pRecipientIds = IntPtr.Zero;
		}
		// Reuses the access permission size because both blocks are WUNP_DATASTOREPERMISSION_INT.
		upParamInt.pUpdatePermission = Marshal.AllocHGlobal( accessPermissionSize );
		Marshal.StructureToPtr( updatePermissionInt, upParamInt.pUpdatePermission, false );

		upParamInt.dataFlag = pUpParam.dataFlag;

		// Every tag gets a fixed slot of 24 UTF-16 chars, which is 48 bytes. Example: 3 tags need
		// 144 bytes, with tag i starting at byte 48 * i.
		int tagLength = 24 * sizeof(Char);
		upParamInt.tagsCount = pUpParam.tagsCount;
		int tagsSize = tagLength * (int)upParamInt.tagsCount;
		if( tagsSize > 0 )
		{
			upParamInt.pTags = Marshal.AllocHGlobal( tagsSize );
		}
		else
		{
			upParamInt.pTags = IntPtr.Zero;
		}
		IntPtr pTags = new IntPtr(upParamInt.pTags.ToInt32());
		// Each tag gets a terminator and is capped at 24 chars so it cannot spill into the next
		// slot. The pointer then moves a full slot ahead, whatever the tag's length.
		for( int i=0; i<upParamInt.tagsCount; ++i )
		{
			string tagStr = pUpParam.tags[i] + '\0';
			if( tagStr.Length > 24 )
			{
				tagStr = tagStr.Remove( 24 );
			}
			// nameChars is reused as scratch space for each tag's characters.
			nameChars = tagStr.ToCharArray();
			Marshal.Copy(nameChars, 0, pTags, nameChars.Length);
			pTags = new IntPtr(pTags.ToInt32() + tagLength);
		}

		// Rating init entries are packed back to back at their marshalled size. With a count of
		// zero the pointer stays null and the loop does not run.
		int ratingInitSize = Marshal.SizeOf( typeof(WUNP_DATASTORERATINGINIT) );
		upParamInt.ratingInitCount = pUpParam.ratingInitCount;
		if( upParamInt.ratingInitCount > 0 )
		{
			upParamInt.pRatingInit = Marshal.AllocHGlobal( ratingInitSize * (int)upParamInt.ratingInitCount );
		}
		else
		{
			upParamInt.pRatingInit = IntPtr.Zero;
		}
		IntPtr pRatingInit = new IntPtr(upParamInt.pRatingInit.ToInt32());
		for( int i=0; i<upParamInt.ratingInitCount; ++i )
		{
			Marshal.StructureToPtr(pUpParam.ratingInit[i], pRatingInit, false);
			pRatingInit = new IntPtr(pRatingInit.ToInt32() + ratingInitSize);
		}

		// Meta bytes are copied verbatim, so meta must hold at least metaCount bytes. With a count
		// of zero, pMeta keeps the new struct's default IntPtr.Zero and nothing is freed later.
		upParamInt.metaCount = pUpParam.metaCount;
		int metaSize = sizeof(Byte) * (int)upParamInt.metaCount;
		if( metaSize > 0 )
		{
			upParamInt.pMeta = Marshal.AllocHGlobal( metaSize );
			Marshal.Copy( pUpParam.meta, 0, upParamInt.pMeta, (int)upParamInt.metaCount );
		}

		// Persistence is always marshalled into its own block, whatever its contents.
		int persistenceSize = Marshal.SizeOf( typeof(WUNP_DATASTOREPERSISTENCE) );		
		upParamInt.pPersistence = Marshal.AllocHGlobal( persistenceSize );
		Marshal.StructureToPtr( pUpParam.persistence, upParamInt.pPersistence, false );

		// The variable now holds the outer struct's size. The outer struct is marshalled last
		// because StructureToPtr copies the pointer fields as they stand now, and all of them must
		// already be set.
		accessPermissionSize = Marshal.SizeOf( upParamInt );
		IntPtr pUpParamInt = Marshal.AllocHGlobal( accessPermissionSize );
		Marshal.StructureToPtr( upParamInt, pUpParamInt, false );

		// The variable is reused again for 8 bytes. The caller's current pDataID is written in as
		// the starting value.
		accessPermissionSize = sizeof(UInt64);
		IntPtr pSrcDataID = Marshal.AllocHGlobal( accessPermissionSize );
		Marshal.StructureToPtr(pDataID, pSrcDataID, false );


		
		// The native call receives only addresses, so every block must stay allocated until it
		// returns, which is why freeing comes after.
		result = DataStore_PostMetaInt( pUpParamInt, pSrcDataID, ref pNetErrCode, ref pReturnCode );
		// On failure the buffer is not read back, so pDataID keeps the caller's value.
		if( result )
		{
			pDataID = (UInt64)Marshal.PtrToStructure( pSrcDataID, typeof(UInt64) );
		}
		

		// Frees run roughly in reverse of building: the outer struct first, then the blocks it
		// points to, with each recipient array after its permission block. Each conditional free
		// uses the same test as its allocation.
		Marshal.FreeHGlobal( pSrcDataID );
		
		Marshal.FreeHGlobal( pUpParamInt );
		Marshal.FreeHGlobal( upParamInt.pPersistence );
		if( metaSize > 0 )
		{
			Marshal.FreeHGlobal( upParamInt.pMeta );
		}
		if( upParamInt.ratingInitCount > 0 )
		{
			Marshal.FreeHGlobal( upParamInt.pRatingInit );
		}
		if( tagsSize > 0 )
		{
			Marshal.FreeHGlobal( upParamInt.pTags );
		}
		Marshal.FreeHGlobal( upParamInt.pUpdatePermission );
		if( updatePermissionInt.recipientIdCount > 0 )
		{
			Marshal.FreeHGlobal( updatePermissionInt.pRecipientIds );
		}
		Marshal.FreeHGlobal( upParamInt.pAccessPermission );
		if( accessPermissionInt.recipientIdCount > 0 )
		{
			Marshal.FreeHGlobal( accessPermissionInt.pRecipientIds );
		}
		Marshal.FreeHGlobal( upParamInt.pName );

		return result;
	}

	/// <summary>
	/// Marshals pUpParam the same way as DataStore_PostMeta but with no data ID buffer. The request
	/// ID is published just before DataStore_PostMetaAsyncInt, and all blocks are freed as soon as
	/// that call returns, so none outlives this method.
	/// </summary>
	static public bool DataStore_PostMetaAsync(ref WUNP_DATASTOREPOSTPARAM pUpParam, ref UInt32 asyncId)
	{
		bool result;
		
		WUNP_DATASTOREPOSTPARAM_INT upParamInt = new WUNP_DATASTOREPOSTPARAM_INT();
		upParamInt.size = 0;
		
		string nameStr = pUpParam.name + '\0';
		// The name plus terminator is capped at 64 chars before sizing its buffer.
		if( nameStr.Length > 64 )
		{
			nameStr = nameStr.Remove( 64 );
		}
		int nameSize = System.Text.Encoding.Unicode.GetByteCount(nameStr);
		upParamInt.pName = Marshal.AllocHGlobal(nameSize);
		char[] nameChars = nameStr.ToCharArray();
		Marshal.Copy(nameChars, 0, upParamInt.pName, nameChars.Length);
		
		upParamInt.dataType = pUpParam.dataType;
		upParamInt.period = pUpParam.period;
		
		WUNP_DATASTOREPERMISSION_INT accessPermissionInt = new WUNP_DATASTOREPERMISSION_INT();
		accessPermissionInt.permission = pUpParam.accessPermission.permission;
		accessPermissionInt.recipientIdCount = pUpParam.accessPermission.recipientIdCount;
		// Recipient IDs follow the same 4-byte packing and null-on-zero rule as in the synchronous
		// post.
		if( accessPermissionInt.recipientIdCount > 0 )
		{
			accessPermissionInt.pRecipientIds = Marshal.AllocHGlobal( sizeof(UInt32) * (int)accessPermissionInt.recipientIdCount );
			IntPtr pIds = new IntPtr( accessPermissionInt.pRecipientIds.ToInt32() );
			for( int i = 0; i < accessPermissionInt.recipientIdCount; ++i )
			{
				Marshal.StructureToPtr( pUpParam.accessPermission.recipientIds[i], pIds, false );
				pIds = new IntPtr( pIds.ToInt32() + sizeof(UInt32) );
			}
		}
		else
		{
			accessPermissionInt.pRecipientIds = IntPtr.Zero;
		}
		int accessPermissionSize = Marshal.SizeOf( typeof(WUNP_DATASTOREPERMISSION_INT) );
		upParamInt.pAccessPermission = Marshal.AllocHGlobal( accessPermissionSize );
		Marshal.StructureToPtr( accessPermissionInt, upParamInt.pAccessPermission, false );
		
		WUNP_DATASTOREPERMISSION_INT updatePermissionInt = new WUNP_DATASTOREPERMISSION_INT();
		updatePermissionInt.permission = pUpParam.updatePermission.permission;
		updatePermissionInt.recipientIdCount = pUpParam.updatePermission.recipientIdCount;
		if( updatePermissionInt.recipientIdCount > 0 )
		{
			updatePermissionInt.pRecipientIds = Marshal.AllocHGlobal( sizeof(UInt32) * (int)updatePermissionInt.recipientIdCount );
			IntPtr pIds = new IntPtr( updatePermissionInt.pRecipientIds.ToInt32() );
			for( int i = 0; i < updatePermissionInt.recipientIdCount; ++i )
			{
				Marshal.StructureToPtr( pUpParam.updatePermission.recipientIds[i], pIds, false );
				pIds = new IntPtr( pIds.ToInt32() + sizeof(UInt32) );
			}
		}
		else
		{
			updatePermissionInt.pRecipientIds = IntPtr.Zero;
		}
		upParamInt.pUpdatePermission = Marshal.AllocHGlobal( accessPermissionSize );
		Marshal.StructureToPtr( updatePermissionInt, upParamInt.pUpdatePermission, false );
		
		upParamInt.dataFlag = pUpParam.dataFlag;
		
		int tagLength = 24 * sizeof(Char);
		upParamInt.tagsCount = pUpParam.tagsCount;
		int tagsSize = tagLength * (int)upParamInt.tagsCount;
		// Tag slots are sized as in the synchronous post: 48 bytes per tag, and no block when the
		// count is zero.
		if( tagsSize > 0 )
		{
			upParamInt.pTags = Marshal.AllocHGlobal( tagsSize );
		}
		else
		{
			upParamInt.pTags = IntPtr.Zero;
		}
		IntPtr pTags = new IntPtr(upParamInt.pTags.ToInt32());
		for( int i=0; i<upParamInt.tagsCount; ++i )
		{
			string tagStr = pUpParam.tags[i] + '\0';
			if( tagStr.Length > 24 )
			{
				tagStr = tagStr.Remove( 24 );
			}
			nameChars = tagStr.ToCharArray();
			Marshal.Copy(nameChars, 0, pTags, nameChars.Length);
			pTags = new IntPtr(pTags.ToInt32() + tagLength);
		}
		
		int ratingInitSize = Marshal.SizeOf( typeof(WUNP_DATASTORERATINGINIT) );
		upParamInt.ratingInitCount = pUpParam.ratingInitCount;
		if( upParamInt.ratingInitCount > 0 )
		{
			upParamInt.pRatingInit = Marshal.AllocHGlobal( ratingInitSize * (int)upParamInt.ratingInitCount );
		}
		else
		{
			upParamInt.pRatingInit = IntPtr.Zero;
		}
		IntPtr pRatingInit = new IntPtr(upParamInt.pRatingInit.ToInt32());
		for( int i=0; i<upParamInt.ratingInitCount; ++i )
		{
			Marshal.StructureToPtr(pUpParam.ratingInit[i], pRatingInit, false);
			pRatingInit = new IntPtr(pRatingInit.ToInt32() + ratingInitSize);
		}
		
		// As above, a zero count leaves pMeta at IntPtr.Zero, and the free below is skipped by the
		// same metaSize test.
		upParamInt.metaCount = pUpParam.metaCount;
		int metaSize = sizeof(Byte) * (int)upParamInt.metaCount;
		if( metaSize > 0 )
		{
			upParamInt.pMeta = Marshal.AllocHGlobal( metaSize );
			Marshal.Copy( pUpParam.meta, 0, upParamInt.pMeta, (int)upParamInt.metaCount );
		}
		
		int persistenceSize = Marshal.SizeOf( typeof(WUNP_DATASTOREPERSISTENCE) );		
		upParamInt.pPersistence = Marshal.AllocHGlobal( persistenceSize );
		Marshal.StructureToPtr( pUpParam.persistence, upParamInt.pPersistence, false );
		
		accessPermissionSize = Marshal.SizeOf( upParamInt );
		IntPtr pUpParamInt = Marshal.AllocHGlobal( accessPermissionSize );
		Marshal.StructureToPtr( upParamInt, pUpParamInt, false );
		
		// The ID is published only after all marshalling is done, so an exception earlier issues
		// no ID. It is written to asyncId before the native call, so the caller has it even when
		// result is false.
		asyncId = PublishAsyncId();
		result = DataStore_PostMetaAsyncInt( pUpParamInt, asyncId );
		

		// Freed immediately after the native call returns, in the same order as the synchronous
		// post.
		Marshal.FreeHGlobal( pUpParamInt );
		Marshal.FreeHGlobal( upParamInt.pPersistence );
		if( metaSize > 0 )
		{
			Marshal.FreeHGlobal( upParamInt.pMeta );
		}
		if( upParamInt.ratingInitCount > 0 )
		{
			Marshal.FreeHGlobal( upParamInt.pRatingInit );
		}
		if( tagsSize > 0 )
		{
			Marshal.FreeHGlobal( upParamInt.pTags );
		}
		Marshal.FreeHGlobal( upParamInt.pUpdatePermission );
		if( updatePermissionInt.recipientIdCount > 0 )
		{
			Marshal.FreeHGlobal( updatePermissionInt.pRecipientIds );
		}
		Marshal.FreeHGlobal( upParamInt.pAccessPermission );
		if( accessPermissionInt.recipientIdCount > 0 )
		{
			Marshal.FreeHGlobal( accessPermissionInt.pRecipientIds );
		}
		Marshal.FreeHGlobal( upParamInt.pName );
		
		return result;
	}

	/// <summary>
	/// Posts pUpParam together with a payload built from array. It follows DataStore_PostMeta's
	/// marshalling and data ID handling, and adds a payload buffer passed to
	/// DataStore_PostObjectInt.
	/// </summary>
	static public bool DataStore_PostObject<T>(ref WUNP_DATASTOREPOSTPARAM pUpParam, ref ulong pDataID, ref T[] array, ref uint pNetErrCode, ref int pReturnCode) where T : struct
	{
		bool result;

		WUNP_DATASTOREPOSTPARAM_INT upParamInt = new WUNP_DATASTOREPOSTPARAM_INT();
		// Unlike the meta posts, size carries pUpParam.size, which also sets the payload buffer
		// size below.
		upParamInt.size = pUpParam.size;
		
		string nameStr = pUpParam.name + '\0';
		if( nameStr.Length > 64 )
		{
			nameStr = nameStr.Remove( 64 );
		}
		int nameSize = System.Text.Encoding.Unicode.GetByteCount(nameStr);
		upParamInt.pName = Marshal.AllocHGlobal(nameSize);
		char[] nameChars = nameStr.ToCharArray();
		Marshal.Copy(nameChars, 0, upParamInt.pName, nameChars.Length);
	
		upParamInt.dataType = pUpParam.dataType;
		upParamInt.period = pUpParam.period;

		WUNP_DATASTOREPERMISSION_INT accessPermissionInt = new WUNP_DATASTOREPERMISSION_INT();
		accessPermissionInt.permission = pUpParam.accessPermission.permission;
		accessPermissionInt.recipientIdCount = pUpParam.accessPermission.recipientIdCount;
		if( accessPermissionInt.recipientIdCount > 0 )
		{
			accessPermissionInt.pRecipientIds = Marshal.AllocHGlobal( sizeof(UInt32) * (int)accessPermissionInt.recipientIdCount );
			IntPtr pIds = new IntPtr( accessPermissionInt.pRecipientIds.ToInt32() );
			for( int i = 0; i < accessPermissionInt.recipientIdCount; ++i )
			{
				Marshal.StructureToPtr( pUpParam.accessPermission.recipientIds[i], pIds, false );
				pIds = new IntPtr( pIds.ToInt32() + sizeof(UInt32) );
			}
		}
		else
		{
			accessPermissionInt.pRecipientIds = IntPtr.Zero;
		}
		int accessPermissionSize = Marshal.SizeOf( typeof(WUNP_DATASTOREPERMISSION_INT) );
		upParamInt.pAccessPermission = Marshal.AllocHGlobal( accessPermissionSize );
		Marshal.StructureToPtr( accessPermissionInt, upParamInt.pAccessPermission, false );

		WUNP_DATASTOREPERMISSION_INT updatePermissionInt = new WUNP_DATASTOREPERMISSION_INT();
		updatePermissionInt.permission = pUpParam.updatePermission.permission;
		updatePermissionInt.recipientIdCount = pUpParam.updatePermission.recipientIdCount;
		if( updatePermissionInt.recipientIdCount > 0 )
		{
			updatePermissionInt.pRecipientIds = Marshal.AllocHGlobal( sizeof(UInt32) * (int)updatePermissionInt.recipientIdCount );
			IntPtr pIds = new IntPtr( updatePermissionInt.pRecipientIds.ToInt32() );
			for( int i = 0; i < updatePermissionInt.recipientIdCount; ++i )
			{
				Marshal.StructureToPtr( pUpParam.updatePermission.recipientIds[i], pIds, false );
				pIds = new IntPtr( pIds.ToInt32() + sizeof(UInt32) );
			}
		}
		else
		{
			updatePermissionInt.pRecipientIds = IntPtr.Zero;
		}
		upParamInt.pUpdatePermission = Marshal.AllocHGlobal( accessPermissionSize );
		Marshal.StructureToPtr( updatePermissionInt, upParamInt.pUpdatePermission, false );

		upParamInt.dataFlag = pUpParam.dataFlag;

		int tagLength = 24 * sizeof(Char);
		upParamInt.tagsCount = pUpParam.tagsCount;
		int tagsSize = tagLength * (int)upParamInt.tagsCount;
		if( tagsSize > 0 )
		{
			upParamInt.pTags = Marshal.AllocHGlobal( tagsSize );
		}
		else
		{
			upParamInt.pTags = IntPtr.Zero;
		}
		IntPtr pTags = new IntPtr(upParamInt.pTags.ToInt32());
		for( int i=0; i<upParamInt.tagsCount; ++i )
		{
			string tagStr = pUpParam.tags[i] + '\0';
			if( tagStr.Length > 24 )
			{
				tagStr = tagStr.Remove( 24 );
			}
			nameChars = tagStr.ToCharArray();
			Marshal.Copy(nameChars, 0, pTags, nameChars.Length);
			pTags = new IntPtr(pTags.ToInt32() + tagLength);
		}

		int ratingInitSize = Marshal.SizeOf( typeof(WUNP_DATASTORERATINGINIT) );
		upParamInt.ratingInitCount = pUpParam.ratingInitCount;
		if( upParamInt.ratingInitCount > 0 )
		{
			upParamInt.pRatingInit = Marshal.AllocHGlobal( ratingInitSize * (int)upParamInt.ratingInitCount );
		}
		else
		{
			upParamInt.pRatingInit = IntPtr.Zero;
		}
		IntPtr pRatingInit = new IntPtr(upParamInt.pRatingInit.ToInt32());
		for( int i=0; i<upParamInt.ratingInitCount; ++i )
		{
			Marshal.StructureToPtr(pUpParam.ratingInit[i], pRatingInit, false);
			pRatingInit = new IntPtr(pRatingInit.ToInt32() + ratingInitSize);
		}

		upParamInt.metaCount = pUpParam.metaCount;
		int metaSize = sizeof(Byte) * (int)upParamInt.metaCount;
		if( metaSize > 0 )
		{
			upParamInt.pMeta = Marshal.AllocHGlobal( metaSize );
			Marshal.Copy( pUpParam.meta, 0, upParamInt.pMeta, (int)upParamInt.metaCount );
		}

		int persistenceSize = Marshal.SizeOf( typeof(WUNP_DATASTOREPERSISTENCE) );		
		upParamInt.pPersistence = Marshal.AllocHGlobal( persistenceSize );
		Marshal.StructureToPtr( pUpParam.persistence, upParamInt.pPersistence, false );

		accessPermissionSize = Marshal.SizeOf( upParamInt );
		IntPtr pUpParamInt = Marshal.AllocHGlobal( accessPermissionSize );
		Marshal.StructureToPtr( upParamInt, pUpParamInt, false );

		// The variable is reused for the 8-byte data ID block, seeded with the caller's pDataID.
		accessPermissionSize = sizeof(UInt64);
		IntPtr pSrcDataID = Marshal.AllocHGlobal( accessPermissionSize );
		Marshal.StructureToPtr(pDataID, pSrcDataID, false );


		// The element count is size divided by T's marshalled size, rounded down. Example: size
		// 100 with a 12-byte T gives 8 elements, so 96 bytes are written into a 100-byte buffer.
		// array must hold at least that many elements.
		int arraySize = Marshal.SizeOf( typeof(T) );
		int arrayCount = (int)(pUpParam.size / (UInt32)arraySize);
		
		IntPtr destIntPtr = Marshal.AllocHGlobal( (int)pUpParam.size );
		IntPtr destIntPtrTmp = new IntPtr(destIntPtr.ToInt32());
		// Elements are written back to back at a stride of arraySize, starting at the buffer's
		// base address.
		for (Int32 i = 0; i < arrayCount; ++i)
		{
			Marshal.StructureToPtr(array[i], destIntPtrTmp, false);
			destIntPtrTmp = new IntPtr(destIntPtrTmp.ToInt32() + arraySize);
		}
        
		// The native side gets the outer struct, the payload and the data ID buffer. The ID is
		// copied back only when result is true.
		result = DataStore_PostObjectInt( pUpParamInt, destIntPtr, pSrcDataID, ref pNetErrCode, ref pReturnCode );
		if( result )
		{
			pDataID = (UInt64)Marshal.PtrToStructure( pSrcDataID, typeof(UInt64) );
		}
		
		// The payload and data ID buffers are freed first, then the parameter blocks in the same
		// order as DataStore_PostMeta.
		Marshal.FreeHGlobal( destIntPtr );
		Marshal.FreeHGlobal( pSrcDataID );
		
		Marshal.FreeHGlobal( pUpParamInt );
		Marshal.FreeHGlobal( upParamInt.pPersistence );
		if( metaSize > 0 )
		{
			Marshal.FreeHGlobal( upParamInt.pMeta );
		}
		if( upParamInt.ratingInitCount > 0 )
		{
			Marshal.FreeHGlobal( upParamInt.pRatingInit );
		}
		if( tagsSize > 0 )
		{
			Marshal.FreeHGlobal( upParamInt.pTags );
		}
		Marshal.FreeHGlobal( upParamInt.pUpdatePermission );
		if( updatePermissionInt.recipientIdCount > 0 )
		{
			Marshal.FreeHGlobal( updatePermissionInt.pRecipientIds );
		}
		Marshal.FreeHGlobal( upParamInt.pAccessPermission );
		if( accessPermissionInt.recipientIdCount > 0 )
		{
			Marshal.FreeHGlobal( accessPermissionInt.pRecipientIds );
		}
		Marshal.FreeHGlobal( upParamInt.pName );

		return result;
	}
	
}
