/*
 * Declares a function object that gives its display name and is told of text and lattice updates
 * for a range.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Framework.Support.TSF
{
	[Guid("3527268B-7D53-4DD9-92B7-7296AE461249")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport]
	public interface ITfFnAdviseText : ITfFunction
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetDisplayName([MarshalAs(UnmanagedType.BStr)] out string pbstrName);

		/// <summary>
		/// pchText is passed by ref to the first UTF-16 unit of a buffer, and cch counts the units.
		/// The caller must pass the first element of a buffer that holds at least cch units.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void OnTextUpdate([In][MarshalAs(UnmanagedType.Interface)] ITfRange pRange, [In] ref ushort pchText, [In] int cch);

		/// <summary>
		/// The lattice comes in with the range it belongs to.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void OnLatticeUpdate([In][MarshalAs(UnmanagedType.Interface)] ITfRange pRange, [In][MarshalAs(UnmanagedType.Interface)] ITfLMLattice pLattice);
	}
}
