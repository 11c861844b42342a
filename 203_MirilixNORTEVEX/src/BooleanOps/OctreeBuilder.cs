namespace Mirilix.NORTEVEX.BooleanOps
{
	/// <summary>
	/// Builds an <see cref="Octree{T}"/> for a given type T.
	/// </summary>
	public class OctreeBuilder
	{
		/// <summary>
		/// Creates an octree from a set of vectors.
		/// </summary>
		/// <param name="pItems">The vectors.</param>
		/// <returns>The octree.</returns>
		public static Octree<BBVector3> Create(System.Collections.Generic.IEnumerable<BBVector3> pItems)
		{
			Octree<BBVector3> o = new Octree<BBVector3>(
				pItems,
				(a) => a,
				(a) => a,
				(a, b) => BBVector3.Minimize(a, b.Minimum) == b.Minimum &&
					BBVector3.Maximize(a, b.Maximum) == b.Maximum,
				(a, b, c) => BBVector3.Distance(a, b) <= c
				);
			return o;
		}

		/// <summary>
		/// Creates an octree from a set of edges.
		/// </summary>
		/// <param name="pItems">The edges.</param>
		/// <returns>The octree.</returns>
		public static Octree<Edge> Create(System.Collections.Generic.IEnumerable<Edge> pItems)
		{
			Octree<Edge> o = new Octree<Edge>(
				pItems,
				(a) => a.BBMinimum,
				(a) => a.BBMaximum,
				(a, b) => a.Ray.Intersect(b, 0, 1),
				(a, b, c) => a.DistanceTo(b) <= c
				);
			return o;
		}

		/// <summary>
		/// Creates an octree from a set of vertices.
		/// </summary>
		/// <param name="pItems">The vertices.</param>
		/// <returns>The octree.</returns>
		public static Octree<Vertex> Create(System.Collections.Generic.IEnumerable<Vertex> pItems)
		{
			// A vertex is indexed by its Position alone, so its minimum and maximum bounds
			// coincide.
			Octree<Vertex> o = new Octree<Vertex>(
				pItems,
				(a) => a.Position,
				(a) => a.Position,
				(a, b) => BBVector3.Minimize(a.Position, b.Minimum) == b.Minimum &&
					BBVector3.Maximize(a.Position, b.Maximum) == b.Maximum,
				(a, b, c) => BBVector3.Distance(a.Position, b) <= c
				);
			return o;
		}
	}
}
