/*
 * Declares the callback through which an edit session is run with an edit cookie.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Framework.Support.TSF
{
	[Guid("AA80E803-2021-11D2-93E0-0060B067B86E")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComImport]
	public interface ITfEditSession
	{
		/// <summary>
		/// ec is valid only while this call runs, so code that reads or writes the document must do
		/// so here.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void DoEditSession([In][ComAliasName("TSF.TfEditCookie")] uint ec);
	}
}
