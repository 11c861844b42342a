/*
 * A mesh face extends the generic polygon face with an attribute index and keeps per-vertex
 * shading data (normals, diffuse and specular colors, texture coordinates). That data lives in
 * dictionaries on each MeshVertex, keyed by the face. Clone rebuilds the edge loops on another
 * polyhedron and files the copied vertex data under the new face. A split must call
 * BeginSplitAcrossIntersections before EndSplitAcrossIntersections. Begin moves this face's
 * entries off its vertices into the saved dictionaries, and End hands them back to this face and
 * to the interior face, then drops the saved state.
 */
using System.Collections.Generic;
using Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.NORTEVEX.BooleanOps
{
    public class MeshPolyFace : PolyFace
    {
        /// <summary>
        /// These hold, per vertex, the values that were keyed by this face while a split is under
        /// way. Begin fills them and End empties them, and they are null at all other times. End
        /// uses a null m_dSavedNormals as the sign that nothing was saved.
        /// </summary>
        private Dictionary<MeshVertex, BBVector3> m_dSavedNormals;
        private Dictionary<MeshVertex, BBColor4> m_dSavedDiffuse;
        private Dictionary<MeshVertex, BBColor4> m_dSavedSpecular;
        private Dictionary<MeshVertex, U3DTextureCoord> m_dSavedTexCoords;

        private uint m_attributeIndex;
        /// <summary>
        /// Gets the attribute index of this face - indicates which shading attributes to use.
        /// I don't like setting this on the generic PolyFace, because BooleanOps must know something
        /// about the specific vertex and face formats in order to retain and interpolate attributes.
        /// </summary>
        public uint AttributeIndex
        {
            get { return m_attributeIndex; }
            private set { m_attributeIndex = value; }
        }

        public MeshPolyFace(Polyhedron pPolyhedron,
            BBPlane pPlane,
            uint pAttributeIndex)
            : base(pPolyhedron, pPlane)
        {
            AttributeIndex = pAttributeIndex;
        }

        /// <summary>
        /// Makes an empty face on the given polyhedron with the same plane and attribute index but
        /// no loops; Clone uses it and then fills in the loops.
        /// </summary>
        protected override PolyFace InitFriend(Polyhedron pPolyhedron)
        {
            return new MeshPolyFace(pPolyhedron, Plane, AttributeIndex);
        }

        /// <summary>
        /// Gives the start vertex of each coedge this face's plane normal as its normal for this
        /// face. A vertex that already has an entry keeps it, so a vertex reached twice is set only
        /// once.
        /// </summary>
        internal void FixNormals()
        {
            foreach(var loop in this.CoEdges)
            {
                foreach(CoEdge edge in loop)
                {
                    MeshVertex vert = edge.Start as MeshVertex;
                    if (!vert.FaceNormals.ContainsKey(this))
                    {
                        vert.FaceNormals.Add(this, this.Plane.Normal);
                    }
                }
            }
        }

        /// <summary>
        /// The source face must belong to a MeshPolyhedron, because its attribute flags decide
        /// which dictionaries are copied. Loop order and the order of coedges within each loop are
        /// kept.
        /// </summary>
        public override PolyFace Clone(Polyhedron pPolyhedron)
        {
            MeshPolyFace cloneFace = this.InitFriend(pPolyhedron) as MeshPolyFace;
            MeshPolyhedron meshPolyhedron = this.Polyhedron as MeshPolyhedron;
            
            cloneFace.Ignore = this.Ignore;
            cloneFace.m_eClassification = this.m_eClassification;
            // A new set is built so that later changes to the clone's candidates do not reach the
            // source face.
            cloneFace.m_oPossibleIntersections = new HashSet<PolyFace>(this.m_oPossibleIntersections);
            
            foreach (LinkedList<CoEdge> loop in this.CoEdges)
            {
                LinkedList<CoEdge> newLoop = new LinkedList<CoEdge>();
                foreach (CoEdge edge in loop)
                {
                    CoEdge newEdge = edge.MeshClone(pPolyhedron);
                    newEdge.End.AddAdjacentFace(pPolyhedron, cloneFace);
                    newEdge.SetParentFace(cloneFace);
                    newEdge.Edge.AddAdjacentCoEdge(newEdge, cloneFace);
                    newLoop.AddLast(newEdge);
                    // The start vertex is registered with the target polyhedron, while the end
                    // vertex gets the face adjacency and the copied shading data.
                    pPolyhedron.AddVertex(newEdge.Start);
                    
                    MeshVertex newVert = newEdge.End as MeshVertex;
                    
                    // since we know that the clone is a copy, we can copy all the face data over
                    // Need to be carefull. We may not have set the normals, for example, on an empty mesh
                    // used when keeping the intersection (which does not call FixNormals)
                    if(newVert.FaceNormals.ContainsKey(this) && !newVert.FaceNormals.ContainsKey(cloneFace)) 
                    {
                        // newVert has a normal keyed by the source face (this), and must hold
                        // entries for every other enabled attribute too, or these lookups throw;
                        // the clone then shares those same values under its own key.
                        newVert.FaceNormals.Add(cloneFace, newVert.FaceNormals[this]);
                        // Each attribute is copied only when the polyhedron carries it, matching
                        // the flags that Begin and End check.
                        if (meshPolyhedron.HasDiffuseColors)
                        {
                            newVert.FaceDiffuseColors.Add(cloneFace, newVert.FaceDiffuseColors[this]);
                        }
                        if (meshPolyhedron.HasSpecularColors)
                        {
                            newVert.FaceSpecularColors.Add(cloneFace, newVert.FaceSpecularColors[this]);
                        }

                        if (meshPolyhedron.HasTextures)
                        {
                            newVert.FaceTextureCoords.Add(cloneFace, newVert.FaceTextureCoords[this]);
                        }
                    }
                }
                // The loop is appended only once all its coedges are wired, so the clone's loops
                // come out in the same order as the source's.
                cloneFace.CoEdges.AddLast(newLoop);
            }
            return cloneFace;
        }

        /// <summary>
        /// Every vertex that starts a coedge must have a diffuse, specular or texture entry for
        /// this face whenever the polyhedron has that attribute, since these values are read
        /// without a check. A vertex may also start only one coedge across the loops, because Add
        /// throws on a duplicate key.
        /// </summary>
        protected override void BeginSplitAcrossIntersections()
        {
            // On a face with no loops the saved dictionaries stay null, so the matching End
            // returns at once.
            if (this.CoEdges.Count == 0)
            {
                return;
            }
            MeshPolyhedron meshPolyhedron = this.Polyhedron as MeshPolyhedron;
            this.m_dSavedNormals = new Dictionary<MeshVertex, BBVector3>();
            this.m_dSavedDiffuse = new Dictionary<MeshVertex, BBColor4>();
            this.m_dSavedSpecular = new Dictionary<MeshVertex, BBColor4>();
            this.m_dSavedTexCoords = new Dictionary<MeshVertex, U3DTextureCoord>();

            foreach(var loop in this.CoEdges)
            {
                foreach(CoEdge edge in loop)
                {
                    MeshVertex vert = edge.Start as MeshVertex;
                    if (vert.FaceNormals.ContainsKey(this))
                    {
                        this.m_dSavedNormals.Add(vert, vert.FaceNormals[this]);
                        // The entry is removed so that, during the split, the vertices hold no
                        // data for this face; End adds it back for the vertices the face still
                        // uses.
                        vert.FaceNormals.Remove(this);
                    }

                    if (meshPolyhedron.HasDiffuseColors)
                    {
                        this.m_dSavedDiffuse.Add(vert, vert.FaceDiffuseColors[this]);
                        vert.FaceDiffuseColors.Remove(this);
                    }

                    if (meshPolyhedron.HasSpecularColors)
                    {
                        this.m_dSavedSpecular.Add(vert, vert.FaceSpecularColors[this]);
                        vert.FaceSpecularColors.Remove(this);
                    }

                    if (meshPolyhedron.HasTextures)
                    {
                        this.m_dSavedTexCoords.Add(vert, vert.FaceTextureCoords[this]);
                        vert.FaceTextureCoords.Remove(this);
                    }
                }
            }
        }

        /// <summary>
        /// Called after the split. It needs pInteriorFace, the piece split off from this face,
        /// which gets the same per-vertex values.
        /// </summary>
        protected override void EndSplitAcrossIntersections(PolyFace pInteriorFace)
        {
            if (this.m_dSavedNormals == null)
            {
                return;
            }

            MeshPolyhedron meshPolyhedron = this.Polyhedron as MeshPolyhedron;
            foreach (var loop in this.CoEdges)
            {
                foreach (CoEdge edge in loop)
                {
                    MeshVertex vert = edge.Start as MeshVertex;
                    // Only vertices that were saved in Begin get data back. For example, if a quad
                    // is cut into two pieces, the two new cut vertices are not in the saved map
                    // and get no entry. An entry that is already present is left unchanged.
                    if (!vert.FaceNormals.ContainsKey(this) && this.m_dSavedNormals.ContainsKey(vert))
                    {
                        vert.FaceNormals.Add(this, this.m_dSavedNormals[vert]);
                    }

                    if (meshPolyhedron.HasDiffuseColors && !vert.FaceDiffuseColors.ContainsKey(this) && this.m_dSavedDiffuse.ContainsKey(vert))
                    {
                        vert.FaceDiffuseColors.Add(this, this.m_dSavedDiffuse[vert]);
                    }

                    if (meshPolyhedron.HasSpecularColors && !vert.FaceSpecularColors.ContainsKey(this) && this.m_dSavedSpecular.ContainsKey(vert))
                    {
                        vert.FaceSpecularColors.Add(this, this.m_dSavedSpecular[vert]);
                    }

                    if (meshPolyhedron.HasTextures && !vert.FaceTextureCoords.ContainsKey(this) && this.m_dSavedTexCoords.ContainsKey(vert))
                    {
                        vert.FaceTextureCoords.Add(this, this.m_dSavedTexCoords[vert]);
                    }
                }
            }

            // The interior face shares original vertices with this face, and each shared one gets
            // the value this face had. Vertices the split created again get none.
            foreach (var loop in pInteriorFace.CoEdges)
            {
                foreach (CoEdge edge in loop)
                {
                    MeshVertex vert = edge.Start as MeshVertex;
                    if (!vert.FaceNormals.ContainsKey(pInteriorFace) && this.m_dSavedNormals.ContainsKey(vert))
                    {
                        vert.FaceNormals.Add(pInteriorFace, this.m_dSavedNormals[vert]);
                    }

                    if (meshPolyhedron.HasDiffuseColors && !vert.FaceDiffuseColors.ContainsKey(pInteriorFace) && this.m_dSavedDiffuse.ContainsKey(vert))
                    {
                        vert.FaceDiffuseColors.Add(pInteriorFace, this.m_dSavedDiffuse[vert]);
                    }

                    if (meshPolyhedron.HasSpecularColors && !vert.FaceSpecularColors.ContainsKey(pInteriorFace) && this.m_dSavedSpecular.ContainsKey(vert))
                    {
                        vert.FaceSpecularColors.Add(pInteriorFace, this.m_dSavedSpecular[vert]);
                    }

                    if (meshPolyhedron.HasTextures && !vert.FaceTextureCoords.ContainsKey(pInteriorFace) && this.m_dSavedTexCoords.ContainsKey(vert))
                    {
                        vert.FaceTextureCoords.Add(pInteriorFace, this.m_dSavedTexCoords[vert]);
                    }
                }
            }

            // Nulling the fields as well as clearing them means a second End without a new Begin
            // hits the null check and does nothing.
            this.m_dSavedNormals.Clear();
            this.m_dSavedNormals = null;

            this.m_dSavedTexCoords.Clear();
            this.m_dSavedTexCoords = null;

            this.m_dSavedDiffuse.Clear();
            this.m_dSavedDiffuse = null;

            this.m_dSavedSpecular.Clear();
            this.m_dSavedSpecular = null;
        }
    }
}
