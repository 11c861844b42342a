namespace DradeZa.Util.Clipping
{
	/// <summary>
	/// An enum defining what type this vertex is.
	/// </summary>
	/// <remarks>
	/// This need to be marshaled by native code.
	/// </remarks>
	public enum VertexPathType : byte
	{
		/// <summary>
		/// Path is either start or moved to.
		/// </summary>
		Start = 0,

		/// <summary>
		/// Path is a line.
		/// </summary>
		Line = 1,

		/// <summary>
		/// Path is cubic or quadratic spline
		/// </summary>
		BezierSpline = 3,

		/// <summary>
		/// Path will close.
		/// </summary>
		Close = 129,

		// a probe point that belongs to no path (CloudPoint tests it with CheckInside)
		Control = 2,

		// flags of a probe point handed to CheckInside (HitTestPolygon); the polygon reads neither
		ForceAdd = 4,
		TestInside = 8,
	}
}
