/*
 * Keeps per-corner shading data (normals, diffuse and specular colours, texture coordinates) in
 * step with a face as the boolean code copies and splits it. The data lives on each MeshVertex in
 * dictionaries keyed by face, so a face finds its values by looking itself up in its corner
 * vertices. Clone re-keys those entries to the copy. BeginSplitAcrossIntersections and
 * EndSplitAcrossIntersections must run as a pair around a split: the first moves this face's
 * entries into private stashes, and the second writes them back onto this face and the interior
 * face wherever a vertex lacks them. Which colour and texture maps are touched depends on the
 * owning MeshPolyhedron's flags.
 */
using Mirilix.Core.NORTEVEX.Math;
using Mirilix.Core.NORTEVEX.U3D.Blocks;
using System.Collections.Generic;

namespace Mirilix.Core.NORTEVEX.BooleanOps
{
    public class MeshPolyFace : PolyFace
    {
        /// <summary>
        /// Stashes filled by BeginSplitAcrossIntersections and keyed by vertex. They are non-null
        /// only between Begin and EndSplitAcrossIntersections, and a null m_oPreSplitNormals is
        /// what tells End that there is nothing to restore.
        /// </summary>
        private Dictionary<MeshVertex, BBVector3> m_oPreSplitNormals;
        private Dictionary<MeshVertex, BBColor4> m_oPreSplitDiffuse;
        private Dictionary<MeshVertex, BBColor4> m_oPreSplitSpecular;
        private Dictionary<MeshVertex, Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes.U3DTextureCoord> m_oPreSplitTextures;

        /// <summary>
        /// Passed unchanged into friends and clones, and written into every triangle that
        /// MeshPolyhedron.Triangulate emits for this face.
        /// </summary>
        public uint AttributeIndex { get; private set; }

        public MeshPolyFace(Polyhedron pPolyhedron, BBPlane pPlane, uint pAttributeIndex)
            : base(pPolyhedron, pPlane)
        {
            AttributeIndex = pAttributeIndex;
        }

        protected override PolyFace InitFriend(Polyhedron pPolyhedron)
        {
            // Creates an empty face on another polyhedron with the same plane and attribute index.
            // The caller adds the co-edges and vertex data, as Clone does.
            return new MeshPolyFace(pPolyhedron, Plane, AttributeIndex);
        }

        /// <summary>
        /// Gives each start vertex of this face's co-edges the face's plane normal as its normal
        /// for this face. A normal already present is left untouched, so only vertices without data
        /// end up flat-shaded. Every Start must be a MeshVertex, or the as-cast yields null and the
        /// lookup throws.
        /// </summary>
        internal void AddNormalToVertices()
        {
            foreach (LinkedList<CoEdge> oCoEdgeChain in CoEdges)
            {
                foreach (CoEdge oCoEdge in oCoEdgeChain)
                {
                    var oMeshVertex = oCoEdge.Start as MeshVertex;
                    if (!oMeshVertex.FaceNormals.ContainsKey(this))
                    {
                        oMeshVertex.FaceNormals.Add(this, Plane.Normal);
                    }
                }
            }
        }

