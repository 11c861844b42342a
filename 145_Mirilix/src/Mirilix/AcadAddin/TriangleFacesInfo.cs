/*
 * Pairs a list of 3D points with a list of integer indexes.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;

namespace Mirilix.AcadAddin
{
	public class TriangleFacesInfo
	{
		private List<Point3d> _vertices;
		public List<int> _indexes;

		public TriangleFacesInfo()
		{
			this._vertices = new List<Point3d>();
			this._indexes = new List<int>();
		}

		/// <summary>
		/// Keeps references to the caller's lists, so later changes to them show through Vertices
		/// and Indexes.
		/// </summary>
		public TriangleFacesInfo(List<Point3d> vertices, List<int> indexes)
		{
			this._vertices = vertices;
			this._indexes = indexes;
		}

		public List<Point3d> Vertices { get { return this._vertices; } }
		public List<int> Indexes { get { return this._indexes; } }
	}
}
