/*
 * COM enumerator over GUIDs, called through runtime interop. Next returns the next GUID and
 * reports in pceltFetched how many came back; Skip, Reset and Clone move, rewind or copy the
 * position.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Windows.Support.TSF
{
	/// <summary>
	/// Members map to vtable slots after IUnknown in declaration order, so Next, Skip, Reset, Clone
	/// must keep this order.
	/// </summary>
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("0002E000-0000-0000-C000-000000000046")]
	public interface IEnumGUID
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Next([In] uint celt, out Guid rgelt, out uint pceltFetched);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Skip([In] uint celt);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Reset();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Clone([MarshalAs(UnmanagedType.Interface)] out IEnumGUID ppEnum);
	}
}
