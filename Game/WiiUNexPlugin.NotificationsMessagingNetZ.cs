/*
 * Moves data between managed values and unmanaged memory for matchmake notification, messaging and
 * NetZ session calls. Each wrapper allocates HGlobal buffers, copies strings, bytes or structs
 * into them, passes the pointers to the matching ...Int method, and frees what it allocated before
 * returning that method's bool. Async variants first set asyncId from PublishAsyncId and pass it
 * along, so the caller can match a later completion to the request. The Exchange methods work in
 * the other direction, reading unmanaged records with Marshal.PtrToStructure.
 * Matchmake_GetFriendNotificationData reaches Matchmake_ExchangeNotification through
 * Matchmake_ExchangeNotificationResult. Strings travel as UTF-16 chars.
 */
using System.Runtime.InteropServices;
using System.Collections.Generic;
using UnityEngine;
using System;

public partial class WiiUNexPlugin : MonoBehaviour
{
		////////////////////////////////////////////////////////////
		// Matchmake
		
		public static bool Matchmake_JoinPersistentGatheringAsync(UInt32 gatheringId, string pStrMsg, string pStrPass, ref UInt32 asyncId)
    {
      // Copies the message and the password into separate unmanaged UTF-16 buffers, publishes an
      // async id and passes both pointers with gatheringId to
      // Matchmake_JoinPersistentGatheringAsyncInt. Both buffers are freed as soon as that call
      // returns, so the pointers are valid only for the duration of the call.
      bool retVal;
      
      // convert string to byte[] from null terminated string
      string strTemp = pStrMsg + '\0';
      // The buffer holds at least 256 chars and grows for longer text. A 10-char message plus its
      // terminator is 11 chars and still gets 512 bytes; a 300-char message gets 301 chars, or 602
      // bytes. Only the string's own chars are copied, so the bytes after the terminator keep
      // whatever the allocation held.
      int stringSize = sizeof(char) * Math.Max(256, strTemp.Length);
      IntPtr msgPointer = Marshal.AllocHGlobal(stringSize);
      char[] valArr = strTemp.ToCharArray();
      // Marshal.Copy from a char[] writes UTF-16 code units, so the receiving side gets a wide,
      // NUL-terminated string.
      Marshal.Copy(valArr, 0, msgPointer, valArr.Length);
      
      // The password uses the same at-least-256-char sizing, reusing strTemp, stringSize and
      // valArr.
      strTemp = pStrPass + '\0';
      stringSize = sizeof(char) * Math.Max(256, strTemp.Length);
      IntPtr passPointer = Marshal.AllocHGlobal(stringSize);
      valArr = strTemp.ToCharArray();
      Marshal.Copy(valArr, 0, passPointer, valArr.Length);
      
      // asyncId is assigned before the Int call, so the caller holds the id even when the call
      // returns false.
      asyncId = PublishAsyncId();
      retVal = Matchmake_JoinPersistentGatheringAsyncInt(gatheringId, msgPointer, passPointer, asyncId);

			// Both buffers are released after the call, in reverse order of allocation, and
			// neither pointer is used afterwards.
			Marshal.FreeHGlobal(passPointer);
			Marshal.FreeHGlobal(msgPointer);

	  	return retVal;
    }
    
    public static bool Matchmake_UpdateNotificationData(UInt32 type, UInt32 param1, UInt32 param2, string pStr, ref UInt32 pNetErrCode, ref Int32 pReturnCode)
    {
      // This is the synchronous form. The string goes into the same at-least-256-char buffer.
      // Matchmake_UpdateNotificationDataInt writes pNetErrCode and pReturnCode by reference, and
      // the buffer is freed once it returns.
      bool retVal;
      
      // convert string to byte[] from null terminated string
      string strTemp = pStr + '\0';
      int stringSize = sizeof(char) * Math.Max(256, strTemp.Length);
      IntPtr strPointer = Marshal.AllocHGlobal(stringSize);
      char[] valArr = strTemp.ToCharArray();
      Marshal.Copy(valArr, 0, strPointer, valArr.Length);
      
      retVal = Matchmake_UpdateNotificationDataInt(type, param1, param2, strPointer, ref pNetErrCode, ref pReturnCode);
      
			Marshal.FreeHGlobal(strPointer);
			
	  	return retVal;
    }
    
    public static bool Matchmake_UpdateNotificationDataAsync(UInt32 type, UInt32 param1, UInt32 param2, string pStr, ref UInt32 asyncId)
    {
      // Same marshalling as Matchmake_UpdateNotificationData, but an async id is published and
      // passed instead of the error out parameters.
      bool retVal;
      
      // convert string to byte[] from null terminated string
      string strTemp = pStr + '\0';
      int stringSize = sizeof(char) * Math.Max(256, strTemp.Length);
      IntPtr strPointer = Marshal.AllocHGlobal(stringSize);
      char[] valArr = strTemp.ToCharArray();
      Marshal.Copy(valArr, 0, strPointer, valArr.Length);
      
      asyncId = PublishAsyncId();
      retVal = Matchmake_UpdateNotificationDataAsyncInt(type, param1, param2, strPointer, asyncId);
      
			Marshal.FreeHGlobal(strPointer);
			
	  	return retVal;
    }
    
