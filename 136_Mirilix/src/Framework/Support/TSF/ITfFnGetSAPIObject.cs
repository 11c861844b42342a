/*
 * Declares a function object that gives a display name and returns an object chosen by a
 * TfSapiObject value.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Framework.Support.TSF
{
	[Guid("5C0AB7EA-167D-4F59-BFB5-4693755E90CA")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport]
	public interface ITfFnGetSAPIObject : ITfFunction
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetDisplayName([MarshalAs(UnmanagedType.BStr)] out string pbstrName);

		/// <summary>
		/// sObj picks which object to fetch. It returns as a plain IUnknown object, so the caller
		/// must cast it to the interface it expects.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Get([In][ComAliasName("TSF.TfSapiObject")] TfSapiObject sObj, [MarshalAs(UnmanagedType.IUnknown)] out object ppunk);
	}
}
