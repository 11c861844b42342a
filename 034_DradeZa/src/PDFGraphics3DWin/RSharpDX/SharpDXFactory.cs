/*
 * Builds SharpDX meshes, line sets, point sets and textures from the engine's geometry types, each
 * bound to the renderer given to the constructor. The main path, CreateMesh for an IMesh3D, turns
 * each distinct tuple of a face corner's attribute indices into one vertex. When the mesh has no
 * normals it also generates them, splitting vertices where adjacent faces meet at a sharp angle.
 * It then flattens the indices into per-vertex lists and picks a mesh class from the attribute
 * arrays that are present. The primitive builders (cylinder, sphere, box, torus, extruded text)
 * write positions, normals and triangle indices directly. The static normal routine shares the
 * SharedCorner splitting scheme with the IMesh3D path.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics3D;
using DradeZa.PDFGraphics3D.Scene;
using Mirilix.Core.NORTEVEX;
using DradeZa.Util;
using DradeZa.Util._3D;
using SharpDX;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;
using SharpDX.Direct2D1;
using SharpDX.Mathematics.Interop;
using DradeZa.PDFGraphics3D.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphics;
using Mirilix.Core.Graphics;
using Resource = SharpDX.Direct3D11.Resource;
using Mirilix.Core;
using PlaneIntersectionType = SharpDX.PlaneIntersectionType;

namespace DradeZa.PDFGraphics3DWin.RSharpDX
{
    /// <summary>
    /// Concrete A3DFactory for the SharpDX renderer; it holds no state besides the renderer, so the
    /// same instance can build any number of meshes.
    /// </summary>
    public class SharpDXFactory : A3DFactory
    {
        /// <summary>
        /// Renderer passed into every mesh, line, point and texture object this factory creates; it
        /// is set once by the constructor and exposed through Renderer.
        /// </summary>
        private ASharpDXRenderer m_oRenderer;
        public override A3DRenderer Renderer
        {
            get
            {
                return m_oRenderer;
            }
        }

        public SharpDXFactory(ASharpDXRenderer pRenderer)
        {
            m_oRenderer = pRenderer;
        }

        /// <summary>
        /// Given a list of positions and indices this computed normals per vertex
        /// </summary>
        /// <param name="pPositions">Input list of positions</param>
        /// <param name="pIndexBuffer">Input indices</param>
        /// <param name="pPositionNormals">A list of position and normals, i.e. this will be 2x the size of pPositions. Position at index i and normal at index i+1</param>
        internal static void ComputeNormals(List<BBVector3> pPositions, ref uint[] pIndexBuffer, out List<BBVector3> pPositionNormals)
        {
            // The output is interleaved, so the position of vertex v sits at slot 2v and its
            // normal at 2v+1; the positions are read back through that layout below.
            int vPositionsCount = pPositions.Count;
            int vTrianglesCount = pIndexBuffer.Length / 3;
            // One SharedCorner per input vertex collects the face normals of every triangle corner
            // that uses that vertex; its friends later become extra vertices.
            SharedCorner[] sharedCorners = new SharedCorner[vPositionsCount];

            for (int i = 0; i < vPositionsCount; i++)
            {
                sharedCorners[i] = new SharedCorner(i);
            }
            // Normals start as zero placeholders and are filled in after all triangles have been
            // visited.
            pPositionNormals = new List<BBVector3>();

            foreach (var position in pPositions)
            {
                pPositionNormals.Add(position);
                pPositionNormals.Add(BBVector3.Zero);
            }
            for (int i = 0; i < vTrianglesCount; i++)
            {
                // Only whole triples are read, because vTrianglesCount rounds down; for example,
                // an index buffer of 7 entries yields 2 triangles and the last index is ignored.
                int ibStartIndex = i * 3;
                int vVertexA = (int)pIndexBuffer[ibStartIndex];
                int vVertexB = (int)pIndexBuffer[ibStartIndex + 1];
                int vVertexC = (int)pIndexBuffer[ibStartIndex + 2];

                // Both edges start at vVertexB, so the normal is -(pB-pA) x (pB-pC). The sign flip
                // keeps it facing the same way as the winding the index buffer uses.
                BBVector3 v1 = pPositionNormals[vVertexB * 2] - pPositionNormals[vVertexA * 2];
                BBVector3 v2 = pPositionNormals[vVertexB * 2] - pPositionNormals[vVertexC * 2];
                // For A=(0,0,0), B=(1,0,0), C=(0,1,0): v1=(1,0,0), v2=(1,-1,0), their cross
                // product is (0,0,-1), and the negation gives (0,0,1), so a counter-clockwise
                // triangle in the xy plane faces +Z.
                BBVector3 vNormal = -BBVector3.Cross(v1, v2);
                vNormal.Normalize();

                // The index-buffer slot of each corner is recorded along with the face normal, so
                // any corner later moved to a split vertex can have that slot rewritten; the same
                // 0.9f is passed for every corner here and in the IMesh3D path.
                sharedCorners[vVertexA].AddCorner(ibStartIndex, vNormal, 0.9f);
                sharedCorners[vVertexB].AddCorner(ibStartIndex + 1, vNormal, 0.9f);
                sharedCorners[vVertexC].AddCorner(ibStartIndex + 2, vNormal, 0.9f);
            }

            foreach (var corner in sharedCorners)
            {
                // The corner's own normal goes into the original vertex's reserved normal slot, so
                // vertex v keeps index v.
                pPositionNormals[corner.OriginalVBIndex * 2 + 1] = corner.Normal;
                for (var friend = corner.GetSharedcornerFriend(); friend != null; friend = friend.GetSharedcornerFriend())
                {
                    // The new vertex index is taken before the two appends; the list length
                    // divided by two counts the vertices present so far.
                    int vCornerIndex = pPositionNormals.Count / 2;

                    // The position is copied from the original vertex, so the split vertex sits at
                    // the same place but carries a different normal.
                    pPositionNormals.Add(pPositionNormals[friend.OriginalVBIndex * 2]);
                    pPositionNormals.Add(friend.Normal);
                    vPositionsCount++;

                    // Map index
                    foreach (var vOneOrMoreNewCornerReference in friend.Corners)
                    {
                        // Every index-buffer entry that belonged to this friend is redirected to
                        // the appended vertex; because the array is changed in place, the caller's
                        // buffer leaves with the new indices.
                        pIndexBuffer[vOneOrMoreNewCornerReference.IBIndex] = (uint)vCornerIndex;
                    }
                }
            }
        }

        /// <summary>
        /// Smooth per-vertex normals: each vertex gets the average of the unit face normals of all
        /// triangles that reference it, with no vertex splitting and no change to the index buffer.
        /// </summary>
        private List<BBVector3> ComputeNormals(List<BBVector3> pPositions, uint[] pIndexBuffer)
        {
            BBVector3[] vNormals = new BBVector3[pPositions.Count];
            int[] vVertexCounter = new int[pPositions.Count];

            for (int i = 0; i < pIndexBuffer.Length; i += 3)
            {
                int vVertexA = (int)pIndexBuffer[i + 0];
                int vVertexB = (int)pIndexBuffer[i + 1];
                int vVertexC = (int)pIndexBuffer[i + 2];

                // Both edges are normalized before the cross product, and the result is normalized
                // again, so each triangle contributes equally regardless of its size.
                BBVector3 v1 = BBVector3.Normalize(pPositions[vVertexB] - pPositions[vVertexA]);
                BBVector3 v2 = BBVector3.Normalize(pPositions[vVertexC] - pPositions[vVertexA]);
                // (B-A) x (C-A) points toward the side from which A, B, C run counter-clockwise,
                // the same orientation the static overload produces.
                BBVector3 vertexNormal = BBVector3.Cross(v1, v2);
                vertexNormal.Normalize();

                vNormals[vVertexA] += vertexNormal;
                vNormals[vVertexB] += vertexNormal;
                vNormals[vVertexC] += vertexNormal;
                // The counters record how many triangles touched each vertex, which is the divisor
                // used for the average.
                vVertexCounter[vVertexA]++;
                vVertexCounter[vVertexB]++;
                vVertexCounter[vVertexC]++;
            }
            List<BBVector3> vFinalNormals = new List<BBVector3>(pPositions.Count);
            for (int i = 0; i < pPositions.Count; i++)
            {
                // The average is not renormalized: two unit normals 90 degrees apart average to a
                // vector of length about 0.707, so shading intensity depends on how much the face
                // normals disagree.
                vFinalNormals.Add(vNormals[i] / (double)vVertexCounter[i]);
            }

            return vFinalNormals;
        }

        public override A3DMesh CreateMesh(List<BBVector3> pVertexBuffer, List<int> pIndexBuffer)
        {
            // Both list and array overloads hand the raw positions and indices straight to
            // SharpDXMeshPN, whose constructor decides how normals are obtained.
            return new SharpDXMeshPN(m_oRenderer, pVertexBuffer, pIndexBuffer);
        }

        public override A3DMesh CreateMesh(BBVector3[] pVertexBuffer, int[] pIndexBuffer)
        {
            return new SharpDXMeshPN(m_oRenderer, pVertexBuffer, pIndexBuffer);
        }

        public override A3DMesh CreateMesh(PositionColored[] pVertexBuffer, int[] pIndexBuffer)
        {
            // Splits each colored vertex into a position list and an ARGB color list that stay
            // aligned by index, then builds a position-normal-diffuse mesh with averaged normals.
            int vVertexCount = pVertexBuffer.Length;

            List<BBVector3> vPositions = new List<BBVector3>(vVertexCount);
            List<int> vColors = new List<int>(vVertexCount);
            // The index buffer is converted to uint because the normal routine and CreateMeshPND
            // take unsigned indices.
            uint[] vIndexBuffer = pIndexBuffer.Select(x => (uint)x).ToArray();

            foreach (var x in pVertexBuffer)
            {
                vPositions.Add(x.Position);
                vColors.Add(x.DiffuseColor);
            }

            List<BBVector3> vNormals = ComputeNormals(vPositions, vIndexBuffer);
            return CreateMeshPND(vPositions, vNormals, vColors, vIndexBuffer);
        }

        public override A3DMesh CreateMesh(IMesh3D pMesh, float pMaterialAlpha = 1)
        {
            // The counts decide which attributes take part in vertex identity; a count of zero
            // means the attribute is absent and its corner index is neither checked nor used.
            var vNormalCount = pMesh.Normals.Length;
            var vTexCoordCount = pMesh.TexCoords.Length;
            var vDiffCount = pMesh.DiffuseColors.Length;
            var vSpecCount = pMesh.SpecularColors.Length;
            List<uint> vTextureDimensionsList = pMesh.TextureDimensionsList;
            // tDim is the number of texture-coordinate sets per corner; with no sets declared, any
            // texture coordinates in the mesh are ignored entirely.
            int tDim = vTextureDimensionsList.Count;
            if (tDim == 0)
                vTexCoordCount = 0;
            uint vFaceCorner = 0;
            uint vVolCount = 0;
            System.Text.StringBuilder vBuilder = new System.Text.StringBuilder();
            string vCode = null;
            // Maps each distinct corner key to its new vertex number, so corners that agree on
            // every attribute index share one output vertex.
            Dictionary<string, uint> vMapIABufferOfPNC = new Dictionary<string, uint>();
            // Flat record buffer: for each new vertex it stores the position index, the normal
            // index, then the diffuse, specular and tDim texture indices when those attributes are
            // present; the record stride is fixed for the whole mesh.
            List<uint> vPNCBuffer = new List<uint>();
            // There are three output indices per face, so the code treats every face as a
            // triangle.
            var vNewIABuffer = new uint[(int)pMesh.FaceCount * 3];

            // figure out unique bits of vertex
            foreach (var x in pMesh.Faces)
            {
                foreach (var y in x.Corners)
                {
                    // Any corner whose index falls outside its array aborts the whole mesh. This
                    // includes a face with more corners than the three-per-face index array can
                    // hold, and a texture index list that is non-empty but shorter than tDim.
                    if (vFaceCorner >= vNewIABuffer.Length
                        || y.PositionIndex >= pMesh.Positions.Length
                        || (vNormalCount > 0 && y.NormalIndex >= vNormalCount)
                        || (vDiffCount > 0 && y.DiffuseIndex >= vDiffCount)
                        || (vSpecCount > 0 && y.SpecularIndex >= vSpecCount)
                        || (vTexCoordCount > 0 && y.TexCoordIndex.Length != 0
                            && (y.TexCoordIndex.Length < tDim || y.TexCoordIndex.Take(tDim).Any(t => t >= vTexCoordCount))))
                    {
                        PDFUtil.Report.Msg("Mesh face index out of range");
                        return null;
                    }
                    // The key joins the indices with ':' terminators; for position 5, normal 2,
                    // diffuse 3 and one texture set at index 7 it is "5:2:3:7:". The terminators
                    // keep "1","12" distinct from "11","2".
                    vBuilder.Append(y.PositionIndex);
                    vBuilder.Append(':');
                    vBuilder.Append(y.NormalIndex);
                    vBuilder.Append(':');
                    if (vDiffCount > 0)
                    {
                        vBuilder.Append(y.DiffuseIndex);
                        vBuilder.Append(':');
                    }
                    if (vSpecCount > 0)
                    {
                        vBuilder.Append(y.SpecularIndex);
                        vBuilder.Append(':');
                    }
                    if (vTexCoordCount > 0)
                    {
                        for (var i = 0; i < tDim; i++)
                        {
                            // A corner with no texture indices is keyed and stored as texture
                            // index 0 for every set.
                            if (y.TexCoordIndex.Length != 0)
                                vBuilder.Append(y.TexCoordIndex[i]);
                            else
                                vBuilder.Append(0);
                            vBuilder.Append(':');
                        }
                    }
                    vCode = vBuilder.ToString();
                    // Resetting Length reuses the same builder for the next corner instead of
                    // allocating a new one.
                    vBuilder.Length = 0;
                    if (!vMapIABufferOfPNC.ContainsKey(vCode))
                    {
                        // New vertices are numbered in order of first appearance, so vVolCount
                        // equals the number of records already in vPNCBuffer.
                        vMapIABufferOfPNC[vCode] = vVolCount++;
                        vPNCBuffer.Add(y.PositionIndex);
                        vPNCBuffer.Add(y.NormalIndex);
                        if (vDiffCount > 0)
                            vPNCBuffer.Add(y.DiffuseIndex);
                        if (vSpecCount > 0)
                            vPNCBuffer.Add(y.SpecularIndex);
                        if (vTexCoordCount > 0)
                        {
                            for (var i = 0; i < tDim; i++)
                            {
                                if (y.TexCoordIndex.Length != 0)
                                    vPNCBuffer.Add(y.TexCoordIndex[i]);
                                else
                                    vPNCBuffer.Add(0);
                            }
                        }
                    }
                    vNewIABuffer[vFaceCorner++] = vMapIABufferOfPNC[vCode];
                }
            }
            // The number of distinct keys is the vertex count before any split vertices are added
            // for generated normals.
            var vVertexCount = vMapIABufferOfPNC.Count;
            vMapIABufferOfPNC.Clear();

            var vPositions = pMesh.Positions;

            List<BBVector3> vNormals;
            if (vNormalCount > 0)
            {
                // Normal indices in the records already point into this copy of the mesh's
                // normals; the list is only appended to when normals are generated.
                vNormals = pMesh.Normals.ToList<BBVector3>();
            }
            else
            {
                vNormals = new List<BBVector3>();
            }

            // alloc new normals and make positions 1 per corner
            if (vNormalCount == 0)
            {
                int vInnerTriangleCount = (int)pMesh.FaceCount;
                SharedCorner[] sharedCorners = new SharedCorner[vVertexCount];

                for (int i = 0; i < vVertexCount; i++)
                {
                    sharedCorners[i] = new SharedCorner(i);
                }

                // The stride of one record in vPNCBuffer: position and normal indices plus one
                // slot each for diffuse and specular, plus tDim texture slots; with diffuse and
                // two texture sets it is 5.
                int vNumFloatsPerVertex = 2;
                if (vDiffCount > 0)
                    vNumFloatsPerVertex++;
                if (vSpecCount > 0)
                    vNumFloatsPerVertex++;
                if (vTexCoordCount > 0)
                    vNumFloatsPerVertex += tDim;

                for (int i = 0; i < vInnerTriangleCount; i++)
                {
                    int ibStartIndex = i * 3;
                    int vVertexA = (int)vNewIABuffer[ibStartIndex];
                    int vVertexB = (int)vNewIABuffer[ibStartIndex + 1];
                    int vVertexC = (int)vNewIABuffer[ibStartIndex + 2];

                    // The first field of each record is the position index, so a vertex's position
                    // is found through its record at vertex times stride.
                    BBVector3 v1 = vPositions[(int)vPNCBuffer[vVertexA * vNumFloatsPerVertex]];
                    BBVector3 v2 = vPositions[(int)vPNCBuffer[vVertexB * vNumFloatsPerVertex]];
                    BBVector3 v3 = vPositions[(int)vPNCBuffer[vVertexC * vNumFloatsPerVertex]];
                    BBVector3 v12 = v2 - v1;
                    BBVector3 v23 = v2 - v3;
                    // -((B-A) x (B-C)) is the same orientation as in the static overload:
                    // counter-clockwise corners give a normal toward the viewer.
                    BBVector3 vNormal = -BBVector3.Cross(v12, v23);
                    vNormal.Normalize();

                    sharedCorners[vVertexA].AddCorner(ibStartIndex, vNormal, 0.9f);
                    sharedCorners[vVertexB].AddCorner(ibStartIndex + 1, vNormal, 0.9f);
                    sharedCorners[vVertexC].AddCorner(ibStartIndex + 2, vNormal, 0.9f);
                }

                foreach (var corner in sharedCorners)
                {
                    // The normal field of the original record is pointed at a freshly appended
                    // normal, so vNormals ends up holding only generated normals in record order.
                    vPNCBuffer[corner.OriginalVBIndex * vNumFloatsPerVertex + 1] = (uint)vNormals.Count;
                    vNormals.Add(corner.Normal);
                    for (var friend = corner.GetSharedcornerFriend(); friend != null; friend = friend.GetSharedcornerFriend())
                    {
                        // Records are only ever appended here, so the offsets of the original
                        // records read below stay valid while new ones are added.
                        int vCornerIndex = vPNCBuffer.Count / vNumFloatsPerVertex;

                        vPNCBuffer.Add(vPNCBuffer[friend.OriginalVBIndex * vNumFloatsPerVertex]);
                        vPNCBuffer.Add((uint)vNormals.Count);
                        vNormals.Add(friend.Normal);

                        // cornerIter walks the optional fields that follow position and normal; it
                        // advances past diffuse and specular so the texture copy starts at the
                        // right offset.
                        int cornerIter = 2;
                        if (vDiffCount > 0)
                            vPNCBuffer.Add(vPNCBuffer[friend.OriginalVBIndex * vNumFloatsPerVertex + cornerIter++]);
                        if (vSpecCount > 0)
                            vPNCBuffer.Add(vPNCBuffer[friend.OriginalVBIndex * vNumFloatsPerVertex + cornerIter++]);
                        if (vTexCoordCount > 0)
                        {
                            for (var i = 0; i < tDim; i++)
                            {
                                vPNCBuffer.Add(vPNCBuffer[friend.OriginalVBIndex * vNumFloatsPerVertex + cornerIter + i]);
                            }
                        }
                        // Keeps vVertexCount equal to the number of records, which sizes the final
                        // per-vertex lists.
                        vVertexCount++;

                        // Map index
                        foreach (var vOneOrMoreNewCornerReference in friend.Corners)
                        {
                            vNewIABuffer[vOneOrMoreNewCornerReference.IBIndex] = (uint)vCornerIndex;
                        }
                    }
                }
            }

            var vDiffuseColors = pMesh.DiffuseColors;
            var vSpecularColors = pMesh.SpecularColors;
            var vTexCoords = pMesh.TexCoords;
            List<BBVector3> vFinalPositions = new List<BBVector3>(vVertexCount);
            List<BBVector3> vFinalNormals = new List<BBVector3>(vVertexCount);
            // Capacity is vertices times the sum of the texture dimensions, which is how many
            // doubles AddTextureCoord writes when every set has 1 to 4 components.
            List<double> vFinalTexCoords = new List<double>(vVertexCount * vTextureDimensionsList.Sum(x => (int)x));
            List<int> vFinalDiffColors = new List<int>(vVertexCount);
            List<int> vFinalSpecColors = new List<int>(vVertexCount);

            // One attribute index per input face, aligned with the triangles of vNewIABuffer.
            uint[] vFinalAttributeBuffer = pMesh.Faces.Select(x => x.AttributeIndex).ToArray();

            // copy all the floating point array values selected into individual VBs for each type. floats are 4 bytes and mirilix colors are 4 bytes
            for (var i = 0; i < vPNCBuffer.Count; )
            {
                vFinalPositions.Add(vPositions[(int)vPNCBuffer[i++]]);
                vFinalNormals.Add(vNormals[(int)vPNCBuffer[i++]]);
                if (vDiffCount > 0)
                {
                    BBColor4 vColor = vDiffuseColors[(int)vPNCBuffer[i++]];
                    // Every diffuse and specular color takes the material alpha, replacing
                    // whatever alpha the mesh's color carried.
                    vColor.Alpha = pMaterialAlpha;
                    vFinalDiffColors.Add(vColor.ToArgb());
                }
                if (vSpecCount > 0)
                {
                    BBColor4 vColor = vSpecularColors[(int)vPNCBuffer[i++]];
                    vColor.Alpha = pMaterialAlpha;
                    vFinalSpecColors.Add(vColor.ToArgb());
                }
                if (vTexCoordCount > 0)
                {
                    AddTextureCoord(vTexCoords, vTextureDimensionsList, tDim, vPNCBuffer, vFinalTexCoords, ref i);
                }
            }

            // The mesh class is chosen from the mesh's own array lengths, not from the adjusted
            // counts above. A mesh with specular but no diffuse colors still has its specular
            // indices stored, but the specular list built here is not passed on.
            switch (GetMeshType(pMesh))
            {
                case A3DMesh.MeshType.none:
                    break;
                case A3DMesh.MeshType.PN:
                    return new SharpDXMeshPN(m_oRenderer, vFinalPositions, vFinalNormals, vNewIABuffer, vFinalAttributeBuffer);
                case A3DMesh.MeshType.PND:
                    return CreateMeshPND(vFinalPositions, vFinalNormals, vFinalDiffColors, vNewIABuffer, vFinalAttributeBuffer);
                case A3DMesh.MeshType.PNDS:
                    return CreateMeshPNDS(vFinalPositions, vFinalNormals, vFinalDiffColors, vFinalSpecColors, vNewIABuffer, vFinalAttributeBuffer);
                case A3DMesh.MeshType.PNT:
                    return CreateMeshPNT(vFinalPositions, vFinalNormals, vFinalTexCoords, vTextureDimensionsList, vNewIABuffer, vFinalAttributeBuffer);
                case A3DMesh.MeshType.PNTD:
                    return CreateMeshPNTD(vFinalPositions, vFinalNormals, vFinalTexCoords, vTextureDimensionsList, vFinalDiffColors, vNewIABuffer, vFinalAttributeBuffer);
                case A3DMesh.MeshType.PNTDS:
                    return CreateMeshPNTDS(vFinalPositions, vFinalNormals, vFinalTexCoords, vTextureDimensionsList, vFinalDiffColors, vFinalSpecColors, vNewIABuffer, vFinalAttributeBuffer);
            }
            // Reached only for MeshType.none, when the mesh has no positions.
            return null;
        }

        /// <summary>
        /// Expands the tDimsCount texture indices at position i into coordinates. Each index
        /// selects a BBColor4 whose Red, Green, Blue and Alpha serve as u, v, w, q, and the
        /// dimension of the set decides how many components are kept; i is left just past the
        /// consumed indices.
        /// </summary>
        private static void AddTextureCoord(BBColor4[] pTexCoords, List<uint> tDims, int tDimsCount, List<uint> vbListIndexes, List<double> pCoordList, ref int i)
        {
            BBColor4 vTexCoord;
            for (var j = 0; j < tDimsCount; j++)
            {
                vTexCoord = pTexCoords[vbListIndexes[i++]];
                switch (tDims[j])
                {
                    // A dimension outside 1 to 4 still consumes its index but adds no coordinates.
                    case 1:
                        pCoordList.Add(vTexCoord.Red);
                        break;
                    case 2:
                        pCoordList.Add(vTexCoord.Red);
                        pCoordList.Add(vTexCoord.Green);
                        break;
                    case 3:
                        pCoordList.Add(vTexCoord.Red);
                        pCoordList.Add(vTexCoord.Green);
                        pCoordList.Add(vTexCoord.Blue);
                        break;
                    case 4:
                        pCoordList.Add(vTexCoord.Red);
                        pCoordList.Add(vTexCoord.Green);
                        pCoordList.Add(vTexCoord.Blue);
                        pCoordList.Add(vTexCoord.Alpha);
                        break;
                }
            }
        }

        /// <summary>
        /// Decision order: no positions gives none; then the presence of texture coordinates,
        /// diffuse colors and specular colors selects the suffix. Specular colors count only
        /// together with diffuse colors and are otherwise reported and dropped.
        /// </summary>
        private static A3DMesh.MeshType GetMeshType(IMesh3D pMesh)
        {
            if (pMesh.Positions.Length > 0)
            {
                if (pMesh.TexCoords.Length > 0)
                {
                    if (pMesh.DiffuseColors.Length > 0)
                    {
                        if (pMesh.SpecularColors.Length > 0)
                            return A3DMesh.MeshType.PNTDS;
                        else
                            return A3DMesh.MeshType.PNTD;
                    }
                    else
                    {
                        if (pMesh.SpecularColors.Length > 0)
                            PDFUtil.Report.Msg("Specular Color w/o diffuse color");
                        return A3DMesh.MeshType.PNT;
                    }
                }
                else
                {
                    if (pMesh.DiffuseColors.Length > 0)
                    {
                        if (pMesh.SpecularColors.Length > 0)
                            return A3DMesh.MeshType.PNDS;
                        else
                            return A3DMesh.MeshType.PND;
                    }
                    else
                    {
                        if (pMesh.SpecularColors.Length > 0)
                            PDFUtil.Report.Msg("Specular Color w/o diffuse color");
                        return A3DMesh.MeshType.PN;
                    }
                }
            }
            else
            {
                return A3DMesh.MeshType.none;
            }
        }

        public override A3DMesh CreateMeshPN(List<BBVector3> pVertexBuffer, uint[] pIndexBuffer, uint[] pAttibuteBuffer = null)
        {
            // Splits an interleaved list in the layout written by the static ComputeNormals: even
            // entries are positions and odd entries are normals.
            var vPositionList = pVertexBuffer.Where((x, i) => i % 2 == 0).ToList();
            var vNormalList = pVertexBuffer.Where((x, i) => i % 2 == 1).ToList();

            return new SharpDXMeshPN(m_oRenderer, vPositionList, vNormalList, pIndexBuffer, pAttibuteBuffer);
        }

        public override A3DMesh CreateMeshPN(List<BBVector3> pPositionList, List<BBVector3> pNormalList, uint[] pIndexBuffer, uint[] pAttibuteBuffer = null)
        {
            return new SharpDXMeshPN(m_oRenderer, pPositionList, pNormalList, pIndexBuffer, pAttibuteBuffer);
        }

        public override A3DMesh CreateMeshPNT(List<BBVector3> pPositionBuffer, List<BBVector3> pNormalBuffer, List<double> pTextureCoordBuffer, List<uint> pTextureDimensions, uint[] pIndexBuffer, uint[] pAttributeBuffer = null)
        {
            // A textured mesh is built only when the first texture set has two components; any
            // other layout falls back to an untextured mesh with the same geometry.
            if (pTextureDimensions.Count > 0 && pTextureDimensions[0] == 2)
            {
                var vTexList = new List<BBVector2>(pTextureCoordBuffer.Count / 2);
                for (var i = 0; i < pTextureCoordBuffer.Count; i += 2)
                {
                    // Consecutive doubles are paired into (u, v) and narrowed to float.
                    vTexList.Add(new BBVector2((float)pTextureCoordBuffer[i], (float)pTextureCoordBuffer[i + 1]));
                }
                return new SharpDXMeshPNT(m_oRenderer, pPositionBuffer, pNormalBuffer, vTexList, pIndexBuffer, pAttributeBuffer);
            }
            else
                return new SharpDXMeshPN(m_oRenderer, pPositionBuffer, pNormalBuffer, pIndexBuffer, pAttributeBuffer);
        }

        public override A3DMesh CreateMeshPNTD(List<BBVector3> pPositionBuffer, List<BBVector3> pNormalBuffer, List<double> pTextureCoordBuffer, List<uint> pTextureDimensions, List<int> pDiffuseColorBuffer,
                                                uint[] pIndexBuffer, uint[] pAttributeBuffer = null)
        {
            if (pTextureDimensions.Count > 0 && pTextureDimensions[0] == 2)
            {
                var vTexList = new List<BBVector2>(pTextureCoordBuffer.Count / 2);

                for (var i = 0; i < pTextureCoordBuffer.Count; i += 2)
                {
                    vTexList.Add(new BBVector2((float)pTextureCoordBuffer[i], (float)pTextureCoordBuffer[i + 1]));
                }

                // Diffuse colors arrive as packed ARGB ints and are converted to BBColor4 one per
                // vertex.
                return new SharpDXMeshPNTD(m_oRenderer, pPositionBuffer, pNormalBuffer, vTexList,
                                            pDiffuseColorBuffer.Select(x => new BBColor4(x)).ToList(), pIndexBuffer, pAttributeBuffer);
            }
            else
            {
                return new SharpDXMeshPND(m_oRenderer, pPositionBuffer, pNormalBuffer,
                                             pDiffuseColorBuffer.Select(x => new BBColor4(x)).ToList(), pIndexBuffer, pAttributeBuffer);
            }
        }

        public override A3DMesh CreateMeshPNTDS(List<BBVector3> pPositionBuffer, List<BBVector3> pNormalBuffer, List<double> pTextureCoordBuffer, List<uint> pTextureDimensions, List<int> pDiffuseColorBuffer, List<int> pSpecularColorbuffer, uint[] pIndexBuffer, uint[] pAttributeBuffer = null)
        {
            if (pTextureDimensions.Count > 0 && pTextureDimensions[0] == 2)
            {
                var vTexList = new List<BBVector2>(pTextureCoordBuffer.Count / 2);

                for (var i = 0; i < pTextureCoordBuffer.Count; i += 2)
                {
                    vTexList.Add(new BBVector2((float)pTextureCoordBuffer[i], (float)pTextureCoordBuffer[i + 1]));
                }

                return new SharpDXMeshPNTDS(m_oRenderer, pPositionBuffer, pNormalBuffer, vTexList,
                                            pDiffuseColorBuffer.Select(x => new BBColor4(x)).ToList(), pSpecularColorbuffer.Select(x => new BBColor4(x)).ToList(), pIndexBuffer, pAttributeBuffer);
            }
            else
            {
                // Without two-component texture coordinates the texture buffer is ignored and both
                // color lists are kept.
                return new SharpDXMeshPNDS(m_oRenderer, pPositionBuffer, pNormalBuffer,
                                                pDiffuseColorBuffer.Select(x => new BBColor4(x)).ToList(), pSpecularColorbuffer.Select(x => new BBColor4(x)).ToList(), pIndexBuffer, pAttributeBuffer);
            }
        }

        public override A3DMesh CreateMeshPND(List<BBVector3> pPositionBuffer, List<BBVector3> pNormalBuffer, List<int> pDiffuseBuffer, uint[] pIndexBuffer, uint[] pAttributeBuffer = null)
        {
            // Converts packed ARGB ints back to BBColor4 for the diffuse-only mesh.
            return new SharpDXMeshPND(m_oRenderer, pPositionBuffer, pNormalBuffer, pDiffuseBuffer.Select(x => new BBColor4(x)).ToList(), pIndexBuffer, pAttributeBuffer);
        }


        public override A3DMesh CreateMeshPNDS(List<BBVector3> pPositionBuffer, List<BBVector3> pNormalBuffer, List<int> pDiffuseBuffer, List<int> pSpecularBuffer, uint[] pIndexBuffer, uint[] pAttributeBuffer = null)
        {
            return new SharpDXMeshPNDS(m_oRenderer, pPositionBuffer, pNormalBuffer, pDiffuseBuffer.Select(x => new BBColor4(x)).ToList(), pSpecularBuffer.Select(x => new BBColor4(x)).ToList(), pIndexBuffer, pAttributeBuffer);
        }

        /// <summary>
        /// Open tube along z from -pLength/2 to +pLength/2 with pStack+1 rings of pSlice vertices.
        /// The radius is interpolated linearly from pRadiusStart to pRadiusEnd, and the ends are
        /// not capped.
        /// </summary>
        public override A3DMesh CreateCylinder(float pRadiusStart, float pRadiusEnd, float pLength, int pSlice, int pStack)
        {
            List<BBVector3> vPositions = new List<BBVector3>(pSlice * (pStack + 1));
            List<BBVector3> vNormals = new List<BBVector3>(pSlice * (pStack + 1));
            List<int> vIndices = new List<int>(pSlice * pStack * 12);
            int iiLocal = 0;

            for (int iStack = 0; iStack <= pStack; iStack++)
            {
                for (int iSlice = 0; iSlice < pSlice; iSlice++)
                {
                    // s runs from 0 at the first ring to 1 at the last, driving both the radius
                    // and the z position.
                    double s = (double)iStack / (double)(pStack);
                    double r = ((1 - s) * (pRadiusStart)) + (s * (pRadiusEnd));

                    double l = ((1 - s) * ((-pLength) / 2)) + (s * (pLength / 2));

                    double omega = ((double)iSlice / (double)(pSlice)) * 2.0 * Math.PI;

                    BBVector3 vPos = new BBVector3(Math.Cos(omega) * r, Math.Sin(omega) * r, l);
                    vPositions.Add(vPos);
                    // Normals are purely radial with z = 0, the same for both tapered and straight
                    // tubes.
                    vNormals.Add(new BBVector3(Math.Cos(omega), Math.Sin(omega), 0.0));

                    // Each vertex after the first in a ring, from the second ring on, closes one
                    // quad with its left neighbour and the two vertices one ring back, split into
                    // two triangles.
                    if (iStack > 0 && iSlice > 0)
                    {
                        iiLocal = vPositions.Count - 1;

                        vIndices.Add(iiLocal - 1 - pSlice);
                        vIndices.Add(iiLocal - 0);
                        vIndices.Add(iiLocal - 1);

                        vIndices.Add(iiLocal - 1 - pSlice);
                        vIndices.Add(iiLocal - 0 - pSlice);
                        vIndices.Add(iiLocal - 0);
                    }
                }

                if (iStack > 0)
                {
                    // Closes the seam between the last and first slice. iiLocal is the ring's last
                    // vertex; with pSlice = 4 and the second ring at 4..7 this adds triangles
                    // (3,4,7) and (3,0,4).
                    vIndices.Add(iiLocal - pSlice);
                    vIndices.Add(iiLocal - pSlice + 1);
                    vIndices.Add(iiLocal);

                    vIndices.Add(iiLocal - pSlice);
                    vIndices.Add(iiLocal - pSlice - pSlice + 1);
                    vIndices.Add(iiLocal - pSlice + 1);
                }
            }
            return new SharpDXMeshPN(m_oRenderer, vPositions, vNormals, vIndices);
        }

        /// <summary>
        /// UV sphere centred at the origin: pStack+1 rings from the -z pole to the +z pole, each
        /// with pSlice vertices. The pole rings have radius 0, so their vertices all coincide.
        /// </summary>
        public override A3DMesh CreateSphere(float pRadius, int pSlice, int pStack)
        {
            List<BBVector3> vPositions = new List<BBVector3>(pSlice * (pStack + 1));
            List<BBVector3> vNormals = new List<BBVector3>(pSlice * (pStack + 1));
            List<int> vIndices = new List<int>(pSlice * pStack * 12);
            int iiLocal = 0;

            for (int iStack = 0; iStack <= pStack; iStack++)
            {
                double s = (double)iStack / (double)(pStack);
                // With s from 0 to 1, z = -R cos(s pi) runs from -R to +R while the ring radius R
                // sin(s pi) rises to R at the equator and returns to 0.
                double l = pRadius * -Math.Cos((s) * Math.PI);
                double r = pRadius * Math.Sin((s) * Math.PI);
                for (int iSlice = 0; iSlice < pSlice; iSlice++)
                {
                    double omega = ((double)iSlice / (double)(pSlice)) * 2.0 * Math.PI;

                    BBVector3 vPos = new BBVector3(Math.Cos(omega) * r, Math.Sin(omega) * r, (l));
                    vPositions.Add(vPos);
                    // On a sphere centred at the origin the normalized position is the outward
                    // normal.
                    vNormals.Add(BBVector3.Normalize(vPos));
                    if (iStack > 0 && iSlice > 0)
                    {
                        iiLocal = vPositions.Count - 1;

                        vIndices.Add(iiLocal - 1 - pSlice);
                        vIndices.Add(iiLocal - 0);
                        vIndices.Add(iiLocal - 1);

                        vIndices.Add(iiLocal - 1 - pSlice);
                        vIndices.Add(iiLocal - 0 - pSlice);
                        vIndices.Add(iiLocal - 0);
                    }
                }

                // Seam triangles use the same pattern as in CreateCylinder, joining each ring's
                // last slice to its first.
                if (iStack > 0)
                {
                    vIndices.Add(iiLocal - pSlice);
                    vIndices.Add(iiLocal - pSlice + 1);
                    vIndices.Add(iiLocal);

                    vIndices.Add(iiLocal - pSlice);
                    vIndices.Add(iiLocal - pSlice - pSlice + 1);
                    vIndices.Add(iiLocal - pSlice + 1);
                }
            }
            return new SharpDXMeshPN(m_oRenderer, vPositions, vNormals, vIndices);
        }

        /// <summary>
        /// Axis-aligned box centred at the origin. Each face has its own four vertices so its flat
        /// normal is not averaged with neighbouring faces, giving 24 vertices and 12 triangles.
        /// </summary>
        public override A3DMesh CreateBox(float pWidthX, float pWidthY, float pWidthZ)
        {
            List<BBVector3> vPositions = new List<BBVector3>(24);
            List<BBVector3> vNormals = new List<BBVector3>(24);
            List<int> vIndices = new List<int>(36);
            var vHalfSizeX = pWidthX / 2.0f;
            var vHalfSizeY = pWidthY / 2.0f;
            var vHalfSizeZ = pWidthZ / 2.0f;

            //Right
            vPositions.Add(new BBVector3(vHalfSizeX, -vHalfSizeY, vHalfSizeZ));
            vPositions.Add(new BBVector3(vHalfSizeX, -vHalfSizeY, -vHalfSizeZ));
            vPositions.Add(new BBVector3(vHalfSizeX, vHalfSizeY, -vHalfSizeZ));
            vPositions.Add(new BBVector3(vHalfSizeX, vHalfSizeY, vHalfSizeZ));
            vNormals.Add(BBVector3.UnitX);
            vNormals.Add(BBVector3.UnitX);
            vNormals.Add(BBVector3.UnitX);
            vNormals.Add(BBVector3.UnitX);
            // Every face uses the pattern (0,1,2),(0,2,3) offset by four per face. Its corners are
            // listed so the triangles run counter-clockwise seen from outside, which agrees with
            // the face normal.
            vIndices.AddRange(new List<int> { 0, 1, 2, 0, 2, 3 });

            //Top
            vPositions.Add(new BBVector3(vHalfSizeX, vHalfSizeY, vHalfSizeZ));
            vPositions.Add(new BBVector3(vHalfSizeX, vHalfSizeY, -vHalfSizeZ));
            vPositions.Add(new BBVector3(-vHalfSizeX, vHalfSizeY, -vHalfSizeZ));
            vPositions.Add(new BBVector3(-vHalfSizeX, vHalfSizeY, vHalfSizeZ));
            vNormals.Add(BBVector3.UnitY);
            vNormals.Add(BBVector3.UnitY);
            vNormals.Add(BBVector3.UnitY);
            vNormals.Add(BBVector3.UnitY);
            vIndices.AddRange(new List<int> { 4, 5, 6, 4, 6, 7 });

            //Front
            vPositions.Add(new BBVector3(-vHalfSizeX, -vHalfSizeY, vHalfSizeZ));
            vPositions.Add(new BBVector3(vHalfSizeX, -vHalfSizeY, vHalfSizeZ));
            vPositions.Add(new BBVector3(vHalfSizeX, vHalfSizeY, vHalfSizeZ));
            vPositions.Add(new BBVector3(-vHalfSizeX, vHalfSizeY, vHalfSizeZ));
            vNormals.Add(BBVector3.UnitZ);
            vNormals.Add(BBVector3.UnitZ);
            vNormals.Add(BBVector3.UnitZ);
            vNormals.Add(BBVector3.UnitZ);
            vIndices.AddRange(new List<int> { 8, 9, 10, 8, 10, 11 });

            //Left
            vPositions.Add(new BBVector3(-vHalfSizeX, -vHalfSizeY, -vHalfSizeZ));
            vPositions.Add(new BBVector3(-vHalfSizeX, -vHalfSizeY, vHalfSizeZ));
            vPositions.Add(new BBVector3(-vHalfSizeX, vHalfSizeY, vHalfSizeZ));
            vPositions.Add(new BBVector3(-vHalfSizeX, vHalfSizeY, -vHalfSizeZ));
            vNormals.Add(-BBVector3.UnitX);
            vNormals.Add(-BBVector3.UnitX);
            vNormals.Add(-BBVector3.UnitX);
            vNormals.Add(-BBVector3.UnitX);
            vIndices.AddRange(new List<int> { 12, 13, 14, 12, 14, 15 });

            //Bottom
            vPositions.Add(new BBVector3(vHalfSizeX, -vHalfSizeY, -vHalfSizeZ));
            vPositions.Add(new BBVector3(vHalfSizeX, -vHalfSizeY, vHalfSizeZ));
            vPositions.Add(new BBVector3(-vHalfSizeX, -vHalfSizeY, vHalfSizeZ));
            vPositions.Add(new BBVector3(-vHalfSizeX, -vHalfSizeY, -vHalfSizeZ));
            vNormals.Add(-BBVector3.UnitY);
            vNormals.Add(-BBVector3.UnitY);
            vNormals.Add(-BBVector3.UnitY);
            vNormals.Add(-BBVector3.UnitY);
            vIndices.AddRange(new List<int> { 16, 17, 18, 16, 18, 19 });

            //Back
            vPositions.Add(new BBVector3(vHalfSizeX, -vHalfSizeY, -vHalfSizeZ));
            vPositions.Add(new BBVector3(-vHalfSizeX, -vHalfSizeY, -vHalfSizeZ));
            vPositions.Add(new BBVector3(-vHalfSizeX, vHalfSizeY, -vHalfSizeZ));
            vPositions.Add(new BBVector3(vHalfSizeX, vHalfSizeY, -vHalfSizeZ));
            vNormals.Add(-BBVector3.UnitZ);
            vNormals.Add(-BBVector3.UnitZ);
            vNormals.Add(-BBVector3.UnitZ);
            vNormals.Add(-BBVector3.UnitZ);
            vIndices.AddRange(new List<int> { 20, 21, 22, 20, 22, 23 });

            return new SharpDXMeshPN(m_oRenderer, vPositions, vNormals, vIndices);
        }

        /// <summary>
        /// Torus around the z axis. pOuterRadius is the distance from the axis to the centre of the
        /// tube and pInnerRadius is the tube's radius, with pRings steps around the axis and pSides
        /// around the tube.
        /// </summary>
        public override A3DMesh CreateTorus(float pInnerRadius, float pOuterRadius, int pSides, int pRings)
        {
            List<BBVector3> vPositions = new List<BBVector3>(pSides * pRings);
            List<BBVector3> vNormals = new List<BBVector3>(pSides * pRings);
            List<int> vIndices = new List<int>(pSides * pRings * 6);

            // The ring loop runs to pRings inclusive, so the last ring repeats the positions of
            // the first at omega = 2 pi; the list grows past its initial capacity for that extra
            // ring.
            for (int r = 0; r <= pRings; r++)
            {
                double omega = ((double)r / (double)pRings) * 2.0 * Math.PI;

                // vIndex is reset per ring and then holds the ring's last vertex for the seam
                // below.
                int vIndex = 0;
                for (int s = 0; s < pSides; s++)
                {
                    double gamma = ((double)s / (double)pSides) * 2.0 * Math.PI;

                    double xval = (Math.Cos(omega) * (pOuterRadius + Math.Cos(gamma) * pInnerRadius));
                    double yval = (Math.Sin(omega) * (pOuterRadius + Math.Cos(gamma) * pInnerRadius));
                    double zval = Math.Sin(gamma) * pInnerRadius;
                    BBVector3 cp = new BBVector3(xval, yval, zval);
                    vPositions.Add(cp);
                    BBVector3 center = new BBVector3((Math.Cos(omega) * (pOuterRadius)), (Math.Sin(omega) * (pOuterRadius)), 0.0);
                    // The normal points from the tube centre at this ring's angle to the surface
                    // point, so it has length 1 before normalizing only when the radius is 1.
                    vNormals.Add(BBVector3.Normalize(cp - center));

                    if (r > 0 && s > 0)
                    {
                        vIndex = vPositions.Count - 1;
                        vIndices.Add(vIndex - 1 - pSides);
                        vIndices.Add(vIndex - 1);
                        vIndices.Add(vIndex);


                        vIndices.Add(vIndex - 1 - pSides);
                        vIndices.Add(vIndex);
                        vIndices.Add(vIndex - pSides);
                    }
                }
                if (r > 0)
                {
                    // Joins the ring's last side to its first and to the previous ring: vIndex -
                    // pSides is the previous ring's last vertex and vIndex - 2*pSides + 1 is its
                    // first.
                    vIndices.Add(vIndex - pSides);
                    vIndices.Add(vIndex);
                    vIndices.Add(vIndex - pSides + 1);


                    vIndices.Add(vIndex - pSides);
                    vIndices.Add(vIndex - pSides + 1);
                    vIndices.Add(vIndex - pSides - pSides + 1);

                }

            }

            return new SharpDXMeshPN(m_oRenderer, vPositions, vNormals, vIndices);
        }

        /// <summary>
        /// Solid 3D text: the glyph outlines of pText in pFont, flattened into polygons whose chords stray from the
        /// curves by at most pDeviation (0 takes GDI+'s default flatness), filled on a front face at z = 0 (normal
        /// +Z), the same face mirrored at z = -pExtrusion (normal -Z) and joined by side walls. Units are the font's
        /// (the em is pFont.Size), y points up and the baseline origin is (0, 0).
        /// </summary>
        public override A3DMesh CreateText(IBBFont pFont, string pText, float pDeviation, float pExtrusion)
        {
            var vPositions = new List<BBVector3>();
            var vNormals = new List<BBVector3>();
            var vIndices = new List<uint>();
            // An empty or null string yields a mesh with no vertices rather than null.
            if (string.IsNullOrEmpty(pText))
                return new SharpDXMeshPN(m_oRenderer, vPositions, vNormals, vIndices.ToArray());

            var vLoops = new List<List<BBPointF>>();
            // Bold and italic are combined as flags; Regular is zero, so it adds nothing to the
            // mask.
            System.Drawing.FontStyle eStyle = (pFont.Bold ? System.Drawing.FontStyle.Bold : System.Drawing.FontStyle.Regular)
                | (pFont.Italic ? System.Drawing.FontStyle.Italic : System.Drawing.FontStyle.Regular);
            using (var oFamily = new System.Drawing.FontFamily(pFont.Name))
            using (var oPath = new System.Drawing.Drawing2D.GraphicsPath())
            {
                // GenericTypographic lays out the glyphs without the extra padding of the default
                // format, so the outline starts at x = 0.
                oPath.AddString(pText, oFamily, (int)eStyle, pFont.Size, new System.Drawing.PointF(0, 0), System.Drawing.StringFormat.GenericTypographic);
                // Flatten replaces the curves with straight segments; a positive deviation sets
                // the flatness and otherwise the GDI+ default applies.
                if (pDeviation > 0)
                    oPath.Flatten(null, pDeviation);
                else
                    oPath.Flatten();
                // Text that produces no outline points, such as spaces only, also yields an empty
                // mesh.
                if (oPath.PointCount == 0)
                    return new SharpDXMeshPN(m_oRenderer, vPositions, vNormals, vIndices.ToArray());
                // GDI+ lays text out with y down from the top of the line: mirror it so y is up from the baseline.
                float fAscent = pFont.Size * oFamily.GetCellAscent(eStyle) / oFamily.GetEmHeight(eStyle);
                System.Drawing.PointF[] aPoints = oPath.PathPoints;
                byte[] aTypes = oPath.PathTypes;
                List<BBPointF> vLoop = null;
                for (int i = 0; i < aPoints.Length; i++)
                {
                    // A point whose type is Start begins a new subpath, and each subpath becomes
                    // one closed loop of the glyph outline.
                    if ((aTypes[i] & (byte)System.Drawing.Drawing2D.PathPointType.PathTypeMask) == (byte)System.Drawing.Drawing2D.PathPointType.Start)
                    {
                        vLoop = new List<BBPointF>();
                        vLoops.Add(vLoop);
                    }
                    vLoop.Add(new BBPointF(aPoints[i].X, fAscent - aPoints[i].Y));
                }
            }
            // TriangulatedGlyph drops each loop's last point as the repeat of its first: close every loop so.
            foreach (var vLoop in vLoops)
                if (vLoop.Count > 1 && vLoop[vLoop.Count - 1].X == vLoop[0].X && vLoop[vLoop.Count - 1].Y == vLoop[0].Y)
                    vLoop.RemoveAt(vLoop.Count - 1);
            // A loop with fewer than three distinct points encloses no area and is dropped before
            // the first point is appended again.
            vLoops.RemoveAll(l => l.Count < 3);
            foreach (var vLoop in vLoops)
                vLoop.Add(vLoop[0]);
            if (vLoops.Count == 0)
                return new SharpDXMeshPN(m_oRenderer, vPositions, vNormals, vIndices.ToArray());

            // The triangulator receives all loops together, so holes such as the inside of an "o"
            // are cut from the filled face.
            var oGlyph = new DradeZa.PDFGraphics3D.PRC.TriangulatedGlyph(vLoops);
            List<BBVector2> vFacePoints = oGlyph.Points;
            List<int> vFaceIndices = oGlyph.Indices;
            float fBack = -pExtrusion;

            // Front (z = 0, normal +Z) and back (z = -pExtrusion, normal -Z) faces; each triangle is wound
            // counter-clockwise as seen from the side its normal points to.
            for (int iFace = 0; iFace < 2; iFace++)
            {
                // Each face gets its own copy of the glyph points, so front and back vertices
                // carry opposite normals; iBase shifts the glyph indices to that copy.
                uint iBase = (uint)vPositions.Count;
                float fZ = iFace == 0 ? 0f : fBack;
                var oNormal = new BBVector3(0f, 0f, iFace == 0 ? 1f : -1f);
                foreach (BBVector2 oPoint in vFacePoints)
                {
                    vPositions.Add(new BBVector3((float)oPoint.X, (float)oPoint.Y, fZ));
                    vNormals.Add(oNormal);
                }
                for (int t = 0; t + 2 < vFaceIndices.Count; t += 3)
                {
                    int a = vFaceIndices[t], b = vFaceIndices[t + 1], c = vFaceIndices[t + 2];
                    // dArea is twice the signed area of the triangle in xy, positive when a, b, c
                    // run counter-clockwise. The front keeps that order and the back keeps the
                    // clockwise order; otherwise b and c are swapped.
                    double dArea = (vFacePoints[b].X - vFacePoints[a].X) * (vFacePoints[c].Y - vFacePoints[a].Y)
                                 - (vFacePoints[c].X - vFacePoints[a].X) * (vFacePoints[b].Y - vFacePoints[a].Y);
                    bool bCounterClockwise = (dArea > 0) == (iFace == 0);
                    vIndices.Add(iBase + (uint)a);
                    vIndices.Add(iBase + (uint)(bCounterClockwise ? b : c));
                    vIndices.Add(iBase + (uint)(bCounterClockwise ? c : b));
                }
            }

            // Side walls: one quad per outline edge, its normal the edge's outward perpendicular in the xy plane
            // (outer outlines and holes run in opposite directions, so the sign of each loop's area tells outward).
            foreach (var vLoop in vLoops)
            {
                // The shoelace sum over the closed loop gives twice its signed area, positive for
                // a counter-clockwise loop; the appended closing point makes the last edge return
                // to the first point.
                double dLoopArea = 0;
                for (int i = 0; i + 1 < vLoop.Count; i++)
                    dLoopArea += vLoop[i].X * vLoop[i + 1].Y - vLoop[i + 1].X * vLoop[i].Y;
                float fSide = dLoopArea > 0 ? 1f : -1f;
                for (int i = 0; i + 1 < vLoop.Count; i++)
                {
                    BBPointF p0 = vLoop[i], p1 = vLoop[i + 1];
                    float dx = p1.X - p0.X, dy = p1.Y - p0.Y;
                    float fLength = (float)Math.Sqrt(dx * dx + dy * dy);
                    // A zero-length edge has no direction, so it adds no wall.
                    if (fLength == 0f)
                        continue;
                    // For a counter-clockwise loop, (dy, -dx) is the right-hand perpendicular,
                    // which points outward. The edge (0,0) to (1,0) gets the normal (0,-1,0);
                    // fSide flips it for loops that run the other way.
                    var oNormal = new BBVector3(fSide * dy / fLength, -fSide * dx / fLength, 0f);
                    // Each wall quad has its own four vertices so its flat normal is not shared
                    // with the front or back faces or with neighbouring walls.
                    uint iBase = (uint)vPositions.Count;
                    vPositions.Add(new BBVector3(p0.X, p0.Y, 0f));
                    vPositions.Add(new BBVector3(p1.X, p1.Y, 0f));
                    vPositions.Add(new BBVector3(p1.X, p1.Y, fBack));
                    vPositions.Add(new BBVector3(p0.X, p0.Y, fBack));
                    for (int k = 0; k < 4; k++)
                        vNormals.Add(oNormal);
                    vIndices.AddRange(new uint[] { iBase, iBase + 1, iBase + 2, iBase, iBase + 2, iBase + 3 });
                }
            }

            return new SharpDXMeshPN(m_oRenderer, vPositions, vNormals, vIndices.ToArray());
        }

        public override A3DLines CreateLines(PositionColored[] pVertices, bool pIsLineStrip = false)
        {
            // Each colored vertex is converted to the SharpDX vertex layout; pIsLineStrip chooses
            // a connected strip over independent segment pairs.
            return new SharpDXLines(m_oRenderer, pVertices.Select(x => new SharpDXPositionColored(x)).ToArray(), pIsLineStrip);
        }

        public override A3DLines CreateLines(PositionColored[] pVertices, int[] pIndices)
        {
            // The int and short index overloads both convert the vertices the same way and pass
            // the indices unchanged to SharpDXLines.
            return new SharpDXLines(m_oRenderer, pVertices.Select(x => new SharpDXPositionColored(x)).ToArray(), pIndices);
        }

        public override A3DLines CreateLines(PositionColored[] pVertices, short[] pIndices)
        {
            return new SharpDXLines(m_oRenderer, pVertices.Select(x => new SharpDXPositionColored(x)).ToArray(), pIndices);
        }

        public override A3DPoints CreatePoints(PositionColored[] pVertices)
        {
            // Points take the same per-vertex conversion as lines but use no index buffer.
            return new SharpDXPoints(m_oRenderer, pVertices.Select(x => new SharpDXPositionColored(x)).ToArray());
        }

        public override A3DTexture CreateTexture(byte[] pBytes)
        {
            // The encoded image bytes go straight to SharpDXTexture together with the renderer.
            return new SharpDXTexture(m_oRenderer, pBytes);
        }

    }
}
