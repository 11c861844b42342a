/*
 * Describes the COM interface of a dimension style record. It derives only from IAcadObject and so
 * has no entity editing or display members. Besides the common object members, it adds CopyFrom
 * and a Name that can be read and written.
 */
namespace Mirilix.Interop.acad
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("B001A02B-0560-4954-B921-CFF786EAD2C6"), TypeLibType(0x1040), ComImport]
    public interface IAcadDimStyle : IAcadObject
    {
        [DispId(0x475), TypeLibFunc(0x40)]
        void Erase();

        /// <summary>
        /// StyleSource is typed object and passes as a VARIANT, so the declaration accepts any
        /// value and leaves the source's type to the COM object.
        /// </summary>
        [DispId(2)]
        void CopyFrom(object StyleSource);

        [DispId(0x409)]
        AcadDictionary GetExtensionDictionary();

        [DispId(0x402)]
        void GetXData([In, MarshalAs(UnmanagedType.BStr)] string AppName, out object XDataType, out object XDataValue);

        [DispId(0x404)]
        void Delete();

        [DispId(0x403)]
        void SetXData(object XDataType, object XDataValue);

        object Document { [DispId(102), TypeLibFunc(80)] get; }

        object Application { [DispId(0x69), TypeLibFunc(80)] get; }

        AcadDatabase Database { [DispId(0x6a), TypeLibFunc(80)] get; }

        long OwnerID { [TypeLibFunc(80), DispId(0xab)] get; }

        bool HasExtensionDictionary { [TypeLibFunc(80), DispId(0x83)] get; }

        string Handle { [DispId(0x55), TypeLibFunc(80)] get; }

        string ObjectName { [TypeLibFunc(80), DispId(5)] get; }

        long ObjectID { [TypeLibFunc(80), DispId(0xa8)] get; }

        string Name { [DispId(0x2bc), TypeLibFunc(0x40)] get; [param: In, MarshalAs(UnmanagedType.BStr)] [DispId(0x2bc), TypeLibFunc(0x40)] set; }
    }
}
