/*
 * Exposes single permission bits of the shared flagBits field as boolean properties, checks the
 * block's signature, and releases its resources on disposal. Each getter calls CheckState before
 * testing its bit, and each setter refuses changes unless isWritable is set. A setter turns its
 * bit on with OR and turns it off by ANDing with a mask of other named flags. VerifySignature
 * rejects a block with no product key or serial number before passing the whole object and its
 * signature to SignatureVerifier. Dispose(bool) runs its cleanup sequence only on an explicit
 * dispose and only while the state is not Closed.
 */
using System;

namespace Licensing
{
    public partial class LicenseBlock
    {
        /// <summary>
        /// Reads or changes the AllowPrint bit in flagBits without touching the other permission
        /// bits, except as the clearing mask below allows.
        /// </summary>
        public bool AllowPrint
        {
            get
            {
                // CheckState runs before every read, so any condition it enforces applies to each
                // flag query, not just to this one.
                CheckState();
                // A nonzero result of the AND means the bit is set, so the result does not depend
                // on which bit value AllowPrint has.
                return (flagBits & LicenseFlags.AllowPrint) != 0;
            }
            set
            {
                // Writes are rejected with InvalidOperationException while isWritable is false,
                // and flagBits is left unchanged; the message comes from StringPool.
                if (!isWritable)
                {
                    throw new InvalidOperationException(StringPool.ReadPackedString(6416));
                }
                else if (value == true)
                {
                    flagBits |= LicenseFlags.AllowPrint;
                }
                else
                {
                    // The mask is every listed flag except AllowPrint, so AND keeps those bits and
                    // drops AllowPrint. For example, with AllowPrint and AllowEdit set, AllowEdit
                    // survives and AllowPrint is gone. A bit in flagBits that is absent from this
                    // list is cleared as well, so a flag added to LicenseFlags must be added here
                    // too.
                    flagBits &= LicenseFlags.AllowView | LicenseFlags.AllowEdit | LicenseFlags.AllowAnnotate | LicenseFlags.AllowHighlight | LicenseFlags.AllowComment | LicenseFlags.AllowFormFill | LicenseFlags.AllowSign | LicenseFlags.AllowAssemble | LicenseFlags.AllowExtract | LicenseFlags.AllowScreenshot | LicenseFlags.AllowClipboard | LicenseFlags.AllowCopy | LicenseFlags.AllowEmail | LicenseFlags.AllowUpload | LicenseFlags.AllowDownload | LicenseFlags.AllowSync | LicenseFlags.AllowSave | LicenseFlags.AllowShare | LicenseFlags.AllowBackup | LicenseFlags.AllowRestore | LicenseFlags.AllowOffline | LicenseFlags.AllowTransfer | LicenseFlags.AllowRenew | LicenseFlags.AllowExport | LicenseFlags.AllowUpgrade | LicenseFlags.AllowTrial | LicenseFlags.AllowRemote | LicenseFlags.AllowNetwork | LicenseFlags.AllowMultiUser | LicenseFlags.AllowDebug | LicenseFlags.AllowUpdate;
                }
            }
        }
        /// <summary>
        /// Same pattern as AllowPrint, for the AllowEdit bit.
        /// </summary>
        public bool AllowEdit
        {
            get
            {
                CheckState();
                return (flagBits & LicenseFlags.AllowEdit) != 0;
            }
            set
            {
                if (!isWritable)
                {
                    throw new InvalidOperationException(StringPool.ReadPackedString(6416));
                }
                else if (value == true)
                {
                    flagBits |= LicenseFlags.AllowEdit;
                }
                else
                {
                    // The mask lists every flag from the AllowPrint mask except AllowEdit, which
                    // takes AllowPrint's place, so only AllowEdit is dropped among the named
                    // flags.
                    flagBits &= LicenseFlags.AllowView | LicenseFlags.AllowPrint | LicenseFlags.AllowAnnotate | LicenseFlags.AllowHighlight | LicenseFlags.AllowComment | LicenseFlags.AllowFormFill | LicenseFlags.AllowSign | LicenseFlags.AllowAssemble | LicenseFlags.AllowExtract | LicenseFlags.AllowScreenshot | LicenseFlags.AllowClipboard | LicenseFlags.AllowCopy | LicenseFlags.AllowEmail | LicenseFlags.AllowUpload | LicenseFlags.AllowDownload | LicenseFlags.AllowSync | LicenseFlags.AllowSave | LicenseFlags.AllowShare | LicenseFlags.AllowBackup | LicenseFlags.AllowRestore | LicenseFlags.AllowOffline | LicenseFlags.AllowTransfer | LicenseFlags.AllowRenew | LicenseFlags.AllowExport | LicenseFlags.AllowUpgrade | LicenseFlags.AllowTrial | LicenseFlags.AllowRemote | LicenseFlags.AllowNetwork | LicenseFlags.AllowMultiUser | LicenseFlags.AllowDebug | LicenseFlags.AllowUpdate;
                }
            }
        }
        /// <summary>
        /// Same pattern for AllowCopy; its clearing mask omits only AllowCopy from the named flags.
        /// </summary>
        public bool AllowCopy
        {
            get
            {
                CheckState();
                return (flagBits & LicenseFlags.AllowCopy) != 0;
            }
            set
            {
                if (!isWritable)
                {
                    throw new InvalidOperationException(StringPool.ReadPackedString(6416));
                }
                else if (value == true)
                {
                    flagBits |= LicenseFlags.AllowCopy;
                }
                else
                {
                    flagBits &= LicenseFlags.AllowView | LicenseFlags.AllowPrint | LicenseFlags.AllowEdit | LicenseFlags.AllowAnnotate | LicenseFlags.AllowHighlight | LicenseFlags.AllowComment | LicenseFlags.AllowFormFill | LicenseFlags.AllowSign | LicenseFlags.AllowAssemble | LicenseFlags.AllowExtract | LicenseFlags.AllowScreenshot | LicenseFlags.AllowClipboard | LicenseFlags.AllowEmail | LicenseFlags.AllowUpload | LicenseFlags.AllowDownload | LicenseFlags.AllowSync | LicenseFlags.AllowSave | LicenseFlags.AllowShare | LicenseFlags.AllowBackup | LicenseFlags.AllowRestore | LicenseFlags.AllowOffline | LicenseFlags.AllowTransfer | LicenseFlags.AllowRenew | LicenseFlags.AllowExport | LicenseFlags.AllowUpgrade | LicenseFlags.AllowTrial | LicenseFlags.AllowRemote | LicenseFlags.AllowNetwork | LicenseFlags.AllowMultiUser | LicenseFlags.AllowDebug | LicenseFlags.AllowUpdate;
                }
            }
        }
        /// <summary>
        /// Same pattern for AllowSave; its clearing mask omits AllowSave and keeps AllowCopy.
        /// </summary>
        public bool AllowSave
        {
            get
            {
                CheckState();
                return (flagBits & LicenseFlags.AllowSave) != 0;
            }
            set
            {
                if (!isWritable)
                {
                    throw new InvalidOperationException(StringPool.ReadPackedString(6416));
                }
                else if (value == true)
                {
                    flagBits |= LicenseFlags.AllowSave;
                }
                else
                {
                    flagBits &= LicenseFlags.AllowView | LicenseFlags.AllowPrint | LicenseFlags.AllowEdit | LicenseFlags.AllowAnnotate | LicenseFlags.AllowHighlight | LicenseFlags.AllowComment | LicenseFlags.AllowFormFill | LicenseFlags.AllowSign | LicenseFlags.AllowAssemble | LicenseFlags.AllowExtract | LicenseFlags.AllowScreenshot | LicenseFlags.AllowClipboard | LicenseFlags.AllowCopy | LicenseFlags.AllowEmail | LicenseFlags.AllowUpload | LicenseFlags.AllowDownload | LicenseFlags.AllowSync | LicenseFlags.AllowShare | LicenseFlags.AllowBackup | LicenseFlags.AllowRestore | LicenseFlags.AllowOffline | LicenseFlags.AllowTransfer | LicenseFlags.AllowRenew | LicenseFlags.AllowExport | LicenseFlags.AllowUpgrade | LicenseFlags.AllowTrial | LicenseFlags.AllowRemote | LicenseFlags.AllowNetwork | LicenseFlags.AllowMultiUser | LicenseFlags.AllowDebug | LicenseFlags.AllowUpdate;
                }
            }
        }
        /// <summary>
        /// Same pattern for AllowShare; its clearing mask omits AllowShare and keeps AllowSave.
        /// </summary>
        public bool AllowShare
        {
            get
            {
                CheckState();
                return (flagBits & LicenseFlags.AllowShare) != 0;
            }
            set
            {
                if (!isWritable)
                {
                    throw new InvalidOperationException(StringPool.ReadPackedString(6416));
                }
                else if (value == true)
                {
                    flagBits |= LicenseFlags.AllowShare;
                }
                else
                {
                    flagBits &= LicenseFlags.AllowView | LicenseFlags.AllowPrint | LicenseFlags.AllowEdit | LicenseFlags.AllowAnnotate | LicenseFlags.AllowHighlight | LicenseFlags.AllowComment | LicenseFlags.AllowFormFill | LicenseFlags.AllowSign | LicenseFlags.AllowAssemble | LicenseFlags.AllowExtract | LicenseFlags.AllowScreenshot | LicenseFlags.AllowClipboard | LicenseFlags.AllowCopy | LicenseFlags.AllowEmail | LicenseFlags.AllowUpload | LicenseFlags.AllowDownload | LicenseFlags.AllowSync | LicenseFlags.AllowSave | LicenseFlags.AllowBackup | LicenseFlags.AllowRestore | LicenseFlags.AllowOffline | LicenseFlags.AllowTransfer | LicenseFlags.AllowRenew | LicenseFlags.AllowExport | LicenseFlags.AllowUpgrade | LicenseFlags.AllowTrial | LicenseFlags.AllowRemote | LicenseFlags.AllowNetwork | LicenseFlags.AllowMultiUser | LicenseFlags.AllowDebug | LicenseFlags.AllowUpdate;
                }
            }
        }
        /// <summary>
        /// Same pattern for AllowOffline; its clearing mask omits AllowOffline and keeps
        /// AllowShare.
        /// </summary>
        public bool AllowOffline
        {
            get
            {
                CheckState();
                return (flagBits & LicenseFlags.AllowOffline) != 0;
            }
            set
            {
                if (!isWritable)
                {
                    throw new InvalidOperationException(StringPool.ReadPackedString(6416));
                }
                else if (value == true)
                {
                    flagBits |= LicenseFlags.AllowOffline;
                }
                else
                {
                    flagBits &= LicenseFlags.AllowView | LicenseFlags.AllowPrint | LicenseFlags.AllowEdit | LicenseFlags.AllowAnnotate | LicenseFlags.AllowHighlight | LicenseFlags.AllowComment | LicenseFlags.AllowFormFill | LicenseFlags.AllowSign | LicenseFlags.AllowAssemble | LicenseFlags.AllowExtract | LicenseFlags.AllowScreenshot | LicenseFlags.AllowClipboard | LicenseFlags.AllowCopy | LicenseFlags.AllowEmail | LicenseFlags.AllowUpload | LicenseFlags.AllowDownload | LicenseFlags.AllowSync | LicenseFlags.AllowSave | LicenseFlags.AllowShare | LicenseFlags.AllowBackup | LicenseFlags.AllowRestore | LicenseFlags.AllowTransfer | LicenseFlags.AllowRenew | LicenseFlags.AllowExport | LicenseFlags.AllowUpgrade | LicenseFlags.AllowTrial | LicenseFlags.AllowRemote | LicenseFlags.AllowNetwork | LicenseFlags.AllowMultiUser | LicenseFlags.AllowDebug | LicenseFlags.AllowUpdate;
                }
            }
        }
        /// <summary>
        /// Returns false without calling the verifier when either identifying field is blank.
        /// Otherwise the verifier's answer is returned as is.
        /// </summary>
        internal bool VerifySignature()
        {
            // Both productKey and serialNumber must be non-blank by TextUtility's test. A block
            // missing either one fails even if its signature would match.
            if (TextUtility.IsBlank(productKey) || TextUtility.IsBlank(serialNumber))
                return false;

            // The whole block is passed, so the verifier can read whatever fields it signs, along
            // with the stored signature.
            return SignatureVerifier.Verify(this, signature);
        }

        /// <summary>
        /// Public entry point for deterministic cleanup. It runs the managed branch of
        /// Dispose(bool).
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Once cleanup has run here, the runtime skips any finalizer for this object.
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// With disposing false, nothing is done. Derived classes that override this should call
        /// the base version so the cleanup sequence still runs.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Every exception from the cleanup steps is caught and dropped, so Dispose never
            // throws. A step that fails skips every step after it.
            try
            {
                if (disposing)
                {
                    // The Closed check skips the sequence for a block already in that state.
                    if (currentState != LicenseState.Closed)
                    {
                        // Pending state is flushed first, while the monitor, handles, keys and
                        // storage are still in place. The rest are then released in this order,
                        // and ResetState runs last.
                        FlushState(true);
                        StopMonitor();
                        ReleaseHandles();
                        ClearKeys();
                        ReleaseStorage(true);
                        ResetState();
                    }
                }
            }
            catch { }
        }
    }
}
