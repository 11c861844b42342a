/*
 * Extends the section-type settings with one more flag under its own IID. A C# cast to this
 * interface asks the COM object for it through QueryInterface, so a caller can try it with as and
 * fall back to IAcadSectionTypeSettings when the result is null. Every base property is declared
 * again with new, with the same type, the same DispId and in the same order as in
 * IAcadSectionTypeSettings, because a derived ComImport interface gets no slots from its base. The
 * only new member comes after all of them.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Mirilix.Interop.acad
{
    [Guid("4C37F08E-7CA8-403B-BCBC-43CE57784FE8")]
    [ComImport]
    [TypeLibType(4160)]
    public interface IAcadSectionTypeSettings2 : IAcadSectionTypeSettings
    {
        /// <summary>
        /// The redeclared members begin here and must keep the base interface's exact order, since
        /// slot n here has to reach the same native function as slot n there.
        /// </summary>
        new AcSectionGeneration GenerationOptions { [DispId(1)] get; [DispId(1)] set; }

		new object SourceObjects { [DispId(2)] get; [DispId(2)] set; }

		new object DestinationBlock { [DispId(3)] get; [DispId(3)] set; }

		new string DestinationFile { [DispId(4)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(4)] set; }

		new AcadAcCmColor IntersectionBoundaryColor { [DispId(20)] get; [DispId(20)] set; }

		new string IntersectionBoundaryLayer { [DispId(21)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(21)] set; }

		new string IntersectionBoundaryLinetype { [DispId(22)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(22)] set; }

		new double IntersectionBoundaryLinetypeScale { [DispId(23)] get; [param: In] [DispId(23)] set; }

		new string IntersectionBoundaryPlotStyleName { [DispId(24)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(24)] set; }

		new ACAD_LWEIGHT IntersectionBoundaryLineweight { [DispId(25)] get; [param: In] [DispId(25)] set; }

		new bool IntersectionBoundaryDivisionLines { [DispId(26)] get; [param: In] [DispId(26)] set; }

		/// <summary>
		/// IntersectionFillVisible (27) sits right after the boundary members, so the fill group
		/// spans DispIds 27 to 39 in both interfaces.
		/// </summary>
		new bool IntersectionFillVisible { [DispId(27)] get; [param: In] [DispId(27)] set; }

		new AcPatternType IntersectionFillHatchPatternType { [DispId(28)] get; [DispId(28)] set; }

		new string IntersectionFillHatchPatternName { [DispId(29)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(29)] set; }

		new double IntersectionFillHatchAngle { [DispId(30)] get; [param: In] [DispId(30)] set; }

		new double IntersectionFillHatchScale { [DispId(31)] get; [param: In] [DispId(31)] set; }

		new double IntersectionFillHatchSpacing { [DispId(32)] get; [param: In] [DispId(32)] set; }

		new AcadAcCmColor IntersectionFillColor { [DispId(33)] get; [DispId(33)] set; }

		new string IntersectionFillLayer { [DispId(34)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(34)] set; }

		new string IntersectionFillLinetype { [DispId(35)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(35)] set; }

		new double IntersectionFillLinetypeScale { [DispId(36)] get; [param: In] [DispId(36)] set; }

		new string IntersectionFillPlotStyleName { [DispId(37)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(37)] set; }

		new ACAD_LWEIGHT IntersectionFillLineweight { [DispId(38)] get; [param: In] [DispId(38)] set; }

		new int IntersectionFillFaceTransparency { [DispId(39)] get; [param: In] [DispId(39)] set; }

		/// <summary>
		/// The background group runs from 51 to 58 with no transparency member, whereas the
		/// foreground group that follows has both face and edge transparency.
		/// </summary>
		new bool BackgroundLinesVisible { [DispId(51)] get; [param: In] [DispId(51)] set; }

		new bool BackgroundLinesHiddenLine { [DispId(52)] get; [param: In] [DispId(52)] set; }

		new AcadAcCmColor BackgroundLinesColor { [DispId(53)] get; [DispId(53)] set; }

		new string BackgroundLinesLayer { [DispId(54)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(54)] set; }

		new string BackgroundLinesLinetype { [DispId(55)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(55)] set; }

		new double BackgroundLinesLinetypeScale { [DispId(56)] get; [param: In] [DispId(56)] set; }

		new string BackgroundLinesPlotStyleName { [DispId(57)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(57)] set; }

		new ACAD_LWEIGHT BackgroundLinesLineweight { [DispId(58)] get; [param: In] [DispId(58)] set; }

		new bool ForegroundLinesVisible { [DispId(59)] get; [param: In] [DispId(59)] set; }

		new bool ForegroundLinesHiddenLine { [DispId(60)] get; [param: In] [DispId(60)] set; }

		new AcadAcCmColor ForegroundLinesColor { [DispId(61)] get; [DispId(61)] set; }

		new string ForegroundLinesLayer { [DispId(62)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(62)] set; }

		new string ForegroundLinesLinetype { [DispId(63)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(63)] set; }

		new double ForegroundLinesLinetypeScale { [DispId(64)] get; [param: In] [DispId(64)] set; }

		new string ForegroundLinesPlotStyleName { [DispId(65)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(65)] set; }

		new ACAD_LWEIGHT ForegroundLinesLineweight { [DispId(66)] get; [param: In] [DispId(66)] set; }

		new int ForegroundLinesFaceTransparency { [DispId(67)] get; [param: In] [DispId(67)] set; }

		new int ForegroundLinesEdgeTransparency { [DispId(68)] get; [param: In] [DispId(68)] set; }

		/// <summary>
		/// The curve tangency group has a Visible flag but, unlike the background and foreground
		/// groups, no HiddenLine flag.
		/// </summary>
		new bool CurveTangencyLinesVisible { [DispId(69)] get; [param: In] [DispId(69)] set; }

		new AcadAcCmColor CurveTangencyLinesColor { [DispId(70)] get; [DispId(70)] set; }

		new string CurveTangencyLinesLayer { [DispId(71)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(71)] set; }

		new string CurveTangencyLinesLinetype { [DispId(72)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(72)] set; }

		new double CurveTangencyLinesLinetypeScale { [DispId(73)] get; [param: In] [DispId(73)] set; }

		new string CurveTangencyLinesPlotStyleName { [DispId(74)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(74)] set; }

		new ACAD_LWEIGHT CurveTangencyLinesLineweight { [DispId(75)] get; [param: In] [DispId(75)] set; }

		/// <summary>
		/// This is the only addition, and it is placed last so that every inherited slot stays
		/// where the base interface puts it. It gives the boundary group the visibility flag that
		/// the base interface lacks, while the fill, background, foreground and curve tangency
		/// groups already have one there.
		/// </summary>
		bool IntersectionBoundaryVisible { [DispId(111)] get; [param: In] [DispId(111)] set; }
	}
}
