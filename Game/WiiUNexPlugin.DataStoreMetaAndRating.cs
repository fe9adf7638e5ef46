/*
 * Copies managed DataStore request structures into unmanaged HGlobal memory, calls the matching
 * native entry point with pointers to those copies, and then frees every block it allocated. The
 * metadata-change pair builds the deepest graph: a top-level struct whose fields point to a name
 * string, two permission blocks with recipient-id arrays, a tag table, a meta byte buffer, and a
 * nested comparison struct that holds the same kinds of fields. Each pointer field is filled
 * before its owning struct is copied out, because the copy records pointer values as they stand at
 * that moment. The rating methods copy flat structs only, and the blocking getters copy native
 * output back into the caller's struct only when the call reports success. Each async variant gets
 * an id from PublishAsyncId, passes it to the native call, and frees its buffers as soon as that
 * call returns.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

public partial class WiiUNexPlugin : MonoBehaviour
{
    /// <summary>
    /// Blocking metadata change. The managed parameter is flattened into unmanaged memory field by
    /// field, and the native call gets a pointer to the top-level copy plus the two error-code
    /// refs. The blocks are then freed, outer structs before the buffers they point to. An
    /// exception is thrown if tags, meta or a recipient array is null or shorter than its count
    /// field claims, because those arrays are indexed or copied up to that count.
    /// </summary>
    public static bool DataStore_ChangeMeta(ref WiiUNexPlugin.WUNP_DATASTORECHANGEMETAPARAM pChangeMetaParam, ref uint pNetErrCode, ref int pReturnCode)
    {
        bool result = false;

        // nativeParam is a value-type local. Its fields are set step by step, and it is copied to
        // unmanaged memory only at the very end, once every pointer field holds its final address.
        WiiUNexPlugin.WUNP_DATASTORECHANGEMETAPARAM_INT nativeParam = new WiiUNexPlugin.WUNP_DATASTORECHANGEMETAPARAM_INT();
        nativeParam.dataId = pChangeMetaParam.dataId;
        nativeParam.modificationFlag = pChangeMetaParam.modificationFlag;
        // The appended '\0' gives the native side a terminated UTF-16 string, and the total is
        // capped at 64 characters. A null name becomes just "\0", since string concatenation
        // treats null as empty. A 10-character name becomes 11 characters.
        string nameText = pChangeMetaParam.name + '\0';
        if (nameText.Length > 64)
        {
            nameText = nameText.Remove(64);
        }
        // Two bytes per character, because Marshal.Copy of a char[] writes UTF-16 code units. The
        // 11-character example takes 22 bytes, and an empty or null name still takes 2.
        int nameSize = 2 * nameText.Length;
        nativeParam.pName = Marshal.AllocHGlobal(nameSize);
        char[] chars = nameText.ToCharArray();
        Marshal.Copy(chars, 0, nativeParam.pName, chars.Length);
        // The permission is rebuilt as its unmanaged form. Its recipient list goes into a separate
        // block, and only that block's address is stored in the struct.
        WiiUNexPlugin.WUNP_DATASTOREPERMISSION_INT accessPermission = new WiiUNexPlugin.WUNP_DATASTOREPERMISSION_INT();
        accessPermission.permission = pChangeMetaParam.accessPermission.permission;
        accessPermission.recipientIdCount = pChangeMetaParam.accessPermission.recipientIdCount;
        // Each recipient id takes a 4-byte slot at an increasing offset. With 3 recipients the
        // block is 12 bytes, and the ids land at offsets 0, 4 and 8. With zero recipients no block
        // is allocated and the pointer is set to zero.
        if (accessPermission.recipientIdCount > 0U)
        {
            accessPermission.pRecipientIds = Marshal.AllocHGlobal((int)(4 * accessPermission.recipientIdCount));
            // recipientPtr walks through the block, while pRecipientIds keeps the start address
            // that the cleanup code frees later.
            IntPtr recipientPtr = new IntPtr(accessPermission.pRecipientIds.ToInt32());
            for (int i = 0; i < (int)accessPermission.recipientIdCount; i++)
            {
                Marshal.StructureToPtr(pChangeMetaParam.accessPermission.recipientIds[i], recipientPtr, false);
                recipientPtr = new IntPtr(recipientPtr.ToInt32() + 4);
            }
        }
        else
        {
            accessPermission.pRecipientIds = IntPtr.Zero;
        }
        // StructureToPtr copies the permission struct, including the pRecipientIds address, into
        // its own block. The local keeps the same count and address, and the cleanup code tests
        // and frees through the local.
        int size = Marshal.SizeOf(typeof(WiiUNexPlugin.WUNP_DATASTOREPERMISSION_INT));
        nativeParam.pAccessPermission = Marshal.AllocHGlobal(size);
        Marshal.StructureToPtr(accessPermission, nativeParam.pAccessPermission, false);
        // Same layout as the access permission: a 4-byte slot per recipient id in a separate
        // block, then the struct copied into its own block.
        WiiUNexPlugin.WUNP_DATASTOREPERMISSION_INT updatePermission = new WiiUNexPlugin.WUNP_DATASTOREPERMISSION_INT();
        updatePermission.permission = pChangeMetaParam.updatePermission.permission;
        updatePermission.recipientIdCount = pChangeMetaParam.updatePermission.recipientIdCount;
        if (updatePermission.recipientIdCount > 0U)
        {
            updatePermission.pRecipientIds = Marshal.AllocHGlobal((int)(4 * updatePermission.recipientIdCount));
            IntPtr recipientPtr = new IntPtr(updatePermission.pRecipientIds.ToInt32());
            for (int j = 0; j < (int)updatePermission.recipientIdCount; j++)
            {
                Marshal.StructureToPtr(pChangeMetaParam.updatePermission.recipientIds[j], recipientPtr, false);
                recipientPtr = new IntPtr(recipientPtr.ToInt32() + 4);
            }
        }
        else
        {
            updatePermission.pRecipientIds = IntPtr.Zero;
        }
        size = Marshal.SizeOf(typeof(WiiUNexPlugin.WUNP_DATASTOREPERMISSION_INT));
        nativeParam.pUpdatePermission = Marshal.AllocHGlobal(size);
        Marshal.StructureToPtr(updatePermission, nativeParam.pUpdatePermission, false);
        nativeParam.period = pChangeMetaParam.period;
        nativeParam.dataType = pChangeMetaParam.dataType;
        // Tags use fixed 48-byte slots, enough for 24 UTF-16 characters each, so the buffer is 48
        // times the count. For example, 2 tags take 96 bytes, and the second starts at offset 48.
        int tagStride = 48;
        nativeParam.tagsCount = pChangeMetaParam.tagsCount;
        int tagsSize = tagStride * (int)nativeParam.tagsCount;
        if (tagsSize > 0)
        {
            nativeParam.pTags = Marshal.AllocHGlobal(tagsSize);
        }
        else
        {
            nativeParam.pTags = IntPtr.Zero;
        }
        // With no tags, pTags is zero and the loop body never runs, so nothing is written through
        // the zero address.
        IntPtr tagPtr = new IntPtr(nativeParam.pTags.ToInt32());
        for (int k = 0; k < (int)nativeParam.tagsCount; k++)
        {
            // Each tag is capped at 24 characters, which at 2 bytes each fills exactly one 48-byte
            // slot, so a long tag cannot run into the next slot. For example, a 30-character tag
            // plus '\0' is 31 characters and is cut to 24.
            string tagText = pChangeMetaParam.tags[k] + '\0';
            if (tagText.Length > 24)
            {
                tagText = tagText.Remove(24);
            }
            chars = tagText.ToCharArray();
            Marshal.Copy(chars, 0, tagPtr, chars.Length);
            tagPtr = new IntPtr(tagPtr.ToInt32() + tagStride);
        }
        // Meta is a raw buffer of metaCount bytes copied from the meta array, which must hold at
        // least that many bytes. When metaCount is zero nothing is allocated and pMeta keeps its
        // default value.
        nativeParam.metaCount = pChangeMetaParam.metaCount;
        int metaSize = 1 * (int)nativeParam.metaCount;
        if (metaSize > 0)
        {
            nativeParam.pMeta = Marshal.AllocHGlobal(metaSize);
            Marshal.Copy(pChangeMetaParam.meta, 0, nativeParam.pMeta, (int)nativeParam.metaCount);
        }
        // The remaining scalar fields are copied as they are. updatePassword appears only in the
        // top-level struct, not in the comparison struct.
        nativeParam.updatePassword = pChangeMetaParam.updatePassword;
        nativeParam.dataStatus = pChangeMetaParam.dataStatus;
        nativeParam.referredCount = pChangeMetaParam.referredCount;
        // The comparison struct goes through the same marshalling steps as the top-level fields.
        // compareTagsSize and compareMetaSize live at method scope so the cleanup code can repeat
        // the tests that guarded their allocations.
        WiiUNexPlugin.WUNP_DATASTORECHANGEMETACOMPAREPARAM_INT compareParam = new WiiUNexPlugin.WUNP_DATASTORECHANGEMETACOMPAREPARAM_INT();
        int compareTagsSize = 0;
        int compareMetaSize = 0;
        WiiUNexPlugin.WUNP_DATASTOREPERMISSION_INT compareAccessPermission = new WiiUNexPlugin.WUNP_DATASTOREPERMISSION_INT();
        WiiUNexPlugin.WUNP_DATASTOREPERMISSION_INT compareUpdatePermission = new WiiUNexPlugin.WUNP_DATASTOREPERMISSION_INT();
        compareParam.comparisionFlag = pChangeMetaParam.compareParam.comparisionFlag;
        // The variables nameText, nameSize and chars are reused here, with the same 64-character
        // cap and 2-bytes-per-character copy as the top-level name.
        nameText = (pChangeMetaParam.compareParam.name + '\0');
        if (nameText.Length > 64)
        {
            nameText = nameText.Remove(64);
        }
        nameSize = 2 * nameText.Length;
        compareParam.pName = Marshal.AllocHGlobal(nameSize);
        chars = nameText.ToCharArray();
        Marshal.Copy(chars, 0, compareParam.pName, chars.Length);
        compareAccessPermission.permission = pChangeMetaParam.compareParam.accessPermission.permission;
        compareAccessPermission.recipientIdCount = pChangeMetaParam.compareParam.accessPermission.recipientIdCount;
        // Same 4-byte-per-id recipient block as above. A zero count leaves the pointer zero.
        if (compareAccessPermission.recipientIdCount > 0U)
        {
            compareAccessPermission.pRecipientIds = Marshal.AllocHGlobal((int)(4 * compareAccessPermission.recipientIdCount));
            IntPtr recipientPtr = new IntPtr(compareAccessPermission.pRecipientIds.ToInt32());
            for (int l = 0; l < (int)compareAccessPermission.recipientIdCount; l++)
            {
                Marshal.StructureToPtr(pChangeMetaParam.compareParam.accessPermission.recipientIds[l], recipientPtr, false);
                recipientPtr = new IntPtr(recipientPtr.ToInt32() + 4);
            }
        }
        else
        {
            compareAccessPermission.pRecipientIds = IntPtr.Zero;
        }
        size = Marshal.SizeOf(typeof(WiiUNexPlugin.WUNP_DATASTOREPERMISSION_INT));
        compareParam.pAccessPermission = Marshal.AllocHGlobal(size);
        Marshal.StructureToPtr(compareAccessPermission, compareParam.pAccessPermission, false);
        // The comparison update permission follows the same steps, with its own recipient block
        // and struct block.
        compareUpdatePermission.permission = pChangeMetaParam.compareParam.updatePermission.permission;
        compareUpdatePermission.recipientIdCount = pChangeMetaParam.compareParam.updatePermission.recipientIdCount;
        if (compareUpdatePermission.recipientIdCount > 0U)
        {
            compareUpdatePermission.pRecipientIds = Marshal.AllocHGlobal((int)(4 * compareUpdatePermission.recipientIdCount));
            IntPtr recipientPtr = new IntPtr(compareUpdatePermission.pRecipientIds.ToInt32());
            for (int m = 0; m < (int)compareUpdatePermission.recipientIdCount; m++)
            {
                Marshal.StructureToPtr(pChangeMetaParam.compareParam.updatePermission.recipientIds[m], recipientPtr, false);
                recipientPtr = new IntPtr(recipientPtr.ToInt32() + 4);
            }
        }
        else
        {
            compareUpdatePermission.pRecipientIds = IntPtr.Zero;
        }
        size = Marshal.SizeOf(typeof(WiiUNexPlugin.WUNP_DATASTOREPERMISSION_INT));
        compareParam.pUpdatePermission = Marshal.AllocHGlobal(size);
        Marshal.StructureToPtr(compareUpdatePermission, compareParam.pUpdatePermission, false);
        compareParam.period = pChangeMetaParam.compareParam.period;
        compareParam.dataType = pChangeMetaParam.compareParam.dataType;
        // Same 48-byte slot and 24-character cap as the top-level tags. tagPtr restarts from the
        // comparison buffer's base address.
        tagStride = 48;
        compareParam.tagsCount = pChangeMetaParam.compareParam.tagsCount;
        compareTagsSize = tagStride * (int)compareParam.tagsCount;
        if (compareTagsSize > 0)
        {
            compareParam.pTags = Marshal.AllocHGlobal(compareTagsSize);
        }
        else
        {
            compareParam.pTags = IntPtr.Zero;
        }
        tagPtr = new IntPtr(compareParam.pTags.ToInt32());
        for (int n = 0; n < (int)compareParam.tagsCount; n++)
        {
            string tagText = pChangeMetaParam.compareParam.tags[n] + '\0';
            if (tagText.Length > 24)
            {
                tagText = tagText.Remove(24);
            }
            chars = tagText.ToCharArray();
            Marshal.Copy(chars, 0, tagPtr, chars.Length);
            tagPtr = new IntPtr(tagPtr.ToInt32() + tagStride);
        }
        // Comparison meta bytes are copied exactly like the top-level meta. The compareParam.meta
        // array must hold at least metaCount bytes.
        compareParam.metaCount = pChangeMetaParam.compareParam.metaCount;
        compareMetaSize = 1 * (int)compareParam.metaCount;
        if (compareMetaSize > 0)
        {
            compareParam.pMeta = Marshal.AllocHGlobal(compareMetaSize);
            Marshal.Copy(pChangeMetaParam.compareParam.meta, 0, compareParam.pMeta, (int)compareParam.metaCount);
        }
        compareParam.dataStatus = pChangeMetaParam.compareParam.dataStatus;
        compareParam.referredCount = pChangeMetaParam.compareParam.referredCount;
        // The comparison struct is copied out only after all of its pointer fields are set. Its
        // block address is then stored in nativeParam, which has to happen before nativeParam
        // itself is copied.
        size = Marshal.SizeOf(typeof(WiiUNexPlugin.WUNP_DATASTORECHANGEMETACOMPAREPARAM_INT));
        nativeParam.pCompareParam = Marshal.AllocHGlobal(size);
        Marshal.StructureToPtr(compareParam, nativeParam.pCompareParam, false);
        // nativeParam is copied last, so the unmanaged top-level struct holds every address
        // assigned above.
        size = Marshal.SizeOf(nativeParam);
        IntPtr nativeParamPtr = Marshal.AllocHGlobal(size);
        Marshal.StructureToPtr(nativeParam, nativeParamPtr, false);
        // The native call reads the whole graph through nativeParamPtr and writes its error codes
        // straight into the caller's refs. Its bool result is returned unchanged.
        result = DataStore_ChangeMetaInt(nativeParamPtr, ref pNetErrCode, ref pReturnCode);
        // Cleanup frees each struct block before the buffers it points to. Every conditional free
        // tests the same size or count that guarded the matching allocation, so only blocks that
        // were actually allocated are released.
        Marshal.FreeHGlobal(nativeParamPtr);
        Marshal.FreeHGlobal(nativeParam.pCompareParam);
        if (compareMetaSize > 0)
        {
            Marshal.FreeHGlobal(compareParam.pMeta);
        }
        if (compareTagsSize > 0)
        {
            Marshal.FreeHGlobal(compareParam.pTags);
        }
        Marshal.FreeHGlobal(compareParam.pUpdatePermission);
        // The test reads the count from the managed local, since the unmanaged block holding the
        // same count has already been freed.
        if (compareUpdatePermission.recipientIdCount > 0U)
        {
            Marshal.FreeHGlobal(compareUpdatePermission.pRecipientIds);
        }
        Marshal.FreeHGlobal(compareParam.pAccessPermission);
        if (compareAccessPermission.recipientIdCount > 0U)
        {
            Marshal.FreeHGlobal(compareAccessPermission.pRecipientIds);
        }
        Marshal.FreeHGlobal(compareParam.pName);
        if (metaSize > 0)
        {
            Marshal.FreeHGlobal(nativeParam.pMeta);
        }
        if (tagsSize > 0)
        {
            Marshal.FreeHGlobal(nativeParam.pTags);
        }
        Marshal.FreeHGlobal(nativeParam.pUpdatePermission);
        if (updatePermission.recipientIdCount > 0U)
        {
            Marshal.FreeHGlobal(updatePermission.pRecipientIds);
        }
        Marshal.FreeHGlobal(nativeParam.pAccessPermission);
        if (accessPermission.recipientIdCount > 0U)
        {
            Marshal.FreeHGlobal(accessPermission.pRecipientIds);
        }
        // The name buffer is allocated even for an empty name, so it is freed without a condition.
        Marshal.FreeHGlobal(nativeParam.pName);
        return result;
    }
    
    /// <summary>
    /// Async form of the metadata change. It builds the identical unmanaged graph, but takes an
    /// async id slot instead of the error-code refs.
    /// </summary>
    public static bool DataStore_ChangeMetaAsync(ref WiiUNexPlugin.WUNP_DATASTORECHANGEMETAPARAM pChangeMetaParam, ref uint asyncId)
    {
        bool result = false;

        WiiUNexPlugin.WUNP_DATASTORECHANGEMETAPARAM_INT nativeParam = new WiiUNexPlugin.WUNP_DATASTORECHANGEMETAPARAM_INT();
        nativeParam.dataId = pChangeMetaParam.dataId;
        nativeParam.modificationFlag = pChangeMetaParam.modificationFlag;
        string nameText = pChangeMetaParam.name + '\0';
        if (nameText.Length > 64)
        {
            nameText = nameText.Remove(64);
        }
        int nameSize = 2 * nameText.Length;
        nativeParam.pName = Marshal.AllocHGlobal(nameSize);
        char[] chars = nameText.ToCharArray();
        Marshal.Copy(chars, 0, nativeParam.pName, chars.Length);
        WiiUNexPlugin.WUNP_DATASTOREPERMISSION_INT accessPermission = new WiiUNexPlugin.WUNP_DATASTOREPERMISSION_INT();
        accessPermission.permission = pChangeMetaParam.accessPermission.permission;
        accessPermission.recipientIdCount = pChangeMetaParam.accessPermission.recipientIdCount;
        if (accessPermission.recipientIdCount > 0U)
        {
            accessPermission.pRecipientIds = Marshal.AllocHGlobal((int)(4 * accessPermission.recipientIdCount));
            IntPtr recipientPtr = new IntPtr(accessPermission.pRecipientIds.ToInt32());
            for (int i = 0; i < (int)accessPermission.recipientIdCount; i++)
            {
                Marshal.StructureToPtr(pChangeMetaParam.accessPermission.recipientIds[i], recipientPtr, false);
                recipientPtr = new IntPtr(recipientPtr.ToInt32() + 4);
            }
        }
        else
        {
            accessPermission.pRecipientIds = IntPtr.Zero;
        }
        int size = Marshal.SizeOf(typeof(WiiUNexPlugin.WUNP_DATASTOREPERMISSION_INT));
        nativeParam.pAccessPermission = Marshal.AllocHGlobal(size);
        Marshal.StructureToPtr(accessPermission, nativeParam.pAccessPermission, false);
        WiiUNexPlugin.WUNP_DATASTOREPERMISSION_INT updatePermission = new WiiUNexPlugin.WUNP_DATASTOREPERMISSION_INT();
        updatePermission.permission = pChangeMetaParam.updatePermission.permission;
        updatePermission.recipientIdCount = pChangeMetaParam.updatePermission.recipientIdCount;
        if (updatePermission.recipientIdCount > 0U)
        {
            updatePermission.pRecipientIds = Marshal.AllocHGlobal((int)(4 * updatePermission.recipientIdCount));
            IntPtr recipientPtr = new IntPtr(updatePermission.pRecipientIds.ToInt32());
            for (int j = 0; j < (int)updatePermission.recipientIdCount; j++)
            {
                Marshal.StructureToPtr(pChangeMetaParam.updatePermission.recipientIds[j], recipientPtr, false);
                recipientPtr = new IntPtr(recipientPtr.ToInt32() + 4);
            }
        }
        else
        {
            updatePermission.pRecipientIds = IntPtr.Zero;
        }
        size = Marshal.SizeOf(typeof(WiiUNexPlugin.WUNP_DATASTOREPERMISSION_INT));
        nativeParam.pUpdatePermission = Marshal.AllocHGlobal(size);
        Marshal.StructureToPtr(updatePermission, nativeParam.pUpdatePermission, false);
        nativeParam.period = pChangeMetaParam.period;
        nativeParam.dataType = pChangeMetaParam.dataType;
        int tagStride = 48;
        nativeParam.tagsCount = pChangeMetaParam.tagsCount;
        int tagsSize = tagStride * (int)nativeParam.tagsCount;
        if (tagsSize > 0)
        {
            nativeParam.pTags = Marshal.AllocHGlobal(tagsSize);
        }
        else
        {
            nativeParam.pTags = IntPtr.Zero;
        }
        IntPtr tagPtr = new IntPtr(nativeParam.pTags.ToInt32());
        for (int k = 0; k < (int)nativeParam.tagsCount; k++)
        {
            string tagText = pChangeMetaParam.tags[k] + '\0';
            if (tagText.Length > 24)
            {
                tagText = tagText.Remove(24);
            }
            chars = tagText.ToCharArray();
            Marshal.Copy(chars, 0, tagPtr, chars.Length);
            tagPtr = new IntPtr(tagPtr.ToInt32() + tagStride);
        }
        nativeParam.metaCount = pChangeMetaParam.metaCount;
        int metaSize = 1 * (int)nativeParam.metaCount;
        if (metaSize > 0)
        {
            nativeParam.pMeta = Marshal.AllocHGlobal(metaSize);
            Marshal.Copy(pChangeMetaParam.meta, 0, nativeParam.pMeta, (int)nativeParam.metaCount);
        }
        nativeParam.updatePassword = pChangeMetaParam.updatePassword;
        nativeParam.dataStatus = pChangeMetaParam.dataStatus;
        nativeParam.referredCount = pChangeMetaParam.referredCount;
        WiiUNexPlugin.WUNP_DATASTORECHANGEMETACOMPAREPARAM_INT compareParam = new WiiUNexPlugin.WUNP_DATASTORECHANGEMETACOMPAREPARAM_INT();
        int compareTagsSize = 0;
        int compareMetaSize = 0;
        WiiUNexPlugin.WUNP_DATASTOREPERMISSION_INT compareAccessPermission = new WiiUNexPlugin.WUNP_DATASTOREPERMISSION_INT();
        WiiUNexPlugin.WUNP_DATASTOREPERMISSION_INT compareUpdatePermission = new WiiUNexPlugin.WUNP_DATASTOREPERMISSION_INT();
        compareParam.comparisionFlag = pChangeMetaParam.compareParam.comparisionFlag;
        nameText = (pChangeMetaParam.compareParam.name + '\0');
        if (nameText.Length > 64)
        {
            nameText = nameText.Remove(64);
        }
        nameSize = 2 * nameText.Length;
        compareParam.pName = Marshal.AllocHGlobal(nameSize);
        chars = nameText.ToCharArray();
        Marshal.Copy(chars, 0, compareParam.pName, chars.Length);
        compareAccessPermission.permission = pChangeMetaParam.compareParam.accessPermission.permission;
        compareAccessPermission.recipientIdCount = pChangeMetaParam.compareParam.accessPermission.recipientIdCount;
        if (compareAccessPermission.recipientIdCount > 0U)
        {
            compareAccessPermission.pRecipientIds = Marshal.AllocHGlobal((int)(4 * compareAccessPermission.recipientIdCount));
            IntPtr recipientPtr = new IntPtr(compareAccessPermission.pRecipientIds.ToInt32());
            for (int l = 0; l < (int)compareAccessPermission.recipientIdCount; l++)
            {
                Marshal.StructureToPtr(pChangeMetaParam.compareParam.accessPermission.recipientIds[l], recipientPtr, false);
                recipientPtr = new IntPtr(recipientPtr.ToInt32() + 4);
            }
        }
        else
        {
            compareAccessPermission.pRecipientIds = IntPtr.Zero;
        }
        size = Marshal.SizeOf(typeof(WiiUNexPlugin.WUNP_DATASTOREPERMISSION_INT));
        compareParam.pAccessPermission = Marshal.AllocHGlobal(size);
        Marshal.StructureToPtr(compareAccessPermission, compareParam.pAccessPermission, false);
        compareUpdatePermission.permission = pChangeMetaParam.compareParam.updatePermission.permission;
        compareUpdatePermission.recipientIdCount = pChangeMetaParam.compareParam.updatePermission.recipientIdCount;
        if (compareUpdatePermission.recipientIdCount > 0U)
        {
            compareUpdatePermission.pRecipientIds = Marshal.AllocHGlobal((int)(4 * compareUpdatePermission.recipientIdCount));
            IntPtr recipientPtr = new IntPtr(compareUpdatePermission.pRecipientIds.ToInt32());
            for (int m = 0; m < (int)compareUpdatePermission.recipientIdCount; m++)
            {
                Marshal.StructureToPtr(pChangeMetaParam.compareParam.updatePermission.recipientIds[m], recipientPtr, false);
                recipientPtr = new IntPtr(recipientPtr.ToInt32() + 4);
            }
        }
        else
        {
            compareUpdatePermission.pRecipientIds = IntPtr.Zero;
        }
        size = Marshal.SizeOf(typeof(WiiUNexPlugin.WUNP_DATASTOREPERMISSION_INT));
        compareParam.pUpdatePermission = Marshal.AllocHGlobal(size);
        Marshal.StructureToPtr(compareUpdatePermission, compareParam.pUpdatePermission, false);
        compareParam.period = pChangeMetaParam.compareParam.period;
        compareParam.dataType = pChangeMetaParam.compareParam.dataType;
        tagStride = 48;
        compareParam.tagsCount = pChangeMetaParam.compareParam.tagsCount;
        compareTagsSize = tagStride * (int)compareParam.tagsCount;
        if (compareTagsSize > 0)
        {
            compareParam.pTags = Marshal.AllocHGlobal(compareTagsSize);
        }
        else
        {
            compareParam.pTags = IntPtr.Zero;
        }
        tagPtr = new IntPtr(compareParam.pTags.ToInt32());
        for (int n = 0; n < (int)compareParam.tagsCount; n++)
        {
            string tagText = pChangeMetaParam.compareParam.tags[n] + '\0';
            if (tagText.Length > 24)
            {
                tagText = tagText.Remove(24);
            }
            chars = tagText.ToCharArray();
            Marshal.Copy(chars, 0, tagPtr, chars.Length);
            tagPtr = new IntPtr(tagPtr.ToInt32() + tagStride);
        }
        compareParam.metaCount = pChangeMetaParam.compareParam.metaCount;
        compareMetaSize = 1 * (int)compareParam.metaCount;
        if (compareMetaSize > 0)
        {
            compareParam.pMeta = Marshal.AllocHGlobal(compareMetaSize);
            Marshal.Copy(pChangeMetaParam.compareParam.meta, 0, compareParam.pMeta, (int)compareParam.metaCount);
        }
        compareParam.dataStatus = pChangeMetaParam.compareParam.dataStatus;
        compareParam.referredCount = pChangeMetaParam.compareParam.referredCount;
        size = Marshal.SizeOf(typeof(WiiUNexPlugin.WUNP_DATASTORECHANGEMETACOMPAREPARAM_INT));
        nativeParam.pCompareParam = Marshal.AllocHGlobal(size);
        Marshal.StructureToPtr(compareParam, nativeParam.pCompareParam, false);
        size = Marshal.SizeOf(nativeParam);
        IntPtr nativeParamPtr = Marshal.AllocHGlobal(size);
        Marshal.StructureToPtr(nativeParam, nativeParamPtr, false);
        // The id is published before the native call, so asyncId is set even when the call returns
        // false.
        asyncId = WiiUNexPlugin.PublishAsyncId();
        // Only the pointer and the id are passed. No error codes come back from this call, so
        // failure shows up only as the bool.
        result = WiiUNexPlugin.DataStore_ChangeMetaAsyncInt(nativeParamPtr, asyncId);
        // Every buffer is freed right after the call returns, so no unmanaged copy of the request
        // outlives this method.
        Marshal.FreeHGlobal(nativeParamPtr);
        Marshal.FreeHGlobal(nativeParam.pCompareParam);
        if (compareMetaSize > 0)
        {
            Marshal.FreeHGlobal(compareParam.pMeta);
        }
        if (compareTagsSize > 0)
        {
            Marshal.FreeHGlobal(compareParam.pTags);
        }
        Marshal.FreeHGlobal(compareParam.pUpdatePermission);
        if (compareUpdatePermission.recipientIdCount > 0U)
        {
            Marshal.FreeHGlobal(compareUpdatePermission.pRecipientIds);
        }
        Marshal.FreeHGlobal(compareParam.pAccessPermission);
        if (compareAccessPermission.recipientIdCount > 0U)
        {
            Marshal.FreeHGlobal(compareAccessPermission.pRecipientIds);
        }
        Marshal.FreeHGlobal(compareParam.pName);
        if (metaSize > 0)
        {
            Marshal.FreeHGlobal(nativeParam.pMeta);
        }
        if (tagsSize > 0)
        {
            Marshal.FreeHGlobal(nativeParam.pTags);
        }
        Marshal.FreeHGlobal(nativeParam.pUpdatePermission);
        if (updatePermission.recipientIdCount > 0U)
        {
            Marshal.FreeHGlobal(updatePermission.pRecipientIds);
        }
        Marshal.FreeHGlobal(nativeParam.pAccessPermission);
        if (accessPermission.recipientIdCount > 0U)
        {
            Marshal.FreeHGlobal(accessPermission.pRecipientIds);
        }
        Marshal.FreeHGlobal(nativeParam.pName);
        return result;
    }
    
    /// <summary>
    /// Blocking rating of an object. The target and the rate parameter are flat structs, each
    /// copied into one block, and a third block receives the rating info.
    /// </summary>
    public static bool DataStore_RateObject(ref WiiUNexPlugin.WUNP_DATASTORERATINGTARGET pTarget, ref WiiUNexPlugin.WUNP_DATASTORERATOBJECTPARAM pRateParam, ref WiiUNexPlugin.WUNP_DATASTORERATINGINFO pResult, ref uint pNetErrCode, ref int pReturnCode)
    {
        bool result = false;
        int size = Marshal.SizeOf(typeof(WiiUNexPlugin.WUNP_DATASTORERATINGTARGET));
        IntPtr targetPtr = Marshal.AllocHGlobal(size);
        Marshal.StructureToPtr(pTarget, targetPtr, false);
        size = Marshal.SizeOf(typeof(WiiUNexPlugin.WUNP_DATASTORERATOBJECTPARAM));
        IntPtr rateParamPtr = Marshal.AllocHGlobal(size);
        Marshal.StructureToPtr(pRateParam, rateParamPtr, false);
        // The result struct is copied in as well, so the native side's buffer starts out holding
        // the caller's current values.
        size = Marshal.SizeOf(typeof(WiiUNexPlugin.WUNP_DATASTORERATINGINFO));
        IntPtr resultPtr = Marshal.AllocHGlobal(size);
        Marshal.StructureToPtr(pResult, resultPtr, false);
        result = WiiUNexPlugin.DataStore_RateObjectInt(targetPtr, rateParamPtr, resultPtr, ref pNetErrCode, ref pReturnCode);
        // The output is read back only on success. On failure, pResult keeps whatever the caller
        // passed in.
        if (result)
        {
            pResult = (WiiUNexPlugin.WUNP_DATASTORERATINGINFO)Marshal.PtrToStructure(resultPtr, typeof(WiiUNexPlugin.WUNP_DATASTORERATINGINFO));
        }
        // The blocks are freed in reverse order of allocation, and none of them outlives the call.
        Marshal.FreeHGlobal(resultPtr);
        Marshal.FreeHGlobal(rateParamPtr);
        Marshal.FreeHGlobal(targetPtr);
        return result;
    }
    
    /// <summary>
    /// Async rating takes no result buffer or error-code refs. The caller gets only the bool and
    /// the published id.
    /// </summary>
    public static bool DataStore_RateObjectAsync(ref WiiUNexPlugin.WUNP_DATASTORERATINGTARGET pTarget, ref WiiUNexPlugin.WUNP_DATASTORERATOBJECTPARAM pRateParam, ref uint asyncId)
    {
        bool result = false;
        int size = Marshal.SizeOf(typeof(WiiUNexPlugin.WUNP_DATASTORERATINGTARGET));
        IntPtr targetPtr = Marshal.AllocHGlobal(size);
        Marshal.StructureToPtr(pTarget, targetPtr, false);
        size = Marshal.SizeOf(typeof(WiiUNexPlugin.WUNP_DATASTORERATOBJECTPARAM));
        IntPtr rateParamPtr = Marshal.AllocHGlobal(size);
        Marshal.StructureToPtr(pRateParam, rateParamPtr, false);
        // The id is assigned before the native call, so it is available whatever that call
        // returns.
        asyncId = WiiUNexPlugin.PublishAsyncId();
        result = WiiUNexPlugin.DataStore_RateObjectAsyncInt(targetPtr, rateParamPtr, asyncId);
        Marshal.FreeHGlobal(rateParamPtr);
        Marshal.FreeHGlobal(targetPtr);
        return result;
    }
    
    /// <summary>
    /// accessPassword defaults to 0 and is passed to the native call unchanged. Otherwise this
    /// follows the same copy-in, read-back-on-success pattern as DataStore_RateObject.
    /// </summary>
    public static bool DataStore_GetRating(ref WiiUNexPlugin.WUNP_DATASTORERATINGTARGET pTarget, ref WiiUNexPlugin.WUNP_DATASTORERATINGINFO pResult, ref uint pNetErrCode, ref int pReturnCode, ulong accessPassword = 0UL)
    {
        bool result = false;
        int size = Marshal.SizeOf(typeof(WiiUNexPlugin.WUNP_DATASTORERATINGTARGET));
        IntPtr targetPtr = Marshal.AllocHGlobal(size);
        Marshal.StructureToPtr(pTarget, targetPtr, false);
        size = Marshal.SizeOf(typeof(WiiUNexPlugin.WUNP_DATASTORERATINGINFO));
        IntPtr resultPtr = Marshal.AllocHGlobal(size);
        // The caller's pResult is copied into the buffer before the call, and on failure it is
        // left untouched.
        Marshal.StructureToPtr(pResult, resultPtr, false);
        result = WiiUNexPlugin.DataStore_GetRatingInt(targetPtr, resultPtr, ref pNetErrCode, ref pReturnCode, accessPassword);
        if (result)
        {
            pResult = (WiiUNexPlugin.WUNP_DATASTORERATINGINFO)Marshal.PtrToStructure(resultPtr, typeof(WiiUNexPlugin.WUNP_DATASTORERATINGINFO));
        }
        Marshal.FreeHGlobal(resultPtr);
        Marshal.FreeHGlobal(targetPtr);
        return result;
    }
    
    /// <summary>
    /// Async rating lookup. Unlike the blocking form, accessPassword has no default here, and no
    /// rating info is returned, only the bool and the id.
    /// </summary>
    public static bool DataStore_GetRatingAsync(ref WiiUNexPlugin.WUNP_DATASTORERATINGTARGET pTarget, ulong accessPassword, ref uint asyncId)
    {
        bool result = false;
        int size = Marshal.SizeOf(typeof(WiiUNexPlugin.WUNP_DATASTORERATINGTARGET));
        IntPtr targetPtr = Marshal.AllocHGlobal(size);
        Marshal.StructureToPtr(pTarget, targetPtr, false);
        asyncId = WiiUNexPlugin.PublishAsyncId();
        result = WiiUNexPlugin.DataStore_GetRatingAsyncInt(targetPtr, accessPassword, asyncId);
        Marshal.FreeHGlobal(targetPtr);
        return result;
    }
    
    /// <summary>
    /// Reset copies only the target. Nothing is read back, so the outcome is the bool plus the two
    /// error-code refs filled by the native call.
    /// </summary>
    public static bool DataStore_ResetRating(ref WiiUNexPlugin.WUNP_DATASTORERATINGTARGET pTarget, ref uint pNetErrCode, ref int pReturnCode, ulong accessPassword = 0UL)
    {
        bool result = false;
        int size = Marshal.SizeOf(typeof(WiiUNexPlugin.WUNP_DATASTORERATINGTARGET));
        IntPtr targetPtr = Marshal.AllocHGlobal(size);
        Marshal.StructureToPtr(pTarget, targetPtr, false);
        result = WiiUNexPlugin.DataStore_ResetRatingInt(targetPtr, ref pNetErrCode, ref pReturnCode, accessPassword);
        Marshal.FreeHGlobal(targetPtr);
        return result;
    }
    
    /// <summary>
    /// Async reset. The target block is freed as soon as the native call returns, and asyncId is
    /// set before that call.
    /// </summary>
    public static bool DataStore_ResetRatingAsync(ref WiiUNexPlugin.WUNP_DATASTORERATINGTARGET pTarget, ulong accessPassword, ref uint asyncId)
    {
        bool result = false;
        int size = Marshal.SizeOf(typeof(WiiUNexPlugin.WUNP_DATASTORERATINGTARGET));
        IntPtr targetPtr = Marshal.AllocHGlobal(size);
        Marshal.StructureToPtr(pTarget, targetPtr, false);
        asyncId = WiiUNexPlugin.PublishAsyncId();
        result = WiiUNexPlugin.DataStore_ResetRatingAsyncInt(targetPtr, accessPassword, asyncId);
        Marshal.FreeHGlobal(targetPtr);
        return result;
    }
}
