/*
 * Declares the properties that govern how section geometry is produced and styled, bound to a dual
 * COM interface by its IID. It has no base interface, so its first member takes the first slot
 * after those of IDispatch. The properties fall into groups by DispId range: generation and
 * destination (1–4), intersection boundary (20–26), intersection fill (27–39), background lines
 * (51–58), foreground lines (59–68) and curve tangency lines (69–75). Each of the five drawing
 * groups carries its own color, layer, linetype, linetype scale, plot style and lineweight, and
 * IAcadSectionTypeSettings2 extends this layout.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Mirilix.Interop.acad
{
    [Guid("30B3E137-B298-4087-930B-C5C6EC24B47D")]
    [ComImport]
    [TypeLibType(4160)]
    public interface IAcadSectionTypeSettings
    {
        AcSectionGeneration GenerationOptions { [DispId(1)] get; [DispId(1)] set; }

		/// <summary>
		/// SourceObjects and DestinationBlock have no MarshalAs, but object still marshals as a
		/// VARIANT by default in a COM interface, so both travel the same way as the
		/// Struct-marshaled points elsewhere.
		/// </summary>
		object SourceObjects { [DispId(2)] get; [DispId(2)] set; }

		object DestinationBlock { [DispId(3)] get; [DispId(3)] set; }

		string DestinationFile { [DispId(4)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(4)] set; }

		/// <summary>
		/// Colors are exchanged as AcadAcCmColor COM objects rather than as values, and the setter
		/// has no In attribute, unlike the string and numeric setters.
		/// </summary>
		AcadAcCmColor IntersectionBoundaryColor { [DispId(20)] get; [DispId(20)] set; }

		string IntersectionBoundaryLayer { [DispId(21)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(21)] set; }

		string IntersectionBoundaryLinetype { [DispId(22)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(22)] set; }

		double IntersectionBoundaryLinetypeScale { [DispId(23)] get; [param: In] [DispId(23)] set; }

		string IntersectionBoundaryPlotStyleName { [DispId(24)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(24)] set; }

		ACAD_LWEIGHT IntersectionBoundaryLineweight { [DispId(25)] get; [param: In] [DispId(25)] set; }

		bool IntersectionBoundaryDivisionLines { [DispId(26)] get; [param: In] [DispId(26)] set; }

		bool IntersectionFillVisible { [DispId(27)] get; [param: In] [DispId(27)] set; }

		/// <summary>
		/// The fill's hatch is described by a pattern-type enum together with a pattern name, an
		/// angle, a scale and a spacing, all of them separate properties.
		/// </summary>
		AcPatternType IntersectionFillHatchPatternType { [DispId(28)] get; [DispId(28)] set; }

		string IntersectionFillHatchPatternName { [DispId(29)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(29)] set; }

		double IntersectionFillHatchAngle { [DispId(30)] get; [param: In] [DispId(30)] set; }

		double IntersectionFillHatchScale { [DispId(31)] get; [param: In] [DispId(31)] set; }

		double IntersectionFillHatchSpacing { [DispId(32)] get; [param: In] [DispId(32)] set; }

		AcadAcCmColor IntersectionFillColor { [DispId(33)] get; [DispId(33)] set; }

		string IntersectionFillLayer { [DispId(34)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(34)] set; }

		string IntersectionFillLinetype { [DispId(35)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(35)] set; }

		double IntersectionFillLinetypeScale { [DispId(36)] get; [param: In] [DispId(36)] set; }

		string IntersectionFillPlotStyleName { [DispId(37)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(37)] set; }

		ACAD_LWEIGHT IntersectionFillLineweight { [DispId(38)] get; [param: In] [DispId(38)] set; }

		int IntersectionFillFaceTransparency { [DispId(39)] get; [param: In] [DispId(39)] set; }

		bool BackgroundLinesVisible { [DispId(51)] get; [param: In] [DispId(51)] set; }

		/// <summary>
		/// The background and foreground line groups both pair a Visible flag with a HiddenLine
		/// flag, while the curve tangency group has only Visible.
		/// </summary>
		bool BackgroundLinesHiddenLine { [DispId(52)] get; [param: In] [DispId(52)] set; }

		AcadAcCmColor BackgroundLinesColor { [DispId(53)] get; [DispId(53)] set; }

		string BackgroundLinesLayer { [DispId(54)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(54)] set; }

		string BackgroundLinesLinetype { [DispId(55)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(55)] set; }

		double BackgroundLinesLinetypeScale { [DispId(56)] get; [param: In] [DispId(56)] set; }

		string BackgroundLinesPlotStyleName { [DispId(57)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(57)] set; }

		ACAD_LWEIGHT BackgroundLinesLineweight { [DispId(58)] get; [param: In] [DispId(58)] set; }

        bool ForegroundLinesVisible { [DispId(59)] get; [param: In] [DispId(59)] set; }

		bool ForegroundLinesHiddenLine { [DispId(60)] get; [param: In] [DispId(60)] set; }

		AcadAcCmColor ForegroundLinesColor { [DispId(61)] get; [DispId(61)] set; }

		string ForegroundLinesLayer { [DispId(62)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(62)] set; }

		string ForegroundLinesLinetype { [DispId(63)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(63)] set; }

		double ForegroundLinesLinetypeScale { [DispId(64)] get; [param: In] [DispId(64)] set; }

		string ForegroundLinesPlotStyleName { [DispId(65)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(65)] set; }

		ACAD_LWEIGHT ForegroundLinesLineweight { [DispId(66)] get; [param: In] [DispId(66)] set; }

		/// <summary>
		/// Foreground lines have separate face and edge transparency values, the fill has a face
		/// value only, and background lines have none; all of them are plain int and are not
		/// range-checked here.
		/// </summary>
		int ForegroundLinesFaceTransparency { [DispId(67)] get; [param: In] [DispId(67)] set; }

		int ForegroundLinesEdgeTransparency { [DispId(68)] get; [param: In] [DispId(68)] set; }

		bool CurveTangencyLinesVisible { [DispId(69)] get; [param: In] [DispId(69)] set; }

		AcadAcCmColor CurveTangencyLinesColor { [DispId(70)] get; [DispId(70)] set; }

		string CurveTangencyLinesLayer { [DispId(71)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(71)] set; }

		string CurveTangencyLinesLinetype { [DispId(72)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(72)] set; }

		double CurveTangencyLinesLinetypeScale { [DispId(73)] get; [param: In] [DispId(73)] set; }

		string CurveTangencyLinesPlotStyleName { [DispId(74)] get; [param: MarshalAs(UnmanagedType.BStr), In] [DispId(74)] set; }

		ACAD_LWEIGHT CurveTangencyLinesLineweight { [DispId(75)] get; [param: In] [DispId(75)] set; }
	}
}
