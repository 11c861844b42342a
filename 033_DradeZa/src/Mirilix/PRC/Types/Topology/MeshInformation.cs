using System;
using System.Collections.Generic;
using System.Linq;
using SlimDX;
using SlimDX.Direct3D9;
using Mirilix.Util._3D;
using DradeZa.Annotations;
using DradeZa;
using DradeZa.PDFGraphics3D;
using Mirilix.PRC.Types.Surface;
using Mirilix.PRC.Types.Topology.Faces;
using Mirilix.PRC.Content.Data;

namespace Mirilix.PRC.Types.Topology
    {
    /// <summary>
    /// A class that keeps track of all the information needed to build a mesh
    /// </summary>
    public class MeshInformation
        {

        /// <summary>
        /// All possible shaders needed for the mesh
        /// </summary>
        public List<Shader3D> ShaderList
            {
            get
                {
                return mShaders;
                }
            }

        /// <summary>
        /// Full list of all the points
        /// </summary>
        public List<PRCVector3d> Points
            {
            get
                {
                return mPoints;
                }
            }

        /// <summary>
        /// Full list of normal vectors
        /// </summary>
        public List<PRCVector3d> Normals
            {
            get
                {
                return mNormals;
                }
            }

        /// <summary>
        /// Whether or not this MeshInformation is a Compressed Mesh or not
        /// </summary>
        public bool IsCompressedMesh
            {
            get
                {
                return mCurvePoints.Count > 0 && mEdgePoints.Count == 0;
                }
            }

        /// <summary>
        /// Constructs an empty MeshInformation class
        /// </summary>
        /// <param name="pTolerance">A tolerance value for assigning similar points to the same points</param>
        public MeshInformation(double pTolerance)
            {
            Vector3PRCComparer pComparer = new Vector3PRCComparer(pTolerance);

            mVertexIndexMap = new Dictionary<PRCVector3d, int>(pComparer);
            mPoints = new List<PRCVector3d>();
            mNormalIndexMap = new Dictionary<PRCVector3d, int>(pComparer);
            mNormals = new List<PRCVector3d>();
            mTriangles = new List<PRCTriangleFace>();
            mAttributeIndices = new List<int>();
            mShaders = new List<Shader3D>();
            mShaderIndexMap = new Dictionary<Shader3D, int>();
            mEdgePoints = new Dictionary<PRCTopoEdge, List<int>>();
            mUVCurvePoints = new Dictionary<PRCTopoCoEdge, List<int>>();
            mCurvePoints = new Dictionary<APRCCompressedCurve, List<int>>();
            mTextureEvaluations = new Dictionary<int, Dictionary<APRCSurface, UVPair>>();
            }

        /// <summary>
        /// Adds a shader to the Mesh as a whole.
        /// </summary>
        /// <param name="pShader">The shader to add.</param>
        /// <returns>Returns the position of the shader within the list of all shaders.</returns>
        public int AddShader(Shader3D pShader)
            {
            int pMeshIndex;

            if (!mShaderIndexMap.TryGetValue(pShader, out pMeshIndex))
                {
                pMeshIndex = mShaders.Count;
                mShaderIndexMap.Add(pShader, pMeshIndex);
                mShaders.Add(pShader);
                }
            return pMeshIndex;
            }

        /// <summary>
        /// Adds a point to the mesh as a whole
        /// </summary>
        /// <param name="pVertex">The point to add</param>
        public int AddVertex(PRCVector3d pVertex)
            {
            int pVertIndex;

            if (!mVertexIndexMap.TryGetValue(pVertex, out pVertIndex))
                {
                pVertIndex = mPoints.Count;
                mVertexIndexMap.Add(pVertex, pVertIndex);
                mPoints.Add(pVertex);
                }
            return pVertIndex;
            }

        /// <summary>
        /// Adds a normal vector to the mesh as a whole (to still be included on a per triangle basis)
        /// </summary>
        /// <param name="pNormal">The normal to add</param>
        public int AddNormal(PRCVector3d pNormal)
            {
            int pNormalIndex;

            if (!mNormalIndexMap.TryGetValue(pNormal, out pNormalIndex))
                {
                pNormalIndex = mNormals.Count;
                mNormalIndexMap.Add(pNormal, pNormalIndex);
                mNormals.Add(pNormal);
                }
            return pNormalIndex;

            }

        /// <summary>
        /// Adds a triangle, built with the proper set of points AND normals, to the mesh, as well as its proper attribute index
        /// </summary>
        /// <param name="pTriangle">The triangle</param>
        /// <param name="pAttributeIndex">The Material/Shader index</param>
        public void AddTriangle(PRCTriangleFace pTriangle, int pAttributeIndex)
            {
            mTriangles.Add(pTriangle);
            mAttributeIndices.Add(pAttributeIndex);
            }

        internal void RegisterTextureEvaluation(int pIndex, APRCSurface pSurface, UVPair pUV)
            {
            Dictionary<APRCSurface, UVPair> pPointToUVMap = null;

            if (mTextureEvaluations.TryGetValue(pIndex, out pPointToUVMap))
                {
                UVPair pOldUV;
                if (!pPointToUVMap.TryGetValue(pSurface, out pOldUV))
                    {
                    pPointToUVMap.Add(pSurface, pUV);
                    }
                }
            else
                {
                pPointToUVMap = new Dictionary<APRCSurface, UVPair>();
                mTextureEvaluations.Add(pIndex, pPointToUVMap);
                pPointToUVMap.Add(pSurface, pUV);
                }

            }

        internal bool TryGetTextureEvaluation(int pIndex, APRCSurface pSurface, out UVPair pUVPair)
            {
            Dictionary<APRCSurface, UVPair> pPointToUVMap = null;

            if (mTextureEvaluations.TryGetValue(pIndex, out pPointToUVMap))
                {
                return pPointToUVMap.TryGetValue(pSurface, out pUVPair);
                }
            else
                {
                pUVPair = UVPair.Zero;
                return false;
                }
            }

        internal UVPair GetTextureEvaluation(int pIndex, APRCSurface pSurface)
            {
            UVPair pUV;
            if (TryGetTextureEvaluation(pIndex, pSurface, out pUV))
                {
                return pUV;
                }
            else
                {
                pUV = pSurface.Parameterize(Points[pIndex]);
                RegisterTextureEvaluation(pIndex, pSurface, pUV);
                return pUV;
                }
            }

        /// <summary>
        /// Taking a list of points that may be also used elsewhere, adds new ones 
        /// </summary>
        /// <param name="pVertexList">The list of points to add</param>
        /// <returns>Returns a list of indices for each point in the list</returns>
        public List<int> ProcessVertexList(List<PRCVector3d> pVertexList)
            {
            List<int> pFinalIndices = new List<int>(pVertexList.Count);

            foreach (PRCVector3d pPoint in pVertexList)
                {
                pFinalIndices.Add(AddVertex(pPoint));
                }
            return pFinalIndices;
            }

        /// <summary>
        /// Returns a list of indexes to the edge
        /// </summary>
        public bool GetEdgePoints(PRCTopoEdge pEdge, out List<int> pPoints)
            {
            bool pHasEdge = mEdgePoints.TryGetValue(pEdge, out pPoints);
            if (pHasEdge)
                {
                pPoints = new List<int>(pPoints);
                }
            else
                {
                pPoints = null;
                }
            return pHasEdge;
            }

        /// <summary>
        /// Stores an edge and an unordered list of indices to that edge
        /// </summary>
        /// <param name="pEdge">The edge to store</param>
        /// <param name="pPoints">The index of all points</param>
        public void SetEdgePoints(PRCTopoEdge pEdge, List<int> pPoints)
            {
            mEdgePoints.Add(pEdge, new List<int>(pPoints));
            }

        /// <summary>
        /// Returns a list of indexes to the curve segment
        /// </summary>
        public bool GetUVCurvePoints(PRCTopoCoEdge pCoEdge, out List<int> pPoints)
            {
            bool pHasEdge = mUVCurvePoints.TryGetValue(pCoEdge, out pPoints);
            if (pHasEdge)
                {
                pPoints = new List<int>(pPoints);
                }
            else
                {
                pPoints = null;
                }
            return pHasEdge;
            }

        /// <summary>
        /// Stores an UV Curve and an unordered list of indices to that curve
        /// </summary>
        /// <param name="pCoEdge">The co-edge to store</param>
        /// <param name="pPoints">The index of all points</param>
        public void SetUVCurvePoints(PRCTopoCoEdge pCoEdge, List<int> pPoints)
            {
            mUVCurvePoints.Add(pCoEdge, pPoints);
            }

        /// <summary>
        /// Returns a list of indexes to the curve
        /// </summary>
        public bool GetCurvePoints(APRCCompressedCurve pCurve, out List<int> pPoints)
            {
            bool pHasEdge = mCurvePoints.TryGetValue(pCurve, out pPoints);
            if (pHasEdge)
                {
                pPoints = new List<int>(pPoints);
                }
            else
                {
                pPoints = null;
                }
            return pHasEdge;
            }

        /// <summary>
        /// Stores a curve and an unordered list of indices to that curve
        /// </summary>
        /// <param name="pCurve">The curve to store</param>
        /// <param name="pPoints">The index of all points</param>
        public void SetCurvePoints(APRCCompressedCurve pCurve, List<int> pPoints)
            {
            mCurvePoints.Add(pCurve, pPoints);
            }

        /// <summary>
        /// Constructs a mesh from all specified data
        /// </summary>
        /// <param name="pDevice">The device (NOT pDevice.Device)</param>
        /// <returns>A mesh built from the specified point and triangle data</returns>
        public Mesh BuildMesh(Device pDevice)
            {
            uint pNumVertices = (uint)mPoints.Count;

            if (mTriangles.Count == 0) return null;

            uint pNumIndices = 0;
            
            ulong pCompoundKey = 0;
            Dictionary<ulong, uint> pIndexMap = new Dictionary<ulong, uint>();
            List<Vector3> pVectorData = new List<Vector3>();
            List<uint> pIndexArray = new List<uint>();
            List<int> pAttribArray = new List<int>();

            for (int i = 0; i < mTriangles.Count; i++)
                {
                PRCTriangleFace pFace = mTriangles[i];
                int pMeshIndex = mAttributeIndices[i];

                foreach (PRCTriangleCorner pCorner in pFace.Corners)
                    {
                    pCompoundKey = (
                        ((ulong)pCorner.NormalIndex * pNumVertices) +
                        (ulong)pCorner.PositionIndex);

                    if (!pIndexMap.ContainsKey(pCompoundKey))
                        {
                        pIndexMap[pCompoundKey] = pNumIndices++;

                        pVectorData.Add((Vector3)mPoints[(int)pCorner.PositionIndex]);
                        pVectorData.Add((Vector3)mNormals[(int)pCorner.NormalIndex]);
                        }

                    pIndexArray.Add(pIndexMap[pCompoundKey]);
                    }
                pAttribArray.Add(pMeshIndex);
                }

            int pNumDataVertices = pIndexMap.Count;

            pIndexMap.Clear();

            VertexFormat pVertFormat = VertexFormat.Normal | VertexFormat.Position;

            MeshFlags pMeshFlags;
            pMeshFlags = MeshFlags.Managed;

            if (pNumDataVertices > 65535 || mTriangles.Count > 65535) pMeshFlags |= MeshFlags.Use32Bit;

            Mesh pMesh = new Mesh(
                pDevice,
                mTriangles.Count,
                pNumDataVertices,
                pMeshFlags,
                pVertFormat);

            using (DataStream pDataStream = pMesh.LockVertexBuffer(LockFlags.None))
                {

                for (int i = 0; i < pVectorData.Count; i++)
                    {
                    pDataStream.Write<Vector3>(pVectorData[i]);
                    }
                pDataStream.Close();
                }
            pMesh.UnlockVertexBuffer();

            using (DataStream pIndexStream = pMesh.LockIndexBuffer(LockFlags.None))
                {
                if ((pMeshFlags & MeshFlags.Use32Bit) > 0)
                    {
                    foreach (uint pIndex in pIndexArray)
                        {
                        pIndexStream.Write<uint>(pIndex);
                        }
                    }
                else
                    {
                    foreach (uint pIndex in pIndexArray)
                        {
                        pIndexStream.Write<ushort>((ushort)pIndex);
                        }
                    }
                pIndexStream.Close();
                }
            pMesh.UnlockIndexBuffer();

            using (DataStream pAttribStream = pMesh.LockAttributeBuffer(LockFlags.None))
                {
                foreach (int pMeshIndex in pAttribArray)
                    {
                    uint pIndex = (uint)pMeshIndex;
                    pAttribStream.Write<uint>(pIndex);
                    }
                pAttribStream.Close();
                }
            pMesh.UnlockAttributeBuffer();

            return pMesh;
            }

        private Dictionary<PRCTopoEdge, List<int>> mEdgePoints;
        private Dictionary<PRCTopoCoEdge, List<int>> mUVCurvePoints;
        private Dictionary<APRCCompressedCurve, List<int>> mCurvePoints;
        private Dictionary<Shader3D, int> mShaderIndexMap;

        private List<Shader3D> mShaders;
        private Dictionary<int, Dictionary<APRCSurface, UVPair>> mTextureEvaluations;

        private Dictionary<PRCVector3d, int> mVertexIndexMap;
        private List<PRCVector3d> mPoints;

        private Dictionary<PRCVector3d, int> mNormalIndexMap;
        private List<PRCVector3d> mNormals;

        private List<PRCTriangleFace> mTriangles;
        private List<int> mAttributeIndices;

        }
    }
