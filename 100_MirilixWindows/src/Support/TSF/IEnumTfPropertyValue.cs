/*
 * Enumerates property values over COM. Next copies a TF_PROPERTYVAL struct out with the fetched
 * count; Skip, Reset and Clone advance, rewind or duplicate the enumerator.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Windows.Support.TSF
{
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("8ED8981B-7C10-4D7D-9FB3-AB72E9C75F72")]
	public interface IEnumTfPropertyValue
	{
		/// <summary>
		/// The vtable order comes from declaration order, so Clone, Next, Reset, Skip must stay as
		/// declared.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Clone([MarshalAs(UnmanagedType.Interface)] out IEnumTfPropertyValue ppEnum);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Next([In] uint ulCount, out TF_PROPERTYVAL rgValues, out uint pcFetched);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Reset();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Skip([In] uint ulCount);
	}
}
