/*
 * Declares COM interfaces for use from managed code: one with three callbacks taking task handles
 * and tick counts, a key-and-value property store, and two collection interfaces whose GetAt and
 * Add move items either as interfaces or as raw pointers. Each is imported as IUnknown-based, so
 * member order in the source is the native vtable order. Inserting, removing or reordering a
 * member shifts every later slot, and calls then land on the wrong native method. Every member
 * preserves its signature, so the int it returns reaches the caller unchanged instead of being
 * turned into an exception.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security;

[ComImport]
[InterfaceType( ComInterfaceType.InterfaceIsIUnknown )]
[Guid("00000016-0000-0000-C000-000000000046")]
internal interface IMessageFilter2
{
	[PreserveSig()]
	int HandleInComingCall
	(
		int dwCallType,
		IntPtr hTaskCaller,
		Int32 dwTickCount,
		IntPtr lpInterfaceInfo
	);

	[PreserveSig()]
	int RetryRejectedCall
	( 
		IntPtr hTaskCallee,
		Int32 dwTickCount,
		Int32 dwRejectType
	);

	[PreserveSig()]
	int MessagePending
	(
		IntPtr hTaskCallee,
		Int32 dwTickCount,
		Int32 dwPendingType
	);

};

[ComImport, Guid("886d8eeb-8cf2-4446-8d02-cdba1dbdcf99"),
InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
SuppressUnmanagedCodeSecurity]
internal interface IPropertyStore
{
	/// <summary>
	/// Together, GetCount and GetAt let a caller walk every key by index, from 0 up to the count
	/// minus one.
	/// </summary>
	[MethodImpl(MethodImplOptions.PreserveSig)]
	int GetCount(out int pProps);
	[MethodImpl(MethodImplOptions.PreserveSig)]
	int GetAt(int pProp, out PropertyKey pkey);
	[MethodImpl(MethodImplOptions.PreserveSig)]
	int GetValue(PropertyKey pKey, out object pValue);
	[MethodImpl(MethodImplOptions.PreserveSig)]
	int SetValue(PropertyKey pKey, object pValue);
	[MethodImpl(MethodImplOptions.PreserveSig)]
	int Commit();
};

[ComImport, Guid("6e3f2d79-4e07-48c4-8208-d8c2e5af4a99"),
InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
SuppressUnmanagedCodeSecurity]
internal interface IItemCollection
{
	[MethodImpl(MethodImplOptions.PreserveSig)]
	int GetCount(out int pcElems);
	[MethodImpl(MethodImplOptions.PreserveSig)]
	int GetAt(int pIndex, out IDeviceValues pValues);
	[MethodImpl(MethodImplOptions.PreserveSig)]
	int Add(IDeviceValues pValues);
	[MethodImpl(MethodImplOptions.PreserveSig)]
	int Clear();
	[MethodImpl(MethodImplOptions.PreserveSig)]
	int RemoveAt(int pIndex);
};

[ComImport, Guid("89b2e422-4f1b-4316-bcef-a44afea83eb3"),
InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
SuppressUnmanagedCodeSecurity]
internal interface IValueCollection
{
	[MethodImpl(MethodImplOptions.PreserveSig)]
	int GetCount(out int pcElems);
	[MethodImpl(MethodImplOptions.PreserveSig)]
	int GetAt(int pIndex, IntPtr pValue);
	[MethodImpl(MethodImplOptions.PreserveSig)]
	int Add(IntPtr pValue);
	[MethodImpl(MethodImplOptions.PreserveSig)]
	int GetType(out ushort pType);
	[MethodImpl(MethodImplOptions.PreserveSig)]
	int ChangeType(ushort pType);
	[MethodImpl(MethodImplOptions.PreserveSig)]
	int Clear();
	[MethodImpl(MethodImplOptions.PreserveSig)]
	int RemoveAt(int pIndex);
};