    public static void Matchmake_ExchangeNotification(ref WUNP_MATCHMAKENOTIFICATION pDst, IntPtr pSrc)
		{
			// Reads one WUNP_MATCHMAKENOTIFICATION_INT from pSrc and copies its scalar fields into
			// pDst. The new instance created here is replaced at once by the PtrToStructure
			// result.
			WUNP_MATCHMAKENOTIFICATION_INT srcNotification = new WUNP_MATCHMAKENOTIFICATION_INT();
			
			srcNotification = (WUNP_MATCHMAKENOTIFICATION_INT)Marshal.PtrToStructure(pSrc, typeof(WUNP_MATCHMAKENOTIFICATION_INT));
      
      pDst.principalId 	= srcNotification.principalId;
      pDst.type 				= srcNotification.type;
      pDst.subType 			= srcNotification.subType;
      pDst.param1 			= srcNotification.param1;
      pDst.param2 			= srcNotification.param2;
      pDst.strSize 			= srcNotification.strSize;
      // A strSize of zero gives string.Empty without reading pStr, so pStr is never dereferenced
      // in that case.
      if (pDst.strSize <= 0)
      {
      	pDst.str = string.Empty;
      }
      else
      {
      	// strSize is treated as a count of UTF-16 chars, not bytes, and no NUL scan is done: with
      	// strSize 5, exactly five chars are read, including any NUL among them.
      	pDst.str = Marshal.PtrToStringUni(srcNotification.pStr, (int)pDst.strSize);
      }
		}
		
    public static void Matchmake_ExchangeNotificationResult(ref WUNP_MATCHMAKENOTIFICATIONRESULT pDst, IntPtr pSrc)
		{
			// notificationSize is the marshalled size of one record. It serves as the stride
			// through the contiguous record array at pResult.
			int notificationSize = Marshal.SizeOf(typeof(WUNP_MATCHMAKENOTIFICATION_INT));
			WUNP_MATCHMAKENOTIFICATIONRESULT_INT srcResult = new WUNP_MATCHMAKENOTIFICATIONRESULT_INT();
			
			srcResult = (WUNP_MATCHMAKENOTIFICATIONRESULT_INT)Marshal.PtrToStructure(pSrc, typeof(WUNP_MATCHMAKENOTIFICATIONRESULT_INT));
      pDst.count = srcResult.count;
      // With a count of zero, pDst.result is left as it was and is not reset to an empty array.
      if (pDst.count > 0)
      {
      	// One managed element is created per reported record, and each is filled in place through
      	// ref below.
      	pDst.result = new WUNP_MATCHMAKENOTIFICATION [srcResult.count];
      	IntPtr currentPtr = srcResult.pResult;
				for (int i = 0; i < pDst.count; ++i)
      	{
        	Matchmake_ExchangeNotification(ref pDst.result[i], currentPtr);
          // Record i starts at pResult + i * notificationSize. For example, with a 24-byte record
          // the third record (i = 2) begins 48 bytes past pResult.
          currentPtr = new IntPtr(currentPtr.ToInt32() + notificationSize);
      	}
      }
		}
		
    public static bool Matchmake_GetFriendNotificationData(ref WUNP_MATCHMAKENOTIFICATIONRESULT pResult, UInt32 type, ref UInt32 pNetErrCode, ref Int32 pReturnCode)
    {
      // Builds an unmanaged result block for Matchmake_GetFriendNotificationDataInt to fill. It is
      // a WUNP_MATCHMAKENOTIFICATIONRESULT_INT whose pResult points to 50 contiguous notification
      // records, each with its own zeroed 256-char string buffer. Only on a true return is the
      // block converted into pResult through Matchmake_ExchangeNotificationResult; otherwise
      // pResult is untouched. Every buffer is then freed, so only the managed copy outlives the
      // call.
      bool retVal;
      int i;
      int structSize;
      
      // mask count to int
      int count = 50;
      
      // prepare the native data to send and receive
      int stringSize = sizeof(char) * 256;
      // This all-NUL template clears each string buffer: 256 chars, or 512 bytes, which matches
      // stringSize.
      char[] cTemp = new char[256];
      for (i=0; i<256; ++i)
      {
      	cTemp[i] = '\0';
      }
      
      
      // allocate the NotificationResult
      WUNP_MATCHMAKENOTIFICATIONRESULT_INT nativeResult = new WUNP_MATCHMAKENOTIFICATIONRESULT_INT();
      
      // allocate the array of native Notification
      WUNP_MATCHMAKENOTIFICATION_INT [] nativeNotification = new WUNP_MATCHMAKENOTIFICATION_INT[count];
      IntPtr resultPtr;
      
      // fill the native result array and the array of native Notification
      int notificationSize = Marshal.SizeOf(typeof(WUNP_MATCHMAKENOTIFICATION_INT));
      // A single allocation holds all 50 records back to back, which is the layout
      // Matchmake_ExchangeNotificationResult walks with the same stride.
      structSize = notificationSize * count;
      nativeResult.pResult = Marshal.AllocHGlobal(structSize);
      // resultPtr is a separate cursor, so nativeResult.pResult keeps the base address both for
      // the header written below and for the final free.
      resultPtr = new IntPtr(nativeResult.pResult.ToInt32());
      for (i=0; i<count; ++i)
      {
      	// The string pointers are also kept in nativeNotification, so the cleanup loop frees them
      	// from this managed array rather than reading them back out of the block.
      	nativeNotification[i].pStr = Marshal.AllocHGlobal(stringSize);
       	Marshal.Copy(cTemp, 0, nativeNotification[i].pStr, 256);
      	// fDeleteOld is false because the destination is freshly allocated memory with no earlier
      	// contents to release.
      	Marshal.StructureToPtr(nativeNotification[i], resultPtr, false);
      	resultPtr = new IntPtr(resultPtr.ToInt32() + notificationSize);
      }
			
      // The header struct, which carries the pResult pointer, goes into its own allocation, and
      // only that address is passed to the Int call.
      structSize = Marshal.SizeOf(typeof(WUNP_MATCHMAKENOTIFICATIONRESULT_INT));
      IntPtr nativeResultPtr = Marshal.AllocHGlobal(structSize);
      Marshal.StructureToPtr(nativeResult, nativeResultPtr, false);

      retVal = Matchmake_GetFriendNotificationDataInt(nativeResultPtr, type, ref pNetErrCode, ref pReturnCode);

      // Conversion runs only on success, so a failed call leaves pResult as the caller supplied
      // it.
      if(retVal == true)
      {
      	Matchmake_ExchangeNotificationResult(ref pResult, nativeResultPtr);
      }
      // The header block is freed first. The 50 string buffers follow in reverse order, and the
      // record block last.
      Marshal.FreeHGlobal(nativeResultPtr);
      
      for (i=(count-1); i>=0; --i)
      {
      	Marshal.FreeHGlobal(nativeNotification[i].pStr); 
      }
      Marshal.FreeHGlobal(nativeResult.pResult);
			
	  	return retVal;
    }
    
