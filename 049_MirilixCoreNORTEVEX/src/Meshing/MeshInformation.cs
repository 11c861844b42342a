/*
 * Builds one indexed triangle mesh from topology, in two forms: regular connexes, shells and
 * faces, or compressed connexes, shells and faces. AddConnex, AddShell, AddCompressedConnexes,
 * AddCompressedConnex and AddCompressedShell walk down to single faces, give each face a style
 * index, and dispatch on its type code to a routine that builds a boundary of point indices and
 * passes it to a shape builder. The builders call back into this object to add vertices, normals
 * and triangles. Points, normals and styles are deduplicated into index lists. Sampled boundary
 * indices are cached per edge, co-edge or compressed curve, and UV values are cached per point and
 * surface, so boundaries and parameterizations can be reused.
 */
using Mirilix.Core.NORTEVEX.PRC.Types.Graphics;
using Mirilix.Core.NORTEVEX.PRC.Types.Surface;
using Mirilix.Core.NORTEVEX.PRC.Types.Topology;
using Mirilix.Core.NORTEVEX.PRC.Types.Topology.Faces;
using Mirilix.Core.SharedUtilities;
using System;
using System.Collections.Generic;

namespace Mirilix.Core.NORTEVEX.Meshing
{
    public partial class MeshInformation
    {
        /// <summary>
        /// Maps a position to its index in m_oPointList. The constructor gives it a tolerance
        /// comparer, so positions the comparer treats as equal share one index.
        /// </summary>
        Dictionary<BBVector3, int> m_oPointDictionary;
        List<BBVector3> m_oPointList;

        /// <summary>
        /// Per point index, the UV found for that point on each surface. SmartParameterize fills it
        /// lazily, and the first UV stored for an (index, surface) pair is kept.
        /// </summary>
        Dictionary<int, Dictionary<APRCSurface, BBVector2>> m_oPointParameterizationDictionary;

        /// <summary>
        /// Works like m_oPointDictionary, but for normals. It uses the same tolerance comparer, so
        /// normals within tolerance collapse to one index.
        /// </summary>
        Dictionary<BBVector3, int> m_oNormalDictionary;
        List<BBVector3> m_oNormalList;

        /// <summary>
        /// Parallel to m_oTriangleAttributes: the triangle at index i has the style index stored at
        /// index i of that list. AddTriangle is the only method here that appends to either list,
        /// so they stay the same length.
        /// </summary>
        List<TriangleFace> m_oTriangles;
        List<int> m_oTriangleAttributes;

        List<PRCStyle> m_oStyleList;

        /// <summary>
        /// Maps each edge to the point indices sampled along it. A later face that shares the edge
        /// can then reuse the same vertices.
        /// </summary>
        Dictionary<PRCTopoEdge, List<int>> m_oEdgeDictionary;
        Dictionary<PRCTopoCoEdge, List<int>> m_oUVCurveDictionary;
        Dictionary<APRCCompressedCurve, List<int>> m_oCompressedCurveDictionary;

        /// <summary>
        /// Maps each style to its position in m_oStyleList. It uses default equality, not a
        /// tolerance comparer.
        /// </summary>
        Dictionary<PRCStyle, int> m_oStyleIndexDictionary;

        public List<PRCStyle> StyleList { get { return m_oStyleList; } }
        public List<BBVector3> Points { get { return m_oPointList; } }
        public List<BBVector3> Normals { get { return m_oNormalList; } }
        public List<TriangleFace> Triangles { get { return m_oTriangles; } }
        public List<int> TriangleAttributes { get { return m_oTriangleAttributes; } }

        /// <summary>
        /// True only when at least one compressed curve has been cached and no topological edge
        /// has. A mesh fed by both kinds of face, or by neither, reports false.
        /// </summary>
        public bool IsCompressedMesh { get { return m_oCompressedCurveDictionary.Count > 0 && m_oEdgeDictionary.Count == 0; } }

        /// <summary>
        /// pTolerance sets how close two points or two normals must be to count as one vertex or
        /// one normal. Larger values merge more vertices.
        /// </summary>
        public MeshInformation(double pTolerance)
        {
            BBVector3.BBVector3ToleranceComparer oComparer = new BBVector3.BBVector3ToleranceComparer(pTolerance);

            m_oPointDictionary = new Dictionary<BBVector3, int>(oComparer);
            m_oPointList = new List<BBVector3>();
            m_oNormalDictionary = new Dictionary<BBVector3, int>(oComparer);
            m_oNormalList = new List<BBVector3>();
            m_oTriangles = new List<TriangleFace>();
            m_oTriangleAttributes = new List<int>();
            m_oStyleList = new List<PRCStyle>();
            m_oStyleIndexDictionary = new Dictionary<PRCStyle, int>();
            m_oEdgeDictionary = new Dictionary<PRCTopoEdge, List<int>>();
            m_oUVCurveDictionary = new Dictionary<PRCTopoCoEdge, List<int>>();
            m_oCompressedCurveDictionary = new Dictionary<APRCCompressedCurve, List<int>>();
            m_oPointParameterizationDictionary = new Dictionary<int, Dictionary<APRCSurface, BBVector2>>();
        }

