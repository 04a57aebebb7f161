/*
 * Defines the 32 permission bits and the open or closed state of a licence block, and the steps
 * that tear a block down: flushing its storage stream, stopping its monitor timer, disposing the
 * stream, clearing key material, dropping the stream reference and marking the block Closed. The
 * steps share the block's fields, so their order matters: a flush needs the stream still open, and
 * the stream must be disposed before its reference is dropped. After ResetState, CheckState throws
 * ObjectDisposedException on every call.
 */
using System;
using System.IO;
using System.Threading;

namespace Licensing
{
    /// <summary>
    /// Each permission is one bit of a 32-bit unsigned value, so AllowView | AllowPrint is 3 and
    /// AllowUpdate is 0x80000000; the uint base keeps that top bit from making the value negative.
    /// </summary>
    [Flags]
    public enum LicenseFlags : uint
    {
        AllowView = 1u, AllowPrint = 1u << 1, AllowEdit = 1u << 2, AllowAnnotate = 1u << 3, AllowHighlight = 1u << 4,
        AllowComment = 1u << 5, AllowFormFill = 1u << 6, AllowSign = 1u << 7, AllowAssemble = 1u << 8, AllowExtract = 1u << 9,
        AllowScreenshot = 1u << 10, AllowClipboard = 1u << 11, AllowCopy = 1u << 12, AllowEmail = 1u << 13, AllowUpload = 1u << 14,
        AllowDownload = 1u << 15, AllowSync = 1u << 16, AllowSave = 1u << 17, AllowShare = 1u << 18, AllowBackup = 1u << 19,
        AllowRestore = 1u << 20, AllowOffline = 1u << 21, AllowTransfer = 1u << 22, AllowRenew = 1u << 23, AllowExport = 1u << 24,
        AllowUpgrade = 1u << 25, AllowTrial = 1u << 26, AllowRemote = 1u << 27, AllowNetwork = 1u << 28, AllowMultiUser = 1u << 29,
        AllowDebug = 1u << 30, AllowUpdate = 1u << 31
    }

    public enum LicenseState { Open, Closed }

    public partial class LicenseBlock : IDisposable
    {
        private LicenseFlags flagBits;
        private bool isWritable;
        private LicenseState currentState = LicenseState.Open;
        private string productKey;
        private string serialNumber;
        private byte[] signature;
        private Timer monitor;
        private Stream storage;

        private void CheckState()
        {
            if (currentState == LicenseState.Closed) throw new ObjectDisposedException(nameof(LicenseBlock));
        }

        private void FlushState(bool closing)
        {
            // Skipped when the stream is gone or read-only, so calling it after ReleaseStorage
            // does nothing.
            if (storage != null && storage.CanWrite) storage.Flush();
            if (closing) isWritable = false;
        }

        private void StopMonitor()
        {
            // Clearing the field makes a second call harmless.
            monitor?.Dispose();
            monitor = null;
        }

        private void ReleaseHandles()
        {
            storage?.Dispose();
        }

        private void ClearKeys()
        {
            productKey = serialNumber = null;
            signature = null;
        }

        private void ReleaseStorage(bool disposing)
        {
            // This only drops the reference; if ReleaseHandles has not run first, the stream is
            // never disposed.
            storage = null;
        }

        private void ResetState()
        {
            flagBits = 0;
            // With the state Closed, every later CheckState throws, and the flags fall back to no
            // permissions.
            currentState = LicenseState.Closed;
        }
    }

    internal static class TextUtility
    {
        internal static bool IsBlank(string text)
        {
            return string.IsNullOrWhiteSpace(text);
        }
    }

    internal static class SignatureVerifier
    {
        /// <summary>The signing key is not part of this source, so no signature verifies.</summary>
        internal static bool Verify(LicenseBlock block, byte[] signature)
        {
            return false;
        }
    }

    internal static class StringPool
    {
        internal static string ReadPackedString(int offset)
        {
            throw new NotSupportedException("The hidden string table is not part of this source.");
        }
    }
}
