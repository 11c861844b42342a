/*
 * Declares a dual COM interface that extends IAcSmPersist. It first repeats the persistence
 * members with new, in their original slot order, and then adds getters and setters for name and
 * description plus access to a custom property bag. IAcSmCalloutBlocks repeats this same sequence,
 * so a change to the order here has to be mirrored there.
 */
namespace Mirilix.MilaVan.Interfaces242
{
	using System;
	using System.Diagnostics;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	using GeneratedCodeAttribute=System.CodeDom.Compiler.GeneratedCodeAttribute;
	using DebuggerNonUserCodeAttribute=System.Diagnostics.DebuggerNonUserCodeAttribute;
	using DebuggerStepThroughAttribute=System.Diagnostics.DebuggerStepThroughAttribute;
	
	
	[ComImport()]
	[Guid("50348BBF-D25A-4D6B-96AD-325E35219313")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IAcSmComponent : IAcSmPersist
	{
		/// <summary>
		/// GetClassID stays hidden from browsers through FHidden, but it still takes the first slot
		/// after IDispatch.
		/// </summary>
		[TypeLibFunc(TypeLibFuncFlags.FHidden)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		new Guid GetClassID();

		[MethodImpl(MethodImplOptions.InternalCall)]
		new bool GetIsDirty();

		[MethodImpl(MethodImplOptions.InternalCall)]
		new void Load([In][MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

		[MethodImpl(MethodImplOptions.InternalCall)]
		new void Save([In][MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		new string GetTypeName();

		[MethodImpl(MethodImplOptions.InternalCall)]
		new void InitNew([In][MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		new IAcSmPersist GetOwner();

		[MethodImpl(MethodImplOptions.InternalCall)]
		new void SetOwner([In][MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		new AcSmDatabase GetDatabase();

		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		new IAcSmObjectId GetObjectId();

		[MethodImpl(MethodImplOptions.InternalCall)]
		new void Clear();

		/// <summary>
		/// The owned objects arrive as a SAFEARRAY of IUnknown pointers, marshaled into a .NET
		/// Array.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		new void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_UNKNOWN)] out Array objects);

		/// <summary>
		/// These five members take the slots right after GetDirectlyOwnedObjects. Their order,
		/// GetName before SetName and GetDesc before SetDesc, must match the COM object's vtable.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		new string GetName();

		[MethodImpl(MethodImplOptions.InternalCall)]
		new void SetName([In][MarshalAs(UnmanagedType.BStr)] string name);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		new string GetDesc();

		[MethodImpl(MethodImplOptions.InternalCall)]
		new void SetDesc([In][MarshalAs(UnmanagedType.BStr)] string desc);

		/// <summary>
		/// The bag returns as an interface pointer, and custom properties are read and written
		/// through it.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		new AcSmCustomPropertyBag GetCustomPropertyBag();
	}
}
