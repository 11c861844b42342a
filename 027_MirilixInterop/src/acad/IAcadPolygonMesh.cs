/*
 * Declares a ComImport interface for calling a mesh entity laid out in two directions, M and N,
 * through its vtable. The IAcadEntity and IAcadObject methods come first, then AppendVertex and
 * Explode, then the inherited properties. After those come the mesh's own members: Coordinates,
 * closure flags and densities per direction, read-only vertex counts per direction, a Type enum,
 * and finally indexed vertex access through a get_Coordinate and set_Coordinate pair. The runtime
 * calls through slots in exactly this declaration order.
 */
using System;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad {
    [ComImport]
    [TypeLibType((short)4160)]
    [Guid("178EB1CF-BB81-4D9E-91D7-A8E5A24023FE")]
    public interface IAcadPolygonMesh : IAcadEntity, IAcadObject {
        /// <summary>
        /// The app name crosses as a BSTR, and each result comes back in its own VARIANT, with an
        /// empty one becoming null.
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

        /// <summary>
        /// BasePoint is wrapped in a VARIANT and the angle is passed as a double, in that order.
        /// </summary>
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

        [DispId(1297)]
        void GetBoundingBox(
            [Out, MarshalAs(UnmanagedType.Struct, SafeArraySubType = VarEnum.VT_VARIANT)] out object MinPoint,
            [Out, MarshalAs(UnmanagedType.Struct, SafeArraySubType = VarEnum.VT_VARIANT)] out object MaxPoint
        );

        /// <summary>
        /// The first argument must be exposable as IDispatch. The enum crosses as its integer
        /// value.
        /// </summary>
        [DispId(1298)]
        object IntersectWith(
            [In, MarshalAs(UnmanagedType.IDispatch)] object IntersectObject,
            [In] AcExtendOption option
        );

        /// <summary>
        /// The vertex goes across as a coordinate VARIANT. This is like
        /// AppendVertex on IAcadPolyline, which takes a Struct VARIANT.
        /// </summary>
        [DispId(9)]
        void AppendVertex(
            [In, MarshalAs(UnmanagedType.Struct, SafeArraySubType = VarEnum.VT_VARIANT)] object vertex
        );

        /// <summary>
        /// Explode returns its result as object with no MarshalAs, so the default VARIANT
        /// conversion applies. Its place between AppendVertex and the inherited properties fixes
        /// its vtable slot.
        /// </summary>
        [DispId(10)]
        object Explode();

        /// <summary>
        /// Handle has no DispId, so only its position among the members places it.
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

        new ACAD_COLOR color
        {
            [DispId(409)]
            get;
            [DispId(409)]
            set;
        }

        /// <summary>
        /// The whole coordinate set is read and written as one VARIANT, and the getter and setter
        /// share DispId 6.
        /// </summary>
        object Coordinates
        {
            [DispId(6)]
            [return: MarshalAs(UnmanagedType.Struct, SafeArraySubType = VarEnum.VT_VARIANT)]
            get;
            [DispId(6)]
            [param: In, MarshalAs(UnmanagedType.Struct, SafeArraySubType = VarEnum.VT_VARIANT)]
            set;
        }

        /// <summary>
        /// The setter marshals explicitly as VARIANT_BOOL, which sends true as -1 and false as 0.
        /// The getter relies on the COM interop default for bool, which is also VARIANT_BOOL, so
        /// both directions use the same 16-bit form.
        /// </summary>
        bool MClose
        {
            [DispId(3)]
            get;
            [DispId(3)]
            [param: In, MarshalAs(UnmanagedType.VariantBool)]
            set;
        }

        bool NClose
        {
            [DispId(4)]
            get;
            [DispId(4)]
            [param: In, MarshalAs(UnmanagedType.VariantBool)]
            set;
        }

        /// <summary>
        /// MDensity is read and written as a 32-bit integer with no range check on the managed
        /// side. A value the COM object refuses surfaces only as an exception from the setter.
        /// </summary>
        int MDensity
        {
            [DispId(1)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
            [DispId(1)]
            [param: In, MarshalAs(UnmanagedType.I4)]
            set;
        }

        int NDensity
        {
            [DispId(2)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
            [DispId(2)]
            [param: In, MarshalAs(UnmanagedType.I4)]
            set;
        }

        /// <summary>
        /// The vertex counts are read-only. Unlike MDensity and NDensity, they have no setter slot.
        /// </summary>
        int MVertexCount
        {
            [DispId(7)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
        }

        int NVertexCount
        {
            [DispId(8)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
        }

        /// <summary>
        /// The AcPolymeshType enum crosses as its 32-bit value. An undefined integer cast to the
        /// enum still goes across unchecked.
        /// </summary>
        AcPolymeshType Type
        {
            [DispId(5)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
            [DispId(5)]
            [param: In, MarshalAs(UnmanagedType.I4)]
            set;
        }

        /// <summary>
        /// Single-vertex access by index is split into a getter and setter method pair, because C#
        /// cannot declare a named property that takes a parameter. The pair occupies the last two
        /// slots, with the getter first.
        /// </summary>
        [DispId(6)]
        [return: MarshalAs(UnmanagedType.Struct, SafeArraySubType = VarEnum.VT_VARIANT)]
        object get_Coordinate([In] int Index);
        [DispId(6)]
        void set_Coordinate([In] int Index, [In, MarshalAs(UnmanagedType.Struct, SafeArraySubType = VarEnum.VT_VARIANT)] object pVal);
    }
}
