/*
 * Declares a dispatch-only COM event interface whose single Modified callback receives the changed
 * object as a COM interface pointer.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Mirilix.Interop.Events.Broker1 
{
	[ComImport, InterfaceType(2), TypeLibType(4096), Guid("9f4e558b-6d02-401e-948b-cd25595659ac")]
	public interface IAcadObjectEvents
	{
		[DispId(-1), MethodImpl(MethodImplOptions.PreserveSig)]
		void Modified([In, MarshalAs(UnmanagedType.Interface)] acad.AcadObject param1);
	}
}