    public static bool Matchmake_GetFriendNotificationDataAsync(UInt32 type, ref UInt32 asyncId)
    {
      // Only an id and the type are passed; unlike the synchronous form, no result block is
      // prepared here.
      asyncId = PublishAsyncId();
      return Matchmake_GetFriendNotificationDataAsyncInt(type, asyncId);
    }
    
		public static bool Matchmake_GetSessionURLsAsync(UInt32 gatheringId, ref UInt32 asyncId)
    {
      // No buffers are involved; the call passes just gatheringId and a fresh async id.
      asyncId = PublishAsyncId();
      return Matchmake_GetSessionURLsAsyncInt(gatheringId, asyncId);
    }
    
		////////////////////////////////////////////////////////////
		// Message

		// (internal) convert from WUNP_MESSAGETEXTMESSAGE_INT to WUNP_MESSAGETEXTMESSAGE
    public static void Message_ExchangeTextData(ref WUNP_MESSAGETEXTMESSAGE pDst, IntPtr pSrc)
		{
			// Converts one WUNP_MESSAGETEXTMESSAGE_INT at pSrc. Body and subject are read as
			// UTF-16 using their stored lengths in chars, and a zero length gives string.Empty
			// without reading the pointer.
			WUNP_MESSAGETEXTMESSAGE_INT srcMessage = new WUNP_MESSAGETEXTMESSAGE_INT();
			
			srcMessage = (WUNP_MESSAGETEXTMESSAGE_INT)Marshal.PtrToStructure(pSrc, typeof(WUNP_MESSAGETEXTMESSAGE_INT));

      pDst.textBodyLen = srcMessage.textBodyLen;
      if(pDst.textBodyLen > 0)
      {
      	pDst.textBody = Marshal.PtrToStringUni(srcMessage.pTextBody, (int)pDst.textBodyLen);
     	}
      else
      {
     		pDst.textBody = string.Empty;
     	}
      // pReception is dereferenced without a check, so it must point to a readable WUNP_DATETIME.
      pDst.reception 		= (WUNP_DATETIME)Marshal.PtrToStructure(srcMessage.pReception, typeof(WUNP_DATETIME));
      pDst.senderId 		= srcMessage.senderId;
      pDst.recipientId 	= srcMessage.recipientId;
      pDst.recipientType = srcMessage.recipientType;

      pDst.subjectLen 	= srcMessage.subjectLen;
      if(pDst.subjectLen > 0)
      {
      	pDst.subject = Marshal.PtrToStringUni(srcMessage.pSubject, (int)pDst.subjectLen);
     	}
      else
      {
     		pDst.subject = string.Empty;
     	}
		}

