/*
 * Declares the COM-imported collection of materials. Item looks a material up by a VARIANT index,
 * Add creates one by name, Count reports the size, and GetEnumerator lets foreach walk the
 * collection. DefaultMember("Item") together with DispId 0 makes Item the default member for
 * late-bound indexing.
 */
namespace Mirilix.Interop.acad
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// The Guid must equal the native interface identifier for a cast to this type to succeed.
    /// </summary>
    [Guid("81b5645d-003b-4f35-b5fb-f0babe4dd217")]
    [TypeLibType(4160)]
    [ComImport]
    [DefaultMember("Item")]
    public interface IAcadMaterials : IAcadObject, IEnumerable
    {
        [DispId(0x402)]
        void GetXData([MarshalAs(UnmanagedType.BStr)] string AppName, [MarshalAs(UnmanagedType.Struct)] out object XDataType, [MarshalAs(UnmanagedType.Struct)] out object XDataValue);
        [DispId(0x403)]
        void SetXData([MarshalAs(UnmanagedType.Struct), In] object XDataType, [MarshalAs(UnmanagedType.Struct), In] object XDataValue);
        [DispId(0x404)]
        void Delete();
        [DispId(0x409)]
        AcadDictionary GetExtensionDictionary();
        [DispId(0x475), TypeLibFunc(0x40)]
        void Erase();
        /// <summary>
        /// Index is a VARIANT, so a number or a name can be passed; an index that matches nothing
        /// fails natively as a COMException.
        /// </summary>
        [DispId(0)]
        AcadMaterial Item([MarshalAs(UnmanagedType.Struct), In] object Index);
        /// <summary>
        /// DispId -4 is the standard COM enumerator id, and the runtime wraps the native enumerator
        /// so that foreach over this collection works.
        /// </summary>
        [TypeLibFunc(0x41), DispId(-4)]
        IEnumerator GetEnumerator();
        /// <summary>
        /// Add takes the new material's name as a BSTR and returns the created material.
        /// </summary>
        [DispId(2)]
        AcadMaterial Add([In, MarshalAs(UnmanagedType.BStr)] string Name);

        string Handle { get; }

        string ObjectName { get; }

        long ObjectID { get; }

        object Application { get; }

        AcadDatabase Database { get; }

        bool HasExtensionDictionary { get; }

        long OwnerID { get; }

        object Document { get; }

        int Count { get; }
    }
}
