/*
 * Declares the COM interface for the native object behind IAcSmSheet. Its slots run in order: the
 * IAcSmPersist slots, then IAcSmComponent's name, description and property bag, then its own
 * number, title, layout reference, plot flag and view list. The redeclared new members reproduce
 * the native vtable in order, since a C# base list adds no COM slots. Reordering, inserting or
 * dropping any member shifts every slot after it, so calls reach the wrong native method.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.MilaVan.Interfaces17
{
	/// <summary>
	/// Casting a wrapper to this type triggers QueryInterface with the Guid below; an object that
	/// does not support it fails the cast.
	/// </summary>
	[ComImport]
	[Guid("1C62BA89-4734-4E45-AE31-66AADE74CA16")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IAcSmSheet : IAcSmComponent, IAcSmPersist
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[TypeLibFunc(TypeLibFuncFlags.FHidden)]
		new Guid GetClassID();

		[MethodImpl(MethodImplOptions.InternalCall)]
		new bool GetIsDirty();

		[MethodImpl(MethodImplOptions.InternalCall)]
		new void Load([In] [MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

		[MethodImpl(MethodImplOptions.InternalCall)]
		new void Save([In] [MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		new string GetTypeName();

		[MethodImpl(MethodImplOptions.InternalCall)]
		new void InitNew([In] [MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		new IAcSmPersist GetOwner();

		[MethodImpl(MethodImplOptions.InternalCall)]
		new void SetOwner([In] [MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		new AcSmDatabase GetDatabase();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		new IAcSmObjectId GetObjectId();

		[MethodImpl(MethodImplOptions.InternalCall)]
		new void Clear();

		[MethodImpl(MethodImplOptions.InternalCall)]
		new void GetDirectlyOwnedObjects(
			[MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)] out Array objects);

		/// <summary>
		/// IAcSmComponent's slots start here and must stay after all of the IAcSmPersist slots
		/// above.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		new string GetName();

		[MethodImpl(MethodImplOptions.InternalCall)]
		new void SetName([In] [MarshalAs(UnmanagedType.BStr)] string name);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		new string GetDesc();

		[MethodImpl(MethodImplOptions.InternalCall)]
		new void SetDesc([In] [MarshalAs(UnmanagedType.BStr)] string desc);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		new AcSmCustomPropertyBag GetCustomPropertyBag();

		/// <summary>
		/// The number travels as a BSTR, not as an integer, so whatever text the native side holds
		/// comes back unchanged as a string.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetNumber();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetNumber([In] [MarshalAs(UnmanagedType.BStr)] string num);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetTitle();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetTitle([In] [MarshalAs(UnmanagedType.BStr)] string title);

		/// <summary>
		/// The layout is passed and returned as an AcSmAcDbLayoutReference interface pointer rather
		/// than as a string or path.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmAcDbLayoutReference GetLayout();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetLayout([In] [MarshalAs(UnmanagedType.Interface)] AcSmAcDbLayoutReference pLayoutRef);

		/// <summary>
		/// A plain Boolean Get/Set pair that uses the runtime's default COM marshaling.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		bool GetDoNotPlot();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetDoNotPlot([In] bool doNotPlot);

		/// <summary>
		/// This interface has no matching setter slot; the view list is reached through the
		/// returned AcSmSheetViews object.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmSheetViews GetSheetViews();
	}
}
