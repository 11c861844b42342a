/*
 * Gives managed code a typed view of a section entity's COM interface, identified by the IID in
 * its Guid attribute, so a COM object from the host can be cast to it and called by vtable slot
 * or, late-bound, by DispId. The runtime assigns vtable slots in declaration order and does not
 * carry base-interface slots into a derived ComImport interface, so the base object and entity
 * members are declared again with new ahead of the section's own. Adding, removing or moving any
 * member shifts every later slot and sends early-bound calls to a different native method.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Mirilix.Interop.acad
{
    /// <summary>
    /// TypeLibType 4160 is 4096 (FDispatchable) plus 64 (FDual): the interface can be called
    /// through IDispatch as well as through its vtable, and with no InterfaceType attribute the
    /// runtime treats a ComImport interface as dual.
    /// </summary>
    [Guid("EABBC4A4-3C8E-4866-A4C5-2E7D477DC11D")]
    [ComImport]
    [TypeLibType(4160)]
    public interface IAcadSection2 : IAcadSection, IAcadEntity, IAcadObject
    {
        new string Handle { [DispId(95)] get; }

		new string ObjectName { [DispId(96)] get; }

		new long ObjectID { [DispId(97)] get; }

		new object Application { [DispId(98)] get; }

		new AcadDatabase Database { [DispId(148)] get; }

		new bool HasExtensionDictionary { [DispId(99)] get; }

		new long OwnerID { [DispId(149)] get; }

		new object Document { [DispId(203)] get; }

		/// <summary>
		/// The getter carries TypeLibFunc 65, which is FRestricted (1) plus FHidden (64), and the
		/// setter carries 64, FHidden alone; these flags only change how type-library tools list
		/// the member, and C# code can still call both accessors.
		/// </summary>
		new AcadAcCmColor TrueColor { [DispId(240)] [TypeLibFunc(65)] get; [DispId(240)] [TypeLibFunc(64)] set; }

		/// <summary>
		/// BStr marshaling sends the managed string as a BSTR, and In marks the value as travelling
		/// only to the server.
		/// </summary>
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

		new ACAD_COLOR color { [DispId(252)] [TypeLibFunc(65)] get; [param: In] [DispId(252)] [TypeLibFunc(64)] set; }

		new string Name { [DispId(501)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(501)] set; }

        AcSectionState State { [DispId(502)] get; [DispId(502)] set; }

		/// <summary>
		/// An object marshaled as UnmanagedType.Struct crosses as a VARIANT, so the setter passes
		/// on whatever the caller boxed, and no managed code checks its shape.
		/// </summary>
		object ViewingDirection { [DispId(503)] get; [param: MarshalAs(UnmanagedType.Struct), In] [DispId(503)] set; }

		object VerticalDirection { [DispId(504)] get; [param: MarshalAs(UnmanagedType.Struct), In] [DispId(504)] set; }

		object Normal { [DispId(505)] get; }

		bool LiveSectionEnabled { [DispId(506)] get; [param: In] [DispId(506)] set; }

		int IndicatorTransparency { [DispId(507)] get; [param: In] [DispId(507)] set; }

		AcadAcCmColor IndicatorFillColor { [DispId(508)] [TypeLibFunc(65)] get; [param: In] [DispId(508)] [TypeLibFunc(64)] set; }

		double Elevation { [DispId(510)] get; [param: In] [DispId(510)] set; }

		double TopHeight { [DispId(511)] get; [param: In] [DispId(511)] set; }

		double BottomHeight { [DispId(512)] get; [param: In] [DispId(512)] set; }

		int NumVertices { [DispId(513)] get; }

		/// <summary>
		/// Vertices moves the whole vertex set as one VARIANT, while get_Coordinate and
		/// set_Coordinate below reach a single vertex by Index; Index goes to the server unchecked.
		/// </summary>
		object Vertices { [DispId(514)] get; [param: MarshalAs(UnmanagedType.Struct), In] [DispId(514)] set; }

		/// <summary>
		/// Both accessors share DispId 515 because, through IDispatch, they are the get and put
		/// halves of one indexed property; C# cannot declare a named indexed property, so they
		/// appear as two methods with the getter first.
		/// </summary>
		[DispId(515)]
		object get_Coordinate(int Index);
		[DispId(515)]
		void set_Coordinate(int Index, [MarshalAs(UnmanagedType.Struct), In] object pVal);

		AcadSectionSettings Settings { [DispId(516)] get; }

		AcSectionState2 State2 { [DispId(517)] get; [DispId(517)] set; }

		double SliceDepth { [DispId(518)] get; [param: In] [DispId(518)] set; }

		double SectionPlaneOffset { [DispId(519)] get; [param: In] [DispId(519)] set; }

        /// <summary>
        /// The inherited object and entity methods are repeated here with new, taking the slots
        /// that follow the section properties above.
        /// </summary>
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

		[DispId(1297)]
		new void GetBoundingBox(out object MinPoint, out object MaxPoint);

		[DispId(1298)]
		new object IntersectWith([MarshalAs(UnmanagedType.IDispatch), In] object IntersectObject, AcExtendOption option);

		[DispId(15)]
		void AddVertex([In] int nIndex, [MarshalAs(UnmanagedType.Struct), In] object val);

		[DispId(16)]
		void RemoveVertex([In] int nIndex);

		/// <summary>
		/// One point goes in as a VARIANT, and four results come back through out parameters:
		/// whether it hit, a segment index, the point on that segment and an AcSectionSubItem
		/// value.
		/// </summary>
		[DispId(17)]
		void HitTest([MarshalAs(UnmanagedType.Struct), In] object varPtHit, out bool pHit, out int pSegmentIndex, out object pPtOnSegment, out AcSectionSubItem pSubItem);

		[DispId(18)]
		void CreateJog([MarshalAs(UnmanagedType.Struct), In] object varPt);

		/// <summary>
		/// pEntity crosses as an interface pointer (UnmanagedType.Interface), and the server fills
		/// the five out VARIANTs, one per kind of generated geometry, in the order boundary, fill,
		/// background, foreground and curve tangency.
		/// </summary>
		[DispId(20)]
		void GenerateSectionGeometry([MarshalAs(UnmanagedType.Interface), In] AcadEntity pEntity, out object pIntersectionBoundaryObjs, out object pIntersectionFillObjs, out object pBackgroudnObjs, out object pForegroudObjs, out object pCurveTangencyObjs);
	}
}