        /// <summary>
        /// Returns the existing index for a style already seen. Otherwise the style is appended and
        /// gets the next index. For example, adding styles A, B, A returns 0, 1, 0.
        /// </summary>
        public int AddStyle(PRCStyle style)
        {
            int result;
            if (!m_oStyleIndexDictionary.TryGetValue(style, out result))
            {
                result = m_oStyleList.Count;
                m_oStyleIndexDictionary.Add(style, result);
                m_oStyleList.Add(style);
            }
            return result;
        }

        /// <summary>
        /// Deduplicates within the comparer's tolerance. A new position takes index Count before it
        /// is appended, so indices are dense and start at 0. A position that matches an earlier one
        /// returns that earlier index and is not added again.
        /// </summary>
        public int AddVertex(BBVector3 pVertex)
        {
            int result;
            if (!m_oPointDictionary.TryGetValue(pVertex, out result))
            {
                result = m_oPointList.Count;
                m_oPointDictionary.Add(pVertex, result);
                m_oPointList.Add(pVertex);
            }
            return result;
        }

        /// <summary>
        /// Returns one index per input position, in input order. Repeated or near-equal positions
        /// give repeated indices, so the result can be longer than the number of new points it
        /// adds.
        /// </summary>
        public List<int> AddVertexList(List<BBVector3> pVertexList)
        {
            List<int> result = new List<int>(pVertexList.Count);
            foreach (BBVector3 item in pVertexList)
            {
                result.Add(AddVertex(item));
            }
            return result;
        }

        /// <summary>
        /// Follows the same append-or-reuse rule as AddVertex, but for normal indices.
        /// </summary>
        public int AddNormal(BBVector3 pNormal)
        {
            int result;
            if (!m_oNormalDictionary.TryGetValue(pNormal, out result))
            {
                result = m_oNormalList.Count;
                m_oNormalDictionary.Add(pNormal, result);
                m_oNormalList.Add(pNormal);
            }
            return result;
        }

        /// <summary>
        /// The triangle and its style index are appended together so both lists stay aligned.
        /// </summary>
        public void AddTriangle(TriangleFace pTriangle, int pAttributeIndex)
        {
            m_oTriangles.Add(pTriangle);
            m_oTriangleAttributes.Add(pAttributeIndex);
        }

        /// <summary>
        /// Creates the inner dictionary for a point index the first time that index is seen. If a
        /// UV already exists for that surface, the new pUV is silently ignored, so the first stored
        /// value wins.
        /// </summary>
        internal void AddParameterization(int pPositionIndex, APRCSurface pSurface, BBVector2 pUV)
        {
            Dictionary<APRCSurface, BBVector2> surfaceParameterization = null;
            if (m_oPointParameterizationDictionary.TryGetValue(pPositionIndex, out surfaceParameterization))
            {
                BBVector2 existingUV;
                if (!surfaceParameterization.TryGetValue(pSurface, out existingUV))
                {
                    surfaceParameterization.Add(pSurface, pUV);
                }
            }
            else
            {
                surfaceParameterization = new Dictionary<APRCSurface, BBVector2>();
                m_oPointParameterizationDictionary.Add(pPositionIndex, surfaceParameterization);
                surfaceParameterization.Add(pSurface, pUV);
            }
        }

        /// <summary>
        /// Returns false, with pUV set to zero, when either the point index or the surface has no
        /// stored UV. Callers must check the result rather than the UV value.
        /// </summary>
        internal bool GetParameterization(int pPositionIndex, APRCSurface pSurface, out BBVector2 pUV)
        {
            Dictionary<APRCSurface, BBVector2> surfaceParameterization = null;
            if (m_oPointParameterizationDictionary.TryGetValue(pPositionIndex, out surfaceParameterization))
            {
                return surfaceParameterization.TryGetValue(pSurface, out pUV);
            }
            else
            {
                pUV = BBVector2.Zero;
                return false;
            }
        }

