using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Utilities.Logging;
using Mirilix.NORTEVEX.PRC.Types.Topology;
using Mirilix.NORTEVEX.PRC.Types.Surface;
using Mirilix.NORTEVEX.PRC.Types.Topology.Faces;


namespace Mirilix.NORTEVEX.Meshing {
	/// <summary>
	/// This class stores all necessary data for a mesh of a part, that is derived from the PRC-Format.
	/// </summary>
	public partial class MeshInformation {
		private Dictionary<BBVector3, int> vertexToIndex;
		private List<BBVector3> vertexList;

		/// <summary>
		/// Keyed by vertex index, then by surface. A shared vertex can have different UV
		/// coordinates on each adjacent surface.
		/// </summary>
		private Dictionary<int, Dictionary<APRCSurface, BBVector2>> vertexUVCache;

		private Dictionary<BBVector3, int> normalToIndex;
		private List<BBVector3> normalList;

		private List<TriangleFace> triangleList;
		private List<int> triangleAttributeList;

		private List<int> styleIndexList;
		public List<int> StyleIndexList { get { return styleIndexList; } }

		/// <summary>
		/// These caches let faces that share an edge or curve reuse the same point indices. That
		/// keeps neighbouring faces connected through common vertices.
		/// </summary>
		Dictionary<PRCTopoEdge, List<int>> edgePointsCache;
		Dictionary<PRCTopoCoEdge, List<int>> uvCurvePointsCache;

		Dictionary<APRCCompressedCurve, List<int>> curvePointsCache;


		Dictionary<int, int> styleIndexToIndex;

		/// <summary>
		/// Gets the points of the mesh.
		/// </summary>
		/// <value>
		/// A list of points of the mesh.
		/// </value>
		public List<BBVector3> Points { get { return vertexList; } }
		/// <summary>
		/// Gets the normals of the mesh.
		/// </summary>
		/// <value>
		/// A list of normals.
		/// </value>
		public List<BBVector3> Normals { get { return normalList; } }
		/// <summary>
		/// Gets the triangles of the mesh.
		/// </summary>
		/// <value>
		/// A list of <see cref="TriangleFace"/>s, forming the mesh completely.
		/// </value>
		public List<TriangleFace> Triangles { get { return triangleList; } }
		/// <summary>
		/// Gets the triangle attributes of the mesh. The triangle attributes correlate with the corresponding triangles.
		/// </summary>
		/// <value>
		/// The triangle attributes.
		/// </value>
		public List<int> TriangleAttributes { get { return triangleAttributeList; } }