    public static bool Message_SendChatText(UInt32 gatheringId, ref WUNP_MESSAGETEXTMESSAGE pSendData, ref UInt32 pNetErrCode, ref Int32 pReturnCode)
    {
      // Marshals a text message into unmanaged memory. Body and subject each get a buffer of
      // exactly their stated length in chars, with no terminator added. The struct holding the
      // three pointers is copied into its own block, and that block's address is what
      // Message_SendChatTextInt receives.
      bool retVal;

      // prepare the native data to send and receive
      int valSize;
      char[] valArr;
      IntPtr senddataPtr;
      	
      WUNP_MESSAGETEXTMESSAGE_INT nativeSendData = new WUNP_MESSAGETEXTMESSAGE_INT();
      
      // convert to WUNP_MESSAGETEXTMESSAGE_INT
      nativeSendData.textBodyLen 	= pSendData.textBodyLen;
      // The stated length, not the string length, sets both the buffer size and the upper bound of
      // the copy. For example, with textBodyLen 4 and textBody "hello", the buffer is 8 bytes and
      // Min(5, 4) = 4 chars, "hell", are copied. A string shorter than its length leaves the tail
      // of the buffer as allocated.
      valSize 	= sizeof(char) * (int)nativeSendData.textBodyLen;
      nativeSendData.pTextBody 		= Marshal.AllocHGlobal(valSize);
      valArr = pSendData.textBody.ToCharArray();
      Marshal.Copy(valArr, 0, nativeSendData.pTextBody, Math.Min(valArr.Length, (int)nativeSendData.textBodyLen));
      
      valSize 	= Marshal.SizeOf(typeof(WUNP_DATETIME));
      // A WUNP_DATETIME-sized block is reserved so that pReception is a valid pointer in the
      // struct that is passed.
      nativeSendData.pReception = Marshal.AllocHGlobal(valSize);
      
      nativeSendData.subjectLen 	= pSendData.subjectLen;
      valSize 	= sizeof(char) * (int)nativeSendData.subjectLen;
      nativeSendData.pSubject 		= Marshal.AllocHGlobal(valSize);
      valArr = pSendData.subject.ToCharArray();
      Marshal.Copy(valArr, 0, nativeSendData.pSubject, Math.Min(valArr.Length, (int)nativeSendData.subjectLen));
      
      // Marshal.SizeOf on the instance gives the same size as on its type. fDeleteOld is false
      // because senddataPtr is fresh memory.
      valSize   	= Marshal.SizeOf(nativeSendData);
      senddataPtr = Marshal.AllocHGlobal(valSize);
      Marshal.StructureToPtr(nativeSendData, senddataPtr, false);
      
      retVal = Message_SendChatTextInt(gatheringId, senddataPtr, ref pNetErrCode, ref pReturnCode);

			// The struct block is freed first. The three field buffers are still reachable through
			// the local nativeSendData copy, so they can be freed afterwards.
			Marshal.FreeHGlobal(senddataPtr);
			Marshal.FreeHGlobal(nativeSendData.pSubject);
			Marshal.FreeHGlobal(nativeSendData.pReception);
			Marshal.FreeHGlobal(nativeSendData.pTextBody);
			
	  	return retVal;
    }

    public static bool Message_SendChatTextAsync(UInt32 gatheringId, ref WUNP_MESSAGETEXTMESSAGE pSendData, ref UInt32 asyncId)
    {
      // Same marshalling as Message_SendChatText, but an async id is published and passed instead
      // of the error out parameters. All four blocks are freed when the Int call returns.
      bool retVal;

      // prepare the native data to send and receive
      int valSize;
      char[] valArr;
      IntPtr senddataPtr;
      	
      WUNP_MESSAGETEXTMESSAGE_INT nativeSendData = new WUNP_MESSAGETEXTMESSAGE_INT();
      
      // convert to WUNP_MESSAGETEXTMESSAGE_INT
      nativeSendData.textBodyLen 	= pSendData.textBodyLen;
      valSize 	= sizeof(char) * (int)nativeSendData.textBodyLen;
      nativeSendData.pTextBody 		= Marshal.AllocHGlobal(valSize);
      valArr = pSendData.textBody.ToCharArray();
      Marshal.Copy(valArr, 0, nativeSendData.pTextBody, Math.Min(valArr.Length, (int)nativeSendData.textBodyLen));
      
      valSize 	= Marshal.SizeOf(typeof(WUNP_DATETIME));
      nativeSendData.pReception = Marshal.AllocHGlobal(valSize);
      
      nativeSendData.subjectLen 	= pSendData.subjectLen;
      valSize 	= sizeof(char) * (int)nativeSendData.subjectLen;
      nativeSendData.pSubject 		= Marshal.AllocHGlobal(valSize);
      valArr = pSendData.subject.ToCharArray();
      Marshal.Copy(valArr, 0, nativeSendData.pSubject, Math.Min(valArr.Length, (int)nativeSendData.subjectLen));
      
      valSize   	= Marshal.SizeOf(nativeSendData);
      senddataPtr = Marshal.AllocHGlobal(valSize);
      Marshal.StructureToPtr(nativeSendData, senddataPtr, false);
      
      asyncId = PublishAsyncId();
      retVal = Message_SendChatTextAsyncInt(gatheringId, senddataPtr, asyncId);

			Marshal.FreeHGlobal(senddataPtr);
			Marshal.FreeHGlobal(nativeSendData.pSubject);
			Marshal.FreeHGlobal(nativeSendData.pReception);
			Marshal.FreeHGlobal(nativeSendData.pTextBody);
			
	  	return retVal;
    }

