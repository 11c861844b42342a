/*
 * Enumerates input processor profiles over COM. Next copies a TF_INPUTPROCESSORPROFILE struct out
 * by value and reports in pcFetch how many arrived; Skip, Reset and Clone move, rewind or
 * duplicate the enumerator.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Windows.Support.TSF
{
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("71C6E74D-0F28-11D8-A82A-00065B84435C")]
	public interface IEnumTfInputProcessorProfiles
	{
		/// <summary>
		/// Member order must match the native vtable, so these four stay in sequence.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Clone([MarshalAs(UnmanagedType.Interface)] out IEnumTfInputProcessorProfiles ppEnum);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Next([In] uint ulCount, out TF_INPUTPROCESSORPROFILE pProfile, out uint pcFetch);

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Reset();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void Skip([In] uint ulCount);
	}
}
