using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.ColorSpace.Patterns;
using Mirilix.Types.Core.Clip;
using DradeZa.PDFGraphics.Rendering;

namespace DradeZa.PDFGraphics
{
	/// <summary>
	/// When writing a PDF we need to ask the graphics state to clone itself.
	/// Some types of clone op[erations are faster than others.
	/// If we need to clone to save the value--we need a _Value version, but if we don't, use the non-value version.
	/// </summary>
	public enum GSCloneEnum : int
	{
		/// <summary>
		/// The "Value" forms make a copy that can be kept; the others are faster.
		/// </summary>
		None,
		Value,
		Matrix,
		MatrixValue,
		MatrixwText,
		Full,
		FullwText
	}
}