        public override PolyFace Clone(Polyhedron pPolyhedron)
        {
            // Copies Ignore and the classification, and puts the same candidate intersection faces
            // into a new set, so editing the clone's set leaves this face's set alone.
            var oNewFace = InitFriend(pPolyhedron) as MeshPolyFace;
            oNewFace.Ignore = Ignore;
            oNewFace.m_eClassification = this.m_eClassification;
            oNewFace.m_oPossibleIntersections = new HashSet<PolyFace>(m_oPossibleIntersections);
            // The colour and texture flags are read from this face's own polyhedron, not from
            // pPolyhedron.
            var oMeshPolyhedron = Polyhedron as MeshPolyhedron;

            foreach (LinkedList<CoEdge> oCoEdgeChain in CoEdges)
            {
                var oNewCoEdgeChain = new LinkedList<CoEdge>();
                foreach (CoEdge oCoEdge in oCoEdgeChain)
                {
                    // Each cloned co-edge is registered with the new face at its end vertex and
                    // its edge, and its start vertex is added to the new polyhedron. The chains
                    // keep their order.
                    CoEdge oNewCoEdge = oCoEdge.Clone(pPolyhedron);
                    oNewCoEdge.End.AddAdjacentFace(pPolyhedron, oNewFace);
                    oNewCoEdge.SetParentFace(oNewFace);
                    oNewCoEdge.Edge.AddAdjacentFace(oNewCoEdge, oNewFace);
                    oNewCoEdgeChain.AddLast(oNewCoEdge);
                    pPolyhedron.AddVertex(oNewCoEdge.Start);

                    var oMeshVertex = oNewCoEdge.End as MeshVertex;
                    // A vertex with no normal for this face is skipped. The check also keeps a
                    // vertex shared by several co-edges of the chain from being added twice for
                    // the clone, which would make Dictionary.Add throw.
                    if (oMeshVertex.FaceNormals.ContainsKey(this) && !oMeshVertex.FaceNormals.ContainsKey(oNewFace))
                    {
                        // The entries keyed by this face are copied under the clone's key. The
                        // colour and texture maps are indexed directly, so when a flag is set the
                        // vertex must hold that entry for this face or the lookup throws.
                        BBVector3 oNormal = oMeshVertex.FaceNormals[this];
                        oMeshVertex.FaceNormals.Add(oNewFace, oNormal);
                        if (oMeshPolyhedron.HasDiffuseColors)
                        {
                            BBColor4 oColor = oMeshVertex.FaceDiffuseColors[this];
                            oMeshVertex.FaceDiffuseColors.Add(oNewFace, oColor);
                        }
                        if (oMeshPolyhedron.HasSpecularColors)
                        {
                            BBColor4 oColor = oMeshVertex.FaceSpecularColors[this];
                            oMeshVertex.FaceSpecularColors.Add(oNewFace, oColor);
                        }
                        if (oMeshPolyhedron.HasTextures)
                        {
                            var oTexture = oMeshVertex.FaceTextureCoords[this];
                            oMeshVertex.FaceTextureCoords.Add(oNewFace, oTexture);
                        }
                    }
                }
                oNewFace.CoEdges.AddLast(oNewCoEdgeChain);
            }
            return oNewFace;
        }

        protected override void BeginSplitAcrossIntersections()
        {
            // A face with no loops stores no stash, which makes the matching
            // EndSplitAcrossIntersections do nothing.
            if (CoEdges.Count == 0)
                return;
            var oMeshPolyhedron = Polyhedron as MeshPolyhedron;
            m_oPreSplitNormals = new Dictionary<MeshVertex, BBVector3>();
            m_oPreSplitDiffuse = new Dictionary<MeshVertex, BBColor4>();
            m_oPreSplitSpecular = new Dictionary<MeshVertex, BBColor4>();
            m_oPreSplitTextures = new Dictionary<MeshVertex, Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes.U3DTextureCoord>();

            // Entries are moved off the vertices rather than copied. The colour and texture maps
            // are read without a check, so with a flag set every start vertex must hold an entry
            // for this face, whereas the normal is moved only if present.
            foreach (LinkedList<CoEdge> oCoEdgeChain in CoEdges)
            {
                foreach (CoEdge oCoEdge in oCoEdgeChain)
                {
                    var oMeshVertex = oCoEdge.Start as MeshVertex;
                    if (oMeshVertex.FaceNormals.ContainsKey(this))
                    {
                        m_oPreSplitNormals.Add(oMeshVertex, oMeshVertex.FaceNormals[this]);
                        oMeshVertex.FaceNormals.Remove(this);
                    }
                    if (oMeshPolyhedron.HasDiffuseColors)
                    {
                        m_oPreSplitDiffuse.Add(oMeshVertex, oMeshVertex.FaceDiffuseColors[this]);
                        oMeshVertex.FaceDiffuseColors.Remove(this);
                    }
                    if (oMeshPolyhedron.HasSpecularColors)
                    {
                        m_oPreSplitSpecular.Add(oMeshVertex, oMeshVertex.FaceSpecularColors[this]);
                        oMeshVertex.FaceSpecularColors.Remove(this);
                    }
                    if (oMeshPolyhedron.HasTextures)
                    {
                        m_oPreSplitTextures.Add(oMeshVertex, oMeshVertex.FaceTextureCoords[this]);
                        oMeshVertex.FaceTextureCoords.Remove(this);
                    }
                }
            }
        }

