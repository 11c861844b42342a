/*
 * Declares a ComImport interface for calling a mesh entity through its vtable. It first repeats
 * the IAcadEntity and IAcadObject members, because a ComImport interface lays out only what it
 * declares itself. After that inherited block come the mesh's own members: a whole-array
 * Coordinates VARIANT, indexed single-vertex access through a get_Coordinate and set_Coordinate
 * pair, read-only vertex and face counts, and a write-only Faces property. Declaration order is
 * slot order, so moving any member redirects calls made through it.
 */
using System;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad {
    [ComImport]
    [Guid("3F119DE6-07FF-4202-BE58-9C89357846AC")]
    [TypeLibType((short)4160)]
    public interface IAcadPolyfaceMesh : IAcadEntity, IAcadObject {
        /// <summary>
        /// The app name crosses as a BSTR, and the two results return as separate VARIANTs. An
        /// empty result arrives as null.
        /// </summary>
        [DispId(1026)]
        void GetXData(
            [In, MarshalAs(UnmanagedType.BStr)] string AppName,
            [Out, MarshalAs(UnmanagedType.Struct)] out object XDataType,
            [Out, MarshalAs(UnmanagedType.Struct)] out object XDataValue
        );

        [DispId(1027)]
        void SetXData(
            [In, MarshalAs(UnmanagedType.Struct, SafeArraySubType = VarEnum.VT_VARIANT)] object XDataType,
            [In, MarshalAs(UnmanagedType.Struct, SafeArraySubType = VarEnum.VT_VARIANT)] object XDataValue
        );

        [DispId(1028)]
        void Delete();

        [DispId(1033)]
        AcadDictionary GetExtensionDictionary();

        [DispId(1141)]
        [TypeLibFunc(0x40)]
        void Erase();

        /// <summary>
        /// The count and angle cross by value. CenterPoint and the returned object both cross as
        /// VARIANTs, and callers cast the result to the type the COM side supplies.
        /// </summary>
        [DispId(1285)]
        object ArrayPolar(
            [In] int NumberOfObjects,
            [In] double AngleToFill,
            [In, MarshalAs(UnmanagedType.Struct, SafeArraySubType = VarEnum.VT_VARIANT)] object CenterPoint
        );

        [DispId(1286)]
        object ArrayRectangular(
            [In] int NumberOfRows,
            [In] int NumberOfColumns,
            [In] int NumberOfLevels,
            [In] double DistBetweenRows,
            [In] double DistBetweenCols,
            [In] double DistBetweenLevels
        );

        [DispId(1287)]
        void Highlight(
            [In] bool HighlightFlag
        );

        [DispId(1288)]
        object Copy();

        [DispId(1289)]
        void Move(
            [In, MarshalAs(UnmanagedType.Struct, SafeArraySubType = VarEnum.VT_VARIANT)] object FromPoint,
            [In, MarshalAs(UnmanagedType.Struct, SafeArraySubType = VarEnum.VT_VARIANT)] object ToPoint
        );

        [DispId(1290)]
        void Rotate(
            [In, MarshalAs(UnmanagedType.Struct, SafeArraySubType = VarEnum.VT_VARIANT)] object BasePoint,
            [In] double RotationAngle
        );

        [DispId(1291)]
        void Rotate3D(
            [In, MarshalAs(UnmanagedType.Struct, SafeArraySubType = VarEnum.VT_VARIANT)] object Point1,
            [In, MarshalAs(UnmanagedType.Struct, SafeArraySubType = VarEnum.VT_VARIANT)] object Point2,
            [In] double RotationAngle
        );

        [DispId(1292)]
        object Mirror(
            [In, MarshalAs(UnmanagedType.Struct, SafeArraySubType = VarEnum.VT_VARIANT)] object Point1,
            [In, MarshalAs(UnmanagedType.Struct, SafeArraySubType = VarEnum.VT_VARIANT)] object Point2
        );

        [DispId(1293)]
        object Mirror3D(
            [In, MarshalAs(UnmanagedType.Struct, SafeArraySubType = VarEnum.VT_VARIANT)] object Point1,
            [In, MarshalAs(UnmanagedType.Struct, SafeArraySubType = VarEnum.VT_VARIANT)] object Point2,
            [In, MarshalAs(UnmanagedType.Struct, SafeArraySubType = VarEnum.VT_VARIANT)] object point3
        );

        [DispId(1294)]
        void ScaleEntity(
            [In, MarshalAs(UnmanagedType.Struct, SafeArraySubType = VarEnum.VT_VARIANT)] object BasePoint,
            [In] double ScaleFactor
        );

        [DispId(1295)]
        void TransformBy(
            [In, MarshalAs(UnmanagedType.Struct, SafeArraySubType = VarEnum.VT_VARIANT)] object TransformationMatrix
        );

        [DispId(1296)]
        void Update();

        /// <summary>
        /// Both corners return through out VARIANTs. A failing HRESULT throws instead of returning,
        /// so the out values are only meaningful after a normal return.
        /// </summary>
        [DispId(1297)]
        void GetBoundingBox(
            [Out, MarshalAs(UnmanagedType.Struct, SafeArraySubType = VarEnum.VT_VARIANT)] out object MinPoint,
            [Out, MarshalAs(UnmanagedType.Struct, SafeArraySubType = VarEnum.VT_VARIANT)] out object MaxPoint
        );

        [DispId(1298)]
        object IntersectWith(
            [In, MarshalAs(UnmanagedType.IDispatch)] object IntersectObject,
            [In] AcExtendOption option
        );

        /// <summary>
        /// Handle has no DispId, so its position alone fixes its slot.
        /// </summary>
        new string Handle
        {
            get;
        }

        new string ObjectName
        {
            get;
        }

        new long ObjectID
        {
            [DispId(106)]
            get;
        }

        new object Application
        {
            [DispId(107)]
            get;
        }

        new AcadDatabase Database
        {
            [DispId(108)]
            get;
        }

        new bool HasExtensionDictionary
        {
            [DispId(109)]
            get;
        }

        new long OwnerID
        {
            [DispId(113)]
            get;
        }

        new object Document
        {
            [DispId(114)]
            get;
        }

        new AcadAcCmColor TrueColor
        {
            [DispId(410)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
            [DispId(410)]
            set;
        }

        new string Layer
        {
            [DispId(411)]
            get;
            [DispId(411)]
            set;
        }

        new string Linetype
        {
            [DispId(412)]
            get;
            [DispId(412)]
            set;
        }

        new double LinetypeScale
        {
            [DispId(413)]
            get;
            [DispId(413)]
            set;
        }

        new bool Visible
        {
            [DispId(414)]
            get;
            [DispId(414)]
            set;
        }

        new string PlotStyleName
        {
            [DispId(417)]
            get;
            [DispId(417)]
            set;
        }

        new ACAD_LWEIGHT Lineweight
        {
            [DispId(418)]
            get;
            [DispId(418)]
            set;
        }

        new string EntityTransparency
        {
            [DispId(419)]
            get;
            [DispId(419)]
            set;
        }

        new AcadHyperlinks Hyperlinks
        {
            [DispId(420)]
            get;
        }

        new string Material
        {
            [DispId(421)]
            get;
            [DispId(421)]
            set;
        }

        new string EntityName
        {
            [DispId(415)]
            get;
        }

        new int EntityType
        {
            [DispId(416)]
            get;
        }

        /// <summary>
        /// The color enum carries no MarshalAs here, so the default enum marshalling as its
        /// underlying integer applies.
        /// </summary>
        new ACAD_COLOR color
        {
            [DispId(409)]
            get;
            [DispId(409)]
            set;
        }

        /// <summary>
        /// Reads and writes all coordinates as one VARIANT, with the getter and setter sharing
        /// DispId 5. A managed double[] passed to the setter becomes a SAFEARRAY of doubles.
        /// </summary>
        object Coordinates
        {
            [DispId(5)]
            [return: MarshalAs(UnmanagedType.Struct, SafeArraySubType = VarEnum.VT_VARIANT)]
            get;
            [DispId(5)]
            [param: In, MarshalAs(UnmanagedType.Struct, SafeArraySubType = VarEnum.VT_VARIANT)]
            set;
        }

        /// <summary>
        /// Coordinate shares DispId 7 with nothing else here, and it takes a vertex index. It is
        /// therefore declared as a get/set method pair in vtable order.
        /// </summary>
        [DispId(7)]
        [return: MarshalAs(UnmanagedType.Struct, SafeArraySubType = VarEnum.VT_VARIANT)]
        object get_Coordinate([In] int Index);

        /// <summary>
        /// The index comes before the value, matching a COM property put, whose new value is always
        /// the last parameter. The getter must stay immediately before this setter so that both
        /// keep their slots.
        /// </summary>
        [DispId(7)]
        void set_Coordinate(
            [In] int Index,
            [In, MarshalAs(UnmanagedType.Struct, SafeArraySubType = VarEnum.VT_VARIANT)] object pVal
        );

        /// <summary>
        /// NumberOfVertices is a read-only count marshalled explicitly as a 32-bit integer, and it
        /// has no setter slot.
        /// </summary>
        int NumberOfVertices
        {
            [DispId(1)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
        }

        /// <summary>
        /// NumberOfFaces is also read-only and 32-bit. Like the vertex count, it is only reported
        /// by the COM object and cannot be assigned.
        /// </summary>
        int NumberOfFaces
        {
            [DispId(2)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
        }

        /// <summary>
        /// Faces declares only a setter, so reading it does not compile. The face data is handed
        /// over as one VARIANT.
        /// </summary>
        object Faces
        {
            [DispId(127)]
            [param: In, MarshalAs(UnmanagedType.Struct, SafeArraySubType = VarEnum.VT_VARIANT)]
            set;
        }
    }
}
