/*
 * Declares the base COM interface for drawing objects: identity, owner and database properties,
 * extended data through GetXData and SetXData, Delete and Erase, and extension dictionary access.
 * The derived interfaces in these files repeat these members first, in this exact order, to keep
 * their slot layouts aligned.
 */
using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad {
    [Guid("C932C340-CE5D-442A-BC19-D35997549D4A")]
    [TypeLibType(4160)]
    [ComImport]
    public interface IAcadObject {
        string Handle { get; }

        string ObjectName { get; }

        long ObjectID { get; }

        object Application { get; }

        AcadDatabase Database { get; }

        bool HasExtensionDictionary { get; }

        long OwnerID { get; }

        object Document { get; }

        [DispId(1026)]
        void GetXData([In][MarshalAs(UnmanagedType.BStr)] string AppName, [Out] out object XDataType, [Out] out object XDataValue);

        [DispId(1027)]
        void SetXData([In] object XDataType, [In] object XDataValue);

        [DispId(1028)]
        void Delete();

        [DispId(1033)]
        AcadDictionary GetExtensionDictionary();

        [DispId(1141)]
        [TypeLibFunc(64)]
        void Erase();
    }
}