        /// <summary>
        /// A smart method to grab previously stored points if possible and cache new ones otherwise.
        /// If a point has been parameterized over a specific surface, the stored parameterization will be returned. Otherwise,
        /// the surface will be parameterized and the result added to a dictionary of previous parameterizations, as well as returned to the caller.
        /// </summary>
        internal BBVector2 SmartParameterize(int pPositionIndex, APRCSurface pSurface)
        {
            // pPositionIndex must already be a valid index into Points. Repeated calls for the
            // same point and surface return the cached UV without calling Parameterize again.
            BBVector2 returnValue;
            if (GetParameterization(pPositionIndex, pSurface, out returnValue))
            {
                return returnValue;
            }
            else
            {
                returnValue = pSurface.Parameterize(this.Points[pPositionIndex]);
                AddParameterization(pPositionIndex, pSurface, returnValue);
                return returnValue;
            }
        }

        /// <summary>
        /// Gives the same result as AddVertexList: each position is deduplicated through AddVertex,
        /// and its index is returned in input order.
        /// </summary>
        public List<int> ProcessVertexList(List<BBVector3> pVertexList)
        {
            List<int> returnList = new List<int>(pVertexList.Count);
            foreach (BBVector3 v in pVertexList)
            {
                returnList.Add(this.AddVertex(v));
            }
            return returnList;
        }

        /// <summary>
        /// A cache hit returns a copy of the stored list, so the caller can change it without
        /// altering the cache. A miss returns false and null.
        /// </summary>
        public bool GetEdgePoints(PRCTopoEdge pEdge, out List<int> pPoints)
        {
            bool retVal = m_oEdgeDictionary.TryGetValue(pEdge, out pPoints);
            if (retVal)
            {
                pPoints = new List<int>(pPoints);
                return retVal;
            }
            else
            {
                pPoints = null;
                return retVal;
            }
        }

        /// <summary>
        /// Stores a copy of pPoints. Dictionary.Add throws ArgumentException if the edge already
        /// has an entry, so callers should call GetEdgePoints first.
        /// </summary>
        public void SetEdgePoints(PRCTopoEdge pEdge, List<int> pPoints)
        {
            m_oEdgeDictionary.Add(pEdge, new List<int>(pPoints));
        }

        public bool GetUVCurvePoints(PRCTopoCoEdge pCoEdge, out List<int> pPoints)
        {
            bool retVal = m_oUVCurveDictionary.TryGetValue(pCoEdge, out pPoints);
            if (retVal)
            {
                pPoints = new List<int>(pPoints);
                return retVal;
            }
            else
            {
                pPoints = null;
                return retVal;
            }
        }

        /// <summary>
        /// Stores the caller's list object itself, so later changes to that list are visible
        /// through the cache. A second call for the same co-edge throws ArgumentException.
        /// </summary>
        public void SetUVCurvePoints(PRCTopoCoEdge pCoEdge, List<int> pPoints)
        {
            m_oUVCurveDictionary.Add(pCoEdge, pPoints);
        }

        public bool GetCurvePoints(APRCCompressedCurve pCurve, out List<int> pPoints)
        {
            bool retVal = m_oCompressedCurveDictionary.TryGetValue(pCurve, out pPoints);
            if (retVal)
            {
                pPoints = new List<int>(pPoints);
                return retVal;
            }
            else
            {
                pPoints = null;
                return retVal;
            }
        }

        /// <summary>
        /// Stores the caller's list object itself, and throws on a duplicate curve just like the
        /// other setters. A non-empty cache here helps make IsCompressedMesh true.
        /// </summary>
        public void SetCurvePoints(APRCCompressedCurve pCurve, List<int> pPoints)
        {
            m_oCompressedCurveDictionary.Add(pCurve, pPoints);
        }

        public void AddCompressedConnexes(PRCMultipleCompressedConnex pConnexes, Part3DData pData)
        {
            // Walks entries by index up to ConnexEntityCount and skips null ones, so sparse entity
            // arrays are allowed.
            for (var i = 0; i < pConnexes.ConnexEntityCount; i++)
            {
                PRCCompressedConnex connex = pConnexes.CompressedConnexEntities[i];
                if (connex != null)
                {
                    AddCompressedConnex(connex, pData);
                }
            }
        }

        public void AddCompressedConnex(PRCCompressedConnex pConnex, Part3DData pData)
        {
            // Skips null shell entries and meshes the others in order.
            for (var i = 0; i < pConnex.ShellEntityCount; i++)
            {
                PRCCompressedShell shell = pConnex.CompressedShellEntities[i];
                if (shell != null)
                {
                    AddCompressedShell(shell, pData);
                }
            }
        }

        public void AddCompressedShell(PRCCompressedShell pShell, Part3DData pData)
        {
            // Asks pData for its style once per face. AddStyle collapses the repeats, so every
            // face in the shell gets the same index as long as GetStyle keeps returning the same
            // style.
            for (int faceIndex = 0; faceIndex < pShell.FaceCount; faceIndex++)
            {
                int styleID = AddStyle(pData.GetStyle());
                AddCompressedFace(pShell.Faces[faceIndex], styleID);
            }
        }

