/*
 * Declares the COM interface that updates a balloon's style and text.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Framework.Support.TSF
{
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("3BAB89E4-5FBE-45F4-A5BC-DCA36AD225A8")]
	[ComImport]
	public interface ITfFnBalloon
	{
		/// <summary>
		/// pch is a ref to the first UTF-16 unit of the text, and cch counts its units. The buffer
		/// must hold cch units.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void UpdateBalloon([In][ComAliasName("TSF.TfLBBalloonStyle")] TfLBBalloonStyle style, [In] ref ushort pch, [In] uint cch);
	}
}
