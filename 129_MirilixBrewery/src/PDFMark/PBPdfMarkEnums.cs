/*
 * Declares drawing and annotation options for PDF marks. Where PDF itself numbers an option, the
 * values follow it: line caps and joins 0–2, pattern types 1–2, shading types 1–7, and text render
 * modes 0–7 in the order of the Tr operator.
 */
using Mirilix.Core.Utilities;

namespace Mirilix.Brewery.PDFMark
{
	/// <summary>
	/// None is -1, so the named modes still number from Normal = 0.
	/// </summary>
	public enum ApBlendModeEnum
	{
		None = -1,
		Normal,
		Multiply,
		Screen,
		Overlay,
		Darken,
		Lighten,
		ColorDodge,
		ColorBurn,
		HardLight,
		SoftLight,
		Difference,
		Exclusion,
		Luminosity,
		Hue,
		Saturation,
		Color
	}


	public enum ApLineCapStyleEnu
	{
		Butt,
		Round,
		Square
	}


	public enum ApLineJoinStyleEnu
	{
		Miter,
		Round,
		Bevel
	}

	public enum ApPatternTypeEnum
	{
		Tiling = 1,
		Shading = 2
	}
	public enum ApShadingTypeEnum
	{
		FunctionBased = 1,
		Axial = 2,
		Radial = 3,
		FreeForm = 4,
		LatticeForm = 5,
		CoonsPatch = 6,
		TensorProduct = 7
	}

	public enum pdfIconName
	{
		Graph,
		Paperclip,
		PushPin,
		Tag
	}
	public enum pdfLinkType
	{
		Unknown = -1,
		URL,
		File,
		PDF,
		Page,
		View
	}
	public enum pdfTextAlign
	{
		Left,
		Center,
		Right
	}

	public enum PDFStreamEncodeEnu
	{
		None = 0,
		Str,
		Ascii,
		Hex
	}

	public enum ApTextRender
	{
		Fill = 0,
		Stroke,
		FillAndStroke,
		Neither,
		FillAndClip,
		StrokeAndClip,
		FillStrokeAndClip,
		Clip,
	}
}