        public void AddConnex(PRCTopoConnex pConnex, Part3DData pData)
        {
            foreach (PRCTopoShell shell in pConnex.Shells)
            {
                AddShell(shell, pData);
            }
        }

        public void AddShell(PRCTopoShell pShell, Part3DData pData)
        {
            // Each face's style index is resolved before the face is meshed, because the triangle
            // builders need it.
            foreach (PRCFaceInShell faceInShell in pShell.Faces)
            {
                int styleID = AddStyle(pData.GetStyle());
                AddFaceInShell(faceInShell, styleID);
            }
        }

        void AddCompressedFace(APRCCompressedFace pFace, int pShaderIndex)
        {
            // Each type code selects the builder routine for one face class, and the face is cast
            // with "as" to match. Codes outside the listed set are only logged, so that face adds
            // no triangles and meshing goes on.
            switch (pFace.Type)
            {
                case 2:
                    AddCompressedIsoPlane(pFace as PRCIsoPlane, pShaderIndex);
                    break;
                case 3:
                    AddCompressedIsoCylinder(pFace as PRCIsoCylinder, pShaderIndex);
                    break;
                case 4:
                    AddCompressedIsoTorus(pFace as PRCIsoTorus, pShaderIndex);
                    break;
                case 5:
                    AddCompressedIsoSphere(pFace as PRCIsoSphere, pShaderIndex);
                    break;
                case 6:
                    AddCompressedIsoCone(pFace as PRCIsoCone, pShaderIndex);
                    break;
                case 8:
                    AddCompressedAnaPlane(pFace as PRCAnaPlane, pShaderIndex);
                    break;
                case 9:
                    AddCompressedAnaCylinder(pFace as PRCAnaCylinder, pShaderIndex);
                    break;
                case 10:
                    AddCompressedAnaTorus(pFace as PRCAnaTorus, pShaderIndex);
                    break;
                case 11:
                    AddCompressedAnaSphere(pFace as PRCAnaSphere, pShaderIndex);
                    break;
                case 12:
                    AddCompressedAnaCone(pFace as PRCAnaCone, pShaderIndex);
                    break;
                case 14:
                    AddCompressedAnaGenericFace(pFace as PRCAnaGenericFace, pShaderIndex);
                    break;
                case 7:
                    AddCompressedIsoNurbs(pFace as PRCIsoNurbs, pShaderIndex);
                    break;
                case 13:
                    AddCompressedAnaNurbs(pFace as PRCAnaNurbs, pShaderIndex);
                    break;
                default:
                    Logging.MsgSilent("trying to mesh invalid compressed face type " + pFace.Type);
                    break;
            }
        }

        void AddCompressedIsoPlane(PRCIsoPlane pPlane, int pShaderIndex)
        {
            // The single loop holds the boundary's point indices, which come from GetPoints(this).
            // The frame below is built from the raw positions returned by GetPoints().
            List<List<int>> curvePoints = new List<List<int>>(1);
            List<int> boundary = pPlane.Boundary.GetPoints(this);
            curvePoints.Add(boundary);

            var trimmingPoints = pPlane.Boundary.GetPoints();
            // The frame starts at the first trimming point. Its Z axis runs toward the second
            // point and its X axis is the normal crossed with Z, so the boundary needs at least
            // two distinct points. For example, with the normal along +Z and points (0,0,0) then
            // (1,0,0), Z is (1,0,0) and X is (0,1,0).
            BBVector3 planeStart = trimmingPoints[0];
            BBVector3 planeZ = (trimmingPoints[1] - trimmingPoints[0]).Normalized();
            BBVector3 planeX = BBVector3.Cross(pPlane.Normal, planeZ).Normalized();

            // The last argument is the inverse of OrientationLoopWithSurface, whereas
            // AddCompressedAnaPlane passes a fixed false.
            PlaneBuilder planeBuilder = new PlaneBuilder(
                pPlane.Normal,
                planeStart,
                planeZ,
                planeX,
                pPlane.Shell.CyrariaData.Context.Tolerance,
                pPlane.Boundary.OrientationSurfaceWithShell,
                pPlane.Shell.CyrariaData.Context.OuterLoopFirst,
                !pPlane.Boundary.OrientationLoopWithSurface);

            planeBuilder.AddToMesh(this, curvePoints, pShaderIndex);
        }