		// (internal) convert from WUNP_MESSAGEBINARYMESSAGE_INT to WUNP_MESSAGEBINARYMESSAGE
    public static void Message_ExchangeBinData(ref WUNP_MESSAGEBINARYMESSAGE pDst, IntPtr pSrc)
		{
			// Converts one WUNP_MESSAGEBINARYMESSAGE_INT at pSrc. Exactly bufferSize bytes are
			// copied into a new array. When bufferSize is zero, bufArray is left as it was, while
			// the subject still gets string.Empty.
			WUNP_MESSAGEBINARYMESSAGE_INT srcMessage = new WUNP_MESSAGEBINARYMESSAGE_INT();
			
			srcMessage = (WUNP_MESSAGEBINARYMESSAGE_INT)Marshal.PtrToStructure(pSrc, typeof(WUNP_MESSAGEBINARYMESSAGE_INT));

      pDst.bufferSize = srcMessage.bufferSize;
      if(pDst.bufferSize > 0)
      {
        pDst.bufArray = new byte[pDst.bufferSize];
        Marshal.Copy(srcMessage.pBuffer, pDst.bufArray, 0, (int)pDst.bufferSize);
      }
      // As in the text conversion, pReception must point to a readable WUNP_DATETIME.
      pDst.reception 		= (WUNP_DATETIME)Marshal.PtrToStructure(srcMessage.pReception, typeof(WUNP_DATETIME));
      pDst.senderId 		= srcMessage.senderId;
      pDst.recipientId 	= srcMessage.recipientId;
      pDst.recipientType = srcMessage.recipientType;

      pDst.subjectLen 	= srcMessage.subjectLen;
      if(pDst.subjectLen > 0)
      {
      	pDst.subject = Marshal.PtrToStringUni(srcMessage.pSubject, (int)pDst.subjectLen);
     	}
      else
      {
     		pDst.subject = string.Empty;
     	}
		}

    public static bool Message_SendChatBinary(UInt32 gatheringId, ref WUNP_MESSAGEBINARYMESSAGE pSendData, ref UInt32 pNetErrCode, ref Int32 pReturnCode)
    {
      // Marshals a binary message. The payload buffer is exactly bufferSize bytes, and the subject
      // follows the same length-bounded UTF-16 copy used for text messages.
      bool retVal;

      // prepare the native data to send and receive
      int valSize;
      char[] valArr;
      IntPtr senddataPtr;
      	
      WUNP_MESSAGEBINARYMESSAGE_INT nativeSendData = new WUNP_MESSAGEBINARYMESSAGE_INT();
      
      // convert to WUNP_MESSAGEBINARYMESSAGE_INT
      nativeSendData.bufferSize 	= pSendData.bufferSize;
      // SizeOf(byte) is 1, so valSize equals bufferSize.
      valSize 	= Marshal.SizeOf(typeof(byte)) * (int)nativeSendData.bufferSize;
      nativeSendData.pBuffer 		= Marshal.AllocHGlobal(valSize);
      // There is no Min clamp here, unlike the subject copy: bufArray must hold at least
      // bufferSize bytes, or Marshal.Copy throws ArgumentOutOfRangeException before the Int call
      // is reached.
      Marshal.Copy(pSendData.bufArray, 0, nativeSendData.pBuffer, (int)nativeSendData.bufferSize);
      
      valSize 	= Marshal.SizeOf(typeof(WUNP_DATETIME));
      nativeSendData.pReception = Marshal.AllocHGlobal(valSize);
      
      nativeSendData.subjectLen 	= pSendData.subjectLen;
      valSize 	= sizeof(char) * (int)nativeSendData.subjectLen;
      nativeSendData.pSubject 		= Marshal.AllocHGlobal(valSize);
      valArr = pSendData.subject.ToCharArray();
      Marshal.Copy(valArr, 0, nativeSendData.pSubject, Math.Min(valArr.Length, (int)nativeSendData.subjectLen));
      
      valSize   	= Marshal.SizeOf(nativeSendData);
      senddataPtr = Marshal.AllocHGlobal(valSize);
      Marshal.StructureToPtr(nativeSendData, senddataPtr, false);
      
      retVal = Message_SendChatBinaryInt(gatheringId, senddataPtr, ref pNetErrCode, ref pReturnCode);

			Marshal.FreeHGlobal(senddataPtr);
			Marshal.FreeHGlobal(nativeSendData.pSubject);
			Marshal.FreeHGlobal(nativeSendData.pReception);
			Marshal.FreeHGlobal(nativeSendData.pBuffer);
			
	  	return retVal;
    }

    public static bool Message_SendChatBinaryAsync(UInt32 gatheringId, ref WUNP_MESSAGEBINARYMESSAGE pSendData, ref UInt32 asyncId)
    {
      // Same marshalling as Message_SendChatBinary, with a published async id in place of the
      // error out parameters.
      bool retVal;

      // prepare the native data to send and receive
      int valSize;
      char[] valArr;
      IntPtr senddataPtr;
      	
      WUNP_MESSAGEBINARYMESSAGE_INT nativeSendData = new WUNP_MESSAGEBINARYMESSAGE_INT();
      
      // convert to WUNP_MESSAGEBINARYMESSAGE_INT
      nativeSendData.bufferSize 	= pSendData.bufferSize;
      valSize 	= Marshal.SizeOf(typeof(byte)) * (int)nativeSendData.bufferSize;
      nativeSendData.pBuffer 		= Marshal.AllocHGlobal(valSize);
      Marshal.Copy(pSendData.bufArray, 0, nativeSendData.pBuffer, (int)nativeSendData.bufferSize);
      
      valSize 	= Marshal.SizeOf(typeof(WUNP_DATETIME));
      nativeSendData.pReception = Marshal.AllocHGlobal(valSize);
      
      nativeSendData.subjectLen 	= pSendData.subjectLen;
      valSize 	= sizeof(char) * (int)nativeSendData.subjectLen;
      nativeSendData.pSubject 		= Marshal.AllocHGlobal(valSize);
      valArr = pSendData.subject.ToCharArray();
      Marshal.Copy(valArr, 0, nativeSendData.pSubject, Math.Min(valArr.Length, (int)nativeSendData.subjectLen));
      
      valSize   	= Marshal.SizeOf(nativeSendData);
      senddataPtr = Marshal.AllocHGlobal(valSize);
      Marshal.StructureToPtr(nativeSendData, senddataPtr, false);
      
      asyncId = PublishAsyncId();
      retVal = Message_SendChatBinaryAsyncInt(gatheringId, senddataPtr, asyncId);

			Marshal.FreeHGlobal(senddataPtr);
			Marshal.FreeHGlobal(nativeSendData.pSubject);
			Marshal.FreeHGlobal(nativeSendData.pReception);
			Marshal.FreeHGlobal(nativeSendData.pBuffer);
			
	  	return retVal;
    }
		
