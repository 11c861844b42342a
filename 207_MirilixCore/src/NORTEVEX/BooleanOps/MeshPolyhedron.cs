/*
 * Runs the boolean polyhedron machinery on meshes whose corners carry normals and optional
 * diffuse, specular and texture data, then turns the result back into indexed triangles. Its
 * overrides make the base class produce MeshPolyFace faces and context-made vertices, fill in
 * interpolated data when an edge is split, and create friend polyhedra with the same attribute
 * flags. Triangulate lists every vertex position, triangulates each face's closed loops, and
 * gathers per-corner attribute values into deduplicated lists that the corners index. The three
 * public flags decide which attribute maps are read and written here and in MeshPolyFace.
 */
using Mirilix.Core.NORTEVEX.Math;
using Mirilix.Core.NORTEVEX.Meshing;
using Mirilix.Core.NORTEVEX.U3D.Blocks;
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Core.NORTEVEX.BooleanOps
{
    public class MeshPolyhedron : Polyhedron
    {
        /// <summary>
        /// Flags that gate the diffuse, specular and texture maps, while normals are always
        /// handled. Each lookup they enable indexes the vertex maps directly, so the maps must be
        /// filled to match the flags.
        /// </summary>
        public bool HasTextures;
        public bool HasDiffuseColors;
        public bool HasSpecularColors;

        public MeshPolyhedron(Context pContext)
            : base(pContext)
        {
            HasTextures = false;
            HasDiffuseColors = false;
            HasSpecularColors = false;
        }

        protected override PolyFace CreateFace(Polyhedron pPolyhedron, BBPlane pPlane)
        {
            // New faces made by the base class get attribute index 0.
            return new MeshPolyFace(pPolyhedron, pPlane, 0);
        }

        protected override Vertex CreateVertex(BBVector3 pPosition)
        {
            // The MeshVertex casts elsewhere in this class and in MeshPolyFace need the vertex
            // created here to be a MeshVertex.
            return m_oContext.CreateMeshVertex(pPosition);
        }

        protected override void OnCoEdgeSplit(PolyFace pFace, CoEdge pCoEdge, Vertex pSplit)
        {
            // Values are interpolated between the edge's own Start and End, not the co-edge's, so
            // the parameter measured along Edge.Ray lines up with the ends it blends. Both ends
            // must already hold data for pFace, or the lookups throw.
            var oStart = pCoEdge.Edge.Start as MeshVertex;
            var oSplit = pSplit as MeshVertex;
            var oEnd = pCoEdge.Edge.End as MeshVertex;
            // A split vertex that already has data for this face keeps it; interpolation only
            // fills a missing entry.
            if (!oSplit.FaceNormals.ContainsKey(pFace))
            {
                //Using 3d location parameter because normals of non planar faces are not identically the same
                double dParameter = pCoEdge.Edge.Ray.GetProjectedParameterValue(oSplit.Position);
                BBVector3 oNormalStart = oStart.FaceNormals[pFace];
                BBVector3 oNormalEnd = oEnd.FaceNormals[pFace];
                // Example: with a parameter of 0.25, each attribute becomes Lerp(startValue,
                // endValue, 0.25). The normal, the colours and the texture coordinates all use
                // that same parameter.
                oSplit.FaceNormals.Add(pFace, BBVector3.Lerp(oNormalStart, oNormalEnd, dParameter));
                if (HasDiffuseColors)
                {
                    oSplit.FaceDiffuseColors.Add(pFace, BBColor4.Lerp(
                        oStart.FaceDiffuseColors[pFace], oEnd.FaceDiffuseColors[pFace], dParameter));
                }
                if (HasSpecularColors)
                {
                    oSplit.FaceSpecularColors.Add(pFace, BBColor4.Lerp(
                        oStart.FaceSpecularColors[pFace], oEnd.FaceSpecularColors[pFace], dParameter));
                }
                if (HasTextures)
                {
                    oSplit.FaceTextureCoords.Add(pFace,
                        U3DTextureCoord.Lerp(oStart.FaceTextureCoords[pFace], oEnd.FaceTextureCoords[pFace], dParameter));
                }
            }
        }
        /// <summary>
        /// Returns one U3DBaseFace per triangle. pVertices holds every vertex position of the
        /// polyhedron, and pNormals, pDiffuse, pSpecular and pTextures hold distinct attribute
        /// values that corners reference by index. pNormals is always a list, possibly empty; the
        /// other three are null when their flag is off.
        /// </summary>
        public List<U3DBaseFace> Triangulate(out List<BBVector3> pVertices, out List<BBVector3> pNormals,
            out List<BBColor4> pDiffuse, out List<BBColor4> pSpecular, out List<U3DTextureCoord> pTextures)
        {
            pVertices = new List<BBVector3>();
            pNormals = null;

            // Value-to-index maps that remove duplicate attributes. Each new value gets the map's
            // current Count as its index, so indices run 0, 1, 2 in first-seen order.
            var oNormalsDict = new Dictionary<BBVector3, int>();
            var oDiffuseDict = new Dictionary<BBColor4, int>();
            var oSpecularDict = new Dictionary<BBColor4, int>();
            var oTexturesDict = new Dictionary<U3DTextureCoord, int>();

            var oFaces = new List<U3DBaseFace>();
            // Kept parallel to pVertices, so a triangulation index into the positions also finds
            // the vertex that holds the attribute maps.
            var oMeshVertices = new List<MeshVertex>(m_oVertices.Count);

            // Maps a vertex's Index to its position in pVertices, so faces can refer to positions
            // whatever the Index values are.
            Dictionary<int, int> oIndexMapping = new Dictionary<int, int>();

            foreach (Vertex oVertex in m_oVertices)
            {
                oIndexMapping[oVertex.Index] = pVertices.Count;
                pVertices.Add(oVertex.Position);
                oMeshVertices.Add(oVertex as MeshVertex);
            }

            foreach (var oFace in m_oFaces)
            {
                var oMeshFace = oFace as MeshPolyFace;
                var oCoEdgeChains = new List<List<int>>();
                foreach (LinkedList<CoEdge> oCoEdges in oFace.CoEdges)
                {
                    // Only closed loops, whose last co-edge ends where the first starts, are
                    // triangulated; an open chain is skipped.
                    if (oCoEdges.First.Value.Start != oCoEdges.Last.Value.End)
                        continue;
                    var oCoEdgeChain = new List<int>(oCoEdges.Count);
                    foreach (CoEdge oCoEdge in oCoEdges)
                    {
                        // A start vertex missing from m_oVertices is dropped from the loop rather
                        // than causing a lookup failure.
                        if (oIndexMapping.ContainsKey(oCoEdge.Start.Index))
                        {
                            oCoEdgeChain.Add(oIndexMapping[oCoEdge.Start.Index]);
                        }
                    }
                    oCoEdgeChains.Add(oCoEdgeChain);
                }

                // Calculate Triangulation
                List<int> vIndices = PlaneBuilder.Triangulate(pVertices, oCoEdgeChains, oFace.Plane.Normal, true, true);

                for (int i = 0; i < vIndices.Count; i += 3)
                {
                    // A corner whose vertex has no value for this face keeps the index that the
                    // new U3DBaseCornerInfo starts with.
                    var oCorners = new U3DBaseCornerInfo[3];
                    oCorners[0] = new U3DBaseCornerInfo();
                    oCorners[1] = new U3DBaseCornerInfo();
                    oCorners[2] = new U3DBaseCornerInfo();
                    oCorners[0].PositionIndex = (uint)vIndices[i];
                    oCorners[1].PositionIndex = (uint)vIndices[i + 1];
                    oCorners[2].PositionIndex = (uint)vIndices[i + 2];
                    MeshVertex oVertexA = oMeshVertices[vIndices[i]];
                    MeshVertex oVertexB = oMeshVertices[vIndices[i + 1]];
                    MeshVertex oVertexC = oMeshVertices[vIndices[i + 2]];

                    BBVector3 stNormal;
                    // Example: with an empty map and corner normals n1, n1, n2, the corners get
                    // indices 0, 0, 1, and pNormals later becomes [n1, n2].
                    if (oVertexA.FaceNormals.TryGetValue(oFace, out stNormal))
                    {
                        int iNormalIndex;
                        if (!oNormalsDict.TryGetValue(stNormal, out iNormalIndex))
                        {
                            iNormalIndex = oNormalsDict.Count;
                            oNormalsDict.Add(stNormal, iNormalIndex);
                        }
                        oCorners[0].NormalIndex = (uint)iNormalIndex;
                    }
                    if (oVertexB.FaceNormals.TryGetValue(oFace, out stNormal))
                    {
                        int iNormalIndex;
                        if (!oNormalsDict.TryGetValue(stNormal, out iNormalIndex))
                        {
                            iNormalIndex = oNormalsDict.Count;
                            oNormalsDict.Add(stNormal, iNormalIndex);
                        }
                        oCorners[1].NormalIndex = (uint)iNormalIndex;
                    }
                    if (oVertexC.FaceNormals.TryGetValue(oFace, out stNormal))
                    {
                        int iNormalIndex;
                        if (!oNormalsDict.TryGetValue(stNormal, out iNormalIndex))
                        {
                            iNormalIndex = oNormalsDict.Count;
                            oNormalsDict.Add(stNormal, iNormalIndex);
                        }
                        oCorners[2].NormalIndex = (uint)iNormalIndex;
                    }

                    // Colours are looked up only when their flag is set; otherwise the corner
                    // colour indices keep their initial values.
                    if (HasDiffuseColors)
                    {
                        BBColor4 stColor;
                        if (oVertexA.FaceDiffuseColors.TryGetValue(oFace, out stColor))
                        {
                            int iDiffuseIndex;
                            if (!oDiffuseDict.TryGetValue(stColor, out iDiffuseIndex))
                            {
                                iDiffuseIndex = oDiffuseDict.Count;
                                oDiffuseDict.Add(stColor, iDiffuseIndex);
                            }
                            oCorners[0].DiffuseColorIndex = (uint)iDiffuseIndex;
                        }
                        if (oVertexB.FaceDiffuseColors.TryGetValue(oFace, out stColor))
                        {
                            int iDiffuseIndex;
                            if (!oDiffuseDict.TryGetValue(stColor, out iDiffuseIndex))
                            {
                                iDiffuseIndex = oDiffuseDict.Count;
                                oDiffuseDict.Add(stColor, iDiffuseIndex);
                            }
                            oCorners[1].DiffuseColorIndex = (uint)iDiffuseIndex;
                        }
                        if (oVertexC.FaceDiffuseColors.TryGetValue(oFace, out stColor))
                        {
                            int iDiffuseIndex;
                            if (!oDiffuseDict.TryGetValue(stColor, out iDiffuseIndex))
                            {
                                iDiffuseIndex = oDiffuseDict.Count;
                                oDiffuseDict.Add(stColor, iDiffuseIndex);
                            }
                            oCorners[2].DiffuseColorIndex = (uint)iDiffuseIndex;
                        }
                    }

                    if (HasSpecularColors)
                    {
                        BBColor4 stColor;
                        if (oVertexA.FaceSpecularColors.TryGetValue(oFace, out stColor))
                        {
                            int iSpecularIndex;
                            if (!oSpecularDict.TryGetValue(stColor, out iSpecularIndex))
                            {
                                iSpecularIndex = oSpecularDict.Count;
                                oSpecularDict.Add(stColor, iSpecularIndex);
                            }
                            oCorners[0].SpecularColorIndex = (uint)iSpecularIndex;
                        }
                        if (oVertexB.FaceSpecularColors.TryGetValue(oFace, out stColor))
                        {
                            int iSpecularIndex;
                            if (!oSpecularDict.TryGetValue(stColor, out iSpecularIndex))
                            {
                                iSpecularIndex = oSpecularDict.Count;
                                oSpecularDict.Add(stColor, iSpecularIndex);
                            }
                            oCorners[1].SpecularColorIndex = (uint)iSpecularIndex;
                        }
                        if (oVertexC.FaceSpecularColors.TryGetValue(oFace, out stColor))
                        {
                            int iSpecularIndex;
                            if (!oSpecularDict.TryGetValue(stColor, out iSpecularIndex))
                            {
                                iSpecularIndex = oSpecularDict.Count;
                                oSpecularDict.Add(stColor, iSpecularIndex);
                            }
                            oCorners[2].SpecularColorIndex = (uint)iSpecularIndex;
                        }
                    }

                    if (HasTextures)
                    {
                        // Each corner gets a one-layer texture index array, which is filled only
                        // when the vertex has coordinates for this face.
                        oCorners[0].TextureCoordIndex = new uint[1];
                        oCorners[1].TextureCoordIndex = new uint[1];
                        oCorners[2].TextureCoordIndex = new uint[1];
                        U3DTextureCoord stCoord;
                        if (oVertexA.FaceTextureCoords.TryGetValue(oFace, out stCoord))
                        {
                            int iTextureIndex;
                            if (!oTexturesDict.TryGetValue(stCoord, out iTextureIndex))
                            {
                                iTextureIndex = oTexturesDict.Count;
                                oTexturesDict.Add(stCoord, iTextureIndex);
                            }
                            oCorners[0].TextureCoordIndex[0] = (uint)iTextureIndex;
                        }
                        if (oVertexB.FaceTextureCoords.TryGetValue(oFace, out stCoord))
                        {
                            int iTextureIndex;
                            if (!oTexturesDict.TryGetValue(stCoord, out iTextureIndex))
                            {
                                iTextureIndex = oTexturesDict.Count;
                                oTexturesDict.Add(stCoord, iTextureIndex);
                            }
                            oCorners[1].TextureCoordIndex[0] = (uint)iTextureIndex;
                        }
                        if (oVertexC.FaceTextureCoords.TryGetValue(oFace, out stCoord))
                        {
                            int iTextureIndex;
                            if (!oTexturesDict.TryGetValue(stCoord, out iTextureIndex))
                            {
                                iTextureIndex = oTexturesDict.Count;
                                oTexturesDict.Add(stCoord, iTextureIndex);
                            }
                            oCorners[2].TextureCoordIndex[0] = (uint)iTextureIndex;
                        }
                    }
                    // Every triangle of a face carries that face's AttributeIndex.
                    oFaces.Add(new U3DBaseFace(oMeshFace.AttributeIndex, oCorners));
                }
            }
            // The output lists are built from the map keys. They match the stored indices only
            // because Keys enumerates in insertion order, which a Dictionary that only ever gets
            // additions, as here, does.
            pNormals = oNormalsDict.Keys.ToList<BBVector3>();
            if (HasDiffuseColors)
                pDiffuse = oDiffuseDict.Keys.ToList<BBColor4>();
            else
                pDiffuse = null;
            if (HasSpecularColors)
                pSpecular = oSpecularDict.Keys.ToList<BBColor4>();
            else
                pSpecular = null;
            if (HasTextures)
                pTextures = oTexturesDict.Keys.ToList<U3DTextureCoord>();
            else
                pTextures = null;
            return oFaces;
        }

        internal override Polyhedron CreateFriendPolyhedron()
        {
            // A friend polyhedron shares the context and copies the three flags, so faces moved
            // into it read and write the same attribute maps.
            return new MeshPolyhedron(m_oContext)
            {
                HasTextures = this.HasTextures,
                HasDiffuseColors = this.HasDiffuseColors,
                HasSpecularColors = this.HasSpecularColors
            };
        }
    }
}