        int m_iIsoCylinderBuildCount = 0;
        void AddCompressedIsoCylinder(PRCIsoCylinder pCylinder, int pShaderIndex)
        {
            m_iIsoCylinderBuildCount++;

            List<List<int>> curvePoints = new List<List<int>>(1);

            List<int> boundary = pCylinder.Boundary.GetPoints(this);
            curvePoints.Add(boundary);

            // The circle may be the first trim curve or the second. The trim curve that comes
            // after the circle is cast to a line, and that cast throws InvalidCastException if it
            // is some other curve.
            var circle = pCylinder.Boundary.FirstTrimCurve as PRCCompressedCircle;
            PRCCompressedLine line = null;
            if (circle != null)
            {
                line = (PRCCompressedLine)pCylinder.Boundary.SecondTrimCurve;
            }
            else
            {
                if (pCylinder.Boundary.SecondTrimCurve is PRCCompressedCircle)
                {
                    circle = pCylinder.Boundary.SecondTrimCurve as PRCCompressedCircle;
                    line = (PRCCompressedLine)pCylinder.Boundary.ThirdTrimCurve;
                }
                else
                {
                    //Compute the plane normal from two of the edges.  This is not exact but works.
                    BBVector3 planeVector = BBVector3.Cross(pCylinder.Boundary.FirstTrimCurve.Start - pCylinder.Boundary.FirstTrimCurve.End,
                        pCylinder.Boundary.SecondTrimCurve.End - pCylinder.Boundary.SecondTrimCurve.Start);
                    // This branch runs when neither of the first two trim curves is a circle. The
                    // face is then meshed as a flat polygon, with a normal taken from the cross
                    // product of the first two curves' directions.
                    planeVector.Normalize();

                    //Compute the planeX Axis so we get consistent rotating curves
                    BBVector3 planeStart = Points[boundary[0]];
                    // The X axis runs from the first boundary vertex to the second, and Y is the
                    // normal crossed with X. The boundary must therefore hold at least two
                    // indices, and they must resolve to different points.
                    BBVector3 planeX = Points[boundary[1]] - planeStart;
                    planeX.Normalize();
                    BBVector3 planeY = BBVector3.Cross(planeVector, planeX);

                    PlaneBuilder bulidder = new PlaneBuilder(planeVector,
                                                 planeStart,
                                                 planeX,
                                                 planeY,
                                                 pCylinder.Shell.CyrariaData.Context.Tolerance,
                                                 true, false, true);
                    // Returns here so the cylinder builder below runs only when a circle was
                    // found.
                    bulidder.AddToMesh(this, curvePoints, pShaderIndex);
                    return;
                }
            }
            CylinderBuilder builder = new CylinderBuilder(pCylinder);
            builder.AddToMesh(this, curvePoints, pShaderIndex);
        }

        void AddCompressedIsoTorus(PRCIsoTorus pTorus, int pShaderIndex)
        {
            List<List<int>> curvePoints = new List<List<int>>(1);
            List<int> boundary = pTorus.Boundary.GetPoints(this);
            curvePoints.Add(boundary);
            // Any failure while building the torus is logged and drops this face, so the rest of
            // the model can still mesh. The boundary points were already added to Points before
            // the try, so they stay even when the face is dropped.
            try
            {
                TorusBuilder builder = new TorusBuilder(pTorus);
                builder.AddToMesh(this, curvePoints, pShaderIndex);
            }
            catch (Exception ex)
            {
                Logging.MsgSilent("failed to mesh iso torus face: " + ex);
            }
        }

        void AddCompressedIsoSphere(PRCIsoSphere pSphere, int pShaderIndex)
        {
            List<List<int>> curvePoints = new List<List<int>>(1);
            // Boundary points are added before the circle is read. If the first trim curve is not
            // a circle, the cast yields null and reading Center throws after those points are
            // already in the mesh.
            curvePoints.Add(pSphere.Boundary.GetPoints(this));
            // The iso sphere's first trim curve is a circle around the sphere's center with the sphere's radius.
            var circle = pSphere.Boundary.FirstTrimCurve as PRCCompressedCircle;
            SphereBuilder builder = new SphereBuilder(circle.Center, circle.Radius.Length(), pSphere.Shell.CyrariaData.Context.Tolerance, pSphere.Boundary.OrientationSurfaceWithShell);
            builder.AddToMesh(this, curvePoints, pShaderIndex);
        }

        void AddCompressedIsoCone(PRCIsoCone pCone, int pShaderIndex)
        {
            // The cone builder reads its geometry from the face itself, and only the boundary
            // indices are passed in.
            List<int> boundary = pCone.Boundary.GetPoints(this);
            List<List<int>> points = new List<List<int>>(1);
            points.Add(boundary);
            ConeBuilder builder = new ConeBuilder(pCone);
            builder.AddToMesh(this, points, pShaderIndex);
        }

