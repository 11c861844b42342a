using System;
using System.Security.Permissions;
using Microsoft.Win32.SafeHandles;

namespace Mirilix.Brewery;

/// <summary>
/// A Mirilix wrapper class for the Win32 SafeFileHandle class.
/// </summary>
[SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
public class SafeFileHandleWrap : ISafeFileHandle
{
    /// <summary>
    /// Initializes a new instance of the SafeFileHandleWrap class.
    /// </summary>
    /// <param name="safeFileHandle">A SafeFileHandle handle to wrap</param>
    public SafeFileHandleWrap(SafeFileHandle safeFileHandle)
    {
        // Initialize is public and replaces the held handle without closing the previous one. That
        // handle remains the caller's to close.
        Initialize(safeFileHandle);
    }

    /// <summary>
    /// Initializes internal SafeFileHandle instance.
    /// </summary>
    /// <param name="safeFileHandle">A SafeFileHandle handle to wrap</param>
    public void Initialize(SafeFileHandle safeFileHandle)
    {
        SafeFileHandleInstance = safeFileHandle;
    }

    /// <summary>
    /// Initializes a new instance of the SafeFileHandleWrap class with the specified preexisting handle.
    /// </summary>
    /// <param name="preexistingHandle">An IntPtr object that represents the pre-existing handle to use.</param>
    /// <param name="ownsHandle">true to reliably release the handle during the finalization phase; false
    /// to prevent reliable release (not recommended).</param>
    public SafeFileHandleWrap(IntPtr preexistingHandle, bool ownsHandle)
    {
        Initialize(preexistingHandle, ownsHandle);
    }

    /// <summary>
    /// Initializes internal SafeFileHandle instance with the specified preexisting handle.
    /// </summary>
    /// <param name="preexistingHandle">An IntPtr object that represents the pre-existing handle to use.</param>
    /// <param name="ownsHandle">true to reliably release the handle during the finalization phase; false
    /// to prevent reliable release (not recommended).</param>
    public void Initialize(IntPtr preexistingHandle, bool ownsHandle)
    {
        // With ownsHandle true, the new SafeFileHandle closes the raw handle when released. With
        // false, the raw handle stays open for its owner to close.
        SafeFileHandleInstance = new SafeFileHandle(preexistingHandle, ownsHandle);
    }

    /// <summary>
    /// Gets a value that indicates whether the handle is closed.
    /// </summary>
    public bool IsClosed
    {
        // Becomes true once Close or Dispose has run on the wrapped handle.
        get { return SafeFileHandleInstance.IsClosed; }
    }

    /// <summary>
    /// Gets a value that indicates whether the handle is invalid.
    /// </summary>
    public bool IsInvalid
    {
        // True when the raw handle value is 0 or -1.
        get { return SafeFileHandleInstance.IsInvalid; }
    }

    /// <summary>
    /// Provides a reference to the SafeFileHandle instance encapsulated.
    /// </summary>
    public SafeFileHandle SafeFileHandleInstance { get; private set; }

    /// <summary>
    /// Closes the handle, unless the handle is marked as invalid.
    /// </summary>
    public void Close()
    {
        // Releases the operating system handle only when the SafeFileHandle owns it and it is
        // valid.
        SafeFileHandleInstance.Close();
    }

    /// <summary>
    /// Marks the handle as invalid for use.
    /// </summary>
    public void SetHandleAsInvalid()
    {
        // After this, the release never runs, so an owned handle stays open unless closed
        // elsewhere.
        SafeFileHandleInstance.SetHandleAsInvalid();
    }
}