    public static bool Message_SendInstantText(UInt32 principalId, ref WUNP_MESSAGETEXTMESSAGE pSendData, ref UInt32 pNetErrCode, ref Int32 pReturnCode)
    {
      // Same marshalling as Message_SendChatText, but the message is addressed by principalId and
      // passed to Message_SendInstantTextInt.
      bool retVal;

      // prepare the native data to send and receive
      int valSize;
      char[] valArr;
      IntPtr senddataPtr;
      	
      WUNP_MESSAGETEXTMESSAGE_INT nativeSendData = new WUNP_MESSAGETEXTMESSAGE_INT();
      
      // convert to WUNP_MESSAGETEXTMESSAGE_INT
      nativeSendData.textBodyLen 	= pSendData.textBodyLen;
      valSize 	= sizeof(char) * (int)nativeSendData.textBodyLen;
      nativeSendData.pTextBody 		= Marshal.AllocHGlobal(valSize);
      valArr = pSendData.textBody.ToCharArray();
      Marshal.Copy(valArr, 0, nativeSendData.pTextBody, Math.Min(valArr.Length, (int)nativeSendData.textBodyLen));
      
      valSize 	= Marshal.SizeOf(typeof(WUNP_DATETIME));
      nativeSendData.pReception = Marshal.AllocHGlobal(valSize);
      
      nativeSendData.subjectLen 	= pSendData.subjectLen;
      valSize 	= sizeof(char) * (int)nativeSendData.subjectLen;
      nativeSendData.pSubject 		= Marshal.AllocHGlobal(valSize);
      valArr = pSendData.subject.ToCharArray();
      Marshal.Copy(valArr, 0, nativeSendData.pSubject, Math.Min(valArr.Length, (int)nativeSendData.subjectLen));
      
      valSize   	= Marshal.SizeOf(nativeSendData);
      senddataPtr = Marshal.AllocHGlobal(valSize);
      Marshal.StructureToPtr(nativeSendData, senddataPtr, false);
      
      retVal = Message_SendInstantTextInt(principalId, senddataPtr, ref pNetErrCode, ref pReturnCode);

			Marshal.FreeHGlobal(senddataPtr);
			Marshal.FreeHGlobal(nativeSendData.pSubject);
			Marshal.FreeHGlobal(nativeSendData.pReception);
			Marshal.FreeHGlobal(nativeSendData.pTextBody);
			
	  	return retVal;
    }

    public static bool Message_SendInstantTextAsync(UInt32 principalId, ref WUNP_MESSAGETEXTMESSAGE pSendData, ref UInt32 asyncId)
    {
      // Asynchronous form of Message_SendInstantText. The id is published just before
      // Message_SendInstantTextAsyncInt is called.
      bool retVal;

      // prepare the native data to send and receive
      int valSize;
      char[] valArr;
      IntPtr senddataPtr;
      	
      WUNP_MESSAGETEXTMESSAGE_INT nativeSendData = new WUNP_MESSAGETEXTMESSAGE_INT();
      
      // convert to WUNP_MESSAGETEXTMESSAGE_INT
      nativeSendData.textBodyLen 	= pSendData.textBodyLen;
      valSize 	= sizeof(char) * (int)nativeSendData.textBodyLen;
      nativeSendData.pTextBody 		= Marshal.AllocHGlobal(valSize);
      valArr = pSendData.textBody.ToCharArray();
      Marshal.Copy(valArr, 0, nativeSendData.pTextBody, Math.Min(valArr.Length, (int)nativeSendData.textBodyLen));
      
      valSize 	= Marshal.SizeOf(typeof(WUNP_DATETIME));
      nativeSendData.pReception = Marshal.AllocHGlobal(valSize);
      
      nativeSendData.subjectLen 	= pSendData.subjectLen;
      valSize 	= sizeof(char) * (int)nativeSendData.subjectLen;
      nativeSendData.pSubject 		= Marshal.AllocHGlobal(valSize);
      valArr = pSendData.subject.ToCharArray();
      Marshal.Copy(valArr, 0, nativeSendData.pSubject, Math.Min(valArr.Length, (int)nativeSendData.subjectLen));
      
      valSize   	= Marshal.SizeOf(nativeSendData);
      senddataPtr = Marshal.AllocHGlobal(valSize);
      Marshal.StructureToPtr(nativeSendData, senddataPtr, false);
      
      asyncId = PublishAsyncId();
      retVal = Message_SendInstantTextAsyncInt(principalId, senddataPtr, asyncId);

			Marshal.FreeHGlobal(senddataPtr);
			Marshal.FreeHGlobal(nativeSendData.pSubject);
			Marshal.FreeHGlobal(nativeSendData.pReception);
			Marshal.FreeHGlobal(nativeSendData.pTextBody);
			
	  	return retVal;
    }
		
