/*
 * A mesh face for the boolean operations that carries an attribute index and stores normals,
 * colors and texture coordinates on each MeshVertex, keyed by face. AddNormalToVertices gives
 * every corner a flat normal taken from the plane. Clone rebuilds the loops in another polyhedron
 * and copies those values under the clone's key. BeginSplitAcrossIntersections and
 * EndSplitAcrossIntersections run as a pair around a split: the first moves the values into
 * private snapshot maps, and the second writes them back to this face and to the interior face.
 * The owning MeshPolyhedron's flags decide which values beyond normals are touched.
 */
using System.Collections.Generic;

using Mirilix.Core.NORTEVEX.Meshing;
using Mirilix.Core.NORTEVEX.U3D.Blocks;
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.Core.NORTEVEX.BooleanOps
{
    public class MeshPolyFace : PolyFace
    {
        #region Fields
        /// <summary>
        /// One snapshot map per attribute, keyed by the start vertex. BeginSplitAcrossIntersections
        /// fills them, and EndSplitAcrossIntersections clears them and sets them to null. A null
        /// normals map outside a split is what lets EndSplitAcrossIntersections return early.
        /// </summary>
        private Dictionary<MeshVertex, BBVector3> m_oPreSplitNormals;
        private Dictionary<MeshVertex, BBColor4> m_oPreSplitDiffuse;
        private Dictionary<MeshVertex, BBColor4> m_oPreSplitSpecular;
        private Dictionary<MeshVertex, U3DTextureCoord> m_oPreSplitTextures;
        #endregion  

        #region Constructors
        public MeshPolyFace(Polyhedron pPolyhedron, BBPlane pPlane, uint pAttributeIndex)
            : base(pPolyhedron, pPlane)
        {
            // Every triangle this face yields in MeshPolyhedron.Triangulate carries this index,
            // and so does the face that InitFriend creates.
            AttributeIndex = pAttributeIndex;
        }
        #endregion

        /// <summary>
        /// Returns an empty face in the given polyhedron with the same plane and attribute index;
        /// Clone then fills in its loops.
        /// </summary>
        protected override PolyFace InitFriend(Polyhedron pPolyhedron)
        {
            return new MeshPolyFace(pPolyhedron, Plane, AttributeIndex);
        }

        /// <summary>
        /// Gives each coedge's start vertex this face's plane normal, which covers each corner of
        /// every loop. A vertex that already has a normal for this face keeps it, so a second call,
        /// or a vertex met twice, does not throw on a duplicate key.
        /// </summary>
        internal void AddNormalToVertices()
        {
            foreach (LinkedList<CoEdge> oList in CoEdges)
            {
                foreach (CoEdge pCoEdge in oList)
                {
                    MeshVertex oVertex = pCoEdge.Start as MeshVertex;
                    if (!oVertex.FaceNormals.ContainsKey(this))
                        oVertex.FaceNormals.Add(this, Plane.Normal);
                }
            }
        }

        #region PolyFace Implementation
        public uint AttributeIndex { get; private set; }

        /// <summary>
        /// Each cloned end vertex takes this face's attributes under the clone as key. A vertex with
        /// no normal for this face takes none; one with a normal must also have every other
        /// enabled attribute, or the indexer throws.
        /// </summary>
        public override PolyFace Clone(Polyhedron pPolyhedron)
        {

            MeshPolyFace oClone = InitFriend(pPolyhedron) as MeshPolyFace;

            // Ignore and classification are copied as they stand, not worked out again for the new
            // polyhedron.
            oClone.Ignore = this.Ignore;
            oClone.m_eClassification = this.m_eClassification;

            // The copy is a new set, so changing either face's candidates leaves the other
            // untouched, but its entries are the same face objects as the original's.
            oClone.m_oPossibleIntersections = new HashSet<PolyFace>(this.m_oPossibleIntersections);

            // The attribute flags are read from this face's own polyhedron, not from pPolyhedron.
            MeshPolyhedron oPolyhedron = this.Polyhedron as MeshPolyhedron;

            foreach (LinkedList<CoEdge> oCoEdges in this.CoEdges)
            {
                LinkedList<CoEdge> oCloneCoEdges = new LinkedList<CoEdge>();
                foreach (CoEdge pCoEdge in oCoEdges)
                {
                    // Each cloned coedge is tied to the clone in three ways: its end vertex, its
                    // parent face and its edge's adjacency all point at oClone. It is then
                    // appended so the new loop keeps the source order.
                    CoEdge pCoEdgeClone = pCoEdge.Clone(pPolyhedron);
                    pCoEdgeClone.End.AddAdjacentFace(pPolyhedron, oClone);
                    pCoEdgeClone.SetParentFace(oClone);
                    pCoEdgeClone.Edge.AddAdjacentFace(
                        pCoEdgeClone,
                        oClone);
                    oCloneCoEdges.AddLast(pCoEdgeClone);

                    // Adding each start vertex covers every corner of a closed loop, since each
                    // corner starts one coedge.
                    pPolyhedron.AddVertex(pCoEdgeClone.Start);

                    MeshVertex oMeshVertex = pCoEdgeClone.End as MeshVertex;
                    // Values are read under this face's key on the clone's end vertex and stored
                    // under oClone on the same vertex. The second test skips a vertex that already
                    // has the clone's values, so meeting it again does not make Add throw.
                    if (oMeshVertex.FaceNormals.ContainsKey(this) && !oMeshVertex.FaceNormals.ContainsKey(oClone))
                    {
                        oMeshVertex.FaceNormals.Add(oClone, oMeshVertex.FaceNormals[this]);
                        if (oPolyhedron.HasDiffuseColors)
                            oMeshVertex.FaceDiffuseColors.Add(oClone, oMeshVertex.FaceDiffuseColors[this]);
                        if (oPolyhedron.HasSpecularColors)
                            oMeshVertex.FaceSpecularColors.Add(oClone, oMeshVertex.FaceSpecularColors[this]);
                        if (oPolyhedron.HasTextures)
                            oMeshVertex.FaceTextureCoords.Add(oClone, oMeshVertex.FaceTextureCoords[this]);
                    }
                }
                oClone.CoEdges.AddLast(oCloneCoEdges);
            }
                        
            return oClone;
        }

        /// <summary>
        /// Moves this face's values off its start vertices into the snapshot maps, leaving those
        /// vertices with no entry for this face until EndSplitAcrossIntersections. A missing normal
        /// is simply not captured. With a flag on, each start vertex must hold that attribute or
        /// the indexer throws, and a start vertex reached twice also throws.
        /// </summary>
        protected override void BeginSplitAcrossIntersections()
        {
            // A face with no loops returns before the maps exist, so they stay null and the
            // matching end call returns at once.
            if (this.CoEdges.Count == 0)
                return;

            MeshPolyhedron oPolyhedron = this.Polyhedron as MeshPolyhedron;
            m_oPreSplitNormals = new Dictionary<MeshVertex, BBVector3>();
            m_oPreSplitDiffuse = new Dictionary<MeshVertex, BBColor4>();
            m_oPreSplitSpecular = new Dictionary<MeshVertex, BBColor4>();
            m_oPreSplitTextures = new Dictionary<MeshVertex, U3DTextureCoord>();
            foreach (LinkedList<CoEdge> oCoEdges in this.CoEdges)
            {
                foreach (CoEdge pCoEdge in oCoEdges)
                {
                    MeshVertex oVertex = pCoEdge.Start as MeshVertex;
                    if (oVertex.FaceNormals.ContainsKey(this))
                    {
                        m_oPreSplitNormals.Add(oVertex, oVertex.FaceNormals[this]);
                        oVertex.FaceNormals.Remove(this);
                    }
                    if (oPolyhedron.HasDiffuseColors)
                    {
                        m_oPreSplitDiffuse.Add(oVertex, oVertex.FaceDiffuseColors[this]);
                        oVertex.FaceDiffuseColors.Remove(this);
                    }
                    if (oPolyhedron.HasSpecularColors)
                    {
                        m_oPreSplitSpecular.Add(oVertex, oVertex.FaceSpecularColors[this]);
                        oVertex.FaceSpecularColors.Remove(this);
                    }
                    if (oPolyhedron.HasTextures)
                    {
                        m_oPreSplitTextures.Add(oVertex, oVertex.FaceTextureCoords[this]);
                        oVertex.FaceTextureCoords.Remove(this);
                    }
                }
            }
        }

        /// <summary>
        /// Restores the snapshot to this face's start vertices and then to pInteriorFace's, only
        /// for captured vertices that have no entry yet for that face. Entries set during the split
        /// are kept, and vertices that were not captured get nothing here.
        /// </summary>
        protected override void EndSplitAcrossIntersections(PolyFace pInteriorFace)
        {
            if (m_oPreSplitNormals == null)
                return;

            MeshPolyhedron oPolyhedron = this.Polyhedron as MeshPolyhedron;
            foreach (LinkedList<CoEdge> oCoEdges in this.CoEdges)
            {
                foreach (CoEdge pCoEdge in oCoEdges)
                {
                    MeshVertex oVertex = pCoEdge.Start as MeshVertex;
                    if (!oVertex.FaceNormals.ContainsKey(this)
                        && m_oPreSplitNormals.ContainsKey(oVertex))
                        oVertex.FaceNormals.Add(this, m_oPreSplitNormals[oVertex]);
                    if (oPolyhedron.HasDiffuseColors
                        && !oVertex.FaceDiffuseColors.ContainsKey(this)
                        && m_oPreSplitDiffuse.ContainsKey(oVertex))
                        oVertex.FaceDiffuseColors.Add(this, m_oPreSplitDiffuse[oVertex]);
                    if (oPolyhedron.HasSpecularColors
                        && !oVertex.FaceSpecularColors.ContainsKey(this)
                        && m_oPreSplitSpecular.ContainsKey(oVertex))
                        oVertex.FaceSpecularColors.Add(this, m_oPreSplitSpecular[oVertex]);
                    if (oPolyhedron.HasTextures
                        && !oVertex.FaceTextureCoords.ContainsKey(this)
                        && m_oPreSplitTextures.ContainsKey(oVertex))
                        oVertex.FaceTextureCoords.Add(this, m_oPreSplitTextures[oVertex]);
                }
            }

            // The interior face takes its values from this face's snapshot, so a vertex found in
            // both faces gets the same values under both keys.
            foreach (LinkedList<CoEdge> oCoEdges in pInteriorFace.CoEdges)
            {
                foreach (CoEdge pCoEdge in oCoEdges)
                {
                    MeshVertex oVertex = pCoEdge.Start as MeshVertex;
                    if (!oVertex.FaceNormals.ContainsKey(pInteriorFace)
                        && m_oPreSplitNormals.ContainsKey(oVertex))
                        oVertex.FaceNormals.Add(pInteriorFace, m_oPreSplitNormals[oVertex]);
                    if (oPolyhedron.HasDiffuseColors
                        && !oVertex.FaceDiffuseColors.ContainsKey(pInteriorFace)
                        && m_oPreSplitDiffuse.ContainsKey(oVertex))
                        oVertex.FaceDiffuseColors.Add(pInteriorFace, m_oPreSplitDiffuse[oVertex]);
                    if (oPolyhedron.HasSpecularColors
                        && !oVertex.FaceSpecularColors.ContainsKey(pInteriorFace)
                        && m_oPreSplitSpecular.ContainsKey(oVertex))
                        oVertex.FaceSpecularColors.Add(pInteriorFace, m_oPreSplitSpecular[oVertex]);
                    if (oPolyhedron.HasTextures
                        && !oVertex.FaceTextureCoords.ContainsKey(pInteriorFace)
                        && m_oPreSplitTextures.ContainsKey(oVertex))
                        oVertex.FaceTextureCoords.Add(pInteriorFace, m_oPreSplitTextures[oVertex]); 
                }
            }

            // Clearing and nulling every map ends the split: a repeated end call returns early,
            // and the next begin call starts from new maps.
            m_oPreSplitNormals.Clear();
            m_oPreSplitNormals = null;
            m_oPreSplitTextures.Clear();
            m_oPreSplitTextures = null;
            m_oPreSplitDiffuse.Clear();
            m_oPreSplitDiffuse = null;
            m_oPreSplitSpecular.Clear();
            m_oPreSplitSpecular = null;
        }
        #endregion
    }
}
