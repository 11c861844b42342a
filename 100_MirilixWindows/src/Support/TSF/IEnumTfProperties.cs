/*
 * Enumerates TSF properties through COM interop. Next returns a property interface and how many
 * were fetched, Skip moves ahead, Reset starts over, and Clone copies the enumeration state.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Windows.Support.TSF
{
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("19188CB0-ACA9-11D2-AFC5-00105A2799B5")]
	public interface IEnumTfProperties
	{
		/// <summary>
		/// Native dispatch is by slot in declaration order, so these members must stay in this
		/// sequence.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Clone([MarshalAs(UnmanagedType.Interface)] out IEnumTfProperties ppEnum);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Next([In] uint ulCount, [MarshalAs(UnmanagedType.Interface)] out ITfProperty ppProp, out uint pcFetched);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Reset();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Skip([In] uint ulCount);
	}
}
