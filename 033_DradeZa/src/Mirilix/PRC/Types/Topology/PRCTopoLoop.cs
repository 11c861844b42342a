using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.PRC.Content.Data;
using Mirilix.Util._3D;
using DradeZa.Util;
using Mirilix.PRC.Types.Surface;

namespace Mirilix.PRC.Types.Topology
{
	/// <summary>
	/// Closed chain of coedges bounding a face; IsUVLoop stays true only while every coedge has a
	/// UV curve.
	/// </summary>
	public class PRCTopoLoop : APRCTopo
	{
		private PRCBaseTopology _BaseTopology;

		public PRCBaseTopology BaseTopology
		{
			get { return _BaseTopology; }
			private set { _BaseTopology = value; }
		}

		private byte _LoopOrientation;

		public byte LoopOrientation
		{
			get { return _LoopOrientation; }
			private set { _LoopOrientation = value; }
		}

		private uint _CoEdgeCount;

		public uint CoEdgeCount
		{
			get { return _CoEdgeCount; }
			private set { _CoEdgeCount = value; }
		}

		private PRCCoEdgeInLoop[] _CoEdges;

		public PRCCoEdgeInLoop[] CoEdges
		{
			get { return _CoEdges; }
			private set { _CoEdges = value; }
		}

		private bool _IsUVLoop;


		public bool IsUVLoop
		{
			get { return _IsUVLoop; }
			private set { _IsUVLoop = value; }
		}

		private PRCTopoFace _parentFace;

		public PRCTopoFace ParentFace
		{
			get { return _parentFace; }
			set { _parentFace = value; }
		}


		public PRCTopoLoop()
			: base(PRCConstants.PRC_TYPE_TOPO_Loop, true)
		{
			// Initially, we'll begin with assuming the loop is composed of uv curves and 
			// pass this upwards
			IsUVLoop = true;
		}

		internal static PRCTopoLoop ReadPRCTopoLoop(PRCReader pReader, PRCTopoContext pContext, bool readtype = true)
		{
			if(readtype && pReader.ReadUnsignedInteger("loop type") != PRCConstants.PRC_TYPE_TOPO_Loop)
				return null;

			// Base Access
			PRCTopoLoop loop = new PRCTopoLoop();
			pReader.Indent("TopoLoop");
			loop.BaseTopology = PRCBaseTopology.ReadPRCBaseTopology(pReader);

			// PHYSICALLY STORED
			loop.LoopOrientation = pReader.ReadCharacter("LoopOrientation");
			loop.CoEdgeCount = pReader.ReadUnsignedInteger("CoEdgeCount");

			LinkedList<PRCCoEdgeInLoop> listOfCoEdges = new LinkedList<PRCCoEdgeInLoop>();
			for(int i = 0; i < loop.CoEdgeCount; i++)
			{
				pReader.Indent("CoEdge[" + i + "]");
				PRCCoEdgeInLoop coedgeInloop = new PRCCoEdgeInLoop();
				coedgeInloop.NextCoEdge = PRCPtrTopology.ReadPRCPtrTopology(pReader, pContext, loop);
				coedgeInloop.NeighborIndex = pReader.ReadUnsignedInteger("NeighborIndex");
				// One coedge without a UV curve marks the whole loop as non-UV, which makes the
				// face skip the UV and normal path.
				loop.IsUVLoop &= coedgeInloop.NextCoEdge.IsUVCurve;
				
				// Coedges are kept in chain order: a coedge goes in front when the current first
				// one connects to it, and at the back when it connects to the current last one.
				if(listOfCoEdges.Count == 0)
					listOfCoEdges.AddFirst(coedgeInloop);
				else if(listOfCoEdges.First.Value.NextCoEdge.ConnectsTo(coedgeInloop, pContext.Tolerance))
					listOfCoEdges.AddFirst(coedgeInloop);
				else if(listOfCoEdges.Last.Value.NextCoEdge.ConnectedTo(coedgeInloop, pContext.Tolerance))
					listOfCoEdges.AddLast(coedgeInloop);
				else
				{
					pReader.WriteString("coedges don't connect");

					//Current fall-back position, simply throw the coedge on the bottom of the list
					listOfCoEdges.AddLast(coedgeInloop);
				}

				pReader.Dedent("CoEdge[" + i + "]");
			}
			loop.CoEdges = listOfCoEdges.ToArray();
			pReader.Dedent("TopoLoop");
			return loop;
		}