    public static bool Message_SendInstantBinary(UInt32 principalId, ref WUNP_MESSAGEBINARYMESSAGE pSendData, ref UInt32 pNetErrCode, ref Int32 pReturnCode)
    {
      // Same marshalling as Message_SendChatBinary, addressed by principalId, with pNetErrCode and
      // pReturnCode written by Message_SendInstantBinaryInt.
      bool retVal;

      // prepare the native data to send and receive
      int valSize;
      char[] valArr;
      IntPtr senddataPtr;
      	
      WUNP_MESSAGEBINARYMESSAGE_INT nativeSendData = new WUNP_MESSAGEBINARYMESSAGE_INT();
      
      // convert to WUNP_MESSAGEBINARYMESSAGE_INT
      nativeSendData.bufferSize 	= pSendData.bufferSize;
      valSize 	= Marshal.SizeOf(typeof(byte)) * (int)nativeSendData.bufferSize;
      nativeSendData.pBuffer 		= Marshal.AllocHGlobal(valSize);
      Marshal.Copy(pSendData.bufArray, 0, nativeSendData.pBuffer, (int)nativeSendData.bufferSize);
      
      valSize 	= Marshal.SizeOf(typeof(WUNP_DATETIME));
      nativeSendData.pReception = Marshal.AllocHGlobal(valSize);
      
      nativeSendData.subjectLen 	= pSendData.subjectLen;
      valSize 	= sizeof(char) * (int)nativeSendData.subjectLen;
      nativeSendData.pSubject 		= Marshal.AllocHGlobal(valSize);
      valArr = pSendData.subject.ToCharArray();
      Marshal.Copy(valArr, 0, nativeSendData.pSubject, Math.Min(valArr.Length, (int)nativeSendData.subjectLen));
      
      valSize   	= Marshal.SizeOf(nativeSendData);
      senddataPtr = Marshal.AllocHGlobal(valSize);
      Marshal.StructureToPtr(nativeSendData, senddataPtr, false);
      
      retVal = Message_SendInstantBinaryInt(principalId, senddataPtr, ref pNetErrCode, ref pReturnCode);

			Marshal.FreeHGlobal(senddataPtr);
			Marshal.FreeHGlobal(nativeSendData.pSubject);
			Marshal.FreeHGlobal(nativeSendData.pReception);
			Marshal.FreeHGlobal(nativeSendData.pBuffer);
			
	  	return retVal;
    }

    public static bool Message_SendInstantBinaryAsync(UInt32 principalId, ref WUNP_MESSAGEBINARYMESSAGE pSendData, ref UInt32 asyncId)
    {
      // Asynchronous form of Message_SendInstantBinary. All four buffers are freed right after
      // Message_SendInstantBinaryAsyncInt returns.
      bool retVal;

      // prepare the native data to send and receive
      int valSize;
      char[] valArr;
      IntPtr senddataPtr;
      	
      WUNP_MESSAGEBINARYMESSAGE_INT nativeSendData = new WUNP_MESSAGEBINARYMESSAGE_INT();
      
      // convert to WUNP_MESSAGEBINARYMESSAGE_INT
      nativeSendData.bufferSize 	= pSendData.bufferSize;
      valSize 	= Marshal.SizeOf(typeof(byte)) * (int)nativeSendData.bufferSize;
      nativeSendData.pBuffer 		= Marshal.AllocHGlobal(valSize);
      Marshal.Copy(pSendData.bufArray, 0, nativeSendData.pBuffer, (int)nativeSendData.bufferSize);
      
      valSize 	= Marshal.SizeOf(typeof(WUNP_DATETIME));
      nativeSendData.pReception = Marshal.AllocHGlobal(valSize);
      
      nativeSendData.subjectLen 	= pSendData.subjectLen;
      valSize 	= sizeof(char) * (int)nativeSendData.subjectLen;
      nativeSendData.pSubject 		= Marshal.AllocHGlobal(valSize);
      valArr = pSendData.subject.ToCharArray();
      Marshal.Copy(valArr, 0, nativeSendData.pSubject, Math.Min(valArr.Length, (int)nativeSendData.subjectLen));
      
      valSize   	= Marshal.SizeOf(nativeSendData);
      senddataPtr = Marshal.AllocHGlobal(valSize);
      Marshal.StructureToPtr(nativeSendData, senddataPtr, false);
      
      asyncId = PublishAsyncId();
      retVal = Message_SendInstantBinaryAsyncInt(principalId, senddataPtr, asyncId);

			Marshal.FreeHGlobal(senddataPtr);
			Marshal.FreeHGlobal(nativeSendData.pSubject);
			Marshal.FreeHGlobal(nativeSendData.pReception);
			Marshal.FreeHGlobal(nativeSendData.pBuffer);
			
	  	return retVal;
    }
    
