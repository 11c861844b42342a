/*
 * Declares the COM-imported interface of a material object: the shared object methods and
 * properties, plus a Description and a Name that cross as BSTRs. The base members are declared
 * again because a ComImport interface does not take in its bases' slots.
 */
namespace Mirilix.Interop.acad
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// The Guid must equal the native interface identifier, or a cast to this type fails.
    /// </summary>
    [Guid("bcda7885-fba7-4667-89f9-0077e3b9ceab")]
    [TypeLibType(4160)]
    [ComImport]
    public interface IAcadMaterial : IAcadObject
    {
        /// <summary>
        /// These methods use ids 0x402 to 0x409 and 0x475, matching every other object interface
        /// here.
        /// </summary>
        [DispId(0x402)]
        void GetXData([MarshalAs(UnmanagedType.BStr)] string AppName, [MarshalAs(UnmanagedType.Struct)] out object XDataType, [MarshalAs(UnmanagedType.Struct)] out object XDataValue);
        [DispId(0x403)]
        void SetXData([MarshalAs(UnmanagedType.Struct), In] object XDataType, [In, MarshalAs(UnmanagedType.Struct)] object XDataValue);
        [DispId(0x404)]
        void Delete();
        [DispId(0x409)]
        AcadDictionary GetExtensionDictionary();
        [TypeLibFunc(0x40), DispId(0x475)]
        void Erase();

        string Handle { get; }

        string ObjectName { get; }

        /// <summary>
        /// ObjectID and OwnerID are 64-bit C# long values.
        /// </summary>
        long ObjectID { get; }

        object Application { get; }

        AcadDatabase Database { get; }

        bool HasExtensionDictionary { get; }

        long OwnerID { get; }

        object Document { get; }

        string Description { get; [param: MarshalAs(UnmanagedType.BStr), In] set; }

        string Name { [return: MarshalAs(UnmanagedType.BStr)] get; [param: MarshalAs(UnmanagedType.BStr), In] set; }
    }
}
