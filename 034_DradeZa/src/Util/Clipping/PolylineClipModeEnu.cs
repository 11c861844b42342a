namespace DradeZa.Util.Clipping
{
    /// <summary>
    /// This enum defines the clipping mode to use when clipping a polyLine with a polygon.
    /// </summary>
    public enum PolylineClipModeEnu
    {
        /// <summary>
        /// PolyLine intersection Polygon
        /// </summary>
        Intersection,

        /// <summary>
        /// Polyline subtraction Polygon
        /// </summary>
        Subtraction,
    };
}
