/*
 * Builds meshes, line sets, point sets and textures for the SharpDX renderer held by the factory,
 * turning the engine's generic geometry inputs into the buffers SharpDXMesh and related types
 * take. The main path is CreateMesh(IMesh3D). It turns each face corner's tuple of attribute
 * indices into one deduplicated vertex and computes split normals when the mesh supplies none. It
 * then expands the attribute arrays per vertex and hands them to the CreateMeshPxx builder that
 * CastMeshType picks from the non-empty arrays. The primitive builders generate cylinder, sphere,
 * box and torus geometry directly, and every created object receives the renderer given to the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;

using SharpDX;

using DradeZa.PDFGraphics3D.Rendering;
using DradeZa.Util;
using DradeZa.PDFGraphics3D.Scene;
using DradeZa.PDFGraphics3D;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Util._3D;

using BBVector2 = Mirilix.NORTEVEX.BBVector2;
using BBVector3 = Mirilix.NORTEVEX.BBVector3;
using BBColor4 = Mirilix.NORTEVEX.BBColor4;


namespace Mirilix.Windows.PDF.PDFGraphics3DWin.RSharpDX
{
    /// <summary>
    /// A3DFactory backend whose only state is the renderer given at construction, so each factory
    /// method depends only on its arguments and that renderer.
    /// </summary>
    public class SharpDXFactory : A3DFactory
    {
        /// <summary>
        /// Assigned only in the constructor and passed to every mesh, line, point and texture
        /// object this factory builds.
        /// </summary>
        private ASharpDXRenderer _renderer;

        /// <summary>
        /// Exposes the SharpDX renderer through the base A3DRenderer type, so callers working
        /// against A3DFactory can reach it without knowing the backend.
        /// </summary>
        public override A3DRenderer Renderer
        {
            get { return _renderer; }
        }

        public SharpDXFactory(ASharpDXRenderer pRenderer) : base()
        {
            _renderer = pRenderer;
        }

        /// <summary>
        /// Computes per-corner face normals into an interleaved buffer and duplicates a vertex for
        /// each extra corner group SharedCorner reports, redirecting those corners in the index
        /// buffer. The output layout (position at even index, normal at odd) is the one
        /// CreateMeshPN splits back apart. The index array is rewritten in place, so the caller's
        /// array ends up pointing at the duplicated vertices.
        /// </summary>
        internal static void CalculateNormals(List<BBVector3> verts, ref UInt32[] inds, out List<BBVector3> pND3DVertexBuffer)
        {
            int nVert = verts.Count;
            int nTri = inds.Length / 3;

            // One SharedCorner per input vertex, keyed by its original index; it collects the
            // corners of every triangle that touches that vertex.
            var cs = new SharedCorner[nVert];
            for (int i = 0; i < nVert; i++)
                cs[i] = new SharedCorner(i);
            // Entry 2*i holds vertex i's position and entry 2*i+1 its normal, which stays zero
            // until the second pass writes it.
            pND3DVertexBuffer = new List<BBVector3>();
            foreach (var v in verts)
            {
                pND3DVertexBuffer.Add(v);
                pND3DVertexBuffer.Add(BBVector3.Zero);
            }

            // First pass each triangle goes to each shared corner
            // And corners get their normal vectors.
            for (int j = 0; j < nTri; j++)
            {
                // ind is the triangle's first slot in the index buffer; ind, ind+1 and ind+2 are
                // recorded as the IBIndex values the second pass rewrites.
                int ind = j * 3;
                int i1 = (int)inds[ind];
                int i2 = (int)inds[ind + 1];
                int i3 = (int)inds[ind + 2];

                var v1 = pND3DVertexBuffer[i2 * 2] - pND3DVertexBuffer[i1 * 2];
                var v2 = pND3DVertexBuffer[i2 * 2] - pND3DVertexBuffer[i3 * 2];
                // n = -((p2-p1) x (p2-p3)). For p1=(0,0,0), p2=(1,0,0), p3=(0,1,0): v1=(1,0,0),
                // v2=(1,-1,0), the cross product is (0,0,-1), and the negation gives (0,0,1). A
                // counterclockwise triangle in XY therefore faces +Z.
                var n = -BBVector3.Cross(v1, v2);
                n.Normalize();

                // Each of the three vertices records which index-buffer slot refers to it together
                // with the face normal, so SharedCorner can group that vertex's corners.
                cs[i1].AddCorner(ind, n, 0.9f);
                cs[i2].AddCorner(ind + 1, n, 0.9f);
                cs[i3].AddCorner(ind + 2, n, 0.9f);
            }

            // Second pass for each shared corner that has more than
            // one triangle attached in a different direction then 
            // corresponding triangles get assigned more normals, 
            // vertex buffers get additional entries.
            foreach (var c in cs)
            {
                // The corner's own normal goes into the odd slot of the original vertex, so
                // corners not moved by a split keep their vertex index and get this normal.
                pND3DVertexBuffer[c.OriginalVBIndex * 2 + 1] = c.Normal;

                // Each friend is a further group of corners on the same vertex, and each group
                // becomes one appended vertex; the loop stops when GetSharedcornerFriend returns
                // null.
                for (SharedCorner f = c.GetSharedcornerFriend(); f != null; f = f.GetSharedcornerFriend())
                {
                    // Each vertex takes two entries, so this is the index of the vertex about to
                    // be appended; with 4 vertices (8 entries) the first duplicate becomes vertex
                    // 4.
                    var newind = pND3DVertexBuffer.Count / 2;
                    // The duplicate copies the source vertex's position, so only the normal
                    // differs.
                    pND3DVertexBuffer.Add(pND3DVertexBuffer[f.OriginalVBIndex * 2]);
                    pND3DVertexBuffer.Add(f.Normal);
                    nVert++;
                    foreach (var corner in f.Corners)
                    {
                        // The index-buffer slots of this group's corners are pointed at the new
                        // vertex.
                        inds[corner.IBIndex] = (UInt32)newind;
                    }
                }
            }
        }

        /// <summary>
        /// Smooth normals: each triangle's unit face normal, from the normalized edges b-a and c-a,
        /// is added to its three vertices, and each sum is divided by the number of triangles
        /// touching that vertex. For a=(0,0,0), b=(1,0,0), c=(0,1,0) the face normal is (0,0,1),
        /// the same facing as the static overload.
        /// </summary>
        private List<BBVector3> CalculateNormals(List<BBVector3> pVertexBuffer, UInt32[] pIndexBuffer)
        {
            BBVector3[] normals = new BBVector3[pVertexBuffer.Count];
            int[] counts = new int[pVertexBuffer.Count];
            for (int i = 0; i < pIndexBuffer.Length; i += 3)
            {
                int a = (int)pIndexBuffer[i];
                int b = (int)pIndexBuffer[i + 1];
                int c = (int)pIndexBuffer[i + 2];

                BBVector3 v1 = BBVector3.Normalize(pVertexBuffer[b] - pVertexBuffer[a]);
                BBVector3 v2 = BBVector3.Normalize(pVertexBuffer[c] - pVertexBuffer[a]);
                BBVector3 n = BBVector3.Cross(v1, v2);
                n.Normalize();
                normals[a] += n;
                normals[b] += n;
                normals[c] += n;
                counts[a]++;
                counts[b]++;
                counts[c]++;
            }
            var result = new List<BBVector3>(pVertexBuffer.Count);
            for (int i = 0; i < pVertexBuffer.Count; i++)
                result.Add(normals[i] / (double)counts[i]);
            return result;
        }

        /// <summary>
        /// Positions and indices go straight to SharpDXMesh; no normals are computed here.
        /// </summary>
        public override A3DMesh CreateMesh(List<BBVector3> pVertexBuffer, List<int> pIndexBuffer)
        {
            return new SharpDXMesh(_renderer, pVertexBuffer, pIndexBuffer);
        }

        /// <summary>
        /// Array counterpart of the list overload, also passed through unchanged.
        /// </summary>
        public override A3DMesh CreateMesh(BBVector3[] pVertexBuffer, int[] pIndexBuffer)
        {
            return new SharpDXMesh(_renderer, pVertexBuffer, pIndexBuffer);
        }

        /// <summary>
        /// Splits each colored vertex into a position list and a parallel packed-color list and
        /// converts the indices to unsigned. It then computes averaged smooth normals and builds a
        /// PND mesh with no attribute buffer.
        /// </summary>
        public override A3DMesh CreateMesh(PositionColored[] pVertexBuffer, int[] pIndexBuffer)
        {
            int numberVertices = pVertexBuffer.Length;
            int numberTriangles = pIndexBuffer.Length / 3;

            List<BBVector3> list_Positions = new List<BBVector3>(numberVertices);
            List<int> list_DiffuseColor = new List<int>(numberVertices);

            // The cast is unchecked, so a negative index would wrap to a large unsigned value;
            // indices are expected to be non-negative.
            UInt32[] indices = pIndexBuffer.Select(x => (uint)x).ToArray();

            foreach (PositionColored p in pVertexBuffer)
            {
                list_Positions.Add(p.Position);
                list_DiffuseColor.Add(p.DiffuseColor);
            }

            // Overload resolution picks the private instance method, which takes a List and a
            // plain array, not the static split-normal version with its ref and out parameters.
            var normals = CalculateNormals(list_Positions, indices);

            return CreateMeshPND(list_Positions, normals, list_DiffuseColor, indices);
        }

        /// <summary>
        /// Each distinct tuple of per-corner attribute indices becomes one output vertex, so a
        /// corner needs a single index into every expanded buffer. When the mesh has no normals,
        /// split normals are computed over those vertices. Positions, normals, colors and texture
        /// data are then gathered per vertex, and the mesh type decides which builder receives
        /// them. pMaterialAlpha replaces the alpha of every diffuse and specular color.
        /// </summary>
        public override A3DMesh CreateMesh(IMesh3D pMesh, float pMaterialAlpha = 1)
        {
            var pPositionsBuffer = pMesh.Positions;
            var normalsCount = pMesh.Normals.Length;
            var texCoordsCount = pMesh.TexCoords.Length;
            var colorsCount = pMesh.DiffuseColors.Length;
            var specularCount = pMesh.SpecularColors.Length;
            var texDimensions = pMesh.TextureDimensionsList;

            // utx is the number of texture sets. When no texture dimensions are listed, texture
            // coordinates are ignored entirely, both in the key and in the vertex record.
            int utx = texDimensions.Count;
            if (utx == 0)
                texCoordsCount = 0;

            // faceIt is the next write slot in the face index buffer, and vertIt the number the
            // next new vertex will get.
            UInt32 faceIt = 0;
            UInt32 vertIt = 0;
            var sb = new StringBuilder();
            string key = null;
            // Maps a corner's attribute key to the vertex number first assigned to it.
            Dictionary<string, UInt32> dict = new Dictionary<string, UInt32>();
            // Flat list of per-vertex records, each holding a position index, a normal index, then
            // diffuse, specular and utx texture indices when present; every record has the same
            // width, later computed as ul.
            var pInd3DVertexBuffer = new List<UInt32>();

            // One slot per face corner, sized for three corners per face.
            UInt32[] pInd3DVertPosIndenBuffer = new UInt32[pMesh.FaceCount * 3];

            foreach (var face in pMesh.Faces)
            {
                foreach (var corner in face.Corners)
                {
                    // The key joins the same indices that will form the vertex record, each
                    // followed by a colon. Position 5, normal 2 and diffuse 7 give "5:2:7:". The
                    // separators keep 1 then 23 distinct from 12 then 3.
                    sb.Append(corner.PositionIndex); sb.Append(':');
                    sb.Append(corner.NormalIndex); sb.Append(':');
                    if (colorsCount > 0)
                    {
                        sb.Append(corner.DiffuseIndex); sb.Append(':');
                    }
                    if (specularCount > 0)
                    {
                        sb.Append(corner.SpecularIndex); sb.Append(':');
                    }
                    if (texCoordsCount > 0)
                    {
                        for (int ui = 0; ui < utx; ui++)
                        {
                            // A corner with an empty TexCoordIndex array uses 0 for every texture
                            // set; a non-empty array must hold at least utx entries.
                            if (corner.TexCoordIndex.Length > 0)
                                sb.Append(corner.TexCoordIndex[ui]);
                            else
                                sb.Append(0);
                            sb.Append(':');
                        }
                    }
                    key = sb.ToString();
                    // Clears the builder for the next corner's key.
                    sb.Length = 0;
                    // Now push them into the dictionary and then into the VB
                    if (!dict.ContainsKey(key))
                    {
                        // A new key gets the next vertex number, and its record is appended in the
                        // same field order as the key, so record v starts at v*ul.
                        dict[key] = vertIt++;
                        // Push the index data into the index buffer, NdDex attribs are sequenced
                        pInd3DVertexBuffer.Add(corner.PositionIndex);
                        pInd3DVertexBuffer.Add(corner.NormalIndex);
                        if (colorsCount > 0)
                            pInd3DVertexBuffer.Add(corner.DiffuseIndex);
                        if (specularCount > 0)
                            pInd3DVertexBuffer.Add(corner.SpecularIndex);
                        if (texCoordsCount > 0)
                        {
                            for (int ui = 0; ui < utx; ui++)
                            {
                                if (corner.TexCoordIndex.Length > 0)
                                    pInd3DVertexBuffer.Add(corner.TexCoordIndex[ui]);
                                else
                                    pInd3DVertexBuffer.Add(0);
                            }
                        }
                    }
                    // A repeated key reuses the earlier vertex number, so corners that agree on
                    // every attribute share one vertex.
                    pInd3DVertPosIndenBuffer[faceIt++] = dict[key];
                }
            }
            // DDVB starts as the deduplicated vertex count, grows by one for each split vertex
            // below, and sizes the output lists.
            var DDVB = dict.Count;
            dict.Clear();

            var vertices = pMesh.Positions;
            List<BBVector3> normals;
            if (normalsCount > 0)
            {
                // Supplied normals are kept as they are; the normal indices already stored in the
                // records refer into this list.
                normals = pMesh.Normals.ToList();
            }
            else
            {
                normals = new List<BBVector3>();

                int tris = (int)pMesh.FaceCount;
                // One SharedCorner per deduplicated vertex, indexed by vertex number.
                SharedCorner[] cs = new SharedCorner[DDVB];
                for (int i = 0; i < DDVB; i++)
                    cs[i] = new SharedCorner(i);

                // ul is the record width: two for position and normal, one each for diffuse and
                // specular, plus utx for texture sets. Diffuse colors with two texture sets give
                // 2+1+2 = 5.
                int ul = 2;
                if (colorsCount > 0)
                {
                    ul++;
                }

                if (specularCount > 0)
                {
                    ul++;
                }

                if (texCoordsCount > 0)
                {
                    ul += utx;
                }
                // First pass each triangle goes to each shared corner
                // And corners get their normal vectors.
                for (int ii = 0; ii < tris; ii++)
                {
                    int ind = ii * 3;
                    int i1 = (int)pInd3DVertPosIndenBuffer[ind];
                    int i2 = (int)pInd3DVertPosIndenBuffer[ind + 1];
                    int i3 = (int)pInd3DVertPosIndenBuffer[ind + 2];

                    // The first field of a record is the position index, so vertex i's position is
                    // vertices[record[i*ul]].
                    var p1 = vertices[pInd3DVertexBuffer[i1 * ul]];
                    var p2 = vertices[pInd3DVertexBuffer[i2 * ul]];
                    var p3 = vertices[pInd3DVertexBuffer[i3 * ul]];
                    var v1 = p2 - p1;
                    var v2 = p2 - p3;
                    // Same face-normal formula as the static CalculateNormals, so winding is
                    // treated identically.
                    var n = -BBVector3.Cross(v1, v2);
                    n.Normalize();

                    cs[i1].AddCorner(ind, n, 0.9f);
                    cs[i2].AddCorner(ind + 1, n, 0.9f);
                    cs[i3].AddCorner(ind + 2, n, 0.9f);
                }

                // Second pass for each shared corner that has more than
                // one triangle attached in a different direction then 
                // corresponding triangles get assigned more normals, 
                // vertex buffers get additional entries.
                foreach (var c in cs)
                {
                    // The normal field, at offset 1 of the vertex's record, is pointed at the
                    // normal being appended. This replaces the normal index copied from the
                    // corner.
                    pInd3DVertexBuffer[(int)c.OriginalVBIndex * ul + 1] = (uint)normals.Count;
                    normals.Add(c.Normal);

                    for (SharedCorner f = c.GetSharedcornerFriend(); f != null; f = f.GetSharedcornerFriend())
                    {
                        // Records are ul entries long, so this is the number of the record about
                        // to be appended.
                        var newind = (int)pInd3DVertexBuffer.Count / ul;
                        // The new record copies the source record's position index, and below its
                        // color and texture indices in the same field order; only the normal
                        // changes.
                        pInd3DVertexBuffer.Add(pInd3DVertexBuffer[(int)f.OriginalVBIndex * ul]);
                        pInd3DVertexBuffer.Add((uint)normals.Count);
                        normals.Add(f.Normal);

                        // g walks the optional fields from offset 2; texture fields follow at g+h
                        // once the present color fields have been counted.
                        int g = 2;
                        if (colorsCount > 0)
                        {
                            pInd3DVertexBuffer.Add(pInd3DVertexBuffer[(int)f.OriginalVBIndex * ul + g++]);
                        }

                        if (specularCount > 0)
                        {
                            pInd3DVertexBuffer.Add(pInd3DVertexBuffer[(int)f.OriginalVBIndex * ul + g++]);
                        }

                        if (texCoordsCount > 0)
                        {
                            for (int h = 0; h < utx; ++h)
                            {
                                pInd3DVertexBuffer.Add(pInd3DVertexBuffer[(int)f.OriginalVBIndex * ul + g + h]);
                            }
                        }

                        DDVB++;
                        foreach (var corner in f.Corners)
                        {
                            // This group's corners are redirected to the new vertex in the face
                            // index buffer.
                            pInd3DVertPosIndenBuffer[(int)corner.IBIndex] = (UInt32)newind;
                        }
                    }
                }
            }

            var pDiffuseBuffer = pMesh.DiffuseColors;
            var pSpecularBuffer = pMesh.SpecularColors;
            var pTextureCoods = pMesh.TexCoords;

            // Per-vertex output lists sized for DDVB vertices; texture capacity is DDVB times the
            // sum of all texture dimensions.
            List<BBVector3> pPositionBufferB = new List<BBVector3>(DDVB);
            List<BBVector3> pNormalsB = new List<BBVector3>(DDVB);
            int dimB = DDVB;
            var textureDimensions = texDimensions;
            List<double> pTexCoorB = new List<double>(dimB * (int)textureDimensions.Sum(x => (int)x));
            List<int> pDiffuBuffB = new List<int>(DDVB);
            List<int> pSpecuBuffB = new List<int>(DDVB);

            {
                var pFaces = pMesh.Faces;
                // One attribute index per face, in face order, passed on as the attribute buffer.
                UInt32[] pInd3DVertAttributes = pFaces.Select(x => x.AttributeIndex).ToArray();

                int i = 0;
                {
                    BBColor4 iColor;
                    BBColor4 sColor;
                    // i steps through the records field by field, consuming ul entries per vertex,
                    // so the optional fields must be read in the order they were written.
                    while (i < pInd3DVertexBuffer.Count)
                    {
                        pPositionBufferB.Add(vertices[pInd3DVertexBuffer[i]]);
                        i++;

                        pNormalsB.Add(normals[(int)pInd3DVertexBuffer[i]]);
                        i++;

                        if (colorsCount > 0)
                        {
                            iColor = pDiffuseBuffer[pInd3DVertexBuffer[i]];
                            // Each diffuse color takes pMaterialAlpha as its alpha before being
                            // packed to an ARGB int; specular colors below get the same treatment.
                            iColor.Alpha = pMaterialAlpha;
                            pDiffuBuffB.Add(iColor.ToArgb());
                            i++;
                        }

                        if (specularCount > 0)
                        {
                            sColor = pSpecularBuffer[pInd3DVertexBuffer[i]];
                            sColor.Alpha = pMaterialAlpha;
                            pSpecuBuffB.Add(sColor.ToArgb());
                            i++;
                        }
                        //Tex Coords
                        if (texCoordsCount > 0)
                        {
                            // Advances i by utx, one record field per texture set, and appends
                            // that set's coordinate components.
                            FillColorBuffer(pTextureCoods, textureDimensions, utx, pInd3DVertexBuffer, pTexCoorB, ref i);
                        }
                    }

                    // The builder follows which mesh arrays are non-empty, not utx. A mesh with
                    // TexCoords but no texture dimensions still goes to CreateMeshPNT, with an
                    // empty coordinate list, and that builder then makes a positions-and-normals
                    // mesh.
                    switch (CastMeshType(pMesh))
                    {
                        case A3DMesh.MeshType.ON:
                            // ON carries no colors or textures, so only positions, normals, face
                            // indices and attributes are used.
                            return new SharpDXMesh(_renderer, pPositionBufferB, pNormalsB, pInd3DVertPosIndenBuffer, pInd3DVertAttributes);
                        case A3DMesh.MeshType.PND:
                            {
                                return CreateMeshPND(pPositionBufferB, pNormalsB, pDiffuBuffB, pInd3DVertPosIndenBuffer, pInd3DVertAttributes);
                            }
                        case A3DMesh.MeshType.PNDS:
                            {
                                return CreateMeshPNDS(pPositionBufferB, pNormalsB, pDiffuBuffB, pSpecuBuffB, pInd3DVertPosIndenBuffer, pInd3DVertAttributes);
                            }
                        case A3DMesh.MeshType.PNT:
                            {
                                return CreateMeshPNT(pPositionBufferB, pNormalsB, pTexCoorB, texDimensions, pInd3DVertPosIndenBuffer, pInd3DVertAttributes);
                            }
                        case A3DMesh.MeshType.PNTD:
                            {
                                return CreateMeshPNTD(pPositionBufferB, pNormalsB, pTexCoorB, texDimensions, pDiffuBuffB, pInd3DVertPosIndenBuffer, pInd3DVertAttributes);
                            }
                        case A3DMesh.MeshType.PNTDS:
                            {
                                return CreateMeshPNTDS(pPositionBufferB, pNormalsB, pTexCoorB, texDimensions, pDiffuBuffB, pSpecuBuffB, pInd3DVertPosIndenBuffer, pInd3DVertAttributes);
                            }
                    }
                    // Reached for MeshType.Invalid, that is, a mesh with no positions.
                    return null;
                }
            }
        }

        /// <summary>
        /// Reads one index per texture set and looks up the coordinate in the TexCoords array,
        /// which stores coordinates as BBColor4. It appends the first dimension components in Red,
        /// Green, Blue, Alpha order, so dimension 2 appends Red then Green. A dimension outside 1
        /// to 4 still consumes an index but appends nothing.
        /// </summary>
        static void FillColorBuffer(BBColor4[] colors, List<uint> textureDimensions, int numTextures, List<uint> indexes, List<double> texCoords, ref int indexesIterator)
        {
            BBColor4 currentColor;
            for (int tx = 0; tx < numTextures; tx++)
            {
                currentColor = colors[indexes[indexesIterator++]];
                switch (textureDimensions[tx])
                {
                    case 1:
                        texCoords.Add(currentColor.Red);
                        break;
                    case 2:
                        texCoords.Add(currentColor.Red);
                        texCoords.Add(currentColor.Green);
                        break;
                    case 3:
                        texCoords.Add(currentColor.Red);
                        texCoords.Add(currentColor.Green);
                        texCoords.Add(currentColor.Blue);
                        break;
                    case 4:
                        texCoords.Add(currentColor.Red);
                        texCoords.Add(currentColor.Green);
                        texCoords.Add(currentColor.Blue);
                        texCoords.Add(currentColor.Alpha);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Maps which arrays are non-empty to a mesh type. Positions are required, texture
        /// coordinates add T and diffuse colors add D. Specular adds S only together with diffuse;
        /// without diffuse it is reported silently and left out of the type.
        /// </summary>
        static A3DMesh.MeshType CastMeshType(IMesh3D pMesh)
        {
            if (pMesh.Positions.Length > 0)
            {
                if (pMesh.TexCoords.Length > 0)
                {
                    if (pMesh.DiffuseColors.Length > 0)
                    {
                        if (pMesh.SpecularColors.Length > 0)
                        {
                            return A3DMesh.MeshType.PNTDS;
                        }
                        else
                        {
                            return A3DMesh.MeshType.PNTD;
                        }
                    }
                    else
                    {
                        if (pMesh.SpecularColors.Length > 0)
                        {
                            DradeZa.Util.PDFUtil.Report.MsgSilent("Specular Color w/o diffuse color");
                        }
                        return A3DMesh.MeshType.PNT;
                    }
                }
                else
                {
                    if (pMesh.DiffuseColors.Length > 0)
                    {
                        if (pMesh.SpecularColors.Length > 0)
                        {
                            return A3DMesh.MeshType.PNDS;
                        }
                        else
                        {
                            return A3DMesh.MeshType.PND;
                        }
                    }
                    else
                    {
                        if (pMesh.SpecularColors.Length > 0)
                        {
                            DradeZa.Util.PDFUtil.Report.MsgSilent("Specular Color w/o diffuse color");
                        }
                        return A3DMesh.MeshType.ON;
                    }
                }
            }
            return A3DMesh.MeshType.Invalid;
        }

        /// <summary>
        /// Separates an interleaved buffer, positions at even and normals at odd indices as the
        /// static CalculateNormals produces, into two parallel lists for SharpDXMesh.
        /// </summary>
        public override A3DMesh CreateMeshPN(List<BBVector3> pVertexBuffer, UInt32[] pIndexBuffer, UInt32[] pAttibuteBuffer = null)
        {
            int numberVertices = pVertexBuffer.Count / 2;
            int numberTriangles = pIndexBuffer.Length / 3;

            // Vertex positions are even, normals are odd
            List<BBVector3> list_VertexPositions = pVertexBuffer.Where((BBVector3 vector, int index) => (index % 2 == 0)).ToList();
            List<BBVector3> list_VertexNormals = pVertexBuffer.Where((BBVector3 vector, int index) => (index % 2 == 1)).ToList();

            return new SharpDXMesh(_renderer, list_VertexPositions, list_VertexNormals, pIndexBuffer, pAttibuteBuffer);
        }

        /// <summary>
        /// Only a first texture set of dimension 2 is turned into UV pairs, read from the flattened
        /// coordinate list, so [0.1, 0.2, 0.3, 0.4] becomes (0.1, 0.2) and (0.3, 0.4). Any other
        /// layout builds a positions-and-normals mesh without texture data.
        /// </summary>
        public override A3DMesh CreateMeshPNT(List<BBVector3> pPositionBuffer, List<BBVector3> pNormalBuffer,
            List<double> pTextureCoordBuffer, List<UInt32> pTextureDimensions, UInt32[] pIndexBuffer, UInt32[] pAttributeBuffer = null)
        {
            if (pTextureDimensions.Count > 0 && pTextureDimensions[0] == 2)
            {
                List<BBVector2> textureCoordinateBuffer = new List<BBVector2>(((int)pTextureCoordBuffer.Count) / 2);
                // Reads the list in pairs, so it must hold an even number of values.
                for (int i = 0; i < pTextureCoordBuffer.Count; i += 2)
                {
                    textureCoordinateBuffer.Add(new BBVector2((float)pTextureCoordBuffer[i], (float)pTextureCoordBuffer[i + 1]));
                }

                return new SharpDXMesh(_renderer, pPositionBuffer, pNormalBuffer, textureCoordinateBuffer, pIndexBuffer, pAttributeBuffer);
            }

            return new SharpDXMesh(_renderer, pPositionBuffer, pNormalBuffer, pIndexBuffer, pAttributeBuffer);
        }

        /// <summary>
        /// Texture coordinates follow the same rule as CreateMeshPNT, and the packed ARGB ints are
        /// turned back into BBColor4 values for the mesh.
        /// </summary>
        public override A3DMesh CreateMeshPNTD(List<BBVector3> pPositionBuffer, List<BBVector3> pNormalBuffer,
            List<double> pTextureCoordBuffer, List<UInt32> pTextureDimensions, List<int> pDiffuseColorBuffer, UInt32[] pIndexBuffer, UInt32[] pAttributeBuffer = null)
        {
            if (pTextureDimensions.Count > 0 && pTextureDimensions[0] == 2)
            {
                List<BBVector2> list_TexCoords = new List<BBVector2>(((int)pTextureCoordBuffer.Count) / 2);
                for (int i = 0; i < pTextureCoordBuffer.Count; i += 2)
                {
                    list_TexCoords.Add(new BBVector2((float)pTextureCoordBuffer[i], (float)pTextureCoordBuffer[i + 1]));
                }

                return new SharpDXMesh(
                    _renderer,
                    pPositionBuffer,
                    pNormalBuffer,
                    list_TexCoords,
                    pDiffuseColorBuffer.Select(x => new BBColor4(x)).ToList(),
                    pIndexBuffer,
                    pAttributeBuffer);
            }
            else
            {
                return new SharpDXMesh(
                    _renderer,
                    pPositionBuffer,
                    pNormalBuffer,
                    pDiffuseColorBuffer.Select(x => new BBColor4(x)).ToList(),
                    pIndexBuffer,
                    pAttributeBuffer);
            }
        }

        /// <summary>
        /// Same texture rule as CreateMeshPNT; diffuse and specular ints are both converted back to
        /// BBColor4 lists.
        /// </summary>
        public override A3DMesh CreateMeshPNTDS(List<BBVector3> pPositionBuffer, List<BBVector3> pNormalBuffer,
            List<double> pTextureCoordBuffer, List<UInt32> pTextureDimensions, List<int> pDiffuseColorBuffer,
            List<int> pSpecularColorbuffer, UInt32[] pIndexBuffer, UInt32[] pAttributeBuffer = null)
        {
            if (pTextureDimensions.Count > 0 && pTextureDimensions[0] == 2)
            {
                List<BBVector2> list_TexCoords = new List<BBVector2>(((int)pTextureCoordBuffer.Count) / 2);
                for (int i = 0; i < pTextureCoordBuffer.Count; i += 2)
                {
                    list_TexCoords.Add(new BBVector2((float)pTextureCoordBuffer[i], (float)pTextureCoordBuffer[i + 1]));
                }

                return new SharpDXMesh(
                    _renderer,
                    pPositionBuffer,
                    pNormalBuffer,
                    list_TexCoords,
                    pDiffuseColorBuffer.Select(x => new BBColor4(x)).ToList(),
                    pSpecularColorbuffer.Select(x => new BBColor4(x)).ToList(),
                    pIndexBuffer,
                    pAttributeBuffer);
            }
            else
            {
                return new SharpDXMesh(
                    _renderer,
                    pPositionBuffer,
                    pNormalBuffer,
                    pDiffuseColorBuffer.Select(x => new BBColor4(x)).ToList(),
                    pSpecularColorbuffer.Select(x => new BBColor4(x)).ToList(),
                    pIndexBuffer,
                    pAttributeBuffer);
            }
        }

        /// <summary>
        /// Converts the packed diffuse ints back to BBColor4 and passes everything else unchanged.
        /// </summary>
        public override A3DMesh CreateMeshPND(List<BBVector3> pPositionBuffer, List<BBVector3> pNormalBuffer, List<int> pDiffuseBuffer,
            UInt32[] pIndexBuffer, UInt32[] pAttributeBuffer = null)
        {
            return new SharpDXMesh(
                _renderer,
                pPositionBuffer,
                pNormalBuffer,
                pDiffuseBuffer.Select(x => new BBColor4(x)).ToList(),
                pIndexBuffer,
                pAttributeBuffer);
        }

        /// <summary>
        /// Like CreateMeshPND with an added specular color list converted the same way.
        /// </summary>
        public override A3DMesh CreateMeshPNDS(List<BBVector3> pPositionBuffer, List<BBVector3> pNormalBuffer, List<int> pDiffuseBuffer,
            List<int> pSpecularBuffer, UInt32[] pIndexBuffer, UInt32[] pAttributeBuffer = null)
        {
            return new SharpDXMesh(
                _renderer,
                pPositionBuffer,
                pNormalBuffer,
                pDiffuseBuffer.Select(x => new BBColor4(x)).ToList(),
                pSpecularBuffer.Select(x => new BBColor4(x)).ToList(),
                pIndexBuffer,
                pAttributeBuffer);
        }

        /// <summary>
        /// Open tube along Z from -pLength/2 to +pLength/2, made of pStack+1 rings of pSlice
        /// vertices, with the radius interpolated linearly from pRadiusStart to pRadiusEnd. Normals
        /// are radial with zero Z even when the two radii differ, and no end caps are generated.
        /// </summary>
        public override A3DMesh CreateCylinder(float pRadiusStart, float pRadiusEnd, float pLength, int pSlice, int pStack)
        {
            List<BBVector3> positions = new List<BBVector3>(pSlice * (pStack + 1));
            List<BBVector3> normals = new List<BBVector3>(pSlice * (pStack + 1));
            List<int> indices = new List<int>(pSlice * pStack * 12);
            int indexBegin = 0;

            for (int j = 0; j <= pStack; j++)
            {
                for (int k = 0; k < pSlice; k++)
                {
                    // t = j/pStack. With pStack 4 and j 1, t is 0.25, the radius is 0.75*start +
                    // 0.25*end and z is -pLength/4.
                    double douPercentStack = (double)j / (double)pStack;
                    double radius = (1 - douPercentStack) * pRadiusStart + douPercentStack * pRadiusEnd;
                    double zOffset = (1 - douPercentStack) * -pLength / 2f + douPercentStack * pLength / 2f;

                    // theta steps around the full circle, so k = pSlice would repeat k = 0; the
                    // seam is closed with indices after the ring instead.
                    double theta = (double)k / (double)pSlice * 2f * Math.PI;
                    BBVector3 position = new BBVector3(Math.Cos(theta) * radius, Math.Sin(theta) * radius, zOffset);
                    positions.Add(position);
                    normals.Add(new BBVector3(Math.Cos(theta), Math.Sin(theta), 0));

                    // From the second ring on, each vertex with k > 0 forms a quad with the
                    // previous vertex on its ring and the two matching vertices pSlice below,
                    // emitted as two triangles.
                    if (j > 0 && k > 0)
                    {
                        indexBegin = positions.Count - 1;
                        indices.Add(indexBegin - 1 - pSlice);
                        indices.Add(indexBegin);
                        indices.Add(indexBegin - 1);

                        indices.Add(indexBegin - 1 - pSlice);
                        indices.Add(indexBegin - pSlice);
                        indices.Add(indexBegin);
                    }
                }

                // After each ring, indexBegin holds that ring's last vertex. These two triangles
                // join it and the ring's first vertex to the ring below, closing the seam between
                // k = pSlice-1 and k = 0.
                if (j > 0)
                {
                    indices.Add(indexBegin - pSlice);
                    indices.Add(indexBegin - pSlice + 1);
                    indices.Add(indexBegin);

                    indices.Add(indexBegin - pSlice);
                    indices.Add(indexBegin - pSlice - pSlice + 1);
                    indices.Add(indexBegin - pSlice + 1);
                }
            }

            return new SharpDXMesh(_renderer, positions, normals, indices);
        }

        /// <summary>
        /// Uses the same ring layout and indexing as CreateCylinder, bent onto a sphere. The rings
        /// run from the pole at z = -pRadius (j = 0) to z = +pRadius (j = pStack), and each pole
        /// ring is pSlice coincident vertices. Normals are the normalized positions.
        /// </summary>
        public override A3DMesh CreateSphere(float pRadius, int pSlice, int pStack)
        {
            List<BBVector3> positions = new List<BBVector3>(pSlice * (pStack + 1));
            List<BBVector3> normals = new List<BBVector3>(pSlice * (pStack + 1));
            List<int> indices = new List<int>(pSlice * pStack * 12);

            int indexBegin = 0;

            for (int j = 0; j <= pStack; j++)
            {
                double douPercentStack = (double)j / (double)pStack;
                // With pStack 2 and j 1, cos(pi/2) is 0, so that ring lies at z = 0 with full
                // radius pRadius, the equator.
                double z = pRadius * -Math.Cos(douPercentStack * Math.PI);
                double r = pRadius * Math.Sin(douPercentStack * Math.PI);
                for (int k = 0; k < pSlice; k++)
                {
                    double theta = (double)k / (double)pSlice * 2f * Math.PI;
                    BBVector3 position = new BBVector3(Math.Cos(theta) * r, Math.Sin(theta) * r, z);
                    positions.Add(position);
                    normals.Add(BBVector3.Normalize(position));

                    if (j > 0 && k > 0)
                    {
                        indexBegin = positions.Count - 1;
                        indices.Add(indexBegin - 1 - pSlice);
                        indices.Add(indexBegin);
                        indices.Add(indexBegin - 1);

                        indices.Add(indexBegin - 1 - pSlice);
                        indices.Add(indexBegin - pSlice);
                        indices.Add(indexBegin);
                    }
                }

                if (j > 0)
                {
                    indices.Add(indexBegin - pSlice);
                    indices.Add(indexBegin - pSlice + 1);
                    indices.Add(indexBegin);

                    indices.Add(indexBegin - pSlice);
                    indices.Add(indexBegin - pSlice - pSlice + 1);
                    indices.Add(indexBegin - pSlice + 1);
                }
            }

            return new SharpDXMesh(_renderer, positions, normals, indices);
        }

        /// <summary>
        /// Axis-aligned box centered on the origin, with half-extents taken from the three widths.
        /// Each face has its own four vertices so it carries a flat axis normal, giving 24 vertices
        /// and 36 indices. Each face is the two triangles (0,1,2) and (0,2,3), offset by 4 per
        /// face.
        /// </summary>
        public override A3DMesh CreateBox(float pWidthX, float pWidthY, float pWidthZ)
        {
            List<BBVector3> positions = new List<BBVector3>(24);
            List<BBVector3> normals = new List<BBVector3>(24);
            List<int> indices = new List<int>(36);

            float wx = pWidthX / 2f;
            float wy = pWidthY / 2f;
            float wz = pWidthZ / 2f;

            // Right Side
            positions.Add(new BBVector3(wx, -wy, wz));
            positions.Add(new BBVector3(wx, -wy, -wz));
            positions.Add(new BBVector3(wx, wy, -wz));
            positions.Add(new BBVector3(wx, wy, wz));
            normals.Add(BBVector3.UnitX);
            normals.Add(BBVector3.UnitX);
            normals.Add(BBVector3.UnitX);
            normals.Add(BBVector3.UnitX);
            indices.AddRange(new List<int>() { 0, 1, 2, 0, 2, 3 });

            // Top Side
            positions.Add(new BBVector3(wx, wy, wz));
            positions.Add(new BBVector3(wx, wy, -wz));
            positions.Add(new BBVector3(-wx, wy, -wz));
            positions.Add(new BBVector3(-wx, wy, wz));
            normals.Add(BBVector3.UnitY);
            normals.Add(BBVector3.UnitY);
            normals.Add(BBVector3.UnitY);
            normals.Add(BBVector3.UnitY);
            indices.AddRange(new List<int>() { 4, 5, 6, 4, 6, 7 });

            // Front Side
            positions.Add(new BBVector3(-wx, -wy, wz));
            positions.Add(new BBVector3(wx, -wy, wz));
            positions.Add(new BBVector3(wx, wy, wz));
            positions.Add(new BBVector3(-wx, wy, wz));
            normals.Add(BBVector3.UnitZ);
            normals.Add(BBVector3.UnitZ);
            normals.Add(BBVector3.UnitZ);
            normals.Add(BBVector3.UnitZ);
            indices.AddRange(new List<int>() { 8, 9, 10, 8, 10, 11 });

            // Left Side
            positions.Add(new BBVector3(-wx, -wy, -wz));
            positions.Add(new BBVector3(-wx, -wy, wz));
            positions.Add(new BBVector3(-wx, wy, wz));
            positions.Add(new BBVector3(-wx, wy, -wz));
            normals.Add(-BBVector3.UnitX);
            normals.Add(-BBVector3.UnitX);
            normals.Add(-BBVector3.UnitX);
            normals.Add(-BBVector3.UnitX);
            indices.AddRange(new List<int>() { 12, 13, 14, 12, 14, 15 });

            // Bottom Side
            positions.Add(new BBVector3(wx, -wy, -wz));
            positions.Add(new BBVector3(wx, -wy, wz));
            positions.Add(new BBVector3(-wx, -wy, wz));
            positions.Add(new BBVector3(-wx, -wy, -wz));
            normals.Add(-BBVector3.UnitY);
            normals.Add(-BBVector3.UnitY);
            normals.Add(-BBVector3.UnitY);
            normals.Add(-BBVector3.UnitY);
            indices.AddRange(new List<int>() { 16, 17, 18, 16, 18, 19 });

            // Back Side
            positions.Add(new BBVector3(wx, -wy, -wz));
            positions.Add(new BBVector3(-wx, -wy, -wz));
            positions.Add(new BBVector3(-wx, wy, -wz));
            positions.Add(new BBVector3(wx, wy, -wz));
            normals.Add(-BBVector3.UnitZ);
            normals.Add(-BBVector3.UnitZ);
            normals.Add(-BBVector3.UnitZ);
            normals.Add(-BBVector3.UnitZ);
            indices.AddRange(new List<int>() { 20, 21, 22, 20, 22, 23 });

            return new SharpDXMesh(_renderer, positions, normals, indices);
        }

        /// <summary>
        /// Builds pRings+1 rings of pSides vertices. Ring i is centered at angle phi on a circle of
        /// radius pOuterRadius in the XY plane, and is itself a circle of radius pInnerRadius
        /// around that center; the last ring repeats ring 0's positions. At phi 0, theta 0 the
        /// vertex is (pOuterRadius+pInnerRadius, 0, 0) with normal (1,0,0).
        /// </summary>
        public override A3DMesh CreateTorus(float pInnerRadius, float pOuterRadius, int pSides, int pRings)
        {
            List<BBVector3> positions = new List<BBVector3>(pSides * pRings);
            List<BBVector3> normals = new List<BBVector3>(pSides * pRings);
            List<int> indices = new List<int>((pSides * pRings) * 6);

            for (int i = 0; i <= pRings; i++)
            {
                double ringAngle = (double)i / (double)pRings;
                double radPhi = ringAngle * 2f * Math.PI;
                // Reset for each ring; after the inner loop it holds the ring's last vertex, which
                // the seam triangles below use.
                int indexBegin = 0;
                for (int j = 0; j < pSides; j++)
                {
                    double sideAngle = (double)j / (double)pSides;
                    double radTheta = sideAngle * 2f * Math.PI;

                    double xoffset = Math.Cos(radPhi) * (pOuterRadius + (Math.Cos(radTheta) * pInnerRadius));
                    double yoffset = Math.Sin(radPhi) * (pOuterRadius + (Math.Cos(radTheta) * pInnerRadius));
                    double zoffset = (Math.Sin(radTheta) * pInnerRadius);

                    BBVector3 vertex = new BBVector3(xoffset, yoffset, zoffset);
                    positions.Add(vertex);
                    // The ring's center on the main circle; the normal is the unit direction from
                    // it to the vertex.
                    BBVector3 origin = new BBVector3(Math.Cos(radPhi) * pOuterRadius, Math.Sin(radPhi) * pOuterRadius, 0);
                    normals.Add(BBVector3.Normalize(vertex - origin));

                    if (i > 0 && j > 0)
                    {
                        indexBegin = positions.Count - 1;

                        // Within each triangle the vertex order is (lower previous, previous,
                        // current), the reverse of CreateCylinder and CreateSphere, so facing
                        // follows this order.
                        indices.Add(indexBegin - 1 - pSides);
                        indices.Add(indexBegin - 1);
                        indices.Add(indexBegin);

                        indices.Add(indexBegin - 1 - pSides);
                        indices.Add(indexBegin);
                        indices.Add(indexBegin - pSides);
                    }
                }

                if (i > 0)
                {
                    // Closes the seam between the last and first vertex of the ring with two
                    // triangles, wound to match the quads above.
                    indices.Add(indexBegin - pSides);
                    indices.Add(indexBegin);
                    indices.Add(indexBegin - pSides + 1);

                    indices.Add(indexBegin - pSides);
                    indices.Add(indexBegin - pSides + 1);
                    indices.Add(indexBegin - pSides - pSides + 1);
                }
            }

            return new SharpDXMesh(_renderer, positions, normals, indices);
        }

        /// <summary>
        /// Each PositionColored is converted to SharpDXPositionColored, and the array and the strip
        /// flag go to SharpDXLines unchanged.
        /// </summary>
        public override A3DLines CreateLines(PositionColored[] pVertices, bool pIsLineStrip = false)
        {
            return new SharpDXLines(_renderer, pVertices.Select(x => new SharpDXPositionColored(x)).ToArray(), pIsLineStrip);
        }

        /// <summary>
        /// Indexed variant taking 32-bit indices.
        /// </summary>
        public override A3DLines CreateLines(PositionColored[] pVertices, int[] pIndices)
        {
            return new SharpDXLines(_renderer, pVertices.Select(x => new SharpDXPositionColored(x)).ToArray(), pIndices);
        }

        /// <summary>
        /// Indexed variant taking 16-bit indices.
        /// </summary>
        public override A3DLines CreateLines(PositionColored[] pVertices, short[] pIndices)
        {
            return new SharpDXLines(_renderer, pVertices.Select(x => new SharpDXPositionColored(x)).ToArray(), pIndices);
        }

        public override A3DPoints CreatePoints(PositionColored[] pVertices)
        {
            // Converts the vertices the same way as CreateLines before building the point set.
            return new SharpDXPoints(_renderer, pVertices.Select(x => new SharpDXPositionColored(x)).ToArray());
        }

        public override A3DTexture CreateTexture(byte[] pBytes)
        {
            // The raw bytes go to SharpDXTexture unchanged, and decoding them is left to that
            // type.
            return new SharpDXTexture(_renderer, pBytes);
        }
    }
}
