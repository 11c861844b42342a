/*
 * Binds the dual COM interface named by its Guid for an entity described by a set of vertex
 * points. Coordinates moves all of them as one VARIANT, and get_Coordinate and set_Coordinate
 * reach one by index. As in the other entity interfaces, the base object and entity members come
 * first again with new, and declaration order fixes the vtable slots. The get/set pair sits
 * between Thickness and GetXData, so moving it would shift every method after it.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Mirilix.Interop.acad
{
    [Guid("14F915F5-451D-4F39-87C4-79073200180B")]
    [ComImport]
    [TypeLibType(4160)]
    public interface IAcadSolid : IAcadEntity, IAcadObject
    {
        /// <summary>
        /// These are repeated from IAcadObject and IAcadEntity with new so that they take this
        /// interface's first slots; a derived ComImport interface does not inherit its base's
        /// layout.
        /// </summary>
        new string Handle { [DispId(95)] get; }

		new string ObjectName { [DispId(96)] get; }

		new long ObjectID { [DispId(97)] get; }

		new object Application { [DispId(98)] get; }

		new AcadDatabase Database { [DispId(148)] get; }

		new bool HasExtensionDictionary { [DispId(99)] get; }

		new long OwnerID { [DispId(149)] get; }

		new object Document { [DispId(203)] get; }

		new AcadAcCmColor TrueColor { [DispId(240)] [TypeLibFunc(65)] get; [DispId(240)] [TypeLibFunc(64)] set; }

		new string Layer { [DispId(170)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(170)] set; }

		new string Linetype { [DispId(171)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(171)] set; }

		new double LinetypeScale { [DispId(172)] get; [param: In] [DispId(172)] set; }

		new bool Visible { [DispId(173)] get; [param: In] [DispId(173)] set; }

		new string PlotStyleName { [DispId(300)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(300)] set; }

		new ACAD_LWEIGHT Lineweight { [DispId(402)] get; [param: In] [DispId(402)] set; }

		new string EntityTransparency { [DispId(403)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(403)] set; }

		new AcadHyperlinks Hyperlinks { [DispId(404)] get; }

		new string Material { [DispId(651)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(651)] set; }

		new string EntityName { [DispId(300)] get; }

		new int EntityType { [DispId(301)] get; }

		/// <summary>
		/// TypeLibFunc 65 on the getter and 64 on the setter mark the member restricted and hidden
		/// for type-library browsers, and C# callers still see both accessors.
		/// </summary>
		new ACAD_COLOR color { [DispId(252)] [TypeLibFunc(65)] get; [param: In] [DispId(252)] [TypeLibFunc(64)] set; }

		/// <summary>
		/// Coordinates takes the whole point array as one VARIANT, while Coordinate (DispId 54) is
		/// a separate property that takes a vertex index and a single VARIANT.
		/// </summary>
		object Coordinates { [DispId(2)] get; [param: MarshalAs(UnmanagedType.Struct), In] [DispId(2)] set; }

		/// <summary>
		/// Normal is read and written as a VARIANT, the same as Coordinates, and Thickness beside
		/// it is a plain double.
		/// </summary>
		object Normal { [DispId(5)] get; [param: MarshalAs(UnmanagedType.Struct), In] [DispId(5)] set; }

		double Thickness { [DispId(10)] get; [param: In] [DispId(10)] set; }

		/// <summary>
		/// Coordinate is an indexed property, exposed as accessor methods that take the vertex index.
		/// </summary>
		[DispId(54)]
		object get_Coordinate([In] int Index);

		/// <summary>
		/// The setter must follow the getter so that the slots stay in the same order as the
		/// server's propget/propput pair under DispId 54.
		/// </summary>
		[DispId(54)]
		void set_Coordinate([In] int Index, [MarshalAs(UnmanagedType.Struct), In] object pVal);

        /// <summary>
        /// The inherited object methods start here, with DispIds 1026 to 1141, followed by the
        /// entity methods from 1285 to 1298.
        /// </summary>
        [DispId(1026)]
        new void GetXData([MarshalAs(UnmanagedType.BStr), In] string AppName, out object XDataType, out object XDataValue);

		[DispId(1027)]
		new void SetXData([MarshalAs(UnmanagedType.Struct), In] object XDataType, [MarshalAs(UnmanagedType.Struct), In] object XDataValue);

		[DispId(1028)]
		new void Delete();

		[DispId(1033)]
		new AcadDictionary GetExtensionDictionary();

        [TypeLibFunc(64)]
        [DispId(1141)]
        new void Erase();

        /// <summary>
        /// NumberOfObjects and AngleToFill cross as plain int and double, the centre as a VARIANT,
        /// and the result comes back as one object.
        /// </summary>
        [DispId(1285)]
        new object ArrayPolar([In] int NumberOfObjects, [In] double AngleToFill, [MarshalAs(UnmanagedType.Struct), In] object CenterPoint);

        [DispId(1286)]
        new object ArrayRectangular([In] int NumberOfRows, [In] int NumberOfColumns, [In] int NumberOfLevels, [In] double DistBetweenRows, [In] double DistBetweenCols, [In] double DistBetweenLevels);

        [DispId(1287)]
        new void Highlight([In] bool HighlightFlag);

        [DispId(1288)]
        new object Copy();

		[DispId(1289)]
		new void Move([MarshalAs(UnmanagedType.Struct), In] object FromPoint, [MarshalAs(UnmanagedType.Struct), In] object ToPoint);

		[DispId(1290)]
		new void Rotate([MarshalAs(UnmanagedType.Struct), In] object BasePoint, [In] double RotationAngle);

		[DispId(1291)]
		new void Rotate3D([MarshalAs(UnmanagedType.Struct), In] object Point1, [MarshalAs(UnmanagedType.Struct), In] object Point2, [In] double RotationAngle);

		[DispId(1292)]
		new object Mirror([MarshalAs(UnmanagedType.Struct), In] object Point1, [MarshalAs(UnmanagedType.Struct), In] object Point2);

		[DispId(1293)]
		new object Mirror3D([MarshalAs(UnmanagedType.Struct), In] object Point1, [MarshalAs(UnmanagedType.Struct), In] object Point2, [MarshalAs(UnmanagedType.Struct), In] object point3);

		[DispId(1294)]
		new void ScaleEntity([MarshalAs(UnmanagedType.Struct), In] object BasePoint, [In] double ScaleFactor);

		[DispId(1295)]
		new void TransformBy([MarshalAs(UnmanagedType.Struct), In] object TransformationMatrix);

		[DispId(1296)]
		new void Update();

		/// <summary>
		/// MinPoint and MaxPoint are out VARIANTs that the server fills, so nothing needs to be
		/// passed in.
		/// </summary>
		[DispId(1297)]
		new void GetBoundingBox(out object MinPoint, out object MaxPoint);

		[DispId(1298)]
		new object IntersectWith([MarshalAs(UnmanagedType.IDispatch), In] object IntersectObject, AcExtendOption option);
	}
}
