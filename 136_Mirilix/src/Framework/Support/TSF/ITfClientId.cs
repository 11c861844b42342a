/*
 * Maps a text service's CLSID to the client id that other interfaces here take as tid, such as
 * compartment writes and edit-session requests.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Framework.Support.TSF
{
	[Guid("D60A7B49-1B9F-4BE2-B702-47E9DC05DEC3")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport]
	public interface ITfClientId
	{
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void GetClientId([In] ref Guid rclsid,[ComAliasName("TSF.TfClientId")] out uint ptid);
	}
}
