/*
 * Declares a dual COM interface for a single custom property value. After the repeated persistence
 * members, it exposes the value as a VARIANT and a set of flags, each with a getter and a setter.
 * The declared order fixes the vtable slots, so GetValue, SetValue, GetFlags and SetFlags must
 * stay in this sequence.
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
	[Guid("1D9EF28C-01EF-49CB-AFBF-4A26EABC4728")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IAcSmCustomPropertyValue : IAcSmPersist
	{
		/// <summary>
		/// Attribute order on a member has no effect on marshaling; only the order of the members
		/// themselves matters.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[TypeLibFunc(TypeLibFuncFlags.FHidden)]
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

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		new IAcSmObjectId GetObjectId();

		[MethodImpl(MethodImplOptions.InternalCall)]
		new void Clear();

		[MethodImpl(MethodImplOptions.InternalCall)]
		new void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_UNKNOWN)] out Array objects);

		/// <summary>
		/// UnmanagedType.Struct on an object maps to a COM VARIANT, so the value arrives boxed as
		/// whatever .NET type the VARIANT held. For example, a VT_BSTR becomes a string and a VT_I4
		/// becomes an int.
		/// </summary>
		[return: MarshalAs(UnmanagedType.Struct)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		object GetValue();

		/// <summary>
		/// SetValue also marshals its object as a VARIANT, so only types that convert to a VARIANT
		/// can be passed.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetValue([In][MarshalAs(UnmanagedType.Struct)] object value);

		/// <summary>
		/// ComAliasName only records the type library's name for the enum. The value itself
		/// marshals as the PropertyFlags enum's underlying integer.
		/// </summary>
		[return: ComAliasName("ACSMCOMPONENTS19Lib.PropertyFlags")]
		[MethodImpl(MethodImplOptions.InternalCall)]
		PropertyFlags GetFlags();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetFlags([In][ComAliasName("ACSMCOMPONENTS19Lib.PropertyFlags")] PropertyFlags value);
	}
}