        void AddCompressedAnaPlane(PRCAnaPlane pPlane, int pShaderIndex)
        {
            // Every trim loop goes to the builder, but only the first loop's first two points set
            // the plane frame. The frame is built the same way as in AddCompressedIsoPlane.
            List<List<int>> boundary = pPlane.Boundary.GetLoopPoints(this);

            PRCAnaFaceTrimLoop trimLoop = pPlane.Boundary.TrimLoops[0];
            List<BBVector3> trimmingPoints = trimLoop.GetPoints();
            BBVector3 planeNormal = pPlane.Normal;
            BBVector3 planeStart = trimmingPoints[0];
            BBVector3 planeZ = (trimmingPoints[1] - trimmingPoints[0]).Normalized();
            BBVector3 planeX = BBVector3.Cross(planeNormal, planeZ).Normalized();

            PlaneBuilder planeBuilder = new PlaneBuilder(
                planeNormal,
                planeStart,
                planeZ,
                planeX,
                pPlane.Shell.CyrariaData.Context.Tolerance,
                pPlane.Boundary.OrientationSurfaceWithShell,
                pPlane.Shell.CyrariaData.Context.OuterLoopFirst,
                false);

            planeBuilder.AddToMesh(this, boundary, pShaderIndex);
        }

        void AddCompressedAnaCylinder(PRCAnaCylinder pCylinder, int pShaderIndex)
        {
            // CylinderBuilder takes its axis and orientation from the face object, so only the
            // loops are computed here.
            var boundaryPoints = pCylinder.Boundary.GetLoopPoints(this);
            var builder = new CylinderBuilder(pCylinder);

            builder.AddToMesh(this, boundaryPoints, pShaderIndex);
        }

        void AddCompressedAnaTorus(PRCAnaTorus pTorus, int pShaderIndex)
        {
            // The builder's constructor is also inside the try, so a bad torus description is
            // logged and drops the face instead of stopping the model.
            try
            {
                TorusBuilder builder = new TorusBuilder(pTorus);
                if (pTorus.Boundary.IsTrimmed)
                {
                    builder.AddToMesh(this, pTorus.Boundary.GetLoopPoints(this), pShaderIndex);
                }
                else
                {
                    // An untrimmed torus is meshed over its whole parameter domain, from 0 to 2π
                    // in both U and V.
                    builder.AddToMesh(this, new PRCDomain(new BBVector2(0, 0), new BBVector2(MeshBuilder.TwoPI, MeshBuilder.TwoPI)), pShaderIndex);
                }
            }
            catch (Exception ex)
            {
                Logging.MsgSilent("failed to mesh analytic torus face: " + ex);
            }
        }

        void AddCompressedAnaSphere(PRCAnaSphere pSphere, int pShaderIndex)
        {
            // SphereBuilder gets all of its geometry from the face, unlike the iso sphere, which
            // rebuilds the center and radius from its first trim circle.
            List<List<int>> boundaryPoints = pSphere.Boundary.GetLoopPoints(this);
            var builder = new SphereBuilder(pSphere);

            builder.AddToMesh(this, boundaryPoints, pShaderIndex);
        }

        void AddCompressedAnaCone(PRCAnaCone pCone, int pShaderIndex)
        {
            List<List<int>> boundaryPoints = pCone.Boundary.GetLoopPoints(this);

            ConeBuilder builder = new ConeBuilder(pCone);

            builder.AddToMesh(this, boundaryPoints, pShaderIndex);
        }

        void AddCompressedAnaGenericFace(PRCAnaGenericFace pFace, int pShaderIndex)
        {
            // Wraps the compressed surface and boundary in a new topological face, so the surface
            // can mesh itself through its own AddToMesh using the shell context's tolerance.
            pFace.Surface.AddToMesh(this, pShaderIndex, pFace.Boundary.OrientationSurfaceWithShell, new PRCTopoFace(pFace.Surface, pFace.Boundary, pFace.Shell.CyrariaData.Context.Tolerance));
        }

        void AddCompressedIsoNurbs(PRCIsoNurbs pNurbs, int pShaderIndex)
        {
            PRCSurfaceNURBS surface = pNurbs.CompressedNurbs.GetSurface();
            List<List<int>> result = new List<List<int>>(1);
            List<int> points = new List<int>();
            // Joins the four trim curves into one loop, from curve 3 down to curve 0. The last
            // index of each curve is dropped because the next curve starts at that corner. For
            // example, four curves of 5 indices each give a 16-index loop with no repeated
            // corners.
            for (int i = 3; i >= 0; i--)
            {
                var indices = pNurbs.TrimCurves[i].GetPoints(this, false);
                points.AddRange(indices.GetRange(0, indices.Count - 1));
            }
            result.Add(points);
            // Builder failures are logged and skip only this face.
            try
            {
                NurbsBuilder nurbsBuilder = new NurbsBuilder(pNurbs);
                nurbsBuilder.AddToMesh(this, result, pShaderIndex);
            }
            catch (Exception ex)
            {
                Logging.MsgSilent("failed to mesh iso NURBS face: " + ex);
            }
        }

