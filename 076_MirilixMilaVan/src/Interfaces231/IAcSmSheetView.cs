/*
 * Gives managed code the vtable of a native sheet view. Its first seventeen slots match, in name
 * and order, the opening members of the sheet set interface. After them come get/set pairs for the
 * named view, category, number and title, and since slots bind by position, this order must stay
 * as it is.
 */
namespace Mirilix.MilaVan.Interfaces231
{
	using System;
	using System.Runtime.InteropServices;

	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("F7576BA9-DBA3-46E1-A110-2E9F29F8A64D")]
	public interface IAcSmSheetView : IAcSmComponent, IAcSmPersist
	{
		[TypeLibFunc(TypeLibFuncFlags.FHidden)]
		Guid GetClassID();

		bool GetIsDirty();

		void Load([In][MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

		void Save([In][MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

		[return: MarshalAs(UnmanagedType.BStr)]
		string GetTypeName();

		void InitNew([In][MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

		[return: MarshalAs(UnmanagedType.Interface)]
		IAcSmPersist GetOwner();

		void SetOwner([In][MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmDatabase GetDatabase();

		[return: MarshalAs(UnmanagedType.Interface)]
		IAcSmObjectId GetObjectId();

		void Clear();

		/// <summary>
		/// Arrives as an Array of object wrappers converted from a SAFEARRAY of IUnknown pointers,
		/// so cast each element before use.
		/// </summary>
		void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)] out Array objects);

		[return: MarshalAs(UnmanagedType.BStr)]
		string GetName();

		void SetName([In][MarshalAs(UnmanagedType.BStr)] string name);

		[return: MarshalAs(UnmanagedType.BStr)]
		string GetDesc();

		void SetDesc([In][MarshalAs(UnmanagedType.BStr)] string desc);

		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmCustomPropertyBag GetCustomPropertyBag();

		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmAcDbViewReference GetNamedView();

		void SetNamedView([In][MarshalAs(UnmanagedType.Interface)] AcSmAcDbViewReference pViewRef);

		[return: MarshalAs(UnmanagedType.Interface)]
		AcSmViewCategory GetCategory();

		void SetCategory([In][MarshalAs(UnmanagedType.Interface)] AcSmViewCategory pViewCat);

		/// <summary>
		/// The number is a BSTR, not an integer, so callers that need a numeric value parse it
		/// themselves.
		/// </summary>
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetNumber();

		void SetNumber([In][MarshalAs(UnmanagedType.BStr)] string num);

		[return: MarshalAs(UnmanagedType.BStr)]
		string GetTitle();

		void SetTitle([In][MarshalAs(UnmanagedType.BStr)] string title);
	}
}