		////////////////////////////////////////////////////////////
		// NetZ

    public static bool NetZ_StartNATSessionAsync(uint num, ref UInt32 asyncId)
    {
      // Passes num and a fresh async id straight through; there is nothing to marshal.
      asyncId = PublishAsyncId();
      return NetZ_StartNATSessionAsyncInt(num, asyncId);
    }
    
    
    public static bool NetZ_Initialize(string pName,
					     Int32          language,
					     byte [] pSessionKey,
					     UInt32         topology,
					     bool  useDirectStream,
					     byte           maxSubStreams,
					     ref UInt32 pNetErrCode,
					     ref Int32 pReturnCode
					     )
    {
      // Prepares two inputs for NetZ_InitializeInt. The player name becomes a NUL-terminated
      // UTF-16 buffer of at most WUNP_STATION_PLAYER_NAME_LEN chars, counting the terminator. The
      // session key is copied into an unmanaged block of at most 32 bytes. The key's actual copied
      // length travels as copySize, since the key buffer has no terminator.
      bool retVal;
      int structSize;
      int copySize;

      // convert to native data
      string tempName = pName + '\0';
      // The terminated name is cut to WUNP_STATION_PLAYER_NAME_LEN chars when it is longer,
      // keeping the terminator.
      if (tempName.Length > WUNP_STATION_PLAYER_NAME_LEN)
      {
      	// For a limit L, Remove(L - 1) keeps the first L - 1 chars and the appended terminator
      	// brings the total to exactly L. For example, were the limit 16, a 20-char name (21 chars
      	// with its terminator) would become 15 chars plus the terminator.
      	tempName = tempName.Remove((int)WUNP_STATION_PLAYER_NAME_LEN - 1) + '\0';
      }
      // This buffer is exactly the terminated length; it does not use the 256-char minimum of the
      // matchmake wrappers.
      structSize = sizeof(char) * tempName.Length;
      IntPtr pNameInt = Marshal.AllocHGlobal(structSize);
      char [] valArr = tempName.ToCharArray();
      Marshal.Copy(valArr, 0, pNameInt, valArr.Length);
      
      // convert to native data
      copySize = pSessionKey.Length;
      // Longer keys are cut to their first 32 bytes, and shorter keys pass at their own length: a
      // 40-byte key sends 32 bytes, a 16-byte key sends 16.
      if (copySize > 32)
      {
      	copySize = 32;
      }
      structSize = Marshal.SizeOf(typeof(byte)) * copySize;
      IntPtr pSessionKeyInt = Marshal.AllocHGlobal(structSize);
      Marshal.Copy(pSessionKey, 0, pSessionKeyInt, copySize);

      retVal = NetZ_InitializeInt(pNameInt,
					     language,
					     pSessionKeyInt,
					     copySize,
					     topology,
					     useDirectStream,
					     maxSubStreams,
					     ref pNetErrCode,
					     ref pReturnCode
					     );
      
			// Both buffers are freed once NetZ_InitializeInt returns, so they are valid only
			// during that call.
			Marshal.FreeHGlobal(pSessionKeyInt);
			Marshal.FreeHGlobal(pNameInt);
			
	  	return retVal;
    }
    
    public static bool NetZ_FinalizeAsync(ref UInt32 asyncId)
    {
      // No data is marshalled; only the published id is passed.
      asyncId = PublishAsyncId();
      return NetZ_FinalizeAsyncInt(asyncId);
    }    
    
    public static bool NetZ_CreateSession(string pName,
					        ref UInt32 pNetErrCode,
					        ref Int32 pReturnCode
					        )
    {
      // A non-empty name is copied into an exactly sized UTF-16 buffer with a terminator. An empty
      // name is passed as IntPtr.Zero rather than as a buffer holding only a NUL. pName itself
      // must not be null, since its Length is read first.
      bool retVal;
      int structSize;
			int length;
			
      // convert to native data
			IntPtr pNameInt = IntPtr.Zero;
			length = (pName.Length);
			if (length > 0)
			{
	      // A terminator is appended, as in NetZ_Initialize. The buffer holds length chars
	      // plus the terminator.
	      structSize = sizeof(char) * (length + 1);
	      // The buffer holds length + 1 chars. For example, "room" takes 5 chars, or 10 bytes.
	      pNameInt = Marshal.AllocHGlobal(structSize);
	      char [] valArr = (pName + '\0').ToCharArray();
	      Marshal.Copy(valArr, 0, pNameInt, valArr.Length);
	    }
      
      retVal = NetZ_CreateSessionInt(pNameInt,
					        ref pNetErrCode,
					        ref pReturnCode
					        );
			
			// Only a buffer that was actually allocated is freed, so the empty-name case skips
			// FreeHGlobal.
			if (pNameInt != IntPtr.Zero)
			{	
	      Marshal.FreeHGlobal(pNameInt);
	    }
			
	  	return retVal;
    }

    public static bool NetZ_JoinSessionAsync(ref UInt32 asyncId)
    {     
      // Passes only the published id; the session to join is not named here.
      asyncId = PublishAsyncId();
      return NetZ_JoinSessionAsyncInt(asyncId);
    }
}
