/*
 * Lets a caller ask whether content described by a service GUID and a FORMATETC can be embedded,
 * with the answer returned in pfInsertable as a Win32 BOOL.
 */
namespace Mirilix.Framework.Support.TSF
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using System.Runtime.InteropServices.ComTypes;

	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("0FAB9BDB-D250-4169-84E5-6BE118FDD7A8")]
	public interface ITfQueryEmbedded
	{
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void QueryInsertEmbedded([In] ref Guid pguidService, [In] ref FORMATETC pformatetc, [MarshalAs(UnmanagedType.Bool)] out bool pfInsertable);
	}
}
