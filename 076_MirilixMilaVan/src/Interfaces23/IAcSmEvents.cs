/*
 * Declares a callback interface that native code calls with an event code and the affected object.
 * A managed class implementing it can be passed to IAcSmDatabase.Register, which reaches it
 * through a COM callable wrapper.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Security;
using System.Security.Permissions;

namespace Mirilix.MilaVan.Interfaces23
{
	[ComImport, Guid("541A89E1-1B2D-4729-90BC-E1F97198CB0A")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IAcSmEvents
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		void OnChanged([ComAliasName("ACSMCOMPONENTS19Lib.AcSmEvent"), In] AcSmEvent eventcode, [MarshalAs(UnmanagedType.Interface), In] IAcSmPersist comp);
	}
}
