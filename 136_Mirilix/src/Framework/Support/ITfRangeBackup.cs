/*
 * Declares the COM interface for a saved copy of a Text Services Framework range, whose one method
 * writes the saved state back into a range under an edit cookie.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Framework.Support
{
	namespace TSF
	{
		[ComImport]
		[Guid("463a506d-6992-49d2-9b88-93d55e70bb16")]
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface ITfRangeBackup
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			void Restore([In][ComAliasName("TSF.TfEditCookie")] uint ec, [In][MarshalAs(UnmanagedType.Interface)] ITfRange pRange);
		}
	}
}
