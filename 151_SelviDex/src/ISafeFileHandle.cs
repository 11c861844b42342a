using System;
using Microsoft.Win32.SafeHandles;

namespace SelviDex
{
    // Summary:
    //     Represents a wrapper class for a file handle.
    public interface ISafeFileHandle
    {
        /// <summary>
        /// Wraps an existing SafeFileHandle. The overload below builds one from a raw IntPtr
        /// instead. The wrapped handle is then reached through SafeFileHandleInstance.
        /// </summary>
        void Initialize(SafeFileHandle safeFileHandle);

        // Summary:
        //     Initializes a new instance of the Microsoft.Win32.SafeHandles.SafeFileHandle
        //     class.
        //
        // Parameters:
        //   preexistingHandle:
        //     An System.IntPtr object that represents the pre-existing handle to use.
        //
        ////
        // Remarks:
        //     The SafeFileHandle class uses a pre-existing handle to a file to create an instance
        //     of Microsoft.Win32.SafeHandles.SafeFileHandle. If the preexistingHandle parameter
        //     contains a null value, this constructor uses an instance of Microsoft.Win32.SafeHandles.SafeFileHandle
        //     that is already configured as invalid.
        ////
        //     You cannot successfully specify an invalid value for the preexistingHandle parameter.
        //     For example, you cannot substitute a value of -1 for the preexistingHandle parameter
        //     in order to create a Microsoft.Win32.SafeHandles.SafeFileHandle instance configured
        //     with an invalid value. If ownsHandle is false, the handle will not be released.
        //     This functionality is used internally by security providers that perform impersonation.
        void Initialize(IntPtr preexistingHandle, bool ownsHandle);
        //
        // Summary:
        //     Gets a value that indicates whether the user has closed the handle and closing
        //     has succeeded.
        //
        // Returns:
        //     true if the handle is already closed and closing has succeeded; otherwise, false.
        bool IsClosed { get; }
        //
        // Summary:
        //     Gets a value that indicates whether the handle is valid.
        //
        // Returns:
        //     true if the handle is not valid; otherwise, false.
        bool IsInvalid { get; }

        // Summary:
        //     Gets an instance of SafeFileHandle.
        //
        // Returns:
        //     An instance of SafeFileHandle.
        SafeFileHandle SafeFileHandleInstance { get; }
        //

        // Summary:
        //     Marks the handle for releasing and freeing resources.
        void Close();
        //
        // Summary:
        //     Marks the handle as no longer used.
        void SetHandleAsInvalid();
    }
}
