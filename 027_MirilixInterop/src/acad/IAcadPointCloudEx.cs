/*
 * Declares a COM interface that managed code uses to call an existing entity object through its
 * vtable. The runtime supplies the implementation through a runtime callable wrapper, so none of
 * these members run managed code. The interface lists IAcadEntity and IAcadObject as bases but
 * redeclares their members, because a ComImport interface's vtable holds only the members declared
 * on it, in declaration order. Points, matrices and other loosely typed values cross as object
 * marshalled to VARIANT. The members after color add this entity's own settings after the
 * inherited slots.
 */
using System;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad {
    [ComImport]
    [TypeLibType((short)4160)]
    [Guid("FA50CDBF-2F12-4B8E-B7B5-A3F42B882F91")]
    public interface IAcadPointCloudEx : IAcadEntity, IAcadObject {
        /// <summary>
        /// AppName goes across as a BSTR, and both outputs come back as VARIANTs typed as object.
        /// An empty VARIANT arrives as null, so callers should check for null before casting either
        /// result to an array.
        /// </summary>
        [DispId(1026)]
        void GetXData(
            [In, MarshalAs(UnmanagedType.BStr)] string AppName,
            [Out, MarshalAs(UnmanagedType.Struct)] out object XDataType,
            [Out, MarshalAs(UnmanagedType.Struct)] out object XDataValue
        );

        /// <summary>
        /// The marshaler builds each VARIANT from the runtime type of the managed argument. For
        /// example, a short[] becomes a SAFEARRAY of 16-bit integers and an object[] becomes a
        /// SAFEARRAY of VARIANTs. Any other object also compiles, and only the COM side can reject
        /// it.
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

        /// <summary>
        /// The TypeLibFunc flag only affects type-library metadata. It does not change how the call
        /// is marshalled or dispatched.
        /// </summary>
        [DispId(1141)]
        [TypeLibFunc(0x40)]
        void Erase();

        /// <summary>
        /// NumberOfObjects crosses as a 32-bit int and AngleToFill as a double, both by value,
        /// while CenterPoint is wrapped in a VARIANT. The result comes back as object, and callers
        /// cast it to whatever type the COM side places in the VARIANT.
        /// </summary>
        [DispId(1285)]
        object ArrayPolar(
            [In] int NumberOfObjects,
            [In] double AngleToFill,
            [In, MarshalAs(UnmanagedType.Struct, SafeArraySubType = VarEnum.VT_VARIANT)] object CenterPoint
        );

        /// <summary>
        /// The three int counts and three double spacings are read by position. Swapping two
        /// parameters of the same type still compiles, but it sends the values to the wrong places.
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

        /// <summary>
        /// Returns the COM result as object. An interface pointer comes back in its own runtime
        /// callable wrapper, which callers cast to the interface they need.
        /// </summary>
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
        /// Both corners come back through out parameters as VARIANTs. If the COM method returns a
        /// failing HRESULT, the runtime throws, typically a COMException, and the out values must
        /// not be used.
        /// </summary>
        [DispId(1297)]
        void GetBoundingBox(
            [Out, MarshalAs(UnmanagedType.Struct, SafeArraySubType = VarEnum.VT_VARIANT)] out object MinPoint,
            [Out, MarshalAs(UnmanagedType.Struct, SafeArraySubType = VarEnum.VT_VARIANT)] out object MaxPoint
        );

        /// <summary>
        /// IntersectObject is marshalled as an IDispatch pointer, so the argument must be a COM
        /// object or a managed object the runtime can expose through IDispatch. The option enum
        /// crosses as its underlying integer.
        /// </summary>
        [DispId(1298)]
        object IntersectWith(
            [In, MarshalAs(UnmanagedType.IDispatch)] object IntersectObject,
            [In] AcExtendOption option
        );

        /// <summary>
        /// Handle and ObjectName carry no DispId. For the vtable calls made through this interface,
        /// only their position places them, so they must keep their order among the other members.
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

        /// <summary>
        /// The getter returns a plain interface pointer. The setter has no MarshalAs, so the
        /// default marshalling for that interface type applies when assigning.
        /// </summary>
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
        /// This is the first member that is not redeclared from IAcadEntity or IAcadObject.
        /// Inserting anything before the end of the interface shifts every later slot and sends
        /// existing calls to the wrong method.
        /// </summary>
        AcPointCloudExStylizationType Stylization
        {
            [DispId(1771)]
            get;
            [DispId(1771)]
            set;
        }

        string ColorScheme
        {
            [DispId(1773)]
            get;
            [DispId(1773)]
            set;
        }

        /// <summary>
        /// The getter and setter share DispId 1774 and both use a VARIANT, so the same managed
        /// object type flows in both directions.
        /// </summary>
        object InsertionPoint
        {
            [DispId(1774)]
            [return: MarshalAs(UnmanagedType.Struct, SafeArraySubType = VarEnum.VT_VARIANT)]
            get;
            [DispId(1774)]
            [param: In, MarshalAs(UnmanagedType.Struct, SafeArraySubType = VarEnum.VT_VARIANT)]
            set;
        }

        double Rotation
        {
            [DispId(1775)]
            get;
            [DispId(1775)]
            set;
        }

        double scale
        {
            [DispId(1776)]
            get;
            [DispId(1776)]
            set;
        }

        string Name
        {
            [DispId(1777)]
            get;
            [DispId(1777)]
            set;
        }

        /// <summary>
        /// Path has only a getter, so no setter slot exists and assigning Path does not compile.
        /// </summary>
        string Path
        {
            [DispId(1778)]
            get;
        }

        bool ShowCropped
        {
            [DispId(1779)]
            get;
            [DispId(1779)]
            set;
        }

        bool Locked
        {
            [DispId(1781)]
            get;
            [DispId(1781)]
            set;
        }

        bool Geolocate
        {
            [DispId(1782)]
            get;
            [DispId(1782)]
            set;
        }

        /// <summary>
        /// Unit and UnitFactor are both read-only and close the vtable. Any member added to this
        /// interface goes after them.
        /// </summary>
        string Unit
        {
            [DispId(1783)]
            get;
        }

        double UnitFactor
        {
            [DispId(1784)]
            get;
        }
    }
}