		/// <summary>
		/// Gets a value indicating whether this instance is a compressed mesh or a mesh based on an edge-face-structure.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is compressed mesh; otherwise, <c>false</c>.
		/// </value>
		public bool IsCompressedMesh {
			// A compressed mesh fills only the curve cache, and the classic edge-face path fills
			// only the edge cache. A mesh that has entries in both caches, or in neither, reports
			// false.
			get { return this.curvePointsCache.Count > 0 && this.edgePointsCache.Count == 0; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MeshInformation"/> class.
		/// </summary>
		/// <param name="pTolerance">The tolerance used for comparing points etc.</param>
		public MeshInformation(double pTolerance) {
			// Vertices and normals share one tolerance comparer. Two inputs within pTolerance of
			// each other collapse to a single entry, and the first one added stays the stored
			// value.
			BBVector3.BBVector3ToleranceComparer vertexToleranceComparer = new BBVector3.BBVector3ToleranceComparer(pTolerance);
			this.vertexToIndex = new Dictionary<BBVector3, int>(vertexToleranceComparer);
			this.vertexList = new List<BBVector3>();

			this.vertexUVCache = new Dictionary<int, Dictionary<APRCSurface, BBVector2>>();

			this.normalToIndex = new Dictionary<BBVector3, int>(vertexToleranceComparer);
			this.normalList = new List<BBVector3>();

			this.triangleList = new List<TriangleFace>();
			this.triangleAttributeList = new List<int>();

			this.styleIndexList = new List<int>();

			this.styleIndexToIndex = new Dictionary<int, int>();

			this.edgePointsCache = new Dictionary<PRCTopoEdge, List<int>>();
			this.uvCurvePointsCache = new Dictionary<PRCTopoCoEdge, List<int>>();

			this.curvePointsCache = new Dictionary<APRCCompressedCurve, List<int>>();
		}

		/// <summary>
		/// Mark a style index used in this part's mesh.
		/// </summary>
		/// <param name="pStyleIndex">Cascaded style index</param>
		/// <returns>Index for mesh style table</returns>
		public int AddStyleIndex(int pStyleIndex) {
			int lIndex;
			// Maps a cascaded style index to a dense index into StyleIndexList. For example,
			// adding 7, 3, 7 returns 0, 1, 0, and the list becomes [7, 3].
			if (!this.styleIndexToIndex.TryGetValue(pStyleIndex, out lIndex)) {
				lIndex = this.styleIndexList.Count;
				this.styleIndexToIndex.Add(pStyleIndex, lIndex);
				this.styleIndexList.Add(pStyleIndex);
			}
			return lIndex;
		}

		/// <summary>
		/// Adds the vertex to this part's mesh.
		///	Checks, if the vertex is already in the mesh, and uses the index of its duplicate.
		/// </summary>
		/// <param name="pVertex">Vertex location.</param>
		/// <returns>Index for this mesh's vertex list.</returns>
		public int AddVertex(BBVector3 pVertex) {
			int lIndex;

			// A vertex within tolerance of an existing one reuses that index. The existing
			// coordinates are kept, not the new ones.
			if (!this.vertexToIndex.TryGetValue(pVertex, out lIndex)) {
				lIndex = this.vertexList.Count;
				this.vertexToIndex.Add(pVertex, lIndex);
				this.vertexList.Add(pVertex);
			}

			return lIndex;
		}

		/// <summary>
		/// Adds all vertices of a vertex list to the mesh.
		/// </summary>
		/// <param name="pVertexList">The vertex list.</param>
		/// <returns>List of indices that can be used to retrieve the corresponding vertices from this instance's vertex list.</returns>
		public List<int> AddVertexList(List<BBVector3> pVertexList) {
			List<int> lIndexList = new List<int>(pVertexList.Count);
			foreach (BBVector3 lVertex in pVertexList) {
				lIndexList.Add(this.AddVertex(lVertex));
			}
			return lIndexList;
		}

		/// <summary>
		/// Adds the normal to this part's mesh.
		/// </summary>
		/// <param name="pNormal">The normal.</param>
		/// <returns>Index for this mesh's normal list.</returns>
		public int AddNormal(BBVector3 pNormal) {
			int lIndex;

			// Normals are merged with the same positional tolerance as vertices.
			if (!this.normalToIndex.TryGetValue(pNormal, out lIndex)) {
				lIndex = this.normalList.Count;
				this.normalToIndex.Add(pNormal, lIndex);
				this.normalList.Add(pNormal);
			}

			return lIndex;
		}

		/// <summary>
		/// Adds a triangle with its attribute to the mesh.
		/// </summary>
		/// <param name="pTriangle">The triangle, that is added.</param>
		/// <param name="pAttributeIndex">The attribute index, that correlates with the triangle. (index for style table of the part)</param>
		public void AddTriangle(TriangleFace pTriangle, int pAttributeIndex) {
			// Triangles and attributes are appended together, so index i in both lists always
			// refers to the same triangle.
			this.triangleList.Add(pTriangle);
			this.triangleAttributeList.Add(pAttributeIndex);
		}

		internal void CacheUVCoordinates(int pPointIndex, APRCSurface pSurface, BBVector2 pUVCoordinates) {
			Dictionary<APRCSurface,BBVector2> lCache = null;
			// Only the first UV value for a point and surface pair is kept. Later calls with a
			// different value for that pair are ignored.
			if (this.vertexUVCache.TryGetValue(pPointIndex, out lCache)) {
				BBVector2 lTemp;
				if (!lCache.TryGetValue(pSurface, out lTemp)) {
					lCache.Add(pSurface, pUVCoordinates);
				}
			} else {
				lCache = new Dictionary<APRCSurface,BBVector2>();
				this.vertexUVCache.Add(pPointIndex, lCache);
				lCache.Add(pSurface, pUVCoordinates);
			}
		}

		internal bool GetCachedUVCoordinates(int pPointIndex, APRCSurface pSurface, out BBVector2 pUVCoordinates) {
			Dictionary<APRCSurface, BBVector2> lCache = null;
			if (this.vertexUVCache.TryGetValue(pPointIndex, out lCache)) {
				return lCache.TryGetValue(pSurface, out pUVCoordinates);
			}
			// The zero value only fills the out parameter. It has meaning only together with the
			// false return.
			pUVCoordinates = BBVector2.Zero;
			return false;
		}
		
		internal BBVector2 GetUVCoordinatesOfVertexOnSurface(int pVertexIndex, APRCSurface pSurface) {
			BBVector2 lUVcoords;

			if (this.GetCachedUVCoordinates(pVertexIndex, pSurface, out lUVcoords)) {
				return lUVcoords;
			}
			// pVertexIndex must be a valid index into Points. The computed UV is cached, so later
			// calls skip Parameterize.
			lUVcoords = pSurface.Parameterize(this.Points[pVertexIndex]);
			this.CacheUVCoordinates(pVertexIndex, pSurface, lUVcoords);
			return lUVcoords;
		}

		#region shell and face meshing

		/// <summary>
		/// Processes the given vertex list by adding the points in it to the mesh.
		/// </summary>
		/// <param name="pVertexList">The vertex list to process.</param>
		/// <returns>List of indices that can be used to retrieve the corresponding vertices from this instance's vertex list.</returns>
		public List<int> ProcessVertexList(List<BBVector3> pVertexList) {
			List<int> lIndexList = new List<int>(pVertexList.Count);

			foreach (BBVector3 lPoint3D in pVertexList)
			{
				lIndexList.Add(this.AddVertex(lPoint3D));
			}
			return lIndexList;
		}

		public bool GetEdgePoints(PRCTopoEdge pEdge, out List<int> pPoints) {
			List<int> i;
			bool b = this.edgePointsCache.TryGetValue(pEdge, out i );
			// A copy is returned, so a caller can change the list without altering the cached
			// points.
			if (b)
				pPoints = new List<int>(i);
			else
				pPoints = null;
			return b;
		}

		public void SetEdgePoints(PRCTopoEdge pEdge, List<int> pPoints) {
			// Dictionary.Add throws if the edge is already cached, so callers must check with
			// GetEdgePoints first. The points are stored as a copy.
			this.edgePointsCache.Add(pEdge, new List<int>(pPoints));
		}

		public bool GetUVCurvePoints(PRCTopoCoEdge pCoEdge, out List<int> pPoints) {
			List<int> i;
			bool b = this.uvCurvePointsCache.TryGetValue(pCoEdge, out i);
			if (b)
				pPoints = new List<int>(i);
			else
				pPoints = null;
			return b;
		}

		public void SetUVCurvePoints(PRCTopoCoEdge pCoEdge, List<int> pPoints) {
			// The passed list itself is stored, not a copy. Adding the same co-edge twice throws.
			this.uvCurvePointsCache.Add(pCoEdge, pPoints);
		}

		public bool GetCurvePoints(APRCCompressedCurve pCurve, out List<int> pPoints) {
			List<int> i;
			bool b = this.curvePointsCache.TryGetValue(pCurve, out i);
			if (b)
				pPoints = new List<int>(i);
			else
				pPoints = null;
			return b;
		}

		public void SetCurvePoints(APRCCompressedCurve pCurve, List<int> pPoints) {
			// The passed list itself is stored, not a copy. Adding the same curve twice throws.
			this.curvePointsCache.Add(pCurve, pPoints);
		}

		#region cShell

		/// <summary>
		/// Adds a connex of type PRCMultipleCompressedConnex to the mesh.
		/// </summary>
		/// <param name="pConnexes">The connexes.</param>
		/// <param name="pData">The PRC Part Data.</param>
		public void AddCompressedConnexes(PRCMultipleCompressedConnex pConnexes, Part3DData pData) {
			for (int i = 0; i < pConnexes.ConnexEntityCount; i++) {
				PRCCompressedConnex lConnex = pConnexes.CompressedConnexEntities[i];
				if (lConnex != null)
					this.AddCompressedConnex(lConnex, pData);
			}
		}

		/// <summary>
		/// Adds a compressed connex of type PRCCompressedConnex to the mesh.
		/// </summary>
		/// <param name="pConnex">The connex, containing shells, that contain faces etc.</param>
		/// <param name="pData">The PRC Part Data.</param>
		public void AddCompressedConnex(PRCCompressedConnex pConnex, Part3DData pData) {
			for (int i = 0; i < pConnex.ShellEntityCount; i++) {
				PRCCompressedShell lShell = pConnex.CompressedShellEntities[i];
				if (lShell != null)
					this.AddCompressedShell(lShell, pData);
			}
		}

		/// <summary>
		/// Adds a shell of type PRCCompressedShell to the mesh.
		/// </summary>
		/// <param name="pShell">The shell, containing faces, etc.</param>
		/// <param name="pData">The PRC Part Data.</param>
		public void AddCompressedShell(PRCCompressedShell pShell, Part3DData pData) {

			for (int i = 0; i < pShell.FaceCount; i++) {
				// GetStyleIndex is called once per face, so each face gets its own entry in the
				// style table lookup.
				int lStyleIndex = this.AddStyleIndex(pData.GetStyleIndex());
				AddCompressedFace(pShell.Faces[i], lStyleIndex);
			}
		}

		private void AddCompressedFace(APRCCompressedFace pFace, int pStyleIndex) {
			switch (pFace.Type) {
				case PRCType.Iso_Plane:
					this.AddIsoPlane(pFace as PRCIsoPlane, pStyleIndex);
					break;

				case PRCType.Iso_Cylinder:
					this.AddIsoCylinder(pFace as PRCIsoCylinder, pStyleIndex);
					break;

				case PRCType.Iso_Torus:
					this.AddIsoTorus(pFace as PRCIsoTorus, pStyleIndex);
					break;

				case PRCType.Iso_Sphere:
					this.AddIsoSphere(pFace as PRCIsoSphere, pStyleIndex);
					break;

				case PRCType.Iso_Cone:
					this.AddIsoCone(pFace as PRCIsoCone, pStyleIndex);
					break;

				case PRCType.Ana_Plane:
					this.AddAnaPlane(pFace as PRCAnaPlane, pStyleIndex);
					break;

				case PRCType.Ana_Cylinder:
					this.AddAnaCylinder(pFace as PRCAnaCylinder, pStyleIndex);
					break;

				case PRCType.Ana_Torus:
					this.AddAnaTorus(pFace as PRCAnaTorus, pStyleIndex);
					break;

				case PRCType.Ana_Sphere:
					this.AddAnaSphere(pFace as PRCAnaSphere, pStyleIndex);
					break;

				case PRCType.Ana_Cone:
					this.AddAnaCone(pFace as PRCAnaCone, pStyleIndex);
					break;

				case PRCType.Ana_Generic_Face:
					this.AddAnaGeneric(pFace as PRCAnaGenericFace, pStyleIndex);
					break;

				case PRCType.Iso_NURBS:
					this.AddIsoNurbs(pFace as PRCIsoNurbs, pStyleIndex);
					break;

				case PRCType.Ana_NURBS:
					this.AddAnaNurbs(pFace as PRCAnaNurbs, pStyleIndex);
					break;
				default:
					// Unsupported face types are logged and produce no triangles.
					Logging.MsgSilent("trying to mesh invalid compressed face type " + pFace.Type);
					break;
			}
		}

		private void AddIsoPlane(PRCIsoPlane pFace, int pStyleIndex) {
			List<List<int>> trimLoops = new List<List<int>>();

			//upper trimloop is only one, since no complex faces can be here
			List<int> trimLoop1 = pFace.Boundary.GetPoints(this);
			trimLoops.Add(trimLoop1);

			List<BBVector3> trimPoints = pFace.Boundary.GetPoints();
			// The plane frame is built from the first boundary edge. The boundary needs at least
			// two distinct points, or xAxis cannot be normalized.
			BBVector3 loc = trimPoints[0];
			BBVector3 xAxis = (trimPoints[1] - trimPoints[0]).Normalized();
			BBVector3 yAxis = BBVector3.Cross(pFace.Normal, xAxis).Normalized();

			// The last argument passes the inverse of the loop-with-surface orientation.
			PlaneBuilder lPlaneBuilder = new PlaneBuilder(pFace.Normal, loc, xAxis, yAxis, pFace.Shell.CyrariaData.Context.Tolerance, pFace.Boundary.OrientationSurfaceWithShell, pFace.Shell.CyrariaData.Context.OuterLoopFirst, !pFace.Boundary.OrientationLoopWithSurface);

			lPlaneBuilder.AddToMesh(this, trimLoops, pStyleIndex);
		}

		private void AddIsoCylinder(PRCIsoCylinder pFace, int pStyleIndex) {
			List<List<int>> trimLoops = new List<List<int>>();
			List<int> trimLoop1 = pFace.Boundary.GetPoints(this);

			//upper trimloop is only one, since it cannot be complex
			trimLoops.Add(trimLoop1);

			APRCCompressedCurve trimCurve1 = pFace.Boundary.FirstTrimCurve;

			if (trimCurve1 is PRCCompressedCircle) {
				PRCCompressedCircle compCircle = (PRCCompressedCircle)trimCurve1;
				PRCCompressedLine compLine1 = (PRCCompressedLine)(pFace.Boundary.SecondTrimCurve);


			}
			else if (pFace.Boundary.SecondTrimCurve is PRCCompressedCircle) {
				PRCCompressedCircle compCircle = (PRCCompressedCircle)pFace.Boundary.SecondTrimCurve;
				PRCCompressedLine compLine1 = (PRCCompressedLine)(pFace.Boundary.ThirdTrimCurve);
			} else {
				//create a plane in the section plane normal and the location on the circle
				BBVector3 normal = BBVector3.Cross(pFace.Boundary.FirstTrimCurve.Start - pFace.Boundary.FirstTrimCurve.End, pFace.Boundary.SecondTrimCurve.End - pFace.Boundary.SecondTrimCurve.Start);
				normal.Normalize();
				// The origin and x axis come from the first two meshed boundary points, not from
				// the trim curves.
				BBVector3 loc = this.Points[trimLoop1[0]];
				BBVector3 xAxis = this.Points[trimLoop1[1]] - loc;
				xAxis.Normalize();
				BBVector3 yAxis = BBVector3.Cross(normal, xAxis);
				// This fallback plane uses fixed orientation flags instead of the boundary's
				// orientation values.
				PlaneBuilder planeBuilder = new PlaneBuilder(normal, loc, xAxis, yAxis, pFace.Shell.CyrariaData.Context.Tolerance, true, false, true);
				planeBuilder.AddToMesh(this, trimLoops, pStyleIndex);
				return;
			}

			CylinderBuilder cylinderBuilder = new CylinderBuilder(pFace);


			cylinderBuilder.AddToMesh(this, trimLoops, pStyleIndex);
		}

		private void AddIsoTorus(PRCIsoTorus pFace, int pStyleIndex) {
			List<List<int>> trimLoops = new List<List<int>>();
			List<int> trimLoop1 = pFace.Boundary.GetPoints(this);
			trimLoops.Add(trimLoop1);
			// Any exception from building or meshing the torus is logged, and the face may yield
			// no triangles.
			try {
				TorusBuilder lTorusBuilder = new TorusBuilder(pFace);
				lTorusBuilder.AddToMesh(this, trimLoops, pStyleIndex);
			} catch (Exception ex) { Logging.MsgSilent("failed to mesh iso torus face: " + ex); }

		}

		private void AddIsoCone(PRCIsoCone pFace, int pStyleIndex) {
			List<int> trimLoop1 = pFace.Boundary.GetPoints(this);

			List<List<int>> trimLoops = new List<List<int>>(1);
			trimLoops.Add(trimLoop1);

			ConeBuilder lConeBuilder = new ConeBuilder(pFace);


			lConeBuilder.AddToMesh(this, trimLoops, pStyleIndex);
		}

		private void AddAnaPlane(PRCAnaPlane pFace, int pStyleIndex) {
			List<List<int>> trimLoops = pFace.Boundary.GetPointsAndUVCoordinates(this);

			List<BBVector3> trimLoop3Ds = pFace.Boundary.TrimLoops[0].GetPoints();

			BBVector3 normal = pFace.Normal;
			BBVector3 loc = trimLoop3Ds[0];
			BBVector3 xAxis = (trimLoop3Ds[1] - loc).Normalized();
			BBVector3 yAxis = BBVector3.Cross(normal, xAxis).Normalized();

			PlaneBuilder lPlaneBuilder = new PlaneBuilder(normal, loc, xAxis, yAxis, pFace.Shell.CyrariaData.Context.Tolerance, pFace.Boundary.OrientationSurfaceWithShell, pFace.Shell.CyrariaData.Context.OuterLoopFirst, false);

			lPlaneBuilder.AddToMesh(this, trimLoops, pStyleIndex);
		}

		private void AddAnaCylinder(PRCAnaCylinder pFace, int pStyleIndex) {
			List<List<int>> trimLoops = pFace.Boundary.GetPointsAndUVCoordinates(this);

			CylinderBuilder lCylinderBuilder = new CylinderBuilder(pFace);

			lCylinderBuilder.AddToMesh(this, trimLoops, pStyleIndex);
		}

		private void AddAnaTorus(PRCAnaTorus pFace, int pStyleIndex) {
			try {
				TorusBuilder lTorusBuilder = new TorusBuilder(pFace);
				if (pFace.Boundary.IsTrimmed) {
					List<List<int>> trimLoops = pFace.Boundary.GetPointsAndUVCoordinates(this);

					lTorusBuilder.AddToMesh(this, trimLoops, pStyleIndex);
				} else {
					// An untrimmed torus is meshed over the full parameter domain, 0 to 2π in both
					// directions.
					lTorusBuilder.AddToMesh(this, new PRCDomain(new BBVector2(0, 0), new BBVector2(MeshBuilder.TwoPI, MeshBuilder.TwoPI)), pStyleIndex);
				}
			} catch (Exception ex) { Logging.MsgSilent("failed to mesh analytic torus face: " + ex); }
		}

		private void AddAnaSphere(PRCAnaSphere pFace, int pStyleIndex) {
			List<List<int>> trimLoops = pFace.Boundary.GetPointsAndUVCoordinates(this);

			SphereBuilder lSphereBuilder = new SphereBuilder(pFace);

			lSphereBuilder.AddToMesh(this, trimLoops, pStyleIndex);
		}

		private void AddAnaCone(PRCAnaCone pFace, int pStyleIndex) {
			List<List<int>> trimLoops = pFace.Boundary.GetPointsAndUVCoordinates(this);

			ConeBuilder lConeBuilder = new ConeBuilder(pFace);

			lConeBuilder.AddToMesh(this, trimLoops, pStyleIndex);
		}

		private void AddAnaGeneric(PRCAnaGenericFace pFace, int pStyleIndex) {
			pFace.Surface.AddToMesh(this, pStyleIndex, pFace.Boundary.OrientationSurfaceWithShell, new PRCTopoFace(pFace.Surface, pFace.Boundary, pFace.Shell.CyrariaData.Context.Tolerance));
		}

		private void AddIsoNurbs(PRCIsoNurbs pFace, int pStyleIndex) {
			// Knots are fixed before the trim curves are sampled and before the builder reads the
			// surface.
			pFace.CompressedNurbs.FixKnots();

			List<List<int>> trimLoops = new List<List<int>>(1);
			List<int> trimLoop1 = new List<int>();

			// The four trim curves are walked from index 3 down to 0, which sets the loop
			// direction. Each curve must return at least one point.
			for (int i = 3; i >= 0; i--) {
				List<int> segment = pFace.TrimCurves[i].GetPoints(this, false);

				//only the start of the segment is added, since the end will be added by connecting the next segment
				trimLoop1.AddRange(segment.GetRange(0, segment.Count - 1));
			}
			trimLoops.Add(trimLoop1);

			// A failure in the NURBS builder is logged, and the face is skipped.
			try {
				NurbsBuilder lNurbsBuilder = new NurbsBuilder(pFace);

				lNurbsBuilder.AddToMesh(this, trimLoops, pStyleIndex);
			} catch (Exception ex) { Logging.MsgSilent("failed to mesh iso NURBS face: " + ex); }
		}

		private void AddAnaNurbs(PRCAnaNurbs pFace, int pStyleIndex) {
			PRCSurfaceNURBS lSurface = pFace.Surface.ConvertOnNURBS();
			try
			{
				// If any knot vector decreases in U or in V, the face is skipped entirely, with no
				// trim points added.
				bool lHasDecreasingKnots = false;
				for (int knotIndex = 1; knotIndex < lSurface.KnotCountU; ++knotIndex)
				{
					if (lSurface.KnotsU[knotIndex] < lSurface.KnotsU[knotIndex - 1])
					{
						lHasDecreasingKnots = true;
					}
				}
				for (int knotIndex = 1; knotIndex < lSurface.KnotCountV; ++knotIndex)
				{
					if (lSurface.KnotsV[knotIndex] < lSurface.KnotsV[knotIndex - 1])
					{
						lHasDecreasingKnots = true;
					}
				}

				if (!lHasDecreasingKnots)
				{
					// Trim points are only gathered for faces that pass the knot check, so skipped
					// faces add no vertices.
					List<List<int>> trimLoops = pFace.Boundary.GetPointsAndUVCoordinates(this);

					NurbsBuilder lNurbsBuilder = new NurbsBuilder(pFace);

					lNurbsBuilder.AddToMesh(this, trimLoops, pStyleIndex);
				}
			}
			catch (Exception ex)
			{
				Logging.MsgSilent("failed to mesh analytic NURBS face: " + ex);
			}
		}


		#endregion
		#region classic shell
		/// <summary>
		/// Adds a connex of type PRCTopoShell to the mesh.
		/// </summary>
		/// <param name="pConnex">The connex, containing shells, that contain faces etc.</param>
		/// <param name="pData">The PRC Part Data.</param>
		public void AddConnex(PRCTopoConnex pConnex, Part3DData pData) {
			foreach (PRCTopoShell lShell in pConnex.Shells) {
				this.AddShell(lShell, pData);
			}
		}

		/// <summary>
		/// Adds a shell of type PRCTopoShell to the mesh.
		/// </summary>
		/// <param name="pShell">The shell, containing faces, etc.</param>
		/// <param name="pData">The PRC Part Data.</param>
		public void AddShell(PRCTopoShell pShell, Part3DData pData) {
			foreach (PRCFaceInShell lFaceData in pShell.Faces) {
				int lStyleIndex = this.AddStyleIndex(pData.GetStyleIndex());
				this.AddFace(lFaceData, lStyleIndex);

			}
		}

		private void AddFace(PRCFaceInShell pFaceData, int pStyleIndex) {
			// Orientation values not listed in the switch keep the default of true.
			bool lOrientation = true;
			switch (pFaceData.Orientation) {
				case FaceToShellOrientation.InversedUnknownOrientation:
					lOrientation = false;
					break;

				case FaceToShellOrientation.SameUnknownOrientation:
					lOrientation = true;
					break;

				case FaceToShellOrientation.Unknown:
					// An unknown orientation is treated like an inversed one.
					lOrientation = false;
					Logging.MsgSilent("Uknown Face Orientation");
					break;
			}

			// Faces of open shells have their orientation flipped after the switch, including the
			// unknown case.
			if (!pFaceData.Face.Shell.IsClosed)
				lOrientation = !lOrientation;

			this.PushFaceToMesh(pFaceData.Face, pStyleIndex, lOrientation);
		}

		private void PushFaceToMesh(PRCTopoFace pFace, int pStyleIndex, bool pOrientation) {
			this.PushFaceToMesh(pFace.Surface, pStyleIndex, pOrientation, pFace);
		}

		/// <summary>
		/// Delegates a vertex list, the surface of its origin face and the style to the sub classes depending on the surface type.
		/// </summary>
		/// <param name="pSurface">The surface, on which the points in the vertex list rest.</param>
		/// <param name="pStyleIndex">The style index of the face, from which we get the style itself from the style table.</param>
		/// <param name="pOrientation">From where the face is viewed depending on its orientation.</param>
		private void PushFaceToMesh(APRCSurface pSurface, int pStyleIndex, bool pOrientation, PRCTopoFace pFace) {
			// Surface types not listed here produce no triangles and no log message.
			switch (pSurface.Type) {
				case PRCType.Sur_Plane:
					this.PushFaceToMesh(pSurface as PRCSurfacePlane, pStyleIndex, pOrientation, pFace);
					break;

				case PRCType.Sur_Cone:
					this.PushFaceToMesh(pSurface as PRCSurfaceCone, pStyleIndex, pOrientation, pFace);
					break;

				case PRCType.Sur_Cylinder:
					this.PushFaceToMesh(pSurface as PRCSurfaceCylinder, pStyleIndex, pOrientation, pFace);
					break;

				case PRCType.Sur_Sphere:
					this.PushFaceToMesh(pSurface as PRCSurfaceSphere, pStyleIndex, pOrientation, pFace);
					break;

				case PRCType.Sur_Torus:
					this.PushFaceToMesh(pSurface as PRCSurfaceTorus, pStyleIndex, pOrientation, pFace);
					break;
				case PRCType.Sur_NURBS:
					this.PushFaceToMesh(pSurface as PRCSurfaceNURBS, pStyleIndex, pOrientation, pFace);
					break;
			}
		}

		private void PushFaceToMesh(PRCSurfacePlane pSurface, int pStyleIndex, bool pOrientation, PRCTopoFace pFace) {
			// The origin transforms the zero point and so includes translation. The axes are only
			// rotated, so translation does not affect them.
			BBVector3 origin = pSurface.Transformation.TransformVector(BBVector3.Zero);
			BBVector3 normal = pSurface.Transformation.RotateVector(BBVector3.UnitZ);
			BBVector3 xAxis = pSurface.Transformation.RotateVector(BBVector3.UnitX);
			BBVector3 yAxis = pSurface.Transformation.RotateVector(BBVector3.UnitY);


			PlaneBuilder lPlaneBuilder = new PlaneBuilder(normal, origin, xAxis, yAxis, pFace.Shell.Connex.CyrariaData.Context.Tolerance, pOrientation, pFace.Shell.Connex.CyrariaData.Context.OuterLoopFirst, true);

			// Trim points are gathered after the builder is created and before meshing. This also
			// fills the UV cache for these points.
			List<List<int>> lPointIndices = pFace.GetPointsAndUVCoordinates(this);

			lPlaneBuilder.AddToMesh(this, lPointIndices, pStyleIndex);
		}

		private void PushFaceToMesh(PRCSurfaceCone pSurface, int pStyleIndex, bool pOrientation, PRCTopoFace pFace) {
			ConeBuilder lConeBuilder = new ConeBuilder(pSurface.SemiAngle, pFace, pOrientation, false);

			lConeBuilder.AddToMesh(this, pFace.GetPointsAndUVCoordinates(this), pStyleIndex);
		}

		private void PushFaceToMesh(PRCSurfaceCylinder pSurface, int pStyleIndex, bool pOrientation, PRCTopoFace pFace) {
			BBVector3 origin = pSurface.Transformation.TransformVector(BBVector3.Zero);
			BBVector3 normal = pSurface.Transformation.RotateVector(new BBVector3(0, 0, 1));

			CylinderBuilder lCylinderBuilder = new CylinderBuilder(normal, origin, pFace, pOrientation, false);

			lCylinderBuilder.AddToMesh(this, pFace.GetPointsAndUVCoordinates(this), pStyleIndex);
		}


		private void PushFaceToMesh(PRCSurfaceSphere pSurface, int pStyleIndex, bool pOrientation, PRCTopoFace pFace) {
			SphereBuilder lSphereBuilder = new SphereBuilder(pSurface.Radius, pFace, pOrientation, false);

			List<List<int>> lPointIndicesTrimLoops = pFace.GetPointsAndUVCoordinates(this);

			lSphereBuilder.AddToMesh(this, lPointIndicesTrimLoops, pStyleIndex);
		}

		private void PushFaceToMesh(PRCSurfaceTorus pSurface, int pStyleIndex, bool pOrientation, PRCTopoFace pFace) {

			TorusBuilder lTorusBuilder = new TorusBuilder(pFace, pSurface.MajorRadius, pSurface.MinorRadius, pOrientation);

			// A torus is meshed from its loops if the surface is trimmed or the face has any
			// loops. Otherwise the full 0 to 2π domain is used.
			if (pFace.SurfaceIsTrimmed || pFace.LoopCount != 0) {
				lTorusBuilder.AddToMesh(this, pFace.GetPointsAndUVCoordinates(this), pStyleIndex);
			} else {
				lTorusBuilder.AddToMesh(this, new PRCDomain(BBVector2.Zero, new BBVector2(MeshBuilder.TwoPI, MeshBuilder.TwoPI)), pStyleIndex);
			}
		}


		private void PushFaceToMesh(PRCSurfaceNURBS pSurface, int pStyleIndex, bool pOrientation, PRCTopoFace pFace) {

			double lTolerance = pFace.Tolerance;
			// A zero face tolerance is replaced by 1.0e-11, so the NURBS builder never receives a
			// tolerance of zero.
			if (lTolerance == 0)
				lTolerance = 1.0e-11;

			NurbsBuilder lNurbsBuilder = new NurbsBuilder(pSurface, lTolerance, pOrientation, false);

			// An untrimmed NURBS face is meshed over its stated domain, from DomainMin to
			// DomainMax, instead of over trim loops.
			if (pFace.SurfaceIsTrimmed) {
				lNurbsBuilder.AddToMesh(this, pFace.GetPointsAndUVCoordinates(this), pStyleIndex);
			} else {
				lNurbsBuilder.AddToMesh(this, new PRCDomain(pFace.DomainMin, pFace.DomainMax), pStyleIndex);
			}
		}

		#endregion
		#endregion
	}

}