		// Create a point list for each coedge in the loop and join them end to end
		internal List<PRCVector3d> BuildLoopPoints(double pCreaseAngle, double pBoundingBoxMajor, APRCSurface pSurface)
		{
			List<PRCVector3d> pointsList = new List<PRCVector3d>();
			for(int i = 0; i < CoEdgeCount; i++)
			{
				PRCTopoCoEdge coedge = CoEdges[i].NextCoEdge;
				List<PRCVector3d> coedgePoints = coedge.BuildCoedgePoints(pCreaseAngle, pBoundingBoxMajor, pSurface);
				// The last point of each coedge is dropped because it repeats the first point of
				// the next coedge. For coedges of 4 and 3 points, the loop holds 3 + 2 = 5 points.
				pointsList.AddRange(coedgePoints.GetRange(0, coedgePoints.Count - 1));
			}
			// Orientation 0 reverses the loop direction, 1 keeps it, and 2 throws an exception.
			if(LoopOrientation == 0)
				pointsList.Reverse();
			else if(LoopOrientation == 2)
				throw new NotImplementedException("unknown loop orientation");
			return pointsList;
		}

		// Create a point list for each coedge in the loop and join them end to end
		// Each coedge is mapped to its mate in the mesh
		// If the mate's points are already in the mesh, they are reused (reversed when
		// the mate runs the other way); otherwise the coedge's own points are added
		internal List<int> AddLoopToMesh(MeshInformation meshInfo, double pCreaseAngle, double pBoundingBoxMajor, 
						APRCSurface pSurface, PRCTopoContext pContext)
		{
			List<int> pointIndexes = new List<int>();
			for(int i = 0; i < CoEdgeCount; i++)
			{
				PRCTopoCoEdge coedge = CoEdges[i].NextCoEdge;
				APRCTopo adjacentTopology; 
				PRCTopoCoEdge mateCoedge = null;
				List<int> coedgePointIndexes;  
			   
				// lookup adjacent coedge
				if(pContext.TopoReferenceDictionary.TryGetValue((int)CoEdges[i].NeighborIndex, out adjacentTopology))
				{
					mateCoedge = adjacentTopology as PRCTopoCoEdge;
					// A mate already in the mesh gives shared vertex indices, so both faces along
					// the edge use the same vertices and no crack appears.
					if(meshInfo.GetUVCurvePoints(mateCoedge, out coedgePointIndexes))
					{
						// reverse these points if the mateCoedge does not start where this coedge starts
						if(new Vector3PRCComparer(pContext.Tolerance).Equals(coedge.StartPointOfCurve(), mateCoedge.StartPointOfCurve()) == false)
							coedgePointIndexes.Reverse();
						pointIndexes.AddRange(coedgePointIndexes.GetRange(0, coedgePointIndexes.Count - 1));
						continue;
					}
				}

				// Add the points for this coedge
				List<int> localPointIndexes = coedge.AddCoedgeToMesh(
					meshInfo, pCreaseAngle, pBoundingBoxMajor, pSurface, mateCoedge);
				pointIndexes.AddRange(localPointIndexes.GetRange(0, localPointIndexes.Count - 1));
			}
			if(LoopOrientation == 0)
				pointIndexes.Reverse();
			else if(LoopOrientation == 2)
				throw new NotImplementedException("unknown loop orientation");
			return pointIndexes;
		}

		internal List<PositionNormalUV> BuildLoopPointsUVandNormal(MeshInformation meshInfo,
															double pCreaseAngle, double pBoundingBoxMajor,
															APRCSurface pSurface, PRCTopoContext pContext)
		{
			// Returns null for a non-UV loop; callers check IsUVLoop first.
			if(IsUVLoop == false)
				return null;
			
			List<PositionNormalUV> pointList = new List<PositionNormalUV>();
			for(int i = 0; i < CoEdgeCount; i++)
			{
				PRCTopoCoEdge coedge = CoEdges[i].NextCoEdge;
				APRCTopo adjacentTopology;
				
				PRCTopoCoEdge mateCoedge = null;
				if(pContext.TopoReferenceDictionary.TryGetValue((int) CoEdges[i].NeighborIndex, out adjacentTopology))
				{
					mateCoedge = adjacentTopology as PRCTopoCoEdge;
				}
				List<PositionNormalUV> coedgePoints = coedge.BuildCoedgePointsUVandNormal(meshInfo, pCreaseAngle, pBoundingBoxMajor, pSurface, mateCoedge);
				pointList.AddRange(coedgePoints.GetRange(0, coedgePoints.Count - 1));
			}
			if(LoopOrientation == 0)
				pointList.Reverse();
			else if(LoopOrientation == 2)
				throw new NotImplementedException("unknown loop orientation");
			return pointList;
		}
	}
}
