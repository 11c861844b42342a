namespace DradeZa.Util.Clipping
{
    /// <summary>
    /// This enum defines the clipping mode to use when clipping a polygon.
    /// </summary>
    /// <remarks>
    /// Image of clipping rules:  https://en.wikipedia.org/wiki/Set_operations_(geometry)
    /// </remarks>
    public enum PolygonClipModeEnu
    {
        /// <summary>
        /// A-Polygon union with B-Polygon
        /// </summary>
        Union,

        /// <summary>
        /// A-Polygon intersection B-Polygon
        /// </summary>
        Intersection,

        /// <summary>
        /// A-Polygon subtraction B-Polygon
        /// </summary>
        AMinusB,

        /// <summary>
        /// B-Polygon subtraction A-Polygon
        /// </summary>
        BMinusA
    };
}
