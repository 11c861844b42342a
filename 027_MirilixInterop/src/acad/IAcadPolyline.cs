/*
 * Declares a ComImport interface for calling a polyline entity through its vtable. Most parameters
 * and return values state their marshalled form explicitly with MarshalAs. The order differs from
 * the mesh interfaces: the redeclared inherited properties come first, then the polyline's own
 * properties, then the redeclared inherited methods, each marked new, and finally the polyline's
 * own methods. Because declaration order is slot order, this is the sequence the runtime calls
 * through. Vertex-level members take a 32-bit index, and loosely typed values such as points cross
 * as VARIANT.
 */
using System;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad {
    [ComImport]
    [TypeLibType((short)4160)]
    [Guid("408FA420-B10A-44A2-BA9A-8F4B363F269D")]
    public interface IAcadPolyline : IAcadEntity, IAcadObject {
        /// <summary>
        /// The string return is marshalled as a BSTR. Because there is no DispId, position alone
        /// places this member.
        /// </summary>
        new string Handle
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        new string ObjectName
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// ObjectID is marshalled as SysInt, a pointer-sized integer. Its unmanaged width is
        /// therefore 4 bytes in a 32-bit process and 8 bytes in a 64-bit one, while the managed
        /// type stays long.
        /// </summary>
        new long ObjectID
        {
            [DispId(106)]
            [return: MarshalAs(UnmanagedType.SysInt)]
            get;
        }

        new object Application
        {
            [DispId(107)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        new AcadDatabase Database
        {
            [DispId(108)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// The flag returns as VARIANT_BOOL, with -1 meaning true and 0 meaning false.
        /// </summary>
        new bool HasExtensionDictionary
        {
            [DispId(109)]
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get;
        }

        new long OwnerID
        {
            [DispId(113)]
            [return: MarshalAs(UnmanagedType.SysInt)]
            get;
        }

        new object Document
        {
            [DispId(114)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        /// <summary>
        /// The color object crosses as an interface pointer in both directions, so the setter
        /// expects a COM object and not a number.
        /// </summary>
        new AcadAcCmColor TrueColor
        {
            [DispId(410)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
            [DispId(410)]
            [param: In, MarshalAs(UnmanagedType.Interface)]
            set;
        }

        new string Layer
        {
            [DispId(411)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(411)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        new string Linetype
        {
            [DispId(412)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(412)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        new double LinetypeScale
        {
            [DispId(413)]
            [return: MarshalAs(UnmanagedType.R8)]
            get;
            [DispId(413)]
            [param: In, MarshalAs(UnmanagedType.R8)]
            set;
        }

        new bool Visible
        {
            [DispId(414)]
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get;
            [DispId(414)]
            [param: In, MarshalAs(UnmanagedType.VariantBool)]
            set;
        }

        new string PlotStyleName
        {
            [DispId(417)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(417)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// The lineweight enum crosses as a 16-bit integer in both the getter and the setter.
        /// </summary>
        new ACAD_LWEIGHT Lineweight
        {
            [DispId(418)]
            [return: MarshalAs(UnmanagedType.I2)]
            get;
            [DispId(418)]
            [param: In, MarshalAs(UnmanagedType.I2)]
            set;
        }

        new string EntityTransparency
        {
            [DispId(419)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(419)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        new AcadHyperlinks Hyperlinks
        {
            [DispId(420)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        new string Material
        {
            [DispId(421)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(421)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        new string EntityName
        {
            [DispId(415)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        new int EntityType
        {
            [DispId(416)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
        }

        /// <summary>
        /// The color enum is marshalled here as a 32-bit integer, like Type.
        /// </summary>
        new ACAD_COLOR color
        {
            [DispId(409)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
            [DispId(409)]
            [param: In, MarshalAs(UnmanagedType.I4)]
            set;
        }

        object Coordinates
        {
            [DispId(5)]
            [return: MarshalAs(UnmanagedType.Struct, SafeArraySubType = VarEnum.VT_VARIANT)]
            get;
            [DispId(5)]
            [param: In, MarshalAs(UnmanagedType.Struct, SafeArraySubType = VarEnum.VT_VARIANT)]
            set;
        }

        object Normal
        {
            [DispId(42)]
            [return: MarshalAs(UnmanagedType.Struct, SafeArraySubType = VarEnum.VT_VARIANT)]
            get;
            [DispId(42)]
            [param: In, MarshalAs(UnmanagedType.Struct, SafeArraySubType = VarEnum.VT_VARIANT)]
            set;
        }

        /// <summary>
        /// Thickness is read and written as an 8-byte double.
        /// </summary>
        double Thickness
        {
            [DispId(39)]
            [return: MarshalAs(UnmanagedType.R8)]
            get;
            [DispId(39)]
            [param: In, MarshalAs(UnmanagedType.R8)]
            set;
        }

        double ConstantWidth
        {
            [DispId(1)]
            [return: MarshalAs(UnmanagedType.R8)]
            get;
            [DispId(1)]
            [param: In, MarshalAs(UnmanagedType.R8)]
            set;
        }

        double Elevation
        {
            [DispId(3)]
            [return: MarshalAs(UnmanagedType.R8)]
            get;
            [DispId(3)]
            [param: In, MarshalAs(UnmanagedType.R8)]
            set;
        }

        /// <summary>
        /// The polyline type crosses as a 32-bit integer. Any int cast to AcPolylineType goes
        /// across unchecked.
        /// </summary>
        AcPolylineType Type
        {
            [DispId(2)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
            [DispId(2)]
            [param: In, MarshalAs(UnmanagedType.I4)]
            set;
        }

        /// <summary>
        /// Closed uses VARIANT_BOOL in both directions.
        /// </summary>
        bool Closed
        {
            [DispId(38)]
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get;
            [DispId(38)]
            [param: In, MarshalAs(UnmanagedType.VariantBool)]
            set;
        }

        bool LinetypeGeneration
        {
            [DispId(18)]
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get;
            [DispId(18)]
            [param: In, MarshalAs(UnmanagedType.VariantBool)]
            set;
        }

        /// <summary>
        /// Area is read-only, and only a getter slot exists.
        /// </summary>
        double Area
        {
            [DispId(22)]
            [return: MarshalAs(UnmanagedType.R8)]
            get;
        }

        /// <summary>
        /// Indexed vertex access is split into a get_ and set_ method pair because C# cannot
        /// declare a named property with a parameter. The index comes first and the value last, and
        /// the pair must stay between Area and Length.
        /// </summary>
        [DispId(15)]
        [return: MarshalAs(UnmanagedType.Struct, SafeArraySubType = VarEnum.VT_VARIANT)]
        object get_Coordinate([In] int Index);
        [DispId(15)]
        void set_Coordinate([In] int Index, [In, MarshalAs(UnmanagedType.Struct, SafeArraySubType = VarEnum.VT_VARIANT)] object pVal);

        /// <summary>
        /// Length is read-only. It sits after the coordinate pair, and that placement fixes its
        /// slot.
        /// </summary>
        double Length
        {
            [DispId(21)]
            [return: MarshalAs(UnmanagedType.R8)]
            get;
        }

        [DispId(1026)]
        new void GetXData([In, MarshalAs(UnmanagedType.BStr)] string AppName, [Out, MarshalAs(UnmanagedType.Struct)] out object XDataType, [Out, MarshalAs(UnmanagedType.Struct)] out object XDataValue);

        /// <summary>
        /// These arguments use MarshalAs Struct without SafeArraySubType. Object marshalled as
        /// Struct still crosses as a VARIANT, so the caller passes the same shapes as with the mesh
        /// interfaces.
        /// </summary>
        [DispId(1027)]
        new void SetXData([In, MarshalAs(UnmanagedType.Struct)] object XDataType, [In, MarshalAs(UnmanagedType.Struct)] object XDataValue);

        [DispId(1028)]
        new void Delete();

        [DispId(1033)]
        new AcadDictionary GetExtensionDictionary();

        /// <summary>
        /// TypeLibFunc(64) is the same value that the mesh interfaces write as 0x40. It only
        /// affects type-library metadata.
        /// </summary>
        [TypeLibFunc(64)]
        [DispId(1141)]
        new void Erase();

        [DispId(1285)]
        new object ArrayPolar([In, MarshalAs(UnmanagedType.I4)] int NumberOfObjects, [In, MarshalAs(UnmanagedType.R8)] double AngleToFill, [In, MarshalAs(UnmanagedType.Struct)] object CenterPoint);

        [DispId(1286)]
        new object ArrayRectangular([In, MarshalAs(UnmanagedType.I4)] int NumberOfRows, [In, MarshalAs(UnmanagedType.I4)] int NumberOfColumns, [In, MarshalAs(UnmanagedType.I4)] int NumberOfLevels, [In, MarshalAs(UnmanagedType.R8)] double DistBetweenRows, [In, MarshalAs(UnmanagedType.R8)] double DistBetweenCols, [In, MarshalAs(UnmanagedType.R8)] double DistBetweenLevels);

        /// <summary>
        /// HighlightFlag is sent as VARIANT_BOOL.
        /// </summary>
        [DispId(1287)]
        new void Highlight([In, MarshalAs(UnmanagedType.VariantBool)] bool HighlightFlag);

        [DispId(1288)]
        new object Copy();

        [DispId(1289)]
        new void Move([In, MarshalAs(UnmanagedType.Struct)] object FromPoint, [In, MarshalAs(UnmanagedType.Struct)] object ToPoint);

        [DispId(1290)]
        new void Rotate([In, MarshalAs(UnmanagedType.Struct)] object BasePoint, [In, MarshalAs(UnmanagedType.R8)] double RotationAngle);

        [DispId(1291)]
        new void Rotate3D([In, MarshalAs(UnmanagedType.Struct)] object Point1, [In, MarshalAs(UnmanagedType.Struct)] object Point2, [In, MarshalAs(UnmanagedType.R8)] double RotationAngle);

        [DispId(1292)]
        new object Mirror([In, MarshalAs(UnmanagedType.Struct)] object Point1, [In, MarshalAs(UnmanagedType.Struct)] object Point2);

        [DispId(1293)]
        new object Mirror3D([In, MarshalAs(UnmanagedType.Struct)] object Point1, [In, MarshalAs(UnmanagedType.Struct)] object Point2, [In, MarshalAs(UnmanagedType.Struct)] object point3);

        [DispId(1294)]
        new void ScaleEntity([In, MarshalAs(UnmanagedType.Struct)] object BasePoint, [In, MarshalAs(UnmanagedType.R8)] double ScaleFactor);

        [DispId(1295)]
        new void TransformBy([In, MarshalAs(UnmanagedType.Struct)] object TransformationMatrix);

        [DispId(1296)]
        new void Update();

        [DispId(1297)]
        new void GetBoundingBox([Out, MarshalAs(UnmanagedType.Struct)] out object MinPoint, [Out, MarshalAs(UnmanagedType.Struct)] out object MaxPoint);

        /// <summary>
        /// The option enum is marshalled explicitly as a 32-bit integer, and IntersectObject as an
        /// IDispatch pointer.
        /// </summary>
        [DispId(1298)]
        new object IntersectWith([In, MarshalAs(UnmanagedType.IDispatch)] object IntersectObject, [In, MarshalAs(UnmanagedType.I4)] AcExtendOption option);

        /// <summary>
        /// The vertex crosses as one VARIANT. A point passed as double[] becomes a SAFEARRAY of
        /// doubles.
        /// </summary>
        [DispId(4)]
        void AppendVertex([In, MarshalAs(UnmanagedType.Struct)] object vertex);

        [DispId(5)]
        object Explode();

        /// <summary>
        /// The bulge for one vertex index comes back as a double. SetBulge takes the same index
        /// followed by the new value.
        /// </summary>
        [DispId(6)]
        double GetBulge([In, MarshalAs(UnmanagedType.I4)] int Index);

        [DispId(7)]
        void SetBulge([In, MarshalAs(UnmanagedType.I4)] int Index, [In, MarshalAs(UnmanagedType.R8)] double bulge);

        /// <summary>
        /// Both widths for the given index return through out doubles. If the COM call fails, an
        /// exception is thrown and the out values must not be read.
        /// </summary>
        [DispId(8)]
        void GetWidth([In, MarshalAs(UnmanagedType.I4)] int Index, [Out, MarshalAs(UnmanagedType.R8)] out double StartWidth, [Out, MarshalAs(UnmanagedType.R8)] out double EndWidth);

        /// <summary>
        /// The index comes first, then the start width and the end width. Swapping the two doubles
        /// still compiles.
        /// </summary>
        [DispId(9)]
        void SetWidth([In, MarshalAs(UnmanagedType.I4)] int Index, [In, MarshalAs(UnmanagedType.R8)] double StartWidth, [In, MarshalAs(UnmanagedType.R8)] double EndWidth);

        /// <summary>
        /// Offset takes one double distance and returns the COM result as object. Callers cast it
        /// to the type the COM side places in the VARIANT.
        /// </summary>
        [DispId(11)]
        object Offset([In, MarshalAs(UnmanagedType.R8)] double Distance);
    }
}
