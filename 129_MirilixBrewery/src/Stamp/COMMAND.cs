namespace Mirilix.Brewery.Stamp
{
	/// <summary>
	/// Command names of the line and box elements, drawn by TSCommand.
	/// </summary>
	public class COMMAND
	{
		public const string SET_LINEWIDTH = "PenWidth";
		public const string SET_LINECAP   = "LineCap";
		public const string RGB_STROKE    = "StrokeColor";
		public const string MOVETO        = "Point1";
		public const string LINETO        = "LineTo";

		/// <summary>
		/// Strokes the path drawn so far, with highlight marks when the element is highlighted.
		/// </summary>
		public const string HIGHLIGHT_STROKE_COLOR = "HighLighted";

		/// <summary>
		/// The stamp's box: x, y, width, height.
		/// </summary>
		public const string RECTANGLE     = "Box";
	}
}
