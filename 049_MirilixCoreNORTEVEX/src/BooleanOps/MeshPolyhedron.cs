/*
 * A polyhedron for the boolean operations whose faces and vertices are the mesh kinds, with three
 * flags that choose which vertex attributes beyond normals are carried. When the base splits a
 * coedge, OnCoEdgeSplit gives the new vertex blended values for that face. After the boolean work,
 * Triangulate turns each face's closed loops into triangles and builds the deduplicated normal,
 * color and texture lists that the triangle corners index into. CreateFriendPolyhedron makes an
 * empty polyhedron with the same flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.Core.NORTEVEX.Meshing;
using Mirilix.Core.NORTEVEX.U3D.Blocks;
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;
using Mirilix.Core.SharedUtilities;

namespace Mirilix.Core.NORTEVEX.BooleanOps
{
    public class MeshPolyhedron : Polyhedron
    {
        /// <summary>
        /// Each flag decides whether the matching per-face dictionaries on MeshVertex are written
        /// on a split, copied on a clone and output by Triangulate. Normals have no flag and are
        /// always handled. Set a flag only when every face vertex carries that attribute, because
        /// enabled attributes are read through indexers that throw on a missing key.
        /// </summary>
        public bool HasTextures;
        public bool HasDiffuseColors;
        public bool HasSpecularColors;

        #region Constructors
        public MeshPolyhedron(Context pContext)
            : base(pContext)
        {
            HasTextures = false;
            HasDiffuseColors = false;
            HasSpecularColors = false;
        }
        #endregion

        #region Polyhedron implementation
        /// <summary>
        /// Faces the base creates start with attribute index 0.
        /// </summary>
        protected override PolyFace CreateFace(Polyhedron pPolyhedron, BBPlane pPlane)
        {
            return new MeshPolyFace(pPolyhedron, pPlane, 0);
        }

        /// <summary>
        /// The context's CreateMeshVertex supplies every vertex, and the MeshVertex casts here and
        /// in MeshPolyFace rely on each vertex being one.
        /// </summary>
        protected override Vertex CreateVertex(BBVector3 pPosition)
        {
            return m_oContext.CreateMeshVertex(pPosition);
        }

        /// <summary>
        /// Gives the split vertex values for pFace by blending those of the edge's two ends at the
        /// split's position along the edge ray. A split vertex that already has a normal for pFace
        /// is left alone, attributes included. Both ends must already hold a normal, and each
        /// enabled attribute, for pFace.
        /// </summary>
        protected override void OnCoEdgeSplit(PolyFace pFace, CoEdge pCoEdge, Vertex pSplit)
        {
            // The ends come from the edge whose ray yields the blend parameter, not from the
            // coedge, so they pair with that ray rather than with this coedge's direction.
            MeshVertex oStart = (MeshVertex)pCoEdge.Edge.Start;
            MeshVertex oSplit = (MeshVertex)pSplit;
            MeshVertex oEnd = (MeshVertex)pCoEdge.Edge.End;
            
            //Set normals for new vertex
            if (!oSplit.FaceNormals.ContainsKey(pFace))
            {
                // nAlpha is the split's parameter along the edge ray, and every attribute uses the
                // same factor. With the usual linear blend, 0.25 gives three quarters of the start
                // value plus one quarter of the end value.
                double nAlpha = pCoEdge.Edge.Ray.GetProjectedParameterValue(oSplit.Position);

                BBVector3 oStartNormal = oStart.FaceNormals[pFace];
                BBVector3 oEndNormal = oEnd.FaceNormals[pFace];            
                oSplit.FaceNormals.Add(pFace, BBVector3.Lerp(
                    oStartNormal,
                    oEndNormal,
                    nAlpha));

                if (HasDiffuseColors)
                    oSplit.FaceDiffuseColors.Add(pFace, BBColor4.Lerp(
                        oStart.FaceDiffuseColors[pFace],
                        oEnd.FaceDiffuseColors[pFace],
                        nAlpha));
                if (HasSpecularColors)
                    oSplit.FaceSpecularColors.Add(pFace, BBColor4.Lerp(
                        oStart.FaceSpecularColors[pFace],
                        oEnd.FaceSpecularColors[pFace],
                        nAlpha));
                if (HasTextures)
                    oSplit.FaceTextureCoords.Add(pFace, U3DTextureCoord.Lerp(
                        oStart.FaceTextureCoords[pFace],
                        oEnd.FaceTextureCoords[pFace],
                        nAlpha));
            }            
        }
        #endregion  

        #region Mesh-specific
        /// <summary>
        /// Returns one U3DBaseFace per triangle and fills the out lists those triangles index into.
        /// Positions come in polyhedron vertex order; normals, colors and texture coordinates come
        /// as distinct values in the order first met. pNormals is always a list, possibly empty,
        /// while the other attribute lists are null when their flag is off.
        /// </summary>
        public List<U3DBaseFace> Triangulate(out List<BBVector3> pVertices, out List<BBVector3> pNormals, out List<BBColor4> pDiffuse, out List<BBColor4> pSpecular, out List<U3DTextureCoord> pTextures)
        {
            //Triangulates the polyhedron and generates the mesh info outputs

            pVertices = new List<BBVector3>();
            pNormals = null;
            Dictionary<BBVector3, int> oNormalIndex = new Dictionary<BBVector3, int>();
            Dictionary<BBColor4, int> oDiffuseIndex = new Dictionary<BBColor4, int>();
            Dictionary<BBColor4, int> oSpecularIndex = new Dictionary<BBColor4, int>();
            Dictionary<U3DTextureCoord, int> oTextureIndex = new Dictionary<U3DTextureCoord, int>();
            List<U3DBaseFace> oTriangles = new List<U3DBaseFace>();
            
            //to allow faces to index into vertices
            List<MeshVertex> vertices = new List<MeshVertex>(m_oVertices.Count);           
            // vertexIndex maps a vertex's own Index to its slot in pVertices, and vertices holds
            // the MeshVertex at the same slot. One triangulation index therefore reaches both the
            // position and the attribute dictionaries.
            Dictionary<int, int> vertexIndex = new Dictionary<int, int>();
            foreach (Vertex oVertex in m_oVertices)
            {
                vertexIndex[oVertex.Index] = pVertices.Count;
                pVertices.Add(oVertex.Position);
                vertices.Add(oVertex as MeshVertex);
            }

            //Triangulate faces
            foreach (PolyFace oFace in m_oFaces)
            {
                //gather the face data
                MeshPolyFace oMeshFace = oFace as MeshPolyFace;
                List<List<int>> oHoles = new List<List<int>>();

                // Only loops whose first start equals their last end are passed on; a loop that
                // does not close is left out of the face's triangulation. Within a loop, any
                // vertex missing from vertexIndex is skipped.
                foreach (LinkedList<CoEdge> oCoEdges in oFace.CoEdges)
                {
                    //degenerate coedges cannot be triangulated
                    if (oCoEdges.First.Value.Start == oCoEdges.Last.Value.End)
                    {
                        List<int> oHole = new List<int>(oCoEdges.Count);
                        foreach (CoEdge pCoEdge in oCoEdges)
                        {
                            if (vertexIndex.ContainsKey(pCoEdge.Start.Index))
                                oHole.Add(vertexIndex[pCoEdge.Start.Index]);
                        }
                        oHoles.Add(oHole);
                    }
                }
                
                //triangulate this face, then split into triangles
                List<int> oTriangulation = PlaneBuilder.Triangulate(pVertices, oHoles, oFace.Plane.Normal, true, true);
                // The result is read three entries at a time, each a slot in pVertices that also
                // indexes vertices, and each triangle carries the face's AttributeIndex.
                for (int i = 0; i < oTriangulation.Count; i += 3)
                {
                    U3DBaseCornerInfo[] oCorners = new U3DBaseCornerInfo[3];
                    oCorners[0] = new U3DBaseCornerInfo();
                    oCorners[1] = new U3DBaseCornerInfo();
                    oCorners[2] = new U3DBaseCornerInfo();

                    //positions
                    oCorners[0].PositionIndex = (uint)oTriangulation[i];
                    oCorners[1].PositionIndex = (uint)oTriangulation[i+1];
                    oCorners[2].PositionIndex = (uint)oTriangulation[i+2];

                    MeshVertex oVert0 = vertices[oTriangulation[i]];
                    MeshVertex oVert1 = vertices[oTriangulation[i+1]];
                    MeshVertex oVert2 = vertices[oTriangulation[i+2]];
                    
                    //normals
                    BBVector3 oVec3;
                    int n;
                    // A new normal gets the dictionary's count as its index, so equal values under
                    // the type's own equality share one index. For example, if corners 0 and 1 of
                    // the first triangle share a normal and corner 2 has another, they get 0, 0
                    // and 1. A corner whose vertex has no normal for this face keeps the
                    // NormalIndex the new corner started with.
                    if (oVert0.FaceNormals.TryGetValue(oFace, out oVec3))
                    {
                        if (!oNormalIndex.TryGetValue(oVec3, out n))
                        {
                            n = oNormalIndex.Count;
                            oNormalIndex.Add(oVec3, n);
                        }
                        oCorners[0].NormalIndex = (uint)n;
                    }
                    if (oVert1.FaceNormals.TryGetValue(oFace, out oVec3))
                    {
                        if (!oNormalIndex.TryGetValue(oVec3, out n))
                        {
                            n = oNormalIndex.Count;
                            oNormalIndex.Add(oVec3, n);
                        }
                        oCorners[1].NormalIndex = (uint)n;
                    }
                    if (oVert2.FaceNormals.TryGetValue(oFace, out oVec3))
                    {
                        if (!oNormalIndex.TryGetValue(oVec3, out n))
                        {
                            n = oNormalIndex.Count;
                            oNormalIndex.Add(oVec3, n);
                        }
                        oCorners[2].NormalIndex = (uint)n;
                    }

                    //Diffuse colors
                    if (HasDiffuseColors)
                    {
                        BBColor4 c4;
                        if (oVert0.FaceDiffuseColors.TryGetValue(oFace, out c4))
                        {
                            if (!oDiffuseIndex.TryGetValue(c4, out n))
                            {
                                n = oDiffuseIndex.Count;
                                oDiffuseIndex.Add(c4, n);
                            }
                            oCorners[0].DiffuseColorIndex = (uint)n;
                        }
                        if (oVert1.FaceDiffuseColors.TryGetValue(oFace, out c4))
                        {
                            if (!oDiffuseIndex.TryGetValue(c4, out n))
                            {
                                n = oDiffuseIndex.Count;
                                oDiffuseIndex.Add(c4, n);
                            }
                            oCorners[1].DiffuseColorIndex = (uint)n;
                        }
                        if (oVert2.FaceDiffuseColors.TryGetValue(oFace, out c4))
                        {
                            if (!oDiffuseIndex.TryGetValue(c4, out n))
                            {
                                n = oDiffuseIndex.Count;
                                oDiffuseIndex.Add(c4, n);
                            }
                            oCorners[2].DiffuseColorIndex = (uint)n;
                        }
                    }

                    //Specular colors
                    if (HasSpecularColors)
                    {
                        BBColor4 c4;
                        if (oVert0.FaceSpecularColors.TryGetValue(oFace, out c4))
                        {
                            if (!oSpecularIndex.TryGetValue(c4, out n))
                            {
                                n = oSpecularIndex.Count;
                                oSpecularIndex.Add(c4, n);
                            }
                            oCorners[0].SpecularColorIndex = (uint)n;
                        }
                        if (oVert1.FaceSpecularColors.TryGetValue(oFace, out c4))
                        {
                            if (!oSpecularIndex.TryGetValue(c4, out n))
                            {
                                n = oSpecularIndex.Count;
                                oSpecularIndex.Add(c4, n);
                            }
                            oCorners[1].SpecularColorIndex = (uint)n;
                        }
                        if (oVert2.FaceSpecularColors.TryGetValue(oFace, out c4))
                        {
                            if (!oSpecularIndex.TryGetValue(c4, out n))
                            {
                                n = oSpecularIndex.Count;
                                oSpecularIndex.Add(c4, n);
                            }
                            oCorners[2].SpecularColorIndex = (uint)n;
                        }
                    }

                    //Textures
                    if (HasTextures)
                    {
                        // Every corner gets a one-entry texture index array, even when its vertex
                        // has no coordinate for this face.
                        oCorners[0].TextureCoordIndex = new uint[1];
                        oCorners[1].TextureCoordIndex = new uint[1];
                        oCorners[2].TextureCoordIndex = new uint[1];
                        U3DTextureCoord t2;
                        if (oVert0.FaceTextureCoords.TryGetValue(oFace, out t2))
                        {
                            if (!oTextureIndex.TryGetValue(t2, out n))
                            {
                                n = oTextureIndex.Count;
                                oTextureIndex.Add(t2, n);
                            }
                            oCorners[0].TextureCoordIndex[0] = (uint)n;
                        }
                        if (oVert1.FaceTextureCoords.TryGetValue(oFace, out t2))
                        {
                            if (!oTextureIndex.TryGetValue(t2, out n))
                            {
                                n = oTextureIndex.Count;
                                oTextureIndex.Add(t2, n);
                            }
                            oCorners[1].TextureCoordIndex[0] = (uint)n;
                        }
                        if (oVert2.FaceTextureCoords.TryGetValue(oFace, out t2))
                        {
                            if (!oTextureIndex.TryGetValue(t2, out n))
                            {
                                n = oTextureIndex.Count;
                                oTextureIndex.Add(t2, n);
                            }
                            oCorners[2].TextureCoordIndex[0] = (uint)n;
                        }
                    }

                    //Fill in final triangle and add it
                    oTriangles.Add(new U3DBaseFace(oMeshFace.AttributeIndex,
                        oCorners));
                }
            }

            // Keys are only added here, never removed, and each was given the count at the moment
            // it was added as its index. The output lists are built from those keys after all
            // faces are done.
            pNormals = oNormalIndex.Keys.ToList();

            if (HasDiffuseColors)
                pDiffuse = oDiffuseIndex.Keys.ToList();
            else
                pDiffuse = null;

            if (HasSpecularColors)
                pSpecular = oSpecularIndex.Keys.ToList();
            else
                pSpecular = null;

            if (HasTextures)
                pTextures = oTextureIndex.Keys.ToList();
            else
                pTextures = null;

            return oTriangles;
        }
        #endregion

        /// <summary>
        /// The new polyhedron starts empty in the same context and copies the three flags, so faces
        /// cloned into it go on carrying the same attributes.
        /// </summary>
        internal override Polyhedron CreateFriendPolyhedron()
        {
            return new MeshPolyhedron(m_oContext)
            {
                HasTextures = this.HasTextures,
                HasDiffuseColors = this.HasDiffuseColors,
                HasSpecularColors = this.HasSpecularColors
            };
        }
    }
}
