/*
 * Wraps a SafeFileHandle behind an interface. Initialize takes either an existing SafeFileHandle
 * or a raw handle with an ownership flag, as the SafeFileHandle constructor does.
 */
using System;
using Microsoft.Win32.SafeHandles;

#pragma warning disable CS1591
namespace SelviDex
{
	public interface ISafeFileHandle
	{
		void Initialize(SafeFileHandle safeFileHandle);

		void Initialize(IntPtr preexistingHandle, bool ownsHandle);

		bool IsClosed { get; }

		bool IsInvalid { get; }

		SafeFileHandle SafeFileHandleInstance { get; }

		void Close();

		void SetHandleAsInvalid();
	}
#pragma warning restore CS1591
}
