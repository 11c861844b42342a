/*
 * Exposes the collection of selection sets as a dual COM interface: Count, default Item lookup by
 * a VARIANT index, enumeration through DispId -4, and Add, which creates a set under a name passed
 * as a BSTR.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Mirilix.Interop.acad
{
    [Guid("A0A53FF5-1CCE-4A79-A74A-7BCDEBA03F35")]
    [DefaultMember("Item")]
    [ComImport]
    [TypeLibType(4160)]
    public interface IAcadSelectionSets : IEnumerable
    {
        int Count { [DispId(3)] get; }

		AcadApplication Application { [DispId(4)] get; }

        [DispId(0)]
        AcadSelectionSet Item([MarshalAs(UnmanagedType.Struct), In] object Index);

		[TypeLibFunc(65)]
		[DispId(-4)]
		new IEnumerator GetEnumerator();

		[DispId(2)]
		AcadSelectionSet Add([MarshalAs(UnmanagedType.BStr), In] string Name);
	}
}