        void AddCompressedAnaNurbs(PRCAnaNurbs pNurbs, int pShaderIndex)
        {
            // GetSurface is called outside the try, so an exception thrown there is not caught by
            // this method.
            var surface = pNurbs.Surface.GetSurface();
            try
            {
                bool surfaceValid = true;
                // Checks that each knot vector never decreases. For example, U knots 0, 0, 1, 0.5
                // fail at the last step. A failing surface is skipped without a log entry, and its
                // boundary points are never added.
                for (int i = 1; i < surface.KnotCountU; i++)
                {
                    if (surface.KnotsU[i] < surface.KnotsU[i - 1])
                    {
                        surfaceValid = false;
                    }
                }
                for (int i = 1; i < surface.KnotCountV; i++)
                {
                    if (surface.KnotsV[i] < surface.KnotsV[i - 1])
                    {
                        surfaceValid = false;
                    }
                }

                if (surfaceValid)
                {
                    List<List<int>> curvePoints = pNurbs.Boundary.GetLoopPoints(this);
                    NurbsBuilder builder = new NurbsBuilder(pNurbs);
                    builder.AddToMesh(this, curvePoints, pShaderIndex);
                }
            }
            catch (Exception ex)
            {
                Logging.MsgSilent("failed to mesh analytic NURBS face: " + ex);
            }
        }

        void AddFaceInShell(PRCFaceInShell pFaceInShell, int pAttributeIndex)
        {
            // Orientation 1 and any value other than 0 or 2 give true, while 0 and 2 give false,
            // and 2 is also logged. On a shell that is not closed the result is flipped, so
            // orientation 1 on an open shell meshes with false.
            bool orientation = true;
            if (pFaceInShell.Orientation == 0)
            {
                orientation = false;
            }
            if (pFaceInShell.Orientation == 2)
            {
                orientation = false;
                Logging.MsgSilent("Uknown Face Orientation");
            }
            if (!pFaceInShell.Face.Shell.IsClosed)
            {
                orientation = !orientation;
            }

            AddFace(pFaceInShell.Face, pAttributeIndex, orientation);
        }

        void AddFace(PRCTopoFace pFace, int pAttributeIndex, bool pOutwardFacingNormals)
        {
            // Only the face's surface and the face itself are passed on; the face provides the
            // trim loops and the tolerance.
            AddSurface(pFace.Surface, pAttributeIndex, pOutwardFacingNormals, pFace);
        }

        void AddSurface(APRCSurface pSurface, int pAttributeIndex, bool pOutwardFacingNormals, PRCTopoFace pTrimmingFace)
        {
            // The type code picks a surface builder. The codes grouped at the end, and any code
            // not listed, fall through without adding triangles or logging anything.
            switch (pSurface.Type)
            {
                case (86):
                    AddSurfacePlane(pSurface as PRCSurfacePlane, pAttributeIndex, pOutwardFacingNormals, pTrimmingFace);
                    break;
                case (81):
                    AddSurfaceCone(pSurface as PRCSurfaceCone, pAttributeIndex, pOutwardFacingNormals, pTrimmingFace);
                    break;
                case (82):
                    AddSurfaceCylinder(pSurface as PRCSurfaceCylinder, pAttributeIndex, pOutwardFacingNormals, pTrimmingFace);
                    break;
                case (88):
                    AddSurfaceSphere(pSurface as PRCSurfaceSphere, pAttributeIndex, pOutwardFacingNormals, pTrimmingFace);
                    break;
                case (92):
                    AddSurfaceTorus(pSurface as PRCSurfaceTorus, pAttributeIndex, pOutwardFacingNormals, pTrimmingFace);
                    break;
                case (80):
                    AddSurfaceNURBS(pSurface as PRCSurfaceNURBS, pAttributeIndex, pOutwardFacingNormals, pTrimmingFace);
                    break;
                case (87):
                case (89):
                case (84):
                case (90):
                case (77):
                    break;
            }
        }

        void AddSurfacePlane(PRCSurfacePlane pPlane, int pAttributeIndex, bool pOutwardFacingNormals, PRCTopoFace pTrimmingFace)
        {
            // The frame comes from the surface transform. The origin is the zero vector
            // transformed, and the normal, X and Y axes are the unit Z, X and Y vectors rotated
            // without translation.
            BBVector3 planeTranslateTo = pPlane.Transformation.TransformVector(BBVector3.Zero);
            BBVector3 planeNormal = pPlane.Transformation.RotateVector(BBVector3.UnitZ);
            BBVector3 planeX = pPlane.Transformation.RotateVector(BBVector3.UnitX);
            BBVector3 planeY = pPlane.Transformation.RotateVector(BBVector3.UnitY);

            PlaneBuilder builder = new PlaneBuilder(planeNormal, planeTranslateTo,
                planeX, planeY, pTrimmingFace.Shell.Connex.CyrariaData.Context.Tolerance,
                pOutwardFacingNormals, pTrimmingFace.Shell.Connex.CyrariaData.Context.OuterLoopFirst, true);

            List<List<int>> curvePoints = pTrimmingFace.GetLoopPoints(this);

            builder.AddToMesh(this, curvePoints, pAttributeIndex);
        }

