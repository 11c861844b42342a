/*
 * Reads a topological edge from a PRC stream and turns it into a polyline of points and then into
 * mesh vertex indices. The reader fills in the curve, the two end vertices and an optional
 * tolerance in stream order. CreatePointList samples the curve and pins its two ends to the
 * vertices. AddEdgeToMesh stores the resulting indices in the MeshInformation, so a later call for
 * the same edge gets those indices back instead of adding the vertices again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.PRC.Content.Data;
using DradeZa.PDFGraphics3D;
using SlimDX;
using DradeZa.Annotations;
using SlimDX.Direct3D9;
using SlimDX.Windows;
using Mirilix.PRC.Types.ASM.Model;
using Mirilix.Util._3D;
using DradeZa.Util;

namespace Mirilix.PRC.Types.Topology
{
	public class PRCTopoEdge : APRCTopo
	{
		private PRCTopoWireEdge _Curve;

		public PRCTopoWireEdge Curve
		{
			get { return _Curve; }
			private set { _Curve = value; }
		}

		private PRCVector3d _StartVertex;

		public PRCVector3d StartVertex
		{
			get { return _StartVertex; }
			private set { _StartVertex = value; }
		}

		private PRCVector3d _EndVertex;

		public PRCVector3d EndVertex
		{
			get { return _EndVertex; }
			private set { _EndVertex = value; }
		}

		/// <summary>
		/// Null when the stream's HasTolerance flag is false; when set, CreatePointList passes it
		/// to the curve in place of the caller's crease angle.
		/// </summary>
		private double? _Tolerance;

		public double? Tolerance
		{
			get { return _Tolerance; }
			private set { _Tolerance = value; }
		}

		public PRCTopoEdge()
			: base(PRCConstants.PRC_TYPE_TOPO_Edge, true) { }

		internal static PRCTopoEdge ReadPRCTopoEdge(PRCReader pReader, PRCTopoContext pContext, bool readtype = true)
		{
			// With readtype false the caller has already consumed the type tag; a mismatched tag
			// returns null after reading only that tag.
			if(readtype && pReader.ReadUnsignedInteger("edge type") != PRCConstants.PRC_TYPE_TOPO_Edge)
				return null;

			pReader.Indent("TopoEdge");
			PRCTopoEdge edge = new PRCTopoEdge();

			// The wire curve, the start and end vertex pointers and the tolerance must be read in
			// this order because they follow one another in the stream.
			edge.Curve = PRCTopoWireEdge.ReadPRCTopoWireEdge(pReader, pContext, false);

			APRCTopo start = PRCPtrTopology.ReadPRCUnknownPtrTopology(pReader, pContext);
			APRCTopo end = PRCPtrTopology.ReadPRCUnknownPtrTopology(pReader, pContext);

			bool hasTolerance = pReader.ReadBoolean("HasTolerance");
			if(hasTolerance)
				edge.Tolerance = pReader.ReadDouble("Tolerance");

			// if start is null, then we need to grab our vertexes from the 
			// curve
			if(start != null)
				if(start is PRCTopoUniqueVertex)
					edge.StartVertex = ((PRCTopoUniqueVertex)start).Position;
				else
					edge.StartVertex = ((PRCTopoMultipleVertex)start).Position;
			else
				edge.StartVertex = edge.Curve.StartPointOfCurve();
			// if end is null, then we need to grab our vertexes from the 
			// curve
			if(end != null)
				if(end is PRCTopoUniqueVertex)
					edge.EndVertex = ((PRCTopoUniqueVertex)end).Position;
				else
					edge.EndVertex = ((PRCTopoMultipleVertex)end).Position;
			else
				edge.EndVertex = edge.Curve.EndPointOfCurve();

			pReader.WriteString("StartVertex: " + edge.StartVertex);
			pReader.WriteString("EndVertex: " + edge.EndVertex);

			pReader.Dedent("TopoEdge");

			return edge;
		}

		internal APart3D BuildPart(Part3DData pData)
		{
			throw new NotImplementedException("topoedge.buildpart");
		}

		internal List<PRCVector3d> CreatePointList(double pCreaseAngle, double pBoundingBoxMajor)
		{
			if(Tolerance.HasValue)
				pCreaseAngle = Tolerance.Value;
			List<PRCVector3d> pointList = this.Curve.BuildCurvePoints(pCreaseAngle, pBoundingBoxMajor);
			// An empty sample list still yields a two-point straight segment from the start vertex
			// to the end vertex.
			if(pointList.Count == 0)
			{
				pointList = new List<PRCVector3d>(2);
				pointList.Add(this.StartVertex);
				pointList.Add(this.EndVertex);
				return pointList;
			}
			// Overwriting the ends makes adjacent edges share exact vertex positions; for five
			// samples only indices 0 and 4 are replaced, and the inner three stay as the curve
			// produced them.
			pointList[0] = this.StartVertex;
			pointList[pointList.Count - 1] = this.EndVertex;
			return pointList;
		}

		internal List<int> AddEdgeToMesh(MeshInformation meshInfo, double pCreaseAngle, double pBoundingBoxMajor)
		{
			List<int> pointIndexes;
			// When the mesh already reports points for this edge, those indices are returned
			// unchanged and no vertices are added.
			if(meshInfo.GetEdgePoints(this, out pointIndexes))
				return pointIndexes;

			pointIndexes = new List<int>();

			List<PRCVector3d> pointList = CreatePointList(pCreaseAngle, pBoundingBoxMajor);
			for(int i = 0; i < pointList.Count; i++)
			{
				pointIndexes.Add(meshInfo.AddVertex(pointList[i]));
			}
			meshInfo.SetEdgePoints(this, pointIndexes);
			return pointIndexes;
		}
	}
}
