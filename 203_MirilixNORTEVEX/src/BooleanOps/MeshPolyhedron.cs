/*
 * Polyhedron variant that carries per-face vertex attributes: it builds MeshPolyFace faces and
 * mesh vertices from its context, fills in a split vertex's normal, colours and texture
 * coordinates by interpolating along the split edge, and flattens the result to U3D faces. The
 * three Has flags decide which attribute dictionaries are read and written, so they must be set
 * before splitting or triangulating, and CreateFriendPolyhedron copies them to the companion
 * polyhedron. Triangulate numbers the vertices, triangulates each face's closed contours and gives
 * each distinct normal, colour and texture coordinate one shared index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.NORTEVEX.Meshing;
using Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.NORTEVEX.BooleanOps
{
    public class MeshPolyhedron : Polyhedron
    {
        public bool HasTextures;
        public bool HasDiffuseColors;
        public bool HasSpecularColors;

        public MeshPolyhedron(Context pContext)
            : base(pContext)
        {
            this.HasTextures = false;
            this.HasDiffuseColors = false;
            this.HasSpecularColors = false;
        }

        protected override PolyFace CreateFace(Polyhedron pPolyhedron, BBPlane pPlane)
        {
            return new MeshPolyFace(pPolyhedron, pPlane, 0u);
        }

        protected override Vertex CreateVertex(BBVector3 pPosition)
        {
            return this.m_oContext.CreateMeshVertex(pPosition);
        }

        protected override void OnCoEdgeSplit(PolyFace pFace, CoEdge pCoEdge, Vertex pSplit)
        {
            // create attributes
            MeshVertex start = pCoEdge.Edge.Start as MeshVertex;
            // The split vertex and both edge endpoints must be mesh vertices, or the as casts
            // yield null and the lookups below throw.
            MeshVertex split = pSplit as MeshVertex;
            MeshVertex end = pCoEdge.Edge.End as MeshVertex;
            // Attributes are added once per face, so a vertex already carrying an entry for pFace
            // keeps it.
            if (!split.FaceNormals.ContainsKey(pFace))
            {
                // t is the split position's parameter along the edge ray, and interpolation uses
                // the edge's own Start and End whichever way the coedge runs; both endpoints must
                // already hold entries for pFace in every enabled dictionary, or the indexer
                // throws KeyNotFoundException.
                double t = pCoEdge.Edge.Ray.GetProjectedParameterValue(split.Position);
                BBVector3 sn = start.FaceNormals[pFace];
                BBVector3 en = end.FaceNormals[pFace];
                split.FaceNormals.Add(pFace, BBVector3.Lerp(sn, en, t));
                if (this.HasDiffuseColors)
                {
                    split.FaceDiffuseColors.Add(pFace, BBColor4.Lerp(start.FaceDiffuseColors[pFace], end.FaceDiffuseColors[pFace], t));
                }
                if (this.HasSpecularColors)
                {
                    split.FaceSpecularColors.Add(pFace, BBColor4.Lerp(start.FaceSpecularColors[pFace], end.FaceSpecularColors[pFace], t));
                }
                if (this.HasTextures)
                {
                    split.FaceTextureCoords.Add(pFace, U3DTextureCoord.Lerp(start.FaceTextureCoords[pFace], end.FaceTextureCoords[pFace], t));
                }
            }
        }

        public List<U3DBaseFace> Triangulate(out List<BBVector3> pVertices, out List<BBVector3> pNormals, out List<BBColor4> pDiffuse, out List<BBColor4> pSpecular, out List<U3DTextureCoord> pTextures)
        {
            pVertices = new List<BBVector3>();
            pNormals = null;
            // Each dictionary maps a distinct attribute value to the index it received on first
            // use, so equal values share one index.
            Dictionary<BBVector3, int> normals = new Dictionary<BBVector3, int>();
            Dictionary<BBColor4, int> diffuse = new Dictionary<BBColor4, int>();
            Dictionary<BBColor4, int> specular = new Dictionary<BBColor4, int>();
            Dictionary<U3DTextureCoord, int> textures = new Dictionary<U3DTextureCoord, int>();
            List<U3DBaseFace> faces = new List<U3DBaseFace>();

            // mverts runs parallel to pVertices, so one triangulator index selects both the
            // position and the mesh vertex holding its attributes; vertexmap turns a vertex's
            // Index into that list position.
            List<MeshVertex> mverts = new List<MeshVertex>(this.m_oVertices.Count);
            Dictionary<int, int> vertexmap = new Dictionary<int, int>();
            foreach (var v in this.m_oVertices)
            {
                // If two vertices share an Index, vertexmap keeps the later one's position while
                // both stay in pVertices.
                vertexmap[v.Index] = pVertices.Count;
                pVertices.Add(v.Position);
                mverts.Add(v as MeshVertex);
            }

            foreach (PolyFace face in this.m_oFaces)
            {
                MeshPolyFace meshFace = face as MeshPolyFace;
                List<List<int>> contours = new List<List<int>>();
                foreach (var contour in face.CoEdges)
                {
                    // Only closed contours, whose last coedge ends where the first starts, are
                    // triangulated; open chains are dropped.
                    if (contour.First.Value.Start == contour.Last.Value.End)
                    {
                        List<int> parent = new List<int>(contour.Count);
                        foreach (var ce in contour)
                        {
                            // Each coedge contributes its start vertex, so a closed loop of n
                            // coedges lists n vertices without repeating the first; vertices
                            // missing from vertexmap are skipped.
                            if (vertexmap.ContainsKey(ce.Start.Index))
                            {
                                parent.Add(vertexmap[ce.Start.Index]);
                            }
                        }
                        contours.Add(parent);
                    }
                }
                // The result is read as consecutive index triples into pVertices and mverts.
                var tina = PlaneBuilder.Triangulate(pVertices, contours, face.Plane.Normal, true, true);
                for (var i = 0; i < tina.Count; i += 3)
                {
                    U3DBaseCornerInfo[] corners = new U3DBaseCornerInfo[3];
                    corners[0] = new U3DBaseCornerInfo();
                    corners[1] = new U3DBaseCornerInfo();
                    corners[2] = new U3DBaseCornerInfo();
                    // Position indices are the vertex list positions directly, since pVertices was
                    // filled in the same order as mverts.
                    corners[0].PositionIndex = (uint)tina[i];
                    corners[1].PositionIndex = (uint)tina[i + 1];
                    corners[2].PositionIndex = (uint)tina[i + 2];
                    MeshVertex v0 = mverts[tina[i]];
                    MeshVertex v1 = mverts[tina[i + 1]];
                    MeshVertex v2 = mverts[tina[i + 2]];
                    BBVector3 n0;
                    // A corner whose vertex has no normal for this face keeps the NormalIndex its
                    // constructor set; a new value takes the current Count as index, so corners
                    // with normals n, n, m on an empty table get 0, 0 and 1.
                    if (v0.FaceNormals.TryGetValue(face, out n0))
                    {
                        int n0index;
                        if (!normals.TryGetValue(n0, out n0index))
                        {
                            n0index = normals.Count;
                            normals.Add(n0, n0index);
                        }
                        corners[0].NormalIndex = (uint)n0index;
                    }
                    BBVector3 n1;
                    if (v1.FaceNormals.TryGetValue(face, out n1))
                    {
                        int n1index;
                        if (!normals.TryGetValue(n1, out n1index))
                        {
                            n1index = normals.Count;
                            normals.Add(n1, n1index);
                        }
                        corners[1].NormalIndex = (uint)n1index;
                    }
                    BBVector3 n2;
                    if (v2.FaceNormals.TryGetValue(face, out n2))
                    {
                        int n2index;
                        if (!normals.TryGetValue(n2, out n2index))
                        {
                            n2index = normals.Count;
                            normals.Add(n2, n2index);
                        }
                        corners[2].NormalIndex = (uint)n2index;
                    }
                    // Colours follow the same lookup-or-append scheme, only when the matching flag
                    // is set; lookups are by this face, so a vertex shared by several faces can
                    // carry a different colour on each.
                    if (this.HasDiffuseColors)
                    {
                        BBColor4 d0;
                        if (v0.FaceDiffuseColors.TryGetValue(face, out d0))
                        {
                            int d0index;
                            if (!diffuse.TryGetValue(d0, out d0index))
                            {
                                d0index = diffuse.Count;
                                diffuse.Add(d0, d0index);
                            }
                            corners[0].DiffuseColorIndex = (uint)d0index;
                        }
                        BBColor4 d1;
                        if (v1.FaceDiffuseColors.TryGetValue(face, out d1))
                        {
                            int d1index;
                            if (!diffuse.TryGetValue(d1, out d1index))
                            {
                                d1index = diffuse.Count;
                                diffuse.Add(d1, d1index);
                            }
                            corners[1].DiffuseColorIndex = (uint)d1index;
                        }
                        BBColor4 d2;
                        if (v2.FaceDiffuseColors.TryGetValue(face, out d2))
                        {
                            int d2index;
                            if (!diffuse.TryGetValue(d2, out d2index))
                            {
                                d2index = diffuse.Count;
                                diffuse.Add(d2, d2index);
                            }
                            corners[2].DiffuseColorIndex = (uint)d2index;
                        }
                    }
                    if (this.HasSpecularColors)
                    {
                        BBColor4 s0;
                        if (v0.FaceSpecularColors.TryGetValue(face, out s0))
                        {
                            int s0index;
                            if (!specular.TryGetValue(s0, out s0index))
                            {
                                s0index = specular.Count;
                                specular.Add(s0, s0index);
                            }
                            corners[0].SpecularColorIndex = (uint)s0index;
                        }
                        BBColor4 s1;
                        if (v1.FaceSpecularColors.TryGetValue(face, out s1))
                        {
                            int s1index;
                            if (!specular.TryGetValue(s1, out s1index))
                            {
                                s1index = specular.Count;
                                specular.Add(s1, s1index);
                            }
                            corners[1].SpecularColorIndex = (uint)s1index;
                        }
                        BBColor4 s2;
                        if (v2.FaceSpecularColors.TryGetValue(face, out s2))
                        {
                            int s2index;
                            if (!specular.TryGetValue(s2, out s2index))
                            {
                                s2index = specular.Count;
                                specular.Add(s2, s2index);
                            }
                            corners[2].SpecularColorIndex = (uint)s2index;
                        }
                    }
                    if (this.HasTextures)
                    {
                        // Each corner gets a one-element texture index array, a single texture
                        // layer, allocated even when a vertex has no coordinate for this face.
                        corners[0].TextureCoordIndex = new uint[1];
                        corners[1].TextureCoordIndex = new uint[1];
                        corners[2].TextureCoordIndex = new uint[1];
                        U3DTextureCoord t0;
                        if (v0.FaceTextureCoords.TryGetValue(face, out t0))
                        {
                            int t0index;
                            if (!textures.TryGetValue(t0, out t0index))
                            {
                                t0index = textures.Count;
                                textures.Add(t0, t0index);
                            }
                            corners[0].TextureCoordIndex[0] = (uint)t0index;
                        }
                        U3DTextureCoord t1;
                        if (v1.FaceTextureCoords.TryGetValue(face, out t1))
                        {
                            int t1index;
                            if (!textures.TryGetValue(t1, out t1index))
                            {
                                t1index = textures.Count;
                                textures.Add(t1, t1index);
                            }
                            corners[1].TextureCoordIndex[0] = (uint)t1index;
                        }
                        U3DTextureCoord t2;
                        if (v2.FaceTextureCoords.TryGetValue(face, out t2))
                        {
                            int t2index;
                            if (!textures.TryGetValue(t2, out t2index))
                            {
                                t2index = textures.Count;
                                textures.Add(t2, t2index);
                            }
                            corners[2].TextureCoordIndex[0] = (uint)t2index;
                        }
                    }
                    // The U3D face takes the mesh face's attribute index, so every face in
                    // m_oFaces must be a MeshPolyFace.
                    faces.Add(new U3DBaseFace(meshFace.AttributeIndex, corners));
                }
            }

            // Output lists are read from the dictionary keys; attributes whose flag is off come
            // back as null, while pNormals is always a list, empty when no corner had a normal.
            pNormals = normals.Keys.ToList<BBVector3>();
            if (HasDiffuseColors)
            {
                pDiffuse = diffuse.Keys.ToList<BBColor4>();
            }
            else
            {
                pDiffuse = null;
            }
            if (HasSpecularColors)
            {
                pSpecular = specular.Keys.ToList<BBColor4>();
            }
            else
            {
                pSpecular = null;
            }
            if (HasTextures)
            {
                pTextures = textures.Keys.ToList<U3DTextureCoord>();
            }
            else
            {
                pTextures = null;
            }
            return faces;

        }

        internal override Polyhedron CreateFriendPolyhedron()
        {
            // The friend shares this context and copies the three attribute flags, so attributes
            // keep being interpolated when its edges split.
            return new MeshPolyhedron(this.m_oContext) { HasTextures = this.HasTextures, HasDiffuseColors = this.HasDiffuseColors, HasSpecularColors = this.HasSpecularColors };
        }
    }
}
