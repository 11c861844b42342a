/*
 * Enumerates TSF language profiles through COM interop. Next copies a TF_LANGUAGEPROFILE struct
 * out and reports the fetch count, while Skip, Reset and Clone advance, rewind or copy the
 * position.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Windows.Support.TSF
{
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("3D61BF11-AC5F-42C8-A4CB-931BCC28C744")]
	public interface IEnumTfLanguageProfiles
	{
		/// <summary>
		/// Vtable slots follow declaration order, so this member sequence must be kept.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Clone([MarshalAs(UnmanagedType.Interface)] out IEnumTfLanguageProfiles ppEnum);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Next([In] uint ulCount, out TF_LANGUAGEPROFILE pProfile, out uint pcFetch);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Reset();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Skip([In] uint ulCount);
	}
}