        protected override void EndSplitAcrossIntersections(PolyFace pInteriorFace)
        {
            // Does nothing when BeginSplitAcrossIntersections stored nothing, for example for a
            // face with no loops.
            if (m_oPreSplitNormals == null)
                return;
            var oMeshPolyhedron = Polyhedron as MeshPolyhedron;

            // Restore
            foreach (LinkedList<CoEdge> oCoEdgeChain in CoEdges)
            {
                foreach (CoEdge oCoEdge in oCoEdgeChain)
                {
                    var oMeshVertex = oCoEdge.Start as MeshVertex;
                    // Only gaps are filled. A vertex that already has a value for this face keeps
                    // it, and a vertex absent from the stash gets nothing here.
                    if (!oMeshVertex.FaceNormals.ContainsKey(this) && m_oPreSplitNormals.ContainsKey(oMeshVertex))
                    {
                        oMeshVertex.FaceNormals.Add(this, m_oPreSplitNormals[oMeshVertex]);
                    }
                    if (oMeshPolyhedron.HasDiffuseColors &&
                        !oMeshVertex.FaceDiffuseColors.ContainsKey(this) && m_oPreSplitDiffuse.ContainsKey(oMeshVertex))
                    {
                        oMeshVertex.FaceDiffuseColors.Add(this, m_oPreSplitDiffuse[oMeshVertex]);
                    }
                    if (oMeshPolyhedron.HasSpecularColors &&
                        !oMeshVertex.FaceSpecularColors.ContainsKey(this) && m_oPreSplitSpecular.ContainsKey(oMeshVertex))
                    {
                        oMeshVertex.FaceSpecularColors.Add(this, m_oPreSplitSpecular[oMeshVertex]);
                    }
                    if (oMeshPolyhedron.HasTextures &&
                        !oMeshVertex.FaceTextureCoords.ContainsKey(this) && m_oPreSplitTextures.ContainsKey(oMeshVertex))
                    {
                        oMeshVertex.FaceTextureCoords.Add(this, m_oPreSplitTextures[oMeshVertex]);
                    }
                }
            }
            // The interior face receives the same pre-split values at every vertex it shares with
            // this face, so both pieces carry the data the face had before the split.
            foreach (LinkedList<CoEdge> oCoEdgeChain in pInteriorFace.CoEdges)
            {
                foreach (CoEdge oCoEdge in oCoEdgeChain)
                {
                    var oMeshVertex = oCoEdge.Start as MeshVertex;
                    if (!oMeshVertex.FaceNormals.ContainsKey(pInteriorFace) && m_oPreSplitNormals.ContainsKey(oMeshVertex))
                    {
                        oMeshVertex.FaceNormals.Add(pInteriorFace, m_oPreSplitNormals[oMeshVertex]);
                    }
                    if (oMeshPolyhedron.HasDiffuseColors && 
                        !oMeshVertex.FaceDiffuseColors.ContainsKey(pInteriorFace) && m_oPreSplitDiffuse.ContainsKey(oMeshVertex))
                    {
                        oMeshVertex.FaceDiffuseColors.Add(pInteriorFace, m_oPreSplitDiffuse[oMeshVertex]);
                    }
                    if (oMeshPolyhedron.HasSpecularColors &&
                        !oMeshVertex.FaceSpecularColors.ContainsKey(pInteriorFace) && m_oPreSplitSpecular.ContainsKey(oMeshVertex))
                    {
                        oMeshVertex.FaceSpecularColors.Add(pInteriorFace, m_oPreSplitSpecular[oMeshVertex]);
                    }
                    if (oMeshPolyhedron.HasTextures &&
                        !oMeshVertex.FaceTextureCoords.ContainsKey(pInteriorFace) && m_oPreSplitTextures.ContainsKey(oMeshVertex))
                    {
                        oMeshVertex.FaceTextureCoords.Add(pInteriorFace, m_oPreSplitTextures[oMeshVertex]);
                    }
                }
            }

            // Clearing and nulling the stashes returns the face to the no-stash state, so a second
            // End call does nothing until Begin runs again.
            m_oPreSplitNormals.Clear();
            m_oPreSplitNormals = null;
            m_oPreSplitTextures.Clear();
            m_oPreSplitTextures = null;
            m_oPreSplitDiffuse.Clear();
            m_oPreSplitDiffuse = null;
            m_oPreSplitSpecular.Clear();
            m_oPreSplitSpecular = null;
        }
    }
}
