/*
 * Binds a dual COM interface whose methods reorder entities relative to each other and read or
 * write that order. The base object members, grouped in a region, are declared again with new
 * ahead of the table's own methods (DispIds 1–9), and the runtime uses this declaration order for
 * the vtable slots.
 */
using System;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad
{
    [Guid("0961EABA-EA0E-42D7-9EE8-0E33971DF88D")]
    [ComImport]
    [TypeLibType(4160)]
    public interface IAcadSortentsTable : IAcadObject
    {
        #region IAcadObject

        new string Handle
        {
            [DispId(95)]
            get;
        }

        new string ObjectName
        {
            [DispId(96)]
            get;
        }

        new long ObjectID
        {
            [DispId(97)]
            get;
        }

        new object Application
        {
            [DispId(98)]
            get;
        }

        new AcadDatabase Database
        {
            [DispId(148)]
            get;
        }

        new bool HasExtensionDictionary
        {
            [DispId(99)]
            get;
        }

        new long OwnerID
        {
            [DispId(149)]
            get;
        }

        new object Document
        {
            [DispId(203)]
            get;
        }

        [DispId(1026)]
        new void GetXData([MarshalAs(UnmanagedType.BStr), In] string AppName, out object XDataType, out object XDataValue);

        [DispId(1027)]
        new void SetXData([MarshalAs(UnmanagedType.Struct), In] object XDataType, [MarshalAs(UnmanagedType.Struct), In] object XDataValue);

        [DispId(1028)]
        new void Delete();

        [DispId(1033)]
        new AcadDictionary GetExtensionDictionary();

        [DispId(1141)]
        [TypeLibFunc(64)]
        new void Erase();
        #endregion

        #region IAcadSortentsTable

        /// <summary>
        /// Objects has no MarshalAs, so it uses the default for object in a COM interface, a
        /// VARIANT, and the same applies to MoveToTop and SetRelativeDrawOrder.
        /// </summary>
        [DispId(1)]
        void MoveToBottom(object Objects);

        [DispId(2)]
        void MoveToTop(object Objects);

        /// <summary>
        /// Target crosses as an AcadEntity interface pointer, while the entities to move go as one
        /// VARIANT.
        /// </summary>
        [DispId(3)]
        void MoveBelow(object Objects, AcadEntity Target);

        [DispId(4)]
        void MoveAbove(object Objects, AcadEntity Target);

        [DispId(5)]
        void SwapOrder(AcadEntity Object1, AcadEntity Object2);

        /// <summary>
        /// Block is declared as a method with no arguments rather than as a property, so callers
        /// must write Block().
        /// </summary>
        [DispId(6)]
        AcadBlock Block();

        /// <summary>
        /// The order comes back through the out VARIANT, and honorSortentsSysvar goes in as a
        /// VARIANT_BOOL, the default for bool in a COM interface.
        /// </summary>
        [DispId(7)]
        void GetFullDrawOrder(out object Objects, bool honorSortentsSysvar);

        [DispId(8)]
        void GetRelativeDrawOrder(out object Objects, bool honorSortentsSysvar);

        [DispId(9)]
        void SetRelativeDrawOrder(object Objects);
        #endregion

    }
}
