/*
 * Wraps a Microsoft.Win32.SafeHandles.SafeFileHandle behind ISafeFileHandle. Either an existing
 * SafeFileHandle or a raw OS handle plus an ownership flag is stored as the one wrapped instance,
 * and every member forwards to it.
 */
using Microsoft.Win32.SafeHandles;
using System;
using System.Security.Permissions;


namespace SelviDex
{
    /// <summary>
    /// A LinkDemand requires the immediate caller to hold unmanaged-code permission under code
    /// access security.
    /// </summary>
    [SecurityPermissionAttribute(SecurityAction.LinkDemand, UnmanagedCode = true)]
    public class SafeFileHandleWrap : ISafeFileHandle
    {
        public SafeFileHandleWrap(SafeFileHandle safeFileHandle)
        {
            Initialize(safeFileHandle);
        }

        /// <summary>
        /// Replaces the wrapped handle without closing the previous one.
        /// </summary>
        public void Initialize(SafeFileHandle safeFileHandle)
        {
            SafeFileHandleInstance = safeFileHandle;
        }

        public SafeFileHandleWrap(IntPtr preexistingHandle, bool ownsHandle)
        {
            Initialize(preexistingHandle, ownsHandle);
        }

        /// <summary>
        /// With ownsHandle true, closing the wrapper releases the OS handle. With false, the handle
        /// stays open and its release is left to whoever created it.
        /// </summary>
        public void Initialize(IntPtr preexistingHandle, bool ownsHandle)
        {
            SafeFileHandleInstance = new SafeFileHandle(preexistingHandle, ownsHandle);
        }

        public bool IsClosed
        {
            get { return SafeFileHandleInstance.IsClosed; }
        }

        public bool IsInvalid
        {
            get { return SafeFileHandleInstance.IsInvalid; }
        }

        public SafeFileHandle SafeFileHandleInstance { get; private set; }

        public void Close()
        {
            SafeFileHandleInstance.Close();
        }

        /// <summary>
        /// Marks the handle invalid without releasing it, so Close will not free the OS handle.
        /// </summary>
        public void SetHandleAsInvalid()
        {
           SafeFileHandleInstance.SetHandleAsInvalid();
        }
    }
}
