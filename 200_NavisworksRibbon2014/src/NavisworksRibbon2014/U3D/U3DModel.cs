/*
 * Indexed triangle mesh filled by the geometry listener: vertices, triangles referring to vertices
 * by list index, and a world-space bounding box.
 */
using System.Collections.Generic;
using Mirilix.Core.NORTEVEX;
using NavisworksRibbon2014.U3D;

namespace NavisworksRibbon2014.U3D
{
	public class MeshTriangle
	{
		public int C1Index;
		public int C2Index;
		public int C3Index;

		public MeshTriangle(int c1Index, int c2Index, int c3Index)
		{
			C1Index = c1Index;
			C2Index = c2Index;
			C3Index = c3Index;
		}
	}

	public class Mesh
	{
		public List<BBVector3> Vertices = new List<BBVector3>();
		/// <summary>
		/// Starts inverted, with min at MaxValue and max at MinValue, so each Union can only widen
		/// it.
		/// </summary>
		public BBBoundingBox WorldBoundingBox = new BBBoundingBox(BBVector3.MaxValue, BBVector3.MinValue);
		public List<MeshTriangle> Triangles = new List<MeshTriangle>();
	}
}