        void AddSurfaceCone(PRCSurfaceCone pCone, int pAttributeIndex, bool pOutwardFacingNormals, PRCTopoFace pTrimmingFace)
        {
            double fTolerance = pTrimmingFace.Tolerance;
            double uiGranularity = pTrimmingFace.Shell.Connex.CyrariaData.Context.Grandularity;
            // The cone builder gets the semi-angle and takes the rest of its geometry from the
            // trimming face.
            ConeBuilder builder = new ConeBuilder(pCone.SemiAngle, pTrimmingFace, pOutwardFacingNormals, false);

            List<List<int>> curvePoints = pTrimmingFace.GetLoopPoints(this);

            builder.AddToMesh(this, curvePoints, pAttributeIndex);
        }

        void AddSurfaceCylinder(PRCSurfaceCylinder pCylinder, int pAttributeIndex, bool pOutwardFacingNormals, PRCTopoFace pTrimmingFace)
        {
            // The axis origin is the transformed zero vector, and the axis direction is the
            // rotated unit Z vector, the same scheme as the plane frame.
            BBVector3 cylinderTranslateTo = pCylinder.Transformation.TransformVector(BBVector3.Zero);
            BBVector3 cylinderZ = pCylinder.Transformation.RotateVector(new BBVector3(0, 0, 1));

            CylinderBuilder builder = new CylinderBuilder(cylinderZ, cylinderTranslateTo, pTrimmingFace, pOutwardFacingNormals, false);

            List<List<int>> curvePoints = pTrimmingFace.GetLoopPoints(this);

            builder.AddToMesh(this, curvePoints, pAttributeIndex);
        }

        void AddSurfaceSphere(PRCSurfaceSphere pSphere, int pAttributeIndex, bool pOutwardFacingNormals, PRCTopoFace pTrimmingFace)
        {
            SphereBuilder builder = new SphereBuilder(pSphere.Radius, pTrimmingFace, pOutwardFacingNormals, false);
            List<List<int>> curvePoints = pTrimmingFace.GetLoopPoints(this);

            builder.AddToMesh(this, curvePoints, pAttributeIndex);
        }

        void AddSurfaceTorus(PRCSurfaceTorus pTorus, int pAttributeIndex, bool pOutwardFacingNormals, PRCTopoFace pTrimmingFace)
        {
            TorusBuilder builder = new TorusBuilder(
                pTrimmingFace,
                pTorus.MajorRadius,
                pTorus.MinorRadius,
                pOutwardFacingNormals);

            // The trim loops are used when the surface is trimmed or the face has loops. Only a
            // face with neither is meshed over the full 0 to 2π domain in U and V.
            if (pTrimmingFace.SurfaceIsTrimmed || pTrimmingFace.LoopCount != 0)
            {
                builder.AddToMesh(this, pTrimmingFace.GetLoopPoints(this), pAttributeIndex);
            }
            else
            {
                builder.AddToMesh(this, new PRCDomain(BBVector2.Zero, new BBVector2(MeshBuilder.TwoPI, MeshBuilder.TwoPI)), pAttributeIndex);
            }
        }

        void AddSurfaceNURBS(PRCSurfaceNURBS pNURBS, int pAttributeIndex, bool pOutwardFacingNormals, PRCTopoFace pTrimmingFace)
        {
            double fTolerance = pTrimmingFace.Tolerance;
            // A zero face tolerance is replaced by 1e-11, so the NURBS builder always receives a
            // positive tolerance.
            if (fTolerance == 0)
                fTolerance = 1e-11;

            NurbsBuilder builder = new NurbsBuilder(
                pNURBS,
                fTolerance,
                pOutwardFacingNormals,
                false);

            // Unlike the torus, only SurfaceIsTrimmed is checked here. An untrimmed face is meshed
            // over the face's own domain bounds, not a fixed range.
            if (pTrimmingFace.SurfaceIsTrimmed)
            {
                builder.AddToMesh(this, pTrimmingFace.GetLoopPoints(this), pAttributeIndex);
            }
            else
            {
                builder.AddToMesh(this, new PRCDomain(pTrimmingFace.DomainMin, pTrimmingFace.DomainMax), pAttributeIndex);
            }
        }
    }
}
