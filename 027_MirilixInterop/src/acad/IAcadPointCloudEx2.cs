/*
 * Extends the previous interface with a single extra read-only string, Segmentation, declared
 * last. A ComImport interface exposes through its vtable only the members it declares, so every
 * member of IAcadPointCloudEx, IAcadEntity and IAcadObject is repeated here. They appear in the
 * same order as in IAcadPointCloudEx, and the properties carry new. Both lists must be kept in
 * step. Otherwise a call made through this interface lands on a different slot than the same call
 * made through the base. Values whose type varies cross as VARIANT-marshalled object.
 */
using System;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad {
    [ComImport]
    [Guid("5F6C65FE-8489-4AE0-B491-C5FCD096DCF4")]
    [TypeLibType((short)4160)]
    public interface IAcadPointCloudEx2 : IAcadPointCloudEx, IAcadEntity, IAcadObject {
        /// <summary>
        /// Each out parameter receives its own VARIANT. Callers see each one as object, and an
        /// empty VARIANT appears as null.
        /// </summary>
        [DispId(1026)]
        void GetXData(
            [In, MarshalAs(UnmanagedType.BStr)] string AppName,
            [Out, MarshalAs(UnmanagedType.Struct)] out object XDataType,
            [Out, MarshalAs(UnmanagedType.Struct)] out object XDataValue
        );

        /// <summary>
        /// The element types of any managed arrays passed here decide what the COM side receives,
        /// because each VARIANT is built from the argument's runtime type.
        /// </summary>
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
        /// NumberOfObjects is not range-checked on the managed side, so zero or negative counts go
        /// straight to the COM object. If that object rejects a value, its failing HRESULT is
        /// turned into an exception.
        /// </summary>
        [DispId(1285)]
        object ArrayPolar(
            [In] int NumberOfObjects,
            [In] double AngleToFill,
            [In, MarshalAs(UnmanagedType.Struct, SafeArraySubType = VarEnum.VT_VARIANT)] object CenterPoint
        );

        /// <summary>
        /// The row, column and level counts are passed as 32-bit ints with no managed-side checks.
        /// A rejected combination surfaces only as an exception from the COM call.
        /// </summary>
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

        /// <summary>
        /// FromPoint and ToPoint are each wrapped in a VARIANT. Passing null compiles and sends an
        /// empty VARIANT.
        /// </summary>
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

        /// <summary>
        /// The matrix crosses as a single VARIANT. A managed double[,] would be marshalled as a
        /// two-dimensional SAFEARRAY of doubles.
        /// </summary>
        [DispId(1295)]
        void TransformBy(
            [In, MarshalAs(UnmanagedType.Struct, SafeArraySubType = VarEnum.VT_VARIANT)] object TransformationMatrix
        );

        [DispId(1296)]
        void Update();

        /// <summary>
        /// If the call fails, the exception is raised before either out value is usable.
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
        /// Like ObjectName, Handle has no DispId, so its slot comes only from its position in this
        /// list.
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
        /// Stylization is redeclared from IAcadPointCloudEx with new. The block from here through
        /// UnitFactor must match that interface member for member, in the same order.
        /// </summary>
        new AcPointCloudExStylizationType Stylization
        {
            [DispId(1771)]
            get;
            [DispId(1771)]
            set;
        }

        new string ColorScheme
        {
            [DispId(1773)]
            get;
            [DispId(1773)]
            set;
        }

        /// <summary>
        /// Here the setter's In and MarshalAs attributes are written as two separate attribute
        /// lists, while the base interface uses one list. Both forms apply the same attributes to
        /// the value parameter.
        /// </summary>
        new object InsertionPoint
        {
            [DispId(1774)]
            [return: MarshalAs(UnmanagedType.Struct, SafeArraySubType = VarEnum.VT_VARIANT)]
            get;
            [DispId(1774)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Struct, SafeArraySubType = VarEnum.VT_VARIANT)]
            set;
        }

        new double Rotation
        {
            [DispId(1775)]
            get;
            [DispId(1775)]
            set;
        }

        new double scale
        {
            [DispId(1776)]
            get;
            [DispId(1776)]
            set;
        }

        new string Name
        {
            [DispId(1777)]
            get;
            [DispId(1777)]
            set;
        }

        new string Path
        {
            [DispId(1778)]
            get;
        }

        new bool ShowCropped
        {
            [DispId(1779)]
            get;
            [DispId(1779)]
            set;
        }

        new bool Locked
        {
            [DispId(1781)]
            get;
            [DispId(1781)]
            set;
        }

        new bool Geolocate
        {
            [DispId(1782)]
            get;
            [DispId(1782)]
            set;
        }

        new string Unit
        {
            [DispId(1783)]
            get;
        }

        new double UnitFactor
        {
            [DispId(1784)]
            get;
        }

        /// <summary>
        /// Segmentation is the only member this interface adds, and it sits after every redeclared
        /// slot. Further additions belong after it so that existing slots keep their positions.
        /// </summary>
        string Segmentation
        {
            [DispId(1785)]
            get;
        }
    }
}
