namespace Mirilix.Brewery.Stamp
{
	/// <summary>
	/// Command names of the pen style and rectangle elements. TSCommand draws each name; the
	/// names are the ones the path elements write for the same step (pen, colours, start
	/// position, fill, close), so one name always draws the same way.
	/// </summary>
	public class CMD
	{
		public const string PENWIDTH      = "PenWidth";
		public const string LINECAP       = "LineCap";
		public const string LINEJOIN      = "LineJoin";
		public const string STROKECOLOR   = "StrokeColor";
		public const string FILLCOLOR     = "FillColor";
		public const string GRAPHICSSTATE = "GraphicsState";

		/// <summary>
		/// Axial gradient: x1 y1 x2 y2, the two RGB colours (0..1) and the outline flag.
		/// </summary>
		public const string GRADIENT      = "gradient";

		/// <summary>
		/// Moves the current point to the rectangle's corner (x, y).
		/// </summary>
		public const string DRAWRECTANGLE = "Position";

		/// <summary>
		/// Adds the rectangle x, y, width, height to the path.
		/// </summary>
		public const string RECTANGLE2    = "Rectangle";

		/// <summary>
		/// Strokes the path; the data says whether the path is closed first.
		/// </summary>
		public const string RECTOUTLINE   = "Close";

		/// <summary>
		/// Fills the path; the first value says whether its outline is stroked too.
		/// </summary>
		public const string FILLRECTANGLE = "Fill";
	}
}
