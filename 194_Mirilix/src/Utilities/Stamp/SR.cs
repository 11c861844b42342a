namespace Mirilix.Utilities.Stamp
{
    /// <summary>
    /// Names and default data of the ellipse's commands, its XML element and attributes, and the
    /// words of its description.
    /// </summary>
    internal static class SR
    {
        // command names (TSCommand.TSChannelWrite draws them)
        public const string STR_START = "MoveTo";
        public const string STR_CURVE_TO = "CurveTo";
        public const string STR_PEN_WIDTH = "PenWidth";
        public const string STR_PEN_COLOR = "StrokeColor";
        public const string STR_PEN_BACK_COLOR = "PenBackColor";
        public const string STR_FILL_COLOR = "FillColor";
        public const string STR_GRADIENT = "Gradient";
        public const string STR_FILL = "Fill";
        public const string STR_STROKE = "Stroke";

        // default data: pen width 1, black pen, white back and fill colour, a black to white
        // gradient (start x y, end x y, start RGB, end RGB, outline)
        public const string STR_TSELLIPSE_PENWIDTH = "1";
        public const string STR_TSELLIPSE_PENCOLOR = "0.0000 0.0000 0.0000";
        public const string STR_TSELLIPSE_PENBACKCOLOR = "1.0000 1.0000 1.0000";
        public const string STR_TSELLIPSE_FILLCOLOR = "1.0000 1.0000 1.0000";
        public const string STR_TSELLIPSE_GRADIENT = "0.0000 0.0000 0.0000 0.0000 0.0000 0.0000 0.0000 1.0000 1.0000 1.0000 False";
        // appended to the outline flag of the fill command; the stroke closes the ellipse
        public const string STR_OUTLINE_COMMAND = "";
        public const string STR_STROKE_COMMAND = "True";

        // XML
        public const string STR_TSELLIPSE_TYPE = TSObject.HL_ELLIPSE;
        public const string STR_TSOBJECT_INDEX = "Index";
        public const string STR_TSCOMMAND = "Command";
        public const string STR_TSELLIPSE_FILL = "Fill";
        public const string STR_TSELLIPSE_OUTLINE = "Outline";

        // description
        public const string STR_CENTER = "Center ";
        public const string STR_DIVIDE = ", ";
        public const string STR_WIDTH = " Width:";
        public const string STR_HEIGHT = " Height:";
    }
}
