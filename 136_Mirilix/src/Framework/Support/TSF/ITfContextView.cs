/*
 * Declares the COM view of a context: it maps screen points to ranges and ranges to rectangles,
 * and reports the view's screen extent and window.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Framework.Support.TSF
{
	[Guid("2433BF8E-0F9B-435C-BA2C-180611978C30")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComConversionLoss]
	[ComImport]
	public interface ITfContextView
	{
		/// <summary>
		/// ppt goes by ref so the native side gets a pointer to the POINT. ec is the edit cookie
		/// for the current session.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetRangeFromPoint([In][ComAliasName("TSF.TfEditCookie")] uint ec, [In] ref POINT ppt, [In] uint dwFlags, [MarshalAs(UnmanagedType.Interface)] out ITfRange ppRange);

		/// <summary>
		/// prc receives the rectangle of pRange. pfClipped comes back as a Win32 BOOL flag telling
		/// whether that rectangle was clipped.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetTextExt([In][ComAliasName("TSF.TfEditCookie")] uint ec, [In][MarshalAs(UnmanagedType.Interface)] ITfRange pRange, out RECT prc, [MarshalAs(UnmanagedType.Bool)] out bool pfClipped);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetScreenExt(out RECT prc);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetWnd([Out][ComAliasName("TSF.wireHWND")] nint phwnd);
	}
}
