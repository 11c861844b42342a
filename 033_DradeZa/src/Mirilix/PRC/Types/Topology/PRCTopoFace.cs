/*
 * Holds a face read from a PRC stream, with its surface, optional trimmed UV domain, tolerance and
 * boundary loops, and hands these to the loop and surface code for point building and meshing.
 * ReadPRCTopoFace fills the fields in stream order. The owning shell must then be attached through
 * SetParentShell, because the Tolerance fallback and every loop-building method reach through
 * Shell and its Connex. Each loop method passes Tolerance / 10 as the crease angle and the context
 * Grandularity / 20 as the size value to every PRCTopoLoop. BuildPart draws the resulting loop
 * points as closed line segments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.PRC.Content.Data;
using DradeZa.Annotations;
using SlimDX;
using SlimDX.Direct3D9;
using Mirilix.Util.Properties;
using DradeZa.PDFGraphics3D;
using Mirilix.PRC.Types.Topology.Faces;
using Mirilix.Util._3D;
using DradeZa.Util;

namespace Mirilix.PRC.Types.Topology
{
	public class PRCTopoFace : APRCTopo
	{
		private bool _HasTolerance;
		private double _Tolerance;
		private PRCBaseTopology _BaseTopology;

		public PRCBaseTopology BaseTopology
		{
			get { return _BaseTopology; }
			private set { _BaseTopology = value; }
		}

		private Surface.APRCSurface _Surface;

		public Surface.APRCSurface Surface
		{
			get { return _Surface; }
			private set { _Surface = value; }
		}

		private bool _SurfaceIsTrimmed;

		public bool SurfaceIsTrimmed
		{
			get { return _SurfaceIsTrimmed; }
			private set { _SurfaceIsTrimmed = value; }
		}

		private UVPair _DomainMin;

		public UVPair DomainMin
		{
			get { return _DomainMin; }
			private set { _DomainMin = value; }
		}

		private UVPair _DomainMax;

		public UVPair DomainMax
		{
			get { return _DomainMax; }
			private set { _DomainMax = value; }
		}

		private UInt32 _LoopCount;

		public UInt32 LoopCount
		{
			get { return _LoopCount; }
			private set { _LoopCount = value; }
		}

		private int _OuterLoopIndex;

		public int OuterLoopIndex
		{
			get { return _OuterLoopIndex; }
			private set { _OuterLoopIndex = value; }
		}

		private PRCTopoLoop[] _Loops;

		public PRCTopoLoop[] Loops
		{
			get { return _Loops; }
			private set { _Loops = value; }
		}

		/// <summary>
		/// Falls back to the shell's BoundingBoxMajor when the stream gave no tolerance, so this
		/// getter needs the parent shell to be set.
		/// </summary>
		public double Tolerance
		{
			get
			{
				if(_HasTolerance)
					return _Tolerance;
				return Shell.BoundingBoxMajor();
			}
		}

		private PRCTopoShell _Shell;

		public PRCTopoShell Shell
		{
			get { return _Shell; }
			private set { _Shell = value; }
		}

		public PRCTopoFace()
			: base(PRCConstants.PRC_TYPE_TOPO_Face, false) { }

		public PRCTopoFace(Surface.APRCSurface pSurface, PRCContentCompressedAnaFace pBoundary, double pTolerance)
			: base(PRCConstants.PRC_TYPE_TOPO_Face, false)
		{
			this.BaseTopology = null;

			this.Surface = pSurface;            
			this.SurfaceIsTrimmed = pBoundary.IsTrimmed;
			this._HasTolerance = true;
			this._Tolerance = pTolerance;
			LoopCount = (uint) pBoundary.TrimLoops.Length;
		}


		internal static PRCTopoFace ReadPRCTopoFace(PRCReader pReader, PRCTopoContext pContext, bool readtype = true)
		{
			if(readtype && pReader.ReadUnsignedInteger(null) != PRCConstants.PRC_TYPE_TOPO_Face)
				return null;

			pReader.Indent("TopoFace");
			PRCTopoFace face = new PRCTopoFace();

			face.BaseTopology = PRCBaseTopology.ReadPRCBaseTopology(pReader);

			face.Surface = Mirilix.PRC.Types.Surface.PRCPtrSurface.ReadPRCPtrSurface(pReader, pContext).GetAsPRCSurface(pContext);
			face.SurfaceIsTrimmed = pReader.ReadBoolean("SurfaceIsTrimmed");
			// DomainMin and DomainMax are only present in the stream for trimmed faces; otherwise
			// they keep their default values.
			if(face.SurfaceIsTrimmed)
			{
				UVPair min = new UVPair();
				min.U = pReader.ReadDouble("DomainMinX");
				min.V = pReader.ReadDouble("DomainMinY");
				face.DomainMin = min;

				UVPair max = new UVPair();
				max.U = pReader.ReadDouble("DomainMaxX");
				max.V = pReader.ReadDouble("DomainMaxY");
				face.DomainMax = max;
			}

			face._HasTolerance = pReader.ReadBoolean("HasTolerance");
			if(face._HasTolerance)
				face._Tolerance = pReader.ReadDouble("Tolerance");

			face.LoopCount = pReader.ReadUnsignedInteger("LoopCount");
			face.OuterLoopIndex = pReader.ReadInteger("OuterLoopIndex");

			List<PRCTopoLoop> loops = new List<PRCTopoLoop>();
			// Each loop is read as a pointer with this face passed as its parent; LoopCount from
			// the stream sets how many follow.
			for(int i = 0; i < face.LoopCount; i++)
			{
				loops.Add(PRCPtrTopology.ReadPRCPtrTopology(pReader, pContext, face));
			}
			face.Loops = loops.ToArray();

			pReader.Dedent("TopoFace");
			return face;
		}

		/// <summary>
		/// Called from PRCFaceInShell while the shell is being read, before any meshing or
		/// tolerance lookup uses Shell.
		/// </summary>
		internal void SetParentShell(PRCTopoShell pShell)
		{
			this.Shell = pShell;
		}

		internal void AddToMesh(MeshInformation meshInfo, int shaderIndex, bool orientation = true)
		{
			this.Surface.AddToMesh(meshInfo, shaderIndex, orientation, this);
		}

		internal List<List<PRCVector3d>> BuildLoopPoints()
		{
			List<List<PRCVector3d>> pointsList = new List<List<PRCVector3d>>((int) LoopCount);
			for(int i = 0; i < LoopCount; i++)
			{
				// The same divisors are used in AddLoopsToMesh and TryPointUVandNormalList, so all
				// three paths pass identical sampling values to the loops.
				pointsList.Add(Loops[i].BuildLoopPoints(Tolerance / 10, Shell.Connex.CyrariaData.Context.Grandularity / 20, this.Surface));
			}
			return pointsList;
		}

		internal List<List<int>> AddLoopsToMesh(MeshInformation meshInfo)
		{
			List<List<int>> pointList = new List<List<int>>((int) LoopCount);
			for(int i = 0; i < LoopCount; i++)
			{
				pointList.Add(Loops[i].AddLoopToMesh(meshInfo, Tolerance / 10, Shell.Connex.CyrariaData.Context.Grandularity / 20, this.Surface, Shell.Connex.CyrariaData.Context));
			}
			return pointList;
		}

		/// <summary>
		/// Returns false at the first loop that is not built from UV curves, leaving pointList
		/// holding only the loops before it; for three loops where loop 1 fails, it holds one list.
		/// </summary>
		internal bool TryPointUVandNormalList(MeshInformation meshInfo, Surface.APRCSurface pSurface, out List<List<PositionNormalUV>> pointList)
		{
			pointList = new List<List<PositionNormalUV>>((int) LoopCount);
			for(int i = 0; i < LoopCount; i++)
			{
				if(Loops[i].IsUVLoop == false)
					return false;
				List<PositionNormalUV> loopPoints = Loops[i].BuildLoopPointsUVandNormal(meshInfo, Tolerance / 10, Shell.Connex.CyrariaData.Context.Grandularity / 20, pSurface, Shell.Connex.CyrariaData.Context);
				pointList.Add(loopPoints);
			}
			return true;
		}

		internal APart3D BuildPart(SlimDX.Direct3D9.Device pDevice, Annotation3D ann, Matrix pTransform)
		{
			List<PositionColored> vertList = new List<PositionColored>();
			// Every loop line is drawn in blue.
			Color4 col = new Color4(0, 0, 1);
			var list = BuildLoopPoints();

			foreach(var loop in list)
			{
				for(int i = 0; i < loop.Count; i++)
				{
					// The last point is paired with the first to close the loop: points A, B, C
					// yield the segments A-B, B-C and C-A, six vertices in all.
					if(i == loop.Count - 1)
					{
						vertList.Add(new PositionColored(loop[i], col));
						vertList.Add(new PositionColored(loop[0], col));
					}
					else
					{
						vertList.Add(new PositionColored(loop[i], col));
						vertList.Add(new PositionColored(loop[i + 1], col));
					}
				}
			}

			return new Part3DLines(pDevice, ann, "looplines", vertList.ToArray(), pTransform);
		}
	}
}
