/*
 * Binds the COM selection-set object as a dual interface; IEnumerable is only a managed base, met
 * through the DispId -4 enumerator. Members are added by the Select family and AddItems, read
 * through Count, Item and enumeration, and removed with RemoveItems or Clear. Each selection
 * method takes its points and filters as VARIANTs.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Mirilix.Interop.acad
{
    [Guid("43820684-2C5B-4682-B644-AD703C70A611")]
    [DefaultMember("Item")]
    [ComImport]
    [TypeLibType(4160)]
    public interface IAcadSelectionSet : IEnumerable
    {
        /// <summary>
        /// Count has its own DispId, separate from Update, so dispatching by ID is unambiguous
        /// between the two.
        /// </summary>
        int Count { [DispId(1)] get; }

		string Name { [DispId(2)] get; }

		AcadApplication Application { [DispId(6)] get; }

        /// <summary>
        /// DispId 0 makes Item the default member for late-bound callers, which matches the
        /// DefaultMember attribute; Index crosses as a VARIANT.
        /// </summary>
        [DispId(0)]
        AcadEntity Item([MarshalAs(UnmanagedType.Struct), In] object Index);

		[TypeLibFunc(65)]
		[DispId(-4)]
		new IEnumerator GetEnumerator();

        [DispId(3)]
        void Highlight([In] bool bFlag);

        [DispId(4)]
        void Erase();

		[DispId(5)]
		void Update();

		/// <summary>
		/// AddItems and RemoveItems both take a VARIANT.
		/// </summary>
		[DispId(7)]
		void AddItems([MarshalAs(UnmanagedType.Struct), In] object pSelSet);

		[DispId(8)]
		void RemoveItems([MarshalAs(UnmanagedType.Struct), In] object Objects);

		[DispId(9)]
		void Clear();

		/// <summary>
		/// Point1 and Point2 are marked Optional, but FilterType and FilterData after them are not,
		/// so a C# call supplies both filters every time, either positionally or through named
		/// arguments.
		/// </summary>
		[DispId(10)]
		void Select([In] AcSelect Mode, [MarshalAs(UnmanagedType.Struct), In, Optional] object Point1, [MarshalAs(UnmanagedType.Struct), In, Optional] object Point2, [MarshalAs(UnmanagedType.Struct)] object FilterType, [MarshalAs(UnmanagedType.Struct)] object FilterData);

		[DispId(11)]
		void SelectAtPoint([MarshalAs(UnmanagedType.Struct), In] object Point, [MarshalAs(UnmanagedType.Struct)] object FilterType, [MarshalAs(UnmanagedType.Struct)] object FilterData);

		[DispId(12)]
		void SelectByPolygon([In] AcSelect Mode, [MarshalAs(UnmanagedType.Struct), In] object PointsList, [MarshalAs(UnmanagedType.Struct)] object FilterType, [MarshalAs(UnmanagedType.Struct)] object FilterData);

		/// <summary>
		/// Only the two filter VARIANTs are passed here.
		/// </summary>
		[DispId(13)]
		void SelectOnScreen([MarshalAs(UnmanagedType.Struct)] object FilterType, [MarshalAs(UnmanagedType.Struct)] object FilterData);

		[DispId(14)]
		void Delete();
	}
}
